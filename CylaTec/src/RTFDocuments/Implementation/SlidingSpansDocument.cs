/*
 * Reports how stable a seasonal adjustment is across sliding spans, for one series and one
 * diagnostic. Write takes the diagnostic series and states the share of values that LCount counts
 * from the threshold upward. When there are any, it breaks them down in one table by period of the
 * year and in another by year. Rows whose count or average stands out are made bold.
 */
using System;

using CylaTec.Data;
using CylaTec.Stats;
using CylaTec.SeasonalAdjustment;
using CylaTec.TimeSeries;
using CylaTec.TimeSeries.SimpleTS.Data;
using CylaTec.TimeSeries.SimpleTS.Analysis;

namespace CylaTec.RTFDocuments.Implementation
{
    public class SlidingSpansDocument : AbstractDocument
    {
        SlidingSpans<ISeasonalAdjustment> m_slidingspans = null;
        string m_s = null;
        DiagnosticsInfo m_info;
        /// <summary>
        /// Lower bound used when counting unstable values; it defaults to 0.03 and can be changed
        /// through Threshold before Write runs.
        /// </summary>
        private double m_threshold = .03;

        public SlidingSpansDocument(SlidingSpans<ISeasonalAdjustment> ss, string s, DiagnosticsInfo info)
        {
            m_slidingspans = ss;
            m_s = s;
            m_info = info;
            // The number format follows the decomposition mode of the reference run.
            this.SetDoubleFmt(ss.ReferenceInfo.Mode == DecompositionMode.Multiplicative);
            
        }

        public double Threshold
        {
            get { return m_threshold; }
            set { m_threshold = value; }
        }


        protected override void Write(Document doc)
        {
            TSData ts = m_slidingspans.Statistics(m_s, m_info);


            if (ts == null)
                return;
            // Nothing is written when there is no series or every value is missing.
            if (ts.Values.MissingValuesCount == ts.Values.Length)
                return;

            BasicStatistics l_stats = new BasicStatistics(ts.Values.InternalStorage());
            // A constant series, or one whose maximum is zero, also produces no output.
            if (l_stats.Max == l_stats.Min || l_stats.Max == 0.0d)
                return;

            Paragraph title = new Paragraph();
            title.FontSize(10).Add("Abnormal values : ");
            int n = l_stats.LCount(m_threshold, Double.MaxValue);
            double avg = l_stats.Average;
            // Share of unstable values as a percent of the non-missing ones, e.g. 6 out of 120
            // gives 5.0%.
            double nratio = n * 100.0d / l_stats.ObsCount;
            title.Add(nratio.ToString("f1")).Add('%').NewLine();
            doc.Add(title);

            // Only the summary line appears when no value is unstable.
            if (n == 0)
                return;

            Paragraph diag = new Paragraph();
            diag.FontSize(9);
            // Difference diagnostics are reported in their own units; the other diagnostics are
            // titled and shown as percentages.
            if (m_info == DiagnosticsInfo.AbsoluteDifference || m_info == DiagnosticsInfo.PeriodToPeriodDifference)
            {
                diag.ForeColor(AbstractDocument.Colors.BLUE).Add(new AbstractDocument.Title("Breakdowns of unstable factors and Average Maximum Differences across spans")).ForeColor(AbstractDocument.Colors.BLACK).NewLine();
            }
            else
            {
                diag.ForeColor(AbstractDocument.Colors.BLUE).Add(new AbstractDocument.Title("Breakdowns of unstable factors and Average Maximum Percent Differences across spans")).ForeColor(AbstractDocument.Colors.BLACK).NewLine();
            }

            PeriodIterator iter = new PeriodIterator(ts);

            int freq = ts.Frequency;

            Table tab = new Table();
            tab.ColumnsCount = 3;
            Table.TableRow row = tab.AddRow();
            row.Header.Add(new Italic(true));
            row.Header.Add(new ForeColor(AbstractDocument.Colors.GRAY));
            row.Items[0] = new TextItem("Period");
            row.Items[1] = new TextItem("Breakdowns");
            row.Items[2] = new TextItem("Average");
            // A period is flagged when it holds more than twice its even share of the unstable
            // values, or when its average is above twice the overall average. For example, 6
            // values over 12 periods give a threshold of 1.0, so a period with 2 or more is bold.
            double thres = 2 * n;
            thres /= (double)freq;
            while (iter.MoveNext())
            {
                DescriptiveStatistics stats = new DescriptiveStatistics(iter.Current.Data);
                int n2 = stats.LCount(m_threshold, Double.MaxValue);
                double avg2 = stats.Average;
                bool test = n2 > thres || avg2 > 2 * avg;
                row = tab.AddRow();
                if (test)
                {
                    row.Header.Add(new Bold(true));
                }
                row.Items[0] = new TextItem(iter.Current.Start.PeriodString);
                row.Items[1] = new TextItem(n2);
                if (m_info == DiagnosticsInfo.AbsoluteDifference || m_info == DiagnosticsInfo.PeriodToPeriodDifference)
                {
                    row.Items[2] = new TextItem(avg2.ToString("F1"));
                }
                else
                {
                    // Scaled by 100 to print as a percent, e.g. 0.042 shows 4.2.
                    row.Items[2] = new TextItem((100 * avg2).ToString("F1"));
                }
            }
            diag.Add(tab).NewLine();

            int fyear = ts.Domain.Start.Year;

            int lyear = ts.Domain.LastPeriod.Year;

            Table tab2 = new Table();
            tab2.ColumnsCount = 3;
            row = tab2.AddRow();
            row.Header.Add(new Italic(true));
            row.Header.Add(new ForeColor(AbstractDocument.Colors.GRAY));
            row.Items[0] = new TextItem("Year");
            row.Items[1] = new TextItem("Breakdowns");
            row.Items[2] = new TextItem("Average");
            thres = 2 * n;
            // Same rule by year: the even share is n divided by the number of calendar years
            // spanned, with the first and last years included.
            thres /= (double)(lyear - fyear + 1);

            YearIterator iterYear = new YearIterator(ts);

            while (iterYear.MoveNext())
            {
                DescriptiveStatistics stats = new DescriptiveStatistics(iterYear.Current.Data);
                int n2 = stats.LCount(m_threshold, Double.MaxValue);
                double avg2 = stats.Average;
                bool test = n2 > thres || avg2 > 2 * avg;
                row = tab2.AddRow();
                if (test)
                {
                    row.Header.Add(new Bold(true));
                }
                row.Items[0] = new TextItem(iterYear.Current.Start.Year.ToString());
                row.Items[1] = new TextItem(n2);
                if (m_info == DiagnosticsInfo.AbsoluteDifference || m_info == DiagnosticsInfo.PeriodToPeriodDifference)
                {
                    row.Items[2] = new TextItem(avg2.ToString("F1"));
                }
                else
                {
                    row.Items[2] = new TextItem((100 * avg2).ToString("F1"));
                }
            }
            diag.Add(tab2);
            doc.Add(diag);
        }

    }
}
