/*
 * Declares the COM-visible interface surface of a time-series toolkit. It covers series data,
 * periods, domains and selections; series held in collections and workspaces with metadata and
 * monikers; regression and ARIMA model results; calendar and holiday definitions; and processors
 * for filtering, retropolation, benchmarking and disaggregation. Most data operations take and
 * return ITSData, so a caller can chain transformations and feed one processor's output into the
 * next. Processor interfaces pair a Process method, or a method returning ITSData, with read-only
 * result properties. Only declarations appear here, so there is no shared state or implementation
 * to follow.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;

using CylaTec.TimeSeries;
using CylaTec.TimeSeries.SimpleTS.Data;
using CylaTec.TimeSeries.SimpleTS.Regression;
using CylaTec.TimeSeries.SimpleTS.Calendars;
using CylaTec.SeasonalAdjustment;

namespace TSSCom {
	#region ITSContext, ITSVariable, ITSVariableDictionary
	/// <summary>
	/// ComVisible(true) exposes each of these types to COM clients when the assembly is registered.
	/// Both dictionaries are get-only, so a caller changes them through the returned objects rather
	/// than by replacing them.
	/// </summary>
	[ComVisible(true)]
	public interface ITSContext {
		ICalendarDictionary Calendars { get; }
		ITSVariableDictionary Variables { get; }
	}

	/// <summary>
	/// Extends IRegressionItem, so a variable also reports Position, Dim and Description. Data and
	/// Effect are read-only, and Set is the only way to change them, always both together.
	/// </summary>
	[ComVisible(true)]
	public interface ITSVariable : IRegressionItem {
		string Name { get; set; }
		ComponentType Effect { get; }

		ITSData Data { get; }
		void Set(ITSData data, ComponentType effect);
	}
	[ComVisible(true)]
	public interface ITSVariableDictionary {
		void Clear();
		/// <summary>
		/// COM does not support overloading, so type-library export gives the second Add a
		/// decorated name such as Add_2. The same applies to the other overload sets in this file.
		/// </summary>
		bool Add(string name, ITSData var);
		bool Add(string name, ITSMoniker var);
		void Remove(string name);
		int Count { get; }
		string[] Names { get; }
		ITSVariable this[string name] { get; }
	}
	#endregion

	#region ITS, ITSData, ITSCollection, ITSWorkspace
	/// <summary>
	/// Moniker and MetaData are fixed for the object, while TSData can be swapped, so the identity
	/// of a series stays put when its values are replaced.
	/// </summary>
	[ComVisible(true)]
	public interface ITS {
		ITSMoniker Moniker { get; }
		IMetaData MetaData { get; }
		ITSData TSData { get; set; }
	}
	/// <summary>
	/// Frequency, FirstYear and FirstPeriod are get-only, while Length, Start and Domain are
	/// settable. Almost every operation returns ITSData, so calls such as Ln followed by Delta can
	/// be chained.
	/// </summary>
	[ComVisible(true)]
	public interface ITSData {
		int Frequency { get; }
		int FirstYear { get; }
		int FirstPeriod { get; }
		int Length { get; set; }
		double this[int i] { get; set; }
		double[] Data { get; }
		ITSPeriod Start { get; set; }
		ITSDomain Domain { get; set; }

		/// <summary>
		/// Pairs with the int indexer, letting a caller test a position before reading its value.
		/// </summary>
		bool IsMissing(int idx);
		ITSData Abs();
		ITSData Chs();
		ITSData Ln();
		ITSData Exp();
		ITSData Log(double lbase);
		ITSData Pow(double exponent);
		ITSData Sqrt();
		ITSData Inv();
		ITSData MovingMedian(int nperiods, bool centered);
		/// <summary>
		/// The weights array is passed by ref, so under C# rules the callee may assign a different
		/// array back to the caller's variable.
		/// </summary>
		ITSData MovingAverage(ref double[] weights, bool centered, bool rescale);
		ITSData Delta(int lag, int power);
		ITSData PctVariation(int lag);
		ITSData Index(ITSPeriod refperiod, double refval);
		ITSData Select(ITSPeriodSelection selection);
		ITSData Update(ITSData newts);
		ITSData FitToDomain(ITSDomain newdomain);
		ITSData CleanExtremities();
		ITSData ChangeFrequency(int newfreq, TSAggregationType type, bool fullperiods);

		/// <summary>
		/// Series-to-series arithmetic uses distinct names (AddTS and the others) rather than
		/// overloads of the scalar Add, Subtract, Multiply and Divide below.
		/// </summary>
		ITSData AddTS(ITSData rts);
		ITSData SubtractTS(ITSData rts);
		ITSData MultiplyTS(ITSData rts);
		ITSData DivideTS(ITSData rts);

		ITSData Add(double val);
		ITSData Subtract(double val);
		ITSData Multiply(double val);
		ITSData Divide(double val);

		ITSData Clone();
		ITSData MeanCorrected();
		ITSData SeasonalMeanCorrected();
	}
	/// <summary>
	/// A GetEnumerator method returning IEnumerator is exported by COM interop as the object's
	/// enumerator, which lets scripting clients iterate it with For Each even though the interface
	/// doesn't inherit IEnumerable.
	/// </summary>
	[ComVisible(true)]
	public interface ITSCollection {

		System.Collections.IEnumerator GetEnumerator();

		ITSMoniker Moniker { get; }
		IMetaData MetaData { get; }

		void Clear();
		void Add(ITS data);
		ITS this[int idx] { get; }

		int Count { get; }
		ITSCollection MakeCopy();
	}
	/// <summary>
	/// Forms the top of a three-level hierarchy: a workspace holds ITSCollection items, and each
	/// collection holds ITS items.
	/// </summary>
	[ComVisible(true)]
	public interface ITSWorkspace {

		System.Collections.IEnumerator GetEnumerator();

		void Clear();
		void Add(ITSCollection data);
		ITSCollection this[int idx] { get; }

		int Count { get; }
	}
	#endregion

	#region IMetaData
	/// <summary>
	/// Holds name/value string pairs. Lookup is the Item method rather than an indexer, and
	/// PropertyNames lists the keys.
	/// </summary>
	[ComVisible(true)]
	public interface IMetaData {
		void Clear();
		void Set(string name, string value);
		string[] PropertyNames { get; }
		string Item(string name);
		int Count { get; }

	}
	#endregion

	#region ITSMoniker

	/// <summary>
	/// Only Name can be changed after creation. Source and Id are fixed, matching the three
	/// arguments of ITSFactory.CreateMoniker.
	/// </summary>
	[ComVisible(true)]
	public interface ITSMoniker {
		string Name { get; set; }
		string Source { get; }
		string Id { get; }
	}
	#endregion

	#region ITSTable, ITSPeriodSelection, ITSPeriod, ITSDomain, ITSDataCollector
	#region Colectors
	/// <summary>
	/// Observations arrive as DateTime/value pairs, and missing points are marked by date alone.
	/// Frequency and aggregation type appear only as arguments of Make.
	/// </summary>
	[ComVisible(true)]
	public interface ITSDataCollector {
		void Add(System.DateTime date, double val);
		void AddMissing(System.DateTime date);
		void Clear();
		ITSData Make(int freq, TSAggregationType type);
	}
	#endregion

	#region TS Table
	/// <summary>
	/// Cells are addressed by a (periodId, seriesId) pair through Info and Data. Selection can be
	/// replaced, while Domain is get-only.
	/// </summary>
	[ComVisible(true)]
	public interface ITSTable {
		ITSPeriodSelection Selection { get; set; }
		ITSDomain Domain { get; }

		void Clear();
		void Insert(int pos, ITSData data);

		int SeriesCount { get; }
		bool IsEmpty { get; }

		TableInfo Info(int periodId, int seriesId);
		double Data(int periodId, int seriesId);
		ITSData this[int idx] { get; }

	}
	#endregion

	#region TS Period, TS Period Selection, TS Domain
	/// <summary>
	/// Declaring ToString on the interface puts it in the exported COM interface, because members
	/// inherited from object are not part of it. The same holds for the other interfaces here that
	/// redeclare ToString.
	/// </summary>
	[ComVisible(true)]
	public interface ITSPeriod {
		int Frequency { get; set; }
		int Year { get; }
		int Period { get; }
		string ToString();
		DateTime FirstDay { get; }
		DateTime LastDay { get; }
		void SetDate(DateTime date);
		void Set(int year, int period);
		ITSPeriod Clone();
		void Move(int nperiods);
		int Minus(ITSPeriod period);
	}

	/// <summary>
	/// The descriptive properties are read-only, and each selection mode is chosen by calling a
	/// method. Between fills D0 and D1, From fills D0, To fills D1, First fills N0, Last fills N1,
	/// and Excluding fills both N0 and N1.
	/// </summary>
	[ComVisible(true)]
	public interface ITSPeriodSelection {
		TSPeriodSelectionType Type { get; }
		DateTime D0 { get; }
		DateTime D1 { get; }
		int N0 { get; }
		int N1 { get; }
		void All();
		void None();
		void Between(DateTime d0, DateTime d1);
		void From(DateTime d0);
		void To(DateTime d1);
		void First(int n0);
		void Last(int n1);
		void Excluding(int n0, int n1);
		ITSPeriodSelection Clone();
		string ToString();
	}

	/// <summary>
	/// The indexer maps a position to an ITSPeriod, and Search goes from a period back to an int.
	/// Union and Intersection return an ITSDomain rather than taking an out parameter.
	/// </summary>
	[ComVisible(true)]
	public interface ITSDomain {
		int Frequency { get; }
		int FirstYear { get; }
		int FirstPeriod { get; }
		int Length { get; set; }
		ITSPeriod Start { get; set; }
		ITSPeriod this[int idx] { get; }
		int Search(ITSPeriod period);
		ITSDomain Clone();
		void Move(int nperiods);
		ITSDomain Union(ITSDomain dom);
		ITSDomain Intersection(ITSDomain dom);
	}
	#endregion
	#endregion

	/// <summary>
	/// Chooses the model of ITramoRetropolation through its Model property.
	/// </summary>
	[ComVisible(true)]
	public enum RetropolationModel {
		Automatic,
		Airline,
		Stationary,
		Seasonal
	}

	#region TS Variable Set
	/// <summary>
	/// FirstLag and LastLag are read-only and change only together through SetLags.
	/// </summary>
	[ComVisible(true)]
	public interface ITSVariableDescriptor {
		string Name { get; set; }

		int FirstLag { get; }
		int LastLag { get; }

		void SetLags(int start, int end);
	}
	#endregion

	#region IMatrix
	/// <summary>
	/// Exposes no element setter. Values are read through Get, and Redim changes the dimensions.
	/// IRegressionEstimates.Variance returns this type.
	/// </summary>
	[ComVisible(true)]
	public interface IMatrix {
		double Get(int row, int column);

		int RowsCount { get; }
		int ColumnsCount { get; }

		void Redim(int nrows, int ncols);
	}
	#endregion

	#region IPolynomial
	/// <summary>
	/// The indexer is keyed by degree position d, next to a settable Degree. Roots returns an
	/// IComplex array.
	/// </summary>
	[ComVisible(true)]
	public interface IPolynomial {
		int Degree { get; set; }
		double this[int d] { get; set; }
		IComplex[] Roots();
		string ToString();
	}
	#endregion

	#region ITSAggregator
	/// <summary>
	/// Series are added one at a time, unweighted or with a weight w, and Sum produces the result.
	/// Both the union and the intersection of the added domains are exposed.
	/// </summary>
	[ComVisible(true)]
	public interface ITSAggregator {
		ITSData Sum();
		void AddTSData(ITSData data);
		void AddWeigthedTSData(ITSData data, double w);
		void Clear();
		bool IsRescalingWeights { get; set; }
		bool IsSettingMissingToZero { get; set; }

		ITSDomain UnionDomain { get; }
		ITSDomain IntersectionDomain { get; }

	}
	#endregion

	#region ILikelihoodStatistics
	[ComVisible(true)]
	public interface ILikelihoodStatistics {
		int NObservations { get; }
		int NEffectiveObservations { get; }
		int NEstimatedParameters { get; }
		int NModelParameters { get; }

		double LogLikelihood { get; }
		double TransformationAdjustment { get; }
		double AdjustedLogLiklihood { get; }
		double SsqErr { get; }
		double AIC { get; }
		double BIC { get; }
		double AICC { get; }
		double BICC { get; }
		double HannanQuinn { get; }
	}
	#endregion

	#region ISeries
	/// <summary>
	/// Interpolation is typed object, which COM interop marshals as a VARIANT, so clients can pass
	/// any object there.
	/// </summary>
	[ComVisible(true)]
	public interface ISeries {
		ITSData OriginalSeries { get; set; }
		ITSData TransformedSeries { get; }
		bool IsLogTransformed { get; }
		IConstantAdjustment Const { get; set; }
		IUnits Units { get; set; }
		object Interpolation { get; set; }
		IPriorFactor TemporaryPrior { get; set; }
		IPriorFactor PermanentPrior { get; set; }
		IAdjustTransformation Adjust { get; set; }
		ILogTransformation Log { get; set; }
	}
	#endregion

	#region IRegSArimaModel, types
	/// <summary>
	/// X, Y and Arima are each settable, so the model is assembled part by part. Estimation is
	/// read-only.
	/// </summary>
	[ComVisible(true)]
	public interface IRegSArimaModel {
		IDeterministicComponent X { get; set; }
		ISeries Y { get; set; }
		ISArimaStochasticComponent Arima { get; set; }

		IRegressionModelEstimation Estimation { get; }

		/// <summary>
		/// Retreive Estimations for regression variables
		/// </summary>
		IRegressionItemEstimate[] RegressionItemEstimates(RegressionVariableType type);

		IOutlierEstimate[] Outliers();
	}
	/// <summary>
	/// Passed to RegressionItemEstimates to choose which group of regression items to return.
	/// </summary>
	[ComVisible(true)]
	public enum RegressionVariableType { Outlier, MovingHoliday, InterventionVariable, UserDefinedVariable, Calendar, SinCos, Seasonal }
	#endregion

	#region IRegSArimaEstimation
	[ComVisible(true)]
	public interface IRegSArimaEstimation {
		IRegSArimaModel RegSArima { get; }
		IResiduals Residuals { get; }

		ITSData Series(SAComponentType type);

		ILikelihoodStatistics Likelihood { get; }

		/// <summary>
		/// Forecasts and Backcasts take a count and return an IRegForecasts, which can give each
		/// value in either transformed or untransformed form.
		/// </summary>
		IRegForecasts Forecasts(int nf);
		IRegForecasts Backcasts(int nb);

	}
	#endregion

	#region IRegressionModelEstimation, IRegressionEstimates, IRegressionItemEstimate, IRegressionItem
	/// <summary>
	/// SelectEstimates takes a p0..p1 index pair and returns another IRegressionEstimates, giving a
	/// subset of Estimates.
	/// </summary>
	[ComVisible(true)]
	public interface IRegressionModelEstimation {
		ICoefficientEstimation Mean { get; }
		IRegressionEstimates Estimates { get; }

		//derivatives
		IRegressionEstimates SelectEstimates(int p0, int p1);

		//full vectors of results
		double[] Forecasts { get; }
		double[] Backcasts { get; }
		double[] Residuals { get; }

		//extra
		int DegreesofFreedom { get; }
		ITSDomain EstimationDomain { get; }

		IMissingValueEstimation[] Missings { get; }
	}

	[ComVisible(true)]
	public interface IRegressionEstimates {

		int Count { get; }
		ICoefficientEstimation this[int idx] { get; }

		IMatrix Variance { get; }
	}

	[ComVisible(true)]
	public interface IRegressionItemEstimate {

		IRegressionItem Variable { get; }
		IRegressionEstimates Estimate { get; }
	}

	/// <summary>
	/// Position and Dim let several items share one coefficient vector. ItemDescription takes an
	/// index within Dim.
	/// </summary>
	[ComVisible(true)]
	public interface IRegressionItem {
		int Position { get; }
		int Dim { get; }
		string Description { get; }

		// description for each item (if dim>1)
		string ItemDescription(int idx);
	}
	#endregion

	#region IResiduals
	[ComVisible(true)]
	public interface IResiduals {

		double[] Values { get; }
		ITSDomain Domain { get; }

		double StandardError { [Description("Residuals")] get; }
		double LjungBox { [Description("LjungBox test (independence of the residuals)")] get; }
		double BoxPierce { [Description("Box-Pierce test (independence of the residuals)")] get; }
		double BoxPierceOnSquare { [Description("Box-Pierce test on the squared residuals (linearity of the residuals)")] get; }
		/// <summary>
		/// Each statistic's getter carries a System.ComponentModel DescriptionAttribute naming the
		/// test it reports.
		/// </summary>
		double Skewness { [Description("Skweness test (normality of the residuals)")] get; }
		double Kurtosis { [Description("Kurtosis test (normality of the residuals)")] get; }
		double NormalityTest { [Description("Combined test on the normality of the residuals")] get; }
		double RunsTest { [Description("Test of runs (randomness of the residuals)")] get; }
	}
	#endregion

	#region ISArimaModel
	/// <summary>
	/// Coefficient arrays are read-only and are changed one lag at a time through SetPhi, SetTheta,
	/// SetBPhi and SetBTheta. Convert returns an IArimaModel form of the same object.
	/// </summary>
	[ComVisible(true)]
	public interface ISArimaModel {
		string Name { get; set; }
		IArimaModel Convert();

		int S { get; }
		int P { get; }
		int D { get; }
		int Q { get; }
		int BP { get; }
		int BD { get; }
		int BQ { get; }

		void Set(int p, int d, int q);
		void Set(int p, int d, int q, int s, int bp, int bd, int bq);

		double[] Phi { get; }
		double[] Theta { get; }

		void SetPhi(int lag, double phi);
		void SetTheta(int lag, double theta);

		double[] BPhi { get; }
		double[] BTheta { get; }

		void SetBPhi(int lag, double bphi);
		void SetBTheta(int lag, double btheta);


		ISArimaModel Clone();
		string ToString();
	}
	#endregion

	#region IUCArimaModel
	/// <summary>
	/// Holds IArimaModel items, with names listed by Components. Component and Complement look an
	/// item up by name, and Model is typed object.
	/// </summary>
	[ComVisible(true)]
	public interface IUCArimaModel {
		System.Collections.IEnumerator GetEnumerator();

		void Clear();
		void Add(IArimaModel arima);
		IArimaModel this[int idx] { get; }

		string[] Components { get; }

		// helper functions
		IArimaModel Component(string name);
		IArimaModel Complement(string name);

		object Model { get; }
	}
	#endregion

	#region IOutlier

	/// <summary>
	/// Type and Period are read-only and change only together through Set, unlike
	/// IOutlierDefinition, whose Type and Position are set separately.
	/// </summary>
	[ComVisible(true)]
	public interface IOutlier : IRegressionItem {
		OutlierType Type { get; }
		ITSPeriod Period { get; }

		bool IsPreSpecified { get; set; }

		void Set(OutlierType type, ITSPeriod period);

		//Xcode
		string Code { get; }

	}
	[ComVisible(true)]
	public interface IOutlierDefinition {
		ITSPeriod Position { get; set; }
		OutlierType Type { get; set; }

		//Xcode
		string Code { get; }

	}
	#endregion

	#region IIntervention Variable (Interactive only)
	/// <summary>
	/// Holds a list of (start, length) sequences read back by index iseq through Start and Length,
	/// with Count giving the bound.
	/// </summary>
	[ComVisible(true)]
	public interface IInterventionVariable : IRegressionItem {
		string Name { get; set; }
		ComponentType Component { get; set; }

		double Delta { get; set; }
		double DeltaS { get; set; }


		bool D1DS { get; set; }

		//multiple periods set
		void Clear();
		void Add(ITSPeriod start, int length);
		int Count { get; }
		ITSPeriod Start(int iseq);
		int Length(int iseq);
	}
	#endregion
	#region IStockTradingDays
	[ComVisible(true)]
	public interface IStockTradingDays : IRegressionItem {
		int DayPosition { get; set; }
		IChangeOfRegime ChangeOfRegime { get; set; }
	}
	#endregion

	#region Parameter resyults

	/// <summary>
	/// Value, StdError and Type are settable, while TStat is read-only.
	/// </summary>
	[ComVisible(true)]
	public interface IParameter {
		ParameterType Type { get; set; }
		double Value { get; set; }
		double StdError { get; set; }

		double TStat { get; }
	}
	#endregion

	#region ISArimaStochasticComponent
	/// <summary>
	/// The orders are plain settable properties. Parameter arrays are read-only and are replaced as
	/// a whole through the Set methods, which take the array by ref.
	/// </summary>
	[ComVisible(true)]
	public interface ISArimaStochasticComponent {
		bool Mean { get; set; }
		int S { get; set; }
		int P { get; set; }
		int D { get; set; }
		int Q { get; set; }
		int BP { get; set; }
		int BD { get; set; }
		int BQ { get; set; }

		IParameter[] Phi { get; }
		IParameter[] Theta { get; }

		IParameter[] BPhi { get; }
		IParameter[] BTheta { get; }

		void SetPhi(ref IParameter[] phi);
		void SetTheta(ref IParameter[] th);
		void SetBPhi(ref IParameter[] bphi);
		void SetBTheta(ref IParameter[] bth);
	}
	#endregion

	#region IMissingValue
	[ComVisible(true)]
	public interface IMissingValue {
		ITSPeriod Position { get; set; }
		double Value { get; set; }
		double Error { get; set; }
	}

	/// <summary>
	/// A read-only counterpart of IMissingValue, with StdError in place of Error.
	/// </summary>
	[ComVisible(true)]
	public interface IMissingValueEstimation {
		double Value { get; }
		double StdError { get; }
		ITSPeriod Position { get; }
	}
	#endregion

	#region IValidityPeriod
	/// <summary>
	/// DateTime cannot be null, so StartSpecified and EndSpecified are the only way this interface
	/// shows whether each bound has been given.
	/// </summary>
	[ComVisible(true)]
	public interface IValidityPeriod {
		DateTime Start { get; set; }
		DateTime End { get; set; }
		bool StartSpecified { get; set; }
		bool EndSpecified { get; set; }

		string ToString();
	}
	#endregion

	#region ISpecialDay
	[ComVisible(true)]
	public interface ISpecialDay {
		/// <summary>
		/// Typed object, so the interface itself doesn't fix which of the day interfaces below is
		/// stored here, and those interfaces share no common base in this file.
		/// </summary>
		object Day { get; set; }
		IValidityPeriod ValidityPeriod { get; }
	}
	#endregion

	#region INationalCalendar
	[ComVisible(true)]
	public interface INationalCalendar {
		System.Collections.IEnumerator GetEnumerator();

		void Clear();
		void Add(ISpecialDay data);
		ISpecialDay this[int idx] { get; }
		int Count { get; }

		bool LongTermMeanCorrection { get; set; }
	}
	#endregion

	#region ILabor
	[ComVisible(true)]
	public interface ILaborHoliday {
		string Description { get; }
		int Duration { get; set; }
	}
	#endregion

	#region IThanksgiving
	[ComVisible(true)]
	public interface IThanksgivingHoliday {
		string Description { get; }
		int Offset { get; set; }
	}
	#endregion

	#region IMovingHoliday
	[ComVisible(true)]
	public interface IMovingHoliday {
		string Description { get; }
		System.Object Start { get; set; }
		//start should be ITSPeriod (remove propertyput for java and php)
		System.Object End { get; set; }
		//end should be ITSPeriod (remove propertyput for java and php)

		IValidityPeriod ValidityPeriod { get; }
	}
	#endregion

	#region IFixedDay
	/// <summary>
	/// Day and Month are read-only and change only together through Set. IFixedWeekDay and
	/// IPredefinedDay follow the same pattern.
	/// </summary>
	[ComVisible(true)]
	public interface IFixedDay {
		int Day { get; }
		Month Month { get; }
		void Set(int day, Month month);

	}

	#endregion

	#region IFixedWeekDay
	[ComVisible(true)]
	public interface IFixedWeekDay {
		DayOfWeek DayOfWeek { get; }
		int Week { get; }
		Month Month { get; }
		void Set(int week, DayOfWeek day, Month month);
	}
	#endregion

	#region IPredefinedDay
	[ComVisible(true)]
	public interface IPredefinedDay {
		DayEvent Event { get; }
		int Offset { get; }
		void Set(DayEvent ev, int offset);
	}
	#endregion

	#region Operations

	/// <summary>
	/// IPriorFactor and IUnits extend this interface, so a prior factor or a units setting can be
	/// applied to a series through Transform. Converse returns another transformation.
	/// </summary>
	[ComVisible(true)]
	public interface ITSDataTransformation {
		ITSData Transform(ITSData data);
		ITSDataTransformation Converse { get; }

	}

	[ComVisible(true)]
	public interface IPriorFactor : ITSDataTransformation {
		ITSData Data { get; }
		OperationType Type { get; }

		void Set(ITSData data, OperationType type);
	}
	#endregion

	#region Series
	[ComVisible(true)]
	public interface IUnits : ITSDataTransformation {
		double Units { get; set; }
	}
	#endregion

	#region Interpolator
	[ComVisible(true)]
	public interface ITSDataInterpolation {
		ITSData Interpolate(ITSData data);
	}
	#endregion

	#region Result Retrieval

	/// <summary>
	/// The transformed flag is chosen on each call, so one forecast object answers for both scales.
	/// </summary>
	[ComVisible(true)]
	public interface IRegForecasts {
		int Count { get; }
		double Forecast(int idx, bool transformed);
		double ForecastStdev(int idx, bool transformed);
		ITSData Forecasts(bool transformed);
		ITSData ForecastsStdev(bool transformed);

		bool UseLogNormalCorrection { get; set; }
	}

	[ComVisible(true)]
	public interface IOutlierEstimate {
		IOutlier Outlier { get; }
		ICoefficientEstimation Estimate { get; }
	}
	#endregion

	#region IHodrickPrescott
	/// <summary>
	/// Process takes the series and returns a bool. Series, Trend and Cycle are read-only results,
	/// and Lambda sits next to the UsedDefaultLambda flag.
	/// </summary>
	[ComVisible(true)]
	public interface IHodrickPrescott {
		bool UsedDefaultLambda { get; set; }
		double Lambda { get; set; }

		bool Process(ITSData ts);

		System.Object SASpecification { get; set; }

		ITSData Series { get; }
		ITSData Trend { get; }
		ITSData Cycle { get; }
	}
	#endregion

	#region ITramoRetropolation
	/// <summary>
	/// Indicator series accumulate through AddIndicator until ClearIndicators is called. Process
	/// returns a bool, and Estimation exposes the fitted model as IRegSArimaEstimation.
	/// </summary>
	[ComVisible(true)]
	public interface ITramoRetropolation {
		void AddIndicator(ITSData data);
		void ClearIndicators();

		bool Process(ITSData ts);

		ITSData RetropolatedSeries { get; }

		bool Log { get; set; }
		bool Outliers { get; set; }
		bool TradingDays { get; set; }
		RetropolationModel Model { get; set; }

		bool MeanCorrection { get; set; }

		IRegSArimaEstimation Estimation { get; }
	}
	#endregion

	#region Calendar Dictionary
	[ComVisible(true)]
	public interface ITSDataDictionary {
		void Clear();
		void Set(string name, ITSData value);
		string[] Names { get; }
		ITSData Item(string name);
		int Count { get; }
	}

	/// <summary>
	/// The calendar argument is typed object. The result maps names to series over the given
	/// domain, shaped by the day-of-week and length-of-period options.
	/// </summary>
	[ComVisible(true)]
	public interface IGregorianCalendarFactory {
		ITSDataDictionary CreateCalendar(
			System.Object calendar, ITSDomain domain,
			DayOfWeekType dtype, LengthOfPeriodType ltype);
	}

	#endregion

	#region ITS Factory
	/// <summary>
	/// CreateTS and CreateTSCollection both start from a moniker, which CreateMoniker builds from
	/// source, id and name.
	/// </summary>
	[ComVisible(true)]
	public interface ITSFactory {
		ITSMoniker CreateMoniker(string source, string id, string name);
		ITS CreateTS(ITSMoniker moniker);
		ITSCollection CreateTSCollection(ITSMoniker moniker);
	}
	#endregion

	#region ITSExpander
	/// <summary>
	/// Expand takes the target frequency nfreq and a count nfcasts. The other properties configure
	/// how it runs.
	/// </summary>
	[ComVisible(true)]
	public interface ITSExpander {
		bool UseConst { get; set; }
		bool UseTrend { get; set; }
		bool EstimateParameter { get; set; }
		double Parameter { get; set; }

		TSAggregationType AggregationType { get; set; }
		CylaTec.Benchmarking.TemporalDisaggregation.Model Model { get; set; }

		ITSData Expand(ITSData data, int nfreq, int nfcasts);

	}
	#endregion

	#region ITSDBenton

	/// <summary>
	/// Process takes the series and a second series of constraints. IsMultiplicative and
	/// AggregationType are set beforehand.
	/// </summary>
	[ComVisible(true)]
	public interface ITSDenton {
		bool IsMultiplicative { get; set; }
		TSAggregationType AggregationType { get; set; }

		ITSData Process(ITSData data, ITSData contraints);
	}
	#endregion

	#region ITSCholette
	[ComVisible(true)]
	public interface ITSCholette {
		TSAggregationType AggregationType { get; set; }
		double Ro { get; set; }
		double Lambda { get; set; }
		BenchmarkingBiasCorrection Bias { get; set; }
		ITSData Process(ITSData data, ITSData contraints);
	}
	#endregion

	#region Fernandez & Litterman
	/// <summary>
	/// Three Process overloads take regressors as an IDeterministicComponent, a target frequency
	/// with a count, or a domain. Results are read afterwards through IsValid, Coefficient,
	/// Likelihood, Residuals and the disaggregated series.
	/// </summary>
	[ComVisible(true)]
	public interface IFernandez {
		bool UseConst { get; set; }
		bool UseTrend { get; set; }
		bool UseZeroInitialization { get; set; }

		TSAggregationType AggregationType { get; set; }

		bool Process(ITSData y, IDeterministicComponent x);
		bool Process(ITSData y, int freq, int nfcasts);
		bool Process(ITSData y, ITSDomain domain);

		// estimates & results
		bool IsValid { get; }

		ICoefficientEstimation Coefficient(int idx);
		ILikelihoodStatistics Likelihood { get; }

		int CoefficientsCount { get; }
		IResiduals Residuals { get; }

		ITSData DisaggregatedSeries { get; }
		ITSData DisaggregatedSeriesStdError { get; }
	}
	/// <summary>
	/// Mirrors IFernandez and adds Ro, RoStdError and the EstimateRo flag.
	/// </summary>
	[ComVisible(true)]
	public interface ILitterman {
		bool UseConst { get; set; }
		bool UseTrend { get; set; }
		bool UseZeroInitialization { get; set; }

		TSAggregationType AggregationType { get; set; }

		bool Process(ITSData y, IDeterministicComponent x);
		bool Process(ITSData y, int freq, int nfcasts);
		bool Process(ITSData y, ITSDomain domain);
		bool IsValid { get; }

		double Ro { get; set; }
		double RoStdError { get; }
		bool EstimateRo { get; set; }

		ICoefficientEstimation Coefficient(int idx);
		ILikelihoodStatistics Likelihood { get; }

		int CoefficientsCount { get; }
		IResiduals Residuals { get; }

		ITSData DisaggregatedSeries { get; }
		ITSData DisaggregatedSeriesStdError { get; }
	}
	#endregion
}
