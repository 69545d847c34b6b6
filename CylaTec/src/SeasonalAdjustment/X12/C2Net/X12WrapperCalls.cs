/*
 * Gathers outliers in two passes: an integer buffer gives each outlier's type and position, and a
 * double buffer gives its coefficient. Both rentry overloads size the same array through alloc,
 * which keeps the existing Outlier objects when the count is unchanged. The two passes therefore
 * fill the same entries only when they report the same number of outliers.
 */
using System;
using System.Collections.Generic;


namespace CylaTec.SeasonalAdjustment.X12.C2Net
{
    internal class Outlier
    {
        internal OutlierType Type;
        internal int Position;
        internal Coeff Coefficient;
    }

    internal class Outliers
    {
        private Outlier[] m_outliers;

        internal Outliers()
        {
        }

        internal int Count
        {
            get
            {
                if (m_outliers != null)
                    return m_outliers.Length;
                else
                    return 0;
            }
        }

        /// <summary>
        /// Exposes the array itself, which is null when nothing was received.
        /// </summary>
        internal System.Collections.Generic.IList<Outlier> List { get { return m_outliers; } }

        internal unsafe bool rentry(double* buffer, int size, X12Code code)
        {
            switch (code)
            {
                case X12Code.PDOTLR:
                    if (size > 1)
                    {
                        // The first element is skipped and the rest are read in groups of three,
                        // one Coeff per outlier; size 7 gives two outliers, from elements 1 to 3
                        // and 4 to 6. Expects size - 1 to be a multiple of three.
                        alloc((size-1)/3);
                        for (int i = 1, j = 0; i < size; i += 3, j++)
                        {
                            Outlier outl = m_outliers[j];
                            outl.Coefficient = new Coeff(buffer[i], buffer[i + 1], buffer[i + 2]);
                        }
                    }
                    return true;
            }
            return false;
        }

        internal unsafe bool rentry(int* buffer, int size, X12Code code)
        {
            switch (code)
            {
                case X12Code.PDIOTL:
                    if (size >= 4)
                    {
                        // Reads groups of four ints: the type at offset 0 and a 1-based position
                        // at offset 3, stored 0-based, so a reported 5 becomes 4. Offsets 1 and 2
                        // are not read. Expects size to be a multiple of four.
                        alloc(size/4);
                        for (int i=0,j=0; i<size; i+=4,j++)
                        {
                            Outlier outl = m_outliers[j];
                            outl.Type = (OutlierType)buffer[i];
                            outl.Position = buffer[i+3]-1;
                        }
                    }
                    return true;
            }
            return false;
        }

        /// <summary>
        /// A count of zero clears the array. A different count discards the earlier entries and
        /// creates fresh Outlier objects.
        /// </summary>
        private void alloc(int n)
        {
            if (n == 0)
            {
                m_outliers = null;
                return;
            }
            if (m_outliers == null || m_outliers.Length != n)
            {
                m_outliers = new Outlier[n];
                for (int i = 0; i < n; i++)
                    m_outliers[i] = new Outlier();
            }
        }
    }
}
