/*
 * Writes the X12 summary section of a rich-text report from a diagnostics object. Write adds a
 * header, then the final trend and seasonal filters, then a table of the variance contributions of
 * the components, and then a table of M statistics followed by the Q and Q-without-M2 summaries.
 * Each section is built as its own paragraph at font size 8. Scores above 1.0 are shown in red and
 * the rest in green.
 */
using CylaTec.SeasonalAdjustment.X12;
using CylaTec.Data;

namespace CylaTec.RTFDocuments.Implementation
{
	public class MStatisticsDocument : AbstractDocument
    {
		/// <summary>
		/// Source of every figure shown; each section builder reads it, so it must be set before
		/// Write runs.
		/// </summary>
		X12Diagnostics x12 = null;

		public MStatisticsDocument(X12Diagnostics x12)
		{
            this.x12 = x12;
		}

		protected override void Write(Document doc)
		{
            // The order of these calls is the order of the sections in the document.
            doc.Add(Header("Summary and Quality measures"));
            doc.Add(Filters());
            doc.Add(F2F());
            doc.Add(MStatistics());
		}


        /// <summary>
        /// Displays the F-Diagnostics
        /// </summary>
        private Paragraph Filters()
        {
            Paragraph title = new Paragraph();
            title.Add(new Title("Final fiters"));
            title.NewLine();

            title.FontSize(8);

            // The Henderson length is written as a number followed by the term text, e.g. 13 gives
            // "13-term Henderson moving average".
            title.Add("Trend filter: ").Add(x12.HendersonFilter).Add("-term Henderson moving average").NewLine();
            // A seasonal filter length of zero leaves out the seasonal line.
            if (x12.SeasonalFilter != 0)
            {
                title.Add("Seasonal filter: 3 x ").Add(x12.SeasonalFilter).Add(" moving average").NewLine();
            }

            return title;
        }

        private Paragraph F2A()
        {
            Paragraph title = new Paragraph();
            title.Add(new Title("F2.A Average percent change without regard to sign over the indicated span"));
            title.NewLine();

            title.FontSize(8);
            return title;
        }

        private Paragraph F2B()
        {
            Paragraph title = new Paragraph();
            title.Add(new Title("F2.B"));
            title.NewLine();

            title.FontSize(8);
            return title;
        }

        private Paragraph F2C()
        {
            Paragraph title = new Paragraph();
            title.Add(new Title("F2.C"));
            title.NewLine();

            title.FontSize(8);
            return title;
        }

        private Paragraph F2D()
        {
            Paragraph title = new Paragraph();
            title.Add(new Title("F2.D"));
            title.NewLine();

            title.FontSize(8);
            return title;
        }

        private Paragraph F2E()
        {
            Paragraph title = new Paragraph();
            title.Add(new Title("F2.E"));
            title.NewLine();

            title.FontSize(8);
            return title;
        }

        private Paragraph F2F()
        {
            Paragraph title = new Paragraph();
            title.Add(new Title("Relative contribution of the components to the stationary portion of the variance in the original series"));
            title.NewLine();

            title.FontSize(8);

            Table table = new Table();
            // Six columns: a label row followed by one row of variance shares, each with two
            // decimals, e.g. 12.3456 prints as 12.35.
            table.ColumnsCount = 6;

            Table.TableRow row = table.AddRow();
            row.Items[0] = new TextItem("I");
            row.Items[1] = new TextItem("C");
            row.Items[2] = new TextItem("S");
            row.Items[3] = new TextItem("P");
            row.Items[4] = new TextItem("TD&H");
            row.Items[5] = new TextItem("Total");

            row = table.AddRow();
            row.Items[0] = new TextItem(x12.VarI.ToString("F2"));
            row.Items[1] = new TextItem(x12.VarT.ToString("F2"));
            row.Items[2] = new TextItem(x12.VarS.ToString("F2"));
            row.Items[3] = new TextItem(x12.VarP.ToString("F2"));
            row.Items[4] = new TextItem(x12.VarTD.ToString("F2"));
            row.Items[5] = new TextItem(x12.VarTot.ToString("F2"));

            title.Add(table);
            return title;
        }

        private Paragraph F2G()
        {
            Paragraph title = new Paragraph();
            title.Add(new Title("F2.G"));
            title.NewLine();

            title.FontSize(8);
            return title;
        }

        private Paragraph F2H()
        {
            Paragraph title = new Paragraph();
            title.Add(new Title("F2.H"));
            title.NewLine();

            title.FontSize(8);
            return title;
        }

        private Paragraph F2I()
        {
            Paragraph title = new Paragraph();
            title.Add(new Title("F2.I"));
            title.NewLine();

            title.FontSize(8);
            return title;
        }

        private Paragraph MStatistics()
        {
            Paragraph title = new Paragraph();
            title.Add(new Title("Monitoring and Quality Assessment Statistics"));
            title.NewLine();

            title.FontSize(8);

            Table table = new Table();
            table.ColumnsCount = 2;

            Table.TableRow row = table.AddRow();
            row.Items[0] = new TextItem("Measure");
            row.Items[1] = new TextItem("Value");

            TextFragment txt = null;
            // Statistics are numbered from 1 up to and including MStatisticsCount, which matches
            // the labels M1, M2 and so on.
            for (int i = 1; i <= x12.MStatisticsCount; i++)
            {
                row = table.AddRow();
                row.Items[0] = new TextItem("M" + i.ToString());

                double val = x12.MStatistic(i);

                txt = new TextFragment();
                // The colour is set before the text is added so that it applies to the value;
                // exactly 1.0, and NaN, fail the test and show green.
                if (val > 1.0)
                {
                    txt.ForeColor(AbstractDocument.Colors.RED);
                }
                else
                {
                    txt.ForeColor(AbstractDocument.Colors.GREEN);
                }

                // Switching back to black after the value keeps the colour out of later text; the
                // value prints with three decimals, e.g. 0.8234 as 0.823.
                txt.Add(val.ToString("f3")).ForeColor(AbstractDocument.Colors.BLACK);
                row.Items[1] = txt;
            }
            title.Add(table).NewLine();

            title.Add("Summary").NewLine();

            // Both overall scores are read once and laid out in a second two-column table, bold
            // and coloured by the same 1.0 cut-off as the M statistics.
            double Q = x12.Q;
            double QwM2 = x12.Qm2;
            table = new Table();
            table.ColumnsCount = 2;
            row = table.AddRow();
            row.Items[0] = new TextItem("Q");

            txt = new TextFragment();
            txt.Bold(true);
            if (Q > 1.0)
            {
                txt.ForeColor(AbstractDocument.Colors.RED);
            }
            else
            {
                txt.ForeColor(AbstractDocument.Colors.GREEN);
            }

            // Bold and colour are reset after the value so the next row starts plain.
            txt.Add(Q.ToString("f3")).ForeColor(AbstractDocument.Colors.BLACK).Bold(false);
            row.Items[1] = txt;


            row = table.AddRow();
            row.Items[0] = new TextItem("Q without M2");

            txt = new TextFragment();
            txt.Bold(true);
            if (QwM2 > 1.0)
            {
                txt.ForeColor(AbstractDocument.Colors.RED);
            }
            else
            {
                txt.ForeColor(AbstractDocument.Colors.GREEN);
            }

            txt.Add(QwM2.ToString("f3")).ForeColor(AbstractDocument.Colors.BLACK).Bold(false);

            row.Items[1] = txt;

            title.Add(table);
            return title;
        }

    }
}
