/*
 * Formats time series for display with per-series headers, colours and dash styles and optional
 * period and number patterns, falling back to DefaultTSDataFormatter.Instance whenever a value is
 * missing. Per-series values are looked up by the series' position, which comes from the indexOf
 * delegate; the Of factories build that delegate from a collection or a collection view, so
 * lookups follow the collection's current order.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Linq;
using CylaTec.TimeSeries.SimpleTS.Data;
using CylaTec.TimeSeries.SimpleTS.Series;
using System.Drawing.Drawing2D;



namespace PrileRix
{
    public class SimpleTSDataFormatter : ITSDataFormatter
    {
        public static SimpleTSDataFormatter Of(TSCollection col)
        {
            // IndexOf yields -1 for a series that is not in the collection, which
            // ElementAtOrDefault turns into a missing entry and so into the fallback.
            return new SimpleTSDataFormatter(o => col.Elements().IndexOf(o));
        }

        public static SimpleTSDataFormatter Of(ITSCollectionView colView)
        {
            // The view's collection is read again on each lookup rather than captured once.
            return new SimpleTSDataFormatter(o => colView.TSCollection.Elements().IndexOf(o));
        }

        protected string[] headers = new string[0];
        protected string undefined = string.Empty;
        protected string empty = string.Empty;
        protected Color[] foreColors = new Color[0];
        protected DashStyle[] dashStyles = new DashStyle[0];
        protected string periodFormat = string.Empty;
        protected string dataFormat = string.Empty;
        protected readonly Func<TS, int> indexOf;

        public SimpleTSDataFormatter(Func<TS, int> indexOf)
        {
            this.indexOf = indexOf;
        }

        public string[] Headers
        {
            // Returns a copy, so changing the returned array leaves the formatter's headers
            // unchanged.
            get { return headers.ToArray(); }
            set { headers = value ?? new string[0]; }
        }

        public Color[] ForeColors
        {
            get { return foreColors.ToArray(); }
            set { foreColors = value ?? new Color[0]; }
        }

        public DashStyle[] DashStyles
        {
            get { return dashStyles; }
            set { dashStyles = value ?? new DashStyle[0]; }
        }

        public string PeriodFormat
        {
            get { return periodFormat; }
            set { periodFormat = value ?? string.Empty; }
        }

        public string DataFormat
        {
            get { return dataFormat; }
            set { dataFormat = value ?? string.Empty; }
        }

        public string Header(TS series)
        {
            // Example: with headers {"A", ""} the first series gets "A", while the second has an
            // empty entry and the third has no entry, so both fall back to the default header.
            var header = headers.ElementAtOrDefault(indexOf(series));
            return string.IsNullOrEmpty(header) 
                ? DefaultTSDataFormatter.Instance.Header(series) 
                : header;
        }

        public string Format(TSPeriod period)
        {
            return string.IsNullOrEmpty(periodFormat) 
                ? DefaultTSDataFormatter.Instance.Format(period) 
                : period.Middle.ToString(periodFormat);
        }

        public string Format(double data)
        {
            return string.IsNullOrEmpty(dataFormat) 
                ? DefaultTSDataFormatter.Instance.Format(data) 
                : data.ToString(dataFormat);
        }

        public string Undefined
        {
            get { return undefined; }
            // A null value stores the default text "Undefined"; until this is set, the field holds
            // an empty string.
            set { undefined = value ?? DefaultTSDataFormatter.Instance.Undefined; }
        }

        public string Empty
        {
            get { return empty; }
            set { empty = value ?? DefaultTSDataFormatter.Instance.Empty; }
        }

        public Color ForeColor(TS series)
        {
            var e = foreColors.ElementAtOrDefault(indexOf(series));
            // default(Color) stands for no colour given, so an unset slot and an explicit default
            // colour both defer to the default formatter.
            return e != default(Color) 
                ? e 
                : DefaultTSDataFormatter.Instance.ForeColor(series);
        }

        public DashStyle GetDashStyle(TS series)
        {
            var e = dashStyles.ElementAtOrDefault(indexOf(series));
            // Solid counts as unset, so a Solid entry and a missing entry both take the default
            // formatter's style.
            return e == DashStyle.Solid 
                ? DefaultTSDataFormatter.Instance.GetDashStyle(series) 
                : e;
        }
    }
}
