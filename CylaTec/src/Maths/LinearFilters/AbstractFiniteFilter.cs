using System;

namespace CylaTec.Maths.LinearFilters
{
    /// <summary>
    /// Base of the finite filters: y(t) = sum of Weight(k) * x(t + k) for k in [LBound, UBound].
    /// Weights holds the weights from LBound to UBound.
    /// </summary>
    public abstract class AbstractFiniteFilter : IFiniteFilter
    {
        public virtual bool HasLBound
        {
            get { return true; }
        }

        public virtual bool HasUBound
        {
            get { return true; }
        }

        public abstract int LBound { get; }

        public abstract int UBound { get; }

        public abstract double Weight(int pos);

        public virtual int Length
        {
            get { return UBound - LBound + 1; }
        }

        public virtual double[] Weights
        {
            get
            {
                int lb = LBound;
                double[] w = new double[Length];
                for (int i = 0; i < w.Length; ++i)
                    w[i] = Weight(lb + i);
                return w;
            }
        }

        public virtual Complex FrequencyResponse(double freq)
        {
            return Utilities.FrequencyResponse(Weights, LBound, freq);
        }

        /// <summary>
        /// Filters n values of indata from ibeg; only the values with all the needed neighbours are
        /// computed: n - Length + 1 values, written from obeg. Returns that count.
        /// </summary>
        public int Filter(double[] indata, int ibeg, int n, double[] outdata, int obeg)
        {
            double[] w = Weights;
            int nout = n - w.Length + 1;
            if (nout <= 0)
                return 0;
            for (int k = 0; k < nout; ++k)
            {
                double s = 0;
                for (int j = 0; j < w.Length; ++j)
                    s += w[j] * indata[ibeg + k + j];
                outdata[obeg + k] = s;
            }
            return nout;
        }

        /// <summary>
        /// Replaces data(t) by the filtered value for each t that has all the needed neighbours;
        /// the other values are left unchanged.
        /// </summary>
        public void InPLaceFilter(double[] data)
        {
            double[] tmp = (double[])data.Clone();
            int lb = LBound;
            int n = Filter(tmp, 0, tmp.Length, tmp, 0);
            for (int k = 0; k < n; ++k)
                data[k - lb] = tmp[k];
        }

        /// <summary>
        /// Product (convolution) of two finite filters.
        /// </summary>
        public static FiniteFilter operator *(AbstractFiniteFilter l, AbstractFiniteFilter r)
        {
            double[] a = l.Weights, b = r.Weights;
            double[] c = new double[a.Length + b.Length - 1];
            for (int i = 0; i < a.Length; ++i)
                for (int j = 0; j < b.Length; ++j)
                    c[i + j] += a[i] * b[j];
            return FiniteFilter.Promote(c, l.LBound + r.LBound);
        }

        /// <summary>
        /// Sum of two finite filters.
        /// </summary>
        public static FiniteFilter operator +(AbstractFiniteFilter l, AbstractFiniteFilter r)
        {
            return add(l, r, 1);
        }

        /// <summary>
        /// Difference of two finite filters.
        /// </summary>
        public static FiniteFilter operator -(AbstractFiniteFilter l, AbstractFiniteFilter r)
        {
            return add(l, r, -1);
        }

        private static FiniteFilter add(AbstractFiniteFilter l, AbstractFiniteFilter r, double sr)
        {
            int lb = Math.Min(l.LBound, r.LBound);
            int ub = Math.Max(l.UBound, r.UBound);
            double[] c = new double[ub - lb + 1];
            double[] a = l.Weights, b = r.Weights;
            for (int i = 0, k = l.LBound - lb; i < a.Length; ++i, ++k)
                c[k] += a[i];
            for (int i = 0, k = r.LBound - lb; i < b.Length; ++i, ++k)
                c[k] += sr * b[i];
            return FiniteFilter.Promote(c, lb);
        }
    }
}
