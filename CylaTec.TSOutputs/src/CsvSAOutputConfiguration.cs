/*
 * Holds the user-editable settings for CSV output: the target folder, the layout, whether to add a
 * workspace sub-folder, and which series names to write. The series list can come from the short
 * default set, from the full pre-specified set, or from an explicit array. The UseDefault, UseAll
 * and Series setters keep the two flags consistent with that choice. Attributes drive both XML
 * serialization and the property-grid display.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.ComponentModel;


namespace CylaTec.TSOutputs
{
    [Serializable]
    public class CsvSAOutputConfiguration : ICloneable
    {
        /// <summary>
        /// These are the series written when nothing else is chosen; the constructor and UseDefault
        /// both start from this list.
        /// </summary>
        public static readonly string[] defOutput = new String[]{
            "y", "t", "sa", "s", "i", "ycal"
            };

        /// <summary>
        /// Entries ending in _f are the forecast variants of the same names without the suffix.
        /// </summary>
        public static readonly string[] allOutput = new String[]{
            "y", "yc", "yl", "ycal", "y_f",
            "t", "t_f", "sa", "s", "s_f", "i", "tl", "sal", "sl", "il",
            "cal", "td", "mh",
            // regression results
            "det", "det_y", "det_sa", "det_t", "det_s", "det_i",
            "reg", "reg_y", "reg_t", "reg_sa", "reg_s", "reg_i",
            "out", "out_t", "out_s", "out_i",
            "cal_f", "td_f", "mh_f",
            "det_f", "det_y_f", "det_sa_f", "det_t_f", "det_s_f", "det_i_f",
            "reg_f", "reg_y_f", "reg_t_f", "reg_sa_f", "reg_s_f", "reg_i_f"
            
            };

        string m_folder;
        string[] m_series;
        bool m_useall = false;
        CsvLayout m_layout = CsvLayout.List;
        bool m_usews = true;
        bool m_usedef = true;

        public CsvSAOutputConfiguration()
        {
            m_series = defOutput;
        }

        [Description("Layout")]
        [DefaultValue(CsvLayout.List)]
        [XmlAttribute("presentation")]
        public CsvLayout Presentation
        {
            get { return m_layout;}
            set { m_layout = value; }
        }

        [Description("Defines the folder that will contain the results")]
        [DefaultValue("")]
        [XmlAttribute("folder")]
        [Editor(
            typeof(System.Windows.Forms.Design.FolderNameEditor),
            typeof(System.Drawing.Design.UITypeEditor))]
        public string Folder
        {
            get { return m_folder; }
            set { m_folder = value; }
        }

        [Description("Gennerates matrix information for main series")]
        [DisplayName("Use default series")]
        [XmlAttribute("usedef")]
        public bool UseDefault
        {
            get { return m_usedef; }
            set { 
                m_usedef = value; 
                // Setting true replaces the series with a copy of the default list and clears
                // UseAll; setting false only clears the flag and leaves the current series in
                // place.
                if (value)
                {
                    m_series = (string[])defOutput.Clone();
                    m_useall = false;
                }
            }
        }

        [Description("Gennerates matrix information for all pre-specified series")]
        [DisplayName("Use all series")]
        [DefaultValue(false)]
        [RefreshProperties(RefreshProperties.All)]
        [XmlAttribute("useall")]
        public bool UseAll
        {
            get { return m_useall; }
            set
            {
                m_useall = value;
                // Works like UseDefault: setting true loads a copy of the full list and clears
                // UseDefault.
                if (value)
                {
                    m_series = (string[])allOutput.Clone();
                    m_usedef = false;
                }
            }
        }

        [DefaultValue((string[])null)]
        [RefreshProperties(RefreshProperties.All)]
        [XmlElement("series")]
        [DisplayName("Series")]
        public string[] Series
        {
            get
            {    
                return m_series;
            }
            set
            {
                m_series = value;
                // An explicit list overrides both presets, so both flags are cleared.
                m_useall = false;
                m_usedef = false;
            }
        }

        [Description("Use workspace name as sub-folder when saving the results")]
        [DefaultValue(true)]
        [RefreshProperties(RefreshProperties.All)]
        [XmlAttribute("usews")]
        public bool UseWS
        {
            get { return m_usews; }
            set { m_usews = value; }
        }

        public virtual object Clone()
        {
            // MemberwiseClone copies field values, so the copy shares the Series array with the
            // original until either one assigns a new array.
            return this.MemberwiseClone();
        }

        public bool Contains(string id)
        {
            // Matching is exact and case-sensitive through Array.IndexOf, and a null series list
            // contains nothing.
            return (m_series != null && Array.IndexOf(m_series, id) != -1);
        }
    
    }

}
