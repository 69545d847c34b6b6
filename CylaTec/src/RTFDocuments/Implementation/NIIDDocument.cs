/*
 * Renders a rich-text report on residual diagnostics from one NIIDTest: a summary of p-values for
 * normality, independence, randomness and linearity, followed by detailed tables for each topic.
 * Write adds Summary first and then the detail sections in a fixed order. The detail sections
 * change state on the shared test objects: they set Kind on the runs tests and K on the Ljung-Box
 * and Box-Pierce tests before reading their values. Because of this, the summary runs before the
 * details, so it reads the K values the tests had on entry. Every p-value shown through PValue is
 * colour-coded against thresholds taken from the default residuals-diagnostics configuration.
 */
using System;
using CylaTec.Stats;
using CylaTec.SeasonalAdjustment.SAProcessing;

namespace CylaTec.RTFDocuments.Implementation
{
    /// <summary>
    /// Wraps one NIIDTest for the lifetime of the document; the instance does not recompute any
    /// statistic itself but reads values from the test and from its sub-tests.
    /// </summary>
    public class NIIDDocument : AbstractDocument
    {
        /// <summary>
        /// Shared with the caller, not copied, so the K and Kind changes made while writing are
        /// visible on the caller's object afterwards.
        /// </summary>
        private NIIDTest m_stats;

        /// <summary>
        /// These initial values are replaced in the constructor by
        /// ResidualsDiagnosticsFactory.Default.Configuration, so they only hold until construction
        /// ends.
        /// </summary>
        private double m_badthreshold = 0.01;
        private double m_goodthresohold = 0.1;

        public NIIDDocument(NIIDTest test)
        {
            m_stats = test;
            this.SetDoubleFmt(true);
            // The thresholds are read once here; configuration changes made after construction do
            // not affect this document.
            ResidualsDiagnosticsConfiguration configuration = ResidualsDiagnosticsFactory.Default.Configuration;
            m_badthreshold = configuration.NIIDBad;
            m_goodthresohold = configuration.NIIDUncertain; 
        }

        /// <summary>
        /// The order matters: Summary has to run before Independence and Linearity, because those
        /// two leave K on the Ljung-Box and Box-Pierce tests set to the last lag they displayed.
        /// </summary>
        protected override void Write(Document doc)
        {
            doc.Add(this.Summary());
            // Details
            doc.Add(new SubTitle("Details")).NewLine();
            doc.Add(this.Statistics());
            doc.Add(this.Distribution());
            doc.Add(this.Independence());
            doc.Add(this.Randomness());
            doc.Add(this.Linearity());
        }

        /// <summary>
        /// Builds the title and four numbered summary tables, each listing one p-value per
        /// available test, with all formatting held in a single paragraph.
        /// </summary>
        public Paragraph Summary()
        {
            Paragraph par = new Paragraph();
            par.Add(new Title("Analysis of the residuals")).NewLine();
            par.Add(new SubTitle("Summary")).NewLine();

            this.DistributionSummary(par);
            this.IndependenceSummary(par);
            this.RandomnessSummary(par);
            this.LinearitySummary(par);
            return par;
        }

        /// <summary>
        /// Each summary table has two columns with the first one widened to 3000; row 0 leaves cell
        /// 0 empty and labels column 1 as P-value. A test that is null adds no row.
        /// </summary>
        private void LinearitySummary(Paragraph paragraph)
        {
            paragraph.FontSize(8.0);
            paragraph.Underline(true).Add("4. Linearity of the residuals").Underline(false).NewLine();

            Table table = new Table();
            table.ColumnsCount = 2;
            table.Column(0).Width = 3000;

            // Header
            Table.TableRow row = table.AddRow();
            // The header style is applied to the first cell of each row, so the test names in
            // column 0 are styled as row headers.
            row.Header.Add(new ForeColor(5));
            row.Items[1] = new TextItem("P-value");

            // Values
            if (m_stats.LjungBoxOnSquare != null)
            {
                row = table.AddRow();
                row.Header.Add(new ForeColor(5));
                row.Items[0] = new TextItem("Ljung-Box on squared residuals(" + m_stats.LjungBoxOnSquare.K + ")");
                row.Items[1] = this.PValue(m_stats.LjungBoxOnSquare.PValue);
            }
            if (m_stats.BoxPierceOnSquare != null)
            {
                row = table.AddRow();
                row.Header.Add(new ForeColor(5));
                row.Items[0] = new TextItem("Box-Pierce on squared residuals(" + m_stats.BoxPierceOnSquare.K + ")");
                row.Items[1] = this.PValue(m_stats.BoxPierceOnSquare.PValue);
            }

            paragraph.Add(table).NewLine();
        }

