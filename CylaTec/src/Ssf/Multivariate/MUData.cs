/*
 * Multivariate state-space data built over a matrix's internal storage and an initial state,
 * passed to SsfData.
 */
using System;
using CylaTec.Maths.Matrices;
namespace CylaTec.Ssf.Multivariate
{
    public class MUData : SsfData
    {
        public MUData(Matrix data, double[] a0)
            : base(data.InternalStorage(), a0)
        {
        }
        /// <summary>
        /// Returns null when the variables do not all have the same number of observations as the
        /// first one.
        /// </summary>
        static private MUData Create(IMSsfData data)
        {
            int cnt = data.VarsCount;
            int n = data.Count(0);
            for (int i = 1; i < cnt; i++)
            {
                if (data.Count(i) != n)
                    return null;
            }
            Matrix m = new Matrix(cnt, n);

            for (int j = 0; j < n; j++)
            {
                for (int i = 0; i < cnt; i++)
                    m[j, i] = data[j, i];
            }
            return new MUData(m, data.InitialState);
        }

    }
}
