/*
 * Renders a sliding-spans comparison into a document, writing nothing unless there are at least
 * two spans. It then adds three paragraphs in order: each span's start and last period, a table of
 * seasonality tests per span, and a table of per-period means of the seasonal factors. Write
 * builds one combined seasonality test per span from the span's seasonal-irregular series, and one
 * period iterator per span from its seasonal series. Both tables have a label column plus one
 * column per span. The helper methods turn test results into colored text fragments, choosing
 * color and weight from p-value bands or the summary verdict.
 */
using System;

using CylaTec.TimeSeries.SimpleTS.Analysis;
using CylaTec.TimeSeries.SimpleTS.Data;

using CylaTec.SeasonalAdjustment;
using CylaTec.SeasonalAdjustment.Diagnostics;

using CylaTec.Stats;

namespace CylaTec.RTFDocuments.Implementation
{
    public class SlidingSpansSummary : AbstractDocument
    {
        private SlidingSpans<ISeasonalAdjustment> m_slidingspans;

        public SlidingSpansSummary(SlidingSpans<ISeasonalAdjustment> ss)
        {
            m_slidingspans = ss;
            // Chooses the number format from whether the reference decomposition is
            // multiplicative, before anything is written.
            SetDoubleFmt(ss.ReferenceInfo.Mode == DecompositionMode.Multiplicative);
        }

        protected override void Write(Document doc)
        {
            int spans = m_slidingspans.SpanCount;

            // A single span has nothing to compare against, so the whole summary is omitted.
            if (spans <= 1)
                return;

            int frequency = m_slidingspans.ReferenceInfo.Domain.Frequency;
            
            doc.Add(new Title("Sliding spans summary"));
            doc.NewLine();

            // times of spans
            Paragraph p1 = new Paragraph();
            p1.Add( new SubTitle("Time spans") ).NewLine();
            p1.FontSize(8);

            for (int sp=0; sp<m_slidingspans.SpanCount; sp++)
            {
                TSDomain dom = new TSDomain(m_slidingspans.Info(sp).Domain);
                p1.Add("Span ").Add(sp+1).Add(": from ")
                    .Add(dom.Start).Add(" to ").Add(dom.LastPeriod)
                    .NewLine();
            }
            doc.Add(p1);
            // seasonality tests
            Paragraph p2 = new Paragraph();
            p2.Add(new SubTitle("Tests for seasonality"));
            p2.FontSize(8);

            CombinedSeasonalityTest[] seatests = new CombinedSeasonalityTest[spans];
            // A null entry marks a span without a seasonal component; the means table later leaves
            // that span's cells empty.
            PeriodIterator[] ssf = new PeriodIterator[spans];

            for (int sp=0; sp<spans; sp++)
            {
                ssf[sp] = null;
                TSData s = m_slidingspans.Info(sp).Series(SAComponentType.S);
                if (s != null)
                {
                    ssf[sp] = new PeriodIterator( s );
                }

                TSData si = m_slidingspans.Info(sp).Series(SAComponentType.SI);
                
                // if seasonal+irregular is missing, combine s+i
                if (si == null)
                {
                    TSData i = m_slidingspans.Info(sp).Series(SAComponentType.I);
                    si = s;
                    if (s == null)
                        si = i;
                    else if (i == null)
                        si = s;
                    else if (m_slidingspans.ReferenceInfo.Mode != DecompositionMode.Additive )
                        si = s * i;
                    else
                        si = s + i;

                }
                // The second argument is true whenever this span's own mode is anything other than
                // additive.
                seatests[sp] = new CombinedSeasonalityTest(si, m_slidingspans.Info(sp).Mode != DecompositionMode.Additive);
            }   // for (int sp=0; sp<spans; sp++)

            Table tbl = new Table();
            // One label column plus one column per span; the label column gets width 2000 in the
            // table's own units.
            tbl.ColumnsCount = spans+1;
            tbl.Column(0).Width=2000;

            // The header row is italic in color index 5, with cells 1 to spans titled "Span 1",
            // "Span 2" and so on, and the label cell left blank.
            Table.TableRow row = tbl.AddRow();
            row.Header.Add(new Italic(true));
            row.Header.Add(new ForeColor(5));
            for (int c=1; c<=spans; c++)
                row.Items[c]=new TextItem("Span " + c.ToString() );

            row = tbl.AddRow();
            row.Items[0]=MakeHeader("Stable seas.");
            // Each row compares one statistic across spans. The cell colors come from the p-value
            // bands in SeasonalityString or MovingSeasonalityString, and the last row from the
            // test summary.
            for (int c=0; c<spans; c++)
                row.Items[c+1]=SeasonalityString(seatests[c].StableSeasonality);

            row = tbl.AddRow();
            row.Items[0]=MakeHeader("Kruskal-Wallis");
            for (int c=0; c<spans; c++)
                row.Items[c+1]=SeasonalityString(seatests[c].NonParametricTestForStableSeasonality);

            row = tbl.AddRow();
            row.Items[0]=MakeHeader("Moving seas.");
            for (int c=0; c<spans; c++)
                row.Items[c+1]=MovingSeasonalityString(seatests[c].EvolutiveSeasonality);

            row = tbl.AddRow();
            row.Items[0]=MakeHeader("Identifiable seas.");
            for (int c=0; c<spans; c++)
                row.Items[c+1]=IDentifiableString(seatests[c]);

            p2.Add(tbl);

            doc.Add(p2);

            // Average s-component
            Paragraph p3 = new Paragraph();
            p3.Add(new SubTitle("Means of seasonal factors"));
            p3.FontSize(8);

            Table avgs = new Table();
            avgs.ColumnsCount=spans+1;
            avgs.Column(0).Width=2000;

            row = avgs.AddRow();
            row.Header.Add(new Italic(true));
            row.Header.Add(new ForeColor(5));

            for (int c=1; c<=spans; c++)
                row.Items[c]=new TextItem("Span " + c.ToString() );

            // The period label is advanced one step per row, so a frequency of 12 gives 12 rows.
            TSPeriod period = new TSPeriod(frequency);
            for (int per=0; per<frequency; per++)
            {
                row = avgs.AddRow();
                row.Items[0] = MakeHeader(period.PeriodString);
                for (int spn=0; spn<spans; spn++)
                {
                    if (ssf[spn] != null)
                    {
                        // Each iterator advances exactly once per row, and the cell shows the mean
                        // of the data block it yields; seasonal factors 1.02, 0.98 and 1.00
                        // average to 1.00.
                        ssf[spn].MoveNext();
                        double av = ssf[spn].Current.Data.Sum()/ssf[spn].Current.Data.Length;
                        row.Items[spn+1] = new TextItem(av.ToString(VAL_FMT));
                    }
                }
                period.Move(1);
            }

            p3.Add(avgs);
            doc.Add(p3);
        }

