/*
 * Renders the counts held in a RegArimaReport as a document of titled paragraphs: transformation,
 * ARIMA models, outliers and calendar effects. A summary paragraph comes first when a title is
 * given. Each section reads Total as a double, so every ratio uses floating-point division and is
 * formatted with T_FMT. Percentage figures are computed as count * 100 / Total. Outlier figures
 * are instead averages per series, count / Total. Because the division is in double, a Total of 0
 * produces NaN or infinity in the text rather than an exception.
 */
using CylaTec.SArima;
using CylaTec.SeasonalAdjustment;
using CylaTec.SeasonalAdjustment.SAProcessing;

namespace CylaTec.RTFDocuments.Implementation
{
    public class RegArimaReportDocument : AbstractDocument
    {
        private RegArimaReport m_report;
        private string m_title;

        public RegArimaReportDocument(string title, RegArimaReport report)
        {
            m_title = title;
            m_report = report;
            SetDoubleFmt(true);
        }

        protected override void Write(Document doc)
        {
            // The summary starts with the title, so it is added only when one was given.
            if(m_title != null)
                doc.Add(Summary());
            doc.Add(this.Transform());
            doc.Add(this.Arima());
            doc.Add(this.Outliers());
            doc.Add(this.Calendar());
        }

        public Paragraph Summary()
        {
            Paragraph p = new Paragraph();
            p.Add(new Title(m_title));
            p.Font(1).FontSize(9).NewLine();

            p.Add("number of series :").Add(m_report.Total).NewLine();

            return p;
        }

        /// <summary>
        /// Transformation stats.
        /// </summary>
        /// <returns></returns>
        public Paragraph Transform()
        {
            Paragraph p = new Paragraph();
            p.Add(new Title("Transformation"));
            
            // Total is held as a double so that (log * 100) / total is not integer division. For
            // example, 3 log transformations among 40 series gives 7.5 rather than 7.
            double total = m_report.Total;
            p.Font(1).FontSize(9).NewLine();

            int log = m_report.LogCount;
            p.Add("Log transformations: ").Add(log).Add(" [").Add(((log * 100)/total).ToString(T_FMT)).Add(" %]").NewLine();
            return p;
        }

        /// <summary>
        /// Arima stats.
        /// </summary>
        /// <returns></returns>
        public Paragraph Arima()
        {
            Paragraph p = new Paragraph();
            p.Add(new Title("Arima models"));
            
            p.Font(1).FontSize(9).NewLine();
            double total = m_report.Total;
            SArimaSpecification[] specs = m_report.Models;
            // One line is written per specification in Models, giving its count and its percentage
            // of all series.
            foreach (SArimaSpecification spec in specs)
            {
                int n = m_report.ModelCount(spec);
                // The cast to object selects the object overload of Add for the specification.
                p.Add((object)spec).Add(": ").Add(n).Add(" [").Add(((n * 100)/total).ToString(T_FMT)).Add(" %]").NewLine();
            }

            int mean = m_report.MeanCount;
            p.NewLine().Add("Mean correction: ").Add(mean).Add(" [").Add(((mean*100)/total).ToString(T_FMT)).Add(" %]").NewLine();
            return p;
        }
        
        /// <summary>
        /// Outliers stats.
        /// </summary>
        /// <returns></returns>
        public Paragraph Outliers()
        {
            Paragraph p = new Paragraph();
            p.Add(new Title("Outliers"));
            
            p.Font(1).FontSize(9).NewLine();
            double total = m_report.Total;
            // This is the outlier count over the four types, used for the overall line and the
            // overall average.
            int all = m_report.AOCount + m_report.LSCount + m_report.TCCount + m_report.SOCount;
            // With no outliers only the title remains. Otherwise each type gets a line only when
            // its own count is positive. For example, 6 additive outliers and 2 level shifts over
            // 4 series give "All outliers: 8 [ average: 2]", followed by the two type lines.
            if (all > 0)
            {
                p.Add("All outliers: ").Add(all).Add(" [ average: ").Add((all/total).ToString(T_FMT)).Add(']').NewLine(2);
                if (m_report.AOCount > 0)
                    p.Add("Additive outliers: ").Add(m_report.AOCount).Add(" [ average: ").Add((m_report.AOCount / total).ToString(T_FMT)).Add(']').NewLine();
                if(m_report.LSCount > 0)
                    p.Add("Level shifts: ").Add(m_report.LSCount).Add(" [ average: ").Add((m_report.LSCount / total).ToString(T_FMT)).Add(']').NewLine();
                if(m_report.TCCount > 0)
                    p.Add("Transitory changes: ").Add(m_report.TCCount).Add(" [ average: ").Add((m_report.TCCount / total).ToString(T_FMT)).Add(']').NewLine();
                if(m_report.SOCount > 0)
                    p.Add("Seasonal outliers: ").Add(m_report.SOCount).Add(" [ average: ").Add((m_report.SOCount / total).ToString(T_FMT)).Add(']').NewLine();
            }

            return p;
        }
        
        /// <summary>
        /// Calendar effects stats.
        /// </summary>
        /// <returns></returns>
        public Paragraph Calendar()
        {
            Paragraph p = new Paragraph();
            p.Add(new Title("Calendar effects"));
            double total = m_report.Total;
            p.Font(1).FontSize(9).NewLine();

            // td is reused in turn for the trading-day, leap-year and Easter counts, and each is
            // shown as a percentage of Total.
            int td = m_report.TdCount;
            p.Add("Trading days corrections: ").Add(td).Add(" [").Add(((td*100)/total).ToString(T_FMT)).Add(" %]").NewLine();

            td = m_report.LpCount;
            p.Add("Leap year corrections: ").Add(td).Add(" [").Add(((td*100)/total).ToString(T_FMT)).Add(" %]").NewLine(2);

            td = m_report.EasterCount;
            p.Add("Easter corrections: ").Add(td).Add(" [").Add(((td*100)/total).ToString(T_FMT)).Add(" %]").NewLine();

            return p;
        }
    }
}
