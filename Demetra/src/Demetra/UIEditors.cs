/*
 * Supplies property-grid editors and the settings objects they edit on the application's option
 * pages. Most settings classes pair public fields, written by XmlSerializer and hidden from the
 * grid, with XmlIgnore properties that the grid edits. Initialize loads the editable values and
 * Commit writes them back and applies them. Commit updates the global data folder, a formatter's
 * context or the browser list, depending on the class. The UITypeEditor classes open modal dialogs
 * for directory, specification and disabled-result properties, and BrowserComparer orders browser
 * settings by position.
 */
namespace Demetra
{
    using System;
    using System.ComponentModel;
    using System.Drawing.Design;
    using System.IO;
    using System.Windows.Forms;
    using System.Collections.Generic;
    using System.Linq;
    using CylaTec.SeasonalAdjustment.SAProcessing;
    using System.Xml.Serialization;

    /// <summary>
    /// Edits a directory path through a folder browser dialog.
    /// </summary>
    public class UIDirectoryEditor : UITypeEditor
    {
        public override UITypeEditorEditStyle GetEditStyle( ITypeDescriptorContext context )
        {
            // A modal dialog is offered only when there is a descriptor context; without one no
            // editor button is shown.
            if ( context != null )
                return UITypeEditorEditStyle.Modal;
            return UITypeEditorEditStyle.None;
        }

        [RefreshProperties(RefreshProperties.All)]
        public override object EditValue( ITypeDescriptorContext context , IServiceProvider provider , object value )
        {
            // Without a context, service provider or target instance the base editor handles the
            // call, which returns the value unchanged.
            if ( context == null || provider == null || context.Instance == null )
            {
                return base.EditValue( provider , value );
            }
            FolderBrowserDialog d = new FolderBrowserDialog();
            // The dialog opens on the current path; a value that is not a string sets it to null.
            d.SelectedPath = value as string;
            if ( d.ShowDialog() == DialogResult.OK )
            {
                // check if the object really exists
                if ( Directory.Exists(d.SelectedPath) )
                    value = d.SelectedPath;
            }
            // Cancelling, or choosing a path that does not exist, returns the original value, so
            // the property keeps its old path.
            return value;
        }
    }

    /// <summary>
    /// Edits a specification held by a DefaultSpecifications instance through the specification
    /// selection dialog.
    /// </summary>
    public class UISpecificationEditor : UITypeEditor
    {
        public override UITypeEditorEditStyle GetEditStyle( ITypeDescriptorContext context )
        {
            if ( context != null )
                return UITypeEditorEditStyle.Modal;
            return UITypeEditorEditStyle.None;
        }

        [RefreshProperties(RefreshProperties.All)]
        public override object EditValue( ITypeDescriptorContext context , IServiceProvider provider , object value )
        {
            FormSpecSelection d = new FormSpecSelection();
            if ( context == null || provider == null || context.Instance == null )
            {
                return base.EditValue( provider , value );
            }
            // The edited object must be DefaultSpecifications; its m_SaMethodforeditor and current
            // specification are passed to the dialog before it opens.
            DefaultSpecifications defspec = (DefaultSpecifications)context.Instance ;
            d.Method = defspec.m_SaMethodforeditor;
            d.Specification = defspec.GetSpecification();
            if (d.ShowDialog() == DialogResult.OK)
            {
                // Only OK replaces the value; cancelling returns the original.
                value = d.Specification;
            }
            return value;
        }
    }

    /// <summary>
    /// Lets the user pick which results are disabled by default, for the method recorded on
    /// DefaultDisabledSAResult.
    /// </summary>
    public class UIDefaultResultEditor : UITypeEditor
    {
        public override UITypeEditorEditStyle GetEditStyle( ITypeDescriptorContext context )
        {
            if ( context != null )
                return UITypeEditorEditStyle.Modal;
            return UITypeEditorEditStyle.None;
        }

