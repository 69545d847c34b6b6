/*
 * Exposes the toolkit's seasonal adjustment specification objects and its monitor to COM clients.
 * Each wrapper class holds one toolkit object in m_instance, and its explicitly implemented
 * interface members read and write that object directly. Each wrapper also has a static Create
 * that builds a fresh toolkit object from any implementation of its COM interface by copying
 * values, and returns null when given null. Specification combines the part wrappers: its getters
 * wrap the toolkit sub-objects it already holds, and its setters store new copies made by Create.
 * Monitor converts the COM specification and data, calls the toolkit monitor, and wraps what it
 * returns, giving null whenever an input or result is null.
 */
using System;
using System.Runtime.InteropServices;
using System.Collections.Generic;

namespace TSSCom.TramoSeats
{
	/// <summary>
	/// ClassInterfaceType.None stops COM from generating a class interface, so clients reach this
	/// object only through IArimaSpec and any other interfaces it implements. IArimaSpec is also
	/// set as the default interface.
	/// </summary>
	[
	ClassInterface(ClassInterfaceType.None),
	ComVisible(true),
	ComDefaultInterface(typeof(IArimaSpec))
	]
	public class ArimaSpec : IArimaSpec
	{
		#region member variabels
		/// <summary>
		/// The toolkit ARIMA specification behind every property. When the internal constructor
		/// built this wrapper, the object is shared with the parent specification, so writes here
		/// change that parent.
		/// </summary>
		private CylaTec.SeasonalAdjustment.TramoSeats.ArimaSpec m_instance;
		#endregion member variabels

		#region static

		/// <summary>
		/// Converts any IArimaSpec implementation, not only this class, into a new toolkit object.
		/// The COM property Mean maps to MeanCorrection. The parameter arrays go through
		/// Parameter.Create. A null input gives null, so a missing part stays missing in the
		/// Specification built from it.
		/// </summary>
		internal static CylaTec.SeasonalAdjustment.TramoSeats.ArimaSpec Create(IArimaSpec spec)
		{
			if (spec == null)
				return null;
			CylaTec.SeasonalAdjustment.TramoSeats.ArimaSpec cmp = new CylaTec.SeasonalAdjustment.TramoSeats.ArimaSpec();
			cmp.MeanCorrection = spec.Mean;
			cmp.S = spec.S;
			cmp.D = spec.D;
			cmp.BD = spec.BD;
			cmp.Phi = Parameter.Create(spec.Phi);
			cmp.Theta = Parameter.Create(spec.Theta);
			cmp.BPhi = Parameter.Create(spec.BPhi);
			cmp.BTheta = Parameter.Create(spec.BTheta);
			return cmp;
		}

		#endregion static

		#region constructors
		/// <summary>
		/// Default constructor
		/// </summary>
		public ArimaSpec()
		{
			// A public constructor gives COM clients a standalone spec with the toolkit's default
			// values. It is tied to no parent until it is passed to a Specification setter, and
			// that setter stores a copy.
			m_instance = new CylaTec.SeasonalAdjustment.TramoSeats.ArimaSpec();
		}

		/// <summary>
		/// internal constructor
		/// </summary>
		/// <param name="cmp"></param>
		internal ArimaSpec(CylaTec.SeasonalAdjustment.TramoSeats.ArimaSpec cmp)
		{
			// Wraps the given object without copying it. Specification getters use this, so the
			// wrapper works on the live sub-object.
			m_instance = cmp;
		}

		#endregion constructors

		#region IArimaSpec Members

		/// <summary>
		/// The COM name Mean stands for the toolkit's MeanCorrection flag. The getter and setter go
		/// through that flag.
		/// </summary>
		bool IArimaSpec.Mean
		{
			get
			{
				return m_instance.MeanCorrection;
			}
			set
			{
				m_instance.MeanCorrection = value;
			}
		}

		int IArimaSpec.S
		{
			get
			{
				return m_instance.S;
			}
			set
			{
				m_instance.S = value;
			}
		}
		int IArimaSpec.P
		{
			get
			{
				return m_instance.P;
			}
			set
			{
				m_instance.P = value;
			}
		}

		int IArimaSpec.D
		{
			get
			{
				return m_instance.D;
			}
			set
			{
				m_instance.D = value;
			}
		}

		int IArimaSpec.Q
		{
			get
			{
				return m_instance.Q;
			}
			set
			{
				m_instance.Q = value;
			}
		}

		int IArimaSpec.BP
		{
			get
			{
				return m_instance.BP;
			}
			set
			{
				m_instance.BP = value;
			}
		}

		int IArimaSpec.BD
		{
			get
			{
				return m_instance.BD;
			}
			set
			{
				m_instance.BD = value;
			}
		}

		int IArimaSpec.BQ
		{
			get
			{
				return m_instance.BQ;
			}
			set
			{
				m_instance.BQ = value;
			}
		}


		/// <summary>
		/// These array properties are read-only. Each read converts the toolkit parameters through
		/// Parameter.Create. A client replaces the coefficients with the matching SetPhi, SetTheta,
		/// SetBPhi or SetBTheta call.
		/// </summary>
		IParameter[] IArimaSpec.Phi
		{
			get { return Parameter.Create(m_instance.Phi); }
		}

		IParameter[] IArimaSpec.Theta
		{
			get { return Parameter.Create(m_instance.Theta); }
		}

