/*
 * Holds a sparse linear constraint as two parallel arrays, so Weights[i] is the weight of
 * Index[i].
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace CylaTec.Benchmarking.Ssf
{
    public class Constraint
    {
        public int[] Index;
        public double[] Weights;

        public Constraint()
        {

        }
        public Constraint(Dictionary<int, double> cnt)
        {
            Index = cnt.Keys.ToArray();
            // Keys are sorted before the weights are copied, so weights follow index order; for
            // example keys {5, 2} give Index [2, 5] and Weights [w5, w2].
            Array.Sort<int>(Index);

            Weights = new double[Index.Length];
            for (int i = 0; i < Index.Length; i++)
            {
                Weights[i] = cnt[Index[i]];
            }
        }
    }
}
