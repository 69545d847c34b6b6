/*
 * Models a rational product of factors (1 - x^k): each entry of m_n multiplies by (1 - x^k) and
 * each entry of m_d divides by it. The mutators append to these two vectors and drop the cached
 * numerator/denominator map. check, simplify and calcmaps rebuild that map on demand, and the
 * validity and identity queries go through them. The same factors can be expanded into
 * coefficients, applied to a Polynomial by multiplication or exact division, run as
 * difference/summation filters over sample arrays, or listed as their unit-circle roots.
 */
using System;

namespace CylaTec.Maths.Polynomials
{
    public partial class UnitRoots : ICloneable, IEquatable<UnitRoots>
    {
        /// <summary>
        /// Tolerance for the remainder coefficients that the double-array div must leave near zero
        /// before it counts the division as exact.
        /// </summary>
        private const double g_epsilon = 1.0e-6;

        /// <summary>
        /// Exponents k of the (1 - x^k) factors that multiply; duplicates are allowed and give
        /// repeated factors.
        /// </summary>
        private IVector m_n;
        /// <summary>
        /// Exponents k of the (1 - x^k) factors that divide.
        /// </summary>
        private IVector m_d;
        /// <summary>
        /// Cache from each m_d index to the m_n index mapped to it, or -1 when unmapped. Null means
        /// the map is not computed, so every mutator resets it through internalclear.
        /// </summary>
        private int[] m_dp;

        #region Public Methods

        public UnitRoots()
        {
            m_n = new IVector();
            m_d = new IVector();
        }

        /// <summary>
        /// Copies both vectors but not m_dp, so the copy rebuilds its map on first check.
        /// </summary>
        public UnitRoots(UnitRoots ur)
        {
            m_n = new IVector(ur.m_n);
            m_d = new IVector(ur.m_d);
        }

        public Object Clone()
        {
            return new UnitRoots(this);
        }

        /// <summary>
        /// Appends one multiplying factor (1 - x^ur).
        /// </summary>
        public void Add(int ur)
        {
            m_n.Add(ur);
            internalclear();
        }

        /// <summary>
        /// Dividing by (1 - x^ur) means appending ur to the denominator vector.
        /// </summary>
        public void Remove(int ur)
        {
            m_d.Add(ur);
            internalclear();
        }

        /// <summary>
        /// Finds div among the divisors of num and places factors so that, after simplification,
        /// only that part remains. If divs holds 1, 2, 4 and div is 4, addonly gives n = {4, 1} and
        /// d = {2, 1}, which simplifies to (1 - x^4)/(1 - x^2) = 1 + x^2. Nothing is added when div
        /// is not among the first cur divisors.
        /// </summary>
        public void AddOnly(int num, int div)
        {
            // Smallest i with i*i >= num, used to size the divisor buffer; for num = 12, i = 4 and
            // the buffer holds 8 entries.
            int i = 2;
            while (i * i < num)
                i++;
            int[] divs = new int[2 * i];

            int cur = IntUtilities.Divisors(num, divs);
            int ic = 0;
            // Stops at the first entry equal to div; ic == cur afterwards means div was not found.
            while (divs[ic] != div && ic < cur)
                ic++;
            if (ic != cur)
                addonly(divs, ic);
            internalclear();
        }

        public void AddOnly(int[] divs, int cur)
        {
            addonly(divs, cur);
            internalclear();
        }

        public void RemoveOnly(int num, int div)
        {
            // Same divisor search as AddOnly, but the chosen divisor starts in the denominator, so
            // every placement is mirrored.
            int i = 2;
            while (i * i < num)
                i++;
            int[] divs = new int[2 * i];

            int cur = IntUtilities.Divisors(num, divs);
            int ic = 0;
            while (divs[ic] != div && ic < cur)
                ic++;
            if (ic != cur)
                removeonly(divs, ic);
            internalclear();
        }

        public void RemoveOnly(int[] divs, int cur)
        {
            removeonly(divs, cur);
            internalclear();
        }

        public void Add(UnitRoots ur)
        {
            m_n.Add(ur.m_n);
            m_d.Add(ur.m_d);
            internalclear();
        }

        /// <summary>
        /// Dividing by another product swaps its roles: its numerator goes into this denominator
        /// and its denominator into this numerator.
        /// </summary>
        public void Remove(UnitRoots ur)
        {
            m_n.Add(ur.m_d);
            m_d.Add(ur.m_n);
            internalclear();
        }

