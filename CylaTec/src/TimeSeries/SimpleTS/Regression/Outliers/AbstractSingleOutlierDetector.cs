using System;
using System.Collections.Generic;
using System.Text;
using CylaTec.TimeSeries.SimpleTS.Data;
using CylaTec.Arima;
using CylaTec.Arima.Estimation;
using CylaTec.Maths;
using CylaTec.Maths.LinearFilters;
using CylaTec.Maths.Matrices;
using CylaTec.Data;
using CylaTec.Eco.Regression;
using CylaTec.DStats;

namespace CylaTec.TimeSeries.SimpleTS.Regression.Outliers{

    /// 
    /// This class manage a search of a single outlier for a specific
    /// position.
    /// 
    public abstract class AbstractSingleOutlierDetector{
        RegArimaModel<IArimaModel> m_model;
        TSDomain m_domain;
        List<IOutlierFactory> m_o=new List<IOutlierFactory>();

        double m_mad;
        /// 
        /// offset into values
        /// 
        int m_lbound;
        /// 
        /// offset into values
        /// 
        int m_ubound;
        /// 
        /// matrix with the outliers. [pos, outlier] 
        /// 
        Matrix m_T;
        Table<bool> m_bT;
        int m_posmax=-1, m_omax=-1;
        /// <summary>
        /// The percentile of |residuals| used as the scale estimate; 50 gives the median absolute
        /// deviation.
        /// </summary>
        int m_centile=50;
        protected AbstractSingleOutlierDetector(){
        }
        /// 
        /// Copy constructor
        /// 
        /// Objecto a copiar
        protected AbstractSingleOutlierDetector(AbstractSingleOutlierDetector so){
            m_model=so.m_model;
            m_domain=so.m_domain;
            m_mad=so.m_mad;
            m_lbound=so.m_lbound;
            m_ubound=so.m_ubound;
            m_o=new List<IOutlierFactory>(so.m_o);
            if (so.m_T!=null)
                m_T=new Matrix(so.m_T);
            if(so.m_bT!=null)
                m_bT=new Table<bool>(so.m_bT);
            m_posmax=so.m_posmax;
            m_omax=so.m_omax;

        }

        protected abstract bool calc();

        #region Statitics functions.
        /// 
        /// Method needed to calculate the value on the LR statistic as an
        /// indicator of the significane of a possible outlier. 
        /// 
        /// The adjustement needed is just done assuming independency.
        /// 
        /// Number of possible outliers
        /// Threshold used for statistic
        public static double CalcVA(int nval){
            return CalcVA(nval, 0.05);
        }

        private static double calcVAL(int nvals, double alpha){
            // For a single test the two-sided 5% normal value is returned, whatever alpha is.
            if (nvals==1)
                return 1.96;
            double N=nvals;
            // This is the asymptotic critical value for the maximum of N standardised normals,
            // with alpha turned into a one-sided level.
            double ad=2.0-Math.Sqrt(1.0+alpha);
            double v2=Math.Sqrt(2*Math.Log(N));
            double v=v2-(Math.Log(Math.Log(N))+Math.Log(4.0*Math.PI))/(2.0*v2);
            //  Esta sería la solución, pero habría que buscar su intervalo de confianza.

            //       -Log(-0.5 *Log(1-ΑD)) 
            // L0 := ---------------------- + v 
            //              v2           
            double L0=-Math.Log(-0.5*Math.Log(ad))/v2+v;
            return L0;
        }

