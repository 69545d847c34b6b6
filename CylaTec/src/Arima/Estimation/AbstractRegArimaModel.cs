/*
 * Describes a regression model with ARIMA errors: an observed series, a list of regressors, an
 * optional mean and the positions of missing observations. The stationary form is built lazily.
 * DModel calls calcdregs, which gets the differencing filter from the subclass through
 * calstationarymodel and passes the series, the missing-value indicators and the regressors
 * through that filter into a RegModel. Every setter and regressor edit sets m_dregs to null, so
 * the next DModel read rebuilds it; m_ur is filled only on demand and these edits do not clear it.
 * In DModel the columns come in this order: missing indicators, then the constant, then the
 * regressors.
 */
using System.Collections.Generic;

using CylaTec.Maths.LinearFilters;
using CylaTec.Eco.Regression;

namespace CylaTec.Arima.Estimation
{
    public abstract class AbstractRegArimaModel
    {
        /// <summary>
        /// Differencing filter, set by the subclass in calstationarymodel; a Length of 1 is handled
        /// as no differencing.
        /// </summary>
        protected BFilter m_ur;
        protected RegModel m_dregs;  //----all stationary arima regresssion that is ur matrix applied

        double[] m_y;
        bool m_bmean;
        List<double[]> m_x;
        int[] m_missings;

        protected AbstractRegArimaModel()
        {
            m_x = new List<double[]>();
        }

        protected AbstractRegArimaModel(double[] y)
        {
            m_y = y;
            m_x = new List<double[]>();
        }

        /// <summary>
        /// Copies share the y and missings arrays and the regressor arrays themselves; only the
        /// list holding the regressors is new. With ur true the filter and the cached differenced
        /// model are shared too; otherwise both are rebuilt on first use.
        /// </summary>
        protected AbstractRegArimaModel(AbstractRegArimaModel m, bool ur)
        {
            m_y = m.m_y;
            m_bmean = m.m_bmean;
            m_missings = m.m_missings;
            m_x = new List<double[]>(m.m_x);
            if (ur)
            {
                m_ur = m.m_ur;
                m_dregs = m.m_dregs;
            }
        }

        /// <summary>
        /// Setting Y clears the cached model, so DModel is rebuilt from the new series.
        /// </summary>
        public double[] Y
        {
            get
            {
                return m_y;
            }
            set
            {
                m_y = value;
                m_dregs = null;
            }
        }

        public void AddX(double[] x)
        {
            m_x.Add(x);
            m_dregs = null;
        }

        public void InsertX(int pos, double[] x)
        {
            m_x.Insert(pos, x);
            m_dregs = null;
        }

        public void RemoveX(int idx)
        {
            m_x.RemoveAt(idx);
            m_dregs = null;
        }

        /// <summary>
        /// Removes n consecutive regressors starting at i0. Each RemoveAt(i0) shifts the next
        /// regressor into position i0, so the removal index never advances.
        /// </summary>
        public void RemoveX(int i0, int n)
        {
            for (int i = i0; i < i0 + n; i++)
                m_x.RemoveAt(i0);
            m_dregs = null;
        }

        public bool MeanCorrection
        {
            get
            {
                return m_bmean;
            }
            set
            {
                m_bmean = value;
                m_dregs = null;
            }
        }

        public BFilter DifferencingFilter
        {
            get
            {
                if (m_ur == null)
                    calstationarymodel();
                return m_ur;
            }
        }

        public void ClearX()
        {
            m_x.Clear();
            m_dregs = null;
        }

        abstract protected void calstationarymodel();

        public double[] X(int idx)
        {
            return m_x[idx];
        }

        public int XCount
        {
            get
            {
                return m_x.Count;
            }
        }

        public int ObsCount
        {
            get
            {
                return m_y.Length;
            }
        }

        /// <summary>
        /// Counts the regressors, adds one for the mean and one per missing position; for example 2
        /// regressors, a mean and 3 missings give 6.
        /// </summary>
        public int VarsCount
        {
            get
            {
                int n = m_x.Count;
                if (m_bmean)
                    n += 1;
                if (m_missings != null)
                    n += m_missings.Length;
                return n;
            }
        }

        /// <summary>
        /// Stays null while Y has never been set, because calcdregs then returns without building a
        /// model.
        /// </summary>
        public RegModel DModel
        {
            get
            {
                if (m_dregs == null)
                    calcdregs();
                return m_dregs;
            }
        }

        public int[] Missings
        {
            get
            {
                return m_missings;
            }
            set
            {
                m_missings = value;
                m_dregs = null;
            }
        }

        public int MissingsCount
        {
            get
            {
                if (m_missings != null)
                    return m_missings.Length;
                return 0;
            }
        }

        /// <summary>
        /// Builds a mean regressor of length n. Entries before from = Weights.Length - 1 stay 0,
        /// ret[from] is 1, and each later entry is 1 minus the weighted sum of the previous from
        /// entries. With Weights {-1, 1}, from is 1 and ret[i] = 1 + ret[i-1], giving 0, 1, 2, 3
        /// and so on. Needs m_ur already set through DifferencingFilter or DModel, and n greater
        /// than from.
        /// </summary>
        public double[] CalcMeanReg(int n)
        {
            double[] ret = new double[n];
            double[] ur_array = m_ur.Weights;
            int from = ur_array.Length - 1;
            ret[from] = 1;
            for (int i = from + 1; i < n; i++)
            {
                double value = 1;
                for (int j = 1; j <= from; ++j)
                {
                    value -= ret[i - j] * ur_array[from - j];
                }
                ret[i] = value;
            }

            return ret;
        }

        private void calcdregs()
        {
            if (m_y == null)
                return;
            m_dregs = new RegModel();
            int ntimes = m_y.Length;
            if (m_ur == null)
                calstationarymodel();
            // A filter of length 1 leaves data unchanged, so the raw series and regressors go into
            // the model without filtering.
            if (m_ur.Length == 1)
            {
                m_dregs.Y = m_y;
                if (m_missings != null)
                {
                    // Each missing observation gets an indicator regressor over the full series
                    // length: 0 everywhere except 1 at its position.
                    for (int i = 0; i < m_missings.Length; ++i)
                    {
                        double[] xreg = new double[ntimes];
                        xreg[m_missings[i]] = 1.0;
                        m_dregs.AddX(xreg);
                    }
                }
                // The constant goes after the missing indicators and before the user regressors,
                // which fixes the column order of DModel.
                if (m_bmean)
                    m_dregs.AddConstant();

                for (int i = 0; i < m_x.Count; ++i)
                    m_dregs.AddX(m_x[i]);
            }
            else
            {
                // The regression works on the filtered series; the indicators and regressors below
                // go through the same filter so every column matches it.
                m_dregs.Y = m_ur.Filter(m_y);
                if (m_missings != null)
                {
                    for (int i = 0; i < m_missings.Length; ++i)
                    {
                        double[] xreg = new double[ntimes];
                        xreg[m_missings[i]] = 1.0;
                        m_dregs.AddX(m_ur.Filter(xreg));
                    }
                }
                // The constant column is added as is, without passing through the filter.
                if (m_bmean)
                    m_dregs.AddConstant();

                for (int i = 0; i < m_x.Count; ++i)
                    m_dregs.AddX(m_ur.Filter(m_x[i]));
            }
        }
    }
}
