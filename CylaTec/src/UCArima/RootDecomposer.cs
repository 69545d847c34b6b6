/*
 * Splits an ARIMA model into two components, s and n, by their autoregressive roots. The selector
 * divides the stationary and nonstationary AR polynomials into selected and unselected factors.
 * Factors shared with the symmetric MA are cancelled. A linear system then gives each component's
 * MA so that the two parts together match the model's MA. Calc must run SplitRoots, SimplifyMA and
 * CheckSpecialCases in that order, because each step reads the fields the previous one set. Clear
 * resets those fields.
 */
using CylaTec.Arima;
using CylaTec.Maths.Matrices;
using CylaTec.Maths.LinearFilters;
using CylaTec.Maths.Polynomials;

namespace CylaTec.UCArima
{
	/// <summary>
	/// Decomposes a model by splitting the roots of its autoregressive polynomials.
	/// </summary>
	
	public class RootDecomposer : SimpleModelDecomposer
	{
		#region private stuff
		/// <summary>
		/// Chooses which AR roots go to the s component; every root it leaves out goes to n.
		/// </summary>
		private IRootSelector m_selector;

        /// <summary>
        /// Selected (s) and unselected (n) factors of the nonstationary (u) and stationary (a) AR
        /// polynomials.
        /// </summary>
        private BFilter m_sur, m_nur, m_sar, m_nar;


        /// <summary>
        /// MA with removed undef AR roots
        /// </summary>
        private SFilter m_sma;

        /// <summary>
        /// AR Zeroes common repository
        /// </summary>
        private SFilter m_sfds, m_sfdn, m_sfcs, m_sfcn;
		
        /// <summary>
        /// Selection and OutofSelection are read right after each Select call, because the second
        /// call replaces the first one's results; an empty part becomes BFilter(0).
        /// </summary>
        private void SplitRoots()
        {
            m_selector.Select(Polynomial.Promote(m_model.StationaryAR.Coefficients));
            if (m_selector.Selection != null)
            {
                m_sar = BFilter.Promote(m_selector.Selection);
            }
            else
            {
                m_sar = new BFilter(0);
            }
            if (m_selector.OutofSelection != null)
            {
                m_nar = BFilter.Promote(m_selector.OutofSelection);
            }
            else
            {
                m_nar = new BFilter(0);
            }

            m_selector.Select(Polynomial.Promote(m_model.NonStationaryAR.Coefficients));
            if (m_selector.Selection != null)
            {
                m_sur = BFilter.Promote(m_selector.Selection);
            }
            else
            {
                m_sur = new BFilter(0);
            }

            if (m_selector.OutofSelection != null)
            {
                m_nur = BFilter.Promote(m_selector.OutofSelection);
            }
            else
            {
                m_nur = new BFilter(0);
            }
        }

        /// <summary>
        /// The symmetric MA is checked against the selected nonstationary factors first, then
        /// against the unselected ones. A successful cancellation stores the common factor in
        /// m_sfcs/m_sfcn and the leftover AR in m_sfds/m_sfdn, and the reduced MA carries into the
        /// next check. The stationary factors are multiplied in last, so m_sfds and m_sfdn end as
        /// each component's full symmetric AR.
        /// </summary>
        private void SimplifyMA()
        {
            m_sma = m_model.sma();
            SFResponse.SimplifyingTool tool = new SFResponse.SimplifyingTool();
            SFResponse transferfunction = new SFResponse(m_sma);
            if (m_sur != null)
            {
                if (tool.Simplify(transferfunction, m_sur))
                {
                    transferfunction = tool.Left;
                    m_sfcs = tool.Common.ToSFilter();
                    if (tool.Right != null)
                    {
                        m_sfds = tool.Right.ToSFilter();
                    }
                }
                else
                {
                    m_sfds = new SFilter(m_sur);
                }
            }

            if (m_nur != null)
            {
                if (tool.Simplify(transferfunction, m_nur))
                {
                    transferfunction = tool.Left;
                    m_sfcn = tool.Common.ToSFilter();
                    if (tool.Right != null)
                    {
                        m_sfdn = tool.Right.ToSFilter();
                    }
                }
                else
                {
                    m_sfdn = new SFilter(m_nur);
                }
            }

            // The reduced MA replaces m_sma only when some factor was actually cancelled.
            if (m_sfcs != null || m_sfcn != null)
            {
                m_sma = transferfunction.ToSFilter();
            }
            if (m_sar != null)
            {
                if (m_sfds != null)
                {
                    m_sfds *= new SFilter(m_sar);
                }
                else
                {
                    m_sfds = new SFilter(m_sar);
                }
            }
            if (m_nar != null)
            {
                if (m_sfdn != null)
                {
                    m_sfdn *= new SFilter(m_nar);
                }
                else
                {
                    m_sfdn = new SFilter(m_nar);
                }
            }
        }
		#endregion // private stuff
		#region constructors
		/// <summary>
		/// Default constructor.
		/// </summary>
		public RootDecomposer()
		{
            m_selector = new AllSelector();
		}
		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="sel">A root selector.</param>
		public RootDecomposer(IRootSelector sel)
		{
            m_selector = sel;
		}
		#endregion
		#region properties

        public IRootSelector Selector
        {
            get
            {
                return m_selector;
            }
            set
            {
                // Clearing drops the filters built for the previous selector, so the next Calc
                // splits the roots again.
                m_selector = value;
                Clear();
            }
        }

		#endregion
		#region overrides


