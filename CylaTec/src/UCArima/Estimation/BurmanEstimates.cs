/*
 * Computes estimates and forecasts for each component of an unobserved-components ARIMA model. It
 * extends the series with ARIMA forecasts and backcasts, splits each component's filter into a
 * forward and a backward recursion, and fixes the starting values of each recursion with a small
 * linear system. Assigning UCModel or Estimators runs InitModel, which builds the AR polynomial,
 * the MA polynomial and the filter g for each component; these must exist before any estimate is
 * requested. Results are cached lazily. ExtendSeries runs once per data set and stores the
 * extensions, residuals, standard error and mean correction, while Calc fills one component on
 * first request. Setters that change data, model, horizon or mean option clear both caches.
 */
using System;
using CylaTec.Arima;
using CylaTec.Arima.Estimation;
using CylaTec.Data;
using CylaTec.Maths.LinearFilters;
using CylaTec.Maths.Matrices;
using CylaTec.Utilities;

namespace CylaTec.UCArima.Estimation
{
    public class BurmanEstimates : IMMSEEstimates
    {
        /// <summary>
        /// Passed to FastArimaML.Ser and read only when ExtendSeries runs; its setter clears no
        /// cache, so a new value applies only after the next clear.
        /// </summary>
        int m_np;
        double[] m_data;           // Time series
        int m_nf;                  // Forecast horizon
        double[][] m_ar;           // AR polynomials
        double[][] m_ma;           // MA polynomials
        double[][] m_g;            // Fg/Vx
        double m_ser;              // Standard error of regression
        double[][] m_e;            // Signal estimation
        double[][] m_f;            // Signal forecasting
        double[] m_xb;             // Series backward extension
        double[] m_xf;             // Series forwward extension
        double[] m_exb;            // Standard erros backward extension
        double[] m_exf;            // Standard erros forwward extension
        double[] m_res;            // Residuals forward
        double[] m_bres;           // Residuals backward
        double m_fwm;              // Forward mean
        double m_bwm;              // Backward mean
        bool m_bmean;              // Mean present?
        double m_meancorrection;   // Mean correction if applicable
        /// <summary>
        /// Holds the UC model and supplies, through TotalErrorVariance, the variances behind the
        /// standard errors.
        /// </summary>
        InfiniteWKEstimators m_wk = new InfiniteWKEstimators();

        public BurmanEstimates()
        {
        }

        public UCModel UCModel
        {
            get
            {
                return m_wk.UCModel;
            }
            set
            {
                // InitModel reallocates the per-component arrays before the caches are cleared, so
                // the clears then reset only scalars and extensions.
                m_wk.UCModel = value;
                InitModel();
                ClearResults();
                ClearForecasts();
            }
        }

        public double[] Data
        {
            get
            {
                return m_data;
            }
            set
            {
                // Cloned, so later changes to the caller's array do not reach cached results.
                m_data = (double[])value.Clone();
                ClearResults();
                ClearForecasts();
            }
        }

        public void SetData( CylaTec.Data.IDataSet data )
        {
            m_data = new double[data.Length];
            data.CopyTo( m_data, 0 );
            ClearResults();
            ClearForecasts();
        }

        public int ForecastsCount
        {
            get
            {
                return m_nf;
            }
            set
            {
                // Forecasts and extensions depend on the horizon; the cached estimates are
                // cleared too, because Calc rebuilds them together with their forecasts.
                m_nf = value;
                ClearResults();
                ClearForecasts();
            }
        }

        /// <summary>
        /// With signal false, the result is the series minus the component estimate; for example, a
        /// value of 10 with an estimate of 3 gives 7.
        /// </summary>
        public double[] Estimates( int cmp, bool signal )
        {
            Calc( cmp );
            if( signal )
                return m_e[cmp];
        
            double[] data = new double[m_data.Length];
            for( int i=0 ; i<data.Length ; i++ )
                data[i] = m_data[i]-m_e[cmp][i];
           
           return data;
        }

        /// <summary>
        /// m_xf can be longer than m_nf, and only its first m_nf values are used.
        /// </summary>
        public double[] Forecasts( int cmp, bool signal )
        {
            Calc( cmp );
            if( signal )
                return m_f[cmp];
            double[] data = new double[m_nf];
            for( int i=0 ; i<data.Length ; i++ )
                data[i] = m_xf[i]-m_f[cmp][i];
           
           return data;
        }

