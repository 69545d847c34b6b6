/*
 * Provides a strided view over a double array, plus the in-place vector arithmetic built on it. An
 * RC holds a start position, an exclusive end position and a stride, and element idx sits at start
 * + stride·idx. Derived views share the array, so a write through one is seen through all;
 * DeepClone and CopyTo make separate contiguous copies. Loops step the position until it equals
 * the end exactly, so the end must lie a whole number of strides from the start. Norms use a
 * running scale so that no square overflows.
 */
using System;
using System.Collections.Generic;
using System.Text;
using CylaTec.TimeSeries.SimpleTS.Data;
using System.Collections;

namespace CylaTec.Data
{
    /// <summary>
    /// Structure of vector references. A structure is used in favor of a class 
    /// to avoid garbage collection. But use with care since this is a mutable 
    /// object, and not a reference type.
    /// </summary>
    public struct RC : IDataSet
    {
        /// <summary>
        /// Chooses what fills the slot freed by BShift or FShift. None leaves the old value there,
        /// Rotate puts in the element pushed out, Zero writes 0, and Sum and NegSum write the total
        /// of the original elements or its negation.
        /// </summary>
        public enum ShiftOption
        {
            None = 0,
            Rotate,
            Zero,
            Sum,
            NegSum
        }

        /// <summary>
        /// Array shared by every view derived from this one; copying the struct copies the
        /// reference, not the values.
        /// </summary>
        private readonly double[] m_data;
        /// <summary>
        /// Distance in the array between consecutive elements; it may be negative, as in views made
        /// by Reverse.
        /// </summary>
        readonly internal int m_inc;
        /// <summary>
        /// Array position of element 0. Move and InternalMove change it only in this copy of the
        /// struct.
        /// </summary>
        internal int m_beg;
        /// <summary>
        /// Exclusive end: the position one stride past the last element, that is beg + Length·inc.
        /// </summary>
        internal int m_end;

        
        #region Constants
        const double ZERO = 0;
        const double ONE = 1;
        #endregion

        #region Constructors        
        /// <summary>
        /// Allocates a new zero-filled array of n elements with unit stride.
        /// </summary>
        public RC(int n)
        {
            m_data = new double[n];
            m_beg = 0;
            m_end = n;
            m_inc = 1;
        }

        /// <summary>
        /// Wraps the caller's array without copying it; a null array gives an empty view.
        /// </summary>
        public RC(double[] data)
        {
            m_data = data;
            m_beg = 0;
            m_inc = 1;
            if (data != null)
                m_end = data.Length;
            else
                m_end = 0;
        }

        /// <summary>
        /// Nothing is checked here: end must be beg plus a whole number of inc steps, or the loops
        /// that stop at end never meet it.
        /// </summary>
        public RC(double[] data, int beg, int end, int inc)
        {
            m_data = data;
            m_beg = beg;
            m_end = end;
            m_inc = inc;
        }

        /// <summary>
        /// Actually copies data -- like the behavior of other collections.
        /// </summary>
        public RC DeepClone()
        {
            // CopyTo writes the elements in view order into the new contiguous array, so a strided
            // or reversed source becomes a unit-stride copy.
            RC res = new RC(Length);
            CopyTo(res.m_data, 0);
            return res;
        }

        /// <summary>
        /// c0 and c1 are element indices, with c1 exclusive. Example: beg 2, inc 3, Range(1, 4)
        /// gives beg 5, end 14, stride 3, which are elements 1 to 3.
        /// </summary>
        public RC Range(int c0, int c1)
        {
            if (m_inc == 1)
                return new RC(m_data, m_beg + c0, m_beg + c1, 1);
            else
                return new RC(m_data, m_beg + m_inc * c0, m_beg + m_inc * c1, m_inc);
        }

