using System;

using CylaTec.SeasonalAdjustment;
using CylaTec.SeasonalAdjustment.Diagnostics;
using CylaTec.SeasonalAdjustment.SAProcessing;
using CylaTec.TimeSeries.SimpleTS.Data;
using CylaTec.TimeSeries;


namespace CylaTec.RTFDocuments.Implementation
{
    /// <summary>
    /// Document with the seasonality tests of a seasonal adjustment
    /// </summary>
    public class SeasonalityTestsDocument : AbstractDocument 
    {
        #region Private data memebers
        /// <summary>
        /// Kept so ResidualSeasonalityTest can fetch the CSA series later; the other paragraphs use
        /// only the tests computed in the constructor.
        /// </summary>
        ISeasonalAdjustment m_output;
        TSData m_si;
        /// <summary>
        /// Supplies the Kruskal-Wallis, stable, evolutive and summary results to the paragraph
        /// builders; null only when the constructor returned early.
        /// </summary>
        CombinedSeasonalityTest m_stests;
        FriedmanTest m_ftest;
        /// <summary>
        /// Holds the p-value thresholds for the whole-series and last-three-years residual checks.
        /// </summary>
        ResidualSeasonalityDiagnosticsConfiguration m_config;        
        /// <summary>
        /// Upper cut used by the four-argument WritePValue: p-values above 0.1 get colour index 1.
        /// </summary>
        double m_badthreshold = 0.1;
        /// <summary>
        /// Lower cut: p-values at or below 0.01 get colour index 3, and anything in between gets
        /// index 2.
        /// </summary>
        double m_goodthresohold = 0.01;
        #endregion

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="output">The seasonal adjustment to be documented.</param>
        public SeasonalityTestsDocument(ISeasonalAdjustment output) 
        {
            m_output = output;
            m_si = output.Series(SAComponentType.SI);
            if (m_si == null)
            {
                TSData s = output.Series(SAComponentType.S);
                TSData i = output.Series(SAComponentType.I);
                if (s == null && i == null)
                {
                    // Leaves m_stests, m_ftest and m_config null, which is the state Write checks
                    // for.
                    return;
                }

                // With only one component available, that component alone stands in for SI, with
                // no combining.
                if (s == null)
                {
                    m_si = i;
                }
                else if (i == null)
                {
                    m_si = s;
                }
                else if (output.Mode != DecompositionMode.Additive)
                {
                    // Every mode except additive rebuilds SI as a product, and additive as a sum,
                    // e.g. S=1.02 and I=0.99 give 1.0098 under multiplicative.
                    m_si = s * i;
                }
                else
                {
                    m_si = s + i;
                }
            }
            
            // The flag is true for every mode except Additive, matching how SI was built above.
            m_stests = new CombinedSeasonalityTest(m_si, output.Mode != DecompositionMode.Additive);
            // The Friedman test always receives true, whatever the decomposition mode.
            m_ftest = new FriedmanTest(m_si,true);                        
            // Only Multiplicative passes true here, whereas the test constructions above treat
            // every non-Additive mode alike.
            SetDoubleFmt((output.Mode == DecompositionMode.Multiplicative));
            m_config = ResidualSeasonalityDiagnosticsFactory.Default.Configuration;
        }

        /// <summary>
        /// Writes the data to the document.
        /// </summary>
        /// <param name="doc">The Document to be written to.</param>
        protected override void Write(Document doc)
        {            
            // A null m_stests means the constructor found no usable series; the paragraph builders
            // below dereference the tests and config without their own checks, so they depend on
            // this guard.
            if (m_stests == null)
            {
                doc.Add("No valid seasonality tests");
                return;
            }
            
            doc.Add(FKWTests());
            doc.Add(StableSeasonalityTest());
            doc.Add(EvolutiveSeasonalityTest());
            doc.Add(CombinedSeasonalityTest());
            doc.Add(ResidualSeasonalityTest());            
        }

