/*
 * Holds the run settings that the command line edits and that XmlSerializer reads from or writes
 * to a wsaConfig document. The policy and layout strings are what gets stored. The read-only
 * Policy and Layout properties turn them into library enum values each time they are read, and
 * XmlSerializer skips them because they have no setter.
 */
using System;
using System.Xml.Serialization;
using CylaTec.Txt;
using CylaTec.SeasonalAdjustment;
using CylaTec.TSOutputs;

namespace WSACruncher
{
    [XmlRootAttribute("wsaConfig")]
    public class WSAConfig
    {
        /// <summary>
        /// Set by -t; when true, Main writes a diagnostics file for each processing.
        /// </summary>
        [XmlElement("diagnostics")]
        public bool Diagnostics = false;

        /// <summary>
        /// Raw policy text, changed by -p; the default "parameters" is one of the names Policy
        /// accepts.
        /// </summary>
        [XmlElement("policy")]
        public string policy = "parameters";
        /// <summary>
        /// Matching ignores case and accepts a one-letter or full name. An unrecognised or null
        /// value maps to None, which DecodeArgs treats as an invalid -p value.
        /// </summary>
        public EstimationPolicyType Policy
        {
            get
            {
                if (policy == null)
                    return EstimationPolicyType.None;
                if (policy.Equals("f", StringComparison.CurrentCultureIgnoreCase) || policy.Equals("fixed", StringComparison.CurrentCultureIgnoreCase))
                    return EstimationPolicyType.Fixed;
                if (policy.Equals("p", StringComparison.CurrentCultureIgnoreCase) || policy.Equals("parameters", StringComparison.CurrentCultureIgnoreCase))
                    return EstimationPolicyType.Fixed;
                if (policy.Equals("c", StringComparison.CurrentCultureIgnoreCase) || policy.Equals("complete", StringComparison.CurrentCultureIgnoreCase))
                    return EstimationPolicyType.FreeParameters;
                if (policy.Equals("o", StringComparison.CurrentCultureIgnoreCase) || policy.Equals("outliers", StringComparison.CurrentCultureIgnoreCase) )
                    return EstimationPolicyType.Outliers;
                if (policy.Equals("l", StringComparison.CurrentCultureIgnoreCase) || policy.Equals("lastoutliers", StringComparison.CurrentCultureIgnoreCase))
                    return EstimationPolicyType.LastOutliers;
                if (policy.Equals("stochastic", StringComparison.CurrentCultureIgnoreCase) || policy.Equals("s", StringComparison.CurrentCultureIgnoreCase))
                    return EstimationPolicyType.Outliers_StochasticComponent;
                return EstimationPolicyType.None;
            }
        }

        /// <summary>
        /// Defaults to the system temp path; -d or a settings file replaces it.
        /// </summary>
        [XmlElement("output")]
        public string Output = System.IO.Path.GetTempPath();

        /// <summary>
        /// Items for the matrix output; -m replaces them with the lines of a file.
        /// </summary>
        [XmlArray("matrix"), XmlArrayItem("item")]
        public string[] Matrix = CsvMatrixOutputConfiguration.defOutput;
        [XmlArray("tsmatrix"), XmlArrayItem("series")]
        public string[] TSMatrix = CsvSAOutputConfiguration.allOutput;
        
        /// <summary>
        /// Main compares this with a processing's item count to choose the value passed to
        /// SABatchInformation.
        /// </summary>
        [XmlAttribute("bundle")]
        public int BundleSize = 10000;
        /// <summary>
        /// Follows the XmlSerializer Specified-member convention: the bundle attribute is written
        /// only when BundleSize differs from 10000, and the empty setter discards what
        /// deserialization assigns.
        /// </summary>
        [XmlIgnore]
        public bool BundleSizeSpecified
        {
            get { return BundleSize != 10000; }
            set { }
        }

        /// <summary>
        /// Raw layout text, set by -f.
        /// </summary>
        [XmlAttribute("csvlayout")]
        public string layout = "list";
        /// <summary>
        /// Null and any unrecognised value fall back to List.
        /// </summary>
        public CsvLayout Layout
        {
            get
            {
                if (layout == null)
                    return CsvLayout.List;
                if (layout.Equals("h", StringComparison.CurrentCultureIgnoreCase) || layout.Equals("htable", StringComparison.CurrentCultureIgnoreCase))
                    return CsvLayout.HTable;
                if (layout.Equals("v", StringComparison.CurrentCultureIgnoreCase) || layout.Equals("vtable", StringComparison.CurrentCultureIgnoreCase))
                    return CsvLayout.VTable;
                return CsvLayout.List;
            }
        }


    }
}