        /// <summary>
        /// Takes count elements, every inc-th one, starting at element start, and multiplies the
        /// two strides together. Example: beg 0, stride 2, Extract(1, 3, 2) gives n0 2, n1 4, n2
        /// 14, so positions 2, 6 and 10 (elements 1, 3 and 5).
        /// </summary>
        public RC Extract(int start, int count, int inc)
        {
            if (m_inc == 1)
            {
                return new RC(m_data, m_beg + start, m_beg + start + inc * count, inc);
            }
            else
            {
                int n0 = m_beg + start * m_inc;
                int n1 = inc * m_inc;
                int n2 = n0 + count * n1;
                return new RC(m_data, n0, n2, n1);
            }
        }        
        #endregion

        #region Accessing Methods
        public double this[int idx]
        {
            // Only the array itself checks the position beg + inc·idx; nothing checks it against
            // the view's bounds.
            get { return m_data[m_beg + m_inc * idx]; }
            set { m_data[m_beg + m_inc * idx] = value; }
        }

        /// <summary>
        /// Faster for DataSet cases. Note, a DataSet tends to implement the below method simply as
        /// !IsNA(m_inc*idx);
        /// </summary>

        public bool IsFinite(int idx)
        {
            return DescriptiveStatistics.IsFinite(m_data[m_beg + m_inc * idx]);
        }

        public double[] Data
        {
            get { return m_data; }
        }

        public int StartPosition
        {
            get { return m_beg; }
        }

        public int EndPosition
        {
            get { return m_end; }
        }

        public int Increment
        {
            get { return m_inc; }
        }

        #endregion

        #region Public More Specific Methods
        public RC Reverse()
        {
            // The new start is the old last element, and the new end is one stride before the old
            // start. Example: beg 0, end 5, inc 1 gives beg 4, end -1, inc -1, which visits 4 down
            // to 0; position -1 is never read.
            return new RC(m_data, m_end - m_inc, m_beg - m_inc, -m_inc);
        }

        /// <summary>
        /// Copy must do deep-copy
        /// </summary>
        public void CopyTo(double[] buffer, int start)
        {
            if (m_inc == 1)
            {
                // A unit stride uses Array.Copy. Otherwise the loop below steps by the stride
                // until it reaches the end.
                Array.Copy(m_data, m_beg, buffer, start, m_end - m_beg);
            }
            else
            {
                // The buffer is filled contiguously in view order, so a reversed view lands
                // reversed. The buffer must hold start + Length elements.
                int n1 = m_beg;
                int n2 = start;
                while (n1 != m_end)
                {
                    buffer[n2] = m_data[n1];
                    n1 += m_inc;
                    ++n2;
                }
            }      
        }
        #endregion

        #region Funcs + Operators
        public bool IsEmpty
        {
            get { return m_beg == m_end; }
        }

        public int Length
        {
            get
            {
                if (m_beg == m_end)
                    return 0;
                if (m_inc == 1)
                    return m_end - m_beg;
                // Dividing by the signed stride keeps the length positive for reversed views.
                // Example: beg 4, end -1, inc -1 gives (-1 - 4) / -1 = 5.
                return (m_end - m_beg) / m_inc;
            }
        }

        /// <summary>
        /// Drops nbeg elements at the start and nend elements at the end.
        /// </summary>
        public RC Drop(int nbeg, int nend)
        {
            // When the drops cover the whole view, a default RC with a null array and length 0 is
            // returned. Example: length 5 with Drop(1, 2) keeps elements 1 and 2.
            if (nbeg + nend >= Length)
                return new RC();
            return new RC(m_data, m_beg + nbeg * m_inc, m_end - nend * m_inc, m_inc);
        }
        /// <summary>
        /// Logically backward shift.
        /// </summary>
        public void BShift(ShiftOption option)
        {
            // n0 is the last element's position, and each option expects a non-empty view. Rotate
            // reads the first value before bshift overwrites it. Example: [1, 2, 3] becomes [2, 3,
            // 1] with Rotate, [2, 3, 0] with Zero and [2, 3, 6] with Sum.
            int n0 = m_end - m_inc;
            switch (option)
            {
                case ShiftOption.Rotate:
                    double d = m_data[m_beg];
                    bshift();
                    m_data[n0] = d;
                    break;
                case ShiftOption.Zero:
                    bshift();
                    m_data[n0] = 0;
                    break;
                case ShiftOption.Sum:
                    m_data[n0] = sbshift();
                    break;
                case ShiftOption.NegSum:
                    m_data[n0] = -sbshift();
                    break;
                default:
                    bshift();
                    break;
            }
        }

