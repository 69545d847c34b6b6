/*
 * Supplies the baseline formatting of time series and two ways to route formatting to another
 * formatter. DefaultTSDataFormatter is one shared instance whose virtual members give plain text,
 * no colour and solid lines. ProxyTSDataFormatter forwards every member to a Proxy, and
 * ProviderTSDataFormatter fetches that Proxy from a delegate.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using CylaTec.TimeSeries.SimpleTS.Series;
using System.Drawing.Drawing2D;


namespace PrileRix
{
    public class DefaultTSDataFormatter : ITSDataFormatter
    {
        public static readonly DefaultTSDataFormatter Instance = new DefaultTSDataFormatter();

        /// <summary>
        /// The constructor is protected, so outside code uses Instance or a subclass.
        /// </summary>
        protected DefaultTSDataFormatter()
        {
        }

        public virtual string Header(TS series)
        {
            // A series without a name gets the text of Empty, which a subclass may override.
            return series.Moniker.Name ?? Empty;
        }

        public virtual string Format(CylaTec.TimeSeries.SimpleTS.Data.TSPeriod period)
        {
            return period.ToString();
        }

        public virtual string Format(double data)
        {
            return data.ToString();
        }

        public virtual string Undefined
        {
            get { return "Undefined"; }
        }

        public virtual string Empty
        {
            get { return "Empty"; }
        }

        public virtual Color ForeColor(TS series)
        {
            // The empty default colour signals that no colour is chosen, and SimpleTSDataFormatter
            // treats it as unset.
            return default(Color);
        }

        public virtual DashStyle GetDashStyle(TS series)
        {
            return DashStyle.Solid;
        }
    }

    public abstract class ProxyTSDataFormatter : ITSDataFormatter
    {
        protected ProxyTSDataFormatter()
        {
        }

        protected abstract ITSDataFormatter Proxy { get; }

        public string Header(TS series)
        {
            return Proxy.Header(series);
        }

        public string Format(CylaTec.TimeSeries.SimpleTS.Data.TSPeriod period)
        {
            return Proxy.Format(period);
        }

        public string Format(double data)
        {
            return Proxy.Format(data);
        }

        public string Undefined
        {
            get { return Proxy.Undefined; }
        }

        public string Empty
        {
            get { return Proxy.Empty; }
        }

        public Color ForeColor(TS series)
        {
            return Proxy.ForeColor(series);
        }

        public DashStyle GetDashStyle(TS series)
        {
            return Proxy.GetDashStyle(series);
        }
    }

    public class ProviderTSDataFormatter : ProxyTSDataFormatter
    {
        protected readonly Func<ITSDataFormatter> provider;

        public ProviderTSDataFormatter(Func<ITSDataFormatter> provider)
        {
            this.provider = provider;
        }

        protected override ITSDataFormatter Proxy
        {
            // The delegate runs on every member call, so the formatter in use can change between
            // calls without rebuilding this object.
            get { return provider(); }
        }
    }
}
