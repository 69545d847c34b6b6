using System;
using CylaTec.Data;
using CylaTec.Maths.Matrices;
using CylaTec.TimeSeries.SimpleTS.Data;

namespace CylaTec.Benchmarking
{
    /// <summary>
    /// Data of a disaggregation problem, expressed on the high-frequency domain hDom: the
    /// low-frequency observations hY (NaN outside the aggregation positions), the regressors hX
    /// and their cumulated form hEX. hEDom is the part of hDom used in the estimation.
    /// The scaled data are the original data multiplied by yfactor (hY) and xfactor (columns of hX).
    /// </summary>
    public class DisaggregationData
    {
        public int FRatio;
        public int lFreq, hFreq;
        public TSDomain hDom, hEDom;
        public double[] hY;
        public Matrix hX, hEX;
        public double yfactor = 1.0;
        public double[] xfactor;

        public DisaggregationData()
        {
        }

        /// <summary>
        /// Scales the observations and each regressor with the given normalizer. With null,
        /// nothing is scaled (factors 1).
        /// </summary>
        public void Scale(AbsMeanNormalizer normalizer)
        {
            yfactor = 1.0;
            xfactor = null;
            if (hX != null)
            {
                xfactor = new double[hX.ColumnsCount];
                for (int i = 0; i < xfactor.Length; ++i)
                    xfactor[i] = 1.0;
            }
            if (normalizer == null)
                return;

            if (hY != null)
            {
                int n = 0;
                for (int i = 0; i < hY.Length; ++i)
                    if (!Double.IsNaN(hY[i]))
                        ++n;
                double[] obs = new double[n];
                n = 0;
                for (int i = 0; i < hY.Length; ++i)
                    if (!Double.IsNaN(hY[i]))
                        obs[n++] = hY[i];
                if (n > 0 && normalizer.Process(new RC(obs)))
                {
                    yfactor = normalizer.Factor;
                    for (int i = 0; i < hY.Length; ++i)
                        hY[i] *= yfactor;
                }
            }
            if (hX != null)
            {
                RCIterator it = hX.Columns();
                do
                {
                    RC col = it.Current;
                    if (normalizer.Process(col.DeepClone()))
                    {
                        xfactor[it.Position] = normalizer.Factor;
                        col.Mul(normalizer.Factor);
                    }
                }
                while (it.Next());
            }
        }
    }
}
