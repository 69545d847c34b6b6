/*
 * Process records the mean of exp over the seasonal and the irregular series. CorrectedSeries then
 * exponentiates any stored component and divides it by a factor built from those two means.
 * Process must run before CorrectedSeries, which relies on the decomposition and the biases saved
 * there.
 */
using System;

using CylaTec.TimeSeries.SimpleTS.Data;
using CylaTec.Data;

namespace CylaTec.SeasonalAdjustment.TramoSeats.Impl
{
    /// <summary>
    /// Correct for bias induced by taking exp on lsa-decomposition
    /// </summary>
    public class OverallBiasCorrector : IBiasCorrector
    {
        double m_sbias, m_ibias;
        Decomposition m_decomposition;

        /// <summary>
        /// Always returns true. A missing seasonal or irregular series gives a bias of 1, which
        /// leaves the matching correction neutral.
        /// </summary>
        public bool Process(Decomposition decomposition)
        {
            m_decomposition = decomposition;

            TSData s = m_decomposition.Series(ComponentType.Seasonal, ComponentInformation.Value);
            m_sbias = calcbias(s, true);
            TSData i = m_decomposition.Series(ComponentType.Irregular, ComponentInformation.Value);
            m_ibias = calcbias(i, true);

            return true;
        }

        public TSData CorrectedSeries(ComponentType type, ComponentInformation info)
        {
            double c = 1;

            // Since values are divided by c, trend values end up multiplied by both biases, and
            // other trend information and the seasonally adjusted series by the seasonal bias. The
            // seasonal series is divided by the seasonal bias and irregular values by the
            // irregular bias; everything else is plain exp. With a seasonal bias of 1.02, a
            // seasonal factor of 1.02 becomes 1.00 and an SA value of 100 becomes 102.
            switch (type)
            {
                case ComponentType.Trend:
                    if (info == ComponentInformation.Value)
                        c = 1 / (m_sbias * m_ibias);
                    else
                        c = 1 / m_sbias;
                    break;

                case ComponentType.SeasonallyAdjusted:
                    c = 1/ m_sbias;
                    break;

                case ComponentType.Seasonal:
                    c = m_sbias;
                    break;

                case ComponentType.Irregular:
                    if (info == ComponentInformation.Value)
                        c = m_ibias;
                    break;
            }

            return correctedseries(type, info, c);
        }

        private TSData correctedseries(ComponentType type, ComponentInformation info, double c)
        {
            // Returns null when the decomposition has no such series; otherwise works on a new
            // TSData built from the source.
            TSData src = m_decomposition.Series(type, info);
            if (src == null)
                return null;

            TSData corrected = new TSData(src);
            corrected.Values.Exp();
            corrected.Values.Div(c);

            return corrected;
        }

        /// <summary>
        /// When full is set, only the leading whole cycles are averaged: 27 monthly values keep 27
        /// - 27 % 12 = 24. A null series, or fewer values than one cycle, returns 1 instead of
        /// dividing by zero.
        /// </summary>
        private double calcbias(TSData s, bool full)
        {
            if (s == null)
                return 1;

            double[] data = s.Values.InternalStorage();
            int length = data.Length;
            if (full)
                length -= (length % s.Frequency);
            if (length == 0)
                return 1;
            
            double bias = 0;
            for (int i = 0; i < length; i++)
                bias += System.Math.Exp(data[i]);
            
            return bias / length;
        }

    }
}
