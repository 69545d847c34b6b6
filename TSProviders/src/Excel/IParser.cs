/*
 * Contract that turns a filled sheet table into named TSData series, given a date parser and a
 * flag for allowing null dates.
 */
using System;
using System.Collections.Generic;
using System.Data;
using CylaTec.TimeSeries.SimpleTS.Data;

namespace TSProviders.Excel {
    interface IParser {
        IDictionary<String, TSData> Parse(DataTable table, Func<String, DateTime?> dateTimeParser, bool allowDateTimeNull);
    }
}
