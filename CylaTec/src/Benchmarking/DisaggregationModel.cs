/*
 * Holds a low-frequency series Y, optional high-frequency regressors and an aggregation rule, and
 * turns them into a DisaggregationData over a high-frequency domain. Data first fixes the
 * frequency ratio and the high domain through StartDataPreparation. Prepare then finds the low
 * periods fully covered by that domain and builds the estimation domain hEDom. It places Y values
 * into a NaN-filled high-frequency array and builds the regressor matrices. Any failure along the
 * way yields null.
 */
using System;
using CylaTec.Data;
using CylaTec.Maths.Matrices;
using CylaTec.TimeSeries;
using CylaTec.TimeSeries.SimpleTS.Data;
using CylaTec.TimeSeries.SimpleTS.Regression;



namespace CylaTec.Benchmarking
{
    public class DisaggregationModel
    {
        /// <summary>
        /// Serves as the target frequency when neither regressors with a frequency nor an explicit
        /// domain supply one.
        /// </summary>
        int m_deffreq = 4;
        int m_fcast = 0;
        TSData m_y = null;
        DeterministicComponent m_regressors = new DeterministicComponent();
        TSAggregationType m_atype = TSAggregationType.Sum;
        DisaggregationType m_dtype;

        public DisaggregationModel(int deffreq)
        {
            m_deffreq = deffreq;
            m_regressors = new DeterministicComponent();
        }

        /// <summary>
        /// Copies only the frequency, Y and regressors; aggregation type, disaggregation type and
        /// forecast count keep their field defaults.
        /// </summary>
        public DisaggregationModel(DisaggregationModel model)
        {
            m_deffreq = model.m_deffreq;
            if (model.m_y != null)
                m_y = new TSData(model.m_y);
            m_regressors = new DeterministicComponent(model.m_regressors);
        }

        public TSData Y
        {
            set
            {
                // Y is stored as a new TSData built from the value, while X below stores its value
                // as given.
                m_y = new TSData(value);
            }
            get
            {
                return m_y;
            }
        }

        public DeterministicComponent X
        {
            set
            {
                m_regressors = value;
            }
            get
            {
                return m_regressors;
            }
        }

        public TSAggregationType AggregationType
        {
            set
            {
                m_atype = value;
            }
            get
            {
                return m_atype;
            }
        }

        public DisaggregationType DisaggregationType
        {
            set
            {
                m_dtype = value;
            }
            get
            {
                return m_dtype;
            }
        }

        public int DefaultForecastsCount
        {
            set
            {
                m_fcast = value;
            }
            get
            {
                return m_fcast;
            }
        }

        public int DefaultFrequency
        {
            get
            {
                return m_deffreq;
            }
        }

        public DisaggregationData Data(TSDomain domain, bool rescale)
        {
            DisaggregationData data = StartDataPreparation(domain, rescale);
            if (data == null)
                return null;
            if (!Prepare(data, rescale))
                return null;
            return data;
        }

        private bool Prepare(DisaggregationData data, bool rescale)
        {
            TSDomain yDom = m_y.Domain;
            int yLen = yDom.Length;
            int hLen = data.hDom.Length;

            if (yLen == 0 || hLen == 0)
                return false;

            TSPeriod yStart = yDom[0];
            TSPeriod yEnd = yDom[yLen - 1];
            TSPeriod hStart = data.hDom[0];
            TSPeriod hEnd = data.hDom[hLen - 1];
            TSPeriod yStartStock = new TSPeriod(yStart.Frequency, hStart);
            TSPeriod yEndStock = new TSPeriod(yStart.Frequency, hEnd);

            // A low period counts only if the high domain covers the sub-periods the rule needs.
            // For annual Y over quarters, a domain starting in the second quarter skips that year
            // unless the rule is Last, and one ending before the fourth quarter drops the final
            // year unless the rule is First.
            if (m_atype != TSAggregationType.Last && hStart.Position % data.FRatio != 0)
                yStartStock.Move(1);
            if (m_atype != TSAggregationType.First && hEnd.Position % data.FRatio != data.FRatio - 1)
                yEndStock.Move(-1);

            int len = yEndStock - yStartStock + 1;
            TSDomain cDom = yDom.Intersection(new TSDomain(yStartStock, len));
            yStartStock = cDom[0];
            int cLen = cDom.Length;

            if (cLen == 0)
                return false;

            // hEDom starts at the first sub-period of the first covered low period, or at its last
            // sub-period for Last. With 3 covered years of 4 quarters it has 12 periods, or 9 for
            // First and Last, ending on the needed quarter of the third year.
            int pOffset = m_atype == TSAggregationType.Last ? data.FRatio - 1 : 0;
            hStart.Set(yStartStock.Year, yStartStock.Position * data.FRatio + pOffset);
            int rlen = cLen * data.FRatio;
            if (m_atype == TSAggregationType.Last || m_atype == TSAggregationType.First)
                rlen -= (data.FRatio - 1);
            data.hEDom = new TSDomain(hStart, rlen);

            // hY is filled before either branch below calls data.Scale.
            PrepareY(data, cDom);

            if (!m_regressors.IsEmpty)
                PrepareX(data, rescale);
            else if (rescale)
                data.Scale(new AbsMeanNormalizer());


            return true;
        }