        /// <summary>
        /// Moves every element one step toward the start; the last slot keeps its old value for the
        /// caller to overwrite.
        /// </summary>
        private void bshift()
        {
            int n0 = m_end - m_inc;
            if (m_inc == 1)
            {
                for (int i = m_beg; i != n0; ++i)
                    m_data[i] = m_data[i + 1];
            }
            else
            {
                int n = m_beg;
                while(n != n0)
                {
                    m_data[n] = m_data[n + m_inc];
                    n += m_inc;
                }
            }
        }

        /// <summary>
        /// Shifts like bshift while summing. res starts with the first value, which is pushed out,
        /// and then adds each moved value, so it ends as the total of all original elements.
        /// Example: [1, 2, 3] gives 1 + 2 + 3 = 6.
        /// </summary>
        private double sbshift()
        {
            int n0 = m_end - m_inc;
            double res = m_data[m_beg];
            if (m_inc == 1)
            {
                for (int i = m_beg; i != n0; ++i)
                {
                    m_data[i] = m_data[i + 1];
                    res += m_data[i];
                }
            }
            else
            {
                int n = m_beg;
                while(n != n0)
                {
                    m_data[n] = m_data[n + m_inc];
                    res += m_data[n];
                    n += m_inc;
                }
            }
            return res;
        }

        /// <summary>
        /// Mirror of BShift: elements move toward the end and the first slot is filled. Example:
        /// [1, 2, 3] becomes [3, 1, 2] with Rotate and [6, 1, 2] with Sum.
        /// </summary>
        public void FShift(ShiftOption option)
        {
            switch (option)
            {
                case ShiftOption.Rotate:
                    double d = m_data[m_end - m_inc];
                    fshift();
                    m_data[m_beg] = d;
                    break;
                case ShiftOption.Zero:
                    fshift();
                    m_data[m_beg] = 0;
                    break;
                case ShiftOption.Sum:
                    m_data[m_beg] = sfshift();
                    break;
                case ShiftOption.NegSum:
                    m_data[m_beg] = -sfshift();
                    break;
                default:
                    fshift();
                    break;
            }
        }

        /// <summary>
        /// Walks backward from the last element, so each value is copied before its slot is
        /// overwritten.
        /// </summary>
        private void fshift()
        {
            if (m_inc == 1)
            {
                for (int i = m_end - 1; i != m_beg; --i)
                    m_data[i] = m_data[i - 1];
            }
            else
            {
                int n = m_end - m_inc;
                while(n != m_beg)
                {
                    m_data[n] = m_data[n - m_inc];
                    n -= m_inc;
                }
            }
        }

        private double sfshift()
        {
            // Each old value is added before it is replaced by its predecessor; with the first
            // value as the starting sum, this gives the total of the original elements.
            double res = m_data[m_beg];
            if (m_inc == 1)
            {
                for (int i = m_end - 1; i != m_beg; --i)
                {
                    res += m_data[i];
                    m_data[i] = m_data[i - 1];
                }
            }
            else
            {
                int n = m_end - m_inc;
                while (n != m_beg)
                {
                    res += m_data[n];
                    m_data[n] = m_data[n - m_inc];
                    n -= m_inc;
                }
            }
            return res;
        }