        [RefreshProperties(RefreshProperties.All)]
        public override object EditValue( ITypeDescriptorContext context , IServiceProvider provider , object value )
        {
            TSSAdvancedUI.ResultTreeSelectionUI d = new TSSAdvancedUI.ResultTreeSelectionUI();
            if ( context == null || provider == null || context.Instance == null )
            {
                return base.EditValue( provider , value );
            }
            // The grid obtains value through the edited property's getter, which sets
            // m_SaMethodforeditor, so the dialog is initialized for the method matching that
            // property.
            DefaultDisabledSAResult res = (DefaultDisabledSAResult)context.Instance;
            // The dialog receives the live list and its result is ignored, so any change has to be
            // made in that list.
            d.Init( res.m_SaMethodforeditor, (List<string>)value );
            d.ShowDialog();

            // A new list with the same items is returned, so whatever the grid assigns through the
            // setter is separate from the list the dialog edited.
            return ((List<string>)value).ToList();
        }
    }

    /// <summary>
    /// Holds the results disabled by default for each method. The public lists are persisted, and
    /// the private New lists are the copies the grid edits until Commit.
    /// </summary>
    [Serializable]
    public class DefaultDisabledSAResult
    {
        /// <summary>
        /// Records which method the grid last read, for UIDefaultResultEditor; each results getter
        /// sets it.
        /// </summary>
        internal SAMethod m_SaMethodforeditor;

        [Browsable(false)]
        public List<string> m_DefaultDisabledResultsTramo = new List<string>();
        [Browsable(false)]
        public List<string> m_DefaultDisabledResultsX12 = new List<string>();

        private List<string> m_NewDefaultDisabledResultsTramo = new List<string>();
        private List<string> m_NewDefaultDisabledResultsX12 = new List<string>();

        public DefaultDisabledSAResult()
        {
            // At construction the persisted lists are still empty. XmlSerializer fills fields
            // after the constructor runs, so Initialize must be called again after loading to pick
            // up the saved lists.
            Initialize();
        }

        internal void Initialize()
        {
            // ToList makes separate lists, so edits before Commit do not touch the persisted ones.
            m_NewDefaultDisabledResultsTramo = m_DefaultDisabledResultsTramo.ToList();
            m_NewDefaultDisabledResultsX12 = m_DefaultDisabledResultsX12.ToList();
        }

        internal void Commit()
        {
            // Copying again keeps the committed lists independent of later, uncommitted edits.
            m_DefaultDisabledResultsTramo = m_NewDefaultDisabledResultsTramo.ToList();
            m_DefaultDisabledResultsX12 = m_NewDefaultDisabledResultsX12.ToList();
        }

        [EditorAttribute(typeof (UIDefaultResultEditor), typeof (UITypeEditor))]
        [Description("default Tramo results")]
        [XmlIgnore]
        public List<string> TramoResults
        {
            get
            {
                // Reading this property marks TramoSeats as the method being edited, which
                // UIDefaultResultEditor relies on.
                m_SaMethodforeditor = SAMethod.TramoSeats;
                return m_NewDefaultDisabledResultsTramo;
            }
            set
            {
                m_NewDefaultDisabledResultsTramo = value;
            }
        }

        [EditorAttribute(typeof (UIDefaultResultEditor), typeof (UITypeEditor))]
        [Description("default X12 results")]
        [XmlIgnore]
        public List<string> X12Results
        {
            get
            {
                // Same side effect as TramoResults, marking X12 as the method being edited.
                m_SaMethodforeditor = SAMethod.X12;
                return m_NewDefaultDisabledResultsX12;
            }
            set
            {
                m_NewDefaultDisabledResultsX12 = value;
            }
        }
    }

