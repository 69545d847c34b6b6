using System;

namespace CylaTec.SeasonalAdjustment.X13
{
	/// <summary>
	/// Direct access to X13A-S specification
	/// </summary>
	public class Specification : CylaTec.SeasonalAdjustment.ISASpecification, ICloneable, IEquatable<Specification>
	{
		/// <summary> 
		/// Specification name 
		/// </summary>
		public const string N_NEW = "X13";
		/// <summary> 
		/// Specification name 
		/// </summary>
		public const string N_RSA1 = "X13[RSA1]";
		/// <summary>
		/// Specification name 
		/// </summary>
		public const string N_RSA2 = "X13[RSA2]";
		/// <summary> 
		/// Specification name 
		/// </summary>
		public const string N_RSA3 = "X13[RSA3]";
		/// <summary>
		/// Specification name 
		/// </summary>
		public const string N_RSA4 = "X13[RSA4]";
		/// <summary> 
		/// Specification name 
		/// </summary>
		public const string N_RSA5 = "X13[RSA5]";
		/// <summary> 
		/// Specification name 
		/// </summary>
		public const string N_DEFAULT = "X13[Default]";

		/// <summary> default specification </summary>
		public static Specification Default = null;
		/// <summary> specification </summary>
		public static readonly Specification RSA1;
		/// <summary> specification </summary>
		public static readonly Specification RSA2;
		/// <summary> specification </summary>
		public static readonly Specification RSA3;
		/// <summary> specification </summary>
		public static readonly Specification RSA4;
		/// <summary> specification </summary>
		public static readonly Specification RSA5;

		private CylaTec.TimeSeries.SimpleTS.Regression.TSContext m_context;
		private LORSAVAN.BasicSpec m_basic;
		private LORSAVAN.TransformSpec m_transform;
		private LORSAVAN.EstimateSpec m_estimate;
		private LORSAVAN.ForecastSpec m_fcast;
		private LORSAVAN.OutlierSpec m_outliers;
		private LORSAVAN.RegressionSpec m_regression;
		private LORSAVAN.X11Spec m_x11;

		static Specification() 
		{
			// RSA1 simple specification
			LORSAVAN.TDVariablesSpec rsa1SimpleTD = new LORSAVAN.TDVariablesSpec();
			// This trading-days object is built but never attached to RSA1, so RSA1 carries no
			// regression part.
			rsa1SimpleTD.AICTest = LORSAVAN.RegressionTestType.Remove;
			rsa1SimpleTD.TDOption = LORSAVAN.TradingDaysOption.Td;

			// Presets are built in dependency order: RSA2 clones RSA1, RSA4 clones RSA2 and RSA5
			// clones RSA4, so each inherits every earlier setting.
			RSA1 = new Specification();
			RSA1.Transform = new LORSAVAN.TransformSpec();
			RSA1.Transform.Function = TransformationFunction.Auto;
			RSA1.Outlier = new LORSAVAN.OutlierSpec();
			RSA1.Outlier.Add(CylaTec.TimeSeries.SimpleTS.Regression.OutlierType.AO);
			RSA1.Outlier.Add(CylaTec.TimeSeries.SimpleTS.Regression.OutlierType.LS);
			RSA1.Outlier.Add(CylaTec.TimeSeries.SimpleTS.Regression.OutlierType.TC);
			RSA1.X11 = new LORSAVAN.X11Spec();

			// RSA2 specification
			RSA2 = (Specification)RSA1.Clone();
			RSA2.Regression = new CylaTec.SeasonalAdjustment.LORSAVAN.RegressionSpec();
			RSA2.Regression.TradingDays = new CylaTec.SeasonalAdjustment.LORSAVAN.TDVariablesSpec();
			RSA2.Regression.TradingDays.AICTest = CylaTec.SeasonalAdjustment.LORSAVAN.RegressionTestType.Remove;
			RSA2.Regression.TradingDays.TDOption = CylaTec.SeasonalAdjustment.LORSAVAN.TradingDaysOption.Td1Coef;
			RSA2.Regression.Add(LORSAVAN.MovingHolidaySpec.EasterSpec(true));

			// RSA3 specification
			RSA3 = (Specification)RSA1.Clone();
			// RSA4 is built as an identical copy of RSA2, so Equals treats them as equal; ToString
			// and IsSystem then return the RSA2 result for both, and RSA3 likewise matches RSA1.
			RSA4 = (Specification)RSA2.Clone();
			RSA5 = (Specification)RSA4.Clone();
			// Changing RSA5 after cloning leaves RSA4 unchanged because the copy constructor
			// clones the regression part.
			RSA5.Regression.TradingDays.TDOption = LORSAVAN.TradingDaysOption.Td;
		}