        /// <summary>
        /// Constructs a paragraph with the F and K-W tests.
        /// </summary>
        /// <returns>A paragraph with the F and K-W tests.</returns>
        public Paragraph FKWTests()
        {
            Paragraph p = new Paragraph();

            p.Add(new Title("Non parametric tests for stable seasonality"));
            p.NewLine();
            
            p.Add(new SubTitle("Friedman test"));
            p.NewLine();
            // Font and size are reset before each statistics block because the SubTitle just added
            // comes before them in the paragraph.
            p.Font(1).FontSize(8);                        
            p.Add("Friedman statistic = ").Add(m_ftest.Value.ToString(S_FMT)).NewLine();
            p.Add("Distribution: ").Add(m_ftest.Distribution).NewLine();
            WritePValue(p,m_ftest.PValue);
            // A p-value between 0.01 and 0.05 gets no verdict line, e.g. 0.03 prints only the
            // statistic, distribution and p-value. A NaN p-value also fails both comparisons and
            // prints no verdict.
            if (m_ftest.PValue < 0.01)
                p.Add("Stable seasonality present at the 1 per cent level").NewLine();            
            else if (m_ftest.PValue > 0.05)
                p.Bold(true).Add("No evidence of stable seasonality at the 5 per cent level").NewLine();            
            p.NewLine();
            
            p.Add(new SubTitle("Kruskall-Wallis test"));
            p.NewLine();
            p.Font(1).FontSize(8);            
            // Kruskal-Wallis comes from the combined test built in the constructor, while Friedman
            // has its own instance.
            KruskalWallisTest kwtest = m_stests.NonParametricTestForStableSeasonality;
            p.Add("Kruskall-Wallis statistic = ").Add(kwtest.Value.ToString(S_FMT)).NewLine();
            p.Add("Distribution: ").Add(kwtest.Distribution).NewLine();
            WritePValue(p, kwtest.PValue);
            if (kwtest.PValue < 0.01)
                p.Add("Stable seasonality present at the 1 per cent level").NewLine();
            else if (kwtest.PValue > 0.05)
                p.Bold(true).Add("No evidence of stable seasonality at the 5 per cent level").NewLine();

            return p;
        }

        /// <summary>
        /// Contstructs a paragraph with the stable seasonality test
        /// </summary>
        /// <returns>A paragraph with the stable seasonality test</returns>
        public Paragraph StableSeasonalityTest()
        {
            Paragraph p = new Paragraph();
            p.Font(1).FontSize(8);
            p.Add(new Title("Test for the presence of seasonality assuming stability"));
            SeasonalityTest test = m_stests.StableSeasonality;

            Table t = new Table();
            t.ColumnsCount = 4;

            // Header row: column 0 is left empty so the three labels sit above the numeric columns
            // of the rows that follow.
            Table.TableRow r =  t.AddRow();
            r.Header.Add(new Italic(true));
            r.Header.Add(new ForeColor(4));
            r.Items[1] = new TextItem("Sum of squares");
            r.Items[2] = new TextItem("degrees of freedom");
            r.Items[3] = new TextItem("Mean square");

            r = t.AddRow();
            TextFragment f = new TextFragment();
            f.Italic(true).ForeColor(4).Add("Between months").Italic(false).ForeColor(0);
            r.Items[0] = f;
            r.Items[1] = new TextItem(test.SSM.ToString(VAL_FMT));
            r.Items[2] = new TextItem(test.DFInterPeriod);
            // Mean square is sum of squares over degrees of freedom, e.g. SSM 120 with 11 degrees
            // of freedom gives 10.909.
            r.Items[3] = new TextItem((test.SSM / test.DFInterPeriod).ToString(VAL_FMT));

            r = t.AddRow();            
            f = new TextFragment();
            f.Italic(true).ForeColor(5).Add("Residual").Italic(false).ForeColor(0);
            r.Items[0] = f;
            r.Items[1] = new TextItem(test.SSR.ToString(VAL_FMT));
            r.Items[2] = new TextItem(test.DFResidual);
            r.Items[3] = new TextItem((test.SSR / test.DFResidual).ToString(VAL_FMT));

            r = t.AddRow();
            f = new TextFragment();
            f.Italic(true).ForeColor(5).Add("Total").Italic(false).ForeColor(0);
            r.Items[0] = f;
            r.Items[1] = new TextItem(test.SSQ.ToString(VAL_FMT));
            r.Items[2] = new TextItem(test.DFTot);
            // The Total row applies the same division to SSQ and DFTot, so its mean square is not
            // the sum of the two rows above.
            r.Items[3] = new TextItem((test.SSQ / test.DFTot).ToString(VAL_FMT));

            p.Add(t);
            p.NewLine().Add("Value: ").Add(test.Value.ToString(VAL_FMT)).NewLine();
            p.Add("Distribution: ").Add(test.Distribution).NewLine();
            WritePValue(p, test.PValue);
            
            // Same three-way split as the non-parametric tests: verdict below 1 percent, bold
            // negative verdict above 5 percent, nothing in between.
            if (test.PValue < 0.01)
                p.Add("Seasonality present at the 1 per cent level").NewLine();            
            else if (test.PValue > 0.05)
                p.Bold(true).Add("No evidence of seasonality at the 5 per cent level").NewLine();
             
                       
            return p;
        }

