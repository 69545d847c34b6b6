/*
 * Turns a table whose column headers hold dates, and whose first column names each series, into
 * one series per row. For each row, header dates are parsed left to right, and numeric cells under
 * parsed dates become observations. An unparseable header ends that row unless nulls are allowed.
 * The headers are parsed again for every row, and rows with fewer than two observations are left
 * out.
 */
namespace TSProviders.Excel
{
  using System;
  using System.Collections.Generic;
  using System.Data;
  using CylaTec.TimeSeries;
  using CylaTec.TimeSeries.SimpleTS.Data;

  internal sealed class VParser : IParser
  {
    public static readonly VParser Instance = new VParser();

    private VParser()
    { }

    public IDictionary<String, TSData> Parse(DataTable table, Func<String, DateTime?> dateTimeParser, bool allowDateTimeNull)
    {
      Dictionary<String, TSData> tss = new Dictionary<string, TSData>();
      for (int r = 0; r < table.Rows.Count; r++)
      {
        string id = table.Rows[r][0].ToString();
        TSDataCollector tsc = new TSDataCollector();
        for (int c = 1; c < table.Columns.Count; c++)
        {
          string dtt = table.Columns[c].ToString();
          DateTime? dtT = dateTimeParser(dtt);
          if (!dtT.HasValue && !allowDateTimeNull)
          {
            // Only the current row stops here; the next row starts again from the first date
            // column.
            break;
          }

          double? val = ExcelDataSource.ToDouble(table.Rows[r][c].ToString());
          if (val.HasValue && dtT.HasValue)
          {
            tsc.AddObservation(dtT.Value, val.Value);
          }
        }

        if (tsc.Count > 1)
        {
          // Dictionary.Add throws on a repeated key, so two rows with the same name that both have
          // two or more observations make Parse throw.
          tss.Add(id, tsc.Make(0, TSAggregationType.None).CleanExtremities());
        }
      }

      return tss;
    }

  }
}