		/// <summary>
		/// Empty Constructor
		/// </summary>
		public Specification() 
		{
			// Basic is always non-null after construction, since Equals calls it without a null
			// check.
			m_basic = new LORSAVAN.BasicSpec();
		}

		/// <summary>
		/// Copy constructor
		/// </summary>
		public Specification(Specification spec) 
		{
			// Every component part is cloned so edits to the copy do not reach the source; the
			// context is shared by reference.
			m_basic = new LORSAVAN.BasicSpec(spec.m_basic);
			if (spec.m_estimate!=null) 
				m_estimate = (LORSAVAN.EstimateSpec) spec.m_estimate.Clone();
			if (spec.m_outliers!=null) 
				m_outliers = (LORSAVAN.OutlierSpec) spec.m_outliers.Clone();
			if (spec.m_regression!=null) 
				m_regression = (LORSAVAN.RegressionSpec) spec.m_regression.Clone();
			if (spec.m_transform!=null) 
				m_transform = (LORSAVAN.TransformSpec) spec.m_transform.Clone();
			if (spec.m_x11!=null) 
				m_x11 = (LORSAVAN.X11Spec) spec.m_x11.Clone();
			if (spec.m_fcast!=null) 
				m_fcast = (LORSAVAN.ForecastSpec) spec.m_fcast.Clone();
			m_version = spec.m_version;
			m_context = spec.m_context;
		}

		/// <summary>
		/// Creates or returns the .NET specification of type Specification with given name.  If the name is not recognized
		/// A new specification is created.
		/// </summary>
		public static Specification Create(string name)
		{
			// Presets are returned by reference, so changes to the result alter the shared preset;
			// use CreateClone for a private copy.
			if (name == N_RSA1) return RSA1;
			if (name == N_RSA2) return RSA2;
			if (name == N_RSA3) return RSA3;
			if (name == N_RSA4) return RSA4;
			if (name == N_RSA5) return RSA5;
			// Default is null until set, and then this name falls through to a new empty
			// specification.
			if (name == N_DEFAULT && Default != null) 
				return Default;
			return new Specification();
		}

		/// <summary>
		/// Creates or returns a clone the .NET specification of type Specification with given name.  
		/// If the name is not recognized a new specification is created.
		/// </summary>
		public static Specification CreateClone(string name)
		{
			if (name == N_RSA1) return (Specification)RSA1.Clone();
			if (name == N_RSA2) return (Specification)RSA2.Clone();
			if (name == N_RSA3) return (Specification)RSA3.Clone();
			if (name == N_RSA4) return (Specification)RSA4.Clone();
			if (name == N_RSA5) return (Specification)RSA5.Clone();
			if (name == N_DEFAULT && Default!=null) return (Specification)Default.Clone();
			return new Specification();
		}
		/// <summary>
		/// Returns string representation of this specification
		/// </summary>
		public override string ToString()
		{
			// Value equality is checked too, so an edited copy that matches a preset reports the
			// preset name.
			if (this == RSA1 || Equals(RSA1)) return N_RSA1;
			if (this == RSA2 || Equals(RSA2)) return N_RSA2;
			if (this == RSA3 || Equals(RSA3)) return N_RSA3;
			if (this == RSA4 || Equals(RSA4)) return N_RSA4;
			if (this == RSA5 || Equals(RSA5)) return N_RSA5;
			if (Default!=null)
				if (this == Default || Equals(Default)) return N_DEFAULT;
			return N_NEW;
		}