        private void RandomnessSummary(Paragraph paragraph)
        {
            paragraph.FontSize(8.0);
            paragraph.Underline(true).Add("3. Randomness of the residuals").Underline(false).NewLine();

            Table table = new Table();
            table.ColumnsCount = 2;
            table.Column(0).Width = 3000;

            // Header
            Table.TableRow row = table.AddRow();
            row.Header.Add(new ForeColor(5));
            row.Items[1] = new TextItem("P-value");

            // Values
            if (m_stats.Runs != null)
            {
                // A runs test gives a different statistic and p-value depending on Kind, so Kind
                // is set before each read. Here it ends as Length, and Randomness sets Kind again
                // before every read.
                m_stats.Runs.Kind = RunsTestKind.Number;

                row = table.AddRow();
                row.Header.Add(new ForeColor(5));
                row.Items[0] = new TextItem("Runs around the mean: number");
                row.Items[1] = this.PValue(m_stats.Runs.PValue);

                m_stats.Runs.Kind = RunsTestKind.Length;
                row = table.AddRow();
                row.Header.Add(new ForeColor(5));
                row.Items[0] = new TextItem("Runs around the mean: length");
                row.Items[1] = this.PValue(m_stats.Runs.PValue);
            }

            if (m_stats.UpAndDownRuns != null)
            {
                m_stats.UpAndDownRuns.Kind = RunsTestKind.Number;

                row = table.AddRow();
                row.Header.Add(new ForeColor(5));
                row.Items[0] = new TextItem("Up and Down runs: number");
                row.Items[1] = this.PValue(m_stats.UpAndDownRuns.PValue);

                m_stats.UpAndDownRuns.Kind = RunsTestKind.Length;
                row = table.AddRow();
                row.Header.Add(new ForeColor(5));
                row.Items[0] = new TextItem("Up and Down runs: length");
                row.Items[1] = this.PValue(m_stats.UpAndDownRuns.PValue);
            }

            paragraph.Add(table).NewLine();
        }

        private void IndependenceSummary(Paragraph paragraph)
        {
            paragraph.FontSize(8.0);
            paragraph.Underline(true).Add("2. Independence of the residuals").Underline(false).NewLine();

            Table table = new Table();
            table.ColumnsCount = 2;
            table.Column(0).Width = 3000;
            Table.TableRow row = table.AddRow();
            row.Header.Add(new ForeColor(5));
            row.Items[1] = new TextItem("P-value");

            // The lag counts in these labels are whatever K held on entry, since this summary runs
            // before Independence changes K.
            if (m_stats.LjungBox != null)
            {
                row = table.AddRow();
                row.Header.Add(new ForeColor(5));
                row.Items[0] = new TextItem("Ljung-Box(" + m_stats.LjungBox.K + ")");
                row.Items[1] = this.PValue(m_stats.LjungBox.PValue);
            }
            if (m_stats.BoxPierce != null)
            {
                row = table.AddRow();
                row.Header.Add(new ForeColor(5));
                row.Items[0] = new TextItem("Box-Pierce(" + m_stats.LjungBox.K + ")");
                row.Items[1] = this.PValue(m_stats.BoxPierce.PValue);
            }

            if (m_stats.SeasonalLjungBox != null)
            {
                row = table.AddRow();
                row.Header.Add(new ForeColor(5));
                row.Items[0] = new TextItem("Ljung-Box on seasonality(" + m_stats.SeasonalLjungBox.K + ")");
                row.Items[1] = this.PValue(m_stats.SeasonalLjungBox.PValue);
            }

            if (m_stats.SeasonalBoxPierce != null)
            {
                row = table.AddRow();
                row.Header.Add(new ForeColor(5));
                row.Items[0] = new TextItem("Box-Pierce on seasonality(" + m_stats.SeasonalLjungBox.K + ")");
                row.Items[1] = this.PValue(m_stats.SeasonalBoxPierce.PValue);
            }

            paragraph.Add(table).NewLine();
            paragraph.Add("Durbin-Watson statistic: ");
            // The Durbin-Watson value is read from AutoCorrelations and printed after the table,
            // followed by two line breaks that separate it from the next section.
            paragraph.Add(m_stats.AutoCorrelations.DurbinWatson.ToString(S_FMT)).NewLine(2);
        }

