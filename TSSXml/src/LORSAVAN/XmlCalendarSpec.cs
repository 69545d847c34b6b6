/*
 * Maps the calendar regression settings (trading-day variables, moving holidays and an AICC
 * difference) between XmlSerializer classes and the RegressionSpec they configure.
 * XmlCalendarSpec.Create reads a RegressionSpec and fills one XML object per part through each
 * converter's Copy. InitSpec reverses this: it creates the specs and writes them onto an existing
 * RegressionSpec. The trading-day part sits behind AbstractXmlTDVariables, so InitSpec can hand it
 * the target spec through CopyTo. Optional values use XmlSerializer's Specified convention to keep
 * defaults out of the output.
 */
namespace TSSXml.LORSAVAN
{
	using System;
	using System.Xml.Serialization;
	using CylaTec;
	using CylaTec.SeasonalAdjustment.LORSAVAN;
	using CylaTec.TimeSeries.SimpleTS.Data;
	using CylaTec.TimeSeries.SimpleTS.Regression;

	#region XmlTDVariables
	/// <summary>
	/// Lets XmlCalendarSpec.InitSpec push trading-day settings into a RegressionSpec through one
	/// virtual call.
	/// </summary>
	public abstract class AbstractXmlTDVariables {
		public abstract void CopyTo(RegressionSpec spec);
	}

	[XmlType("tdVariableSpecType", Namespace = "ec/tss.lorsavan")]
	public class XmlTDVariablesSpec : AbstractXmlTDVariables, IXmlConverter<TDVariablesSpec>, IXmlInfoConverter<TDVariablesSpec> {
		private const string NAME = "tdVariableSpecType";

		[XmlElement]
		public TradingDaysOption tdoption;
		/// <summary>
		/// XmlSerializer reads this property to decide whether to write tdoption, so only values
		/// other than None are emitted. The empty setter ignores the flag set on reading, so a
		/// missing element leaves tdoption at its default value.
		/// </summary>
		[XmlIgnore]
		public bool tdoptionSpecified {
			get {
				return (tdoption != TradingDaysOption.None);
			}
			set { }
		}

		[XmlElement]
		public LengthOfPeriodOption lpoption;
		[XmlIgnore]
		public bool lpoptionSpecified {
			get {
				return (lpoption != LengthOfPeriodOption.None);
			}
			set { }
		}

		[XmlElement]
		public CylaTec.SeasonalAdjustment.LORSAVAN.RegressionTestType aicTest;
		[XmlIgnore]
		public bool aicTestSpecified {
			get {
				return (aicTest != RegressionTestType.None);
			}
			set { }
		}
		[XmlElement]
		public XmlChangeOfRegimeSpec changeOfRegime;
		[XmlElement]
		public string holidays;
		[XmlArray]
		public string[] userVariables;

		public TDVariablesSpec Create() {
			TDVariablesSpec spec = new TDVariablesSpec();
			spec.AICTest = aicTest;
			if (changeOfRegime != null)
				spec.ChangeOfRegime = changeOfRegime.Create();
			spec.TDOption = tdoption;
			spec.LPOption = lpoption;
			spec.Holidays = holidays;
			spec.UserVariables = userVariables;
			return spec;
		}
		/// <summary>
		/// changeOfRegime is replaced only when the source has one; otherwise it keeps whatever
		/// this object already held. userVariables receives the same array reference, not a copy.
		/// </summary>
		public void Copy(TDVariablesSpec t) {
			aicTest = t.AICTest;
			if (t.ChangeOfRegime != null) {
				changeOfRegime = new XmlChangeOfRegimeSpec();
				changeOfRegime.Copy(t.ChangeOfRegime);
			}
			tdoption = t.TDOption;
			lpoption = t.LPOption;
			holidays = t.Holidays;
			userVariables = t.UserVariables;
		}

		/// <summary>
		/// Overwrites spec.TradingDays with a newly created TDVariablesSpec on every call.
		/// </summary>
		public override void CopyTo(RegressionSpec spec) {
					spec.TradingDays = Create();
		}
	}
	#endregion XmlTDVariables

