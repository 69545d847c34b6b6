/*
 * Formats time series for tables: the series name as header, numbers with a standard .NET format
 * pattern, black text and solid lines.
 */
namespace PrileRix
{
    public class TableDataFormatter : ITSDataFormatter
    {
        private string m_fmt = "g6";

        public TableDataFormatter(string fmt)
        {
            // The argument always overwrites the initial "g6" pattern.
            m_fmt = fmt;
        }

        public string Header(CylaTec.TimeSeries.SimpleTS.Series.TS series)
        {
            return series.Moniker.Name;
        }

        public string Format(CylaTec.TimeSeries.SimpleTS.Data.TSPeriod period)
        {
            return period.ToString();
        }

        public string Format(double data)
        {
            // NaN is written as a single dot, and other numbers use the pattern; for example,
            // 1234567.0 with "g6" gives "1.23457e+06".
            if (double.IsNaN(data)) return ".";
            return data.ToString(m_fmt);
        }

        public string Undefined
        {
            get { return string.Empty; }
        }

        public string Empty
        {
            get { return string.Empty; }
        }

        public System.Drawing.Color ForeColor(CylaTec.TimeSeries.SimpleTS.Series.TS series)
        {
            return System.Drawing.Color.Black;
        }

        public System.Drawing.Drawing2D.DashStyle GetDashStyle(CylaTec.TimeSeries.SimpleTS.Series.TS series)
        {
            return System.Drawing.Drawing2D.DashStyle.Solid;
        }
    }  
}
