/*
 * Renders statistical diagnostics on a residual series as HTML inside the control's embedded web
 * browser. A caller passes residuals to one of the SetResiduals overloads, which builds an
 * NIIDTest into m_stats and redraws at once. DisplayRslts then collects summary sections, detail
 * sections or both in an HTMLStream, chosen by Option, and writes the finished string into a
 * freshly opened document. Every section reads its tests from the shared m_stats object. Several
 * sections change test settings (the runs Kind, the Ljung-Box K) while reading them, so the state
 * of m_stats after a render depends on the last section drawn.
 */
using System;
using System.Windows.Forms;
using CylaTec.TimeSeries.SimpleTS.Data;
using CylaTec.Stats;
using CylaTec.Utilities;
using CylaTec.Data;

namespace LORVOTRA {

    public partial class ResidualsStatsView : UserControl {
        /// <summary>
        /// Document opened by DisplayRslts or Reset; it stays null until one of them runs, and
        /// ScrollResults checks for that.
        /// </summary>
        HtmlDocument m_doc;
        /// <summary>
        /// Stays null until a SetResiduals overload runs; every show method dereferences it, so
        /// DisplayRslts needs residuals set first.
        /// </summary>
        NIIDTest m_stats = null;
        /// <summary>
        /// Chooses the sections DisplayRslts writes; changing it does not redraw by itself.
        /// </summary>
        ResidualsStatsOption m_option;

        /// <summary>
        /// Lag count remembered by the LjungBoxCount setter.
        /// </summary>
        private int m_k;
        /// <summary>
        /// Seasonal lag count remembered by the SeasonalLjungBoxCount setter.
        /// </summary>
        private int m_ks;

        public ResidualsStatsView() {
           InitializeComponent();
        }

        /// <summary>
        /// Uses the caller's frequency and hyper-parameter count nhp, and passes false as the last
        /// NIIDTest argument, where the TSData overload passes true.
        /// </summary>
        public void SetResiduals(IDataSet data, int freq, int nhp) {
            m_stats = new NIIDTest(data, freq, nhp, false);

            DisplayRslts();
        }

        /// <summary>
        /// Takes the frequency from the series' start period instead of a separate argument.
        /// </summary>
        public void SetResiduals(TSData data, int nhp) {
            m_stats = new NIIDTest(data.Values,data.Start.Frequency, nhp, true);

            DisplayRslts();
        }

        public void DisplayRslts() {
            // OpenNew(false) replaces whatever the browser showed, so each render starts from an
            // empty page.
            m_doc = this.webBrowser.Document.OpenNew(false);

            // All HTML is accumulated here and written with a single Write at the end.
            HTMLStream stream = new HTMLStream();

            // Three cases follow: Summary writes only the summary; Detail writes a rule, a Details
            // header and the details; any other value writes the summary followed directly by the
            // details, without that header.
            if (m_option != ResidualsStatsOption.Detail) {
                stream.AddHeader(3, "Summary");

                showdistributionsummary(stream);
                stream.AddBreak();
                showindependencesummary(stream);
                stream.AddBreak();
                showrandomnesssummary(stream);
                stream.AddBreak();
                showlinearitysummary(stream);
            }

            if (m_option == ResidualsStatsOption.Detail) {
                stream.AddBreak();
                stream.AddHorizontalRule();
                stream.AddHeader(3, "Details");
            }

            if (m_option != ResidualsStatsOption.Summary) {
                showstatistics(stream);
                stream.AddBreak();
                showdistribution(stream);
                stream.AddBreak();
                showindependence(stream);
                stream.AddBreak();
                showrandomness(stream);
                stream.AddBreak();
                showlinearity(stream);
            }

            m_doc.Write(stream.ToString());
        }