	#region XmlMovingHolidays
	[XmlType("movingHolidaySpecType", Namespace = "ec/tss.lorsavan")]
	public class XmlMovingHolidaySpec : IXmlConverter<MovingHolidaySpec>, IXmlInfoConverter<MovingHolidaySpec> {
		private const string NAME = "movingHolidaySpecType";
		[XmlElement]
		public CylaTec.SeasonalAdjustment.LORSAVAN.MovingHolidayType type;
		[XmlElement]
		public int w;
		[XmlElement]
		public XmlChangeOfRegimeSpec changeOfRegime;
		[XmlElement]
		public CylaTec.SeasonalAdjustment.LORSAVAN.RegressionTestType aicTest;
		/// <summary>
		/// Works like the Specified properties above: aicTest is written only when it differs from
		/// None.
		/// </summary>
		[XmlIgnore]
		public bool aicTestSpecified {
			get {
				return (aicTest != RegressionTestType.None);
			}
			set { }
		}

		public MovingHolidaySpec Create() {
			MovingHolidaySpec spec = new MovingHolidaySpec();
			spec.Type = type;
			spec.W = w;
			spec.AICTest = aicTest;
			if (changeOfRegime != null)
				spec.ChangeOfRegime = changeOfRegime.Create();
			return spec;
		}
		public void Copy(MovingHolidaySpec t) {
			type = t.Type;
			w = t.W;
			aicTest = t.AICTest;
			if (t.ChangeOfRegime != null) {
				changeOfRegime = new XmlChangeOfRegimeSpec();
				changeOfRegime.Copy(t.ChangeOfRegime);
			}
		}
	}
	#endregion XmlMovingHolidays

	#region XmlCalendarSpec
	[XmlType("calendarSpecType", Namespace = "ec/tss.lorsavan")]
	public class XmlCalendarSpec {
		private const string NAME = "calendarSpecType";

		// TD variables
		[XmlElement("tdVariables", typeof(XmlTDVariablesSpec))]
		public AbstractXmlTDVariables td;

		// Moving Holidays
		[XmlArray]
		public XmlMovingHolidaySpec[] movingHolidaySpec;

		// AICCDiff
		[XmlElement]
		public double aiccDiff;
		/// <summary>
		/// aiccDiff is written only when it is nonzero. A value of 0 is omitted and reads back as
		/// 0, so it still round-trips.
		/// </summary>
		[XmlIgnore]
		public bool aiccDiffSpecified {
			get {
				return aiccDiff != 0;
			}
			set { }
		}

		/// <summary>
		/// A null spec gives null. The trading-day and moving-holiday parts are filled only when
		/// the source has them. An array of N moving holidays becomes N converters in the same
		/// order, and an empty array stays empty.
		/// </summary>
		public static XmlCalendarSpec Create(RegressionSpec spec) {
			if (spec == null) 
				return null;
			XmlCalendarSpec result = new XmlCalendarSpec();
			result.aiccDiff = spec.AICCDiff;

			TDVariablesSpec TDSpec = spec.TradingDays;
			if (TDSpec != null) {
				XmlTDVariablesSpec TDVariables = new XmlTDVariablesSpec();
				TDVariables.Copy(TDSpec);
				result.td = TDVariables;
			}
			MovingHolidaySpec[] movingHolidaySpec = spec.MovingHolidays;
			if (movingHolidaySpec != null) {
				XmlMovingHolidaySpec[] MHSpecs = new XmlMovingHolidaySpec[movingHolidaySpec.Length];
				for (int i = 0; i < MHSpecs.Length; i++) {
					MHSpecs[i] = new XmlMovingHolidaySpec();
					MHSpecs[i].Copy(movingHolidaySpec[i]);
				}
				result.movingHolidaySpec = MHSpecs;
			}
			return result;
		}
		/// <summary>
		/// AICCDiff is always overwritten. TradingDays and MovingHolidays are replaced only when
		/// the matching XML part is present; otherwise the values already in spec remain.
		/// </summary>
		public void InitSpec(RegressionSpec spec) {
			spec.AICCDiff = aiccDiff;
			if (td != null)
				td.CopyTo(spec);

			if (movingHolidaySpec != null) {
				MovingHolidaySpec[] MHSpecs = new MovingHolidaySpec[movingHolidaySpec.Length];
				for (int i = 0; i < movingHolidaySpec.Length; ++i)
					MHSpecs[i] = movingHolidaySpec[i].Create();
				spec.MovingHolidays = MHSpecs;
			}
		}
	}
	#endregion XmlCalendarSpec
}
