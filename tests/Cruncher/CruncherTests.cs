/*
 * Drives the batch console end to end. The constructor writes a workspace into a fresh temp
 * folder: its processing file, a calendar, a variables file and a separate series file for the
 * linked item. Run invokes the program's entry point with console output captured. The tests check
 * the printed statuses, the rewritten processing file and its .bak, the CSV and diagnostics
 * outputs, and the active context. Dispose removes the output factories Main adds to the SAManager
 * singleton, restores the active context taken at construction and deletes the folder.
 */
using System;
using System.Globalization;
using System.IO;
using System.Text;
using System.Xml.Serialization;
using CylaTec.SeasonalAdjustment;
using CylaTec.SeasonalAdjustment.SAProcessing;
using CylaTec.TimeSeries.SimpleTS.Regression;
using CylaTec.TSOutputs;
using WSACruncher;
using Xunit;

namespace Tests.Cruncher
{
    /// <summary>
    /// Runs the batch console's Main on a workspace written by hand in a temp folder: the workspace
    /// file, its SAProcessing folder with one processing of two items carrying their own data and a
    /// third linked to a series file of the Xml provider (60 observations saved, 108 in the file), a
    /// calendar and a user variable.
    /// </summary>
    public class CruncherTests : IDisposable
    {
        readonly string m_dir;
        readonly string m_ws;
        readonly string m_proc;
        /// <summary>
        /// Captured before any run, since Main's workspace loading replaces the active context;
        /// Dispose puts it back.
        /// </summary>
        readonly TSContext m_context = TSContext.ActiveContext;

        public CruncherTests()
        {
            // The "N" GUID format gives each test instance its own folder with no separators in
            // the name.
            m_dir = Path.Combine(Path.GetTempPath(), "cruncher_" + Guid.NewGuid().ToString("N"));
            m_ws = Path.Combine(m_dir, "ws.xml");
            string root = Path.Combine(m_dir, "ws");
            Directory.CreateDirectory(Path.Combine(root, "SAProcessing"));
            Directory.CreateDirectory(Path.Combine(root, "Calendars"));
            Directory.CreateDirectory(Path.Combine(root, "Variables"));
            // The workspace names processing proc1, calendar file cal and variables file vars.xml;
            // their files sit under the "ws" folder next to ws.xml.
            File.WriteAllText(m_ws,
                "<demetraWorkspace xmlns=\"ec/tss.demetra\">\n" +
                "  <saProcessing><processing><name>proc1</name></processing></saProcessing>\n" +
                "  <calendars><name>cal</name></calendars>\n" +
                "  <variables><file>vars.xml</file></variables>\n" +
                "</demetraWorkspace>\n");
            // One national calendar, "be", with one fixed day; a test later looks it up by that
            // name in the active context.
            File.WriteAllText(Path.Combine(root, "Calendars", "cal.xml"),
                "<calendars xmlns=\"ec/tss.core\"><nationalCalendar name=\"be\"><specialDayEvent>" +
                "<fixedDay><month>July</month><day>21</day></fixedDay></specialDayEvent></nationalCalendar></calendars>\n");
            // A static variable "x1" with 120 monthly values, looked up later by name.
            File.WriteAllText(Path.Combine(root, "Variables", "vars.xml"),
                "<tsVariables xmlns=\"ec/tss.core\"><staticTSVariable name=\"x1\"><tsdata>" +
                "<freq>12</freq><firstYear>2000</firstYear><firstPeriod>1</firstPeriod><data>" + Data(3, 120) +
                "</data></tsdata></staticTSVariable></tsVariables>\n");
            string gamma = Path.Combine(m_dir, "gamma.xml");
            // Seed 5 is also used for the gamma item, so the first 60 values in this file match
            // the 60 stored in the item and the file adds 48 more.
            File.WriteAllText(gamma, "<tsData xmlns=\"ec/tss.core\"><freq>12</freq><firstYear>2000</firstYear>" +
                "<firstPeriod>1</firstPeriod><data>" + Data(5, 108) + "</data></tsData>");
            m_proc = Path.Combine(root, "SAProcessing", "proc1.xml");
            // One specification, spec1: automatic transform and a (0 1 1)(0 1 1) ARIMA, shared by
            // all three items through defaultMethod.
            File.WriteAllText(m_proc,
                "<saProcessing xmlns=\"ec/tss.sa\">\n" +
                "  <trsSpec name=\"spec1\">\n" +
                "    <transformSpec xmlns=\"ec/tss.tramoseats\"><auto /></transformSpec>\n" +
                "    <arimaSpec xmlns=\"ec/tss.tramoseats\"><spec><p>0</p><d>1</d><q>1</q><bp>0</bp><bd>1</bd><bq>1</bq></spec></arimaSpec>\n" +
                "    <decompositionSpec xmlns=\"ec/tss.tramoseats\" />\n" +
                "  </trsSpec>\n" +
                "  <items>\n" + Item("alpha", 1, null) + Item("beta", 2, null) + Item("gamma", 5, gamma) + "  </items>\n" +
                "</saProcessing>\n");
        }

