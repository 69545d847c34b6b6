/*
 * Turns a seasonal ARIMA model into an unobserved-components model for a series and can go on to
 * estimate the components. Decompose first lets a model approximator replace the model, then
 * loops: it stabilizes the moving-average parts of a copy and tries to split its roots into trend
 * and seasonal parts. If that gives no valid model and the specification forces a model, it
 * approximates again and retries, up to ten times. Process wraps Decompose and fills a
 * UCArimaDecomposition with either Kalman or Wiener-Kolmogorov estimates. MeanCorrection and
 * LogTransformation must be set before Decompose, because the approximator reads them when it is
 * built.
 */
using System;

using CylaTec.SArima;
using CylaTec.Arima.Estimation;
using CylaTec.Arima;
using CylaTec.UCArima ;
using CylaTec.Maths.LinearFilters;
using CylaTec.Maths.Polynomials;
using CylaTec.TimeSeries.SimpleTS.Data;

namespace CylaTec.SeasonalAdjustment.TramoSeats.Impl {
    public class Seats {

      private static int       g_maxiter = 10 ;

      private ModelApproximator m_app;

      private SeatsSpecification m_spec;

      private SArimaModel       m_initialmodel;

      private TSData            m_ts;

      private bool              m_changed;

      private bool              m_blog;
      private bool              m_meancorrection;

      public Seats() {}

      public UCModel Decompose(TSData ts, SArimaModel model, SeatsSpecification spec) {
        // The caller's model is cloned before any other step, so InitialModel keeps the input
        // unchanged.
        m_initialmodel = (SArimaModel) model.Clone() ;
        clear();
        
        m_spec = spec;
        m_ts            = (TSData) ts.Clone();
        // This call must follow the assignments of m_spec and m_ts, because the approximator built
        // inside it reads both.
        model           = pretestmodel(model);
        
        if (model == null) {
          return null;
        }

        int niter = 0 ;
        while ( niter++ < g_maxiter ) {
          // Each attempt works on a fresh copy, so MA stabilization changes only the copy and not
          // the model later handed to the approximator.
          SArimaModel newmodel = (SArimaModel) model.Clone() ;
          m_changed = StabilizeMA(newmodel);
          UCModel result = SearchDecomposition(newmodel) ;
          if ( result != null ) {
            return result ;
          }
          // Without ForceModel, one failed attempt ends the search and Decompose returns null.
          if ( !m_spec.ForceModel ) {
            break ;
          }
          
          // force model -> approximate the model
          m_changed = true;
          if ( m_app == null ) {
            initapproximater ();
          }
          // approximate the model
          if ( !m_app.Approximate (model) ) {
            break ;
          }
          model = m_app.ApproximatedModel ;
        }
        return null ;
      }

      public UCArimaDecomposition Process (TSData ts, SArimaModel model, bool mean, SeatsSpecification spec) {
        UCModel ucm = Decompose (ts, model, spec) ;

        if ( ucm == null )
          return null ;

        UCArimaDecomposition result = new UCArimaDecomposition(ucm, mean);
        result.AddSeries(ts, ComponentType.Series, ComponentInformation.Value);

        // If either estimation method fails, the whole decomposition is discarded and null is
        // returned.
        if ( spec.Method == ComponentsEstimationMethod.Kalman ) {
          KalmanEstimation kalman = new KalmanEstimation() ;
          if ( !kalman.Estimate (result, ucm, mean) ) {
            return null ;
          }
        } else {
          WKEstimation wk = new WKEstimation() ;
          if ( !wk.Estimate (result, ucm, mean) ) {
            return null ;
          }
        }
        return result;
      }

      public SeatsSpecification Specification {
        get {
          if ( m_spec == null )
            m_spec = new SeatsSpecification() ;
          return m_spec ;
        }
      }

      public SArimaModel InitialModel { get { return m_initialmodel; } }

      public bool MeanCorrection {
        get { return m_meancorrection; }
        set { m_meancorrection = value; }
      }

      public bool LogTransformation {
        get { return m_blog; } 
        set { m_blog = value; }
      }

      public TSData TSData { get { return m_ts; } }

      public ModelApproximator ModelApproximator { get { return m_app; } }

      private void clear() {
        m_app            = null ;
      }

      private UCModel SearchDecomposition(IArimaModel m) {
        ModelDecomposer decomposer = new ModelDecomposer();
        TCSelector      tcoption   = new TCSelector();
        tcoption.Bound = this.m_spec.TrendBound ;
     
        decomposer.Add(new RootDecomposer(tcoption));
        SeasSelector soption;
        int freq = this.m_ts.Domain.Frequency;
        // A series with one observation per year gets no seasonal selector. The tolerance is
        // converted from degrees to radians, so a SeasTol of 2 gives about 0.0349.
        if (freq > 1) {
          soption = new SeasSelector(freq, 1.0/180.0*Math.PI*this.m_spec.SeasTol);
          decomposer.Add(new RootDecomposer(soption));
        } else {
          decomposer.Add(new RootDecomposer (new NoneSelector()));
        }
        
        UCModel ucm = decomposer.Decompose(m);
        ucm.SetVarianceMax(2);
        if (ucm.IsValid)  {
          return ucm;
        } else {
          return null;
        }
      }

      /// <summary>
      /// Returns true if Stabilize, using the XLBound limit, changed the regular or the seasonal MA
      /// polynomial; the new coefficients 1 to degree overwrite the model's thetas in place.
      /// </summary>
      private bool StabilizeMA(SArimaModel model) {
        bool             ret  = false ;
        SArimaSpecification spec = model.Specification ;
        if (spec.Q > 0) {
          Polynomial p = model.RegularMA;
          Polynomial newp;
          if (CylaTec.Maths.LinearFilters.Utilities.Stabilize(p, this.m_spec.XLBound, out newp)) {
            for (int j = 1; j <= p.Degree; ++j) {
              model.SetTheta(j, newp[j]);
            }
            ret = true;
          }
        }

        if (spec.BQ > 0) {
          Polynomial p = model.SeasonalMA;
          Polynomial newp;
          if (CylaTec.Maths.LinearFilters.Utilities.Stabilize(p, this.m_spec.XLBound, out newp)) {
            for (int j = 1; j <= p.Degree; ++j) {
              model.SetBTheta(j, newp[j]) ;
            }
            ret = true;
          }
        }

        return ret;
      }

      private SArimaModel pretestmodel(SArimaModel model) {
        new SArimaSpecification(model.Specification);
        initapproximater ();

        if (m_app.ChangeModel(model)) {
          return m_app.ApproximatedModel;
        } else {
          return model;
        }
      }

      private void initapproximater () {
            this.m_app            = new ModelApproximator();
            this.m_app.XL          = m_spec.XLBound;
            // The approximator works on the log of the cloned series when LogTransformation is
            // set, and on its raw values otherwise.
            this.m_app.Data        = m_blog ? this.m_ts.Log().Values.InternalStorage() : this.m_ts.Values.InternalStorage() ;
            this.m_app.MeanCorrection = this.m_meancorrection;
      }
    
    }
}
