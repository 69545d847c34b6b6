using System;
using CylaTec.TimeSeries.SimpleTS.Data;
using CylaTec.Arima.Estimation;
using CylaTec.Maths;
using CylaTec.Maths.LinearFilters;
using CylaTec.Maths.Matrices;
using CylaTec.Data;
using CylaTec.Eco.Regression;
using CylaTec.DStats;

namespace CylaTec.TimeSeries.SimpleTS.Regression.Outliers{
    public class ExactSingleOutlierDetector : AbstractSingleOutlierDetector{
        IArmaFilter m_filter;
        Matrix m_L;
        Matrix m_X;
        double[] m_yl;
        double[] m_b;
        double[] m_w;
        int m_n;
        public ExactSingleOutlierDetector(IArmaFilter filter){
            if (filter==null)
                m_filter=new AnsleyFilter();
            else
                m_filter=filter;
        }
        /// 
        /// This method calculates the best outlier for this model.
        /// 
        /// A variable can be added, this variables are fixed and no tests are
        /// done.
        /// 
        protected override bool calc(){
            RegModel m=this.Model.DModel;
            // m_n is the filtered length, which may differ from the observation count; every
            // filtered vector is sized with it.
            m_n=m_filter.Initialize(Model.Arma, m.ObsCount);
            //  Inicializamos los cálculos.
            if (!Initialize(m))
                return false;
            //  Calculamos para cada tipo de outlier.
            for(int i=0;i!=OutliersKindCount;++i)
                processOutlier(i);
            return true;
        }
        /// 
        /// Prepares the filtering of the variables included in
        /// order to isolate the mean and estimate its
        /// variance.
        /// 
        /// An exact maximum likelihood approach would not need of this method.
        /// But a approximation to it is done.
        /// 
        /// The model to use for checking the outliers. It is the linear
        /// regression model.
        /// 
        protected bool Initialize(RegModel model){
            // Any failure makes calc return false with no scores set.
            try{
                //  aplicamos el filtro al modelo
                m_yl=new double[m_n];
                m_filter.Filter(new RC(model.Y), new RC(m_yl));
                //  Filtramos las variables del modelo
                Matrix xo=model.Variables();
                if (xo==null){
                    //  no regressors: the residual is the filtered y.
                    m_L=null; m_X=null; m_b=null; m_w=null;
                    calcMAD(new RC((double[])m_yl.Clone()));
                    return true;
                }
                m_X=new Matrix(m_n, xo.ColumnsCount);
                RCIterator cv=xo.Columns();
                RCIterator cvl=m_X.Columns();
                // Columns are filtered in step; the loop stops as soon as either iterator runs
                // out.
                do{
                    m_filter.Filter(cv.Current, cvl.Current);
                }while(cv.Next() && cvl.Next());
                Householder h=new Householder(true);
                
                h.Decompose(m_X);
                int N=m_yl.Length;
                int nd=m_X.ColumnsCount;
                m_b=h.Solve(m_yl);
                m_w=new double[nd];
                // With X = QR, L = R' is lower triangular, and L·L' = X'X is used by the
                // projections below.
                m_L=h.R.Transpose();

                //  Necesitamos also el cálculo del error empírico.
                double[] yl=(double[])m_yl.Clone();
                RC ev=new RC(yl);
                cvl.Begin();
                do{
                    // ev is the residual of the filtered y after the regression fit; the MAD is
                    // taken from it.
                    ev.AddAY(-m_b[cvl.Position], cvl.Current);
                    m_w[cvl.Position]=cvl.Current.Dot(new RC(m_yl));
                }while(cvl.Next());
                calcMAD(ev);
                return true;
            }catch{
                //  si ocurre algo no prepararemos datos.
                return false;
            }
        }
        /// 
        /// This method processes a single outlier type.
        /// 
        protected void processOutlier(int idx){
            //  Tenemos the las variables ya calculadas
            int n=Model.Y.Length;
            //  En este momento ya estamos preparados para calcular el
            //  efecto de cada outlier
            int nd=Model.DifferencingFilter.Degree;

            double[] ad=new double[n+nd];       //  artificial data, we differenciate it!!
            // The outlier is created at Domain[nd] so that after differencing it starts at index
            // 0; other positions shift that pattern.
            IOutlierVariable o=this.OutliersKind(idx).Create(Domain[nd]);
            o.Data(Domain.Start, new RC(ad));
            double[] oflt=Model.DifferencingFilter.Filter(ad);
            for(int i=0;i!=n;++i){
                //  no chequeamos patrones no existentes
                if (IsDefined(i, idx)){
                    double[] res=new double[n-nd];
                    // Early positions have an effect that begins before the differenced sample, so
                    // its leading part is cut off.
                    if (i<nd)
                        System.Array.Copy(oflt, nd-i, res, 0, res.Length);
                    else
                        System.Array.Copy(oflt, 0, res, i-nd, res.Length-i+nd);
                    //  Tenemos los datos de estensión que provoca dicho outlier
                    //  El problema se reduce calcular:
                    //  
                    //        m_L'* w =  F(X) * marima'*res
                    //  W =   -------------------------------
                    //           res*marima*res - (m_L'*w)(m_L'*w)
                    //
                    //  t=(Yf*res-(m_L'*w)Yf) / Sqrt(W)
                    double[] tempval=new double[m_n];
                    m_filter.Filter(new RC(res), new RC(tempval));
                    double num=0;
                    double av=0;

                    for(int j=0;j!=tempval.Length;++j){
                        num+=tempval[j]*tempval[j];
                        av+=tempval[j]*m_yl[j];
                    }
                    if (m_L!=null){
                        double[] w=new double[m_b.Length];
                        RCIterator cv=m_X.Columns();
                        do{
                            w[cv.Position]=cv.Current.Dot(new RC(tempval));
                        }while(cv.Next());
                        RC wrc=new RC(w);
                        // m_LT*w1=w
                        LowerTriangularMatrix.RSolve(m_L, w);
                        double dem1=wrc.Dot(wrc);
                        // dem2 is the residual sum of squares of the filtered outlier after
                        // projection on X; a non-positive value means the outlier is collinear
                        // with the regressors, and the position is dropped.
                        double dem2=num-dem1;
                        if (dem2<=0){
                            // delete this!!
                            Exclude(i, idx);
                        }else{
                            // new w1 -> w3
                            LowerTriangularMatrix.LSolve(m_L, w);
                            // dem= m_w'*w0=m_w'*m_L*m_L'=current of w1
                            setT(i, idx, (av-new RC(m_w).Dot(wrc))/Math.Sqrt(dem2));
                        }
                    }else{
                        if (num<=0){
                            //  eliminamos la posibilidad de usar este
                            Exclude(i, idx);
                        }else{
                            // With no regressors this reduces to f'y/|f|.
                            setT(i, idx, av/Math.Sqrt(num));
                        }
                    }
                }
            }
        }

    }
}
