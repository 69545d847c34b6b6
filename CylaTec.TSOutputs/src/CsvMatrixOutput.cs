/*
 * Gathers one InformationSet per adjusted series during a run and, at the end, writes them all as
 * one CSV matrix whose columns are the configured item paths. Start creates the list, each Process
 * call appends a set, and End passes the whole list to CsvInformationFormatter to write a single
 * file. Start must come before any Process call, because Process appends to the list that Start
 * creates.
 */
using System;
using System.IO;
using System.Collections.Generic;
using CylaTec.SeasonalAdjustment;
using CylaTec.SeasonalAdjustment.SAProcessing;
using CylaTec.TimeSeries.SimpleTS.Series;
using CylaTec.TimeSeries.SimpleTS.Data;
using CylaTec.Information;
using CylaTec.Fmt;
using log4net;

namespace CylaTec.TSOutputs
{
    public enum CsvLayout
    {
        HTable,
        VTable,
        List
    }

    public class CsvMatrixOutput : ISAOutputInstance
    {
        public static readonly ILog LOGGER = LogManager.GetLogger(typeof(CsvMatrixOutput));

        CsvMatrixOutputConfiguration m_config;
        List<InformationSet> m_infos;
        #region Constructors
        /// <summary>
        /// Works on a clone, so later edits to the caller's configuration object do not reach this
        /// instance. The clone is made by MemberwiseClone, so the Items array itself stays shared.
        /// </summary>
        public CsvMatrixOutput(CsvMatrixOutputConfiguration config)
        {
            m_config = (CsvMatrixOutputConfiguration)config.Clone();
        }

        #endregion

        #region ISAOutputInstance Membres

        public string Name
        {
            get { return "Csv matrix"; }
        }

        public bool IsAvailable
        {
            get { return true; }
        }

        /// <summary>
        /// A series without data produces no row at all, not even one with its name.
        /// </summary>
        public void Process(TS series, ISASpecification method, ISeasonalAdjustment results)
        {
            InformationSet info = new InformationSet();
            info.Set("series", series.Moniker);
            TSData srs = series.TSData;
            if (srs == null)
                return;

            info.Set("frequency", series.TSData.Frequency);
            if (results != null)
            {
                // With results, the adjustment fills the set and a summarised diagnostics subset
                // is added; the diagnostics items of the default list read from that subset.
                results.Fill(info);
                InformationSet diags = SADiagnostic.Create(results);
                SADiagnostic.Summary(diags);
                info.Set("diagnostics", diags);
            }
            else
            {
                // only original series is available
                InformationSet span = info.SubSet("span");
                span.Set("start", srs.Start);
                span.Set("end", srs.LastPeriod);
                span.Set("n", srs.Length);
            }
            m_infos.Add(info);
        }

        public void Start(TSMoniker moniker)
        {
            m_infos = new List<InformationSet>();
        }

        /// <summary>
        /// Formatting or write failures are logged and not rethrown, so the run ends normally even
        /// when no file is written. An existing file with the same name is overwritten.
        /// </summary>
        public void End(TSMoniker moniker)
        {
            try
            {
                CsvInformationFormatter f = new CsvInformationFormatter();
                string fn = FileName(moniker);
                using (var sw = new StreamWriter(fn))
                {
                    LOGGER.Info("Writing: " + fn);
                    f.Format(sw, m_infos, m_config.Items, true);
                    sw.Close();
                }
            }
            catch (Exception ex)
            {
                LOGGER.Error(ex);
            }
        }

        public void Dispose()
        {
        }

        #endregion

        #region Privates Helpers

        /// <summary>
        /// Builds folder/id_m.csv, falling back to the temp folder and to the name demetra. For Id
        /// "abc" and an empty Folder it gives the temp path plus abc_m.csv. ChangeExtension
        /// replaces whatever follows the last dot, so Id "x.y" gives x.csv. The folder is created
        /// if it does not exist.
        /// </summary>
        private string FileName(TSMoniker moniker)
        {
            string fname = moniker.Id;
            if (fname == null || fname.Length == 0)
                fname = "demetra";

            fname += "_m";	// add _m

            string dossier = m_config.Folder;
            if (dossier == null || dossier.Length == 0)
                dossier = Path.GetTempPath();
            if (!Directory.Exists(dossier))
                Directory.CreateDirectory(dossier);

            fname = Path.Combine(dossier, fname);
            fname = Path.ChangeExtension(fname, "csv");
            return fname;
        }
        #endregion

    }
}