        /// 
        /// Method needed to calculate the value on the LR statistic as an
        /// indicator of the significane of a possible outlier. 
        /// 
        /// The adjustement needed is just done assuming independency.
        /// 
        /// Number of possible outliers
        /// Threshold used for statistic
        public static double CalcVA(int nvals, double alpha){
            //  caso nvals==1.
            Normal n=new DStats.Normal();
            if (nvals==1)
                //  caso más simple
                return n.ProbabilityInverse(alpha/2.0, ProbabilityType.Upper);
            double N=nvals;

            double[]b=new double[3];
            // The exact value at N=2 and the asymptotic values at N=100 and 200 fix three
            // coefficients, which are then used at any N.
            int[] pv=new int[]{2, 100, 200};
            //  L(N)=b0+b1v2+b2v1
            //  v2 donde  
            //  v1=(Log(Log(N))+Log(4Π))/(2.0 *v2)
            //         2 
            //  v2 = 2 Log(N) 
            Matrix A=new Matrix(3,3);
            //  ajustamos una recta a los datos
            for(int i=0;i<3;++i){
                A[i, 0]=1.0;
                A[i, 2]=Math.Sqrt(2.0*Math.Log(pv[i]));
                A[i, 1]=(Math.Log(Math.Log(pv[i]))+Math.Log(4.0*Math.PI))/(2.0 *A[i, 2]);
            }

            // With N=2 and independent tests, each test runs at level 1−sqrt(1−alpha), giving this
            // two-sided quantile.
            b[0]=n.ProbabilityInverse((1+Math.Sqrt(1-alpha))/2.0, ProbabilityType.Lower);

            for(int i=1;i<3;++i)
                b[i]=calcVAL(pv[i], alpha);
            //   solve b1 and b2

            Householder h=new Householder(false);
            h.Decompose(A);

            double[] res2=h.Solve(b);

            double v2=Math.Sqrt(2*Math.Log(N));
            // N=1 is handled above; N=2 or more keeps Log(Log(N)) finite, but N=0 would not.
            double v1=(Math.Log(Math.Log(N))+Math.Log(4.0*Math.PI))/(2.0*v2);
            return (res2[0]+res2[1]*v1+res2[2]*v2);   
        }

        #endregion
        //------------------------------------------------------------------------
        /// 
        /// This method set the model used for checking the single outliers.
        /// 
        /// An arima model used to estimate the outliers. It has been
        /// estimated before.
        /// 
        public void SetModel<S>(RegArimaModel<S> model) where S:class, IArimaModel{
            m_model=model.Convert();
            clear();
        }
        public bool Process(){
            return calc();
        }
        public void Prepare(TSDomain estimationdomain, TSDomain outliersdomain){
            m_domain=estimationdomain;
            if (outliersdomain==null){
                m_lbound=0;
                m_ubound=estimationdomain.Length;
            }else{
                TSDomain id=estimationdomain.Intersection(outliersdomain);
                // The bounds are offsets into the estimation domain.
                m_lbound=id[0]-estimationdomain[0];       //  first position
                m_ubound=m_lbound+id.Length;
            }
            //  Tenemos el dominio.
            prepareT(estimationdomain.Length);
        }
        public void Exclude(IList<OutlierDefinition> outliers){
            foreach(OutlierDefinition v in outliers)
                Exclude(v);
        }
        public void Exclude(OutlierDefinition o){
            int pos=0;
            foreach(IOutlierFactory v in m_o){
                if (v.Type==o.Type){
                    //  marcamos el valor como excluido.
                    m_bT[o.Position-m_domain.Start, pos]=false;
                    m_T[o.Position-m_domain.Start, pos]=0.0;
                    break;
                }
                ++pos;
            }
        }
        public void Exclude(int pos, int ioutlier){
            m_bT[pos, ioutlier]=false;
            m_T[pos, ioutlier]=0.0;
        }
        public void Exclude(TSPeriod pos, int ioutlier){
            m_bT[pos-m_domain.Start, ioutlier]=false;
            m_T[pos-m_domain.Start, ioutlier]=0.0;
        }
        public void Exclude(int[] pos){
            if (pos==null)
                return;
            for(int i=0;i<pos.Length;++i){
                for(int j=0;j<m_o.Count;++j){
                    // These positions are already indices, not periods.
                    m_bT[pos[i], j]=false;
                    m_T[pos[i], j]=0.0;
                }
            }
        }
        public void AddOutliersKind(IOutlierFactory o){
            m_o.Add(o);
            clear();
        }
        public int OutliersKindCount{
            get{
                return m_o.Count;
            }
        }
        public IOutlierFactory OutliersKind(int i){
            return m_o[i];
        }
        public void ClearOutliersKind(){
            m_o.Clear();
            clear();
        }
        public RegArimaModel<IArimaModel> Model{
            get{
                return m_model;
            }
        }
        public double MAD{
            get{
                return m_mad;
            }
            set{
                m_mad=value;
            }
        }
        public int LBound{
            get{
                return m_lbound;
            }
        }
        public int UBound{
            get{
                return m_ubound;
            }
        }
        public double T(int pos, int outlier){
            // A zero MAD makes this infinite or NaN; MAD is zero until calcMAD runs or after
            // clear.
            return m_T[pos, outlier]/m_mad;
        }
        protected virtual void clear(){
            m_mad=0.0;
            m_omax=-1;
            m_posmax=-1;
            if (m_T!=null)
                m_T.Clear();
        }
        protected void calcMAD(RC e){
            int n=e.Length;
            double[] v=new double[n];
            for(int i=0;i<n;++i)
                v[i]=Math.Abs(e[i]);
            //  ordenamos los valores              
            System.Array.Sort(v);
            double m=0.0;
            // For n=10, idx=5 and the median averages v[4] and v[5]. This choice of which to
            // average is right only for the 50th percentile.
            int idx=n*m_centile/100;
            //  si el número de datos es par
            if (n%2==0){
                m=(v[idx-1]+v[idx])/2.0;
            }else{
                m=v[idx];
            } 
            Normal ns=new Normal();
            // A centile c of |e| for normal e equals sigma times the (0.5+c/200) quantile, so
            // dividing rescales it to sigma; for the median that quantile is 0.6745.
            double p=ns.ProbabilityInverse(0.5+0.005*m_centile, ProbabilityType.Lower);
            m_mad=m/p;
        }

