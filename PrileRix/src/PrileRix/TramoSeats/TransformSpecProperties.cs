/*
 * Exposes a TransformSpec (Core) to a property grid; every property reads and writes Core
 * directly. The constructor stores the read-only flag, then InitTransform gives each of the four
 * rows its position and lock. UpdateTransform runs afterwards and again on every Transformation
 * change. It refreshes the Owner when there is one and sets whether Fct can be edited.
 */
using System;
using System.ComponentModel;

using CylaTec;
using CylaTec.SeasonalAdjustment.TramoSeats;

namespace PrileRix.TramoSeats
{
	/// <summary>
	/// Property-grid view of the Tramo transformation (span, log/level choice, fct, units); edits
	/// go straight to the wrapped spec. Fct is editable only with the automatic choice.
	/// </summary>
	[DefaultProperty("Transformation")]
	public class TransformSpecProperties : ProxyTypeDescriptor<TransformSpec>
	{
		/// <summary>
		/// Fixed at construction; it locks the rows and is also passed to each Span wrapper.
		/// </summary>
		private bool m_readonly;

		public TransformSpecProperties(TransformSpec spec, bool ro)
			: base(spec)
		{
			m_readonly = ro;
			// This must come after InitTransform, which sets Fct's lock to m_readonly; in the
			// other order an editable dialog would leave Fct unlocked for Log or None.
			InitTransform();
			UpdateTransform();
		}

		/// <summary>
		/// Functional form of the transformation
		/// </summary>
		public enum FUNCTION
		{
			None = 0,
			Log = 1,
			Auto = 2
		}

		public override string ToString()
		{
			return "";
		}

		[Browsable(false)]
		public bool IsReadOnly
		{
			get { return m_readonly; }
		}

		[TypeConverter(typeof(CustomTSSExpandableObjectConverter))]
		[DisplayName("Series span")]
		[Description("Time span of the series used in the processing")]
		[RefreshProperties(RefreshProperties.All)]
		public TSPeriodSelectorProperties Span
		{
			// A new wrapper over Core.Span each time; edits go through it.
			get { return new TSPeriodSelectorProperties(Core.Span, m_readonly); }
			set { }
		}

		[Description("[lam] Transformation of the analysed series (log, levels or automatic choice)")]
		[DefaultValue(FUNCTION.None)]
		[RefreshProperties(RefreshProperties.All)]
		public FUNCTION Transformation
		{
			get
			{
				// Any function other than Auto or Log is shown as None.
				if (Core.Function == TransformationFunction.Auto)
					return FUNCTION.Auto;
				if (Core.Function == TransformationFunction.Log)
					return FUNCTION.Log;
				return FUNCTION.None;
			}
			set
			{
				if (value == FUNCTION.Auto)
					Core.Function = TransformationFunction.Auto;
				else if (value == FUNCTION.Log)
					Core.Function = TransformationFunction.Log;
				else
					Core.Function = TransformationFunction.None;
				// This runs after Core.Function has changed so that Fct's lock follows it; for
				// example, switching from Log to Auto makes Fct editable.
				UpdateTransform();
			}
		}

		[Description("[fct] Controls the bias in the log/level pre-test (used with the automatic choice): fct > 1 favours levels, fct < 1 favours logs")]
		[DisplayName("Fct")]
		[DefaultValue(TransformSpec.DEF_FCT)]
		public double Fct
		{
			get { return Core.Fct; }
			set { Core.Fct = value; }
		}

		[Description("[units] Units of the series")]
		[DisplayName("Units")]
		[DefaultValue(false)]
		public bool Units
		{
			get { return Core.Units; }
			set { Core.Units = value; }
		}

		private void InitTransform()
		{
			// Positions run from 1, so the rows show in the order Span, Transformation, Fct,
			// Units.
			int pos = 1;
			CustomTSSPropertyInformation des = Information("Span");
			des.Position = pos++;
			des.IsReadOnly = m_readonly;

			des = Information("Transformation");
			des.Position = pos++;
			des.IsReadOnly = m_readonly;

			des = Information("Fct");
			des.Position = pos++;
			des.IsReadOnly = m_readonly;

			des = Information("Units");
			des.Position = pos++;
			des.IsReadOnly = m_readonly;
		}

		private void UpdateTransform()
		{
			// In read-only mode every row stays locked as InitTransform set it.
			if (m_readonly)
				return;

			// The grid is only asked to refresh when an Owner is set; the Fct lock below is
			// updated either way.
			if (Owner != null)
				Owner.UpdateProperties();

			// For example, Core.Function Log or None sets Fct read-only, and Auto clears it.
			Information("Fct").IsReadOnly = Core.Function != TransformationFunction.Auto;
		}
	}
}