        public double[] StdevEstimates( int cmp )
        {
            Calc( cmp );

            if( m_wk.UCModel.Component( cmp ).IsNull ) // Null component?
                return new double[m_data.Length];

            // Only the first half, rounded up, is requested and then mirrored. For 5 observations,
            // inc is 3: x[0] fills positions 0 and 4, x[1] fills 1 and 3, and x[2] fills the
            // middle position twice.
            int inc = (m_data.Length+1)/2;
            double[] x = m_wk.TotalErrorVariance( cmp, true, 0, inc );

            double[] ret = new double[m_data.Length];
            for( int i = 0 ; i<x.Length ; i++ )
            {
                // The variances are relative to the squared standard error, hence m_ser times the
                // square root.
                double sigma = m_ser * Math.Sqrt(x[i]);
                ret[i] = sigma;
                ret[ret.Length-i-1] = sigma; 
            }

            return ret;
        }

        public double[] StdevForecasts( int cmp, bool signal )
        {
            Calc( cmp );

            // For a null component, the signal error is zero, while the non-signal case returns
            // null instead of an array.
            if( m_wk.UCModel.Component( cmp ).IsNull ) // Null component?
            {
                if( signal )
                    return new double[m_nf];
                else
                    return null;
            }
            
            // Requested from -m_nf to m_nf and read in reverse, so ret[0] takes x[m_nf-1] and
            // ret[m_nf-1] takes x[0].
            double[] x = m_wk.TotalErrorVariance( cmp, signal, - m_nf, m_nf );
            double[] ret = new double[m_nf];
            for( int i = 0 ; i < m_nf ; i++ )
                ret[i] = m_ser * Math.Sqrt( x[m_nf-1-i] );

            return ret;
        }

        public InfiniteWKEstimators Estimators
        {
            get
            {
                return m_wk;
            }
            set
            {
                // The new estimators must already carry a UCModel, since InitModel reads it.
                m_wk = value;
                InitModel();
                ClearResults();
                ClearForecasts();
            }       
        }

        public double Ser
        {
            get
            {
                return m_ser;
            }
        }

        public double[] Residuals
        {
            get
            {
                // Null until ExtendSeries has run through Calc or an extension property; Ser,
                // BackResiduals and Mean stay 0 or null until then too.
                return m_res;
            }
        }

        public double[] SeriesForecasts
        {
            get
            {
                // Holds nx values, which is at least ForecastsCount and longer when the component
                // filters need a longer extension.
                ExtendSeries();
                return m_xf;
            }
        }

        public double[] SeriesBackcasts
        {
            get
            {
                // In reverse time order: element 0 is the period just before the first
                // observation.
                ExtendSeries();
                return m_xb;
            }
        }


        public double[] BackResiduals
        {
            get
            {
                return m_bres;
            }
        }


        public bool MeanCorrection
        {
            get
            {
                return m_bmean;
            }
            set
            {
                // Estimates, forecasts and extensions all depend on the mean option.
                if( m_bmean != value )
                {
                    m_bmean = value;
                    ClearResults();
                    ClearForecasts();
                }
            }
        }

        public int HyperParametersCount
        {
            get
            {
                return m_np;
            }
            set
            {
                m_np = value;
            }
        }

        public double Mean
        {
            get
            {
                // The sample mean when mean correction is on and component 0's AR has no root at
                // 1; zero otherwise.
                return m_meancorrection;
            }
        }

        // --- Internals methods

        protected virtual void ClearResults()
        {
            // The m_e array itself is kept, so its length still matches the component count.
            m_bres = null;
            m_res = null;
            m_fwm = 0;
            m_bwm = 0;
            m_meancorrection = 0;
            m_ser = 0;
            if( m_e != null )
            {
                for( int i=0 ; i<m_e.Length ; i++ )
                    m_e[i] = null;
            }
        }


        protected virtual void ClearForecasts()
        {
            // ExtendSeries tests only m_xb, so clearing it forces the whole extension step to be
            // recomputed.
            m_xb = null;
            m_xf = null;
            m_exb = null;
            m_exf = null;
            if( m_f != null )
            {
                for( int i=0 ; i<m_f.Length ; i++ )
                    m_f[i] = null;
            }
        }