        protected void prepareT(int n){
            m_T=new Matrix(n, m_o.Count);
            m_bT=new Table<bool>(n, m_o.Count);
            for(int i=0;i<m_o.Count;++i){
                IOutlierFactory o=OutliersKind(i);
                TSDomain dom=o.DefinitionDomain(m_domain);
                int fr=Math.Max(dom.Start-m_domain.Start, m_lbound);
                // Positions outside the type's definition domain or the outliers domain
                // [m_lbound, m_ubound) stay false and are never scored.
                int lr=Math.Min(dom.LastPeriod-m_domain.Start, m_ubound-1);
                
                for(int j=fr;j<=lr;++j)
                    m_bT[j, i]=true;
            }
        }
        protected void setT(int pos, int outlier, double val){
            m_T[pos, outlier]=val;
        }
        public bool IsDefined(int pos, int outlier){
            return m_bT[pos, outlier];
        }
        public int MaxPosition{
            get{
                if (m_posmax==-1)
                    SearchMax();
                return m_posmax;
            }
        }
        public int MaxOutlierType{
            get{
                if (m_omax==-1)
                    SearchMax();
                return m_omax;
            }
        }
        public double MaxTStat{
            get{
                if (m_omax==-1)
                    SearchMax();
                // No candidate left: 0 is below any critical value.
                if (m_omax==-1)
                    return 0;
                return T(m_posmax, m_omax);
            }
        }
        public IOutlierVariable MaxOutlier{
            get{
                if (m_posmax==-1)
                    SearchMax();
                if (m_omax==-1)
                    return null;
                // The period at m_posmax is taken from the domain here.
                return m_o[m_omax].Create(m_domain[m_posmax]);    // now get variable with that value
            }
        }
        void SearchMax(){
            if (m_T==null)
                return;
            // Excluded or unscored cells hold 0 and are never selected; if every cell is 0, the
            // maxima stay at -1.
            double max=0;
            int v=-1;
            double[] vals=m_T.InternalStorage();
            for (int i=0;i<vals.Length;++i){
                double abs=Math.Abs(vals[i]);
                if (abs>max){
                    v=i;
                    max=abs;
                }
            }
            if (v==-1)
                return;
            //  Hay aun valores posibles.
            m_posmax=v%m_T.RowsCount;                //  calculamos posición >= LBound
            m_omax=v/m_T.RowsCount;
        }
        public TSDomain Domain{
            get{
                return m_domain;
            }
        }
    }
}
