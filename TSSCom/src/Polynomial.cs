/*
 * Wraps a library polynomial for COM clients, with coefficient access through an indexer, a
 * settable degree, roots and text output. The static Convert turns any IPolynomial into a plain
 * coefficient array indexed the same way as that indexer.
 */
using System;
using System.Runtime.InteropServices;
using CylaTec.Maths;
using CylaTec.Maths.Polynomials;

namespace TSSCom
{
    [ComVisible(true),
        ClassInterface(ClassInterfaceType.None),
        ComDefaultInterface(typeof(IPolynomial))]
    public class Polynomial : IPolynomial
    {
        private CylaTec.Maths.Polynomials.Polynomial m_instance;

        /// <summary>
        /// Copies Degree + 1 values, p[0] through p[Degree], so a degree-2 polynomial yields a
        /// three-element array; a null input yields null.
        /// </summary>
        public static double[] Convert(IPolynomial p)
        {
            if (p == null)
                return null;

            double[] c = new double[p.Degree + 1];
            for (int i = 0; i < c.Length; i++)
                c[i] = p[i];
            return c;
        }

        public Polynomial()
        {
            // Starts from the library's null polynomial rather than a null reference.
            m_instance = CylaTec.Maths.Polynomials.Polynomial.NullPolynomial();
        }

        public Polynomial(double[] c)
        {
            m_instance = new CylaTec.Maths.Polynomials.Polynomial(c);
        }

        int IPolynomial.Degree
        {
            get { return m_instance.Degree; }
            set { m_instance.Degree = value; }
        }

        double IPolynomial.this[int d]
        {
            get { return m_instance[d]; }
            set { m_instance[d] = value; }
        }

        IComplex[] IPolynomial.Roots()
        {
            // Each root is wrapped through Complex.Create, keeping the order the library returns.
            return Complex.Create(m_instance.Roots());
        }

        string IPolynomial.ToString()
        {
            return m_instance.ToString();
        }
    }
}
