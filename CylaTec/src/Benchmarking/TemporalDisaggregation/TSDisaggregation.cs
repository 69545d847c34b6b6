/*
 * Estimates a temporal disaggregation or interpolation model in state-space form and keeps the
 * estimated model, likelihood and derived series for later reading. Process drives everything: it
 * clears earlier results, pulls scaled data from the model and picks a filter variant from
 * SsfOption and the aggregation type. It then estimates, computes the output series and finally
 * undoes the data scaling. Sum and Average aggregation wrap the model in Disaggregation with the
 * frequency ratio, while other types use it directly. With a parameter mapper the parameters are
 * fitted by a minimizer; otherwise the given model is evaluated once.
 */
using CylaTec.Eco.Regression;
using CylaTec.Eco.Likelihood;
using CylaTec.Maths.RealFunctions;
using CylaTec.TimeSeries;
using CylaTec.TimeSeries.SimpleTS;
using CylaTec.TimeSeries.SimpleTS.Data;
using CylaTec.Data;
using CylaTec.Ssf;
using CylaTec.Benchmarking.Ssf;
using CylaTec.Maths.Matrices;

namespace CylaTec.Benchmarking.TemporalDisaggregation
{
    public partial class TSDisaggregation<S> where S : class,ISsf {
        /// <summary>
        /// m_ssf is the starting model. m_ssfrslt is the estimated one, and it equals m_ssf when
        /// nothing is fitted.
        /// </summary>
        private S m_ssf = null,
                  m_ssfrslt = null;
        private IRealFunction m_fn = null;
        private IParametricMapper<S> m_mapper = null;
        private IRealFunctionMinimizer m_pmin = null;
        private bool m_bConverged = false;
        private int m_ndiffuseRegressors = 0;
        private bool m_calcVar = false;
        private bool m_nodsmoother = false;

        private SsfOption m_ssfOption = SsfOption.AKF_Diffuse;
        private DisaggregationModel        m_model = null;
        private DisaggregationData         m_data  = null;
        private DiffuseConcentratedLikelihood m_ll = null;
        private Matrix                     m_hessian = null;
        private double[]                   m_yl = null,
                                           m_vyl = null;
        private bool m_ml = true;
        #region Public Properties

        public S Ssf { get { return m_ssf; } set { m_ssf=value; } }

        public IParametricMapper<S> Mapper { get { return m_mapper; } set { m_mapper = value; } }

        public S EstimatedSsf {
            get { return m_ssfrslt; }
        }

        public IRealFunctionMinimizer Minimizer { get { return m_pmin; } set { m_pmin = value; } }

    
        /// <summary>
        /// Returns false when the model yields no data for the domain, and the results then stay
        /// cleared.
        /// </summary>
        public bool Process( DisaggregationModel model, TSDomain domain) {
            ClearResults();

            m_model = model;
            m_data = model.Data(domain,true);
            if( null == m_data ) return false; 


            ISsfData ssfdata = ExtendedY();

            // Sum and Average use the Disaggregation wrapper and the smoothed series. Any other
            // aggregation type takes the interpolation branch with the model unwrapped.
            if( model.AggregationType== TSAggregationType.Sum ||
                model.AggregationType== TSAggregationType.Average ) {

                    if( m_ssfOption == SsfOption.DKF )
                        ProcessDKF( ssfdata);
                    else
                        ProcessAkf( ssfdata);
                    CalcSmoothedSeries();
            }
            else {
                if( m_ssfOption == SsfOption.DKF ) 
                    DKFInterpolation( ssfdata );
                else 
                    AKFInterpolation( ssfdata );
                CalcInterpolatedSeries();

            }

            // Rescale runs last because it multiplies the series and likelihood computed above.
            Rescale();
            return true;

        }

        public DisaggregationModel Model { get { return m_model; } }