        /// <summary>
        /// Only p-values appear here; the statistic values read into locals are not used in the
        /// table, and Distribution shows them instead.
        /// </summary>
        private void DistributionSummary(Paragraph paragraph)
        {
            paragraph.FontSize(8.0);
            paragraph.Underline(true).Add("1. Normality of the residuals").Underline(false).NewLine();

            Table table = new Table();
            table.ColumnsCount = 2;
            table.Column(0).Width = 3000;

            Table.TableRow row = table.AddRow();
            row.Header.Add(new ForeColor(5));
            row.Items[1] = new TextItem("P-value");


            if (m_stats.MeanTest != null)
            {
                row = table.AddRow();
                row.Header.Add(new ForeColor(5));
                row.Items[0] = new TextItem("Mean");
                var mtest = m_stats.MeanTest.Value;
                var mpvalue = m_stats.MeanTest.PValue;
                row.Items[1] = this.PValue(mpvalue);
            }

            if (m_stats.Skewness != null)
            {
                row = table.AddRow();
                row.Header.Add(new ForeColor(5));
                row.Items[0] = new TextItem("Skewness");
                var skvalue = m_stats.Skewness.Value;
                var skpvalue = m_stats.Skewness.PValue;
                row.Items[1] = this.PValue(skpvalue);
            }

            if (m_stats.Kurtosis != null)
            {
                row = table.AddRow();
                row.Header.Add(new ForeColor(5));
                row.Items[0] = new TextItem("Kurtosis");
                var kvalue = m_stats.Kurtosis.Value;
                var kpvalue = m_stats.Kurtosis.PValue;
                row.Items[1] = this.PValue(kpvalue);
            }

            if (m_stats.NormalityTest != null)
            {
                row = table.AddRow();
                row.Header.Add(new ForeColor(5));
                row.Items[0] = new TextItem("Normality");
                var nvalue = m_stats.NormalityTest.Value;
                var npvalue = m_stats.NormalityTest.PValue;
                row.Items[1] = this.PValue(npvalue);
            }

            paragraph.Add(table).NewLine();
        }

        /// <summary>
        /// Reports the residual sum of squares, the mean squared error with degrees of freedom
        /// reduced by the hyperparameter count, and its square root.
        /// </summary>
        public Paragraph Statistics()
        {
            Paragraph paragraph = new Paragraph();
            paragraph.Add(new SubTitle("0 - Statistics")).NewLine();
            paragraph.FontSize(8.0);

            double css = m_stats.Statistics.SumSquare;
            paragraph.Bold(true).Add("Sum of squares: ").Bold(false).Add(css.ToString(VAL_FMT)).NewLine();

            // Example: SumSquare 50 with 103 observations and 3 hyperparameters gives 50 / 100 =
            // 0.5 for MSE and about 0.7071 for the standard error. The divisor is an integer
            // difference, and the result is a double.
            double css_mse = css / (m_stats.Statistics.ObsCount - m_stats.HyperParametersCount);
            paragraph.Bold(true).Add("MSE: ").Bold(false).Add(css_mse.ToString(VAL_FMT)).NewLine();

            double css_se = Math.Sqrt(css_mse);
            paragraph.Bold(true).Add("Standard error: ").Bold(false).Add(css_se.ToString(VAL_FMT)).NewLine();

            return paragraph;
        }