		IParameter[] IArimaSpec.BPhi
		{
			get { return Parameter.Create(m_instance.BPhi); }
		}

		IParameter[] IArimaSpec.BTheta
		{
			get { return Parameter.Create(m_instance.BTheta); }
		}

		/// <summary>
		/// Converts the given array and replaces the whole Phi array on the toolkit object. The ref
		/// argument is only read and never assigned here.
		/// </summary>
		void IArimaSpec.SetPhi(ref IParameter[] phi)
		{
			m_instance.Phi = Parameter.Create(phi);
		}

		void IArimaSpec.SetTheta(ref IParameter[] th)
		{
			m_instance.Theta = Parameter.Create(th);
		}

		void IArimaSpec.SetBPhi(ref IParameter[] bphi)
		{
			m_instance.BPhi = Parameter.Create(bphi);
		}

		void IArimaSpec.SetBTheta(ref IParameter[] bth)
		{
			m_instance.BTheta = Parameter.Create(bth);
		}

		#endregion
	}

	[
	ClassInterface(ClassInterfaceType.None),
	ComVisible(true),
	ComDefaultInterface(typeof(IAutoModelSpec))
	]
	public class AutoModelSpec : IAutoModelSpec
	{
		#region member variabels
		/// <summary>
		/// Readonly, so this wrapper stays bound to the same toolkit object for its whole life.
		/// </summary>
		readonly private CylaTec.SeasonalAdjustment.TramoSeats.AutoModelSpec m_instance;
		#endregion member variabels

		#region static

		/// <summary>
		/// Copies Cancel, Pc, Pcr, Tsig, Ub1 and Ub2 into a new toolkit object. Each value is
		/// copied as given, with no range checks here, so any validation is left to the toolkit. A
		/// null input gives null.
		/// </summary>
		internal static CylaTec.SeasonalAdjustment.TramoSeats.AutoModelSpec Create(IAutoModelSpec spec)
		{
			if (spec == null)
				return null;
			CylaTec.SeasonalAdjustment.TramoSeats.AutoModelSpec RSpec = new CylaTec.SeasonalAdjustment.TramoSeats.AutoModelSpec();
			RSpec.Cancel = spec.Cancel;
			RSpec.Pc = spec.Pc;
			RSpec.Pcr = spec.Pcr;
			RSpec.Tsig = spec.Tsig;
			RSpec.Ub1 = spec.Ub1;
			RSpec.Ub2 = spec.Ub2;
			return RSpec;
		}

		#endregion static
		#region constructors
		/// <summary>
		/// Default constructor
		/// </summary>
		public AutoModelSpec()
		{
			m_instance = new CylaTec.SeasonalAdjustment.TramoSeats.AutoModelSpec();
		}

		/// <summary>
		/// internal constructor
		/// </summary>
		/// <param name="spec"></param>
		internal AutoModelSpec(CylaTec.SeasonalAdjustment.TramoSeats.AutoModelSpec spec)
		{
			m_instance = spec;
		}
		#endregion constructors

		#region IAutoModelSpec Members

		/// <summary>
		/// Each property reads and writes the wrapped toolkit object, so changes show at once in
		/// any Specification that owns it.
		/// </summary>
		double IAutoModelSpec.Pcr
		{
			get
			{
				return m_instance.Pcr;
			}
			set
			{
				m_instance.Pcr = value;
			}
		}

		double IAutoModelSpec.Ub1
		{
			get
			{
				return m_instance.Ub1;
			}
			set
			{
				m_instance.Ub1 = value;
			}
		}

		double IAutoModelSpec.Ub2
		{
			get
			{
				return m_instance.Ub2;
			}
			set
			{
				m_instance.Ub2 = value;
			}
		}

		double IAutoModelSpec.Cancel
		{
			get
			{
				return m_instance.Cancel;
			}
			set
			{
				m_instance.Cancel = value;
			}
		}

		double IAutoModelSpec.Tsig
		{
			get
			{
				return m_instance.Tsig;
			}
			set
			{
				m_instance.Tsig = value;
			}
		}
		double IAutoModelSpec.Pc
		{
			get
			{
				return m_instance.Pc;
			}
			set
			{
				m_instance.Pc = value;
			}
		}
		#endregion
	}

	[
	ComVisible(true),
	ClassInterface(ClassInterfaceType.None),
	ComDefaultInterface(typeof(ITransformSpec))
	]
	public class TransformSpec : ITransformSpec
	{
		#region member variabels
		/// <summary>
		/// The wrapped toolkit transform spec. Span is stored inside it as a toolkit period
		/// selection.
		/// </summary>
		readonly private CylaTec.SeasonalAdjustment.TramoSeats.TransformSpec m_instance;
		#endregion member variabels
		#region static

		/// <summary>
		/// Function and Fct are copied directly. The span is converted through
		/// PeriodSelection.Create, because the toolkit stores its own period selection type and not
		/// the COM interface.
		/// </summary>
		internal static CylaTec.SeasonalAdjustment.TramoSeats.TransformSpec Create(ITransformSpec spec)
		{
			if (spec == null)
				return null;
			CylaTec.SeasonalAdjustment.TramoSeats.TransformSpec TSpec = new CylaTec.SeasonalAdjustment.TramoSeats.TransformSpec();
			TSpec.Function = spec.Function;
			TSpec.Fct = spec.Fct;
			TSpec.Span = PeriodSelection.Create(spec.Span);
			return TSpec;
		}
		#endregion static

