/*
 * Exposes the CylaTec X12 seasonal adjustment library to COM clients through COM-visible
 * interfaces and thin wrapper classes. Monitor converts each COM argument into its library
 * counterpart with the Create helpers, hands it to one library monitor, and wraps whatever comes
 * back in a COM wrapper. X12Editor holds one specification between calls and lets a user change it
 * in a dialog. The remaining interfaces describe the sections of a specification and the shape of
 * the results that COM callers read.
 */
using System;
using System.Runtime.InteropServices;
using System.ComponentModel;
using System.Windows.Forms;

using System.Diagnostics;

using CylaTec;
using CylaTec.TimeSeries;
using CylaTec.TimeSeries.SimpleTS;
using CylaTec.TimeSeries.SimpleTS.Data;
using CylaTec.TimeSeries.SimpleTS.Calendars;
using CylaTec.TimeSeries.SimpleTS.Regression;
using CylaTec.SeasonalAdjustment;
using CylaTec.SeasonalAdjustment.LORSAVAN;
using CylaTec.SeasonalAdjustment.X12;

namespace TSSCom.X12
{
	#region interface

	/// <summary>
	/// Entry points for a COM caller; every argument and result is a COM interface type, never a
	/// library type, so the wrapper classes do all conversion.
	/// </summary>
	[ComVisible(true)]
	public interface IMonitor
	{
		IRegSArimaEstimation PreProcess(ITSData data, ISpecification spec);
		IX12Results Process(ITSData data, ISpecification spec);
		ISpecification Update(ISpecification spec, IRegSArimaModel regarima);
		ISpecification NewSpecification(ISpecification def, ISpecification spec, ITSDomain frozen, EstimationPolicyType policy);
	}

	[ComVisible(true)]
	public interface IX12Editor
	{
		ISpecification Specification { get; set;}
		bool Edit(ITSDomain domain);
	}

	/// <summary>
	/// Values are fixed from 0 to 5 so COM clients can pass plain integers;
	/// ISpecification.SetDefault takes one of them to choose a preset.
	/// </summary>
	[ComVisible(true)]
	public enum XRSA
	{
		X11 = 0,
		XRSA1 = 1,
		XRSA2c = 2,
		XRSA3 = 3,
		XRSA4c = 4,
		XRSA5c = 5
	}

	#endregion

	/// <summary>
	/// Keeps one library monitor for its whole lifetime and routes every call through it. Each
	/// method stops at the first conversion or library call that yields null and returns null, so
	/// COM callers must test the result for null.
	/// </summary>
	[ComVisible(true)]
	[ComDefaultInterface(typeof(IMonitor))]
	[ClassInterface(ClassInterfaceType.None)]
	public class Monitor: IMonitor
	{
		public Monitor()
		{
			m_monitor = new CylaTec.SeasonalAdjustment.X12.Monitor();
		}

		CylaTec.SeasonalAdjustment.X12.Monitor m_monitor;

		/// <summary>
		/// Runs the same full library processing as Process and keeps only the pre-processing part
		/// of the results, so it costs as much as a complete run.
		/// </summary>
		IRegSArimaEstimation IMonitor.PreProcess(ITSData data, ISpecification spec)
		{
			CylaTec.SeasonalAdjustment.X12.Specification sp = Specification.Create(spec);
			if (sp == null)
				return null;
			CylaTec.TimeSeries.SimpleTS.Data.TSData d = TSData.Create(data);
			if (d == null)
				return null;
			// The results are not used past this method; only their pre-processing part is wrapped
			// below.
			CylaTec.SeasonalAdjustment.X12.X12Results res = m_monitor.Process(d, string.Empty, sp);
			if (res == null)
				return null;
			return new RegSArimaPreprocessing(res.PreProcessing);
		}

		IX12Results IMonitor.Process(ITSData data, ISpecification spec)
		{
			CylaTec.SeasonalAdjustment.X12.Specification sp = Specification.Create(spec);
			if (sp == null)
				return null;
			CylaTec.TimeSeries.SimpleTS.Data.TSData d = TSData.Create(data);
			if (d == null)
				return null;
			CylaTec.SeasonalAdjustment.X12.X12Results res = m_monitor.Process(d, string.Empty, sp);
			if (res == null)
				return null;
			return new X12Results(res);
		}