        /// <summary>
        /// Builds a table with a header row and one row per lag from 1 to the test's current K.
        /// </summary>
        private void showlinearity(HTMLStream stream) {
            LjungBoxTest lbtoSq = m_stats.LjungBoxOnSquare;
            AutoCorrelations ac = m_stats.AutoCorrelations;

            if (lbtoSq != null) {
                stream.AddHeader(4, "4 - Linearity");
                stream.AddText("<b>Ljung-Box tests on square residuals :</b>");
                stream.AddBreak();

                // Read before the loop, because the loop rewrites lbtoSq.K.
                int k = lbtoSq.K;

                string[,] ret = new string[k + 1, 5];

                ret[0, 0] = "Lag";
                ret[0, 1] = "Autocorrelation";
                ret[0, 2] = "Standard deviation";
                ret[0, 3] = "Ljung-Box test";
                ret[0, 4] = "P-Value";

                for (int i = 1; i <= k; ++i) {
                    ret[i, 0] = i.ToString();

                    // Band of 1/sqrt(n): with 100 observations it is 0.1000, so a lag whose
                    // autocorrelation is -0.15 is printed in bold.
                    double s = 1.0 / Math.Sqrt((double)m_stats.Statistics.ObsCount);

                    // These autocorrelation values come from m_stats.AutoCorrelations.
                    if (Math.Abs(ac.AutoCorrelation(i)) > s)
                        ret[i, 1] = "<b>" + ac.AutoCorrelation(i).ToString("F4") + "<b>";
                    else
                        ret[i, 1] = ac.AutoCorrelation(i).ToString("F4");

                    ret[i, 2] = s.ToString("F4");

                    // Lags up to the hyper-parameter count get blank test cells. Later lags set K
                    // to the row's lag, so Value and PValue give the statistic at that lag. With
                    // nhp = 2 and k = 6, rows 1 and 2 are blank, rows 3 to 6 are filled, and K
                    // ends at 6, its starting value.
                    if (i > m_stats.HyperParametersCount) {
                        lbtoSq.K = i;
                        
                            ret[i, 3] = lbtoSq.Value.ToString("F4");
                            ret[i, 4] = lbtoSq.PValue.ToString("F4");
                    } else {
                        ret[i, 3] = "";
                        ret[i, 4] = "";
                    }
                }

             stream.AddTable(null, ret);
            }
        }

        private void showrandomness(HTMLStream stream) {
            TestofRuns rt = m_stats.Runs;
            TestofUDRuns rt2 = m_stats.UpAndDownRuns;

            if (rt != null && rt2 != null) {
                stream.AddHeader(4, "3 - Randomness");
                stream.AddText("<b>Runs around the mean</b>");
                stream.AddBreak();

                // Kind selects which statistic Value, PValue and Distribution report. It is set to
                // Number before the number row and to Length before the length row, and it stays
                // at Length afterwards.
                rt.Kind = RunsTestKind.Number;

                stream.AddText("Number of values above the central value : " + m_stats.Runs.PCount);
                stream.AddBreak();
                stream.AddText("Number of values below the central value : " + m_stats.Runs.MCount);
                stream.AddBreak();
                stream.AddText("Number of runs : " + rt.RunsCount(0));
                stream.AddBreak();
                stream.AddBreak();

                string[,] ret = new string[3, 4];

                ret[0, 0] = "Test";
                ret[0, 1] = "Value";
                ret[0, 2] = "P-Value";
                ret[0, 3] = "Distribution";
                ret[1, 0] = "Number";
                ret[2, 0] = "Length";

                ret[1, 1] = rt.Value.ToString("F4");
                ret[1, 2] = rt.PValue.ToString("F4");
                // The label shows the mean and the standard deviation, taken as the square root of
                // the variance.
                ret[1, 3] = "Normal(" + rt.Distribution.Expectation.ToString("F4") + ";" + Math.Sqrt(m_stats.Runs.Distribution.Variance).ToString("F4") + ")";

                rt.Kind = RunsTestKind.Length;

                ret[2, 1] = rt.Value.ToString("F4");
                ret[2, 2] = rt.PValue.ToString("F4");
                // The degrees-of-freedom label uses the observation count here, and the count
                // minus one for up-and-down runs below.
                ret[2, 3] = "Chi2(" + m_stats.Statistics.ObsCount.ToString() + ")";

               stream.AddTable(null, ret);

                stream.AddBreak();
                stream.AddText("<b>Up and down runs</b>");
                stream.AddBreak();

                // Same Kind toggling as above, now on the up-and-down runs test.
                rt2.Kind = RunsTestKind.Number;

                ret = new string[3, 4];

                ret[0, 0] = "Test";
                ret[0, 1] = "Value";
                ret[0, 2] = "P-Value";
                ret[0, 3] = "Distribution";
                ret[1, 0] = "Number";
                ret[2, 0] = "Length";

                ret[1, 1] = rt2.Value.ToString("F4");
                ret[1, 2] = rt2.PValue.ToString("F4");
                ret[1, 3] = "Normal(" + rt2.Distribution.Expectation.ToString("F4") + ";" + Math.Sqrt(rt2.Distribution.Variance).ToString("F4") + ")";

                rt2.Kind = RunsTestKind.Length;

                ret[2, 1] = rt2.Value.ToString("F4");
                ret[2, 2] = rt2.PValue.ToString("F4");
                ret[2, 3] = "Chi2(" + (m_stats.Statistics.ObsCount - 1 ).ToString() + ")";

                stream.AddTable(null, ret);
            }
        }

