/*
 * Converts the results of a seasonal adjustment run into objects for later lookup. These are
 * component ARIMA models keyed by the string constants, a seasonal ARIMA model rebuilt from fitted
 * coefficients, the decomposition mode, component series with their forecasts, and the standard
 * error. Load must run before the properties or Component are read. Because the dictionaries use
 * Add, a second Load on the same instance throws when a key repeats. A component model is left out
 * when its variance is zero, and a component series is left out when it is null.
 */
using System.Collections.Generic;

using CylaTec.SeasonalAdjustment.TramoSeats.C2Net;

using CylaTec.Arima;
using CylaTec.Maths.LinearFilters;
using CylaTec.Maths.Polynomials;
using CylaTec.Maths;

using CylaTec.TimeSeries.SimpleTS.Data;
using CylaTec.SArima;

using CylaTec.Data;

namespace CylaTec.SeasonalAdjustment.TramoSeats
{
    public class SeatsResults
    {
        internal void Load(TSData series, bool mul, double sbase, Results rslts)
        {
            m_decomposition = new Decomposition(mul ? DecompositionMode.Multiplicative : DecompositionMode.Additive);

            TSDomain domain = series.Domain;
            int freq = domain.Frequency;

            // SA and trend models split off the full differencing order D+BD. The seasonal model
            // splits off only BD through its seasonal argument, and the negative d keeps the
            // regular branch off. Transitory and irregular models split off nothing.
            int fd = rslts.SeatsArima.D + rslts.SeatsArima.BD;

            Models mdls = rslts.Models;

            ArimaModel model = Load(mdls.SeasonallyAdjusted, freq, fd, 0);
            if (model != null)
                m_models.Add(SA, model);
            model = Load(mdls.Trend, freq, fd, 0);
            if (model != null)
                m_models.Add(TREND, model);
            model = Load(mdls.Seasonal, freq, -rslts.SeatsArima.BD, rslts.SeatsArima.BD);
            if (model != null)
                m_models.Add(SEAS, model);
            model = Load(mdls.Transitory, freq, 0, 0);
            if (model != null)
                m_models.Add(TRANS, model);
            model = Load(mdls.Irregular, freq, 0, 0);
            if (model != null)
                m_models.Add(IRR, model);

            // The seasonal ARIMA is rebuilt only when at least one component model was kept.
            if (m_models.Count != 0)
            {
                m_sarima = Load(rslts.SeatsArima, freq);
            }

            // Fills the component series that LoadCmps reads next.
            rslts.StochasticComponents.Load(domain, m_decomposition, sbase, rslts.IsLogTransformed);

            // Whether stored components are logged depends on rslts.IsLogTransformed, not on the
            // mul argument.
            LoadCmps(rslts.StochasticComponents, series.Domain, rslts.IsLogTransformed);

            m_err = rslts.SeatsArima.StdErr;
        }

        #region Loads

        /// <summary>
        /// Seasonal polynomials arrive as full lag arrays, so the seasonal order is length/freq and
        /// lag i is read at index i·freq. For example, freq=12 and a 13-entry BPhi give BP=1, with
        /// the coefficient at index 12. Entry 0 of each array is not copied.
        /// </summary>
        private SArimaModel Load(SeatsArima srslt, int freq)
        {
            SArimaSpecification spec = new SArimaSpecification(freq);

            spec.P = srslt.Phi.Length - 1;
            spec.D = srslt.D;
            spec.Q = srslt.Th.Length - 1;

            spec.BP = srslt.BPhi.Length / freq;
            spec.BD = srslt.BD;
            spec.BQ = srslt.BTh.Length / freq;

            SArimaModel mdl = new SArimaModel(spec);

            double[] pv = srslt.Phi;

            for (int i = 1; i <= spec.P; ++i)
                mdl.SetPhi(i, pv[i]);

            pv = srslt.Th;

            for (int i = 1; i <= spec.Q; ++i)
                mdl.SetTheta(i, pv[i]);

            pv = srslt.BPhi;

            for (int i = 1; i <= spec.BP; ++i)
                mdl.SetBPhi(i, pv[i * freq]);

            pv = srslt.BTh;

            for (int i = 1; i <= spec.BQ; ++i)
                mdl.SetBTheta(i, pv[i * freq]);

            return mdl;
        }
        /// <summary>
        /// Splits the AR polynomial into a stationary part and a unit-root part, which are passed
        /// separately to ArimaModel; a zero variance returns null. When the AR degree equals the
        /// unit-root degree (d, or bd·(freq-1)), the whole AR becomes the unit-root part and the
        /// stationary part is null. Otherwise the unit-root factor is built and divided out; for
        /// example, freq=12 and bd=1 make a degree-11 AR entirely unit-root.
        /// </summary>
        private ArimaModel Load(Model model, int freq, int d, int bd)
        {
            double var = model.Variance;

            if (var == 0.0)
                return null;

            Polynomial pma, par;
            Polynomial nar = null;

            // ONE is used when the MA or AR is missing.
            if (model.MA == null)
                pma = ONE;
            else
                pma = Polynomial.Promote(model.MA);

            if (model.AR == null)
                par = ONE;
            else
                par = Polynomial.Promote(model.AR);

            if (d > 0)
            {
                if (par.Degree == d)
                {
                    nar = par;
                    par = null;
                }
                else
                {
                    Polynomial ur = UnitRoots.D(1);

                    // r starts as ur and is multiplied d-1 more times, giving ur to the power d.
                    Polynomial r = new Polynomial(ur);

                    for (int i = 1; i < d; ++i)
                        r *= ur;

                    nar = r;

                    par /= r;
                }
            }
            else if (bd > 0)
            {
                if (par.Degree == (bd * (freq - 1)))
                {
                    nar = par;
                    par = null;
                }
                else
                {
                    Polynomial ur = UnitRoots.S(freq - 1, 1);

                    Polynomial r = new Polynomial(ur);

                    for (int i = 1; i < bd; ++i)
                        r *= ur;

                    nar = r;

                    par /= r;
                }
            }

            return new ArimaModel(par == null ? null : BFilter.Promote(par), nar == null ? null : BFilter.Promote(nar), BFilter.Promote(pma), var);
        }