		#region constructors
		/// <summary>
		/// Default constructor
		/// </summary>
		public TransformSpec()
		{
			m_instance = new CylaTec.SeasonalAdjustment.TramoSeats.TransformSpec();
		}

		/// <summary>
		/// internal constructor
		/// </summary>
		/// <param name="spec"></param>
		internal TransformSpec(CylaTec.SeasonalAdjustment.TramoSeats.TransformSpec spec)
		{
			m_instance = spec;
		}
		#endregion constructors

		#region ITransformSpec Members

		CylaTec.TransformationFunction ITransformSpec.Function
		{
			get
			{
				return m_instance.Function;
			}
			set
			{
				m_instance.Function = value;
			}
		}

		double ITransformSpec.Fct
		{
			get
			{
				return m_instance.Fct;
			}
			set
			{
				m_instance.Fct = value;
			}
		}

		/// <summary>
		/// A null toolkit span gives null instead of a wrapper around null. Reading the span a
		/// second time gives a new wrapper each time.
		/// </summary>
		ITSPeriodSelection ITransformSpec.Span
		{
			get
			{
				if (m_instance.Span == null)
					return null;
				return new TSSCom.PeriodSelection(m_instance.Span);
			}
			set
			{
				// The setter stores a converted value, so later changes to the ITSPeriodSelection
				// the caller passed in do not reach this spec.
				m_instance.Span = PeriodSelection.Create(value);
			}
		}
		#endregion
	}

	[
	ComVisible(true),
	ClassInterface(ClassInterfaceType.None),
	ComDefaultInterface(typeof(IEstimateSpec))
	]
	public class EstimateSpec : IEstimateSpec
	{
		#region member variabels
		readonly private CylaTec.SeasonalAdjustment.TramoSeats.EstimateSpec m_instance;
		#endregion member variabels
		#region static

		/// <summary>
		/// Copies Tol, UseEML and Ubp into a new toolkit estimate spec. A null input gives null.
		/// </summary>
		internal static CylaTec.SeasonalAdjustment.TramoSeats.EstimateSpec Create(IEstimateSpec spec)
		{
			if (spec == null)
				return null;
			CylaTec.SeasonalAdjustment.TramoSeats.EstimateSpec EstSpec = new CylaTec.SeasonalAdjustment.TramoSeats.EstimateSpec();
			EstSpec.Tol = spec.Tol;
			EstSpec.UseEML = spec.UseEML;
			EstSpec.Ubp = spec.Ubp;
			return EstSpec;
		}

		#endregion static

		#region constructors
		/// <summary>
		/// Default constructor
		/// </summary>
		public EstimateSpec()
		{
			m_instance = new CylaTec.SeasonalAdjustment.TramoSeats.EstimateSpec();
		}

		/// <summary>
		/// internal constructor
		/// </summary>
		/// <param name="spec"></param>
		internal EstimateSpec(CylaTec.SeasonalAdjustment.TramoSeats.EstimateSpec spec)
		{
			m_instance = spec;
		}
		#endregion constructors

		#region IEstimateSpec Members

		bool IEstimateSpec.UseEML
		{
			get
			{
				return m_instance.UseEML;
			}
			set
			{
				m_instance.UseEML = value;
			}
		}
		double IEstimateSpec.Tol
		{
			get
			{
				return m_instance.Tol;
			}
			set
			{
				m_instance.Tol = value;
			}
		}
		double IEstimateSpec.Ubp
		{
			get
			{
				return m_instance.Ubp;
			}
			set
			{
				m_instance.Ubp = value;
			}
		}
		#endregion
	}

	[
	ComVisible(true),
	ClassInterface(ClassInterfaceType.None),
	ComDefaultInterface(typeof(ICalendarSpec))
	]
	public class CalendarSpec : ICalendarSpec
	{
		#region member variabels
		/// <summary>
		/// The wrapped toolkit calendar spec. The getter on RegressionSpec.Calendar hands out this
		/// same object.
		/// </summary>
		readonly private CylaTec.SeasonalAdjustment.TramoSeats.CalendarSpec m_instance;
		#endregion member variabels

		#region static

		/// <summary>
		/// Copies the Easter settings, the trading days option and the Holidays string as they are.
		/// The span is converted through PeriodSelection.Create.
		/// </summary>
		internal static CylaTec.SeasonalAdjustment.TramoSeats.CalendarSpec Create(ICalendarSpec spec)
		{
			if (spec == null)
				return null;
			CylaTec.SeasonalAdjustment.TramoSeats.CalendarSpec CalSpec = new CylaTec.SeasonalAdjustment.TramoSeats.CalendarSpec();
			CalSpec.EasterDuration = spec.EasterDuration;
			CalSpec.EasterOption = spec.EasterOption;
			CalSpec.Span = PeriodSelection.Create(spec.Span);
			CalSpec.TradingDaysOption = spec.TradingDaysOption;
			CalSpec.Holidays = spec.Holidays;
			return CalSpec;
		}

		#endregion static

		#region constructors
		/// <summary>
		/// Default constructor
		/// </summary>
		public CalendarSpec()
		{
			m_instance = new CylaTec.SeasonalAdjustment.TramoSeats.CalendarSpec();
		}