        /// <summary>
        /// The heading is always written. The Durbin-Watson value and the residual Ljung-Box table
        /// need autocorrelations; the seasonal table needs both the autocorrelations and the
        /// seasonal test.
        /// </summary>
        private void showindependence(HTMLStream stream) {
            AutoCorrelations ac = m_stats.AutoCorrelations;
            LjungBoxTest lbtoSq = m_stats.LjungBox;

            stream.AddHeader(4, "2 - Independence tests");

            if (ac != null) {
                stream.AddText("<b>Durbin-Watson :</b>");
                stream.AddBreak();

                stream.AddText(ac.DurbinWatson.ToString());
                stream.AddBreak();
                stream.AddBreak();

                if (lbtoSq != null) {
                    // Captured before the loop changes K row by row.
                    int k = lbtoSq.K;

                    stream.AddText("<b>Ljung-Box tests on residuals :</b>");
                    stream.AddBreak();

                    string[,] ret = new string[k + 1, 5];

                    ret[0, 0] = "Lag";
                    ret[0, 1] = "Autocorrelation";
                    ret[0, 2] = "Standard deviation";
                    ret[0, 3] = "Ljung-Box test";
                    ret[0, 4] = "P-Value";

                    for (int i = 1; i <= k; ++i) {
                        ret[i, 0] = i.ToString();

                        double s = 1.0 / Math.Sqrt((double)m_stats.Statistics.ObsCount);

                        if (Math.Abs(ac.AutoCorrelation(i)) > s)
                            ret[i, 1] = "<b>" + ac.AutoCorrelation(i).ToString("F4") + "<b>";
                        else
                            ret[i, 1] = ac.AutoCorrelation(i).ToString("F4");

                        ret[i, 2] = s.ToString("F4");

                        // When IsValid is false for a lag, that row's test cells are left unset
                        // (null in the array) rather than set to empty strings.
                        if (i > m_stats.HyperParametersCount) {
                            lbtoSq.K = i;
                            if (lbtoSq.IsValid) {
                                ret[i, 3] = lbtoSq.Value.ToString("F4");
                                ret[i, 4] = lbtoSq.PValue.ToString("F4");
                            }
                        } else {
                            ret[i, 3] = "";
                            ret[i, 4] = "";
                        }
                    }

                    stream.AddTable(null, ret);
                }
            }

            LjungBoxTest plttoSq = m_stats.SeasonalLjungBox;

            if (ac != null && plttoSq != null) {
                int k = plttoSq.K;

                stream.AddBreak();
                stream.AddText("<b>Ljung-Box tests on seasonal residuals :</b>");
                stream.AddBreak();

                string[,] ret = new string[k + 1, 5];

                ret[0, 0] = "Lag";
                ret[0, 1] = "Autocorrelation";
                ret[0, 2] = "Standard deviation";
                ret[0, 3] = "Ljung-Box test";
                ret[0, 4] = "P-Value";

                // Seasonal rows step by the frequency: with f = 12 and k = 3, the rows show lags
                // 12, 24 and 36 and the autocorrelations at those lags.
                int f = m_stats.Frequency;

                for (int i = 1; i <= k; ++i) {
                    ret[i, 0] = (i * f).ToString();

                    double s = 1.0 / Math.Sqrt((double)m_stats.Statistics.ObsCount);

                    if (Math.Abs(ac.AutoCorrelation(i * f)) > s)
                        ret[i, 1] = "<b>" + ac.AutoCorrelation(i * f).ToString("F4") + "<b>";
                    else
                        ret[i, 1] = ac.AutoCorrelation(i * f).ToString("F4");

                    ret[i, 2] = s.ToString("F4");

                    // The first seasonal row has blank test cells; the statistics start at i = 2,
                    // with K set to i.
                    if (i > 1) {
                        plttoSq.K = i;
                        if (plttoSq.IsValid) {
                            ret[i, 3] = plttoSq.Value.ToString("F4");
                            ret[i, 4] = plttoSq.PValue.ToString("F4");
                        }
                    } else {
                        ret[i, 3] = "";
                        ret[i, 4] = "";
                    }
                }

                stream.AddTable(null, ret);
            }
        }

