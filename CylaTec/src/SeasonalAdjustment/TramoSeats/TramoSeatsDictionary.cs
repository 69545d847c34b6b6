/*
 * Holds a fixed table, CODES, of series descriptors for TRAMO-SEATS output, built once when the
 * type is initialized. Most entries come from SASeriesInfo.GetInfo by component type, two of them
 * with the Forecast flag. Three entries are built here from a code, a label and a comment.
 * Instance returns one shared object that holds no state of its own.
 */
using System.Collections.Generic;
using CylaTec.Design;
using CylaTec.TimeSeries.SimpleTS.Data;
using CylaTec.SeasonalAdjustment;

namespace CylaTec.SeasonalAdjustment.TramoSeats
{
    [Singleton]
    public class TramoSeatsDictionary
    {
        /// <summary>
        /// Static field initializers run before the body of the static constructor, so this object
        /// exists before CODES is filled.
        /// </summary>
        private static TramoSeatsDictionary g_instance = new TramoSeatsDictionary();

        public static TramoSeatsDictionary Instance
        {
            get { return g_instance; }
        }

        /// <summary>
        /// Assigned only in the static constructor, with 14 entries in the order they are added.
        /// </summary>
        public static readonly SASeriesInfo[] CODES;

        static TramoSeatsDictionary()
        {
            List<SASeriesInfo> codes = new List<SASeriesInfo>();
            SASeriesInfo ainfo = SASeriesInfo.GetInfo(SAComponentType.Y);
            codes.Add(ainfo);
            ainfo = SASeriesInfo.GetInfo(SAComponentType.Yc);
            codes.Add(ainfo);
            // The Forecast variant is a separate entry from the plain Y entry added first.
            ainfo = SASeriesInfo.GetInfo(SAComponentType.Y, ComponentInformation.Forecast);
            codes.Add(ainfo);
            ainfo = SASeriesInfo.GetInfo(SAComponentType.YL, ComponentInformation.Forecast);
            codes.Add(ainfo);
            // Entries with no component type are built directly from a code and a display label,
            // and their comment is set afterwards.
            ainfo = new SASeriesInfo("YCREG", "Reg. corr. series");
            ainfo.Comment = "Interpolated series with the effect of regression variables removed " +
                "(the regression variables are those included in the namelists REG)";
            codes.Add(ainfo);
            ainfo = new SASeriesInfo("YCOUT", "Outlier corr. series");
            ainfo.Comment = "Interpolated series corrected for outliers";
            codes.Add(ainfo);
            ainfo = SASeriesInfo.GetInfo(SAComponentType.YCal);
            codes.Add(ainfo);
            ainfo = SASeriesInfo.GetInfo(SAComponentType.YL);
            codes.Add(ainfo);
            ainfo = new SASeriesInfo("RES", "Residuals");
            ainfo.Comment = "White-noise residuals";
            codes.Add(ainfo);
            ainfo = SASeriesInfo.GetInfo(SAComponentType.REGTOT);
            codes.Add(ainfo);
            ainfo = SASeriesInfo.GetInfo(SAComponentType.OTOT);
            codes.Add(ainfo);
            ainfo = SASeriesInfo.GetInfo(SAComponentType.EE);
            codes.Add(ainfo);
            ainfo = SASeriesInfo.GetInfo(SAComponentType.CAL);
            codes.Add(ainfo);
            ainfo = SASeriesInfo.GetInfo(SAComponentType.DET);
            codes.Add(ainfo);
            // The list is copied into an array, so later reads of CODES see exactly these entries
            // in this order.
            CODES = codes.ToArray();
        }
    }
}