        public void Dispose()
        {
            // Main registers its two csv factories on the shared manager at each run.
            SAManager.Instance.Output.Clear();
            // Loading a workspace makes its context the active one.
            TSContext.ActiveContext = m_context;
            // A failed deletion is ignored so that cleanup cannot fail a test.
            try { Directory.Delete(m_dir, true); } catch { }
        }

        static string Item(string name, int seed, string xmlfile)
        {
            // Only linked items get the source and identifier attributes; they store 60 values,
            // while unlinked items store 96.
            string link = xmlfile == null ? "" : " source=\"Xml\" identifier=\"" + xmlfile + "\"";
            return "    <saItem defaultMethod=\"spec1\"><series name=\"" + name + "\"" + link + "><tsdata xmlns=\"ec/tss.core\">" +
                "<freq>12</freq><firstYear>2000</firstYear><firstPeriod>1</firstPeriod><data>" + Data(seed, xmlfile == null ? 96 : 60) +
                "</data></tsdata></series></saItem>\n";
        }

        /// <summary>
        /// Space-separated values with the same trend and sine as the other tests but no cosine
        /// term.
        /// </summary>
        static string Data(int seed, int n)
        {
            Random rnd = new Random(seed);
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < n; ++i)
            {
                if (i > 0)
                    sb.Append(' ');
                double x = 100 + 0.3 * i + 8 * Math.Sin(2 * Math.PI * i / 12) + rnd.NextDouble() - 0.5;
                // The "R" format with the invariant culture writes each double so it reads back
                // exactly, whatever the machine's culture.
                sb.Append(x.ToString("R", CultureInfo.InvariantCulture));
            }
            return sb.ToString();
        }

        string Out(string name)
        {
            return Path.Combine(m_dir, name);
        }

        /// <summary>
        /// Runs the program's entry point and gives what it printed.
        /// </summary>
        static string Run(params string[] args)
        {
            // The console is redirected to a string, and the finally block restores it even if the
            // entry point throws.
            TextWriter old = Console.Out;
            StringWriter sw = new StringWriter();
            Console.SetOut(sw);
            try
            {
                // The entry point is found through the assembly holding WSAConfig, and the
                // argument array goes in as a single parameter.
                typeof(WSAConfig).Assembly.EntryPoint.Invoke(null, new object[] { args });
            }
            finally
            {
                Console.SetOut(old);
            }
            return sw.ToString();
        }

        [Fact]
        public void NoArgumentsWritesTheDefaultParamsAndExits()
        {
            string cwd = Environment.CurrentDirectory;
            // With no arguments, Main writes wsacruncher.params to the current directory, so the
            // directory is switched to the temp folder and restored afterwards.
            Environment.CurrentDirectory = m_dir;
            try
            {
                Run();
            }
            finally
            {
                Environment.CurrentDirectory = cwd;
            }
            string file = Path.Combine(m_dir, "wsacruncher.params");
            WSAConfig cfg;
            using (StreamReader reader = new StreamReader(file))
                cfg = (WSAConfig)new XmlSerializer(typeof(WSAConfig)).Deserialize(reader);
            // The default file holds policy "parameters", the default matrix items and all series
            // codes, and no bundle attribute.
            Assert.Equal("parameters", cfg.policy);
            Assert.Equal(CsvMatrixOutputConfiguration.defOutput, cfg.Matrix);
            Assert.Equal(CsvSAOutputConfiguration.allOutput, cfg.TSMatrix);
            Assert.DoesNotContain("bundle=", File.ReadAllText(file));
            // Nothing processed.
            Assert.False(File.Exists(Path.ChangeExtension(m_proc, "bak")));
        }

