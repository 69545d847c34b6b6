/*
 * Collects residual results that arrive one entry at a time through rentry: two residual series
 * copied from native buffers and ten scalar statistics stored by Info index. Callers read them
 * back through Stat, Res and ExtendedRes. Until an entry has arrived, its series is null and its
 * statistic is 0.
 */
namespace CylaTec.SeasonalAdjustment.TramoSeats.C2Net
{
    internal class Residuals
    {
        private double[] m_res;
        private double[] m_eres;
        /// <summary>
        /// Sized as the last Info member plus one, which gives one slot for each of the ten
        /// members; adding a member after Runs requires changing this size.
        /// </summary>
        private double[] m_stats = new double[(int)Info.Runs + 1];

        internal Residuals()
        {
        }

        /// <summary>
        /// For the two series codes, buffer must point to at least size doubles. For every scalar
        /// code only the first value is read and size is ignored. Codes not listed here return
        /// false and change nothing.
        /// </summary>
        unsafe internal bool rentry(EntryCode code,
            double* buffer, int size)
        {
            switch (code)
            {
                case EntryCode.Res:
                    m_res = Results.Copy(buffer, size);
                    return true;
                case EntryCode.ExtRes:
                    m_eres = Results.Copy(buffer, size);
                    return true;
                case EntryCode.BIC:
                    m_stats[(int)Info.Bic] = *buffer;
                    return true;
                case EntryCode.QVal:
                    m_stats[(int)Info.Qval] = *buffer;
                    return true;
                case EntryCode.QVal2:
                    m_stats[(int)Info.Qval2] = *buffer;
                    return true;
                case EntryCode.ResSE:
                    m_stats[(int)Info.SE] = *buffer;
                    return true;
                case EntryCode.NTest:
                    m_stats[(int)Info.Ntest] = *buffer;
                    return true;
                case EntryCode.Skewness:
                    m_stats[(int)Info.Skew] = *buffer;
                    return true;
                case EntryCode.Kurtosis:
                    m_stats[(int)Info.Kurt] = *buffer;
                    return true;
                case EntryCode.Qs:
                    m_stats[(int)Info.Qs] = *buffer;
                    return true;
                case EntryCode.Qs2:
                    m_stats[(int)Info.Qs2] = *buffer;
                    return true;
                case EntryCode.Runs:
                    m_stats[(int)Info.Runs] = *buffer;
                    return true;
            }

            return false;
        }

        internal enum Info
        {
            SE,
            Bic,
            Qval,
            Qval2,
            Ntest,
            Skew,
            Kurt,
            Qs,
            Qs2,
            Runs,
        }

        internal double Stat(Info info)
        {
            return m_stats[(int)info];
        }

        internal double[] Res()
        {
            return m_res;
        }

        internal double[] ExtendedRes()
        {
            return m_eres;
        }
    }
}