        /// <summary>
        /// Returns coefficient i and its standard error from the likelihood, or null before a
        /// successful Process. The mapper dimension, or 0 without a mapper, is passed to BSer.
        /// </summary>
        public CoefficientEstimation X( int i) {
            if( null == m_ll) return null;

            double dv = m_ll.B[i];

            int dim = m_mapper==null ? 0 : m_mapper.Dim;
            double sv = m_ll.BSer(i,true,dim);

            return new CoefficientEstimation(dv,sv);
        }


        #endregion
        #region Properties
        public int DiffuseRegressorsCount { get { return m_ndiffuseRegressors; } set { m_ndiffuseRegressors = value; } }
        public bool CalcVariance { get { return m_calcVar; } set { m_calcVar = value; } }
        public bool NoDisturbanceSmoother { get { return m_nodsmoother; } set { m_nodsmoother=value; }}
        public SsfOption SsfOption { get { return m_ssfOption; } set { m_ssfOption=value;}}
        public bool UseML { get { return m_ml; } set { m_ml=value; }}
        public DiffuseConcentratedLikelihood Likelihood { get { return m_ll; } }
        public TSData SmoothedSeries {
            get {
                if( null == m_yl ) return null;
                return new TSData( m_data.hDom[0],    m_yl);
            }
        }
        public TSData SmoothedSeriesVariance {
            get {
                if( null == m_vyl) return null;
                return new TSData( m_data.hDom[0],   m_vyl);
            }
        }
        public TSData Residuals {
            get {
                if( m_ll == null) return null;
                // Reruns the filter on the estimated model over the extended domain to get the
                // prediction errors.
                ISsf ssf = ExtendedSsf();
                ISsfData ssfdata = ExtendedY();

                Filter<ISsf> f = new Filter<ISsf>();
                f.Ssf=ssf;
                PredictionErrorDecomposition ssfr = new PredictionErrorDecomposition(true);
                f.Process( ssfdata, ssfr);
                double[] rr = ssfr.Residuals(true);

                // The returned series starts NonStationaryDim periods after the extended domain's
                // first period.
                TSPeriod p = new TSPeriod( m_model.Y.Domain.Frequency);
                p.Set( m_data.hEDom[0].FirstDay);
                p.Move( ssf.NonStationaryDim);

                return new TSData( p, rr);
            }
        }


        #endregion
        #region DKF estimation

        /// <summary>
        /// Estimates the aggregated model with the DKF algorithm, then unwraps the fitted inner
        /// model back to S.
        /// </summary>
        private void ProcessDKF( ISsfData ssfdata) {
            Disaggregation<S> des = new Disaggregation<S>( m_data.FRatio,m_ssf);

            int[] diffuseregressors=null;
            // A negative count marks every regressor column as diffuse, and a positive one marks
            // the first n columns. For example, -1 with 3 columns gives {0,1,2} and 2 gives {0,1}.
            // A count of zero, or no regressors, leaves the list null.
            if( m_data.hEX != null && m_ndiffuseRegressors!=0) {
                int    n = m_ndiffuseRegressors<0 ? m_data.hEX.ColumnsCount : m_ndiffuseRegressors;
                diffuseregressors = new int[n];
                for(int i=0; i<n; i++) diffuseregressors[i]=i;
            }

            SsfModel<Disaggregation<S>> model
                = new SsfModel<Disaggregation<S>>(des, ssfdata, EX(false), diffuseregressors);

            SsfAlgorithm<Disaggregation<S>>  by
                = new SsfAlgorithm<Disaggregation<S>>();
            by.UseML = m_ml;

            if( m_mapper != null) {
                SsfFunction<Disaggregation<S>> fn= new SsfFunction<Disaggregation<S>>(
                    model, new DisaggregationMapper<S>(m_mapper), by);
                m_fn = fn;

                IRealFunctionMinimizer s = minimizer();
                // Minimization starts from the mapped parameters of m_ssf; the convergence flag
                // and the curvature matrix are kept.
                m_bConverged=s.Minimize( m_fn, m_fn.Evaluate(m_mapper.Map(m_ssf)));
                m_hessian = s.Curvature;
            
                SsfFunctionInstance<Disaggregation<S>> fi = (SsfFunctionInstance<Disaggregation<S>>)s.Result;
                m_ssfrslt = (S)fi.Ssf.InternalSsf;
                m_ll = fi.Likelihood;

                return;
            }

            // no mapper
            m_bConverged = true;
            // Without a mapper the given model is evaluated once and counted as converged.
            m_ssfrslt = m_ssf;
            m_ll = by.Evaluate(model).Likelihood;
        }

