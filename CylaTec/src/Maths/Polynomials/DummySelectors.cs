using System.Linq;
using CylaTec.Maths.Lapack;

namespace CylaTec.Maths.Polynomials {
    /// <summary>
    /// Selects all the roots in a polynomial.
    /// </summary>
    /// <remarks>
    /// This class creates a clone of the polynomial given to the <see cref="Select"/> function,
    /// assigns it to its <see cref="Selection"/> property and resets its <see cref="OutofSelection"/>
    /// property to <c>null</c>.
    /// </remarks>
    public class AllSelector : IRootSelector {
        private Polynomial m_p;

        /// <summary>
        /// Creates a new selector.
        /// </summary>
        public AllSelector() { }

        /// <summary>
        /// Selects all the roots in a polynomial.
        /// </summary>
        /// <param name="p">Polynomial instance to select roots in.</param>
        /// <remarks>
        /// This class creates a clone of the polynomial <paramref name="p"/>, assigns it to its <see cref="AllSelector.Selection"/> property 
        /// and resets its <see cref="AllSelector.OutofSelection"/> property to <c>null</c>.  Unless <paramref name="p"/> is constant, 
        /// The function always returns <c>true</c>.
        /// </remarks>
        /// <returns><c>true</c> if the polynomial <paramref name="p"/> has a degree > 0, <c>false</c> otherwise.</returns>
        public bool Select(Polynomial p) {
            // The copy is kept even for a constant p, so Selection is set while the result is
            // false.
            m_p = new Polynomial(p);
            // The return value says only whether p has any roots, not whether any were selected.
            return p.Degree>0;
        }

        /// <summary>
        /// Selection attribute.
        /// </summary>
        /// <value>The polynomial obtained from the selection passed to the
        /// <see cref="AllSelector.Select"/> function.</value>
        public Polynomial Selection {
            get { return m_p; }
        }

        /// <summary>
        /// Out-of-selection attribute.
        /// </summary>
        /// <value>Always <c>null</c></value>
        public Polynomial OutofSelection {
            // Every root is selected, so nothing remains out of selection.
            get { return null; }
        }
    }
    /// <summary>
    /// Class to select no roots in a polynomial.
    /// </summary>
    /// <remarks>
    /// This class creates a clone of the polynomial in <see cref="NoneSelector.Select"/>
    /// and assigns it to its <see cref="NoneSelector.OutofSelection"/> property. As it selects
    /// no roots in a polynomial, <see cref="NoneSelector.Selection"/> property is always <c>null</c>.
    /// </remarks>
    public class NoneSelector : IRootSelector {
        /// <summary>
        /// Creates a new selector.
        /// </summary>
        public NoneSelector() { }
        private Polynomial m_p;
        /// <summary>
        /// Performs no selection.
        /// </summary>
        /// <param name="p">Polynomial instance.</param>
        /// <remarks>
        /// Creates a clone of the polynomial <paramref name="p"/>, assigns it <see cref="NoneSelector.OutofSelection"/>
        /// property and resets its <see cref="NoneSelector.Selection"/> property to <c>null</c>.
        /// Unless <paramref name="p"/> is constant, the function always returns <c>true</c>.
        /// </remarks>
        /// <returns><c>true</c> if the polynomial <paramref name="p"/> has a degree > 0, <c>false</c> otherwise.</returns>
        public bool Select(Polynomial p) {
            // As in AllSelector, the copy is stored even when p is constant and the result is
            // false.
            m_p = new Polynomial(p);
            return p.Degree > 0;
        }

        /// <summary>
        /// Selection attribute.
        /// </summary>
        /// <value>Always <c>null</c></value>
        public Polynomial Selection {
            get { return null; }
        }

        /// <summary>
        /// Out-of-selection attribute.
        /// </summary>
        /// <value>Always the polynomial passed to the function <see cref="NoneSelector.Select"/></value>
        public Polynomial OutofSelection {
            get { return m_p; }
        }
    }
}