		/// <summary>
		/// internal constructor
		/// </summary>
		/// <param name="spec"></param>
		internal CalendarSpec(CylaTec.SeasonalAdjustment.TramoSeats.CalendarSpec spec)
		{
			m_instance = spec;
		}
		#endregion constructors

		#region ICalendarSpec Members
		CylaTec.SeasonalAdjustment.TramoSeats.TradingDaysOption ICalendarSpec.TradingDaysOption
		{
			get
			{
				return m_instance.TradingDaysOption;
			}
			set
			{
				m_instance.TradingDaysOption = value;
			}
		}
		string ICalendarSpec.Holidays
		{
			get
			{
				return m_instance.Holidays;
			}
			set
			{
				m_instance.Holidays = value;
			}
		}


		CylaTec.SeasonalAdjustment.TramoSeats.TramoChoice ICalendarSpec.EasterOption
		{
			get
			{
				return m_instance.EasterOption;
			}
			set
			{
				m_instance.EasterOption = value;
			}
		}

		int ICalendarSpec.EasterDuration
		{
			get
			{
				return m_instance.EasterDuration;
			}
			set
			{
				m_instance.EasterDuration = value;
			}
		}

		/// <summary>
		/// Works like TransformSpec.Span: null stays null, reads give a new wrapper, and writes
		/// store a converted selection.
		/// </summary>
		ITSPeriodSelection ICalendarSpec.Span
		{
			get
			{
				if (m_instance.Span == null)
					return null;
				return new PeriodSelection(m_instance.Span);
			}
			set
			{
				m_instance.Span = PeriodSelection.Create(value);
			}
		}
		#endregion
	}

	[
	ComVisible(true),
	ClassInterface(ClassInterfaceType.None),
	ComDefaultInterface(typeof(IRegressionSpec))
	]
	public class RegressionSpec : IRegressionSpec
	{
		#region member variabels
		readonly private CylaTec.SeasonalAdjustment.TramoSeats.RegressionSpec m_instance;
		#endregion member variabels

		#region static

		/// <summary>
		/// Converts the calendar first. It then reads the pre-specified outliers by index from 0 up
		/// to PreSpecifiedOutliersCount minus 1 and adds them in that order. With a count of 0, no
		/// outliers are added. Here the Add result is not checked for null, unlike in
		/// AddPreSpecifiedOutlier.
		/// </summary>
		internal static CylaTec.SeasonalAdjustment.TramoSeats.RegressionSpec Create(IRegressionSpec spec)
		{
			if (spec == null)
				return null;
			CylaTec.SeasonalAdjustment.TramoSeats.RegressionSpec RegSpec = new CylaTec.SeasonalAdjustment.TramoSeats.RegressionSpec();
			RegSpec.Calendar = CalendarSpec.Create(spec.Calendar);
			for (int i = 0; i < spec.PreSpecifiedOutliersCount; i++)
				RegSpec.Add(OutlierDefinition.Create(spec.PreSpecifiedOutlier(i)));
			return RegSpec;
		}

		#endregion static

		#region constructors
		/// <summary>
		/// Default constructor
		/// </summary>
		public RegressionSpec()
		{
			m_instance = new CylaTec.SeasonalAdjustment.TramoSeats.RegressionSpec();
		}

		/// <summary>
		/// internal constructor
		/// </summary>
		/// <param name="spec"></param>
		internal RegressionSpec(CylaTec.SeasonalAdjustment.TramoSeats.RegressionSpec spec)
		{
			m_instance = spec;
		}
		#endregion constructors

		#region IRegressionSpec Members

		/// <summary>
		/// The getter wraps the live toolkit calendar, so edits to it change this regression spec.
		/// The setter stores a copy made by CalendarSpec.Create, and null clears the calendar.
		/// </summary>
		ICalendarSpec IRegressionSpec.Calendar
		{
			get
			{
				if (m_instance.Calendar == null)
					return null;
				return new CalendarSpec(m_instance.Calendar);
			}
			set
			{
				m_instance.Calendar = CalendarSpec.Create(value);
			}
		}

		int IRegressionSpec.PreSpecifiedOutliersCount
		{
			get { return m_instance.PreSpecifiedOutliersCount; }
		}

		/// <summary>
		/// The index goes straight to the toolkit list, so any bounds checking is left to the
		/// toolkit. Every call gives a new OutlierDefinition wrapper.
		/// </summary>
		IOutlierDefinition IRegressionSpec.PreSpecifiedOutlier(int idx)
		{
			return new OutlierDefinition(m_instance.PreSpecifiedOutlier(idx));
		}

		void IRegressionSpec.ClearPreSpecifiedOutlers()
		{
			m_instance.ClearPreSpecifiedOutliers();
		}

		/// <summary>
		/// The outlier is converted first. If the conversion gives null, nothing is added and no
		/// error is raised.
		/// </summary>
		void IRegressionSpec.AddPreSpecifiedOutlier(IOutlierDefinition outlier)
		{
			CylaTec.TimeSeries.SimpleTS.Regression.OutlierDefinition def = OutlierDefinition.Create(outlier);
			if (def != null)
				m_instance.Add(def);
		}

		#endregion
	}