        /// <summary>
        /// The loop length comes from this view, so rc must have at least as many elements. The
        /// branches for strides 1 and -1 avoid the general stride additions.
        /// </summary>
        public double Dot(RC rc)
        {
            double res = ZERO;
            if (m_inc == 1 && rc.m_inc == 1)
            {
                int n = m_beg;
                int n1 = rc.m_beg;
                while (n != m_end)
                    res += m_data[n++] * rc.m_data[n1++];
            }
            else if (m_inc == -1 && rc.m_inc == -1)
            {
                int n = m_beg;
                int n1 = rc.m_beg;
                while (n != m_end)
                    res += m_data[n--] * rc.m_data[n1--];
            }
            else
            {
                int n = m_beg;
                int n1 = rc.m_beg;
                while (n != m_end)
                {
                    res += m_data[n] * rc.m_data[n1];
                    n += m_inc;
                    n1 += rc.m_inc;
                }             
            }
            return res;
        }

        public double DotReverse(RC rc)
        {
            double res = ZERO;
            int n = m_beg;
            // rc is read from its last element backward, so element i of this view meets element
            // Length-1-i of rc. Example: [1, 2, 3] with [4, 5, 6] gives 1·6 + 2·5 + 3·4 = 28.
            int n1 = rc.m_end - rc.m_inc;
            while (n != m_end)
            {
                res += m_data[n] * rc.m_data[n1];
                n += m_inc;
                n1 -= rc.m_inc;
            }
            return res;
        }

        public void Copy(RC rc)
        {
            if (m_inc == 1 && rc.m_inc == 1)
            {
                Array.Copy(rc.m_data, rc.m_beg, m_data, m_beg, rc.Length);
                return;
            }
            // Unlike Dot, the loop length here comes from rc, so this view must be at least as
            // long as rc.
            int n = m_beg;
            int n1 = rc.m_beg;
            while (n1 != rc.m_end)
            {
                m_data[n] = rc.m_data[n1];
                n += m_inc;
                n1 += rc.m_inc;
            }
        }

        public void Set(double d)
        {
            if (m_inc == 1)
            {
                for (int i = m_beg; i != m_end; ++i)
                    m_data[i] = d;
            }
            else
            {
                int n = m_beg;
                while (n != m_end)
                {
                    m_data[n] = d;
                    n += m_inc;
                }
            }
        }

        public void Chs()
        {
            if (m_inc == 1)
            {
                for (int i = m_beg; i != m_end; ++i)
                    m_data[i] = -m_data[i];
            }
            else
            {
                int n = m_beg;
                while (n != m_end)
                {
                    m_data[n] = -m_data[n];
                    n += m_inc;
                }
            }
        }

        /// <summary>
        /// Adds a·y in place. When a is 0 nothing is done, and 1 and -1 go to Add and Sub without
        /// any multiplication.
        /// </summary>
        public void AddAY(double a, RC y)
        {
            if (a == ZERO)
                return;
            if (a == ONE)
            {
                Add(y);
                return;
            }                
            if (a == -ONE)
            {
                Sub(y);
                return;
            }

            if (m_inc == 1 && y.m_inc == 1)
            {
                int n = m_beg;
                int n1 = y.m_beg;
                while (n != m_end)
                {
                    m_data[n] += a * y.m_data[n1];
                    ++n;
                    ++n1;
                }
                return;
            }
            else
            {
                int n = m_beg;
                int n1 = y.m_beg;
                while (n != m_end)
                {
                    m_data[n] += a * y.m_data[n1];
                    n += m_inc;
                    n1 += y.m_inc;
                }
            }
        }

