using System;
using System.ComponentModel;
using System.Xml.Serialization;
using System.Windows.Forms.Design;
using System.Drawing.Design;

namespace CylaTec.TSOutputs
{
	/// <summary>
	/// Base ts sa output configuration class.
	/// </summary>
	[Serializable]
	public class TxtSAOutputConfiguration : ICloneable
	{
		private string m_folder;
		private bool m_trend = false;
		private bool m_irr = false;
		private bool m_yc = false;
		private bool m_orig = true;
		private bool m_sa = true;
		private bool m_seas = true;

		/// <summary>
		/// Initializes a new instance of the TxtSAOutputConfiguration class.
		/// </summary>

		public TxtSAOutputConfiguration()
		{
		}

		/// <summary>
		/// Gets or sets the folder where to write the output.
		/// </summary>
		[XmlAttribute("folder")]
		[DefaultValue("")]
		[Description("Defines the folder that will contain the results")]
		[Editor(typeof(FolderNameEditor), typeof(UITypeEditor))]
		public string Folder
		{
			get
			{
				return m_folder;
			}
			set
			{
				m_folder = value;
			}
		}

		/// <summary>
		/// Gets or sets if the original must be saved.
		/// </summary>
		[XmlAttribute("original")]
		[DefaultValue(true)]
		[DisplayName("Save original series")]
		public bool SaveOriginal
		{
			set { m_orig = value; }
			get { return m_orig; }
		}

		/// <summary>
		/// Gets or sets if the seasonal adjusted series must be saved.
		/// </summary>
		[XmlAttribute("sa")]
		[DefaultValue(true)]
		[DisplayName("Save sa series")]
		public bool SaveSA
		{
			set { m_sa = value; }
			get { return m_sa; }
		}

		/// <summary>
		/// Gets or sets if the calendar corrected series must be saved.
		/// </summary>
		[XmlAttribute("yc")]
		[DefaultValue(false)]
		[DisplayName("Save calendar corrected series")]
		public bool SaveYC
		{
			set { m_yc = value; }
			get { return m_yc; }
		}

		/// <summary>
		/// Gets or sets if the seasonal component must be saved.
		/// </summary>
		[XmlAttribute("seas")]
		[DefaultValue(true)]
		[DisplayName("Save seasonal component")]
		public bool SaveSeas
		{
			set { m_seas = value; }
			get { return m_seas; }
		}

		/// <summary>
		/// Gets or sets if the trend must be saved.
		/// </summary>
		[XmlAttribute("trend")]
		[DefaultValue(false)]
		[DisplayName("Save trend")]
		public bool SaveTrend
		{
			set { m_trend = value; }
			get { return m_trend; }
		}

		/// <summary>
		/// Gets or sets if the irregular component must be saved.
		/// </summary>
		[XmlAttribute("irregular")]
		[DefaultValue(false)]
		[DisplayName("Save irregular component")]
		public bool SaveIrregular
		{
			set { m_irr = value; }
			get { return m_irr; }
		}

		/// <summary>
		/// Clones the instance.
		/// </summary>

		public virtual object Clone()
		{
			// A shallow copy is enough because every field is a string or a bool.
			return MemberwiseClone();
		}
	}

	/// <summary>
	/// Spreadsheet layout.
	/// </summary>

	public enum SpreadsheetLayout
	{
		/// <summary>
		/// Sheets are named after component tags such as "SA" or "T".
		/// </summary>
		ByComponent, //all items with the same component are grouped in the same sheet
		/// <summary>
		/// Sheets are named by series position, not by series name.
		/// </summary>
		BySeries, //all items of the same original series are grouped in the same sheet (one sheet for each series)
		OneSheet //all items are in the same sheet
	}

	/// <summary>
	/// Excel output factory configuration class.
	/// </summary>

	public class SpreadsheetOutputConfiguration : TxtSAOutputConfiguration
	{
		public SpreadsheetOutputConfiguration()
		{
			Layout = SpreadsheetLayout.BySeries;
			VerticalOrientation = true;
			SaveModel = false;
		}