    [Serializable]
    public class DefaultDirectories
    {
        [Browsable(false)]
        public string m_Workspaces = Environment.GetFolderPath( Environment.SpecialFolder.Personal ) + "\\Demetra+";
        [Browsable(false)]
        public string m_Data = Environment.GetFolderPath( Environment.SpecialFolder.Personal ) + "\\Demetra+\\Data";
        [Browsable(false)]
        public string m_AddIns = Environment.GetFolderPath( Environment.SpecialFolder.ProgramFiles ) + "\\Dalsania\\Demetra+\\AddIns";

        public DefaultDirectories() {}

        string m_NewWorkspaces ;
        string m_NewData ;
        string m_NewAddIns;

        /// <summary>
        /// Must run before the grid is shown, since the constructor does not call it and the New
        /// fields otherwise start null.
        /// </summary>
        internal void Initialize()
        {
            m_NewWorkspaces = m_Workspaces;
            m_NewData = m_Data;
            m_NewAddIns = m_AddIns;
        }

        internal void Commit()
        {
            m_Workspaces = m_NewWorkspaces ;
            m_Data = m_NewData ;
            m_AddIns = m_NewAddIns;

            // Commit also publishes the data directory as DefaultFolders.GlobalBaseFolder, so the
            // change reaches code outside these settings.
            CylaTec.Design.DefaultFolders.GlobalBaseFolder = m_Data;
        }

        /// <summary>
        /// The folder dialog accepts only existing directories, but a value typed into the grid is
        /// stored without that check.
        /// </summary>
        [EditorAttribute( typeof ( UIDirectoryEditor ) , typeof ( UITypeEditor ) )]
        [Description( "default workspace directory" )]
        [XmlIgnore]
        public string Workspaces
        {
            get
            {
                return m_NewWorkspaces;
            }
            set
            {
                m_NewWorkspaces = value ;
            }
        }

        [EditorAttribute( typeof ( UIDirectoryEditor ) , typeof ( UITypeEditor ) )]
        [Description( "Data directory" )]
        [XmlIgnore]
        public string Data
        {
            get
            {
                return m_NewData;
            }
            set
            {
                m_NewData = value ;
            }
        }
        [EditorAttribute( typeof ( UIDirectoryEditor ) , typeof ( UITypeEditor ) )]
        [Description( "Add-ins directory" )]
        [XmlIgnore]
        public string AddIns
        {
            get
            {
                return m_NewAddIns;
            }
            set
            {
                m_NewAddIns = value ;
            }
        }
    }

    /// <summary>
    /// holds the specification for the TS formatter
    /// </summary>
    [Serializable]
    public class TxtFormatterSettings
    {
        /// <summary>
        /// The formatter is not public, so XML serialization stores only the flags and name; the
        /// formatter has to be attached again through Formatter.
        /// </summary>
        CylaTec.Fmt.TSCollectionTxtFormatter m_Fmt ;
        [Browsable(false)]
        public bool m_BeginPeriod ;
        [Browsable(false)]
        public bool m_IsVertical ;
        [Browsable(false)]
        public bool m_ShowDates ;
        [Browsable(false)]
        public bool m_ShowTitles ;
        [Browsable(false)]
        public string m_Name ;

        public TxtFormatterSettings()
        {
        }
        /// <summary>
        /// Takes the formatter's name and current flags, so the persisted fields start equal to its
        /// context.
        /// </summary>
        public TxtFormatterSettings( CylaTec.Fmt.TSCollectionTxtFormatter fmt )
        {
            m_Fmt = fmt ;
            m_Name = m_Fmt.Name;
            Initialize();
        }

        internal CylaTec.Fmt.TSCollectionTxtFormatter Formatter
        {
            get
            {
                return m_Fmt;
            }
            set
            {
                m_Fmt = value;
                // Attaching a formatter pushes the stored flags into its context, which is how
                // loaded settings reach a newly attached formatter.
                Commit();
            }
        }