        /// <summary>
        /// Same steps as ProcessDKF, but for interpolation. The state-space model is used as is,
        /// without the Disaggregation wrapper, so the result needs no unwrapping.
        /// </summary>
        private void DKFInterpolation( ISsfData ssfdata) {
            int[] diffuseregressors=null;
            if( m_data.hEX != null && m_ndiffuseRegressors!=0) {
                int   n = m_ndiffuseRegressors<0 ? m_data.hEX.ColumnsCount : m_ndiffuseRegressors;
                diffuseregressors = new int[n];
                for(int i=0; i<n; i++) diffuseregressors[i]=i;
            }

            SsfModel<S> model
                = new SsfModel<S>(m_ssf, ssfdata, EX(false), diffuseregressors);

            SsfAlgorithm<S>  by
                = new SsfAlgorithm<S>();
            by.UseML = m_ml;

            if( m_mapper != null) {
                SsfFunction<S> fn= new SsfFunction<S>( model, m_mapper, by);
                m_fn = fn;

                IRealFunctionMinimizer s = minimizer();
                m_bConverged=s.Minimize( m_fn, m_fn.Evaluate(m_mapper.Map(m_ssf)));
                m_hessian = s.Curvature;
            
                SsfFunctionInstance<S> fi = (SsfFunctionInstance<S>)s.Result;
                m_ssfrslt = fi.Ssf;
                m_ll = fi.Likelihood;

                return;
            }


            m_ssfrslt = m_ssf;
            m_bConverged = true;
            m_ll = by.Evaluate(model).Likelihood;


        }


        private void AKFInterpolation( ISsfData ssfdata) {
            int[] diffuseregressors=null;
            if( m_data.hEX != null && m_ndiffuseRegressors!=0) {
                int   n = m_ndiffuseRegressors<0 ? m_data.hEX.ColumnsCount : m_ndiffuseRegressors;
                diffuseregressors = new int[n];
                for(int i=0; i<n; i++) diffuseregressors[i]=i;
            }

            SsfModel<S> model
                = new SsfModel<S>(m_ssf, ssfdata, EX(false), diffuseregressors);

            // Diffuse initialization is switched on only for AKF_Diffuse, and any other non-DKF
            // option runs AKF without it.
            AkfAlgorithm<S>  by
                = new AkfAlgorithm<S>();
            by.UseDiffuseInitialization = m_ssfOption == SsfOption.AKF_Diffuse;
            by.UseML = m_ml;

            if( m_mapper != null) {
                SsfFunction<S> fn= new SsfFunction<S>( model, m_mapper, by);
                m_fn = fn;

                IRealFunctionMinimizer s = minimizer();
                m_bConverged=s.Minimize( m_fn, m_fn.Evaluate(m_mapper.Map(m_ssf)));
                m_hessian = s.Curvature;
            
                SsfFunctionInstance<S> fi = (SsfFunctionInstance<S>)s.Result;
                m_ssfrslt = fi.Ssf;
                m_ll = fi.Likelihood;

                return;
            }


            m_ssfrslt = m_ssf;
            m_bConverged = true;
            m_ll = by.Evaluate(model).Likelihood;


        }

