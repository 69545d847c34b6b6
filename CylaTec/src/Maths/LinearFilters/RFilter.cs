namespace CylaTec.Maths.LinearFilters{
    using System;
    using Maths;
    using Maths.Polynomials;
    using Maths.Matrices;
    public class RFilter : IRFilter{
        RBFilter m_rb;      //  Parte hacia atrás
        RFFilter m_rf;      //  Parte hacia delante
        IFiniteFilter m_n, m_d;
        internal RFilter(){ // para usar en la simplificación

        }
        /// <summary>
        /// Common factors are removed first so that the decomposition works on the reduced
        /// num/denom pair.
        /// </summary>
        public static RFilter RSFilter(BFilter bnum, BFilter  bdenom){
            BFilter.SimplifyingTool st=new BFilter.SimplifyingTool(true);
            if (st.Simplify(bnum ,bdenom )){
                bnum=st.Left;       // ha habido modificación
                bdenom=st.Right;
            }
            
            // parte simétrica
            SFilter sh=new SFilter(bnum);
            // The backward numerator comes from the symmetric decomposition, and the forward part
            // is its mirror image.
            BFilter b=sh.Decompose(bdenom);   // aproximación
            // b/bdenom
            b.AdjustDegree();
            
            RFilter rf=new RFilter();
            rf.m_rb=new RBFilter(b, bdenom);
            rf.m_rf=rf.m_rb.Mirror();
            rf.m_n=new SFilter(bnum);
            rf.m_d=new SFilter(bdenom);
            return rf;
        }
        public RFilter(BFilter bnum, BFilter bdenom, FFilter fnum, FFilter fdenom){
            m_n=new FiniteFilter(bnum)*fnum;
            m_d=new FiniteFilter(bdenom)*fdenom;

            decompose(m_n, bdenom, fdenom);
        }
        public RFilter(IFiniteFilter num, BFilter bdenom, FFilter fdenom){
            m_n=new FiniteFilter(num);
            m_d=new FiniteFilter(bdenom)*fdenom;
            decompose(num, bdenom, fdenom);
        }
        public RFilter(RBFilter rbf, RFFilter rff){
            m_rb=rbf;
            m_rf=rff;
        }
        public IFiniteFilter Numerator{
            get{
                // The numerator is built lazily as nb·df + nf·db, since rb/db + rf/df = (rb·df +
                // rf·db)/(db·df).
                if (m_n==null){
                    FiniteFilter num1=new FiniteFilter(m_rb.Numerator);
                    FiniteFilter num2=new FiniteFilter(m_rf.Numerator);
                    FiniteFilter den1=new FiniteFilter(m_rb.Denominator);
                    FiniteFilter den2=new FiniteFilter(m_rf.Denominator);
                    FiniteFilter c=num1*den2+num2*den1;
                    c.Smooth();
                    m_n=c;
                }
                return m_n;
            }
        }
        public IFiniteFilter Denominator{
            get{
                // The denominator is built lazily as the product of the backward and forward
                // denominators.
                if (m_d==null){
                    FiniteFilter den1=new FiniteFilter(m_rb.Denominator);
                    FiniteFilter den2=new FiniteFilter(m_rf.Denominator);
                    FiniteFilter den=den1*den2;
                    den.Smooth();
                    m_d=den;
                }
                return m_d;
            }
        }
        public bool HasLBound{
            get{
                return m_rb.HasLBound;
            }
        }
        public bool HasUBound{
            get{
                return m_rf.HasUBound;
            }
        }
        public int LBound{
            get{
                return m_rb.LBound;
            }
        }
        public int UBound{
            get{
                return m_rf.UBound;
            }
        }
        public Complex FrequencyResponse(double freq){
            Complex fb=m_rb.FrequencyResponse(freq);
            Complex fu=m_rf.FrequencyResponse(freq);
            // The response is the sum because the filter is stored as the sum of its backward and
            // forward parts.
            return fb+fu;
        }
        public RBFilter RBFilter{
            get{ return m_rb;}
        }
        public RFFilter RFFilter{
            get{return m_rf;}
        }
        private void decompose(IFiniteFilter num, BFilter bd, FFilter  fd){
            int nlb=-num.LBound;        //  número de hstarios en la parte backward
            int nub=num.UBound;         //  número de hstarios en la parte forwars
            double[] sn=num.Weights;    //  datos de la matriz H(k, 2n+1)
                
            // The unknown backward numerator must cover the forward lags of num, and the forward
            // numerator must cover its backward lags, so the two maxima cross.
            int  maxbn=Math.Max(nub, 0);
            int  maxub=Math.Max(nlb, 0);

            
            
            int  maxfd=fd.UBound;      //  grado del numerador de la parte forward          Bu
            int  maxbd=-bd.LBound;     //  grado del nemerador de la parte backward        Bb  
            
            int nb=Math.Max(maxbn, maxfd);
            int nu=Math.Max(maxub, maxbd);
            
            // With nu backward and nb forward unknowns plus the shared centre, the system is
            // square: nc = nb+nu+1.
            int nc=nb+nu+1;
            if (sn.Length!=nc){
                double[] b=new double[nc];
                // num is padded so that its lag-0 weight lands at index nu, in line with the rows
                // of H.
                System.Array.Copy(sn, 0, b, nu-nlb, sn.Length);
                sn=b;
            }
            double[] rb=new double[nu+1];       //  coeficientes de la parte backward
            double[] ru=new double[nb+1];       //  coeficientes de la parte forward
            // Lag 0 belongs only to the backward part, so the constant term of the forward part
            // stays zero and the forward unknowns are solved only from index 1.
            ru[0]=0.0;
           
            double[] vbd=bd.Weights;
            double[] vfd=fd.Weights;
            Matrix H=new Matrix(nc, nc);
            // Parte forward
            for(int i=0;i<=maxfd;++i){
                for(int j=0;j<=nu;++j){
                    // Columns 0..nu carry the backward unknowns, each multiplied by the forward
                    // denominator.
                    H[i+j, j]=vfd[i];
                }
            }
            // parte buckward
            int k=-maxbd+1+nu;
            for(int i=0;i<=maxbd;++i){
                //  la diagonal tiene el mismo valor en toda la matriz!!
                for(int j=0;j<nb;++j)
                    H[k+j, j+nu+1]=vbd[i];
                ++k;
            }
            //  Descomponemos para poder resolver mejor el sistema. 
            //  Se podría no descomponer la matriz al ser un sistema tridiagonal, pero
            //  habrías límites en nu y en nb
            Householder h=new Householder(false);
            h.Decompose(H);
            //  Por fin, resolvemos el sistema
            sn=h.Solve(sn);
            for(int i=0;i<=nu;++i)
                rb[i]=sn[i];
            //  la diagonal tiene el valor sn[0]
            for(int i=1;i<=nb;++i)
                ru[i]=sn[i+nu];
            // The solution holds backward coefficients from lag -nu up to 0; the reversal gives
            // ascending powers of the backward operator.
            System.Array.Reverse(rb);

            Polynomial rb2=Polynomial.Promote(rb);
            Polynomial ru2=Polynomial.Promote(ru);
            //  el orden está cambiado!!
            m_rb=new RBFilter(BFilter.Promote(rb2), bd);
            m_rf=new RFFilter(FFilter.Promote(ru2), fd);
        }
        public double Weight(int pos){
            double res=0.0;
            // At pos 0 both parts add in, since each may carry a lag-0 weight.
            if (pos<=0)
                res=m_rb.Weight(pos);
            if (pos>=0)
                res+=m_rf.Weight(pos);
            return res;
        }
        public void Prepare(int n, int m){
            m_rb.Prepare(n);
            m_rf.Prepare(m);
        }
    }
}
