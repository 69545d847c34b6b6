/*
 * Turns a time series into display strings. Name, identifier and source come from its moniker.
 * Frequency, start, end and length need valid data, and extended properties come from its
 * metadata.
 */
using System;
using CylaTec.TimeSeries.SimpleTS.Series;

namespace PrileRix
{
    public static class TSInfoTool
    {
        /// <summary>
        /// Retrieves general information on a TS
        /// </summary>
        /// <param name="s">Time series</param>
        /// <param name="info">Type of information to retrieve</param>
        public static string GetInfo(TS s, TSInfoType info)
        {
            // Data-dependent cases break out when the data is not Valid and end with an empty
            // string, the same as an unhandled info type.
            switch (info)
            {
                case TSInfoType.Name:
                    return s.Moniker.Name;

                case TSInfoType.Identifier:
                    return s.Moniker.Id;

                case TSInfoType.Source:
                    return s.Moniker.Source;

                case TSInfoType.Frequency:
                    if (s.HasData == TSStatus.Valid)
                        return s.TSData.Frequency.ToString();
                    break;

                case TSInfoType.Start:
                    if (s.HasData == TSStatus.Valid)
                        return s.TSData.Domain.Start.ToString();
                    break;

                case TSInfoType.End:
                    // End reports the last period of the domain, not the start of the period after
                    // it.
                    if (s.HasData == TSStatus.Valid)
                        return s.TSData.Domain.LastPeriod.ToString();
                    break;

                case TSInfoType.Length:
                    if (s.HasData == TSStatus.Valid)
                        return s.TSData.Length.ToString();
                    break;
            }
            return String.Empty;
        }

        public static string GetExtendedInfo(TS s, string prop)
        {
            // Unlike GetInfo, this returns null rather than an empty string when the metadata is
            // not Valid.
            if (s.HasMetaData == TSStatus.Valid)
                return s.MetaData.Get(prop);

            return null;
        }
    }
}
