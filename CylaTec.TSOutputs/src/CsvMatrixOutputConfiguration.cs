/*
 * Holds the CSV matrix settings: the output folder, whether the default item list is used, and the
 * item paths that become the matrix columns. Each item is a dotted path into an InformationSet,
 * such as span.start, matching the subsets that the CSV output fills. The default list is copied
 * at construction and again whenever UseDefault is set to true, so edits to Items never touch the
 * static defOutput array. Clone is a shallow MemberwiseClone, so a clone and its source share one
 * Items array until either one is assigned a new array.
 */
using System;
using System.ComponentModel;
using System.Xml.Serialization;
using System.Windows.Forms.Design;
using System.Drawing.Design;

namespace CylaTec.TSOutputs
{
    [Serializable]
    public class CsvMatrixOutputConfiguration : ICloneable
    {
        private string[] m_items;
        private string m_folder;
        /// <summary>
        /// Starts as true, matching Items, which holds the default list after construction.
        /// </summary>
        private bool m_usedef = true;

        public CsvMatrixOutputConfiguration()
        {
            m_items = defOutput.Clone() as string[];
        }

        [XmlAttribute("folder")]
        [Editor(typeof(FolderNameEditor), typeof(UITypeEditor))]
        [Description("Defines the folder that will contain the results")]
        [DefaultValue("")]
        public string Folder
        {
            get { return m_folder; }
            set { m_folder = value; }
        }

        [Description("Gennerates matrix information with default items")]
        [XmlAttribute("usedef")]
        [RefreshProperties(RefreshProperties.All)]
        [DefaultValue(true)]
        [DisplayName("Use default items")]
        public bool UseDefault
        {
            get { return m_usedef; }
            // Setting true discards any custom items and restores a fresh copy of the defaults.
            // Setting false leaves the current items in place, where they can then be edited.
            set
            {
                m_usedef = value;
                if (value)
                    m_items = defOutput.Clone() as string[];
            }
        }

        /// <summary>
        /// Serialised as one repeated item element per entry. Assigning this property does not
        /// change UseDefault.
        /// </summary>
        [XmlElement("item")]
        [DefaultValue(null)]
        [DisplayName("Items")]
        [RefreshProperties(RefreshProperties.All)]
        public string[] Items
        {
            get { return m_items; }
            set { m_items = value; }
        }

        public virtual object Clone()
        {
            return MemberwiseClone();
        }


        /// <summary>
        /// Only the reference is readonly; the entries can still be changed, which is why every
        /// consumer takes a clone. The span entries are the ones still filled when a series is
        /// written without results.
        /// </summary>
        public static readonly string[] defOutput = 
        {
            "series",
            "span.start",
            "span.end",
            "span.n",
            "likelihood.bic",
            "residuals.stderr",
            "residuals.skewness",
            "residuals.kurtosis",
            "residuals.lb",
            "residuals.lb2",
            "residuals.seaslb",
            "mstatistics.m1",
            "mstatistics.m2",
            "mstatistics.m3",
            "mstatistics.m4",
            "mstatistics.m5",
            "mstatistics.m6",
            "mstatistics.m7",
            "mstatistics.m8",
            "mstatistics.m9",
            "mstatistics.m10",
            "mstatistics.m11",
            "mstatistics.q",
            "mstatistics.q-m2",
            "diagnostics.quality",
            "diagnostics.basic checks.definition:2",
            "diagnostics.basic checks.annual totals:2",
            "diagnostics.visual spectral analysis.spectral seas peaks",
            "diagnostics.visual spectral analysis.spectral td peaks",
            "diagnostics.regarima residuals.normality:2",
            "diagnostics.regarima residuals.independence:2",
            "diagnostics.regarima residuals.spectral td peaks:2",
            "diagnostics.regarima residuals.spectral seas peaks:2",
            "diagnostics.residual seasonality.on sa:2",
            "diagnostics.residual seasonality.on sa (last 3 years):2",
            "diagnostics.residual seasonality.on irregular:2",
            "diagnostics.seats.seas variance:2",
            "diagnostics.seats.irregular variance:2",
            "diagnostics.seats.seas/irr cross-correlation:2",
            "log",
            "arima.mean",
            "arima.p",
            "arima.d",
            "arima.q",
            "arima.bp",
            "arima.bd",
            "arima.bq",
            "arima.phi(1)",
            "arima.phi(2)",
            "arima.phi(3)",
            "arima.phi(4)",
            "arima.th(1)",
            "arima.th(2)",
            "arima.th(3)",
            "arima.th(4)",
            "arima.bphi(1)",
            "arima.bth(1)",
            "calendar.lp",
            "calendar.td(1):2",
            "calendar.td(2):2",
            "calendar.td(3):2",
            "calendar.td(4):2",
            "calendar.td(5):2",
            "calendar.td(6):2",
            "calendar.td(7):2",
            "calendar.easter:3",
            "outliers.out(1):3",
            "outliers.out(2):3",
            "outliers.out(3):3",
            "outliers.out(4):3",
            "outliers.out(5):3",
            "outliers.out(6):3",
            "outliers.out(7):3",
            "outliers.out(8):3",
            "outliers.out(9):3",
            "outliers.out(10):3",
            "outliers.out(11):3",
            "outliers.out(12):3",
            "outliers.out(13):3",
            "outliers.out(14):3",
            "outliers.out(15):3",
            "outliers.out(16):3"
        };

    }
}