        /// <summary>
        /// Overwrites this view with a·y; a of 1 goes to Copy, and -1 goes to Copy followed by Chs.
        /// </summary>
        public void SetAY(double a, RC y)
        {
            if (a == ZERO)
                Set(ZERO);
            if (a == ONE)
            {
                Copy(y);
                return;
            }
            if (a == -ONE)
            {
                Copy(y);
                Chs();
                return;
            }

            if (m_inc == 1 && y.m_inc == 1)
            {
                int n = m_beg;
                int n1 = y.m_beg;
                while (n != m_end)
                {
                    m_data[n] = a * y.m_data[n1];
                    ++n;
                    ++n1;
                }
                return;
            }
            else
            {
                int n = m_beg;
                int n1 = y.m_beg;
                while (n != m_end)
                {
                    m_data[n] = a * y.m_data[n1];
                    n += m_inc;
                    n1 += y.m_inc;
                }
            }
        }

        public void Add(RC rc)
        {
            if (m_inc == 1 && rc.m_inc == 1)
            {
                int n = m_beg;
                int n1 = rc.m_beg;
                while (n != m_end)
                {
                    m_data[n] += rc.m_data[n1];
                    ++n;
                    ++n1;
                }
            }
            else
            {
                int n = m_beg;
                int n1 = rc.m_beg;
                while (n != m_end)
                {
                    m_data[n] += rc.m_data[n1];
                    n += m_inc;
                    n1 += rc.m_inc;
                }
            }
        }

        public void Add(double d)
        {
            if (d == ZERO)
                return;
            if (m_inc == 1)
            {
                for (int i = m_beg; i != m_end; ++i)
                    m_data[i] += d;
            }
            else
            {
                int n = m_beg;
                while (n != m_end)
                {
                    m_data[n] += d;
                    n += m_inc;
                }
            }
        }

        /// <summary>
        /// idx counts elements; it is scaled by the stride to find the array position.
        /// </summary>
        public void Add(int idx, double val)
        {
            m_data[m_beg + idx * m_inc] += val;            
        }

        public void Mul(double d)
        {
            if (d == ONE)
                return;
            // Zero is written through Set, so infinite or NaN entries become 0 instead of the NaN
            // that multiplying them by zero gives.
            if(d == ZERO)
            {
                Set(ZERO);
                return;
            }
            if (m_inc == 1)
                for (int i = m_beg; i != m_end; ++i)
                    m_data[i] *= d;
            else
            {
                int n = m_beg;
                while (n != m_end)
                {
                    m_data[n] *= d;
                    n += m_inc;
                }
            }
        }

        public void Mul(int idx, double val)
        {
            m_data[m_beg + idx * m_inc] *= val;
        }

        /// <summary>
        /// Assumes left, right, and this all have same length, but in separate memory areas 
        /// </summary>
        public void Sum(RC l, RC r)
        {
            // The loop runs for this view's length, and each operand steps with its own stride.
            int n = m_beg;
            int n1 = l.m_beg;
            int n2 = r.m_beg;
            while(n != m_end)
            {
                m_data[n] = l.m_data[n1] + r.m_data[n2];
                n += m_inc;
                n1 += l.m_inc;
                n2 += r.m_inc;
            }
        }
        
        public void Sub(RC rc)
        {
            if (m_inc == 1 && rc.m_inc == 1)
            {
                int n = m_beg;
                int n1 = rc.m_beg;
                while (n != m_end)
                {
                    m_data[n] -= rc.m_data[n1];
                    ++n;
                    ++n1;
                }
                return;
            }
            else
            {
                int n = m_beg;
                int n1 = rc.m_beg;
                while (n != m_end)
                {
                    m_data[n] -= rc.m_data[n1];
                    n += m_inc;
                    n1 += rc.m_inc;
                }
            }
        }

        public void Sub(double d)
        {
            if (d == ZERO)
                return;
            if (m_inc == 1)
            {
                for (int i = m_beg; i != m_end; ++i)
                    m_data[i] -= d;
            }
            else
            {
                int n = m_beg;
                while (n != m_end)
                {
                    m_data[n] -= d;
                    n += m_inc;
                }
            }
        }