	[
	ClassInterface(ClassInterfaceType.None),
	ComVisible(true),
	ComDefaultInterface(typeof(ISeatsSpec))
	]
	public class SeatsSpec : ISeatsSpec
	{
		#region member variabels
		readonly private CylaTec.SeasonalAdjustment.TramoSeats.SeatsSpec m_instance;
		#endregion member variabels
		#region static
		/// <summary>
		/// Copies ForceModel, MaxBias, SeasTolerance, TrendBoundary and XLBoundary into a new
		/// toolkit object. A null input gives null.
		/// </summary>
		internal static CylaTec.SeasonalAdjustment.TramoSeats.SeatsSpec Create(ISeatsSpec spec)
		{
			if (spec == null)
				return null;
			CylaTec.SeasonalAdjustment.TramoSeats.SeatsSpec ssps = new CylaTec.SeasonalAdjustment.TramoSeats.SeatsSpec();
			ssps.ForceModel = spec.ForceModel;
			ssps.MaxBias = spec.MaxBias;
			ssps.SeasTolerance = spec.SeasTolerance;
			ssps.TrendBoundary = spec.TrendBoundary;
			ssps.XLBoundary = spec.XLBoundary;
			return ssps;
		}
		#endregion static
		#region constructors
		/// <summary>
		/// Default constructor
		/// </summary>
		public SeatsSpec()
		{
			m_instance = new CylaTec.SeasonalAdjustment.TramoSeats.SeatsSpec();
		}

		/// <summary>
		/// internal constructor
		/// </summary>
		/// <param name="spec"></param>
		internal SeatsSpec(CylaTec.SeasonalAdjustment.TramoSeats.SeatsSpec spec)
		{
			m_instance = spec;
		}
		#endregion constructors

		#region ISeatsSpec Members
		double ISeatsSpec.XLBoundary
		{
			get
			{
				return m_instance.XLBoundary;
			}
			set
			{
				m_instance.XLBoundary = value;
			}
		}
		double ISeatsSpec.SeasTolerance
		{
			get
			{
				return m_instance.SeasTolerance;
			}
			set
			{
				m_instance.SeasTolerance = value;
			}
		}
		double ISeatsSpec.TrendBoundary
		{
			get
			{
				return m_instance.TrendBoundary;
			}
			set
			{
				m_instance.TrendBoundary = value;
			}
		}

		double ISeatsSpec.MaxBias
		{
			get
			{
				return m_instance.MaxBias;
			}
			set
			{
				m_instance.MaxBias = value;
			}
		}

		bool ISeatsSpec.ForceModel
		{
			get
			{
				return m_instance.ForceModel;
			}
			set
			{
				m_instance.ForceModel = value;
			}
		}

		#endregion
	}

	[
	ClassInterface(ClassInterfaceType.None),
	ComVisible(true),
	ComDefaultInterface(typeof(IOutlierSpec))
	]
	public class OutlierSpec : IOutlierSpec
	{
		#region member variabels
		/// <summary>
		/// The wrapped toolkit outlier spec. The set of outlier types is kept inside it, and Add,
		/// ClearTypes and Contains act on that set.
		/// </summary>
		readonly private CylaTec.SeasonalAdjustment.TramoSeats.OutlierSpec m_instance;
		#endregion member variabels

		#region static

		/// <summary>
		/// The TCRate on the COM side maps to DeltaTC in the toolkit. UseEML is copied as well.
		/// </summary>
		internal static CylaTec.SeasonalAdjustment.TramoSeats.OutlierSpec Create(IOutlierSpec spec)
		{
			if (spec == null)
				return null;
			CylaTec.SeasonalAdjustment.TramoSeats.OutlierSpec OSpec = new CylaTec.SeasonalAdjustment.TramoSeats.OutlierSpec();

			// The span is converted first, then the numeric settings and UseEML are copied. The
			// type list is added last with AddRange.
			OSpec.Span = PeriodSelection.Create(spec.Span);
			OSpec.CriticalValue = spec.CriticalValue;
			OSpec.DeltaTC = spec.TCRate;
			OSpec.UseEML = spec.UseEML;
			OSpec.AddRange(spec.Types);

			return OSpec;
		}
		#endregion static

		#region constructors
		/// <summary>
		/// Default constructor
		/// </summary>
		public OutlierSpec()
		{
			m_instance = new CylaTec.SeasonalAdjustment.TramoSeats.OutlierSpec();
		}

		/// <summary>
		/// internal constructor
		/// </summary>
		/// <param name="spec"></param>
		internal OutlierSpec(CylaTec.SeasonalAdjustment.TramoSeats.OutlierSpec spec)
		{
			m_instance = spec;
		}
		#endregion constructors

		#region IOutlierSpec Members
		/// <summary>
		/// Gives back the toolkit's Types array as it is, without converting it.
		/// </summary>
		CylaTec.TimeSeries.SimpleTS.Regression.OutlierType[] IOutlierSpec.Types
		{
			get { return m_instance.Types; }
		}

		/// <summary>
		/// Adds one outlier type to the toolkit set. Whether a repeated type is stored twice is up
		/// to the toolkit's Add.
		/// </summary>
		void IOutlierSpec.AddType(CylaTec.TimeSeries.SimpleTS.Regression.OutlierType type)
		{
			m_instance.Add(type);
		}
		void IOutlierSpec.ClearTypes()
		{
			m_instance.ClearTypes();
		}

		ITSPeriodSelection IOutlierSpec.Span
		{
			get
			{
				if (m_instance.Span == null)
					return null;
				return new TSSCom.PeriodSelection(m_instance.Span);
			}
			set
			{
				m_instance.Span = PeriodSelection.Create(value);
			}
		}