        [Fact]
        public void ProcessingIsRefreshedSavedAndWrittenAsCsv()
        {
            string original = File.ReadAllText(m_proc);
            string output = Run(m_ws, "-d", Out("out"));

            // Each item's name is printed with its status on the next line; carriage returns are
            // removed so the check also works with CRLF output.
            Assert.Contains("alpha\nValid", output.Replace("\r", ""));
            Assert.Contains("beta\nValid", output.Replace("\r", ""));
            Assert.Contains("gamma\nValid", output.Replace("\r", ""));
            // The processing file is rewritten with its results, the old one kept as .bak.
            Assert.Equal(original, File.ReadAllText(Path.ChangeExtension(m_proc, "bak")));
            string saved = File.ReadAllText(m_proc);
            // Splitting on the attribute gives one more part than there are occurrences, so 3
            // means every item was saved as valid.
            Assert.Equal(3, saved.Split(new[] { "status=\"Valid\"" }, StringSplitOptions.None).Length - 1);
            // One csv per series code, one line per item; the matrix with a header and a row per item.
            foreach (string code in CsvSAOutputConfiguration.allOutput)
                Assert.True(File.Exists(Path.Combine(Out("out"), "proc1_" + code + ".csv")), code);
            string[] sa = File.ReadAllLines(Path.Combine(Out("out"), "proc1_sa.csv"));
            Assert.Equal(3, sa.Length);
            // Only the first line can carry a byte-order mark.
            Assert.StartsWith("alpha,12,2000,1,96,", sa[0].TrimStart('\uFEFF'));
            Assert.StartsWith("beta,12,2000,1,96,", sa[1]);
            // The linked series is refreshed from its file by the registered Xml provider.
            Assert.StartsWith("gamma,12,2000,1,108,", sa[2]);
            string[] matrix = File.ReadAllLines(Path.Combine(Out("out"), "proc1_m.csv"));
            // A header plus one row per item; the unlinked items span 1-2000 to 12-2007, 96
            // months.
            Assert.Equal(4, matrix.Length);
            Assert.StartsWith("series,span.start,span.end,span.n,", matrix[0]);
            Assert.Contains(",1-2000,12-2007,96,", matrix[1]);
            // No diagnostics without -t.
            Assert.False(File.Exists(Path.Combine(Out("out"), "proc1_diag.xml")));
            // The workspace's calendar and variable are the active context.
            Assert.NotNull(TSContext.ActiveContext.Calendars["be"]);
            Assert.NotNull(TSContext.ActiveContext.Variables["x1"]);

            // A second run reads the saved processing and keeps one backup: the first run's file.
            Run(m_ws, "-d", Out("out"));
            Assert.Equal(saved, File.ReadAllText(Path.ChangeExtension(m_proc, "bak")));
        }

        [Fact]
        public void ConfigFileReplacesTheOptionsAndEndsThem()
        {
            string cfg = Out("cfg.xml");
            File.WriteAllText(cfg,
                "<wsaConfig csvlayout=\"list\" bundle=\"1\"><diagnostics>true</diagnostics><policy>fixed</policy>" +
                "<output>" + Out("xout") + "</output><matrix><item>span.n</item><item>likelihood.bic</item></matrix>" +
                "<tsmatrix><series>sa</series><series>t</series></tsmatrix></wsaConfig>");
            // The -x file sets the output folder, so neither -d before it nor -d after it takes
            // effect.
            string output = Run(m_ws, "-d", Out("before"), "-x", cfg, "-d", Out("after"));

            Assert.False(Directory.Exists(Out("before")));
            Assert.False(Directory.Exists(Out("after")));
            // Bundles of one item.
            Assert.Contains("Processing bundle 2", output);
            string[] files = Array.ConvertAll(Directory.GetFiles(Out("xout")), Path.GetFileName);
            Array.Sort(files, StringComparer.Ordinal);
            // Ordinal sort gives a fixed order: diagnostics because it is true in the file, the
            // matrix, and only the sa and t series.
            Assert.Equal(new[] { "proc1_diag.xml", "proc1_m.csv", "proc1_sa.csv", "proc1_t.csv" }, files);
            Assert.Equal("span.n,likelihood.bic", File.ReadAllLines(Path.Combine(Out("xout"), "proc1_m.csv"))[0]);
        }

        [Fact]
        public void MatrixItemsComeFromTheFileOneALine()
        {
            string items = Out("items.txt");
            File.WriteAllText(items, "span.n\nlikelihood.bic\narima.bq\n");
            // The -m file gives one matrix item per line, and the header keeps their order.
            Run(m_ws, "-d", Out("out"), "-m", items);
            string[] matrix = File.ReadAllLines(Path.Combine(Out("out"), "proc1_m.csv"));
            Assert.Equal("span.n,likelihood.bic,arima.bq", matrix[0]);
            // Rows follow the items: alpha spans 96 months, beta's seasonal MA order is 1, and
            // gamma spans 108 months.
            Assert.StartsWith("96,", matrix[1]);
            Assert.EndsWith(",1", matrix[2]);
            Assert.StartsWith("108,", matrix[3]);
        }