        /// <summary>
        /// Two tables: the mean with its test, then the skewness, kurtosis and joint normality
        /// tests with the distribution each statistic is compared against.
        /// </summary>
        public Paragraph Distribution()
        {
            Paragraph paragraph = new Paragraph();
            paragraph.Add(new SubTitle("1 - Distribution")).NewLine();
            paragraph.FontSize(8.0);

            Table table = new Table();
            table.ColumnsCount = 4;

            // header
            Table.TableRow row = table.AddRow();
            row.Header.Add(new ForeColor(5));
            row.Items[0] = new TextItem("Value");
            row.Items[1] = new TextItem("Standard deviation");
            row.Items[2] = new TextItem("T-Stat");
            row.Items[3] = new TextItem("P-Value");

            // mean value
            row = table.AddRow();
            // The average is always printed, while the remaining columns of the row are filled
            // only when a mean test exists; the stdev local is not used.
            row.Items[0] = new TextItem(m_stats.Statistics.Average.ToString(S_FMT));
            double stdev = m_stats.Statistics.Stdev;
            if (m_stats.MeanTest != null)
            {
                row.Items[1] = new TextItem(m_stats.MeanTest.Stdev.ToString(S_FMT));
                row.Items[2] = new TextItem(m_stats.MeanTest.Value.ToString(S_FMT));
                row.Items[3] = new TextItem(m_stats.MeanTest.PValue.ToString(S_FMT));
            }

            paragraph.Bold(true).Add("Mean").Bold(false).NewLine(2);
            paragraph.Add(table);
            paragraph.NewLine();

            // Skewness & Kurtosis
            table = new Table();
            table.ColumnsCount = 4;
            table.Column(3).Width = 3000;

            // header
            row = table.AddRow();
            row.Header.Add(new ForeColor(5));
            row.Items[0] = new TextItem("Test");
            row.Items[1] = new TextItem("Value");
            row.Items[2] = new TextItem("P-Value");
            row.Items[3] = new TextItem("Distribution");

            row = table.AddRow();
            // Each test gets its row even when it is null, so the table always has three data
            // rows, and a missing test shows only its label.
            row.Items[0] = this.MakeHeader("Skweness");
            if (m_stats.Skewness != null)
            {
                row.Items[1] = new TextItem(m_stats.Skewness.Value.ToString(S_FMT));
                row.Items[2] = new TextItem(m_stats.Skewness.PValue.ToString(S_FMT));
                TextFragment f1 = new TextFragment();
                // The distribution is written as Normal(expectation;standard deviation), with the
                // standard deviation taken as the square root of the variance.
                f1.Add("Normal("); f1.Add(m_stats.Skewness.Distribution.Expectation.ToString(T_FMT)); f1.Add(";");
                f1.Add(Math.Sqrt(m_stats.Skewness.Distribution.Variance).ToString(T_FMT)); f1.Add(")");
                row.Items[3] = f1;
            }

            row = table.AddRow();
            row.Items[0] = this.MakeHeader("Kurtosis");
            if (m_stats.Kurtosis != null)
            {
                row.Items[1] = new TextItem(m_stats.Kurtosis.Value.ToString(S_FMT));
                row.Items[2] = new TextItem(m_stats.Kurtosis.PValue.ToString(S_FMT));
                TextFragment f2 = new TextFragment();
                f2.Add("Normal("); f2.Add(m_stats.Kurtosis.Distribution.Expectation.ToString(T_FMT)); f2.Add(";");
                f2.Add(Math.Sqrt(m_stats.Kurtosis.Distribution.Variance).ToString(T_FMT)); f2.Add(")");
                row.Items[3] = f2;
            }

            row = table.AddRow();
            row.Items[0] = this.MakeHeader("Joint-test");
            if(m_stats.NormalityTest != null)
            {
                row.Items[1] = new TextItem(m_stats.NormalityTest.Value.ToString(S_FMT));
                row.Items[2] = new TextItem(m_stats.NormalityTest.PValue.ToString(S_FMT));
                row.Items[3] = new TextItem(m_stats.NormalityTest.Distribution.ToString());
            }

            paragraph.Bold(true).Add("Normality tests").Bold(false).NewLine(2);
            paragraph.Add(table);
            paragraph.NewLine();

            return paragraph;
        }