        protected virtual void Calc( int cmp ) 
        {
            // m_e exists only after InitModel, so a UCModel must be assigned first. Null
            // components leave m_e[cmp] null, except component 0 with mean correction, so they
            // reach the checks below on every call.
            if( m_e[cmp] != null ) // Set?
                return;

            if( m_data == null ) // Null data?
                return;

            // A null component has no filter, and only component 0 with mean correction gets a
            // result: a constant equal to the mean correction for every estimate and forecast.
            if( m_g[cmp] == null ) // Null component?
            {
                if( cmp == 0 && m_bmean )
                {
                    ExtendSeries();
                    m_e[cmp] = new double[m_data.Length];
                    for( int k=0 ; k<m_data.Length ; k++ )
                        m_e[cmp][k] = m_meancorrection;
                    m_f[cmp] = new double[m_nf];
                    for( int k=0 ; k<m_nf ; k++ )
                        m_f[cmp][k] = m_meancorrection;
                }
                return;
            }
            
            ExtendSeries();

            // Calc estimates
            int data = m_data.Length;
            // inc is nx from ExtendSeries, at least m_nf and at least dg+dma for every component,
            // which keeps the filter loops below inside ef.
            int inc = m_xf.Length ;  // Extension = forecast horizon
            int dg = m_g[cmp].Length-1;
            double[] ma = m_ma[cmp];
            double[] ar = m_ar[cmp];
            int dma = ma.Length-1;
            int dar = ar.Length-1;
            // Backcasts, data and forecasts in time order: ef[inc+t] is observation t, ef[inc-1]
            // is the first backcast and ef[inc+data] is the first forecast.
            double[] ef = new double[data+2*inc];
            int i;
            for( i=0 ; i<data ; i++ )
                ef[i+inc] = m_data[i];
            int pi = inc+data;
            for( i=0 ; i<inc ; i++ )
                ef[pi+i] = m_xf[i];
            pi = inc-1;
            // m_xb runs backward in time, so it is written from index inc-1 down to 0.
            for( i=0 ; i<inc ; i++ )
                ef[pi-i] = m_xb[i];
            // Nonzero only when component 0's AR has no root at 1. The mean is removed from ef for
            // every component, but is restored further down only for component 0.
            if( m_meancorrection != 0 ) // Series mean correction
            {
                for( i=0 ; i<ef.Length ; i++ )
                    ef[i] -= m_meancorrection;
            }

            double[] rf = new double[data+dma];
            double[] g = m_g[cmp];
            
            // rf[i] applies g to time i and the dg values after it; the highest index read,
            // inc+data+dma-1+dg, stays below data+2*inc because dg+dma is at most inc.
            for( i=0 ; i<data+dma ; i++ ) // Calc residual forward
            {
                double s = g[0]*ef[inc+i]; 
                for( int j=1 ; j<=dg ; j++ )
                    s += g[j] * ef[inc+i+j];
                rf[i] = s;
            }

            // Calc forward estimates
            Matrix im = new Matrix( dar+dma, dar+dma ); // MA interpolation
            double[] xv = new double[dar+dma];

            // The unknowns are fv[pi] to fv[pi+dar+dma-1]. The first dar rows require ma applied
            // from each of the first dar unknowns forward to equal rf there. The last dma rows
            // require the AR recursion to hold at each of the last dma unknowns, with a right-hand
            // side of zero, or half the forward mean in the uncorrected-mean case for component 0.
            pi = data+dma-dar;
            for( i=0 ; i<dar ; i++ )
            {
                xv[i] = rf[pi+i];
                for( int j=0 ; j<=dma ; j++ )
                    im[i,i+j] = ma[j];
            }
            for( i=0 ; i<dma ; i++ )
            {
                if( m_bmean && cmp == 0 && m_meancorrection == 0.0) 
                    xv[i+dar] = m_fwm /2 ; // Approx. correction
                for( int j=0 ; j<=dar ; j++ )
                    im[i+dar,i+j] = ar[dar-j];
            }
            // Solve for forward interpolation
            Householder hh = new Householder( false );
            hh.Epsilon = 1.0E-30;
            hh.Decompose( im );
            // The decomposition kept in hh is reused below for the backward system, which has the
            // same matrix.
            double[] v = hh.Solve( xv );
            double[] fv = new double[data+Math.Max(2*dma,inc)];
            pi = data+dma-dar;
            for( i=0 ; i<dar+dma ; i++ )
                fv[pi+i] = v[i];
            
            // Runs backward from the solved block: each fv[i] is rf[i] minus ma[1..dma] applied to
            // the values after it.
            for( i=pi-1 ; i>=0 ; i-- )
            {
                double s = rf[i];
                for( int j=1 ; j<=dma ; j++ )
                    s -= fv[i+j]*ma[j];
                fv[i] = s;
            }

            // Past the solved block only the AR recursion is used, since rf ends at data+dma; fv
            // reaches data+max(2*dma, inc), which covers the m_nf forecasts.
            for( i=pi+dar+dma ; i<data+Math.Max(2*dma,inc) ; i++ )
            {
                double s = 0;
                for( int j=1 ; j<=dar ; j++ )
                    s -= ar[j]*fv[i-j];
                fv[i] = s;
            }
            
            double[] rb = new double[data+inc+dma];

            for( i=0 ; i<data+inc+dma ; i++ ) // Calc residual backward
            {
                // rb[i] applies g backwards from time i-dma; the lowest index read, inc-dma-dg, is
                // not negative because dg+dma is at most inc.
                double s = g[0]*ef[inc-dma+i]; 
                for( int j=1 ; j<=dg ; j++ )
                    s += g[j] * ef[inc-dma+i-j];
                rb[i] = s;
            }
                        
            // Calc backward estimates
            for( i=0 ; i<dar ; i++ )
                xv[i] = rb[dar-1-i];

            // The entries after the first dar are still zero, since the forward step wrote them
            // only under this same condition; here they get half the backward mean.
            if( m_bmean && cmp == 0 && m_meancorrection == 0.0) 
            {
                for( i=dar ; i<xv.Length ; i++ )
                    xv[i] = m_bwm /2 ; // Approx. correction
                
            }
            // The solution comes back in reverse time and is stored reversed at the start of fvb.
            v = hh.Solve( xv ); // MA interpolation
            double[] fvb = new double[data+2*dma+Math.Max(inc,2*dma)];
            for( i=0 ; i<dar+dma ; i++ )
                fvb[dar+dma-1-i] = v[i];

            // fvb[k] belongs to time k-2*dma and is run forward from the starting block using
            // rb[k-dma], which belongs to the same time.
            for( i=dar+dma ; i<fvb.Length ; i++ )
            {
                double s = rb[i-dma];
                for( int j=1 ; j<=dma ; j++ )
                    s -= fvb[i-j]*ma[j];
                fvb[i] = s;
            }
            
            // The estimate at time t adds the forward part fv[t] and the backward part
            // fvb[t+2*dma].
            double[] e = new double[data];
            for( i=0 ; i<data ; i++ )
                e[i] = fv[i]+fvb[i+2*dma];
            m_e[cmp] = e;
           
            if( m_nf > 0 ) // Forecast
            {
                double[] f = new double[m_nf];
                for( i=0 ; i<m_nf ; i++ )
                    f[i] = fv[data+i]+fvb[data+i+2*dma];
                m_f[cmp] = f;
            }

            // Adds the mean removed from ef back, for component 0 only.
            if( m_meancorrection != 0.0 && cmp == 0 && m_bmean ) // Mean correction
            {
                for( i=0 ; i<m_e[cmp].Length ; i++ )
                    m_e[cmp][i] += m_meancorrection;
                if( m_nf > 0 )
                {
                    for( i=0 ; i<m_f[cmp].Length ; i++ )
                        m_f[cmp][i] += m_meancorrection;
                }
            }
        }