        /// <summary>
        /// AKF counterpart of ProcessDKF, with the same handling of diffuse regressors, mapper and
        /// result.
        /// </summary>
        private void ProcessAkf( ISsfData ssfdata) {
            Disaggregation<S> des = new Disaggregation<S>( m_data.FRatio,m_ssf);

            int[] diffuseregressors=null;
            if( m_data.hEX != null && m_ndiffuseRegressors!=0) {
                int    n = m_ndiffuseRegressors<0 ? m_data.hEX.ColumnsCount : m_ndiffuseRegressors;
                diffuseregressors = new int[n];
                for(int i=0; i<n; i++) diffuseregressors[i]=i;
            }

            SsfModel<Disaggregation<S>> model
                = new SsfModel<Disaggregation<S>>(des, ssfdata, EX(false), diffuseregressors);

            AkfAlgorithm<Disaggregation<S>>  by
                = new AkfAlgorithm<Disaggregation<S>>();
            by.UseDiffuseInitialization = m_ssfOption == SsfOption.AKF_Diffuse;
            by.UseML = m_ml;

            if( m_mapper != null) {
                SsfFunction<Disaggregation<S>> fn= new SsfFunction<Disaggregation<S>>(
                    model, new DisaggregationMapper<S>(m_mapper), by);
                m_fn = fn;

                IRealFunctionMinimizer s = minimizer();
                m_bConverged=s.Minimize( m_fn, m_fn.Evaluate(m_mapper.Map(m_ssf)));
                m_hessian = s.Curvature;
            
                SsfFunctionInstance<Disaggregation<S>> fi = (SsfFunctionInstance<Disaggregation<S>>)s.Result;
                m_ssfrslt = (S)fi.Ssf.InternalSsf;
                m_ll = fi.Likelihood;

                return;
            }


            m_ssfrslt = m_ssf;
            m_bConverged = true;
            m_ll = by.Evaluate(model).Likelihood;
        }
        #endregion
        #region Internals
        /// <summary>
        /// Rebuilds the aggregated model from the estimated one and adds the regression variables
        /// on the extended domain when there are any. Returns null before estimation.
        /// </summary>
        private ISsf ExtendedSsf() {
            if( null == m_ssfrslt || null == m_data) return null;

            Disaggregation<S> des = new Disaggregation<S>( m_data.FRatio,m_ssfrslt);
            if( m_data.hEX == null)  return des;

            return new XSsf<Disaggregation<S>>(des,  EX(false) );
        }

        private ISsfData ExtendedY() {
            if( null == m_data) return null;
            // Offset of the extended domain inside the full domain. For example, an extended
            // domain that starts 12 periods in and spans 60 periods selects the 60 observations
            // from index 12.
            int start = m_data.hEDom[0] - m_data.hDom[0];
            int length= m_data.hEDom.Length;

            return new SsfRefData( new RC( m_data.hY, start, start+length, 1), new RC() );
        }


        /// <summary>
        /// Resets the data, likelihood, estimated model and series; the Hessian, estimation
        /// function and convergence flag are not reset here.
        /// </summary>
        private void ClearResults() {
            m_data          = null;
            m_ll     = null;
            m_ssfrslt       = null;
            m_yl     = null;
            m_vyl   = null;
        }

        /// <summary>
        /// full selects all rows of the regressors; otherwise only the extended-domain rows are
        /// taken, located as in ExtendedY.
        /// </summary>
        private SubMatrix EX(bool full) {
            if( m_data.hEX == null) return null;
            if( !full) {
                int start = m_data.hEDom[0] - m_data.hDom[0];
			    int length= m_data.hEDom.Length;
                int cc    = m_data.hEX.ColumnsCount;
                return m_data.hEX.SubMatrix( start, start+length, 0, cc);
            }
            else return m_data.hEX.SubMatrix();
        }


        /// <summary>
        /// DKF returns every regression coefficient, while for AKF the first NonStationaryDim
        /// entries are skipped. For example, NonStationaryDim 1 and 4 entries give entries 1 to 3.
        /// </summary>
        private RC B() {
            double[] b = m_ll.B;
            if( m_ssfOption == SsfOption.DKF) return new RC( b);
            return new RC( b, m_ssf.NonStationaryDim, b.Length,1);
        }

        /// <summary>
        /// Covariance block that matches B: for AKF the first NonStationaryDim rows and columns are
        /// dropped.
        /// </summary>
        private SubMatrix BVar() {
            if( m_ssfOption == SsfOption.DKF) 
                return m_ll.BVar().SubMatrix();

            int n = m_ll.BVar().RowsCount;

            int d = m_ssf.NonStationaryDim;
            return m_ll.BVar().SubMatrix( d,n, d,n);
        }