        [Fact]
        public void PolicyWordChangesTheSavedRevisionPolicy()
        {
            // The hand-made items have no point specification yet: a first run estimates them all.
            Run(m_ws, "-d", Out("out"), "-p", "c");
            // Each run rewrites the processing with the policy it was given, so the saved
            // attribute reflects the last word.
            Assert.Contains("policy=\"Complete\"", File.ReadAllText(m_proc));
            Run(m_ws, "-d", Out("out"), "-p", "lastoutliers");
            Assert.Contains("policy=\"LastOutliers\"", File.ReadAllText(m_proc));
            Run(m_ws, "-d", Out("out"), "-p", "S");
            Assert.Contains("policy=\"Outliers_StochasticComponent\"", File.ReadAllText(m_proc));
            Run(m_ws, "-d", Out("out"), "-p", "fixed");
            Assert.Contains("policy=\"Fixed\"", File.ReadAllText(m_proc));
        }

        [Theory]
        [InlineData("f", EstimationPolicyType.Fixed)]
        [InlineData("parameters", EstimationPolicyType.Fixed)]
        [InlineData("Complete", EstimationPolicyType.FreeParameters)]
        [InlineData("o", EstimationPolicyType.Outliers)]
        [InlineData("L", EstimationPolicyType.LastOutliers)]
        [InlineData("stochastic", EstimationPolicyType.Outliers_StochasticComponent)]
        [InlineData("x", EstimationPolicyType.None)]
        public void PolicyWords(string word, EstimationPolicyType policy)
        {
            WSAConfig cfg = new WSAConfig();
            cfg.policy = word;
            // The policy string is mapped through the Policy property; these cases show single
            // letters, full words and case variants, and "x", an unknown word, gives None.
            Assert.Equal(policy, cfg.Policy);
        }

        [Fact]
        public void LayoutOptionTurnsTheSeriesFiles()
        {
            Run(m_ws, "-d", Out("h"), "-f", "h");
            Run(m_ws, "-d", Out("v"), "-f", "vtable");
            Run(m_ws, "-d", Out("l"), "-f", "other");
            string[] h = File.ReadAllLines(Path.Combine(Out("h"), "proc1_sa.csv"));
            string[] v = File.ReadAllLines(Path.Combine(Out("v"), "proc1_sa.csv"));
            string[] l = File.ReadAllLines(Path.Combine(Out("l"), "proc1_sa.csv"));
            // Dates across, one row per series.
            Assert.Equal(4, h.Length);
            Assert.StartsWith("alpha,", h[1]);
            // Dates down, one column per series.
            Assert.Equal(109, v.Length);
            Assert.Equal(",alpha,beta,gamma", v[0].TrimStart('\uFEFF'));
            // Anything else is the list.
            Assert.Equal(3, l.Length);
        }

        [Fact]
        public void DiagnosticsOptionWritesTheDiagnosticsXml()
        {
            // -t adds the diagnostics file, which the other tests show is absent by default.
            Run(m_ws, "-d", Out("out"), "-t");
            string diag = File.ReadAllText(Path.Combine(Out("out"), "proc1_diag.xml"));
            Assert.Contains("<id>proc1</id>", diag);
            // Series entries are named by position, series1 to series3, rather than by item name.
            Assert.Contains("name=\"series1\"", diag);
            Assert.Contains("name=\"series3\"", diag);
            Assert.Contains("name=\"regarima residuals\"", diag);
        }

        [Theory]
        [InlineData("-p", "zzz")]
        [InlineData("-f")]
        [InlineData("-d", "-t")]
        [InlineData("-q")]
        [InlineData("")]
        [InlineData("-m", "nofile.txt")]
        public void WrongOptionValuesPrintWrongArguments(params string[] opts)
        {
            // The workspace path always comes first, then the option set under test.
            string[] args = new string[opts.Length + 1];
            args[0] = m_ws;
            opts.CopyTo(args, 1);
            // Each bad option set prints only the error line, and nothing is processed or backed
            // up.
            Assert.Equal("Wrong arguments", Run(args).Trim());
            Assert.False(File.Exists(Path.ChangeExtension(m_proc, "bak")));
        }

        [Fact]
        public void UnreadableConfigFileIsReported()
        {
            File.WriteAllText(Out("bad.xml"), "<nothing/>");
            // A file without the expected configuration content reports the file error and then
            // the argument error.
            string output = Run(m_ws, "-x", Out("bad.xml"));
            Assert.Contains("Invalid configuration file", output);
            Assert.Contains("Wrong arguments", output);
        }
    }
}