        /// <summary>
        /// Sets to l - r, and assume size already exists.
        /// </summary>
        public void Difference(RC l, RC r)
        {
            // Loops like Sum(l, r): this view sets the length, and l and r must be at least as
            // long.
            int n = m_beg;
            int n1 = l.m_beg;
            int n2 = r.m_beg;
            while(n != m_end)
            {
                m_data[n] = l.m_data[n1] - r.m_data[n2];
                n += m_inc;
                n1 += l.m_inc;
                n2 += r.m_inc;
            }
        }

        public double Distance(RC rc)
        {
            if (m_beg == m_end)
                return 0;
            // A single element needs no scaling: the distance is the absolute difference.
            if (m_beg + m_inc == m_end)
                return Math.Abs(m_data[m_beg] - rc.m_data[rc.m_beg]);
            // Uses the same running-scale method as Nrm2, applied to the differences. rc needs at
            // least this view's length. Example: differences 3 and 4 give 5.
            double scale = 0;
            double ssq = 1;
            int n = m_beg;
            int n1 = rc.m_beg;
            while (n != m_end)
            {
                double diff = m_data[n] - rc.m_data[n1];
                if (diff != 0)
                {
                    double absdiff = Math.Abs(diff);
                    if (scale < absdiff)
                    {
                        double r = scale / absdiff;
                        ssq = ONE + ssq * r * r;
                        scale = absdiff;
                    }
                    else
                    {
                        double r = absdiff / scale;
                        ssq += r * r;
                    }
                }
                n += m_inc;
                n1 += rc.m_inc;
            }
            return scale * Math.Sqrt(ssq);
        }

        public double Nrm2()
        {
            if (m_beg == m_end)
                return 0;
            // A single element's norm is its absolute value.
            if (m_beg + m_inc == m_end)
                return Math.Abs(m_data[m_beg]);
            // scale holds the largest absolute value seen so far, and ssq holds the sum of squares
            // of the values divided by scale. A new maximum rescales ssq by (old/new)² and adds 1
            // for itself. Example: [3, 4]: after 3, scale is 3 and ssq is 1; after 4, ssq is 1 +
            // 0.5625 = 1.5625, and the result is 4·1.25 = 5. An all-zero view keeps scale 0 and
            // returns 0.
            double scale = 0;
            double ssq = 1;
            int n = m_beg;
            while (n != m_end)
            {
                if (m_data[n] != 0)
                {
                    double absdiff = Math.Abs(m_data[n]);
                    if (scale < absdiff)
                    {
                        double r = scale / absdiff;
                        ssq = ONE + ssq * r * r;
                        scale = absdiff;
                    }
                    else
                    {
                        double r = absdiff / scale;
                        ssq += r * r;
                    }
                }
                n += m_inc;
            }
            return scale * Math.Sqrt(ssq);
        }

        public double Ssq()
        {
            if (m_beg == m_end)
                return 0;
            if (m_beg + m_inc == m_end)
                return m_data[m_beg] * m_data[m_beg];
            double scale = 0;
            double ssq = 1;
            int n = m_beg;
            while (n != m_end)
            {
                if (m_data[n] != 0)
                {
                    double absdiff = Math.Abs(m_data[n]);
                    if (scale < absdiff)
                    {
                        double r = scale / absdiff;
                        ssq = ONE + ssq * r * r;
                        scale = absdiff;
                    }
                    else
                    {
                        double r = absdiff / scale;
                        ssq += r * r;
                    }
                }
                n += m_inc;
            }
            // scale² · ssq gives back the plain sum of squares; [3, 4] gives 16 · 1.5625 = 25.
            return scale*scale*ssq;
        }