        /// <summary>
        /// Writes two tables: the mean with its t-test, then skewness, kurtosis and the joint
        /// normality test.
        /// </summary>
        private void showdistribution(HTMLStream stream) {
            stream.AddHeader(4, "2 - Distribution");

            string[,] ret = new string[2, 4];

            ret[0, 0] = "Value";
            ret[0, 1] = "Standard deviation";
            ret[0, 2] = "T-Stat";
            ret[0, 3] = "P-Value";

            ret[1, 0] = m_stats.Statistics.Average.ToString("F4");
            double s = m_stats.Statistics.Stdev;

            // Without a mean test, the t-stat and p-value cells are blanked, but the
            // standard-deviation cell stays unset.
            if (m_stats.MeanTest != null) {
                ret[1, 1] = m_stats.MeanTest.Stdev.ToString("F4");
                ret[1, 2] = m_stats.MeanTest.Value.ToString("F4");
                ret[1, 3] = m_stats.MeanTest.PValue.ToString("F4");
            } else {
                ret[1, 2] = "";
                ret[1, 3] = "";
            }

            stream.AddBreak();
            stream.AddText("<b>Mean :</b>");

            stream.AddTable(null, ret);

            ret = new string[4, 4];

            ret[0, 0] = "Test";
            ret[0, 1] = "Value";
            ret[0, 2] = "P-Value";
            ret[0, 3] = "Distribution";
            ret[0, 0] = "Test";
            ret[1, 0] = "Skewness";
            ret[2, 0] = "Kurtosis";
            ret[3, 0] = "Joint test (Doornik-Hansen)";

            if (m_stats.Skewness != null) {
                ret[1, 1] = m_stats.Skewness.Value.ToString("F4");
                ret[1, 2] = m_stats.Skewness.PValue.ToString("F4");
                // Skewness is labelled as centred on 0 and kurtosis as centred on 3, each with a
                // standard deviation of sqrt(variance).
                ret[1, 3] = "Normal(0;" + Math.Sqrt(m_stats.Skewness.Distribution.Variance).ToString("F4") + ")";
            } else {
                ret[1, 1] = "";
                ret[1, 2] = "";
                ret[1, 3] = "";
            }

            if (m_stats.Kurtosis != null) {
                ret[2, 1] = m_stats.Kurtosis.Value.ToString("F4");
                ret[2, 2] = m_stats.Kurtosis.PValue.ToString("F4");
                ret[2, 3] = "Normal(3;" + Math.Sqrt(m_stats.Kurtosis.Distribution.Variance).ToString("F4") + ")";
            } else {
                ret[2, 1] = "";
                ret[2, 2] = "";
                ret[2, 3] = "";
            }

            if (m_stats.NormalityTest != null) {
                ret[3, 1] = m_stats.NormalityTest.Value.ToString("F4");
                ret[3, 2] = m_stats.NormalityTest.PValue.ToString("F4");
                // The joint test is labelled with a fixed two degrees of freedom.
                ret[3, 3] = "Chi2(2)";
            } else {
                ret[3, 1] = "";
                ret[3, 2] = "";
                ret[3, 3] = "";
            }

            stream.AddBreak();
            stream.AddText("<b>Normality :</b>");

            stream.AddTable(null, ret);
        }

