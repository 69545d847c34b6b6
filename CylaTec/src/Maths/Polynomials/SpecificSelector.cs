using System;
using CylaTec.Maths.Lapack;

namespace CylaTec.Maths.Polynomials {
    /// <summary>
    /// Class implementing polynomial selection based on roots approximately equal to given values.
    /// </summary>
    public class SpecificSelector : AbstractRootSelector {
        /// <summary>
        /// Creates a new selector.
        /// </summary>
        public SpecificSelector() { }
        /// <summary>
        /// Creates a new selector with the given roots.
        /// </summary>
        /// <param name="roots">Roots to select</param>
        /// <remarks>
        /// The selector will check if the roots retrieved while computing the polynomial roots
        /// match those given in <paramref name="roots"/>.  To verify that the roots are close,
        /// <see cref="SpecificSelector.Epsilon"/> is used.
        /// </remarks>
        public SpecificSelector(Complex [] roots) {
            // The array is cloned, so later changes to the caller's array do not change which
            // roots are selected.
            m_roots = (Complex[]) roots.Clone();
        }
        private Complex [] m_roots;
        /// <summary>
        /// A of roots to select.
        /// </summary>
        /// <value>An array of <see cref="Complex"/> containing the roots to select.</value>
        public Complex [] Roots {
            get { return m_roots; }
            // The setter also clones, so the selection cannot be changed through the array that
            // was assigned.
            set { m_roots = (Complex[]) value.Clone(); }
        }

        /// <summary>
        /// This is the tolerance passed to Complex.Equals when a computed root is compared with
        /// each target root.
        /// </summary>
        private double m_epsilon = 1.0E-06;
        /// <summary>
        /// Epsilon used in root selection.
        /// </summary>
        /// <value>Sets or Gets a value representing the EPS used while comparing roots
        /// during root selection.</value>
        /// <remarks>
        /// The default value is 1.0E-06.
        /// </remarks>
        public double Epsilon {
            get { return m_epsilon; }
            set { m_epsilon = value; }
        }
        /// <summary>
        /// Function to test if a root is in the selection.
        /// </summary>
        /// <param name="root">Root to test</param>
        /// <returns><c>true</c> if root is in the selection, <c>false</c> otherwise.</returns>
        /// <remarks>
        /// For the function to return <c>true</c>, the roots of the selector 
        /// must have been set and one of those roots must be approximately equal to 
        /// <paramref name="root"/> over <see cref="SpecificSelector.Epsilon"/>, using the 
        /// <see cref="Complex.Equals(Complex,double)"/> function.
        /// </remarks>
        public override bool Accept(Complex root) {
            // A root is accepted as soon as it matches any target within the tolerance, so
            // duplicate target roots make no difference.
            if (m_roots == null)
                return false;
            foreach (Complex c in m_roots)
                if (root.Equals(c, m_epsilon))
                    return true;
            return false;
        }
    }
}
