/*
 * Fits a straight line by least squares to the first block of an X11 series against the index 0,
 * 1, …, n−1. It returns the intercept, the slope and their standard errors for unit error
 * variance, plus the ratio of those errors.
 */
using System;
using CylaTec.Data;

namespace CylaTec.SeasonalAdjustment.X11
{
    public class LinearTrend
    {
        public LinearTrend()
        {
        }

        public static LinearTrendResults Compute(X11Series xs)
        {
            var bks = xs.FullSeries();
            if (!bks.Next())
                throw new X11Exception("Invalid series iterator");

            var db = bks.Current;
            
            var xcoord = 0.0;
            var xvalue = 0.0;
            var b = 0.0;
            var a = 0.0;
            var sumxsqr = 0.0;
            
            var stdA = 0.0;
            var stdB = 0.0;

            var w = db.Count;
            int i;
            for (i = 0; i < db.Count; i++)
            {
                xcoord += i;
                xvalue += db[i];
            }
            
            var delta = 0.0;

            for (var t = 0; t < db.Count; t++)
            {
                delta = t - xcoord / w;
                sumxsqr += delta * delta;
                b += delta * db[t];
            }

            b /= sumxsqr;

            // Example: values 1, 2, 4 give an index sum of 3, centred indexes −1, 0, 1, a sum of
            // squares of 2, a slope of 1.5 and an intercept of (7 − 4.5)/3 ≈ 0.83.
            a = (xvalue - xcoord * b) / w;
            
            // Equals sqrt(1/w + meanIndex²/sumxsqr); with a single value, sumxsqr is zero.
            stdA = Math.Sqrt((1 + (xcoord * xcoord) / (w * sumxsqr)) / w); 
            stdB = Math.Sqrt(1 / sumxsqr);

            return new LinearTrendResults { B = b,
                                            A = a, 
                                            stdA = stdA,
                                            stdB = stdB,
                                            F = stdA / stdB};
        }
    }
}