        #endregion

        #region Components

        /// <summary>
        /// The forecast domain starts right after the last observation and spans 2×frequency
        /// periods.
        /// </summary>
        private void LoadCmps(Components cmps, TSDomain domain, bool mul)
        {
            TSPeriod end = domain.Start + domain.Length;
            TSDomain fdom = new TSDomain(end, 2 * domain.Frequency);

            double[] cs = null;

            cs = cmps.CmpSeries(Cmp.Trend);

            Add(TREND, cs, domain, fdom, mul);

            cs = cmps.CmpSeries(Cmp.SA);

            Add(SA, cs, domain, fdom, mul);

            cs = cmps.CmpSeries(Cmp.Seas);

            Add(SEAS, cs, domain, fdom, mul);

            cs = cmps.CmpSeries(Cmp.Transitory);
            Add(TRANS, cs, domain, fdom, mul);

            cs = cmps.CmpSeries(Cmp.Irregular);
            Add(IRR, cs, domain, fdom, mul);
        }

        /// <summary>
        /// The in-sample part is fitted to the series domain; a forecast part is stored only when
        /// the array is longer than that domain.
        /// </summary>
        private void Add(string key, double[] d, TSDomain domain, TSDomain fdomain, bool mul)
        {
            if (d != null)
            {
                TSData data = new TSData(domain.Start, d, false);

                TSData cdata = data.FitToDomain(domain);

                if (mul)
                    cdata.Values.Log();

                m_cmps.Add(key, cdata);

                if (d.Length > domain.Length)
                {
                    cdata = data.FitToDomain(fdomain);

                    if (mul)
                        cdata.Values.Log();

                    m_fcmps.Add(key, cdata);
                }
            }
        }
        /// <summary>
        /// Returns null when the key is absent for the requested kind, because TryGetValue leaves
        /// ret at null; an unmatched info value also returns null.
        /// </summary>
        public TSData Component(string cmp, ComponentInformation info)
        {
            TSData ret = null;

            switch (info)
            {
                case ComponentInformation.Value:
                    m_cmps.TryGetValue(cmp, out ret);
                    break;
                case ComponentInformation.Forecast:
                    m_fcmps.TryGetValue(cmp, out ret);
                    break;
                case ComponentInformation.Stdev:
                    m_ecmps.TryGetValue(cmp, out ret);
                    break;
                case ComponentInformation.StdevForecast:
                    m_efcmps.TryGetValue(cmp, out ret);
                    break;
            }

            return ret;
        }

        #endregion
        
        #region Properties

        public IDictionary<string, ArimaModel> Models
        {
            get { return m_models; }
        }
        public SArimaModel SArima
        {
            get { return m_sarima; }
        }
        public Decomposition Decomposition
        {
            get { return m_decomposition; }
        }
        public double StdErr
        {
            get { return m_err; }
        }

        #endregion

        #region Members

        public const string SA = "sa";
        public const string TREND = "trend";
        public const string SEAS = "seasonal";
        public const string TRANS = "transitory";
        public const string IRR = "irregular";

        /// <summary>
        /// Lists four keys and leaves out SA.
        /// </summary>
        public static string[] CMPS = new string[] { TREND, SEAS, TRANS, IRR };

        /// <summary>
        /// Keyed by the string constants above: m_cmps holds in-sample values and m_fcmps holds
        /// forecasts.
        /// </summary>
        Dictionary<string, TSData> m_cmps = new Dictionary<string, TSData>();
        Dictionary<string, TSData> m_ecmps = new Dictionary<string, TSData>();
        Dictionary<string, TSData> m_fcmps = new Dictionary<string, TSData>();
        Dictionary<string, TSData> m_efcmps = new Dictionary<string, TSData>();

        private Dictionary<string, ArimaModel> m_models = new Dictionary<string,ArimaModel>();

        SArimaModel m_sarima;
        Decomposition m_decomposition;

        double m_err;

        static Polynomial ONE = new Polynomial(0);

        #endregion
    }
}
