/*
 * Turns a table whose first column holds dates, and whose other column headers name series, into
 * one series per column. Rows are read top-down. Each cell that converts to a number on a parsed
 * date becomes an observation in that column's collector. Reading stops at the first row whose
 * date fails to parse unless nulls are allowed; in that case the row just adds nothing. Columns
 * that end with fewer than two observations are dropped.
 */
namespace TSProviders.Excel
{
  using System;
  using System.Collections.Generic;
  using System.Data;
  using CylaTec.TimeSeries;
  using CylaTec.TimeSeries.SimpleTS.Data;

  internal sealed class HParser : IParser
  {
    public static readonly HParser Instance = new HParser();

    private HParser()
    { }

    public IDictionary<String, TSData> Parse(DataTable table, Func<String, DateTime?> dateTimeParser, bool allowDateTimeNull)
    {
      Dictionary<String, TSDataCollector> tscs = new Dictionary<string, TSDataCollector>();
      for (int r = 0; r < table.Rows.Count; r++)
      {
        string dts = table.Rows[r][0].ToString();
        DateTime? dtT = dateTimeParser(dts);
        if (!dtT.HasValue && !allowDateTimeNull)
        {
          // An unparseable date is taken as the end of the data, so any rows below it are ignored.
          break;
        }

        for (int c = 1; c < table.Columns.Count; c++)
        {
          string id = table.Columns[c].ToString();
          TSDataCollector tsc;
          bool tscExists;
          // The collector for a column is looked up by header text and reused across rows; it is
          // stored in the dictionary only the first time it is created.
          if (!(tscExists = tscs.TryGetValue(id, out tsc)))
          {
            tsc = new TSDataCollector();
          }

          double? val = ExcelDataSource.ToDouble(table.Rows[r][c].ToString());
          if (val.HasValue && dtT.HasValue)
          {
            tsc.AddObservation(dtT.Value, val.Value);
          }

          if (!tscExists)
          {
            tscs.Add(id, tsc);
          }
        }
      }

      Dictionary<String, TSData> tss = new Dictionary<string, TSData>();
      foreach (var kvp in tscs)
      {
        // Example: a column with a number in only one dated row has Count 1 and does not appear in
        // the result.
        if (kvp.Value.Count > 1)
        {
          tss.Add(kvp.Key, kvp.Value.Make(0, TSAggregationType.None).CleanExtremities());
        }
      }

      return tss;
    }

  }
}