        /// <summary>
        /// Bands for stable-seasonality tests: p above 0.05 is shown bold in color 1, p in (0.01,
        /// 0.05] in color 2, and p at or below 0.01 in color 3. The value is printed with one
        /// decimal, and the color is reset to 0 afterwards so that later text is unaffected.
        /// </summary>
        private TextFragment SeasonalityString(Test test)
        {
            TextFragment res = new TextFragment();
            string val = test.Value.ToString("f1");
            if (test.PValue>0.05)
            {
                res.ForeColor(1).Bold(true).Add(val).Bold(false);
            }
            else if (test.PValue>0.01)
            {
                res.ForeColor(2).Add(val);
            }
            else
            {
                res.ForeColor(3).Add(val);
            }
            res.ForeColor(0);
            return res;
        }
 
        /// <summary>
        /// The bands run the other way here: p below 0.05 is bold color 1, p in [0.05, 0.2) is
        /// color 2, and p of 0.2 or more is color 3. For example, p = 0.1 lands in color 2.
        /// </summary>
        private TextFragment MovingSeasonalityString(Test test)
        {
            TextFragment res = new TextFragment();
            string val = test.Value.ToString("f1");
            if (test.PValue<0.05)
            {
                res.ForeColor(1).Bold(true).Add(val).Bold(false);
            }
            else if (test.PValue<0.2)
            {
                res.ForeColor(2).Add(val);
            }
            else
            {
                res.ForeColor(3).Add(val);
            }
            res.ForeColor(0);
            return res;
        }

        /// <summary>
        /// Maps the combined verdict to NO (bold, color 1), ??? (color 2) or YES (color 3). Any
        /// other summary value yields a fragment with only the color reset.
        /// </summary>
        private TextFragment IDentifiableString(CombinedSeasonalityTest test)
        {
            TextFragment res = new TextFragment();
            switch (test.Summary)
            {
                case IdentifiableSeasonality.None:
                    res.ForeColor(1).Bold(true).Add("NO").Bold(false);
                    break;
                case IdentifiableSeasonality.ProbablyNone:
                    res.ForeColor(2).Add("???");
                    break;
                case IdentifiableSeasonality.Present:
                    res.ForeColor(3).Add("YES");
                    break;
            }
            res.ForeColor(0);
            return res;
        }
    }
}