        protected virtual void InitModel()
        {
            // Null components are skipped and keep null entries in m_ar, m_ma and m_g, which Calc
            // and ExtendSeries treat as absent.
            UCModel ucm = m_wk.UCModel;
            IArimaModel model = ucm.Model;
            int cmps = ucm.ComponentsCount;
            m_e = new double[cmps][];
            m_f = new double[cmps][];
            m_g = new double[cmps][];
            m_ma = new double[cmps][];
            m_ar = new double[cmps][];
            
            for( int i=0 ; i<cmps ; i++ )
            {
                IArimaModel im = ucm.Component(i);
                if( im.IsNull )
                    continue;
                BFilter csar = model.AR;
                BFilter ccar = im.AR;
                BFilter.SimplifyingTool sf = new BFilter.SimplifyingTool( true );
                // When common factors cancel between the model AR and the component AR, the
                // leftover component factor multiplies the model AR; otherwise the model AR is
                // used unchanged.
                if( sf.Simplify( csar, ccar ) )
                {
                    csar = sf.Left;
                    ccar = sf.Right;
                    m_ar[i] = (model.AR*ccar).Coefficients;
                } 
                else 
                    m_ar[i] = model.AR.Coefficients;
                
                // Calc g
                double v = im.InnovationVariance;
                
                // The numerator is the component MA times the leftover model AR factor, scaled by
                // the ratio of component to model innovation variance; Decompose against the model
                // MA times the leftover component factor yields g.
                double cv = model.InnovationVariance;
                BFilter csma = model.MA*ccar;
                SFilter cc = new SFilter( im.MA*csar );
                cc.Mul(v/cv);  // multiply with a*a'
                BFilter g = cc.Decompose(csma);

                m_g[i] = g.Coefficients;
                // csma is the polynomial that Calc inverts in its MA recursions.
                m_ma[i] = csma.Coefficients;
            }
        }

