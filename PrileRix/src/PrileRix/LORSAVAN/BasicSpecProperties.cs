/*
 * Presents a LORSAVAN BasicSpec's pre-processing switch and series span as property-grid entries,
 * reading and writing through the proxied spec in Core. The constructor stores the read-only flag
 * before InitBasic, which places Preprocess first and Span second and marks both read-only when
 * requested. Setting Preprocess writes to the spec, then asks the Owner to refresh its properties.
 */
using System;
using System.ComponentModel;
using PrileRix.LORSAVAN;
using CylaTec.SeasonalAdjustment.LORSAVAN;

namespace PrileRix.LORSAVAN
{
	/// <summary>
	/// Basic spec properties for the TS Properties UI
	/// </summary>
	[DefaultProperty("Preprocess")]
	public class BasicSpecProperties : ProxyTypeDescriptor<CylaTec.SeasonalAdjustment.LORSAVAN.BasicSpec>
	{
		private bool m_readonly = false;

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="spec">LORSAVAN Spec backup</param>
        /// <param name="ro">readonly</param>
		public BasicSpecProperties(CylaTec.SeasonalAdjustment.LORSAVAN.BasicSpec spec, bool ro)
			: base(spec)
		{
            // Must be set before InitBasic, which copies it onto each property's information.
            m_readonly = ro;

            InitBasic();
		}

		/// <summary>
		/// Prevent base stuffs from happening
		/// </summary>
		/// <returns></returns>
		public override string ToString()
		{
			return "";
		}

		[Browsable(false)]
		public bool IsReadOnly { get { return m_readonly; } }

		[Description("[span] Span of the time series to be used for the processing")]
		[DisplayName("Series span")]
		[RefreshProperties(RefreshProperties.All)]
		[TypeConverter(typeof(CustomTSSExpandableObjectConverter))]
		public TSPeriodSelectorProperties Span
		{
			// A new wrapper over Core.Span is built on every read, carrying the read-only flag;
			// assignments are ignored.
			get { return new TSPeriodSelectorProperties(Core.Span, m_readonly); }
			set { }
		}


		[Description("Enables regarima pre-processing")]
		[DisplayName("Pre-processing")]
		[RefreshProperties(RefreshProperties.All)]
		[DefaultValue(true)]
		public bool Preprocess
		{
			get
			{
				return Core.UsePreprocessing;
			}
			set
			{
				Core.UsePreprocessing = value;
                UpdateBasic();
			}
		}

		private void InitBasic()
		{
			int position = 1;


			// set read only
			var x = Information("Preprocess");
			x.Position = position++;
			x.IsReadOnly = m_readonly;

			x = Information("Span");
			x.Position = position++;
			x.IsReadOnly = m_readonly;
		}

        private void UpdateBasic()
        {
            // Read-only views skip the refresh, and a null Owner leaves nothing to refresh.
            if (m_readonly) return;
            if (Owner != null)
            {
                Owner.UpdateProperties();
            }
        }

	}
}