        public void  Clear()
        {
            m_n.Clear();
            m_d.Clear();
            internalclear();	
        }

        /// <summary>
        /// Simplifies first so that paired factors cancel before halving. Returns null if either
        /// vector's Sqrt returns null.
        /// </summary>
        public UnitRoots Sqrt()
        {
            simplify();
            IVector vn = m_n.Sqrt();
            if (vn == null)
                return null;
            IVector vd = m_d.Sqrt();
            if (vd == null)
                return null;

            return new UnitRoots(vn, vd);
        }

        public UnitRoots Squared()
        {
            simplify();
            return new UnitRoots(m_n.Squared(), m_d.Squared());
        }

        /// <summary>
        /// check simplifies and builds the map before the powers are read.
        /// </summary>
        public int[] Numerator()
        {
            check();
            return m_n.RPowers();
        }

        public int[] Denominator()
        {
            check();
            return m_d.RPowers();
        }

        public int GetD(int idx)
        {
            return m_d[idx];
        }

        public int GetN(int idx)
        {
            return m_n[idx];
        }

        /// <summary>
        /// Sets coefficient 1 at every multiple of d from 0 up to n; S(6, 2) gives 1 + x^2 + x^4 +
        /// x^6.
        /// </summary>
        public static Polynomial S(int n, int d)
        {
            Polynomial p = new Polynomial(n * d);
            for (int i = 0; i <= n; i += d)
                p[i] = 1;
            return p;
        }

        /// <summary>
        /// Builds 1 - x^n, the factor that a single entry n stands for.
        /// </summary>
        public static Polynomial D(int n)
        {
            Polynomial p = new Polynomial(n);
            p[n] = -1.0;
            p[0] = 1.0;
            return p;
        }

        public bool IsValid
        {
            get
            {
                return check();
            }
        }

        /// <summary>
        /// check simplifies first, so a product such as {2}/{2} counts as identity once both
        /// entries cancel.
        /// </summary>
        public bool IsIdentity
        {
            get
            {
                check();
                return (m_n.Size == 0 && m_d.Size == 0);
            }
        }

        /// <summary>
        /// Expands the product into integer coefficients in ascending order. It starts from [1],
        /// applies every multiplication first so the buffer of 1 + NumDegree entries is never
        /// exceeded, then divides exactly. For n = {2} and d = {1}: [1] becomes [1, 0, -1], then
        /// [1, 1].
        /// </summary>
        public double[] Coefficients()
        {
            int n = 1 + NumDegree;
            int[] c = new int[n];
            int newc = 1;

            c[0] = 1;
            int i;
            for (i = 0; i < m_n.Size; i++)
                newc = mul(c, newc, m_n[i]);
            for (i = 0; i < m_d.Size; i++)
                newc = div(c, newc, m_d[i]);
            double[] fc = new double[newc];
            for (i = 0; i < newc; i++)
                fc[i] = c[i];
            return fc;
        }

        public int NumCount
        {
            get
            {
                return m_n.Size;
            }
        }

        public int DenomCount
        {
            get
            {
                return m_d.Size;
            }
        }

        /// <summary>
        /// Degree of the multiplying part, since (1 - x^k) has degree k.
        /// </summary>
        public int NumDegree
        {
            get
            {
                int sum = 0;
                for (int i = 0; i < m_n.Size; i++)
                    sum += m_n[i];
                return sum;
            }
        }

        public int DenomDegree
        {
            get
            {
                int sum = 0;
                for (int i = 0; i < m_d.Size; i++)
                    sum += m_d[i];
                return sum;
            }
        }

        public Polynomial ToPolynomial()
        {
            return Polynomial.Promote(Coefficients());
        }

        public static UnitRoots operator *(UnitRoots l, UnitRoots r)
        {
            UnitRoots ur = new UnitRoots(l);
            ur.Add(r);
            ur.simplify();
            return ur;
        }

        public static UnitRoots Multiply(UnitRoots l, UnitRoots r)
        {
            return l * r;
        }