        /// <summary>
        /// For each lag up to the test's K, shows the autocorrelation, the standard error bound and
        /// the cumulative Ljung-Box and Box-Pierce statistics. Plain lags are handled first, then
        /// seasonal lags.
        /// </summary>
        public Paragraph Independence()
        {
            Paragraph paragraph = new Paragraph();
            paragraph.Add(new SubTitle("2 - Independence tests")).NewLine();
            paragraph.FontSize(8.0);

            AutoCorrelations acorrs = m_stats.AutoCorrelations;

            // Classical Ljung-Box et Box-Pierce

            LjungBoxTest ljbox = m_stats.LjungBox;
            BoxPierceTest boxp = m_stats.BoxPierce;
            if (acorrs != null && ljbox != null)
            {
                // kmax is captured before the loop, because the loop assigns K and would otherwise
                // change its own bound.
                int kmax = ljbox.K;

                paragraph.Bold(true).Add("Ljung-Box and Box-Pierce tests on residuals: ").Bold(false).NewLine();
                Table ljtable = new Table();
                ljtable.ColumnsCount = 7;
                Table.TableRow row = ljtable.AddRow();
                row.Header.Add(new ForeColor(5));
                row.Items[0] = new TextItem("Lag");
                row.Items[1] = new TextItem("Autocorrelation");
                row.Items[2] = new TextItem("Standard deviation");
                row.Items[3] = new TextItem("Ljung-Box test");
                row.Items[4] = new TextItem("P-Value");
                row.Items[5] = new TextItem("Box-Pierce test");
                row.Items[6] = new TextItem("P-Value");
                for (int k = 1; k <= kmax; ++k)
                {
                    row = ljtable.AddRow();
                    row.Items[0] = new TextItem(k);
                    // The bound is 1/sqrt(n): with 100 observations se is 0.1, so an
                    // autocorrelation of -0.15 is shown in bold and one of 0.08 is not.
                    double se = 1.0 / Math.Sqrt(m_stats.Statistics.ObsCount);
                    bool out_of_bounds = Math.Abs(acorrs.AutoCorrelation(k)) > se;
                    TextFragment f = new TextFragment();
                    if (out_of_bounds)
                    {
                        f.Bold(true).Add(acorrs.AutoCorrelation(k).ToString(S_FMT)).Bold(false);
                    }
                    else
                    {
                        f.Add(acorrs.AutoCorrelation(k).ToString(S_FMT));
                    }

                    row.Items[1] = f;
                    row.Items[2] = new TextItem(se.ToString(S_FMT));
                    // Test values appear only for lags above the hyperparameter count; with 2
                    // hyperparameters, lags 1 and 2 show only the autocorrelation. After the loop
                    // K equals kmax, provided kmax exceeds that count.
                    if (k > m_stats.HyperParametersCount)
                    {
                        ljbox.K = k;
                        boxp.K = k;
                        // IsValid is checked for each lag after K changes, and when it is false
                        // the cells stay empty.
                        if (ljbox.IsValid)
                        {
                            row.Items[3] = new TextItem(ljbox.Value.ToString(S_FMT));
                            row.Items[4] = this.PValue(ljbox.PValue);
                        }
                        if (boxp.IsValid)
                        {
                            row.Items[5] = new TextItem(boxp.Value.ToString(S_FMT));
                            row.Items[6] = this.PValue(boxp.PValue);
                        }
                    }
                }
                paragraph.Add(ljtable).NewLine();
            }

            LjungBoxTest seasonljbox = m_stats.SeasonalLjungBox;
            BoxPierceTest seasonboxp = m_stats.SeasonalBoxPierce;
            if (acorrs != null && seasonljbox != null)
            {
                int kmax = seasonljbox.K;

                paragraph.Bold(true).Add("Ljung-Box and Box-Pierce tests on seasonal residuals: ").Bold(false).NewLine();
                Table ljtable = new Table();
                ljtable.ColumnsCount = 7;
                Table.TableRow row = ljtable.AddRow();
                row.Header.Add(new ForeColor(5));
                row.Items[0] = new TextItem("Lag");
                row.Items[1] = new TextItem("Autocorrelation");
                row.Items[2] = new TextItem("Standard deviation");
                row.Items[3] = new TextItem("Ljung-Box test");
                row.Items[4] = new TextItem("P-Value");
                row.Items[5] = new TextItem("Box-Pierce test");
                row.Items[6] = new TextItem("P-Value");

                // Seasonal rows step through multiples of the frequency: with Frequency 12 and K
                // 2, lags 12 and 24 are listed.
                int m_freq = m_stats.Frequency;

                for (int k = 1; k <= kmax; ++k)
                {
                    row = ljtable.AddRow();
                    row.Items[0] = new TextItem(k * m_freq);
                    double se = 1.0 / Math.Sqrt(m_stats.Statistics.ObsCount);
                    bool out_of_bounds = Math.Abs(acorrs.AutoCorrelation(k * m_freq)) > se;
                    TextFragment f = new TextFragment();
                    if (out_of_bounds)
                    {
                        f.Bold(true).Add(acorrs.AutoCorrelation(k * m_freq).ToString(S_FMT)).Bold(false);
                    }
                    else
                    {
                        f.Add(acorrs.AutoCorrelation(k * m_freq).ToString(S_FMT));
                    }

                    row.Items[1] = f;
                    row.Items[2] = new TextItem(se.ToString(S_FMT));

                    // The seasonal statistics start at the second seasonal lag, so the first
                    // seasonal row shows only the autocorrelation and its bound.
                    if (k > 1)
                    {
                        seasonljbox.K = k;

                        if (seasonljbox.IsValid)
                        {
                            row.Items[3] = new TextItem(seasonljbox.Value.ToString(S_FMT));
                            row.Items[4] = this.PValue(seasonljbox.PValue);
                        }
                        seasonboxp.K = k;
                        if (seasonboxp.IsValid)
                        {
                            row.Items[5] = new TextItem(seasonboxp.Value.ToString(S_FMT));
                            row.Items[6] = this.PValue(seasonboxp.PValue);
                        }
                    }
                }
                paragraph.Add(ljtable).NewLine();
            }

            return paragraph;
        }

