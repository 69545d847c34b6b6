namespace CylaTec.SeasonalAdjustment.X11
{
    /// <summary>
    /// This class implements the Projection of the seasonal component
    /// which takes place when the current year cannot be fully computed
    /// </summary>
    public class SeasonalFactorPrevision
    {
        /// <summary>
        /// Forecasting method for the seasonal component, proposes an additive prevision
        /// </summary>
        /// <param name="xs"></param>
        /// <returns>X11Series which is the previsional seasonal component</returns>
        static public X11Series Forecast(X11Series xs)
        {
            // Monthly series move forward one month and quarterly ones three months, so the output
            // starts one period after the last.
            int j = 1;
            if (xs.Frequency == 4)
                j = 3;

            X11Series outp = new X11Series(xs.LastPeriod.AddMonths(j), xs.Frequency, xs.Frequency);

            BlockIterator iter = xs.FullSeries();
            BlockIterator iter2 = outp.FullSeries();
            if (!iter.Next() || !iter2.Next())
            {
                throw new X11Exception("Invalid series iterator");
            }
            IDataBlock block = iter.Current;
            IDataBlock outputBlock = iter2.Current;
            int i_outp = 0;
            // Uses the last two years: projected = (3*last - previous)/2, i.e. last + half the
            // yearly change, e.g. 1.10 and 1.04 give 1.13.
            int i_from = block.Count - xs.Frequency;
            int i_origin = i_from - xs.Frequency;
            while (i_outp < xs.Frequency)
            {
                outputBlock[i_outp] = (block[i_from] * 3 - block[i_origin]) / 2;
                i_outp++;
                i_from++;
                i_origin++;
            }

            return outp;
        }
    }
}