		/// <summary>
		/// The COM name TCRate is read and written through the toolkit's DeltaTC.
		/// </summary>
		double IOutlierSpec.TCRate
		{
			get
			{
				return m_instance.DeltaTC;
			}
			set
			{
				m_instance.DeltaTC = value;
			}
		}

		double IOutlierSpec.CriticalValue
		{
			get
			{
				return m_instance.CriticalValue;
			}
			set
			{
				m_instance.CriticalValue = value;
			}
		}

		bool IOutlierSpec.UseEML
		{
			get
			{
				return m_instance.UseEML;
			}
			set
			{
				m_instance.UseEML = value;
			}
		}

		/// <summary>
		/// Reports whether the given type is in the toolkit set by calling Contains.
		/// </summary>
		bool IOutlierSpec.IsChecking(CylaTec.TimeSeries.SimpleTS.Regression.OutlierType type)
		{
			return m_instance.Contains(type);
		}
		#endregion
	}

	[
	ClassInterface(ClassInterfaceType.None),
	ComVisible(true),
	ComDefaultInterface(typeof(IForecastSpec))
	]
	public class ForecastSpec : IForecastSpec
	{
		#region member variabels
		/// <summary>
		/// The wrapped toolkit forecast spec.
		/// </summary>
		readonly private CylaTec.SeasonalAdjustment.TramoSeats.ForecastSpec m_instance;
		#endregion member variabels

		#region static

		/// <summary>
		/// Copies LogN and NPred. A null input gives null.
		/// </summary>
		internal static CylaTec.SeasonalAdjustment.TramoSeats.ForecastSpec Create(IForecastSpec spec)
		{
			if (spec == null)
				return null;
			CylaTec.SeasonalAdjustment.TramoSeats.ForecastSpec Fspec = new CylaTec.SeasonalAdjustment.TramoSeats.ForecastSpec();
			Fspec.LogN = spec.LogN;
			Fspec.NPred = spec.NPred;
			return Fspec;
		}

		#endregion static

		#region constructors
		/// <summary>
		/// Default constructor
		/// </summary>
		public ForecastSpec()
		{
			m_instance = new CylaTec.SeasonalAdjustment.TramoSeats.ForecastSpec();
		}

		/// <summary>
		/// internal constructor
		/// </summary>
		/// <param name="spec"></param>
		internal ForecastSpec(CylaTec.SeasonalAdjustment.TramoSeats.ForecastSpec spec)
		{
			m_instance = spec;
		}
		#endregion constructors

		#region IForecastSpec Members

		bool IForecastSpec.LogN
		{
			get
			{
				return m_instance.LogN;
			}
			set
			{
				m_instance.LogN = value;
			}
		}

		int IForecastSpec.NPred
		{
			get
			{
				return m_instance.NPred;
			}
			set
			{
				m_instance.NPred = value;
			}
		}

		#endregion
	}

	[
	ClassInterface(ClassInterfaceType.None),
	ComVisible(true),
	ComDefaultInterface(typeof(ISpecification))
	]
	public class Specification : ISpecification
	{
		#region member variabels
		/// <summary>
		/// Not readonly, because SetDefault replaces it. After a replacement, part wrappers taken
		/// earlier from the getters still point at the old sub-objects and no longer affect this
		/// specification.
		/// </summary>
		CylaTec.SeasonalAdjustment.TramoSeats.Specification m_instance;
		#endregion member variabels

		/// <summary>
		/// Public, because Monitor uses it to turn any COM specification into a toolkit one. Each
		/// part goes through its own Create, so a null part on the COM side stays null here. The
		/// parts are converted in the order Transform, Arima, AutoModel, Outlier, Regression,
		/// Estimate, Forecast, Seats.
		/// </summary>
		public static CylaTec.SeasonalAdjustment.TramoSeats.Specification Create(ISpecification spec)
		{
			if (spec == null)
				return null;
			CylaTec.SeasonalAdjustment.TramoSeats.Specification tspec = new CylaTec.SeasonalAdjustment.TramoSeats.Specification();
			tspec.Transform = TransformSpec.Create(spec.Transform);
			tspec.Arima = ArimaSpec.Create(spec.Arima);
			tspec.AutoModel = AutoModelSpec.Create(spec.AutoModel);
			tspec.Outlier = OutlierSpec.Create(spec.Outlier);
			tspec.Regression = RegressionSpec.Create(spec.Regression);
			tspec.Estimate = EstimateSpec.Create(spec.Estimate);
			tspec.Forecast = ForecastSpec.Create(spec.Forecast);
			tspec.Seats = SeatsSpec.Create(spec.Seats);
			// Context is converted only when present. When it is null, the toolkit's value from
			// the default constructor is left as it is.
			if (spec.Context != null)
				tspec.Context = TSContext.Create(spec.Context);
			return tspec;
		}

		#region constructors
		/// <summary>
		/// Default constructor
		/// </summary>
		public Specification()
		{
			m_instance = new CylaTec.SeasonalAdjustment.TramoSeats.Specification();
		}

		/// <summary>
		/// constructor
		/// </summary>
		/// <param name="spec"></param>
		public Specification(CylaTec.SeasonalAdjustment.TramoSeats.Specification spec)
		{
			m_instance = spec;
		}
		#endregion constructors