        /// <summary>
        /// Lays out the evolutive test like the stable one but with only between-years and error
        /// rows, and reads its p-value in the opposite direction.
        /// </summary>
        public Paragraph EvolutiveSeasonalityTest()
        {
            Paragraph p = new Paragraph();
            p.Font(1).FontSize(8);
            p.Add(new Title("Evolutive seasonality test"));
            SeasonalityTest test = m_stests.EvolutiveSeasonality;

            Table t = new Table();
            t.ColumnsCount = 4;

            Table.TableRow r = t.AddRow();
            r.Header.Add(new Italic(true));
            r.Header.Add(new ForeColor(4));
            r.Items[1] = new TextItem("Sum of squares");
            r.Items[2] = new TextItem("Degrees of freedom");
            r.Items[3] = new TextItem("Mean square");

            r = t.AddRow();
            TextFragment f = new TextFragment();
            f.Italic(true).ForeColor(4).Add("Between years").Italic(false).ForeColor(0);
            r.Items[0] = f;
            r.Items[1] = new TextItem(test.SSM.ToString(VAL_FMT));
            r.Items[2] = new TextItem(test.DFInterPeriod);
            r.Items[3] = new TextItem((test.SSM / test.DFInterPeriod).ToString(VAL_FMT));

            r = t.AddRow();
            f = new TextFragment();
            f.Italic(true).ForeColor(5).Add("Error").Italic(false).ForeColor(0);
            r.Items[0] = f;
            r.Items[1] = new TextItem(test.SSR.ToString(VAL_FMT));
            r.Items[2] = new TextItem(test.DFResidual);
            r.Items[3] = new TextItem((test.SSR / test.DFResidual).ToString(VAL_FMT));
            
            p.Add(t);
            p.NewLine().Add("Value: ").Add(test.Value.ToString(VAL_FMT)).NewLine();
            p.Add("Distribution: ").Add(test.Distribution).NewLine();
            // The reversed helper is used because a small p-value here signals moving seasonality,
            // so low values get colour index 1.
            WriteRPValue(p, test.PValue, 0.01, 0.05);
            
            // The verdict bands differ from the p-value colouring: above 0.2 is reported as no
            // evidence, below 0.05 as bold presence, and 0.05 to 0.2 gets no verdict.
            if (test.PValue > 0.2)
                p.Add("No evidence of moving seasonality at the 20 per cent level").NewLine();
            else if (test.PValue < 0.05)
                p.Bold(true).Add("Moving seasonality present at the 5 per cent level").NewLine();
            

            return p;
        }

        /// <summary>
        /// Reports only the summary verdict of the combined test, with no statistics.
        /// </summary>
        public Paragraph CombinedSeasonalityTest()
        {            
            Paragraph p = new Paragraph();
            p.Add(new Title("Combined seasonality test")).NewLine();
            p.FontSize(8);
            p.Add(IdentifiableString(m_stests)).NewLine();
            return p;
        }

        public Paragraph ResidualSeasonalityTest()
        {
            Paragraph p = new Paragraph();
            p.Add(new Title("Residual seasonality test")).NewLine();
            p.FontSize(8);
            
            TSData s = m_output.Series(SAComponentType.CSA);
            // The frequency drives both the differencing lag and the length of the
            // last-three-years window below.
            int freq = s.Frequency;
            // The lag is a quarter of the frequency, at least 1. For example, 12 gives lag 3, 4
            // gives 1, and 1 gives 1 because 1/4 is 0 in integer division.
            s = s.Delta(Math.Max(1, freq / 4));
            SeasonalityTest test = SeasonalityTest.StableSeasonality(s);
            double pval = test.PValue;

            // Thresholds are tried in the order SASevere, SABad, SAUncertain, and the first one
            // the p-value falls below picks the message. The percentage printed is 100 times that
            // threshold, e.g. 0.01 prints 1.
            if (pval < m_config.SASevere)
            {
                p.ForeColor(1).Bold(true).Add("Residual seasonality present in the entire series at the ").Add(100.0*m_config.SASevere).Add(" per cent level: F=").Add(test.Value.ToString(S_FMT)).ForeColor(0).Bold(false).NewLine();
            }
            else if (pval < m_config.SABad)
            {
                p.ForeColor(1).Add("Residual seasonality present in the entire series at the ").Add(100.0 * m_config.SABad).Add(" per cent level: F=").Add(test.Value.ToString(S_FMT)).ForeColor(0).NewLine();
            }
            else if (pval < m_config.SAUncertain)
            {
                p.ForeColor(2).Add("Residual seasonality present in the entire series at the ").Add(100.0 * m_config.SAUncertain).Add(" per cent level: F=").Add(test.Value.ToString(S_FMT)).ForeColor(0).NewLine();
            }
            else
            {
                // The no-evidence message quotes SAUncertain, the last threshold checked.
                p.ForeColor(3).Add("No evidence of residual seasonality in the entire series at the ").Add(100.0 * m_config.SAUncertain).Add(" per cent level: F=").Add(test.Value.ToString(S_FMT)).NewLine();
            }
            
            TSPeriodSelector psel = new TSPeriodSelector();            
            // The window holds 3 * freq observations, e.g. 36 for monthly data, and is taken from
            // the already-differenced series.
            psel.Last(3 * freq);
            test = SeasonalityTest.StableSeasonality(s.Select(psel));
            pval = test.PValue;

            // Same cascade as above, but using the SA3 thresholds for the short window.
            if (pval < m_config.SA3Severe)
            {
                p.ForeColor(1).Bold(true).Add("Residual seasonality present in the last 3 years at the ").Add(100.0 * m_config.SA3Severe).Add(" per cent level: F=").Add(test.Value.ToString(S_FMT)).ForeColor(0).Bold(false).NewLine();
            }
            else if (pval < m_config.SA3Bad)
            {
                p.ForeColor(1).Add("Residual seasonality present in the last 3 years at the ").Add(100.0 * m_config.SA3Bad).Add(" per cent level: F=").Add(test.Value.ToString(S_FMT)).ForeColor(0).NewLine();
            }
            else if (pval < m_config.SA3Uncertain)
            {
                p.ForeColor(2).Add("Residual seasonality present in the last 3 years at the ").Add(100.0 * m_config.SA3Uncertain).Add(" per cent level: F=").Add(test.Value.ToString(S_FMT)).ForeColor(0).NewLine();
            }
            else
            {
                p.ForeColor(3).Add("No evidence of residual seasonality in the last 3 years at the ").Add(100.0 * m_config.SA3Uncertain).Add(" per cent level: F=").Add(test.Value.ToString(S_FMT)).NewLine();
            }

            p.NewLine();
            return p;
        }
        #region Auxiliary methods