        /// <summary>
        /// Prints the raw sum of squares, the MSE and its square root, unformatted.
        /// </summary>
        private void showstatistics(HTMLStream stream) {
            stream.AddHeader(4, "1 - Statistics");

            // SS et MSE
            double ss = m_stats.Statistics.SumSquare;

            stream.AddText("<b>Sum of squares :</b>");
            stream.AddBreak();
            stream.AddText(ss.ToString());
            stream.AddBreak();
            stream.AddBreak();

            // Divides by the observation count minus the hyper-parameters: SS = 50, n = 102 and
            // nhp = 2 give MSE 0.5 and standard error 0.7071. Because ss is a double, equal counts
            // yield Infinity or NaN instead of throwing.
            double mse = ss / (m_stats.Statistics.ObsCount - m_stats.HyperParametersCount);

            stream.AddText("<b>MSE :</b>");
            stream.AddBreak();
            stream.AddText(mse.ToString());
            stream.AddBreak();
            stream.AddBreak();

            // std
            double std = Math.Sqrt(mse);

            stream.AddText("<b>Standard Error :</b>");
            stream.AddBreak();
            stream.AddText(std.ToString());
            stream.AddBreak();
            stream.AddBreak();
        }

        /// <summary>
        /// Blanks the display but keeps m_stats, so a later DisplayRslts can redraw the same
        /// results.
        /// </summary>
        public void Reset() {
            m_doc = this.webBrowser.Document.OpenNew(false);
        }

        #region options
        /// <summary>
        /// The setter only stores the value; call DisplayRslts to apply it.
        /// </summary>
        public ResidualsStatsOption Option {
            get { return m_option; }
            set { m_option = value; }
        }

        /// <summary>
        /// The setter forwards the value to m_stats.K only when a test object exists. SetResiduals
        /// does not pass m_k to the NIIDTest it creates, so a value set earlier reaches m_stats
        /// only when the setter runs again.
        /// </summary>
        public int LjungBoxCount {
            get { return m_k; }
            set {
                m_k = value;

                if (m_stats != null)
                    m_stats.K = m_k;
            }
        }

        /// <summary>
        /// Same pattern as LjungBoxCount, forwarding to m_stats.sK.
        /// </summary>
        public int SeasonalLjungBoxCount {
            get { return m_ks; }
            set {
                m_ks = value;

                if (m_stats != null)
                    m_stats.sK = m_ks;
            }
        }
        #endregion

        #region private
        /// <summary>
        /// Each row holds one p-value coloured by showpval; a missing test gives an empty cell.
        /// </summary>
        private void showdistributionsummary(HTMLStream stream) {
            stream.AddHeader(4, "1. Normality");

            string[,] ret = new string[4, 2];

            ret[0, 0] = "Mean";
            ret[1, 0] = "Skewness";
            ret[2, 0] = "Kurtosis";
            ret[3, 0] = "Normality";

            if (m_stats.MeanTest != null)
                ret[0, 1] = showpval(m_stats.MeanTest.PValue);
            else
                ret[0, 1] = "";

            if (m_stats.Skewness != null)
                ret[1, 1] = showpval(m_stats.Skewness.PValue);
            else
                ret[1, 1] = "";

            if (m_stats.Kurtosis != null)
                ret[2, 1] = showpval(m_stats.Kurtosis.PValue);
            else
                ret[2, 1] = "";

            if (m_stats.NormalityTest != null)
                ret[3, 1] = showpval(m_stats.NormalityTest.PValue);
            else
                ret[3, 1] = "";

            stream.AddTable(null, ret);
        }