		#region ISpecification Members

		/// <summary>
		/// The part getters all follow the same pattern. A null part gives null. Otherwise they
		/// give a wrapper over the live sub-object, so changing it through COM changes this
		/// specification. The setters store a copy made by the part's Create, and null clears the
		/// part.
		/// </summary>
		ITransformSpec ISpecification.Transform
		{
			get
			{
				if (m_instance.Transform == null)
					return null;
				return new TransformSpec(m_instance.Transform);
			}
			set
			{
				m_instance.Transform = TransformSpec.Create(value);
			}
		}

		IAutoModelSpec ISpecification.AutoModel
		{
			get
			{
				if (m_instance.AutoModel == null)
					return null;
				return new AutoModelSpec(m_instance.AutoModel);
			}
			set
			{
				m_instance.AutoModel = AutoModelSpec.Create(value);
			}
		}

		IArimaSpec ISpecification.Arima
		{
			get
			{
				if (m_instance.Arima == null)
					return null;
				return new ArimaSpec(m_instance.Arima);
			}
			set
			{
				m_instance.Arima = ArimaSpec.Create(value);
			}
		}

		IEstimateSpec ISpecification.Estimate
		{
			get
			{
				if (m_instance.Estimate == null)
					return null;
				return new EstimateSpec(m_instance.Estimate);
			}
			set
			{
				m_instance.Estimate = EstimateSpec.Create(value);
			}
		}

		IOutlierSpec ISpecification.Outlier
		{
			get
			{
				if (m_instance.Outlier == null)
					return null;
				return new OutlierSpec(m_instance.Outlier);
			}
			set
			{
				m_instance.Outlier = OutlierSpec.Create(value);
			}
		}

		IRegressionSpec ISpecification.Regression
		{
			get
			{
				if (m_instance.Regression == null)
					return null;
				return new RegressionSpec(m_instance.Regression);
			}
			set
			{
				m_instance.Regression = RegressionSpec.Create(value);
			}
		}

		IForecastSpec ISpecification.Forecast
		{
			get
			{
				if (m_instance.Forecast == null)
					return null;
				return new ForecastSpec(m_instance.Forecast);
			}
			set
			{
				m_instance.Forecast =ForecastSpec.Create(value);
			}
		}

		ISeatsSpec ISpecification.Seats
		{
			get
			{
				if (m_instance.Seats == null)
					return null;
				return new SeatsSpec(m_instance.Seats);
			}
			set
			{
				m_instance.Seats = SeatsSpec.Create(value);
			}
		}

		/// <summary>
		/// The clone wraps a new toolkit Specification built from the current one with its
		/// constructor. Later calls to SetDefault or XmlString on this object do not touch the
		/// clone's m_instance.
		/// </summary>
		ISpecification ISpecification.Clone()
		{
			return new Specification(new CylaTec.SeasonalAdjustment.TramoSeats.Specification(m_instance));
		}

		/// <summary>
		/// Selects a toolkit preset. TRSA0 to TRSA4 map to RSA0 to RSA4, and any other value falls
		/// to the default branch, which uses RSA5. The new instance is built from the preset
		/// instead of being the preset object itself, and it replaces everything set before,
		/// including Context.
		/// </summary>
		void ISpecification.SetDefault(TRSA rsa)
		{
			switch(rsa)
			{
				case TRSA.TRSA0:
					m_instance = new CylaTec.SeasonalAdjustment.TramoSeats.Specification(CylaTec.SeasonalAdjustment.TramoSeats.Specification.RSA0);
					break;
				case TRSA.TRSA1:
					m_instance = new CylaTec.SeasonalAdjustment.TramoSeats.Specification(CylaTec.SeasonalAdjustment.TramoSeats.Specification.RSA1);
					break;
				case TRSA.TRSA2:
					m_instance = new CylaTec.SeasonalAdjustment.TramoSeats.Specification(CylaTec.SeasonalAdjustment.TramoSeats.Specification.RSA2);
					break;
				case TRSA.TRSA3:
					m_instance = new CylaTec.SeasonalAdjustment.TramoSeats.Specification(CylaTec.SeasonalAdjustment.TramoSeats.Specification.RSA3);
					break;
				case TRSA.TRSA4:
					m_instance = new CylaTec.SeasonalAdjustment.TramoSeats.Specification(CylaTec.SeasonalAdjustment.TramoSeats.Specification.RSA4);
					break;
				default:
					m_instance = new CylaTec.SeasonalAdjustment.TramoSeats.Specification(CylaTec.SeasonalAdjustment.TramoSeats.Specification.RSA5);
					break;
			}
		}


		/// <summary>
		/// An explicit interface member, so only COM clients and callers using ISpecification reach
		/// it. It returns the toolkit's own text form.
		/// </summary>
		string ISpecification.ToString()
		{
			return m_instance.ToString();
		}
		ITSContext ISpecification.Context
		{
			get
			{
				if (m_instance.Context == null)
					return null;
				return new TSContext(m_instance.Context);
			}
			set
			{
				m_instance.Context = TSContext.Create(value);
			}
		}
		/// <summary>
		/// Reading builds a new XmlSpec, fills it from m_instance and serializes it with
		/// XmlFormatter.Write. Writing parses the text with XmlFormatter.Read. If that gives null,
		/// the specification is left unchanged. Otherwise CopyTo writes the values into the
		/// existing instance instead of replacing it.
		/// </summary>
		string ISpecification.XmlString
		{
			get
			{
				TSSXml.TramoSeats.XmlSpec x = new TSSXml.TramoSeats.XmlSpec();
				x.Copy(m_instance);
				return TSSXml.XmlFormatter.Write<TSSXml.TramoSeats.XmlSpec>(x);
			}
			set
			{
				TSSXml.TramoSeats.XmlSpec x = TSSXml.XmlFormatter.Read<TSSXml.TramoSeats.XmlSpec>(value);
				if (x == null)
					return;
				x.CopyTo(m_instance);	
			}
		}
		#endregion
	}