		ISpecification IMonitor.Update(ISpecification spec, IRegSArimaModel regarima)
		{
			CylaTec.SeasonalAdjustment.X12.Specification sp = Specification.Create(spec);
			if (sp == null)
				return null;
			// The model is rebuilt as a library regression model with a SArima stochastic
			// component, which is the form the library's Update accepts.
			CylaTec.TimeSeries.SimpleTS.Regression.RegressionModel<CylaTec.TimeSeries.SimpleTS.Regression.SArimaStochasticComponent> rg = RegSArimaModel.Create(regarima);
			if (rg == null)
				return null;
			CylaTec.SeasonalAdjustment.X12.Specification ups = m_monitor.Update(sp, rg);
			if (ups == null)
				return null;
			return new Specification(ups);
		}

		/// <summary>
		/// Only def and spec are required. The frozen domain is converted before the check and
		/// passed on as converted, together with policy.
		/// </summary>
		ISpecification IMonitor.NewSpecification(ISpecification def, ISpecification spec, ITSDomain frozen, EstimationPolicyType policy)
		{
			CylaTec.SeasonalAdjustment.X12.Specification dflt = Specification.Create(def);
			CylaTec.SeasonalAdjustment.X12.Specification updated = Specification.Create(spec);
			CylaTec.TimeSeries.SimpleTS.Data.TSDomain f = TSDomain.Create(frozen);
			if (dflt == null || updated == null)
				return null;
			// The library builds the new specification from the default, the updated
			// specification, the frozen domain and the estimation policy.
			CylaTec.SeasonalAdjustment.X12.Specification spc = m_monitor.NewSpecification(dflt, updated, f, policy);
			if (spc == null)
				return null;
			return new Specification(spc);
		}
	}

	/// <summary>
	/// Holds a single specification across calls, starting from the library's RSA5c preset until a
	/// caller sets another one or a dialog edit replaces it.
	/// </summary>
	[ComVisible(true)]
	[ComDefaultInterface(typeof(IX12Editor))]
	[ClassInterface(ClassInterfaceType.None)]
	public class X12Editor : IX12Editor
	{
		CylaTec.SeasonalAdjustment.X12.Specification m_spec = CylaTec.SeasonalAdjustment.X12.Specification.RSA5c;

		#region IX12Editor Members

		/// <summary>
		/// Each read wraps the held library specification in a new wrapper. Once the held value is
		/// null, it returns null instead.
		/// </summary>
		ISpecification IX12Editor.Specification
		{
			get
			{
				return (m_spec == null)? null: new Specification(m_spec);
			}
			set
			{
				// The converted value is stored without a null check, so a null result of the
				// conversion clears the held specification.
				m_spec = Specification.Create(value);
			}
		}

		/// <summary>
		/// Shows a modal dialog preloaded with the held specification and the converted domain.
		/// Only OK changes state and returns true; any other dialog result keeps the old
		/// specification and returns false.
		/// </summary>
		bool IX12Editor.Edit(ITSDomain domain)
		{
			CylaTec.TimeSeries.SimpleTS.Data.TSDomain dom = TSDomain.Create(domain);
			PrileRix.SASpecDlg dlg = new PrileRix.SASpecDlg();
			dlg.Set(m_spec, dom);
			dlg.Text = "X12 specifications";
			if (dlg.ShowDialog() == DialogResult.OK)
			{
				// The cast with as yields null if the dialog's specification is not an X12
				// specification, and the method still returns true.
				m_spec = dlg.Specification as CylaTec.SeasonalAdjustment.X12.Specification;
				return true;
			}
			return false;
		}

		#endregion
	}

	#region spec classes
	#region basic spec

	/// <summary>
	/// Settings shared by the whole run: the span of data to use and whether pre-processing is on;
	/// Clone gives an independent copy as with every section below.
	/// </summary>
	[ComVisible(true)]
	public interface IBasicSpec
	{
		ITSPeriodSelection Span { get; set; }
		bool UsePreprocessing { get; set; }
		IBasicSpec Clone();
	}
	#endregion

	#region transform spec
	[ComVisible(true)]
	public interface ITransformSpec
	{
		TransformationFunction Function { get; set; }
		LengthOfPeriodType Adjust { get; set; }
		double AICDiff { get; set;}
		IPriorFactorSpec TemporaryPriorFactor {get; set;}
		IPriorFactorSpec PermanentPriorFactor {get; set;}
		double Const {get;set;}
		double Power {get;set;}
		ITransformSpec Clone();
	}

	[ComVisible(true)]
	public interface IPriorFactorSpec
	{
		string Data { get; set; }
		CylaTec.TimeSeries.SimpleTS.Data.OperationType Type { get; set; }
		CylaTec.TimeSeries.SimpleTS.Data.OperationMode Mode { get; set; }
		IPriorFactorSpec Clone();
	}
	#endregion

