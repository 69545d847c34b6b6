/*
 * Computes a normalized periodogram of a series that may contain NaN gaps, and optionally a
 * smoothed copy of it. The constructor copies the data, centres the valid values and stores their
 * mean square. P and unsmoothed SearchPeaks compute the raw ordinates once through calcp. S and
 * smoothed SearchPeaks go through calcs, which reuses those ordinates with the binomial weights
 * built by calcwnd. Setting WindowLength discards only the smoothed array, so the raw ordinates
 * are never recomputed. TradingDaysFrequencies is a separate helper that takes the number of
 * periods in a 365.25-day year.
 */
using System;
using System.Collections.Generic;

namespace CylaTec.Data
{
    /// <summary>
    /// A periodogram for detecting periodicity in a time series.
    /// </summary>
	public class Periodogram
	{
        private double m_y2;
        private int m_n;
        private int[] m_w;
        private double[] m_data;
        private double[] m_p;
        private double[] m_s;

		/// <summary>
		/// Returns the angle, in radians per period, of the days left over after whole weeks in one
		/// period, folded into [0, π]. For freq = 12: 365.25/12 = 30.4375 days; minus 28 leaves
		/// 2.4375; times 2π/7 gives about 2.188. For freq = 4, the first of the four values is
		/// replaced by (91.3125 − 91) times 2π/7, about 0.281, and the other three are fixed
		/// values.
		/// </summary>
		public static double[] TradingDaysFrequencies(int freq) 
		{
			double daysPerUnit = 365.25 / freq;
			double f = 0.8975979010256552*(daysPerUnit - 7 * Math.Floor(daysPerUnit / 7)); //0.8975979010256552 = PI*2/7
			if (f > Math.PI) {
				f = 2*Math.PI - f;   // report frequencies in first half of scale
			}
			if (freq == 12) {
				double[] freqs = { f };
				return freqs;
			} else if (freq == 4) {
				double[] freqs = { 0, 1.292, 1.85, 2.128 };
				freqs[0] = f;
				return freqs;
			} else {
				double[] freqs = { f };
				return freqs;
			}
		}

        /// <summary>
        /// Create and initialize a new Periodogram.
        /// </summary>
		public Periodogram(IDataSet data) 
		{
            // Starts with a single weight of 1, so S equals P until WindowLength is set.
            calcwnd(1);
			m_data = new double[data.Length];
            data.CopyTo(m_data, 0);
			double Mean = 0;
			m_n = 0;
			// NaN marks a missing value: it is left out of m_n and the mean, and it stays NaN in
			// m_data.
			for (int i = 0; i < m_data.Length; i++) {
				if (! double.IsNaN(m_data[i])) {
					m_n++;
					Mean += m_data[i];
				}
			}
			// With no valid values m_n and m_y2 stay 0, so the divisor m_n * m_y2 in calcp is 0
			// and the ordinates come out NaN; a constant series gives the same result.
			if (m_n > 0) {
				Mean /= m_n;
				m_y2 = 0.0;
				for (int i = 0; i < m_data.Length; i++) {
					if ( ! double.IsNaN(m_data[i])) {
						m_data[i] -= Mean;
						m_y2 += m_data[i] * m_data[i];
					}
				}
				// m_y2 is the mean square of the centred values, so m_n * m_y2 in calcp is their
				// total sum of squares.
				m_y2 /= m_n;
			}
		}

		/// <summary>
		/// Returns the internal centred array itself, not a copy.
		/// </summary>
		public double[] Data() 
		{
			return m_data;
		}

        public double[] P
        {
            get
            {
                calcp();
                return m_p;
            }
        }

		/// <summary>
		/// Collects every index whose ordinate exceeds dMin, not only local maxima; index i stands
		/// for frequency i * IntervalInRadians.
		/// </summary>
		public IList<int> SearchPeaks(double dMin, bool smoothed) 
		{
			List<int> peaks = new List<int>();
            if (!smoothed)
            {

                calcp();
                for (int i = 0; i < m_p.Length; i++)
                {
                    if (m_p[i] > dMin)
                    {
                        peaks.Add(i);
                    }
                }

            }
            else
            {
                calcs();
                for (int i = 0; i < m_s.Length; i++)
                {
                    if (m_s[i] > dMin)
                    {
                        peaks.Add(i);
                    }
                }
            }
			return peaks;
		}

        public double IntervalInRadians
        {
            get
            {
                if (m_data != null)
                {
                    // Matches calcp, which spaces its frequencies by 2π/Length.
                    return Math.PI * 2 / m_data.Length;
                }
                else
                {
                    return 0;
                }
            }
        }

        public double[] S
        {
            get
            {
                calcs();
                return m_s;
            }
        }

        public int WindowLength
        {
            get
            {
                if (m_w != null)
                {
                    return m_w.Length;
                }
                else
                {
                    return 0;
                }
            }
            set
            {
                // Only a changed length rebuilds the weights and clears m_s. m_p does not depend
                // on the window and is kept. calcwnd throws for values below 1.
                if (m_w == null || value != m_w.Length)
                {
                    calcwnd(value);
                    m_s = null; // force a recalc of the spectrum
                }
            }
        }

