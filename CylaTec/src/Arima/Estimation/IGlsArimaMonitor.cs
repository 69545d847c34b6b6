/*
 * Estimates a regression model with ARIMA errors by alternating two steps: the ARMA parameters are
 * fitted by minimization on the residuals of the current regression estimate, then the
 * concentrated likelihood of the full model is recomputed with those parameters. Process asks the
 * virtual Initialize for start values, which returns null here, so Optimize falls back on
 * regs.Arma. The loop stops once the log-likelihood change is within m_precision, or after a
 * bounded number of extra passes. The mapper builder must be set before Optimize runs; without it
 * the call throws inside the try block and Optimize returns null. The Minimizer and Precision
 * setters both push m_precision into the configured minimizer, so the two stay in step.
 */
using System;
using CylaTec.Eco.Likelihood;
using CylaTec.Eco.Regression;
using CylaTec.Maths;
using CylaTec.Maths.Matrices;
using CylaTec.Maths.RealFunctions;
using CylaTec.Maths.RealFunctions.BFGS;
using CylaTec.Maths.RealFunctions.MinPack;
namespace CylaTec.Arima.Estimation
{
    public class IGlsArimaMonitor<S> : IRegArimaProcessor<S>
        where S:class, IArimaModel
    {
        private IArmaFilter m_filter1 = new KalmanFilter(false);
        private IArmaFilter m_filter2 = new KalmanFilter(true);
        /// <summary>
        /// The full-model likelihood uses m_filter2 only when the regression has more than this
        /// many variables; the default of 1 means two or more variables switch to it.
        /// </summary>
        private int m_flimit = 1;
        private bool m_ml = true;		
        private bool m_llog=false;
        private double m_precision = 1e-7;
        private ISsqRealFunctionMinimizer m_min;
        private IMapperBuilder<S> m_mapperBuilder;
        /// <summary>
        /// Set by each inner minimization, so after Optimize it reflects only the last pass of the
        /// loop.
        /// </summary>
        private bool m_bconverged=false;

        #region IRegArimaProcessor Members

        public virtual RegArimaEstimation<S> Process(RegArimaModel<S> regs)
        {
            S a=Initialize(regs);
            return Optimize(regs, a);

        }

        public virtual RegArimaEstimation<S> Optimize(RegArimaModel<S>  regs)
        {
            return Optimize(regs, regs.Arma);
        }

        public virtual S Initialize(RegArimaModel<S>  regs)
        {
            return null;
        }

            /// <summary>
            /// Estimate regression model with arima residuals
            /// </summary>
            /// <param name="regs"></param>
            /// <param name="start">StartValues</param>
            /// <returns></returns>
        public virtual RegArimaEstimation<S> Optimize(RegArimaModel<S>  regs, S start)
        {
            try
            {
                // create minimizer
                ISsqRealFunctionMinimizer minimizer;

                // A configured minimizer is used through its Exemplar and already carries the
                // precision from the setters; a new LMMinimizer needs the precision set here.
                if (m_min != null)
                {
                    minimizer = m_min.Exemplar();
                }
                else
                {
                    minimizer = new LMMinimizer();
                    minimizer.ConvergenceCriterion = m_precision;
                }
                ArmaEvaluation<S> eval1 = null;
                CylaTec.Eco.Regression.RegModel inreg = regs.DModel;
                CylaTec.Eco.Regression.RegModel outreg = new Eco.Regression.RegModel();

                S disc = start;
                if (disc == null)
                {
                    disc = regs.Arma;
                }
                ConcentratedLikelihood lks = null;
                double meta=Double.NaN;
                int dd=0;
                // On the first pass lks is null, so minimization is skipped and only the start
                // likelihood is computed; meta stays NaN, so no stop test runs until after the
                // first minimization.
                while (true)
                {
                
                    if (lks != null)
                    {
                        // The ARMA fit sees only the regression residuals under the current
                        // coefficients, with no missing-value handling and always through
                        // m_filter1.
                        double[] eres = inreg.CalcRes(lks.B);
                        outreg.Y = eres;
                        ArmaFunction<S> fct1 = new ArmaFunction<S>(outreg,null, m_mapperBuilder.Build(disc), disc);
                        ArmaEvaluation<S> inp1 = new ArmaEvaluation<S>(fct1, disc);
                        fct1.filter = m_filter1;
                        fct1.ml = m_ml;
                        
                        m_bconverged=minimizer.Minimize(fct1, inp1);
                    
                        eval1 = (ArmaEvaluation<S>)minimizer.Result;
                        meta = eval1.Likelihood().LogLikelihood;
                        disc = eval1.arma;
                    }
                    ArmaFunction<S> fct = new ArmaFunction<S>(inreg, regs.Missings, m_mapperBuilder.Build(disc), disc);
                    // With more than m_flimit regression variables the full model uses m_filter2;
                    // otherwise it uses m_filter1.
                    if (regs.VarsCount > m_flimit)
                        fct.filter = m_filter2;
                    else
                        fct.filter = m_filter1;
                    ArmaEvaluation<S> inp = new ArmaEvaluation<S>(fct, disc);

                    lks = inp.Likelihood();
                    double n1eta = lks.LogLikelihood;

                    if (!Double.IsNaN(meta))
                    {
                        // The negated comparison also stops when the difference is NaN. Otherwise
                        // the dd counter allows at most 11 minimizations: the 11th comparison sees
                        // dd equal to 10 and breaks.
                        if (!(Math.Abs(meta - n1eta) > m_precision))
                            break;
                        if (dd++ >= 10)
                            break;
                    }
                }

                // eval1 is never null here, because a break can only happen after at least one
                // minimization has set it.
                RegArimaModel<S> res2 = new RegArimaModel<S>(regs);

                S previous = regs.Arima;
                S ma = (S)previous.Clone();
                
                //set the Arma Model with the minimisation results
                if (m_mapperBuilder.Build(ma).Map(eval1.Parameters, ma))
                    res2.Arima = ma;
               
                RegArimaEstimation<S> res = new RegArimaEstimation<S>(res2, lks);

                return res;
            }
            catch (Exception)
            {
                // Any exception yields null, so callers must check the result.
                return null;
            }
        }

        public ISsqRealFunctionMinimizer Minimizer
        {
            get { return m_min; }
            // A newly assigned minimizer immediately takes the current precision.
            set 
            { 
                m_min = value; 
                if (m_min!=null) 
                    m_min.ConvergenceCriterion=m_precision; 
            } 
        }


        public bool UseML
        {
            get { return m_ml; }
            set { m_ml = value; }
        }

        public bool UseLogLikelihood
        {
            get { return m_llog; }
            set { m_llog = value; }
        }

        public bool HasConverged
        {
            get { return m_bconverged; }
        }

        public IMapperBuilder<S> MapperBuilder
        {
            get { return m_mapperBuilder; }
            set { m_mapperBuilder = value; }
        }
        #endregion


        public double Precision
        {
            get { return m_precision; }
            // Keeps the configured minimizer's convergence criterion equal to the new precision.
            set { m_precision = value; if (m_min != null) m_min.ConvergenceCriterion = value; }
        }

        public IArmaFilter Filter1
        {
            get { return m_filter1; }
            set { m_filter1 = value; }
        }
        public IArmaFilter Filter2
        {
            get { return m_filter2; }
            set { m_filter2 = value; }
        }
        public int FilterLimit
        {
            get { return m_flimit; }
            set { m_flimit = value; }
        }
    }
}