        /// <summary>
        /// Copies p into a buffer with room for NumDegree extra coefficients. It multiplies by
        /// every numerator factor and then divides by every denominator factor in place, so the
        /// result has nsize - 1 as its degree.
        /// </summary>
        public static Polynomial operator *(Polynomial p, UnitRoots ur)
        {
            double[] pc = p.Coefficients;
            double[] tmp = new double[pc.Length + ur.NumDegree];
            int nsize = pc.Length;
            int i;
            for (i = 0; i < nsize; i++)
                tmp[i] = pc[i];

            // in poly. coef for x^[d+1..] must be zero, ignored
            int cur = ur.m_n == null ? 0 : ur.m_n.Size;
            for (i = 0; i < cur; i++)
                nsize = mul(tmp, nsize,ur.m_n[i]);

            cur = ur.m_d == null ? 0 : ur.m_d.Size;
            for (i = 0; i < cur; i++)
                nsize = div(tmp, nsize,ur.m_d[i]);

            Polynomial res = new Polynomial(nsize - 1);
            for (i = 0; i < nsize; i++)
                res[i] = tmp[i];

            return res;
        }

        public static Polynomial Multiply(Polynomial p, UnitRoots ur)
        {
            return p * ur;
        }

        public static Polynomial operator *(UnitRoots ur, Polynomial p)
        {
            return p * ur;
        }

        public static Polynomial Divide(Polynomial p, UnitRoots ur)
        {
            return p / ur;
        }

        /// <summary>
        /// Denominator factors are multiplied in first and numerator factors then divided out. The
        /// result is null when any division leaves a remainder above g_epsilon. For 1 - x^2 divided
        /// by n = {1}: [1, 0, -1] becomes [1, 1] with remainder 0, giving 1 + x.
        /// </summary>
        public static Polynomial operator /(Polynomial p, UnitRoots ur)
        {
            // too small degree of the polynomial will result in a null;
            if (p.Degree < ur.RootsCount)
                return null;

            double[] pc = p.Coefficients;
            double[] tmp = new double[pc.Length + ur.DenomDegree];
            int nsize = pc.Length;
            int i;
            for (i = 0; i < nsize; i++)
                tmp[i] = pc[i];

            // in poly. coef for x^[d+1..] must be zero, ignored
            int cur = ur.m_d == null ? 0 : ur.m_d.Size;
            for (i = 0; i < cur; i++)
                nsize = mul(tmp, nsize, ur.m_d[i]);

            cur = ur.m_n == null ? 0 : ur.m_n.Size;
            for (i = 0; i < cur; i++)
            {
                nsize = div(tmp, nsize, ur.m_n[i]);
                if (nsize < 0)
                    return null;
            }

            Polynomial res = new Polynomial(nsize - 1);
            for (i = 0; i < nsize; i++)
                res[i] = tmp[i];

            return res;
        }

        #endregion

        #region Operations on Double Arrays

        /// <summary>
        /// Runs over data[i0..i1) from the low end. Each numerator n subtracts the value n places
        /// earlier, going downward so the earlier values are still unfiltered. Each denominator d
        /// adds the value d places earlier, going upward so the sums run on (the inverse of a lag-d
        /// difference).
        /// </summary>
        public void BackFilter(double[] data, int i0, int i1)
        {

            for (int i = 0; i < m_n.Size; i++)
            {
                int n = m_n[i];
                for (int j = i1 - 1; j >= i0 + n; j--)
                    data[j] -= data[j - n];
            }
            for (int i = 0; i < m_d.Size; i++)
            {
                int d = m_d[i];
                for (int j = i0 + d; j < i1; j++)
                    data[j] += data[j - d];
            }
        }

        /// <summary>
        /// Mirror of BackFilter toward higher indices. Numerator lags take the unchanged value n
        /// places later by going upward, and denominator lags add the already summed value d places
        /// later by going downward.
        /// </summary>
        public void Filter(double[] data, int i0, int i1)
        {
            for (int i = 0; i < m_n.Size; i++)
            {
                int n = m_n[i];
                for (int j = i0; j < i1 - n; j++)
                    data[j] -= data[j + n];
            }

            for (int i = 0; i < m_d.Size; i++)
            {
                int d = m_d[i];
                for (int j = i1 - d - 1; j >= i0; j--)
                    data[j] += data[j + d];
            }
        }

        /// <summary>
        /// Filters a copy so the input array is left as it is.
        /// </summary>
        public double[] Filter(bool back, double[] data)
        {
            if (data == null)
                return null;
            double[] df = (double[])data.Clone();
            int i0 = 0;
            int i1 = data.Length;

            if (back)
                BackFilter(df, i0, i1);
            else
                Filter(df, i0, i1);
            // Drops NumDegree leading and DenomDegree trailing samples. For 10 samples with
            // NumDegree 2 and DenomDegree 1, the result is df[2..8], 7 values.
            i0 = NumDegree;
            i1 -= DenomDegree;

            double[] res = new double[i1 - i0];
            for (int i = 0; i < res.Length; i++)
                res[i] = df[i0 + i];
            return res;
        }