        /// <summary>
        /// Fills m_w with the right half of the binomial row of order 2n−2, centre first: n = 2
        /// gives {2, 1}, n = 3 gives {6, 4, 1} and n = 4 gives {20, 15, 6, 1}. Each inner pass adds
        /// neighbours in place, raising the order by one, and copying m_w[i] into m_w[i−1] widens
        /// the half by one slot. The centre C(2n−2, n−1) fits in an int only up to n = 17.
        /// </summary>
        private void calcwnd(int n)
        {
            if (n < 1)
            {
                throw new BaseException("Invalid Window length");
            }

            if (n == 1)
            {
                m_w = new int[] { 1 };
                return;
            }

            m_w = new int[n];
            m_w[n - 1] = 1;
            m_w[n - 2] = 2;

            int i = n - 2;
            while (i > 0)
            {
                for (int j = i; j < n - 1; j++)
                {
                    m_w[j] += m_w[j + 1];
                }
                m_w[i - 1] = m_w[i];
                i--;
                for (int j = i; j < n - 1; j++)
                {
                    m_w[j] += m_w[j + 1];
                }
            }
        }

        /// <summary>
        /// Computes each ordinate once by direct summation, which costs O(n²). The cosine and sine
        /// values come from repeated rotation by 2π/n rather than from calls to Math.Cos and
        /// Math.Sin. m_p[0] is set to 0 because the data have zero mean.
        /// </summary>
        private void calcp()
        {
            if (m_p != null || m_data == null)
            {
                return;
            }
            int n = m_data.Length;

            int nSpec = n / 2 + 1;
            m_p = new double[nSpec];

            double angle = 2.0 * Math.PI / n;
            double c = Math.Cos(angle);
            double s = Math.Sin(angle);
            double x = 1.0;
            double y = 0.0;
            m_p[0] = 0.0;
            double sinsqr = 0.0;
            double cossqr = 0.0;

            // Before the update, (x, y) holds cos and sin of (j−1)·2π/n; one rotation moves it to
            // frequency j.
            for (int j = 1; j < (n + 1) / 2; j++)
            {
                double xx = x;
                double yy = y;
                y = c * yy + s * xx;
                x = -s * yy + c * xx;

                sinsqr = 0.0;
                cossqr = 0.0;
                double u = 1.0;
                double v = 0.0;
                // (u, v) is rotated by the current frequency at each step, so at step k it holds
                // cos and sin of k+1 times that frequency; this shift of one step does not change
                // the squared magnitude. sinsqr collects the cosine-weighted sum and cossqr the
                // sine-weighted sum. A NaN value adds nothing, the same as a centred value of
                // zero.
                for (int k = 0; k < n; k++)
                {
                    xx = u;
                    yy = v;
                    v = x * yy + y * xx;
                    u = -y * yy + x * xx;

                    if (!double.IsNaN(m_data[k]))
                    {
                        sinsqr += u * m_data[k];
                        cossqr += v * m_data[k];
                    }
                }
                // The squared magnitude is divided by the total sum of squares m_n * m_y2 and
                // doubled; the π ordinate below is not doubled.
                m_p[j] = (sinsqr * sinsqr + cossqr * cossqr) * 2.0 / (m_n * m_y2);

            }
            // For even n, n/2 + 1 slots leave the last one for frequency π, where the sum reduces
            // to alternating signs. For odd n, that slot holds the last regular frequency.
            if (n == 2 * (nSpec - 1))
            {
                // do the highest frequency
                sinsqr = 0.0;
                for (int k = 0; k < n; k++)
                {
                    if (!double.IsNaN(m_data[k]))
                    {
                        if (k % 2 == 0)
                        {
                            sinsqr += m_data[k];
                        }
                        else
                        {
                            sinsqr -= m_data[k];
                        }
                    }
                }
                m_p[nSpec - 1] = sinsqr * sinsqr / (m_n * m_y2);
            }
        }

        /// <summary>
        /// Smooths m_p with the symmetric window m_w[|j|], for j from 1−nw to nw−1, whose weights
        /// total 2^(2nw−2); for nw = 3 that is 6 + 2·(4 + 1) = 16. m_s stays null when there are
        /// fewer ordinates than weights, and with one weight it is the same array as m_p.
        /// </summary>
        private void calcs()
        {
            if (m_s != null || m_data == null)
            {
                return;
            }
            calcp();
            if (m_p.Length < m_w.Length)
            {
                return;
            }

            if (m_w.Length == 1)
            {
                m_s = m_p;
                return;
            }

            m_s = new double[m_p.Length];

            double sum = m_w[0];
            int nw = m_w.Length;
            for (int k = 1; k < nw; k++)
            {
                sum += 2 * m_w[k];
            }

            // Interior points use the whole window, reading m_p[i−nw+1] through m_p[i+nw−1]. For
            // nw = 2, m_s[i] = (p[i−1] + 2·p[i] + p[i+1]) / 4.
            for (int i = nw - 1; i < m_p.Length - nw; i++)
            {
                double val = 0.0;
                for (int j = 1 - nw; j < nw; j++)
                {
                    val += m_p[i + j]*m_w[Math.Abs(j)];
                }
                val /= sum;
                m_s[i] = val;
            }
            int m = m_p.Length - 1;
            // The first and last nw points use only the weights whose indices fall inside m_p and
            // divide by the total of those weights. Each pass fills both ends at once through the
            // mirrored index m − i − j, and the test j <= m − i keeps short spectra in range. For
            // nw = 2, m_s[0] = (2·p[0] + p[1]) / 3. At i = nw − 1 the window is whole, so the
            // value matches the interior formula.
            for (int i = 0; i < nw; i++)
            {
                sum = 0.0;
                double val = 0.0;
                double val2 = 0;
                for (int j = -i; j < nw && j <= m - i; j++)
                {
                    double f = m_w[Math.Abs(j)];
                    val  += m_p[i + j] * f;
                    val2 += m_p[m - i - j] * f;
                    sum  += f;
                }
                m_s[i] = val/sum;
                m_s[m - i] = val2/sum;
            }
        }
	}
}