        /// <summary>
        /// Writes l·d into this view; d of 0 and 1 become Set and Copy.
        /// </summary>
        public void Product(RC l, double d)
        {
            if (d == ZERO)
            {
                Set(ZERO);
                return;
            }
            if (d == ONE)
            {
                Copy(l);
                return;
            }
            if (m_inc == 1 && l.m_inc == 1)
            {
                int n = m_beg;
                int n1 = l.m_beg;
                while (n != m_end)
                {
                    m_data[n] = l.m_data[n1] * d;
                    ++n;
                    ++n1;
                }
                return;
            }
            else if (m_inc == -1 && l.m_inc == -1)
            {
                int n = m_beg;
                int n1 = l.m_beg;
                while (n != m_end)
                {
                    m_data[n] = l.m_data[n1] * d;
                    --n;
                    --n1;
                }
            }
            else
            {
                int n = m_beg;
                int n1 = l.m_beg;
                while (n != m_end)
                {
                    m_data[n] = l.m_data[n1] * d;
                    n += m_inc;
                    n1 += l.m_inc;
                }
            }
        }

        public void Product(RCIterator rows, RC col)
        {
            int n = m_beg;
            // The body runs before the first Next, so rows must already stand on a first row; one
            // output element is written for each row.
            do
            {
                m_data[n] = rows.Current.Dot(col);
                n += m_inc;
            } while (rows.Next());
        }

        public void Product(RC row, RCIterator cols)
        {
            int n = m_beg;
            // Same pattern as the row product: cols must already stand on its first column, and
            // one output element is written for each column.
            do
            {
                m_data[n] = row.Dot(cols.Current);
                n += m_inc;
            } while (cols.Next());
        }

        public double Sum()
        {
            // An empty view returns 0.
            double res = 0;
            int n = m_beg;
            while (n != m_end)
            {
                res += m_data[n];
                n += m_inc;
            }
            return res;
        }

        /// <summary>
        /// Purely internal for Cholesky
        /// </summary>
        public void Move(int del)
        {
            // Shifts the view by del elements, scaled by the stride, so it stays on the same grid.
            // Example: stride 3 and del 2 move beg and end by 6.
            if (m_inc != 1)
                del *= m_inc;
            m_beg += del;
            m_end += del;
        }

        public bool IsZero
        {
            get
            {
                if (IsEmpty)
                    return true;
                int n = m_beg;
                while (n != m_end)
                {
                    // Absolute tolerance of 1E-15, so tiny rounding residues count as zero; an
                    // empty view counts as zero.
                    if (Math.Abs(m_data[n]) > 1E-15)
                        return false;
                    n += m_inc;
                }
                return true;
            }
        }

        public bool IsConstant
        {
            get
            {
                if (IsEmpty)
                    return true;
                double val = m_data[m_beg];
                int n = m_beg + m_inc;
                while (n != m_end)
                {
                    // Exact comparison. A NaN anywhere makes a view of two or more elements
                    // non-constant, because NaN never compares equal.
                    if (m_data[n] != val)
                        return false;
                    n += m_inc;
                }                
                return true;
            }
        }

        /// <summary>
        /// Currently not a very good implementation safe wise, because of possibility overflow
        /// </summary>
        public double Product()
        {
            // An empty view gives 1.
            double res = 1;
            int n = m_beg;
            while (n != m_end)
            {
                res *= m_data[n];
                n += m_inc;
            }
            return res;
        }

        /// <summary>
        /// pos returns if result is positive.
        /// </summary>
        /// <param name="pos">Returns if value is positive or negative</param>
        /// <returns>log(abs(val))</returns>
        public double SumLog(out bool pos)
        {
            // Adds log|x| over all elements and flips pos at each negative one. Example: [-2, 3]
            // gives log 6 with pos false. A zero element makes the sum negative infinity.
            double res = 0;
            pos = true;
            int n = m_beg;
            while (n != m_end)
            {
                double d = m_data[n];
                if (d < 0)
                {
                    pos = !pos;
                    d = -d;
                }
                res += Math.Log(d);
                n += m_inc;
            }
            return res;
        }

