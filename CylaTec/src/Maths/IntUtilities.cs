/*
 * Integer helpers: divisor listing by trial division up to the square root, Euclid's greatest
 * common divisor, and a least common multiple built by dividing out trial factors. The array form
 * of Divisors sizes a buffer, has the buffer form fill it, then trims it.
 */
using System;

namespace CylaTec.Maths
{
    public sealed class IntUtilities
    {

        private IntUtilities()
        { }

        public static Int32[] Divisors(Int32 n)
        {
            // Each i up to floor(sqrt(n)) adds at most two divisors, so for 12 this gives 8 slots
            // for 6 divisors.
            Int32[] dives = new Int32[2 * (1 + (Int32)Math.Floor(Math.Sqrt(n)))];
            Int32 n_divs = Divisors(n, dives);
            Int32[] trimmed = new Int32[n_divs];
            for (Int32 i = 0; i < n_divs; i++)
            {
                trimmed[i] = dives[i];
            }
            return trimmed;
        }

        public static Int32 gcd(Int32 a, Int32 b)
        {
            if (b != 0)
            {
                // Euclid's step: gcd(12, 8) becomes gcd(8, 4), then gcd(4, 0), giving 4.
                return gcd(b, a % b);
            }
            else
            {
                return a;
            }
        }

        public static Int32 lcm(Int32 a, Int32 b)
        {
            Int32 r = 1;
            Int32 d = 2;
            // Factor d is divided out of whichever value it divides and multiplied into r once per
            // round; d moves on only when it divides neither. lcm(4, 6) gives r = 2, then 4, then
            // 12 at d = 3.
            while (a != 1 || b != 1)
            {
                Boolean c = false;
                if (a % d == 0)
                {
                    a /= d;
                    c = true;
                }
                if (b % d == 0)
                {
                    b /= d;
                    c = true;
                }
                if (c)
                {
                    r *= d;
                }
                if (!c)
                {
                    ++d;
                }
            }
            return r;
        }


        /// <summary>
        /// Get all divisors of integer number
        /// </summary>
        /// <param name="n">number to check all divisors</param>
        /// <param name="buffer">must to be at the length of 2*(1+(int)sqrt(n))</param>
        /// <returns>count of divisors</returns>
        public static Int32 Divisors(Int32 n, Int32[] buffer)
        {
            if (n == 1)
            {
                return 0;
            }

            Int32 i = 1;
            Int32 pos = 0;
            while (i * i <= n)
            {
                if (n % i == 0)
                {
                    buffer[pos++] = i;
                    // Divisors are stored in pairs (i, n/i) and are not sorted: for 12 the buffer
                    // holds 1, 12, 2, 6, 3, 4. A square root, such as 3 for 9, is stored once.
                    if (n / i != i)
                    {
                        buffer[pos++] = n / i;
                    }
                }
                ++i;
            }

            return pos;
        }
    }
}
