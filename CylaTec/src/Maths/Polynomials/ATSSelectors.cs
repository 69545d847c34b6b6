using System.Linq;
using CylaTec.Maths.Lapack;

namespace CylaTec.Maths.Polynomials {
	/// <summary>
	/// Performs a Tramo-Seats like selection of the non-seasonal
	/// unit roots of a polynomial.
	/// </summary>
	/// <remarks>
	/// The selection is performed by successive exact divisions by the differencing polynomial <c>UnitRoots.D(1)</c>.
	/// </remarks>
	public class DSelector : IRootSelector {

		private Polynomial m_sel;
        private Polynomial m_nsel;
        /// <summary>
        /// Selects the roots of a polynomial.
        /// </summary>
        /// <param name="p">Polynomial instance to select roots from.</param>
        /// <returns><c>true</c> if at least one root was selected, <c>false</c> otherwise.</returns>
        /// <remarks>
        /// Repeated division of the polynomial <paramref name="p"/> by the polynomial 
        /// <c>UnitRoots.D(1)</c> until no more exact division occurs or the 
        /// resulting polynomial is of degree 0.  The product of the divisors forms the
        /// <see cref="Selection"/> property while the quotient of the last exact division is
        /// assigned to the <see cref="OutofSelection"/> property.
        /// </remarks>
        public bool Select(Polynomial p) {
            // The differencing factor is built once and used as the divisor on every pass.
            Polynomial unit = UnitRoots.D(1);
            int sel = 0;
            m_nsel = new Polynomial(p);
            // The selected product starts here and gains one factor for each exact division.
            m_sel = new Polynomial(0);
            // The loop stops at degree 0, so a constant remainder is never divided again.
            while (m_nsel.Degree > 0) {
                Polynomial.Division div = new Polynomial.Division();
                div.Divide(m_nsel, unit);
                // The first division that leaves a remainder ends the search. A factor found k
                // times is removed k times, and sel ends at k.
                if (!div.IsExact)
                    break;
                // The quotient becomes the new dividend, so repeated factors are peeled off one at
                // a time.
                m_nsel = div.Quotient;
                m_sel *= unit;
                sel++;
            }
            return sel>0;
        }

		/// <summary>
		/// Selection attribute.
		/// </summary>
		/// <value>The polynomial obtained from the roots contained in the
		/// selection.</value>
        public Polynomial Selection {
            get { return m_sel; }
        }
		/// <summary>
		/// Out-of-selection attribute.
		/// </summary>
		/// <value>The polynomial obtained from the roots contained out of the
		/// selection.</value>
        public Polynomial OutofSelection {
            get { return m_nsel; }
        }
    }
	/// <summary>
	/// Performs a Tramo-Seats like selection of the seasonal
	/// roots of a polynomial for a given sampling frequency.
	/// </summary>
	/// <remarks>
	/// The selection is performed by successive exact divisions by the seasonal polynomial
	/// <c>UnitRoots.S(freq - 1, 1)</c>, where freq is the sampling frequency.
	/// </remarks>
    public class SSelector : IRootSelector {

        private int m_freq;
		/// <summary>
		/// Creates a new selector.
		/// </summary>
		/// <param name="freq">Sampling frequency.</param>
        public SSelector(int freq) {
            m_freq = freq;
        }

        private Polynomial m_sel;
        private Polynomial m_nsel;
		/// <summary>
		/// Selects the roots of a polynomial.
		/// </summary>
		/// <param name="p">Polynomial instance to select roots from.</param>
		/// <returns><c>true</c> if at least one root was selected, <c>false</c> otherwise.</returns>
		/// <remarks>
		/// Repeated division of the polynomial <paramref name="p"/> by the polynomial 
		/// <c>UnitRoots.S(freq - 1, 1)</c> until no more exact division occurs or the 
		/// resulting polynomial is of degree 0.  The product of the divisors forms the
		/// <see cref="Selection"/> property while the quotient of the last exact division is
		/// assigned to the <see cref="OutofSelection"/> property.
		/// </remarks>
		public bool Select(Polynomial p) {
            // The seasonal divisor depends on the sampling frequency, for example S(11, 1) when
            // the frequency is 12.
            Polynomial seasonal = UnitRoots.S(m_freq-1, 1);
            int sel = 0;
            m_nsel = new Polynomial(p);
            m_sel = new Polynomial(0);
            // The loop follows the same rule as DSelector: repeat exact divisions until one leaves
            // a remainder or the degree reaches 0.
            while (m_nsel.Degree > 0) {
                Polynomial.Division div = new Polynomial.Division();
                div.Divide(m_nsel, seasonal);
                if (!div.IsExact)
                    break;
                m_nsel = div.Quotient;
                m_sel *= seasonal;
                sel++;
            }
            return sel > 0;
        }
		/// <summary>
		/// Selection attribute.
		/// </summary>
		/// <value>The polynomial obtained from the seasonal roots contained in the
		/// selection.</value>
        public Polynomial Selection {
            get { return m_sel; }
        }
		/// <summary>
		/// Out-of-selection attribute.
		/// </summary>
		/// <value>The polynomial obtained from the roots contained out of the
		/// selection.</value>
        public Polynomial OutofSelection {
            get { return m_nsel; }
        }
    }
}
