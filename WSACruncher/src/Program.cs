/*
 * Runs a command-line batch refresh of a saved workspace. Main builds default settings and lets
 * DecodeArgs change them or replace them from an XML file. It then loads the workspace, registers
 * series providers and two CSV output factories. For each processing entry it reloads the entry,
 * refreshes its data under the chosen policy, processes its items, writes it back and, if asked,
 * writes diagnostics. With no arguments it only writes the default settings to wsacruncher.params
 * and stops.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using CylaTec.Xml;
using CylaTec.Txt;
using CylaTec.Information;
using CylaTec.TSOutputs;
using CylaTec.TimeSeries.SimpleTS.Regression;
using CylaTec.SeasonalAdjustment.SAProcessing;
using CylaTec.SeasonalAdjustment;
using TSSXml.Calendar;
using TSSXml.Regression;
using TSSXml.SA;

namespace WSACruncher
{
    class Program
    {
        /// <summary>
        /// Workspace file to open; any argument without a leading dash replaces it, and the last
        /// such argument wins.
        /// </summary>
        static string File = @"My Documents\Demetra+\Workspace_1.xml";
        /// <summary>
        /// Shared settings; options change single fields of it, while -x swaps in a whole
        /// deserialized object.
        /// </summary>
        static WSAConfig Config;

        static void Main(string[] args)
        {
            DateTime st = DateTime.Now;
            // Must exist before DecodeArgs runs, which either edits it field by field or
            // serializes it as the template.
            Config = new WSAConfig();
            if (!DecodeArgs(args))
            {
                Console.WriteLine("Wrong arguments");
                return;
            }

            // No arguments means DecodeArgs only wrote the template settings file, so there is
            // nothing to process.
            if (args == null || args.Length == 0)
                return;
            // Create returns null when neither the current nor the older XML format can be read; a
            // workspace without processing entries also ends the run quietly.
            XmlWorkspace wks = XmlWorkspace.Create(File);
            if (wks==null || wks.saProcessing == null)
                return;

            // Register the missing providers
            // *****************************************************************************************
            CylaTec.TimeSeries.SimpleTS.Series.TSFactory.Instance.Add(XmlProvider.Instance);
            CylaTec.TimeSeries.SimpleTS.Series.TSFactory.Instance.Add(TxtProvider.Instance);
            CylaTec.TimeSeries.SimpleTS.Series.TSFactory.Instance.Add(CylaTec.TSW.TSWProvider.Instance);
            CylaTec.TimeSeries.SimpleTS.Series.TSFactory.Instance.Add(CylaTec.LORSAVAN.LORSAVANProvider.Instance);
            CylaTec.TimeSeries.SimpleTS.Series.TSFactory.Instance.Add(TSProviders.Excel.ExcelProvider.Instance);
            CylaTec.TimeSeries.SimpleTS.Series.TSFactory.Instance.Add(TSProviders.Odbc.OdbcProvider.Instance);
            CylaTec.TimeSeries.SimpleTS.Series.TSFactory.Instance.Add(TSProviders.RESTfulWS.RESTfulWSProvider.Instance);
            // *****************************************************************************************

            // register the tss output manager
            CsvSAOutputConfiguration cfgsa = new CsvSAOutputConfiguration();
            // Only a null Output leads to an Output folder under the workspace path, e.g.
            // C:\ws\Workspace_1\Output for C:\ws\Workspace_1.xml; the field's own default is the
            // temp folder.
            if (Config.Output == null)
                Config.Output = System.IO.Path.Combine(wks.Path, "Output");
            cfgsa.Folder = Config.Output;
            cfgsa.UseWS = false;
            // Layout turns the raw csvlayout text into a CsvLayout, falling back to List.
            cfgsa.Presentation = Config.Layout;
            cfgsa.Series = Config.TSMatrix;
            CylaTec.TSOutputs.CsvOutputFactory csvFactory = new CylaTec.TSOutputs.CsvOutputFactory(cfgsa);

            CsvMatrixOutputConfiguration cfgmatrix = new CsvMatrixOutputConfiguration();
            cfgmatrix.Folder = Config.Output;
            // A null Matrix leaves the matrix configuration's own item list in place.
            if (Config.Matrix != null)
                cfgmatrix.Items = Config.Matrix;
            CsvMatrixOutputFactory matrixFactory = new CsvMatrixOutputFactory(cfgmatrix);

            // Both factories are added to the shared SAManager before the loop, so they are in
            // place for every processing.
            SAManager.Instance.Output.Add(csvFactory);
            SAManager.Instance.Output.Add(matrixFactory);

            Console.WriteLine("Refreshing data");
            // The setter creates the folder if it is missing; it must run before WriteDiagnostics,
            // whose file name is built from it.
            wks.Output = Config.Output;
            
            foreach (XmlWKSElement el in wks.saProcessing)
            {
                DateTime ct = DateTime.Now;
                // LoadProcessing returns null for a missing or unreadable file, and that entry is
                // then skipped.
                SAProcessing processing = wks.LoadProcessing(el);
                if (processing != null) {
                    Console.WriteLine("Refreshing data");
                    processing.Refresh(Config.Policy);
                    var items = processing.Items();
                    SABatchInformation info = null;
                    // Example with the default 10000: 15000 items give SABatchInformation(10000),
                    // while 500 items give SABatchInformation(0).
                    if (items.Count > Config.BundleSize)
                    {
                        info = new SABatchInformation(Config.BundleSize);
                    }
                    else
                    {
                        info = new SABatchInformation(0);
                    }
                    info.Items =  processing.Items();
                    info.Moniker = processing.Moniker;
                    SABatchProcessor processor = new SABatchProcessor(info, new ConsoleFeedBack());
                    processor.Process();
                    Console.WriteLine("Saving new processing...");
                    // Written back before diagnostics; WriteProcessing keeps the previous file as
                    // a .bak copy.
                    wks.WriteProcessing(el, processing);
                    Console.WriteLine("Writing diagnostics...");
                    // Enabled by -t or by the diagnostics element of a settings file.
                    if (Config.Diagnostics)
                        wks.WriteDiagnostics(el, processing);

                    Console.WriteLine("Writing output matrix ...");
                    DateTime ft = DateTime.Now;
                    Console.Write("Processing time: ");
                    // Ticks are 100 ns units, so dividing by 10000 gives whole milliseconds and
                    // 0.001 turns them into seconds, e.g. 25,000,000 ticks give 2500 ms, printed
                    // as 2.5.
                    Console.Write(0.001 * ((ft.Ticks - ct.Ticks) / 10000L));
                    Console.WriteLine();
                }
            }
            DateTime et = DateTime.Now;
            Console.Write("Total processing time: ");
            // Same conversion over the whole run, starting from the time taken at the top of Main.
            Console.Write(0.001 * ((et.Ticks - st.Ticks) / 10000L));
            Console.WriteLine();
        }

        /// <summary>
        /// A false result makes Main print its error and stop. Options -x, -d, -m, -p and -f each
        /// need a following value that is non-empty and does not begin with a dash; -t takes none.
        /// Either letter case is accepted. An empty argument or any other dash argument fails.
        /// </summary>
        static bool DecodeArgs(string[] args) {
            if (args == null || args.Length == 0)
            {
                // With no arguments the current defaults are written as wsacruncher.params in the
                // working directory, giving a template for -x.
                using (StreamWriter writer = new StreamWriter("wsacruncher.params"))
                {
                    XmlSerializer ser = new XmlSerializer(typeof(WSAConfig));
                    ser.Serialize(writer, Config);
                }
                return true;
            }
            int i = 0;
            while (i < args.Length)
            {
                string arg = args[i++];
                if (arg.Length == 0)
                    return false;
                if (arg[0] != '-')
                {
                    File = arg;
                    continue;
                }
                if (arg == "-x" || arg == "-X")
                {
                    // An option at the end with no value left fails.
                    if (i == args.Length)
                        return false;
                    string configfile = args[i++];
                    if (configfile.Length == 0 || configfile[0] == '-')
                        return false;
                    try
                    {
                        using (StreamReader reader = new StreamReader(configfile))
                        {
                            XmlSerializer ser = new XmlSerializer(typeof(WSAConfig));
                            // Replaces the whole Config, so options given before -x are dropped,
                            // and returning here leaves later arguments unparsed; a workspace path
                            // given earlier stays, as File is separate.
                            Config = (WSAConfig)ser.Deserialize(XmlWorkspace.SafeReader(reader));
                            return true;
                        }
                    }
                    catch
                    {
                        // Any failure to open or deserialize the file is reported and rejects the
                        // arguments.
                        Console.WriteLine("Invalid configuration file");
                        return false;
                    }
                }
                if (arg == "-d" || arg == "-D")
                {
                    if (i == args.Length)
                        return false;
                    string output = args[i++];
                    if (output.Length == 0 || output[0] == '-')
                        return false;
                    // Not checked here; the workspace Output setter creates the folder later.
                    Config.Output = output;
                    continue;
                }
                if (arg == "-m" || arg == "-M")
                {
                    if (i == args.Length)
                        return false;
                    string matrixfile = args[i++];
                    if (matrixfile.Length == 0 || matrixfile[0] == '-')
                        return false;
                    try
                    {
                        // Each line of the file becomes one matrix item, in file order, blank
                        // lines included.
                        using (StreamReader rdr = new StreamReader(matrixfile))
                        {
                            var list = new List<string>();
                            while (true)
                            {
                                string line = rdr.ReadLine();
                                if (line == null)
                                    break;
                                list.Add(line);
                            }
                            Config.Matrix = list.ToArray();
                        }
                    }
                    catch
                    {
                        // An unreadable matrix file rejects the arguments without a message of its
                        // own.
                        return false;
                    }
                    continue;
                }
                if (arg == "-p" || arg == "-P")
                {
                    if (i == args.Length)
                        return false;
                    string policy = args[i++];
                    if (policy.Length == 0 || policy[0] == '-')
                        return false;
                    // The raw text is stored first and then checked through Policy, which yields
                    // None for unknown names, e.g. -p x fails while -p o selects Outliers.
                    Config.policy = policy;
                    if (Config.Policy == EstimationPolicyType.None)
                        return false;
                    continue;
                }
                if (arg == "-f" || arg == "-F")
                {
                    if (i == args.Length)
                        return false;
                    string csvlayout = args[i++];
                    if (csvlayout.Length == 0 || csvlayout[0] == '-')
                        return false;
                    // Not validated; an unknown layout name falls back to List when Layout is
                    // read.
                    Config.layout = csvlayout;
                    continue;
                }
                if (arg == "-t" || arg == "-T") {
                    Config.Diagnostics = true;
                    continue;
                }
                return false;
            }
            return true;
        }
    }


}