        /// <summary>
        /// Initialize pulls the flags from the formatter and Commit pushes them back; the grid
        /// properties edit the persisted fields directly, with no separate staging copy.
        /// </summary>
        internal void Initialize()
        {
            m_BeginPeriod = m_Fmt.Context.BeginPeriod;
            m_IsVertical = m_Fmt.Context.IsVertical;
            m_ShowDates = m_Fmt.Context.ShowDates ;
            m_ShowTitles = m_Fmt.Context.ShowTitles ;
        }
        internal void Commit()
        {
            m_Fmt.Context.BeginPeriod = m_BeginPeriod ;
            m_Fmt.Context.IsVertical = m_IsVertical ;
            m_Fmt.Context.ShowDates = m_ShowDates ;
            m_Fmt.Context.ShowTitles = m_ShowTitles ;
        }

        [Category( "Formating" )]
        [Description( "Use the first period for the date" )]
        [XmlIgnore]
        public bool BeginPeriod 
        {
            get
            {
                return m_BeginPeriod ;
            }
            set
            {
                m_BeginPeriod = value ;
            }
        }

        [Category("Formating")]
        [Description("Vertical presentation of the series")]
        [XmlIgnore]
        public bool IsVertical
        {
            get
            {
                return m_IsVertical;
            }
            set
            {
                m_IsVertical = value;
            }
        }
        [Category( "Formating" )]
        [Description( "Show the dates of the series" )]
        [XmlIgnore]
        public bool ShowDates 
        {
            get
            {
                return m_ShowDates ;
            }
            set
            {
                m_ShowDates = value ;
            }
        }
        [Category( "Formating" )]
        [Description( "Show the titles of the series" )]
        [XmlIgnore]
        public bool ShowTitles 
        {
            get
            {
                return m_ShowTitles ;
            }
            set
            {
                m_ShowTitles = value ;
            }
        }
    }

    [Serializable]
    public class ExcelFormatterSettings
    {
        CylaTec.Fmt.TSCollectionExcelFormatter m_Fmt;
        [Browsable(false)]
        public bool m_BeginPeriod;
        [Browsable(false)]
        public bool m_IsVertical;
        [Browsable(false)]
        public bool m_ShowDates;
        [Browsable(false)]
        public bool m_ShowTitles;
        [Browsable(false)]
        public string m_Name;

        public ExcelFormatterSettings()
        {
        }
        public ExcelFormatterSettings(CylaTec.Fmt.TSCollectionExcelFormatter fmt)
        {
            m_Fmt = fmt;
            m_Name = m_Fmt.Name;
            Initialize();
        }

        internal CylaTec.Fmt.TSCollectionExcelFormatter Formatter
        {
            get
            {
                return m_Fmt;
            }
            set
            {
                m_Fmt = value;
                // As for the text settings, attaching a formatter overwrites its context flags
                // with the stored ones.
                Commit();
            }
        }

        internal void Initialize()
        {
            m_BeginPeriod = m_Fmt.Context.BeginPeriod;
            m_IsVertical = m_Fmt.Context.IsVertical;
            m_ShowDates = m_Fmt.Context.ShowDates;
            m_ShowTitles = m_Fmt.Context.ShowTitles;
        }
        internal void Commit()
        {
            m_Fmt.Context.BeginPeriod = m_BeginPeriod;
            m_Fmt.Context.IsVertical = m_IsVertical;
            m_Fmt.Context.ShowDates = m_ShowDates;
            m_Fmt.Context.ShowTitles = m_ShowTitles;
        }

        [Description("Use the first period for the date")]
        [XmlIgnore]
        [Category("Formating")]
        public bool BeginPeriod
        {
            get
            {
                return m_BeginPeriod;
            }
            set
            {
                m_BeginPeriod = value;
            }
        }

        [Category("Formating")]
        [Description("Vertical presentation of the series")]
        [XmlIgnore]
        public bool IsVertical
        {
            get
            {
                return m_IsVertical;
            }
            set
            {
                m_IsVertical = value;
            }
        }