        protected override void Clear()
        {
            base.Clear();
            m_sur = null;
            m_nur = null;
            m_sar = null;
            m_nar = null;
            m_sfds = null;
            m_sfdn = null;
            m_sfcs = null;
            m_sfcn = null;
            m_sma = null;
        }
		
        protected override void Calc()
        {
            // A null model yields two empty components.
            if (m_model.IsNull)
            {
                m_s = new ArimaModel((BFilter)null, (BFilter)null, (BFilter)null, 0);
                m_n = new ArimaModel((BFilter)null, (BFilter)null, (BFilter)null, 0);
                return;
            }

            // Without a selector, the whole model goes to the n component.
            if (m_selector == null)
            {
               m_s = new ArimaModel((BFilter)null, (BFilter)null, (BFilter)null, 0);
                m_n = new ArimaModel(m_model);
                return;
            }

            SplitRoots();
            SimplifyMA();
            // When it returns false, m_s and m_n are already set and no system is solved.
            if (!CheckSpecialCases())
            {
                return;
            }

            // Copies are taken because the lag-0 terms are halved in place below.
            double[] sma = (double[])m_sma.Coefficients.Clone();
            double[] sfds = (double[])m_sfds.Coefficients.Clone();
            double[] sfdn;
            if (m_sfdn != null)
            {
                sfdn = (double[])m_sfdn.Coefficients.Clone();
            }
            else
            {
                sfdn = new double[] { 1 };
            }

            // one equation poly(MA')*poly(AR'_s)=poly(MA'_s)*poly(AR')+poly(MA'_n)*poly(AR')

            int nma = sma.Length - 1;
            // For example, sfds of length 3, sfdn of length 2 and sma of length 3 give nar = 3, nx
            // = 1, ny = 0, so nrows = 2, ncols = 1 and ndim = 3 = nma + 1.
            int nar = sfds.Length + sfdn.Length - 2;
            int ndifs = sfds.Length - 1;
            int ndifn = sfdn.Length - 1;
            int nx = ndifs > 0 ? ndifs - 1 : 0;
            int ny = ndifn > 0 ? ndifn - 1 : 0;
            // When the MA degree reaches the AR degree, the n unknowns are extended so the system
            // can cover the extra MA lags.
            if (nma >= nar)
            {
                ny = nma - ndifs;
            }

            int nrows = nx + 1;
            int ncols = ny + 1;
            int ndim = nrows + ncols;
            Matrix M = new Matrix(ndim, ndim);
            // Halving the lag-0 terms here and doubling them in the solution lets each symmetric
            // filter be stored by its nonnegative lags only; the folding loops below add the
            // mirrored lags back.
            sma[0] /= 2;
            sfds[0] /= 2;
            sfdn[0] /= 2;

            int i, j, k;

            // drawing the AR
            for (i = 0; i <= nx; i++)
            {
                // Column i holds the n denominator shifted by i lags, as the factor of the i-th s
                // MA coefficient; columns nrows+i do the same with the s denominator.
                for (j = 0; j <= ndifn; j++)
                {
                    M[i + j, i] = sfdn[j];
                }
            }
            for (i = 0; i <= ny; i++)
            {
                for (j = 0; j <= ndifs; j++)
                {
                    M[i + j, i + nrows] = sfds[j];
                }
            }

            // drawing the AR'ma'n
            for (i = 0; i <= nx; i++)
            {
                for (j = 0; j <= ndifn; j++)
                {
                    // Adds the negative-lag half of each product, folded onto lag |i - j|.
                    k = i - j;
                    if (k < 0) k = -k;
                    M[k, i] = M[k, i] + sfdn[j];
                }
            }

            // drawing the AR'ma's
            for (i = 0; i <= ny; i++)
            {
                for (j = 0; j <= ndifs; j++)
                {
                    k = i - j;
                    if (k < 0) k = -k;
                    M[k, i + nrows] = M[k, i + nrows] + sfds[j];
                }
            }

            Householder h = new Householder(false);
            h.Decompose(M);
            double[] sol = new double[ndim];

            // The right-hand side is the simplified MA, left as zeros beyond lag nma.
            for (i = 0; i <= nma; i++)
                sol[i] = sma[i];

            sol = h.Solve(sol);

            double[] mas = new double[nrows];
            double[] man = new double[ncols];
            for (i = 0; i < mas.Length; i++)
                mas[i] = sol[i];
            for (i = 0; i < man.Length; i++)
                man[i] = sol[nrows + i];

            // Restores the lag-0 coefficients halved before solving.
            mas[0] *= 2;
            man[0] *= 2;

            SFilter msma = SFilter.Promote(mas);
            SFilter mnma = SFilter.Promote(man);

            // Multiplies the common factors removed in SimplifyMA back into each component's MA.
            m_s = ArimaModel.Promote(m_sar, m_sur, null, null, 1, m_sfcs != null ? m_sfcs * msma : msma);
            m_n = ArimaModel.Promote(m_nar, m_nur, null, null, 1, m_sfcn != null ? m_sfcn * mnma : mnma);
        }

        private bool CheckSpecialCases()
        {
            // When the selected symmetric AR is trivial, s keeps only m_sur, and n receives the
            // unselected factors with the whole simplified MA times any common n factor.
            if (m_sfds == null || m_sfds.Length <= 1)
            {
                m_s = new ArimaModel((BFilter)null, m_sur, (BFilter)null, 0);
                m_n = new ArimaModel(m_nar, m_nur, m_sfcn != null ? m_sma * m_sfcn : m_sma);
                return false;
            }
            return true;
        }

		#endregion // overrides
	}
}