		/// <summary>
		/// Hidden from the property editor, so it can only be set from code.
		/// </summary>
		[Browsable(false)]
		public bool SaveModel { get; set; }
		/// <summary>
		/// Defines the orientation of the data within the Excel file.
		/// </summary>

		public bool VerticalOrientation { get; set; }

		/// <summary>
		/// Defines the layout of the data within the Excel file.
		/// </summary>

		public SpreadsheetLayout Layout { get; set; }
		/// <summary>
		/// Clones the instance.
		/// </summary>

		public override object Clone()
		{
			// Also copies Layout, VerticalOrientation and SaveModel along with the inherited
			// fields.
			return MemberwiseClone();
		}
	}

	/// <summary>
	/// ODBC sa output configuration.
	/// </summary>
	[Serializable]
	public class ODBCSAOutputConfiguration : ICloneable
	{
		private string m_dsn = "SAResults";
		private bool m_orig = true;
		private bool m_sa = true;
		private bool m_seas = true;
		private bool m_trend = true;
		private bool m_irr = true;
		private bool m_cal = true;
		private bool m_model = true;

		/// <summary>
		/// Initializes a new instance of the ODBCSAOutputConfiguration class.
		/// </summary>

		public ODBCSAOutputConfiguration()
		{
		}

		/// <summary>
		/// Gets or sets the DSN.
		/// </summary>
		[XmlAttribute("folder")]
		[DefaultValue("SAResults")]
		[Description("Defines the DSN")]
		public string DSN
		{
			get
			{
				return m_dsn;
			}
			set
			{
				m_dsn = value;
			}
		}

		/// <summary>
		/// Gets or sets if the original must be saved.
		/// </summary>
		[XmlAttribute("original")]
		[DefaultValue(true)]
		[DisplayName("Save original series")]
		public bool SaveOriginal
		{
			set { m_orig = value; }
			get { return m_orig; }
		}

		/// <summary>
		/// Gets or sets if the calendar effects components must be saved.
		/// </summary>
		[XmlAttribute("calendar")]
		[DefaultValue(true)]
		[DisplayName("Save calendar effects")]
		public bool SaveCalendar
		{
			set { m_cal = value; }
			get { return m_cal; }
		}

		/// <summary>
		/// Gets or sets if the seasonal adjusted series must be saved.
		/// </summary>
		[XmlAttribute("sa")]
		[DefaultValue(true)]
		[DisplayName("Save sa series")]
		public bool SaveSA
		{
			set { m_sa = value; }
			get { return m_sa; }
		}

		/// <summary>
		/// Gets or sets if the seasonal component must be saved.
		/// </summary>
		[XmlAttribute("seas")]
		[DefaultValue(true)]
		[DisplayName("Save seasonal component")]
		public bool SaveSeas
		{
			set { m_seas = value; }
			get { return m_seas; }
		}

		/// <summary>
		/// Gets or sets if the trend must be saved.
		/// </summary>
		[XmlAttribute("trend")]
		[DefaultValue(true)]
		[DisplayName("Save trend")]
		public bool SaveTrend
		{
			set { m_trend = value; }
			get { return m_trend; }
		}

		/// <summary>
		/// Gets or sets if the irregular component must be saved.
		/// </summary>
		[XmlAttribute("irregular")]
		[DefaultValue(true)]
		[DisplayName("Save irregular component")]
		public bool SaveIrregular
		{
			set { m_irr = value; }
			get { return m_irr; }
		}

		/// <summary>
		/// Gets or sets if the model must be saved.
		/// </summary>
		[XmlAttribute("model")]
		[DefaultValue(true)]
		[DisplayName("Save model")]
		public bool SaveModel
		{
			set { m_model = value; }
			get { return m_model; }
		}

		#region ICloneable Members

		public object Clone()
		{
			return MemberwiseClone();
		}

		#endregion
	}
}