	#region autoModel spec
	[ComVisible(true)]
	public interface IAutoModelSpec
	{
		bool AcceptDefault { get; set;}
		bool CheckMu { get; set;}
		IOrderSpec Arma { get;set;}
		IOrderSpec Diff {get; set;}
		bool Mixed { get; set;}
		bool Balanced { get; set;}
		bool HR { get; set;}
		double InitialUnitRootLimit { get; set; }
		double FinalUnitRootLimit { get; set; }
		double CancelationLimit { get; set; }
		double LjungBoxLimit { get; set; }
		double PercentReductionCV { get; set; }
		double PercentRSE { get; set; }
		double ArmaLimit { get; set; }
		double UnitRootLimit { get; set; }
		IAutoModelSpec Clone();
	}

	[ComVisible(true)]
	public interface IOrderSpec
	{
		int Regular { get; set;}
		int Seasonal { get; set;}
		OrderType Type { get; set;}
		IOrderSpec Clone();
	}
	#endregion

	#region estimate spec
	[ComVisible(true)]
	public interface IEstimateSpec
	{
		ExactLikelihood Likelihood { get; set;}
		int MaxIter { get; set;}
		double Tol { get; set;}
		IEstimateSpec Clone();
	}
	#endregion

	#region outlier spec
	[ComVisible(true)]
	public interface ISingleOutlierSpec
	{
		OutlierType Type { get;set;}
		double CriticalValue { get;set;}
		ISingleOutlierSpec Clone();
	}

	/// <summary>
	/// Outlier types are addressed by OutlierType: Add takes either a bare type or a full
	/// single-outlier spec, Search looks one up and Remove drops it; Types is read-only, so changes
	/// go through these methods.
	/// </summary>
	[ComVisible(true)]
	public interface IOutlierSpec
	{
		ISingleOutlierSpec[] Types{ get;}
		void ClearTypes();
		void Add(OutlierType type);
		void Add(ISingleOutlierSpec spec);
		ISingleOutlierSpec Search(OutlierType type);
		void Remove(OutlierType type);

		int LSRun { get; set;}
		OutliersDetectionMethod Method { get; set;}
		ITSPeriodSelection Span  { get; set;}
		double MonthlyTCRate { get; set;}
		double DefaultCriticalValue { get; set;}
		IOutlierSpec Clone();
	}
	#endregion

	#region regression spec
	#region fixed variables
	/// <summary>
	/// The constant regression variable; it has no settings.
	/// </summary>
	[ComVisible(true)]
	public interface IConstantVariableSpec
	{
	}
	/// <summary>
	/// Frequencies has no setter; the whole array is replaced at once through SetFrequencies.
	/// </summary>
	[ComVisible(true)]
	public interface ISinCosVariablesSpec
	{
		IChangeOfRegimeSpec ChangeOfRegime { get; set;}
		int[] Frequencies { get;}
		void SetFrequencies(ref int[] freqs);
		ISinCosVariablesSpec Clone();
	}

	[ComVisible(true)]
	public interface ITDVariablesSpec
	{
		TradingDaysOption TDOption { get;set;}
		LengthOfPeriodOption LPOption { get;set;}
		IChangeOfRegimeSpec ChangeOfRegime { get; set; }
		RegressionTestType AICTest { get;set;}
		string Holidays	{ get;set;}
		ITDVariablesSpec Clone();
	}

	[ComVisible(true)]
	public interface ITDStockVariablesSpec
	{
		int W { get;set;}
		IChangeOfRegimeSpec ChangeOfRegime { get; set; }
		bool AICTest { get;set;}
		ITDStockVariablesSpec Clone();
	}

	[ComVisible(true)]
	public interface IMovingHolidaySpec
	{
		MovingHolidayType Type { get;set;}
		int W { get;set;}
		IChangeOfRegimeSpec ChangeOfRegime { get; set; }
		RegressionTestType AICTest { get;set;}
		IMovingHolidaySpec Clone();
	}

	#endregion

	[ComVisible(true)]
	public interface IChangeOfRegimeSpec
	{
		LORSAVANChangeOfRegimeType Type	{ get; set;}
		DateTime Date { get; set; }
		IChangeOfRegimeSpec Clone();
	}

	[ComVisible(true)]
	public interface ISeasonalVariablesSpec
	{
		IChangeOfRegimeSpec ChangeOfRegime { get;set;}
		ISeasonalVariablesSpec Clone();
	}