        /// <summary>
        /// Prints the runs-around-the-mean and up-and-down runs counts and tests, but only when
        /// both tests are present; otherwise the section has just its title.
        /// </summary>
        public Paragraph Randomness()
        {
            Paragraph paragraph = new Paragraph();
            paragraph.Add(new SubTitle("3 - Randomness")).NewLine(1);
            paragraph.FontSize(8.0);

            TestofRuns runs_test = m_stats.Runs;
            TestofUDRuns udruns_test = m_stats.UpAndDownRuns;
            if (runs_test != null && udruns_test != null)
            {
                paragraph.Bold(true).Add("Runs around the mean").Bold(false).NewLine(2);
                runs_test.Kind = RunsTestKind.Number;
                // PCount and MCount are read through m_stats.Runs, which is the same object as
                // runs_test.
                paragraph.Add("Number of values above the central value: ").Add(m_stats.Runs.PCount).NewLine();
                paragraph.Add("Number of values below the central value: ").Add(m_stats.Runs.MCount).NewLine(2);
                paragraph.Add("Runs: ").Add(runs_test.RunsCount(0)).NewLine();
                Table table = new Table();
                table.ColumnsCount = 4;
                table.Column(3).Width = 2500;
                Table.TableRow row = table.AddRow();
                row.Header.Add(new ForeColor(5));
                row.Items[0] = new TextItem("Test");
                row.Items[1] = new TextItem("Value");
                row.Items[2] = new TextItem("P-Value");
                row.Items[3] = new TextItem("Distribution");
                row = table.AddRow();
                row.Header.Add(new ForeColor(5));
                // Kind is set again just before the Number statistic is read, so that row does not
                // depend on what was done with runs_test before.
                runs_test.Kind = RunsTestKind.Number;
                row.Items[0] = new TextItem("Number");
                row.Items[1] = this.Number(runs_test.Value, 0);
                row.Items[2] = this.PValue(runs_test.PValue);
                TextFragment f1 = new TextFragment();
                f1.ForeColor(0).Add("Normal("); f1.Add(runs_test.Distribution.Expectation.ToString(T_FMT)); f1.Add(";");
                f1.Add(Math.Sqrt(runs_test.Distribution.Variance).ToString(T_FMT)); f1.Add(")");
                row.Items[3] = f1;

                runs_test.Kind = RunsTestKind.Length;
                row = table.AddRow();
                row.Header.Add(new ForeColor(5));
                row.Items[0] = new TextItem("Length");
                row.Items[1] = this.Number(runs_test.Value, 0);
                row.Items[2] = this.PValue(runs_test.PValue);
                TextFragment f2 = new TextFragment();
                // The Length row names a Chi2 with the observation count as its degrees of
                // freedom, while the up-and-down version below uses one fewer.
                f2.ForeColor(0).Add("Chi2("); f2.Add(m_stats.Statistics.ObsCount); f2.Add(")");
                row.Items[3] = f2;

                paragraph.Add(table).NewLine();

                paragraph.Add("Up and down runs: ").Add(udruns_test.RunsCount(0)).NewLine();
                table = new Table();
                table.ColumnsCount = 4;
                table.Column(3).Width = 2500;
                row = table.AddRow();
                row.Header.Add(new ForeColor(5));
                row.Items[0] = new TextItem("Test");
                row.Items[1] = new TextItem("Value");
                row.Items[2] = new TextItem("P-Value");
                row.Items[3] = new TextItem("Distribution");
                row = table.AddRow();
                row.Header.Add(new ForeColor(5));
                row.Items[0] = new TextItem("Number");
                udruns_test.Kind = RunsTestKind.Number;
                row.Items[1] = this.Number(udruns_test.Value, 0);
                row.Items[2] = this.PValue(udruns_test.PValue);
                f1 = new TextFragment();
                f1.ForeColor(0).Add("Normal("); f1.Add(udruns_test.Distribution.Expectation.ToString(T_FMT)); f1.Add(";");
                f1.Add(Math.Sqrt(udruns_test.Distribution.Variance).ToString(T_FMT)); f1.Add(")");
                row.Items[3] = f1;

                udruns_test.Kind = RunsTestKind.Length;
                row = table.AddRow();
                row.Header.Add(new ForeColor(5));
                row.Items[0] = new TextItem("Length");
                row.Items[1] = this.Number(udruns_test.Value, 0);
                row.Items[2] = this.PValue(udruns_test.PValue);
                f2 = new TextFragment();
                f2.ForeColor(0).Add("Chi2("); f2.Add(m_stats.Statistics.ObsCount - 1); f2.Add(")");
                row.Items[3] = f2;

                paragraph.Add(table).NewLine();
            }

            return paragraph;
        }