        private void PrepareX(DisaggregationData data, bool rescale)
        {
            double[][] xdata = m_regressors.Data(data.hDom);

            data.hX = new Matrix(data.hDom.Length, xdata.Length);
            RCIterator it = data.hX.Columns();
            do
            {
                it.Current.Copy(new RC(xdata[it.Position]));
            } while (it.Next());

            if (rescale)
                data.Scale(new AbsMeanNormalizer());
            else
                data.Scale(null);

            // For First and Last, hEX is the same Matrix object as hX. For Sum and Average it is a
            // copy whose columns each pass through a Cumulator built with FRatio.
            if (m_atype != TSAggregationType.Average && m_atype != TSAggregationType.Sum)
            {
                data.hEX = data.hX;
                return;
            }

            data.hEX = new Matrix(data.hX);
            Cumulator c = new Cumulator(data.FRatio);
            it = data.hEX.Columns();
            do
            {
                c.Transform(it.Current);
            } while (it.Next());
        }

        private void PrepareY(DisaggregationData data, TSDomain yDom)
        {
            // The values are transformed in a copy, so the log transform leaves Y itself unchanged.
            double[] ydata = (double[])m_y.Values.InternalStorage().Clone();

            // Non-level types work on logs. For Sum, FRatio·log(y) − FRatio·log(FRatio) is FRatio
            // times the log of the per-sub-period average, for example 4·log(100) for y = 400 and
            // FRatio 4.
            if (m_dtype != DisaggregationType.Level)
            {
                for (int i = 0; i < ydata.Length; i++)
                    ydata[i] = Math.Log(ydata[i]);
                if (m_atype == TSAggregationType.Sum)
                {
                    double t = data.FRatio * Math.Log(data.FRatio);
                    for (int i = 0; i < ydata.Length; i++)
                        ydata[i] = ydata[i] * data.FRatio - t;
                }
            }

            int ylen = yDom.Length;
            int offset = 0;

            // Sum and Average values go to the last sub-period of each low period. First and Last
            // need no offset because hEDom already starts on the needed sub-period. With FRatio 4
            // and hEDom starting at hDom[0], Sum fills 3, 7, 11 and First fills 0, 4, 8.
            if (m_atype == TSAggregationType.First || m_atype == TSAggregationType.Last)
                offset = 0;
            else
                offset = data.FRatio - 1;

            double[] hy = new double[data.hDom.Length];
            for (int i = 0; i < hy.Length; i++)
                hy[i] = double.NaN;

            int hoffset = data.hEDom[0] - data.hDom[0];
            // yoffset skips the Y values that come before the first covered low period.
            int yoffset = yDom[0] - m_y.Domain[0];

            int i1 = 0;
            int i2 = hoffset + offset;
            int i3 = yoffset;

            while (i1 < ylen)
            {
                hy[i2] = ydata[i3];
                ++i1;
                i2 += data.FRatio;
                ++i3;
            }

            data.hY = hy;
        }

        private DisaggregationData StartDataPreparation(TSDomain domain, bool rescale)
        {
            if (m_y == null)
                return null;

            TSDomain yDom = m_y.Domain;
            TSDomain xDom = m_regressors.Domain;

            int lFreq = yDom.Frequency;
            int hFreq = m_regressors.Frequency;

            // Without dated regressors, the explicit domain sets the target frequency, or else
            // the frequency passed to the constructor.
            if (hFreq == 0)
                hFreq = domain != null ? domain.Frequency : m_deffreq;

            // The high frequency must be a strict multiple of Y's frequency: 12 over 4 gives
            // FRatio 3, while 4 over 4 or 12 over 5 return null.
            if (lFreq >= hFreq || hFreq % lFreq != 0)
                return null;

            int FRatio = hFreq / lFreq;

            TSPeriod p1, p2;

            // With neither domain, the high domain starts at the sub-period matching Y's first
            // period and spans all of Y plus m_fcast periods. With both, they must share a
            // frequency and overlap. With one, that one is used.
            if (xDom == null && domain == null)
            {
                p1 = yDom[0];
                p2 = new TSPeriod(m_deffreq);
                p2.Set(p1.Year, p1.Position * FRatio);
                xDom = new TSDomain(p2, m_fcast + yDom.Length * FRatio);
            }
            else if (xDom != null && domain != null)
            {
                if (xDom.Frequency != domain.Frequency)
                    return null;
                xDom = xDom.Intersection(domain);
                if (xDom == null || xDom.Length == 0)
                    return null;
            }
            else if (xDom == null)
            {
                xDom = domain;
            }


            DisaggregationData dd = new DisaggregationData();
            dd.FRatio = FRatio;
            dd.hDom = xDom;
            dd.lFreq = lFreq;
            dd.hFreq = hFreq;
            return dd;
        }
    }
}
