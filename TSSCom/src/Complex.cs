/*
 * Wraps a library complex number for COM clients, exposing its real and imaginary parts, argument
 * and modulus. Cart and Polar replace the whole wrapped value rather than editing it. The static
 * Create turns an array of library complex numbers, such as polynomial roots, into COM wrappers.
 */
using System.Runtime.InteropServices;
using CylaTec.Maths;

namespace TSSCom
{
    [ComVisible(true), 
        ClassInterface(ClassInterfaceType.None), 
        ComDefaultInterface(typeof(IComplex))]
    public class Complex : IComplex
    {
        private CylaTec.Maths.Complex m_instance;

        /// <summary>
        /// Returns null for a null array; otherwise one wrapper per element in the same order, so
        /// an empty array gives an empty result.
        /// </summary>
        public static IComplex[] Create(CylaTec.Maths.Complex[] c)
        {
            if (c == null)
                return null;

            IComplex[] result = new IComplex[c.Length];
            for (int i = 0; i < c.Length; i++)
                result[i] = new Complex(c[i]);

            return result;
        }

        public Complex()
        {
            m_instance = new CylaTec.Maths.Complex();
        }

        public Complex(CylaTec.Maths.Complex instance)
        {
            m_instance = instance;
        }

        double IComplex.Re
        {
            get { return m_instance.Re; }
        }

        double IComplex.Im
        {
            get { return m_instance.Im; }
        }

        void IComplex.Cart(double re, double im)
        {
            m_instance = CylaTec.Maths.Complex.Cart(re, im);
        }

        void IComplex.Polar(double r, double theta)
        {
            m_instance = CylaTec.Maths.Complex.Polar(r, theta);
        }

        double IComplex.Arg()
        {
            return m_instance.Arg();
        }

        double IComplex.Abs()
        {
            return m_instance.Abs();
        }

        string IComplex.ToString()
        {
            return m_instance.ToString();
        }
    }
}