        private void showindependencesummary(HTMLStream stream) {
            stream.AddHeader(4, "2. Independence");

            // One Durbin-Watson row plus one row per Ljung-Box test present: three rows when both
            // exist.
            int k = 1;

            if (m_stats.LjungBox != null)
                ++k;
            if (m_stats.SeasonalLjungBox != null)
                ++k;

            string[,] ret = new string[k, 2];

            ret[0, 0] = "Durbin-Watson";

            double dw = m_stats.AutoCorrelations.DurbinWatson;

            // Bands on the distance from 2: under 0.3 is green, 0.5 or more is red, otherwise
            // orange. For example, dw = 1.6 lies 0.4 away, so it is orange.
            if (Math.Abs(dw - 2.0) < 0.3)
                ret[0, 1] = "<font style='background-color:lightgreen'>" + dw.ToString("F4") + "</font>";
            else if (Math.Abs(dw - 2.0) >= 0.5)
                ret[0, 1] = "<font style='background-color:red'>" + dw.ToString("F4") + "</font>";
            else
                ret[0, 1] = "<font style='background-color:orange'>" + dw.ToString("F4") + "</font>";

            // Next free row, so the seasonal row moves up to row 1 when the residual Ljung-Box
            // test is absent.
            int j = 1;

            if (m_stats.LjungBox != null) {
                ret[j, 0] = "Ljunk-Box(" + m_stats.LjungBox.K.ToString() + ")";
                ret[j, 1] = showpval(m_stats.LjungBox.PValue);
                ++j;
            }

            if (m_stats.SeasonalLjungBox != null) {
                ret[j, 0] = "Ljunk-Box on seasonality(" + m_stats.SeasonalLjungBox.K.ToString() + ")";
                ret[j, 1] = showpval(m_stats.SeasonalLjungBox.PValue);
            }

            stream.AddTable(null, ret);
        }

        private void showrandomnesssummary(HTMLStream stream) {
            stream.AddHeader(4, "3. Randomness");

            string[,] ret = new string[4, 2];

            ret[0, 0] = "Runs around the mean : number";
            ret[1, 0] = "Runs around the mean : length";
            ret[2, 0] = "Up and Down runs : number";
            ret[3, 0] = "Up and Down runs : length";

            // Kind is switched before each PValue read and left at Length; the detail section sets
            // Kind again before it reads.
            if (m_stats.Runs != null) {
                m_stats.Runs.Kind = RunsTestKind.Number;
                ret[0, 1] = showpval(m_stats.Runs.PValue);
                m_stats.Runs.Kind = RunsTestKind.Length;
                ret[1, 1] = showpval(m_stats.Runs.PValue);
            } else {
                ret[0, 1] = "";
                ret[1, 1] = "";
            }

            if (m_stats.UpAndDownRuns != null) {
                m_stats.UpAndDownRuns.Kind = RunsTestKind.Number;
                ret[2, 1] = showpval(m_stats.UpAndDownRuns.PValue);
                m_stats.UpAndDownRuns.Kind = RunsTestKind.Length;
                ret[3, 1] = showpval(m_stats.UpAndDownRuns.PValue);
            } else {
                ret[2, 1] = "";
                ret[3, 1] = "";
            }

            stream.AddTable(null, ret);
        }

        /// <summary>
        /// The whole section, heading included, is skipped when there is no test on squares.
        /// </summary>
        private void showlinearitysummary(HTMLStream stream) {
            if (m_stats.LjungBoxOnSquare != null) {
                stream.AddHeader(4, "4. Linearity");

                string[,] ret = new string[1, 2];

                ret[0, 0] = "Ljunk-Box on squares(" + m_stats.LjungBoxOnSquare.K.ToString() + ")";
                ret[0, 1] = showpval(m_stats.LjungBoxOnSquare.PValue);

                stream.AddTable(null, ret);
            }
        }

        /// <summary>
        /// Colours by the absolute p-value: 0.01 or less is red, above 0.1 is green, otherwise
        /// orange. So 0.05 is orange and exactly 0.01 is red.
        /// </summary>
        private string showpval(double pval) {
            if (Math.Abs(pval) <= 0.01) {
                return "<font style='background-color:red'>" + pval.ToString("F4") + "</font>";
            } else if (Math.Abs(pval) > 0.1) {
                return "<font style='background-color:lightgreen'>" + pval.ToString("F4") + "</font>";
            }

            return "<font style='background-color:orange'>" + pval.ToString("F4") + "</font>";
        }

        /// <summary>
        /// Update runs before scrolling; the scroll is skipped when no document has been opened or
        /// pos is 0.
        /// </summary>
        private void ScrollResults(int pos) {
            webBrowser.Update();

            if (m_doc != null && pos != 0)
                m_doc.Window.ScrollTo(0, pos);
        }

        private delegate void InvokeDisplay();
        #endregion
    }
}