        #endregion

        #region Operation on Complex Arrays

        /// <summary>
        /// Lists the unit-circle roots with multiplicity, RootsCount values in all, or null when
        /// there are none. Angles are multiples of 2π/lcm of the numerator exponents. For n = {4}:
        /// lcm 4 gives 1, then i and -i, then -1.
        /// </summary>
        public Complex[] Roots()
        {
            int ncur = RootsCount;
            if (ncur == 0)
                return null;

            Complex[] z = new Complex[ncur];

            int lcm = m_n[0];
            int i;
            for (i = 1; i < m_n.Size; i++)
                lcm = IntUtilities.lcm(lcm, m_n[i]);

            double step = 2 * Math.PI / lcm;

            int iter = lcm / 2;
            int res = 0;
            // Only angles up to π are scanned, because each non-real root is added together with
            // its conjugate.
            for (int e = 0; e <= iter; e++)
            {
                int testis = 0;
                // e counts for exponent k when e is a multiple of lcm/k, meaning the angle is a
                // k-th root of unity. Numerators raise the multiplicity and denominators lower it.
                for (i = 0; i < m_n.Size; i++)
                    if (e % (lcm / m_n[i]) == 0)
                        testis++;
                for (i = 0; i < m_d.Size; i++)
                    if (e % (lcm / m_d[i]) == 0)
                        testis--;

                if (testis > 0)
                {
                    Complex exp;
                    // Exact values at angles 0 and π keep Im at exactly 0, so these roots are not
                    // paired with a conjugate.
                    if (e == 0)
                        exp = Complex.Cart(1, 0);
                    else if (lcm == 2 * e)
                        exp = Complex.Cart(-1, 0);
                    else
                        exp = Complex.Cart(Math.Cos(step * e), Math.Sin(step * e));
                    if (exp.Im == 0)
                    {
                        for (int j = 0; j < testis; j++)
                            z[res++] = exp;
                    }
                    else
                    {
                        for (int j = 0; j < testis; j++)
                        {
                            z[res++] = exp;
                            z[res++] = exp.Conj();
                        }
                    }
                }
            }

            return z;
        }

