using System;
using System.Linq;
using CylaTec.SeasonalAdjustment.TramoSeats.C2Net;

namespace CylaTec.SeasonalAdjustment.TramoSeats
{
	///<summary>
	/// The Seats parameters. Apart from very edge cases, just need to use the default.
	///</summary>
	public class SeatsSpec : ICloneable, IEquatable<SeatsSpec>
	{
		///<summary>The XL boundary parameter defaults to .99</summary>
		public const double DEF_XL = 0.99;
		///<summary>
		///The seasonal tolerance parameter defaults to 2.0.
		///</summary>
		public const double DEF_EPSPHI = 2;
		///<summary>
		///The trend boundary parameter defaults to .5.
		///</summary>
		public const double DEF_RMOD = .5;
		///<summary>
		///The MaxBias parameter defaults to .5.
		///</summary>
		public const double DEF_MAXBIAS = .5;
		///<summary>The ForceModel parameter defaults to true.</summary>
		public const bool DEF_FORCE = true;

		/// <summary>
		/// Every field starts at its published default, so a freshly constructed spec reports
		/// IsDefault as true.
		/// </summary>
		double m_xl = DEF_XL, m_epsphi = DEF_EPSPHI, m_rmod = DEF_RMOD, m_maxbias = DEF_MAXBIAS;
		bool m_noadmiss = DEF_FORCE;

		/// <summary>
		/// The XL boundary. Acts as a minimum value for the sum of the trend and seasonal adjustment
		/// components at high frequencies. It can take values between 0 and 1.
		/// </summary>
		/// <remarks>
		/// <para>
		/// In addition to being a minimum value we can also specify that the oscilliations at the high
		/// frequency should not exceed some value xl. TRAMO-SEATS will thus try to avoid inversion,
		/// that is, changes of sign in the seasonally adjusted component. In practice this means
		/// that the seasonal component is the dominant component of the sum of the trend and
		/// seasonal at high frequencies.
		/// </para>
		/// <para>This will affect the high frequencies of the trend and the seasonal components only.</para>
		/// </remarks>
		public double XLBoundary { get { return m_xl; } set { m_xl = value; } }
		/// <summary>
		/// Seasonal Tolerance Parameter. 
		/// </summary>
		/// <remarks>
		/// <para>Sets a bound on the inter quartile range of the seasonal component with respect to the inter quartile
		/// range of seasonally adjusted series. If this bound is exceeded then the model is adjusted to restore
		/// the inequality (this is done by inflating the seasonal innovation variance). The range of allowable
		/// values for epsphi is unbounded above.</para>
		/// <para>
		/// If the series has large short term components then we would expect the seasonal to go
		/// down but the irregular to go up. If the seasonal variability changes relative to the
		/// irregular then the component of the fitted model will change.
		/// </para>
		/// </remarks>
		public double SeasTolerance { get { return m_epsphi; } set { m_epsphi = value; } }
		/// <summary>
		/// Trend boundary parameter. 
		/// </summary>
		/// <remarks>
		/// <para>
		/// Sets a bound on the size of innovations in the trend component. Specifically it forces a bound on the ratio
		/// of the variance of the first difference of the irregular component to the variance of the first difference
		/// of the trend component. The trend is modeled with an IMA mode and
		/// innovation variance &sigma;<sup>2</sup>. The range of allowable values for rmod is unbounded
		/// above.
		/// </para>
		/// <para>
		/// If the series has jumps then these are going to be picked up by the trend. By making rmod lower,
		/// you reduce the variability of the trend and force it to pick up these jumps.
		/// </para>
		/// </remarks>
		public double TrendBoundary { get { return m_rmod; } set { m_rmod = value; } }
		/// <summary>
		/// Maximum bias parameter.
		/// </summary>
		/// <remarks>
		/// <para>
		/// Is a bound on the bias of the estimate of the seasonal at the most recent data point. If the
		/// bound is exceeded by the ratio of the trend component and the differenced trend will be 
		/// changed to set the relative variance less than maxbias.
		/// </para>
		/// </remarks>
		public double MaxBias { get { return m_maxbias; } set { m_maxbias = value; } }
		/// <summary>
		/// Change this value to 0 to allow the usage of inadmissible models (as per TRAMO). 
		/// This is not recommended and is only provided for completeness.
		/// </summary>
		public bool ForceModel { get { return m_noadmiss; } set { m_noadmiss = value; } }

