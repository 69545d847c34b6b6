/*
 * Declares an internal class holding nothing but an empty parameterless constructor, with no
 * fields or other methods.
 */
using CylaTec.TimeSeries.SimpleTS.Series;
using CylaTec.TimeSeries.SimpleTS.Data;
using System.Windows.Forms;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;

namespace CylaTec.Fmt
{
    class TSCollectionRtfFormatter
    {
        public TSCollectionRtfFormatter()
        {

        }
    }
}
