/*
 * Shows the three Tramo estimation settings in a grid in a fixed order: exact likelihood,
 * precision, unit root limit. Each property reads and writes the wrapped spec directly. The
 * constructor's read-only flag is copied once into every property's display information, so it
 * cannot change afterwards.
 */
using System.ComponentModel;

using CylaTec.SeasonalAdjustment.TramoSeats;

namespace PrileRix.TramoSeats
{
	/// <summary>
	/// Property-grid view of the Tramo estimation settings; edits go straight to the wrapped spec,
	/// and read-only mode is fixed at construction.
	/// </summary>
	[DefaultProperty("Tol")]
	public class EstimateSpecProperties : ProxyTypeDescriptor<EstimateSpec>
	{
		private bool m_readonly;

		public EstimateSpecProperties(EstimateSpec spec, bool ro)
			: base(spec)
		{
			m_readonly = ro;
			InitProperties();
		}

		public override string ToString()
		{
			// Empty, so a row showing this object as a whole has no value text.
			return "";
		}

		/// <summary>
		/// Hidden from the grid; it only reports the mode chosen at construction.
		/// </summary>
		[Browsable(false)]
		public bool IsReadOnly
		{
			get { return m_readonly; }
		}

		private void InitProperties()
		{
			// Positions 1 to 3 set the grid order of the three properties.
			int position = 1;
			CustomTSSPropertyInformation info = Information("UseEML");
			info.Position = position++;
			// Setting the flag to false still counts as an override, so in editable mode the
			// property is editable whatever its own attributes say.
			info.IsReadOnly = m_readonly;

			info = Information("Tol");
			info.Position = position++;
			info.IsReadOnly = m_readonly;

			info = Information("Ubp");
			info.Position = position++;
			info.IsReadOnly = m_readonly;
		}

		[DisplayName("Exact likelihood")]
		[Description("[type] Exact maximum likelihood (true) or unconditional least squares (false)")]
		[DefaultValue(true)]
		public bool UseEML
		{
			get { return Core.UseEML; }
			set { Core.UseEML = value; }
		}

		/// <summary>
		/// The spec refuses values outside (0, 0.01].
		/// </summary>
		[DisplayName("Precision")]
		[Description("[tol] Precision used in the optimization procedure")]
		[DefaultValue(EstimateSpec.DEF_TOL)]
		public double Tol
		{
			get { return Core.Tol; }
			set { Core.Tol = value; }
		}

		[DisplayName("Unit root limit")]
		[Description("[ubp] Limit of the modulus of the AR roots above which they are considered as unit roots")]
		[DefaultValue(EstimateSpec.DEF_UBP)]
		public double Ubp
		{
			get { return Core.Ubp; }
			set { Core.Ubp = value; }
		}
	}
}