        [Description("Show the dates of the series")]
        [XmlIgnore]
        [Category("Formating")]
        public bool ShowDates
        {
            get
            {
                return m_ShowDates;
            }
            set
            {
                m_ShowDates = value;
            }
        }
        [Category("Formating")]
        [Description("Show the titles of the series")]
        [XmlIgnore]
        public bool ShowTitles
        {
            get
            {
                return m_ShowTitles;
            }
            set
            {
                m_ShowTitles = value;
            }
        }

    }

    [Serializable]
    public class BrowsersSettings
    {
        public SerializableDictionary<string, BrowserSetting> BSDico = new SerializableDictionary<string, BrowserSetting>();
    }

    /// <summary>
    /// Orders browsers so that those with a negative position, such as the default -1, come before
    /// positioned ones, and the rest ascend by position.
    /// </summary>
    internal class BrowserComparer : IComparer<BrowserSetting>
    {
        public int Compare(BrowserSetting x, BrowserSetting y)
        {

            if (x.m_Position == y.m_Position) return 0;
            // Example: x at -1 and y at 3 returns -1, so x comes first; x at 2 and y at 5 reaches
            // CompareTo and also returns -1. Equal positions, including two at -1, compare equal.
            if (x.m_Position < 0) return -1;
            if (y.m_Position < 0) return 1;
            return x.m_Position.CompareTo(y.m_Position);
        }
    }

    [Serializable]
    public class BrowserSetting
    {
        [Browsable(false)]
        public bool m_Enabled;
        
        bool m_NewEnabled;
        /// <summary>
        /// Not public, so not serialized; it is null for deserialized settings until it is set
        /// again, and Initialize and Commit skip the properties while it is null.
        /// </summary>
        internal PrileRix.ITSBrowser m_Browser;

        string m_Name;

        object m_Properties;

        internal void Initialize()
        {
            m_NewEnabled = m_Enabled;
            if (m_Browser != null)
            {
                // Properties holds the object the browser returns here; Commit hands it back
                // through the browser's setter.
                m_Properties = m_Browser.Properties;
            }
        }

        internal void Commit()
        {
            m_Enabled = m_NewEnabled;
            if (m_Browser != null)
            {
                m_Browser.Properties = m_Properties;
            }

            // Each Commit calls InitBrowser on the current main form so the new settings are
            // applied there.
            Demetra.Form1.Current().InitBrowser();
        }

        /// <summary>
        /// -1 means no position; BrowserComparer sorts such entries first.
        /// </summary>
        public int m_Position = -1;

        public BrowserSetting() {}
        public BrowserSetting(string name, bool enabled, int pos, PrileRix.ITSBrowser browser)
        {
            // The constructor syncs the staging flag and properties itself, so Initialize is not
            // needed right after it.
            this.Name = name ;
            m_Enabled = enabled ;
            m_NewEnabled = m_Enabled;
            if (browser != null)
            {
                m_Properties = browser.Properties;
            }
            m_Browser = browser;
            m_Position = pos ;
        }

        [Description("Enable or not the browser")]
        [XmlIgnore]
        public bool IsEnabled
        {
            get
            {
                return m_NewEnabled ;
            }
            set
            {
                m_NewEnabled = value ;
            }
        }
        [Description("Position of the browser")]
        [XmlIgnore]
        [DefaultValue(-1)]
        public int Position
        {
            // Position edits the persisted field directly, unlike IsEnabled, so a change applies
            // before Commit.
            get
            {
                return m_Position;
            }
            set
            {
                m_Position = value;
            }
        }

        [Description("properties of the browser")]
        [XmlIgnore]
        [TypeConverterAttribute( typeof ( ExpandableObjectConverter ) )]
        public object Properties
        {
            get
            {
                return m_Properties;
            }
            set
            {
                m_Properties = value;
            }
        }

        [Browsable(false)]
        public string Name
        {
            get
            {
                return m_Name;
            }
            set
            {
                m_Name = value;
            }
        }
    }
}