        /// <summary>
        /// Applies the same lag-by-lag table as Independence to the autocorrelations of squared
        /// residuals, using the on-square Ljung-Box and Box-Pierce tests.
        /// </summary>
        public Paragraph Linearity()
        {
            Paragraph paragraph = new Paragraph();
            paragraph.Add(new SubTitle("4 - Linearity tests")).NewLine();
            paragraph.FontSize(8.0);

            // These autocorrelations come from Statistics rather than from
            // m_stats.AutoCorrelations, which Independence uses.
            AutoCorrelations sacorrs = m_stats.Statistics.AutocorrelationsOnSquares;

            // Classical Ljung-Box et Box-Pierce

            LjungBoxTest ljbox = m_stats.LjungBoxOnSquare;
            BoxPierceTest boxp = m_stats.BoxPierceOnSquare;
            if (sacorrs != null && ljbox != null)
            {
                int kmax = ljbox.K;
                paragraph.Bold(true).Add("Ljung-Box and Box-Pierce tests on square residuals: ").Bold(false).NewLine();
                Table ljtable = new Table();
                ljtable.ColumnsCount = 7;
                Table.TableRow row = ljtable.AddRow();
                row.Header.Add(new ForeColor(5));
                row.Items[0] = new TextItem("Lag");
                row.Items[1] = new TextItem("Autocorrelation");
                row.Items[2] = new TextItem("Standard deviation");
                row.Items[3] = new TextItem("Ljung-Box test");
                row.Items[4] = new TextItem("P-Value");
                row.Items[5] = new TextItem("Box-Pierce test");
                row.Items[6] = new TextItem("P-Value");
                for (int k = 1; k <= kmax; ++k)
                {
                    row = ljtable.AddRow();
                    row.Items[0] = new TextItem(k);
                    double se = 1.0 / Math.Sqrt(m_stats.Statistics.ObsCount);
                    bool out_of_bounds = Math.Abs(sacorrs.AutoCorrelation(k)) > se;
                    TextFragment f = new TextFragment();
                    if (out_of_bounds)
                    {
                        f.Bold(true).Add(sacorrs.AutoCorrelation(k).ToString(S_FMT)).Bold(false);
                    }
                    else
                    {
                        f.Add(sacorrs.AutoCorrelation(k).ToString(S_FMT));
                    }

                    row.Items[1] = f;
                    row.Items[2] = new TextItem(se.ToString(S_FMT));
                    // Uses the same hyperparameter cut-off as the plain-residual table, and leaves
                    // K on both on-square tests set to the last lag displayed.
                    if (k > m_stats.HyperParametersCount)
                    {
                        ljbox.K = k;
                        boxp.K = k;
                        if (ljbox.IsValid)
                        {
                            row.Items[3] = new TextItem(ljbox.Value.ToString(S_FMT));
                            row.Items[4] = this.PValue(ljbox.PValue);
                        }
                        if (boxp.IsValid)
                        {
                            row.Items[5] = new TextItem(boxp.Value.ToString(S_FMT));
                            row.Items[6] = this.PValue(boxp.PValue);
                        }
                    }
                }
                paragraph.Add(ljtable).NewLine();
            }

            return paragraph;
        }