        protected virtual void ExtendSeries()
        {
            if( m_xb != null ) // Set already
                return;

            // Compute the maximum non zero part of the nonstationarity cross-covariance function

            int maxl = 0;
            // maxl is the longest dg+dma over all components, so an extension of at least this
            // length keeps every filter loop in Calc inside ef. For example, g of length 4 and ma
            // of length 3 give 3+2 = 5.
            for( int i=0 ; i<m_g.Length ; i++ )
            {
                int cl = 0;
                if( m_g[i] != null ) cl = m_g[i].Length-1;
                if( m_ma[i] != null ) cl += m_ma[i].Length-1;
                if( cl > maxl )
                    maxl = cl;
            }
            
            // Extend series using forecasts
            int nx = maxl;
            if( nx < m_nf ) // or length of forecast horizon
                nx = m_nf;
            
            int data = m_data.Length;
            double[] cdata = new double[data];
            FastArimaML em  = new FastArimaML();
            SemiInfiniteSampleForecast f = new SemiInfiniteSampleForecast();
            IArimaModel model = m_wk.UCModel.Model;
            
            em.Model = model;
            em.MeanCorrection = m_bmean;

            f.Model = model;
            f.ForecastHorizon = nx;

            // Extend original series
            em.Process( m_data );
            // The forward fit supplies the standard error, residuals and the mean that Calc may
            // use as an approximate correction.
            m_ser =  em.Ser( m_np );
            m_res = em.Residuals;
            m_fwm = em.DMean;
            f.Process( m_data, m_res, em.DMean, em.Ser( m_np ) );
            m_xf = f.Forecasts;
            m_exf = f.ForecastsStdev;

            // Reverses the series, so that forecasting it gives backcasts of the original.
            for( int i=data-1, j=0 ; j<=i ; j++ )
                cdata[i-j] = m_data[j];

            // Reversed data
            em.Process( cdata );
            m_bres = em.Residuals;
            m_bwm = em.DMean;
            f.Process( cdata, m_bres, em.DMean, em.Ser( m_np ) );
            m_xb = f.Forecasts;
            m_exb = f.ForecastsStdev;

            // Calculate mean correction if required

            m_meancorrection = 0;
            // If component 0's AR does not vanish at 1, it has no unit root, and the correction is
            // simply the sample mean. The approximate means are then cleared so Calc does not use
            // them as well.
            if( m_bmean )
            {
                BFilter ccsar = new BFilter(  m_wk.UCModel.Component(0).AR );
                BFilter csar = model.AR;
                // Tend exactly to 1?
                if( Math.Abs(CylaTec.Maths.Polynomials.Polynomial.Promote(ccsar.Coefficients).EvaluateAt(1.0)) > 
                    CylaTec.Maths.Polynomials.Polynomial.Epsilon ) 
                {
                    for( int i=0 ; i < m_data.Length ; i++ )
                        m_meancorrection += m_data[i];
                    m_meancorrection /= m_data.Length;
                    m_bwm = 0;
                    m_fwm = 0;
                    return;
                }

                BFilter.SimplifyingTool sf = new BFilter.SimplifyingTool( true );
                // Otherwise the shared factors are cancelled and, when more than a constant is
                // left, both means are scaled by that remainder evaluated at 1.
                if( sf.Simplify( ccsar, csar ) && sf.Left.Length > 1 ) // (1-B) may not be simplified.
                {
                    double v = CylaTec.Maths.Polynomials.Polynomial.Promote(sf.Left.Coefficients).EvaluateAt( 1.0 );
                    m_bwm *= v;
                    m_fwm *= v;
                }
            }
        }
    }
}
