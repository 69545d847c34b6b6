/*
 * Collects seasonal-adjustment results for one processing run and writes them as CSV files, one
 * file per output item. Start must be called first because it creates the summary that Process
 * adds to. Process records each series and its results under the configured series names, and End
 * writes every item collected. File paths are built from the run's moniker and the configured
 * folder, and each file is written through the formatter using the configured layout.
 */
using System;
using System.Collections.Generic;
using CylaTec.TimeSeries.SimpleTS.Series;
using CylaTec.TimeSeries.SimpleTS.Data;
using CylaTec.SeasonalAdjustment;
using CylaTec.SeasonalAdjustment.SAProcessing;
using System.IO;
using log4net;

namespace CylaTec.TSOutputs
{
    public class CsvOutput : ISAOutputInstance, IDisposable
    {
        public static readonly ILog LOGGER = LogManager.GetLogger(typeof(CsvOutput));
        CsvSAOutputConfiguration m_config;
        DefaultCollectionSummary m_summary;

        public CsvOutput(CsvSAOutputConfiguration config)
        {
            // Keeps a private copy, so later edits to the caller's configuration do not change an
            // instance that already exists.
            m_config = (CsvSAOutputConfiguration)config.Clone();
        }

        public void Process(TS series, ISASpecification method, ISeasonalAdjustment results)
        {
            m_summary.Add(m_config.Series, series, results);
        }

        public void Start(TSMoniker moniker)
        {
            this.m_summary = new DefaultCollectionSummary();
        }

        public void End(TSMoniker moniker)
        {
            foreach (String it in m_summary.Items)
            {
                // Each item gets its own file; for moniker id "ws" and item "sa" the name is
                // "ws_sa" before the folder and extension are added.
                String file = FileName(moniker, "_" + it);
                this.Write(file, m_summary.Names, m_summary.Series(it));
            }
        }

        private void Write(String file, IList<String> names, IList<TSData> s)
        {
            try
            {
                using (StreamWriter writer = new StreamWriter(file, false, 
                            System.Text.Encoding.UTF8))
                {
                    LOGGER.Info("Writing: " + file);
                    TSCollectionCsvFormatter format = new TSCollectionCsvFormatter();
                    format.Presentation = m_config.Presentation;
                    format.Write(s, names, writer);
                    writer.Close();
                }
            }
            catch (Exception ex)
            {
                // Errors are logged rather than thrown, so one failed file does not stop End from
                // writing the remaining items.
                LOGGER.Error(ex);
            }
        }

        private String FileName(TSMoniker moniker, String suffix)
        {
            String file = moniker.Id;
            if (file == null || file.Length == 0)
                file = "demetra";
            file = file + suffix;

            String folder = m_config.Folder;
            if (folder == null || folder.Length == 0)
                folder = System.IO.Path.GetTempPath();

            if (moniker.Source != null && m_config.UseWS)
                folder = System.IO.Path.Combine(folder, moniker.Source);
            if (!Directory.Exists(folder))
                Directory.CreateDirectory(folder);
            file = System.IO.Path.Combine(folder, file);
            // ChangeExtension replaces any existing extension, so an id "a.b" with suffix "_sa"
            // becomes "a.b_sa" and then ends up as a.csv rather than a.b_sa.csv.
            file = System.IO.Path.ChangeExtension(file, "csv");
            return file;
        }

        /// <summary>
        /// Gets IsAvailable.
        /// </summary>
        public bool IsAvailable
        {
            get { return true; }
        }

        public void Dispose()
        {
        }

        /// <summary>
        /// Gets Name.
        /// </summary>
        public string Name
        {
            get { return "csv"; }
        }

    }
}