		/// <summary> 
		/// Returns true if this specification matches the default specification 
		/// </summary>
		public static bool IsDefault(Specification spec)
		{
			return Default!=null && Default.Equals(spec);
		}
		public static bool IsSystem(Specification spec)
		{
			Specification sysSpec;
			return IsSystem(spec,out sysSpec);
		}
		public CylaTec.TimeSeries.SimpleTS.Regression.TSContext Context
		{
			set {m_context = value;}
			get {return m_context;}
		}
		public static bool IsSystem(Specification spec, out Specification sysSpec)
		{
			sysSpec = null;
			// Throws on a null spec because Equals is called on it. Default is not counted as a
			// system preset.
			if (spec.Equals(RSA1)) {sysSpec = RSA1; return true;}
			if (spec.Equals(RSA2)) {sysSpec = RSA2; return true;}
			if (spec.Equals(RSA3)) {sysSpec = RSA3; return true;}
			if (spec.Equals(RSA4)) {sysSpec = RSA4; return true;}
			if (spec.Equals(RSA5)) {sysSpec = RSA5; return true;}
			return false;
		}
		/// <summary>Version of the specification</summary>
		public string Version
		{
			set {m_version = value;}
			get {return m_version;}
		}
private string m_version="1.0";

		/// <summary>Basic specification part of specification</summary>
		public LORSAVAN.BasicSpec Basic
		{
			set {m_basic = value;}
			get {return m_basic;}
		}
		/// <summary>Transform specification part of specification.</summary>
		public LORSAVAN.TransformSpec Transform
		{
			set {m_transform = value;}
			get {return m_transform;}
		}

		/// <summary>Estimate specification part of specification</summary>
		public LORSAVAN.EstimateSpec Estimate
		{
			set {m_estimate = value;}
			get {return m_estimate;}
		}

		/// <summary>Forecast specification part of specification</summary>
		public LORSAVAN.ForecastSpec Forecast
		{
			set {m_fcast = value;}
			get {return m_fcast;}
		}
		/// <summary>Outliers specification part of specification</summary>
		public LORSAVAN.OutlierSpec Outlier
		{
			set {m_outliers = value;}
			get {return m_outliers;}
		}

		/// <summary>Regression specification of specification</summary>
		public LORSAVAN.RegressionSpec Regression
		{
			set {m_regression = value;}
			get {return m_regression;}
		}

		/// <summary>X11 specification part of specification</summary>
		public LORSAVAN.X11Spec X11
		{
			set {m_x11 = value;}
			get {return m_x11;}
		}
		/// <summary>
		/// Clone this specification.
		/// </summary>
		public object Clone() 
		{
			return new Specification(this);
		}

		/// <summary>
		/// Determines if the input specification is equal to this specification by applying equals to each 
		/// specification component part.
		/// </summary>
		public bool Equals(Specification other) 
		{
			// trivial base cases
			if (other==null) return false;
			if (other==this) return true;
			// Version and context take no part in equality; the static Equals
			// helpers take the nullable parts as two arguments.
			return m_basic.Equals(other.m_basic) &&
				LORSAVAN.EstimateSpec.Equals(m_estimate,other.m_estimate) &&
				LORSAVAN.ForecastSpec.Equals(m_fcast,other.m_fcast) &&
				LORSAVAN.OutlierSpec.Equals(m_outliers,other.m_outliers) &&
				LORSAVAN.RegressionSpec.Equals(m_regression,other.m_regression) &&
				LORSAVAN.TransformSpec.Equals(m_transform,other.m_transform) &&
				LORSAVAN.X11Spec.Equals(m_x11,other.m_x11);
		}

		public System.Collections.Generic.IList<string> Summary()
		{
			return new string[0];
		}
	}
}