        private SubMatrix X(bool full) {
            if( m_data.hX == null) return null;
            if( !full) {
                int start = m_data.hEDom[0] - m_data.hDom[0];
			    int length= m_data.hEDom.Length;
                int cc    = m_data.hEX.ColumnsCount;
                return m_data.hX.SubMatrix( start, start+length, 0, cc);
            }
            else return m_data.hX.SubMatrix();
        }


        /// <summary>
        /// Subtracts each regressor column times its coefficient from a copy of the full series, so
        /// hY is left untouched. Without regressors it returns hY itself, and callers must not
        /// modify that array.
        /// </summary>
        private double[] YC() {         // cleaned from regression effects

            SubMatrix X = EX(true);
            if( X!= null) {
                double[] cy = (double[])m_data.hY.Clone();
                RC city = new RC(cy);
                RCIterator x = X.Columns();
                RC b = B();

                double kk;
                do {
                    kk = -b[x.Position];
                    city.AddAY( kk, x.Current);

                }while(x.Next());

                return cy;
            }

            return m_data.hY;
        }


        private void Rescale() {
            // Undoes the yfactor scaling of the data. For averages the factor is also multiplied
            // by FRatio, and the likelihood and coefficients are rescaled by the same factor. For
            // example, yfactor 10 and FRatio 3 give 3/10 = 0.3.
            double factor = 1.0/m_data.yfactor;
            if( m_model.AggregationType==TSAggregationType.Average) 
                factor *= m_data.FRatio;

            // Series values scale by factor and variances by its square, so m_yl must already be
            // filled at this point.
            if( factor != 1.0) {
                for(int i=0; i<m_yl.Length; i++) m_yl[i] *= factor;

                if( null != m_vyl) {
                    double sfactor = (factor*factor);
                    for( int i=0; i<m_yl.Length; i++) m_vyl[i] *= sfactor;
                }
            }

            // For DKF or a stationary model the regression scale factors pass straight through.
            // Otherwise NonStationaryDim ones are put in front so the factors match the
            // coefficient layout. For example, NonStationaryDim 2 and xfactor {5} give {1,1,5}.
            if( m_ssfOption== SsfOption.DKF ||
                m_ssf.NonStationaryDim==0) {
                m_ll.Rescale( 1.0/factor, m_data.xfactor);
                return;
            }

            int n = m_ssf.NonStationaryDim;
            int q = m_data.xfactor == null ? 0 : m_data.xfactor.Length;
            double[] x = new double[n+q];
            for( int i=0; i<n; i++) x[i] = 1.0;
            for( int i=0; i<q; i++) x[i+n] =  m_data.xfactor[i];

            m_ll.Rescale( 1.0/factor,x);
        }

        /// <summary>
        /// A minimizer set by the caller wins. A single parameter with finite bounds on both sides
        /// is searched on a grid between those bounds, and every other case uses a Marquardt
        /// minimizer behind a proxy.
        /// </summary>
        private IRealFunctionMinimizer minimizer() {
            if( m_pmin != null) return m_pmin;

            if( null !=m_mapper && 1==m_mapper.Dim ) {
                double rho_lbound = m_mapper.LBound(0);
                double rho_ubound = m_mapper.UBound(0);
                if( !double.IsInfinity( rho_lbound) && 
                    !double.IsInfinity( rho_ubound)) {
                    GridSearch gs = new GridSearch();
                    gs.LBound = rho_lbound;
                    gs.UBound = rho_ubound;
                    return gs;
                }
            }
            return new ProxyMinimizer( new QRMarquardt());
        }

        #endregion

        #region Additional properties
        public Matrix Hessian {  get { return m_hessian; } }


        public IRealFunction EstimationFunction { get { return m_fn; } }
        public DisaggregationData Data { get { return m_data;}}
        #endregion
    }
}
