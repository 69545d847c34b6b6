using System.Collections.Generic;
using System.Linq;
using CylaTec.Maths.Lapack;

namespace CylaTec.Maths.Polynomials {
    /// <summary>
    /// Serves as the base class for all classes implementing generic
    /// polynomial root selection based on roots.
    /// </summary>
    /// <remarks>
    /// Sub-classes have only to implement <see cref="AbstractRootSelector.Accept"/>.  This
    /// function contains a roots acceptance test.  For a root to be selected, the
    /// <see cref="AbstractRootSelector.Accept"/> must return <c>true</c>.
    /// </remarks>
    public abstract class AbstractRootSelector : IRootSelector {

        private Polynomial m_sel;
        private Polynomial m_nsel;
        /// <summary>
        /// Root acceptance test.  
        /// </summary>
        /// <remarks>
        /// This function is used in
        /// the selection process and must be implemented by the sub-class. For a
        /// root to be selected (accepted), this function must return <c>true</c>. If roots
        /// have not been computed prior to calling <see cref="AbstractRootSelector.Select"/>, 
        /// this function with triggers a call to the default root computing method. To use a specific
        /// root computing method, call the function <see cref="Polynomial.Roots(CylaTec.Maths.Polynomials.ISolver)"/>
        /// first, then <see cref="AbstractRootSelector.Select"/>.
        /// </remarks>
        /// <param name="root">Root to be tested.</param>
        /// <returns><c>true</c> if the root is accepted.  <c>false</c> otherwise.</returns>
        public abstract bool Accept(Complex root);

        /// <summary>
        /// Creates a new selector.
        /// </summary>
        public AbstractRootSelector() {
        }

        /// <summary>
        /// Selects roots in a polynomial.
        /// </summary>
        /// <param name="p">Polynomial instance to select roots in.</param>
        /// <returns><c>true</c> if the polynomial contains roots satisfying the test, <c>false</c> otherwise.</returns>
        /// <remarks>
        /// The function loops over the polynomial roots and executes <see cref="AbstractRootSelector.Accept"/>.
        /// If at least one root is accepted, a selection polynomial (<see cref="AbstractRootSelector.Selection"/>) and
        /// an out-of-selection polynomial (<see cref="AbstractRootSelector.OutofSelection"/>) are created.
        /// </remarks>
        public bool Select(Polynomial p) {
            // A constant polynomial has no roots, so the whole of p goes out of selection and
            // Selection stays null.
            if (p.Degree == 0) {
                m_nsel = new Polynomial(p);
                m_sel = null;
                return false;
            }
            // Roots already computed with a chosen solver are reused here; otherwise the default
            // root computation runs.
            Complex[] roots = p.Roots();
            List<Complex> selr = new List<Complex>();
            List<Complex> nselr = new List<Complex>();
            int i;
            for (i = 0; i < roots.Length; i++) {
                if (Accept(roots[i]))
                    selr.Add(roots[i]);
                else
                    nselr.Add(roots[i]);
            }

            // If no root is accepted, p is copied whole instead of rebuilt from its roots, so its
            // coefficients keep their exact values.
            if (selr.Count == 0) {
                m_sel = null;
                m_nsel = new Polynomial(p);
                return false;
            }
            // If every root is accepted, p is copied as is for the same reason; OutofSelection is
            // then null.
            if (nselr.Count == 0) {
                m_nsel = null;
                m_sel = new Polynomial(p);
                return true;
            }
            Complex[] selarr = selr.ToArray();
            Complex[] nselarr = nselr.ToArray();
            // Leja ordering of the roots before expanding them into coefficients limits the
            // rounding error of the product.
            Complex.LejaOrder(selarr);
            Complex.LejaOrder(nselarr);
            // The selected factor is scaled so that its constant term equals p[0]; for example,
            // with p[0] = 2 and a rebuilt constant of 4 it is multiplied by 0.5. This puts p's
            // whole scale into Selection.
            m_sel = new Polynomial(selarr);
            // increase precision
            m_sel.Mul(p[0] / m_sel[0]);

            // The out-of-selection factor is scaled to a constant term of 1, so Selection times
            // OutofSelection has the same constant term as p.
            m_nsel = new Polynomial(nselarr);
            m_nsel.Mul(1.0 / m_nsel[0]);
            return true;
        }

        /// <summary>
        /// Selection attribute.
        /// </summary>
        /// <value>The polynomial obtained from the roots contained in the
        /// selection. If no root were selected, this property is <c>null</c>.</value>
        /// <seealso cref="AbstractRootSelector.Select"/>
        public Polynomial Selection {
            get { return m_sel; }
        }
        /// <summary>
        /// Out-of-selection attribute.
        /// </summary>
        /// <value>The polynomial obtained from the roots contained out of the
        /// selection. If all roots were selected, this property is <c>null</c>.</value>
        /// <seealso cref="AbstractRootSelector.Select"/>
        public Polynomial OutofSelection {
            get { return m_nsel; }
        }
    }
}