        /// <summary>
        /// Equals NumDegree - DenomDegree, the degree of the reduced polynomial.
        /// </summary>
        public int RootsCount
        {
            get
            {
                int rootcount = 0;
                for (int i = 0; i < m_n.Size; i++)
                    rootcount += m_n[i];
                for (int i = 0; i < m_d.Size; i++)
                    rootcount -= m_d[i];
                return rootcount;
            }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Multiplies ascending coefficients by (1 - x^d) in place, going downward so each c[i] is
        /// read before anything is written over it. c must have room for nc + d entries.
        /// </summary>
        private static int mul(double[] c, int nc, int d)
        {
            for (int i = nc - 1; i >= 0; i--)
                c[i + d] -= c[i];
            return nc + d;
        }

        /// <summary>
        /// Divides a power series by (1 - x^d) with running sums. The top d coefficients are the
        /// remainder, and -1 is returned when any of them exceeds g_epsilon.
        /// </summary>
        private static int div(double[] c, int nc, int d)
        {
            for (int i = d; i < nc; i++)
                c[i] += c[i - d];
            for (int i = nc - d; i < nc; i++)
                if (Math.Abs(c[i]) > g_epsilon)
                    return -1;
            return nc - d;
        }

        private static int mul(int[] c, int nc, int d)
        {
            for (int i = nc - 1; i >= 0; i--)
                c[i + d] -= c[i];
            return nc + d;
        }

        /// <summary>
        /// Synthetic division by (1 - x^d) from the highest coefficient. The negated values stored
        /// at c[i] are quotient terms and c[0..d) is the remainder. When the remainder is zero, the
        /// quotient is shifted down by d.
        /// </summary>
        private static int div(int[] c, int nc, int d)
        {
            for (int i = nc - 1; i >= d; i--)
            {
                c[i - d] += c[i];
                c[i] = -c[i];
            }
            for (int i = 0; i < d; i++)
                if (c[i] != 0)
                    return -1;
            for (int i = d; i < nc; i++)
                c[i - d] = c[i];
            return nc - d;
        }

        /// <summary>
        /// Largest i with 1 &lt; i &lt; d that divides x and is coprime to p, or 0 if there is
        /// none.
        /// </summary>
        private static int nextdiv(int x, int d, int p)
        {
            for (int i = d - 1; i > 1; i--)
                if (x % i == 0 && IntUtilities.gcd(i, p) == 1)
                    return i;
            return 0;
        }

        private void internalclear()
        {
            m_dp = null;
        }


        /// <summary>
        /// Puts divs[cur] in the numerator, then places every earlier divisor of it in the
        /// denominator through removeonly. That in turn flips their own divisors back, so the signs
        /// alternate.
        /// </summary>
        private void addonly(int[] divs, int cur)
        {
            int t = divs[cur];
            m_n.Add(t);
            for (int i = cur - 1; i >= 0; i--)
                if (t % divs[i] == 0)
                    removeonly(divs, i);
        }

        private void removeonly(int[] divs, int cur)
        {
            int t = divs[cur];
            m_d.Add(t);
            for (int i = cur - 1; i >= 0; i--)
                if (t % divs[i] == 0)
                    addonly(divs, i);
        }

        /// <summary>
        /// A non-null m_dp is taken as proof that the product was already checked.
        /// </summary>
        private bool check()
        {
            if (m_dp != null)
                return true;
            simplify();
            if (m_d.Size > m_n.Size)
                return false;
            if (calcmaps())
                return true;

            // calcmaps sets m_dp even when it fails, so the cache is cleared here to keep a later
            // check from returning true.
            internalclear();
            return false;
        }

        /// <summary>
        /// A nonzero result from IVector.Simplify resets the cached map, because the entries it
        /// indexes may have moved.
        /// </summary>
        private void simplify()
        {
            if (IVector.Simplify(m_n, m_d) != 0)
                internalclear();
        }

        /// <summary>
        /// Calculate the linear maps between divisors;
        /// - for each divisor of the denominator there is a divisor in the numerator that
        /// maps to it and which is used as the divisor for calculating a complex root.
        /// </summary>
        /// <returns>Returns false if a mapping cannot be found.</returns>
        private bool calcmaps()
        {
            int nnumber = m_n.Size;
            int ndenom = m_d.Size;
            // With no numerator, m_dp stays null, so the map is rebuilt on every check.
            if (nnumber == 0 || m_dp != null)
                return true;
            m_dp = new int[ndenom];

            int[] dvr = new int[nnumber];
            for (int i = 0; i < nnumber; i++)
                dvr[i] = m_n[i];

            for (int i = 0; i < ndenom; i++)
                m_dp[i] = -1;
            bool allfound = true;
            for (int j = 0; j < ndenom; j++)
            {
                // The first denominator equal to 1 ends the search; it and later entries keep -1
                // without counting as a failure.
                if (m_d[j] == 1)
                    break;
                int i;
                // try to see if one of available dividends in numerator can
                // map to the dividend in denominator.
                for (i = nnumber - 1; i >= 0; i--)
                {
                    if (dvr[i] != 0 && dvr[i] % m_d[j] == 0)
                    {
                        m_dp[j] = i;
                        // Narrows what this numerator entry can still serve. For m_n[i] = 12 with
                        // dvr 12 and a denominator of 4, nextdiv returns 3, the largest smaller
                        // divisor of 12 coprime to 4.
                        dvr[i] = nextdiv(m_n[i], dvr[i], m_d[j]);
                        break;
                    }
                }
                if (i == -1) // no map is found for this divisor in denominator
                    allfound = false;
            }
            return allfound;
        }

        /// <summary>
        /// Used by Sqrt and Squared to wrap their result vectors without calling simplify.
        /// </summary>
        private UnitRoots(IVector n, IVector d)
        {
            m_n = n;
            m_d = d;
        }

        #endregion

        #region IEquatable

        /// <summary>
        /// Compares the stored vectors as they are; simplify is not called first.
        /// </summary>
        public bool Equals(UnitRoots other)
        {
            return m_n.Equals(other.m_n) && m_d.Equals(other.m_d);
        }

        #endregion

        #region UnitRootSearch class instance

        /// <summary>
        /// Static initialization sets Polynomial.DefRootsSearcher to a ChainedRootsSearcher holding
        /// this UnitRootsSearcher, so using UnitRoots changes the default root search for all
        /// polynomials.
        /// </summary>
        private static UnitRootsSearcher g_default = initDefault();

        private static UnitRootsSearcher initDefault()
        {
            UnitRootsSearcher def = new UnitRootsSearcher();
            ChainedRootsSearcher newdef = new ChainedRootsSearcher();
            newdef.Add(def);
            Polynomial.DefRootsSearcher = newdef;
            return def;
        }

        #endregion
    }
}
