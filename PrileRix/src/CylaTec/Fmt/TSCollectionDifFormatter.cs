/*
 * Declares an empty formatter class with only a parameterless constructor.
 */
using System.Windows.Forms;
using CylaTec.TimeSeries.SimpleTS.Series;
using CylaTec.TimeSeries;

namespace CylaTec.Fmt
{
    class TSCollectionDifFormatter
    {
        public TSCollectionDifFormatter()
        {
        }
    }
}