        /// <summary>
        /// Colours a p-value by the fixed 0.1 and 0.01 cuts, e.g. 0.03 gets index 2. A NaN fails
        /// both comparisons and falls to index 3.
        /// </summary>
        private void WritePValue(Paragraph paragraph, double val)
        {
            paragraph.Add("P-Value: ");
            if (val > m_badthreshold)
            {
                paragraph.ForeColor(1).Add(val.ToString(S_FMT)).ForeColor(0);
            }
            else if (val > m_goodthresohold)
            {
                paragraph.ForeColor(2).Add(val.ToString(S_FMT)).ForeColor(0);
            }
            else
            {
                paragraph.ForeColor(3).Add(val.ToString(S_FMT)).ForeColor(0);
            }
            paragraph.NewLine();
        }

        /// <summary>
        /// Same colouring as the fixed-threshold overload, with the cuts supplied by the caller:
        /// above ub gives index 1, above lb gives index 2, otherwise index 3.
        /// </summary>
        private void WritePValue(Paragraph paragraph, double val, double lb, double ub)
        {
            paragraph.Add("P-Value: ");
            if (val > ub)
            {
                paragraph.ForeColor(1).Add(val.ToString(S_FMT)).ForeColor(0);
            }
            else if (val > lb)
            {
                paragraph.ForeColor(2).Add(val.ToString(S_FMT)).ForeColor(0);
            }
            else
            {
                paragraph.ForeColor(3).Add(val.ToString(S_FMT)).ForeColor(0);
            }
            paragraph.NewLine();
        }

        /// <summary>
        /// Mirror of WritePValue: values below lb get index 1, below ub get index 2, and the rest
        /// get index 3. With lb 0.01 and ub 0.05, a p-value of 0.03 gets index 2.
        /// </summary>
        private void WriteRPValue(Paragraph paragraph, double val, double lb, double ub)
        {
            paragraph.Add("P-Value: ");
            if (val < lb)
            {
                paragraph.ForeColor(1).Add(val.ToString(S_FMT)).ForeColor(0);
            }
            else if (val < ub)
            {
                paragraph.ForeColor(2).Add(val.ToString(S_FMT)).ForeColor(0);
            }
            else
            {
                paragraph.ForeColor(3).Add(val.ToString(S_FMT)).ForeColor(0);
            }
            paragraph.NewLine();
        }

        /// <summary>
        /// Maps the combined test's summary to one coloured sentence. A summary outside the three
        /// cases adds no text, but the colour is still reset to 0.
        /// </summary>
        TextFragment IdentifiableString(CombinedSeasonalityTest test)
        {
            TextFragment t = new TextFragment();
            
            switch (test.Summary)
            {
                case IdentifiableSeasonality.None:
                    t.ForeColor(1).Bold(true).Add("Identifiable seasonality not present").Bold(false);
                    break;

                case IdentifiableSeasonality.ProbablyNone:
                    t.ForeColor(2).Add("Identifiable seasonality probably not present");
                    break;

                case IdentifiableSeasonality.Present:
                    t.ForeColor(3).Add("Identifiable seasonality present");
                    break;                
            }
            t.ForeColor(0);

            return t;
        }
        #endregion
    }
}