        /// <summary>
        /// Use with caution, cummulate depends on order!
        /// </summary>
        public void Cumul()
        {
            int n = m_beg;
            // The first element is read here, so the view must not be empty. Example: [1, 2, 3]
            // becomes [1, 3, 6], and Difference() undoes it.
            double last = m_data[n];
            n += m_inc;
            while (n != m_end)
            {
                last += m_data[n];
                m_data[n] = last;
                n += m_inc;
            }
        }

        public void Cumul(double delta)
        {
            int n = m_beg;
            double last = m_data[n];
            n += m_inc;
            while (n != m_end)
            {
                // Each value becomes delta times the already-updated previous value plus itself.
                // Example: delta 0.5 turns [1, 2, 3] into [1, 2.5, 4.25], and Difference(0.5)
                // undoes it.
                last = delta * last + m_data[n];
                m_data[n] = last;
                n += m_inc;
            }
        }

        public void Cumul(double delta, int lag)
        {
            // n is the lag in array positions. The loop runs forward, so each element adds an
            // earlier one that is already updated. Example: delta 1, lag 2 turns [1, 1, 1, 1] into
            // [1, 1, 2, 2]. A length equal to lag starts the loop at the end, so it does nothing.
            int n = lag * m_inc;
            if(Length < lag)
                return;
            int n0 = m_beg + n;
            if (delta == ONE)
            {
                while (n0 != m_end)
                {
                    m_data[n0] += m_data[n0 - n];
                    n0 += m_inc;
                }
                return;
            }
            while (n0 != m_end)
            {
                m_data[n0] += delta * m_data[n0 - n];
                n0 += m_inc;
            }
        }

        public void Difference()
        {
            if (Length <= 1)
                return;

            // Runs from the end backward, so each subtraction uses an original predecessor.
            // Example: [1, 3, 6] becomes [1, 2, 3]. Views with fewer than two elements are left
            // unchanged.
            int n = m_end - m_inc;
            do
            {
                n -= m_inc;
                m_data[n + m_inc] -= m_data[n];
            } while(n != m_beg);
        }

        public void Difference(double delta)
        {
            if (Length <= 1)
                return;

            int n = m_end - m_inc;
            do
            {
                n -= m_inc;
                // Subtracts delta times the original predecessor; [1, 2.5, 4.25] with delta 0.5
                // gives back [1, 2, 3].
                m_data[n + m_inc] -= delta * m_data[n];
            } while (n != m_beg);
        }

        public void Difference(double delta, int lag)
        {
            // Needs more elements than the lag. Backward order again keeps the predecessors
            // unchanged. Example: lag 2, delta 1 turns [1, 1, 2, 2] into [1, 1, 1, 1].
            if (Length <= lag)
                return;

            int n = m_inc * lag;
            int n1 = m_end - n;
            do
            {
                n1 -= m_inc;
                m_data[n1 + n] -= delta * m_data[n1];
            } while (n1 != m_beg);
        }

        #endregion

        #region IEnumerable<double> Members
        public IEnumerator<double> GetEnumerator()
        {
            // Passing the struct as IDataSet boxes a copy, so the enumerator keeps these bounds
            // even if this RC moves later. It still reads the shared array.
            return new DataSetEnumerator(this);
        }

        #endregion

        #region IEnumerable Members

        IEnumerator IEnumerable.GetEnumerator()
        {
            return new DataSetEnumerator(this);
        }

        #endregion

        public override string ToString()
        {
            StringBuilder res = new StringBuilder();
            
            // Every element, the last one included, is followed by a tab.
            for (int i = m_beg; i != m_end; i += m_inc)
                res.Append(m_data[i]).Append('\t');
            
            return res.ToString();
        }

        /// <summary>
        /// Internal Method
        /// </summary>
        internal void InternalMove(int del)
        {
            // Unlike Move, del counts raw array positions, not elements.
            m_beg += del;
            m_end += del;
        }
    }
}
