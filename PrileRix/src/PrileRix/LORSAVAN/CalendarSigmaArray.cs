/*
 * Pairs a frequency with one flag per period index and renders the flagged periods as a braced,
 * comma-separated list.
 */
using System.Text;

namespace PrileRix.LORSAVAN
{
    public class CalendarSigmaArray
    {
        public int Freq;
        public bool[] S;
        public CalendarSigmaArray(int freq,bool[] s)
        {
            Freq = freq;
            S = s;
        }
        public override string ToString()
        {
            StringBuilder builder = new StringBuilder();
            builder.Append('{');
            if (S != null)
            {
                for (int i = 0; i < S.Length; i++)
                {
                    if (S[i])
                        builder.Append(CylaTec.TimeSeries.SimpleTS.Data.TSPeriod.FormatShortPeriod(Freq, i));
                    // A comma follows every slot but the last, flagged or not, so
                    // {true,false,true} gives an empty entry between two commas.
                    if (i < S.Length - 1)
                        builder.Append(',');
                }
            }
            builder.Append('}');
            return builder.ToString();
        }
    }
}