		/// <summary>
		/// Check if the specifications are using the default values.
		/// </summary>
		public bool IsDefault {
			get {
				// Compares with exact floating equality, so a value that only rounds to a default,
				// such as 0.9900000001, counts as non-default.
				return m_epsphi == DEF_EPSPHI && m_maxbias == DEF_MAXBIAS && m_noadmiss == true && m_rmod == DEF_RMOD && m_xl == DEF_XL;
			}
		}

		///<summary>Clone</summary>
		public object Clone()
		{
			// Copies fields one by one rather than using MemberwiseClone; a new setting added to
			// the class must also be copied here or clones will silently reset it.
			SeatsSpec ret = new SeatsSpec();
			ret.m_epsphi = m_epsphi;
			ret.m_maxbias = m_maxbias;
			ret.m_noadmiss = m_noadmiss;
			ret.m_rmod = m_rmod;
			ret.m_xl = m_xl;
			return ret;
		}

		#region IEquatable

		///<summary>
		///Bool equals
		///</summary>
		public bool Equals(SeatsSpec other)
		{
			// A null argument is treated as "all defaults", so a spec still holding its defaults
			// equals null.
			if (other == null)
				return IsDefault;
			return
				m_epsphi == other.m_epsphi &&
				m_maxbias == other.MaxBias &&
				m_noadmiss == other.m_noadmiss &&
				m_rmod == other.m_rmod &&
				m_xl == other.m_xl;
		}

		///<summary>
		///Static equality, allows for null values and default values.
		///</summary>
		public static bool Equals(SeatsSpec l, SeatsSpec r)
		{
			// If both are null, or both are same instance, return true.
			if (object.ReferenceEquals(l, r))
				return true;
			// When l is null, the null r is passed to r.Equals, which makes null equal to a
			// default spec in either argument order.
			if (l != null)
				return l.Equals(r);
			else
				return r.Equals(l);
		}

		#endregion
	}

	/// <summary>
	/// Maps the spec properties onto the numbered TramoSeats parameters, with the attribute
	/// carrying each parameter id and its default.
	/// </summary>
	internal class SeatsSpecConverter : SpecConverter<SeatsSpec>
	{
		internal SeatsSpecConverter(SeatsSpec spec) : base(spec) { }

		[TramoSeats(DParam.XL, SeatsSpec.DEF_XL)]
		public double Xl { get { return Core.XLBoundary; } set { Core.XLBoundary = value; } }
		[TramoSeats(DParam.EPSPHI, SeatsSpec.DEF_EPSPHI)]
		public double SeasTolerance { get { return Core.SeasTolerance; } set { Core.SeasTolerance = value; } }
		[TramoSeats(DParam.RMOD, SeatsSpec.DEF_RMOD)]
		public double RMod { get { return Core.TrendBoundary; } set { Core.TrendBoundary = value; } }
		[TramoSeats(DParam.MAXBIAS, SeatsSpec.DEF_MAXBIAS)]
		public double MaxBias { get { return Core.MaxBias; } set { Core.MaxBias = value; } }
		/// <summary>
		/// The external flag is inverted: ForceModel true is written as 0 and ForceModel false as
		/// 1, and a zero value read back means ForceModel is true.
		/// </summary>
		[TramoSeats(IParam.NOADMISS, SeatsSpec.DEF_FORCE?0:1)]
		public int NoAdmiss { get { return Core.ForceModel ? 0 : 1; } set { Core.ForceModel= (value == 0); } }
	}
}