	/// <summary>
	/// Collections such as moving holidays, pre-specified outliers and user variables are read-only
	/// arrays, changed only through their Add and Clear methods. Easter can be read but not
	/// replaced.
	/// </summary>
	[ComVisible(true)]
	public interface IRegressionSpec
	{
		IConstantVariableSpec Const { get;set;}
		ISinCosVariablesSpec SinCos { get;set;}
		ISeasonalVariablesSpec Seasonal { get;set;}
		ITDVariablesSpec TradingDays { get;set;}
		IMovingHolidaySpec Easter { get;}
		ITDStockVariablesSpec StockTradingDays { get;set;}
		IMovingHolidaySpec[] MovingHolidays { get;}
		void AddMovingHolidays(IMovingHolidaySpec spec);
		void ClearMovingHolidays();
		int PreSpecifiedOutliersCount { get;}
		IOutlierDefinition[] PreSpecifiedOutliers { get;}
		void AddOutlier(IOutlierDefinition o);
		void ClearPreSpecifiedOutliers();
		ITSVariableDescriptor[] UserVariables { get;}
		void Add(ITSVariableDescriptor spec);
		void ClearUserVariables();
		double AICCDiff {get; set;}
		IRegressionSpec Clone();
	}
	#endregion

	#region x11
	/// <summary>
	/// SeasonalMA follows the same pattern as SinCos frequencies: read as an array, replaced as a
	/// whole by SetSeasonalMA.
	/// </summary>
	[ComVisible(true)]
	public interface IX11Spec
	{
		DecompositionMode Mode { get; set;}
		bool UseForecasts { get; set;}
		SeasonalFilter[] SeasonalMA { get;}
		void SetSeasonalMA(ref SeasonalFilter[] sma);
		double LSigma { get; set;}
		double USigma { get; set;}
		int TrendMA { get; set;}
		IX11Spec Clone();
	}
	#endregion

	#region forecast
	[ComVisible(true)]
	public interface IForecastSpec
	{
		int MaxBack { get; set;}
		int MaxLead { get; set;}
		int Exclude { get; set;}
		double Probability { get;set;}
		IForecastSpec Clone();
	}
	#endregion
	#region spec
	/// <summary>
	/// Groups one property per section of the X12 run; each section type has its own Clone.
	/// XmlString reads or writes the specification as XML text. ToString is declared again here so
	/// that COM clients, which see only this interface, can call it.
	/// </summary>
	[ComVisible(true)]
	public interface ISpecification
	{
		ITSContext Context { get; set;}

		IBasicSpec Basic
		{
			[Description("Basic specifications")]
			get;
			set;
		}

		ITransformSpec Transform
		{
			[Description("Transformation of the original series")]
			get;
			set;
		}

		IAutoModelSpec AutoModel
		{
			[Description("Options for the automatic modelling procedure")]
			get;
			set;
		}

		ISArimaStochasticComponent Arima
		{
			[Description("Description of the arima model")]
			get;
			set;
		}

		IEstimateSpec Estimate
		{
			[Description("Estimation parameters")]
			get;
			set;
		}

		IOutlierSpec Outlier
		{
			[Description("Automatic outlier detection")]
			get;
			set;
		}

		IRegressionSpec Regression
		{
			[Description("Regression variables")]
			get;
			set;
		}

		IX11Spec X11
		{
			[Description("X11 decomposition")]
			get;
			set;
		}

		string XmlString { get; set;}

		ISpecification Clone();
		void SetDefault(XRSA rsa);
		string ToString();
	}
	#endregion

	#region results
	/// <summary>
	/// Each letter pairs a table lookup by name with a matching array of labels.
	/// </summary>
	[ComVisible(true)]
	public interface IX11Results
	{
		ITSData ATable(string name);
		ITSData BTable(string name);
		ITSData CTable(string name);
		ITSData DTable(string name);
		ITSData ETable(string name);
		string[] ALabels {get;}
		string[] BLabels {get;}
		string[] CLabels {get;}
		string[] DLabels {get;}
		string[] ELabels {get;}

	}

	/// <summary>
	/// Gathers the three parts of a full run: the RegARIMA pre-processing estimation, the X11
	/// tables and the final decomposition.
	/// </summary>
	[ComVisible(true)]
	public interface IX12Results
	{
		IRegSArimaEstimation Preprocessing {get;}
		IX11Results X11Results {get;}
		IDecomposition Decomposition {get;}
	}
	#endregion
    #endregion
}
