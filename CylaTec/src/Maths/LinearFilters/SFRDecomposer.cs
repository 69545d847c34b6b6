using System;
using System.Collections.Generic;
using CylaTec.Maths.Polynomials;

namespace CylaTec.Maths.LinearFilters
{
    /// <summary>
    /// Spectral factorization of a symmetric filter: finds the backward filter b such that
    /// S = b(B) b(F), with the roots of b on or outside the unit circle.
    /// </summary>
    /// <remarks>
    /// The symmetric filter w0 + sum wk (B^k + F^k) is a polynomial P in z = (B + F) / 2 (the
    /// SFResponse polynomial). Each root r of b gives the root z = (r + 1/r) / 2 of P; so each root
    /// z of P gives the root of modulus >= 1 of x^2 - 2 z x + 1. The real roots z = cos(t) inside
    /// ]-1, 1[ (roots of b on the unit circle) come in pairs, each pair giving exp(it), exp(-it).
    /// </remarks>
    public class SFRDecomposer : ISFilterDecomposer
    {
        private const double g_eps = 1e-6;

        private BFilter m_b;
        private FFilter m_f;

        public SFRDecomposer()
        {
        }

        public bool Decompose(SFilter sf)
        {
            m_b = null;
            m_f = null;
            SFilter s = new SFilter(sf);
            s.AdjustDegree();
            double[] w = s.Coefficients;
            int n = w.Length - 1;
            if (n == 0)
            {
                if (w[0] < 0)
                    return false;
                m_b = BFilter.Promote(new double[] { Math.Sqrt(w[0]) });
                m_f = m_b.Mirror();
                return true;
            }
            SFResponse sfr = new SFResponse(s);
            Polynomial p = Polynomial.Promote((double[])sfr.Coefficients.Clone());
            p.AdjustDegree();
            Complex[] z = p.Roots(new GrantHitchinsSolver());
            if (z == null || z.Length != n)
                return false;

            List<Complex> broots = new List<Complex>();
            List<double> unit = new List<double>();
            foreach (Complex zk in z)
            {
                if (Math.Abs(zk.Im) < g_eps && Math.Abs(zk.Re) <= 1 + g_eps)
                {
                    unit.Add(Math.Max(-1, Math.Min(1, zk.Re)));
                    continue;
                }
                // x = z +/- sqrt(z^2 - 1); the root of larger modulus is kept
                Complex q = (zk * zk - 1).Sqrt();
                Complex r1 = zk + q, r2 = zk - q;
                broots.Add(r1.Abs() >= r2.Abs() ? r1 : r2);
            }
            // z = 1 (or -1) gives the root 1 (or -1); a real z = cos(t) inside ]-1, 1[ gives
            // exp(it) or exp(-it) and must come twice, once for each.
            List<double> inner = new List<double>();
            foreach (double u in unit)
            {
                if (1 - Math.Abs(u) < g_eps)
                    broots.Add(u > 0 ? 1 : -1);
                else
                    inner.Add(u);
            }
            if (inner.Count % 2 != 0)
                return false;
            inner.Sort();
            for (int i = 0; i < inner.Count; i += 2)
            {
                double c = (inner[i] + inner[i + 1]) / 2;
                double si = Math.Sqrt(1 - c * c);
                broots.Add(Complex.Cart(c, si));
                broots.Add(Complex.Cart(c, -si));
            }
            Complex[] roots = broots.ToArray();
            Complex.LejaOrder(roots);
            // b(x) = prod (1 - x / r)
            Polynomial b = new Polynomial(roots);
            b.Mul(1 / b[0]);
            // S(x) = s2 * b(x) b(1/x): the coefficient of x^n gives s2 = wn / bn
            double s2 = w[n] / b[b.Degree];
            if (s2 <= 0 || double.IsNaN(s2) || double.IsInfinity(s2))
                return false;
            b.Mul(Math.Sqrt(s2));
            m_b = BFilter.Promote(b);
            m_f = m_b.Mirror();
            return true;
        }

        public BFilter BFilter
        {
            get { return m_b; }
        }

        public FFilter FFilter
        {
            get { return m_f; }
        }
    }
}
