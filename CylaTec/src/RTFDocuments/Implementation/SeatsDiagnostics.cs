using System.Collections.Generic;

using CylaTec.Arima;
using CylaTec.UCArima;
using CylaTec.SArima;
using CylaTec.Maths.LinearFilters;
using CylaTec.TimeSeries.SimpleTS.Data;
using CylaTec.SeasonalAdjustment.SAProcessing;
using CylaTec.SeasonalAdjustment.TramoSeats;

namespace CylaTec.RTFDocuments.Implementation
{
    /// <summary>
    /// Compares, for each component of the Seats decomposition, the theoretical component, its
    /// final Wiener-Kolmogorov estimator and the empirical estimate, all in their stationary
    /// transformation.
    /// The components are described in the order trend-cycle, seasonally adjusted, seasonal,
    /// transitory, irregular (null components are skipped); the seasonally adjusted series is the
    /// noise (complement) of the seasonal component.
    /// </summary>
    public class SeatsDiagnostics
    {
        CmpDescriptor[] m_desc;
        WKDiagnostics m_diags;
        ArimaModel[] m_stcmps;
        LinearModel[] m_stestimators;
        double[][] m_stdata;
        double m_bad, m_good;

        /// <summary>
        /// When wk is null, the estimators are built on the UC model of the Seats results.
        /// </summary>
        public SeatsDiagnostics(TramoSeatsResults rslts, InfiniteWKEstimators wk)
        {
            SeatsDiagnosticsConfiguration config = new SeatsDiagnosticsConfiguration();
            m_bad = config.Bad;
            m_good = config.Uncertain;

            SeatsResults seats = rslts.Seats;
            if (wk == null)
                wk = new InfiniteWKEstimators(CreateUCModel(seats));
            UCModel ucm = wk.UCModel;

            List<CmpDescriptor> desc = new List<CmpDescriptor>();
            List<string> keys = new List<string>();
            if (!ucm.Component(0).IsNull)
            {
                desc.Add(new CmpDescriptor("Trend-Cycle", 0, true));
                keys.Add(SeatsResults.TREND);
            }
            if (!ucm.Component(1).IsNull)
            {
                desc.Add(new CmpDescriptor("Seasonally adjusted", 1, false));
                keys.Add(SeatsResults.SA);
                desc.Add(new CmpDescriptor("Seasonal", 1, true));
                keys.Add(SeatsResults.SEAS);
            }
            if (ucm.ComponentsCount == 4)
            {
                if (!ucm.Component(2).IsNull)
                {
                    desc.Add(new CmpDescriptor("Transitory", 2, true));
                    keys.Add(SeatsResults.TRANS);
                }
                if (!ucm.Component(3).IsNull)
                {
                    desc.Add(new CmpDescriptor("Irregular", 3, true));
                    keys.Add(SeatsResults.IRR);
                }
            }
            else if (ucm.ComponentsCount == 3 && !ucm.Component(2).IsNull)
            {
                desc.Add(new CmpDescriptor("Irregular", 2, true));
                keys.Add(SeatsResults.IRR);
            }
            m_desc = desc.ToArray();

            int n = m_desc.Length;
            m_stcmps = new ArimaModel[n];
            m_stestimators = new LinearModel[n];
            m_stdata = new double[n][];
            for (int i = 0; i < n; ++i)
            {
                CmpDescriptor d = m_desc[i];
                ArimaModel cmp = d.bSignal ? ucm.Component(d.iCmp) : ucm.Complement(d.iCmp);
                // ur receives the unit roots of the component: the same differencing makes the
                // estimate stationary.
                BFilter ur = new BFilter(0);
                m_stcmps[i] = cmp.DoStationary(ur);
                m_stestimators[i] = wk.FinalStationaryEstimator(d.iCmp, d.bSignal, new BFilter(0));
                TSData s = seats.Component(keys[i], ComponentInformation.Value);
                m_stdata[i] = Differencing(s.Values.InternalStorage(), ur.Coefficients);
            }

            m_diags = new WKDiagnostics();
            m_diags.Test(new List<LinearModel>(m_stestimators), seats.StdErr, CopyData());
        }

        /// <summary>
        /// Components in the order trend, seasonal, transitory, irregular; a missing one is a null
        /// model.
        /// </summary>
        private static UCModel CreateUCModel(SeatsResults seats)
        {
            List<ArimaModel> models = new List<ArimaModel>();
            foreach (string key in SeatsResults.CMPS)
            {
                ArimaModel am;
                if (seats.Models.TryGetValue(key, out am))
                    models.Add(am);
                else
                    models.Add(new ArimaModel(null, null, null, 0));
            }
            return new UCModel(seats.SArima, models);
        }

        /// <summary>
        /// y(t) = c(0)x(t) + c(1)x(t-1) + ... + c(d)x(t-d), for t = d ... n-1.
        /// </summary>
        private static double[] Differencing(double[] x, double[] c)
        {
            int d = c.Length - 1;
            int n = x.Length - d;
            if (n < 0)
                n = 0;
            double[] y = new double[n];
            for (int t = 0; t < n; ++t)
            {
                double s = 0;
                for (int k = 0; k <= d; ++k)
                    s += c[k] * x[t + d - k];
                y[t] = s;
            }
            return y;
        }

        /// <summary>
        /// WKDiagnostics removes the mean of the data it is given, so it works on copies.
        /// </summary>
        private List<double[]> CopyData()
        {
            List<double[]> data = new List<double[]>();
            foreach (double[] s in m_stdata)
                data.Add((double[])s.Clone());
            return data;
        }

        public CmpDescriptor[] Descriptors
        {
            get { return m_desc; }
        }

        public WKDiagnostics Diagnostics
        {
            get { return m_diags; }
        }

        /// <summary>
        /// P-values at or below this threshold are bad.
        /// </summary>
        public double BadThreshold
        {
            get { return m_bad; }
        }

        /// <summary>
        /// P-values above this threshold are good.
        /// </summary>
        public double GoodThreshold
        {
            get { return m_good; }
        }

        public ArimaModel StationaryComponentModel(int i)
        {
            return m_stcmps[i];
        }

        public LinearModel StationaryEstimatorModel(int i)
        {
            return m_stestimators[i];
        }

        public double[] StationaryData(int i)
        {
            return m_stdata[i];
        }
    }
}