	/// <summary>
	/// Top class for accessing com versions 
	/// </summary>
	[
	ComVisible(true),
	ClassInterface(ClassInterfaceType.None),
	ComDefaultInterface(typeof(IMonitor))
	]
	public class Monitor : IMonitor
	{
		#region member variabels
		/// <summary>
		/// One toolkit monitor is created per COM Monitor and reused by every call made on it.
		/// </summary>
		readonly private CylaTec.SeasonalAdjustment.TramoSeats.Monitor m_monitor;
		#endregion

		#region constructors

		public Monitor()
		{
			m_monitor = new CylaTec.SeasonalAdjustment.TramoSeats.Monitor();
		}

		#endregion

		#region IMonitor Members
		/// <summary>
		/// The specification is converted before the data, and the toolkit is called only when both
		/// conversions give non-null values. A null specification, null data or null toolkit result
		/// gives null instead of an exception. The result comes back as an IRegSArimaEstimation
		/// wrapper.
		/// </summary>
		IRegSArimaEstimation IMonitor.PreProcess(ITSData data, ISpecification spec)
		{
			CylaTec.SeasonalAdjustment.TramoSeats.Specification tspec = Specification.Create(spec);
			if (tspec == null)
				return null;
			CylaTec.TimeSeries.SimpleTS.Data.TSData tsdata = TSData.Create(data);
			if (tsdata == null)
				return null;
			CylaTec.SeasonalAdjustment.TramoSeats.TramoResults rarima = m_monitor.Preprocess(tsdata,tspec);
			if (rarima == null)
				return null;
			return new TSSCom.RegSArimaPreprocessing(rarima);
		}

		/// <summary>
		/// Follows the same conversion and null checks as PreProcess, then runs the full toolkit
		/// Process. The toolkit result is wrapped in TramoSeatsResults.
		/// </summary>
		ITramoSeatsResults IMonitor.Process(ITSData data, ISpecification spec)
		{
			CylaTec.SeasonalAdjustment.TramoSeats.Specification tspec = Specification.Create(spec);
			if (tspec == null)
				return null;
			CylaTec.TimeSeries.SimpleTS.Data.TSData tsdata = TSData.Create(data);
			if (tsdata == null)
				return null;
			// The converted tspec and tsdata are handed over here. The COM objects the caller
			// passed in are not changed by processing.
			CylaTec.SeasonalAdjustment.TramoSeats.TramoSeatsResults rsa = m_monitor.Process(tsdata, string.Empty, tspec);
			if (rsa == null)
				return null;
			return new TSSCom.TramoSeats.TramoSeatsResults(rsa);
		}

		/// <summary>
		/// Converts the specification and the RegSArima model, and returns null if either comes
		/// back null. The toolkit builds the updated specification, and it is handed back as a new
		/// Specification wrapper that is not linked to the caller's spec.
		/// </summary>
		ISpecification IMonitor.Update(ISpecification spec,IRegSArimaModel regarima)
		{
			CylaTec.SeasonalAdjustment.TramoSeats.Specification tspec = Specification.Create(spec);
			if (tspec == null)
				return null;
			CylaTec.TimeSeries.SimpleTS.Regression.RegressionModel<CylaTec.TimeSeries.SimpleTS.Regression.SArimaStochasticComponent> sregarima = RegSArimaModel.Create(regarima);
			if (sregarima == null)
				return null;
			CylaTec.SeasonalAdjustment.TramoSeats.Specification rtspec
				= m_monitor.Update(tspec, sregarima);
			if (rtspec == null)
				return null;
			return new TSSCom.TramoSeats.Specification(rtspec);
		}

		/// <summary>
		/// All three inputs are converted before any check. Only the default and current
		/// specifications must be non-null, and the frozen domain is passed on even when its
		/// conversion gives null. The policy value goes to the toolkit unchanged.
		/// </summary>
		ISpecification IMonitor.NewSpecification(ISpecification def, ISpecification spec, ITSDomain frozen, CylaTec.SeasonalAdjustment.EstimationPolicyType policy)
		{
			CylaTec.SeasonalAdjustment.TramoSeats.Specification dflt = Specification.Create(def);
			CylaTec.SeasonalAdjustment.TramoSeats.Specification updated = Specification.Create(spec);
			CylaTec.TimeSeries.SimpleTS.Data.TSDomain frozenDomain = TSDomain.Create(frozen);
			if ((dflt == null) || (updated == null))
				return null;
			CylaTec.SeasonalAdjustment.TramoSeats.Specification result = m_monitor.NewSpecification(dflt, updated, frozenDomain, policy);
			if (result == null)
				return null;
			return new TSSCom.TramoSeats.Specification(result);
		}
		#endregion
	}
}
