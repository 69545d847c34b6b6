using System.Linq;
using CylaTec.Maths.Lapack;

namespace CylaTec.Maths.Polynomials {
    /// <summary>
    /// Class implementing polynomial selection based on numeric unit roots.
    /// </summary>
    /// <remarks>
    /// See <see cref="UnitRootsSearcher"/>.
    /// </remarks>
    public class UnitRootSelector : IRootSelector {

        private Polynomial m_sel;
        private Polynomial m_nsel;
        /// <summary>
        /// With no frequency given, the searcher works with 12 periods per year.
        /// </summary>
        private int m_freq = 12;

        /// <summary>
        /// Creates a new selector.  The sampling frequency will default
        /// to 12.
        /// </summary>
        public UnitRootSelector() { }

        /// <summary>
        /// Creates a new selector with a given sampling frequency.
        /// </summary>
        /// <param name="freq">Sampling frequency.</param>
        public UnitRootSelector(int freq) {
            m_freq = freq;
        }

        /// <summary>
        /// Selects the numeric unit roots of a polynomial.
        /// </summary>
        /// <param name="p">Polynomial instance to select the numeric unit roots from.</param>
        /// <returns><c>true</c> if numerals unit roots were selected, <c>false</c> otherwise.</returns>
        public bool Select(Polynomial p) {
            // A new searcher is made on each call, so no factorization state carries over between
            // calls.
            UnitRootsSearcher urs = new UnitRootsSearcher(m_freq);
            // When nothing is found, both properties keep the values from the previous successful
            // call, or null if there was none.
            if (urs.Factorize(p)) {
                m_sel = urs.UnitRoots.ToPolynomial();
                m_nsel = urs.Remainder();
                return true;
            }
            return false;
        }

        /// <summary>
        /// Selection attribute.
        /// </summary>
        /// <value>The polynomial obtained from the numeric unit roots contained in the
        /// selection. If no root were selected, this property is left unchanged.</value>
        public Polynomial Selection {
            get { return m_sel; }
        }

        /// <summary>
        /// Out-of-selection attribute.
        /// </summary>
        /// <value>The polynomial obtained from the roots contained out of the
        /// selection. If no numeric unit root were selected, this property 
        /// is left unchanged.</value>
        public Polynomial OutofSelection {
            get { return m_nsel; }
        }
    }
}