        /// <summary>
        /// Picks one of three colours: with thresholds 0.01 and 0.1, a p-value of 0.005 gets colour
        /// 1, 0.05 gets colour 2 and 0.3 gets colour 3. The colour is reset to 0 after the number.
        /// </summary>
        private TextFragment PValue(double val)
        {

            TextFragment frag = new TextFragment();
            if (val < m_badthreshold)
                frag.ForeColor(1).Add(val.ToString(S_FMT)).ForeColor(0);
            else if (val < m_goodthresohold)
                frag.ForeColor(2).Add(val.ToString(S_FMT)).ForeColor(0);
            else
                frag.ForeColor(3).Add(val.ToString(S_FMT)).ForeColor(0);
            return frag;
        }

        /// <summary>
        /// Writes the value in the given colour without resetting it afterwards, so the colour
        /// carries into whatever is added next to the same fragment.
        /// </summary>
        private TextFragment Number(double val, int icolor)
        {
            TextFragment frag = new TextFragment();
            frag.ForeColor(icolor).Add(val.ToString(S_FMT));
            return frag;
        }

        /// <summary>
        /// Same as the two-argument overload, with optional bold that is turned off again after the
        /// number.
        /// </summary>
        private TextFragment Number(double val, int icolor, bool bold)
        {
            TextFragment frag = new TextFragment();
            if (bold)
                frag.Bold(true).ForeColor(icolor).Add(val.ToString(S_FMT)).Bold(false);
            else
                frag.ForeColor(icolor).Add(val.ToString(S_FMT));
            return frag;
        }

        /// <summary>
        /// Formats a bracketed interval [d1;d2] from quantiles of the distribution. The two-sided
        /// case mirrors the lower quantile around zero, and the one-sided case keeps d1 at 0.
        /// </summary>
        private TextFragment Interval(CylaTec.DStats.IDistribution dist, double p, bool twosided)
        {
            TextFragment frag = new TextFragment();
            double d1 = 0.0, d2 = 0.0;
            if (twosided)
            {
                d1 = dist.ProbabilityInverse(p / 2.0, CylaTec.DStats.ProbabilityType.Lower);
                d2 = -d1;
            }
            else
            {
                d2 = dist.ProbabilityInverse((p / 2.0), CylaTec.DStats.ProbabilityType.Upper);
            }

            frag.Add('['); frag.Add(d1.ToString(T_FMT)); frag.Add(';'); frag.Add(d2.ToString(T_FMT)); frag.Add(']');
            return frag;
        }




    }
}
