/*
 * Declares the COM-visible specification contract for TramoSeats, with one interface per group of
 * options: transformation, automatic modelling, Arima model, estimation, outliers, regression with
 * calendar effects, forecasting and Seats decomposition. ISpecification assembles these groups.
 * The enums and result interfaces used across the TramoSeats wrappers are declared here too.
 * Description attributes carry the labels that go with each option.
 */
using CylaTec;
using CylaTec.SeasonalAdjustment;
using CylaTec.SeasonalAdjustment.TramoSeats;
using CylaTec.TimeSeries.SimpleTS.Regression;
using CylaTec.SArima;

using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Xml.Serialization;

namespace TSSCom.TramoSeats
{
  #region Interfaces
  /// <summary>
  /// Regression options: calendar effects plus a list of pre-specified outliers managed through the
  /// count, indexed read, add and clear methods.
  /// </summary>
  [ComVisible(true)]
  public interface IRegressionSpec
  {
    [Description("calendar effects")]
    ICalendarSpec Calendar { get; set; }

    int PreSpecifiedOutliersCount { get; }

    /// <summary>
    /// Reads one entry by position; PreSpecifiedOutliersCount gives the number available.
    /// </summary>
    IOutlierDefinition PreSpecifiedOutlier(int idx);

    void ClearPreSpecifiedOutlers();

    /// <summary>
    /// Outliers are added one at a time; ClearPreSpecifiedOutlers empties the list.
    /// </summary>
    void AddPreSpecifiedOutlier(IOutlierDefinition outlier);
  }

  [ComVisible(true)]
  public interface IArimaSpec
  {
    bool Mean { get; set; }
    int S { get; set; }
    int P { get; set; }
    int D { get; set; }
    int Q { get; set; }
    int BP { get; set; }
    int BD { get; set; }
    int BQ { get; set; }

    /// <summary>
    /// Coefficient arrays are only readable through these properties; they are replaced through the
    /// Set methods below, which take the array by reference.
    /// </summary>
    IParameter[] Phi { get; }
    IParameter[] Theta { get; }
    IParameter[] BPhi { get; }
    IParameter[] BTheta { get; }

    void SetPhi(ref IParameter[] phi);
    void SetTheta(ref IParameter[] th);
    void SetBPhi(ref IParameter[] bphi);
    void SetBTheta(ref IParameter[] bth);
  }

  [ComVisible(true)]
  public interface IEstimateSpec
  {
    bool UseEML { get; set; }
    double Tol { get; set; }
    double Ubp { get; set; }
  }

  [ComVisible(true)]
  public interface ITransformSpec
  {
    [Description("Auto is equivalent to LAM=-1, None is equivalent to LAM=1, "
    + "Log is equivalent to LAM=0; the other options are not supported by TramoSeats")]
    TransformationFunction Function { get; set; }
    double Fct { get; set; }

    ITSPeriodSelection Span { get; set; }
  }

  [ComVisible(true)]
  public interface IAutoModelSpec
  {
    double Pcr { get; set; }
    double Ub1 { get; set; }
    double Ub2 { get; set; }
    double Cancel { get; set; }
    double Tsig { get; set; }
    double Pc { get; set; }
  }

  [ComVisible(true)]
  public interface IForecastSpec
  {
    bool LogN { get; set; }
    /// <summary>
    /// CheckLast overwrites this count with its own number of held-out points.
    /// </summary>
    int NPred { get; set; }
  }

  [ComVisible(true)]
  public interface ISeatsSpec
  {
    [Description("XL")]
    double XLBoundary { get; set; }

    [Description("EPSPHI")]
    double SeasTolerance { get; set; }

    [Description("RMOD")]
    double TrendBoundary { get; set; }

    [Description("MAXBIAS")]
    double MaxBias { get; set; }

    [Description("NOADMISS")]
    bool ForceModel { get; set; }
  }

  [ComVisible(true)]
  public interface ISpecification
  {
    ITSContext Context { get; set; }

    [Description("Transformation of the original series")]
    ITransformSpec Transform { get; set; }

    [Description("Options for the automatic modelling procedure")]
    IAutoModelSpec AutoModel { get; set; }

    [Description("Description of the arima model")]
    IArimaSpec Arima { get; set; }

    [Description("Estimation parameters")]
    IEstimateSpec Estimate { get; set; }

    [Description("Automatic outlier detection")]
    IOutlierSpec Outlier { get; set; }

    [Description("Regression variables")]
    IRegressionSpec Regression { get; set; }

    [Description("Forecast option (unavailable with Seats)")]
    IForecastSpec Forecast { get; set; }

    [Description("Seats decomposition")]
    ISeatsSpec Seats { get; set; }

    string XmlString { get; set; }

    ISpecification Clone();

    void SetDefault(TRSA rsa);

    /// <summary>
    /// ToString is declared again here so that COM clients, which see only this interface, can call
    /// it.
    /// </summary>
    string ToString();
  }

  [ComVisible(true)]
  public enum SeatsComponent
  {
    /// <summary>
    /// SeatsResults maps each member to a model name, falling back to irregular for any
    /// unrecognized value.
    /// </summary>
    sa, trend, seasonal, transitory, irregular
  }

  [ComVisible(true)]
  public enum TRSA
  {
    TRSA0, TRSA1, TRSA2, TRSA3, TRSA4, TRSA5
  }

  [ComVisible(true)]
  public interface ISeatsResults
  {
    /// <summary>
    /// Returns null when the Seats results have no model for the component.
    /// </summary>
    IArimaModel Component(SeatsComponent cmp);
    ISArimaModel Model { get; }
    IDecomposition StochasticDecomposition { get; }
  }

  [ComVisible(true)]
  public interface ITramoSeatsResults
  {
    IRegSArimaEstimation TramoResults { get; }
    /// <summary>
    /// Can be null, in which case SameModels reports false.
    /// </summary>
    ISeatsResults SeatsResults { get; }
    IDecomposition Decomposition { get; }
    bool SameModels { get; }
  }

  /// <summary>
  /// Pairs a specification with an Edit call over a time domain that returns a bool.
  /// </summary>
  [ComVisible(true)]
  public interface ITramoSeatsEditor
  {
    ISpecification Specification { get; set; }

    bool Edit(ITSDomain domain);
  }

  [ComVisible(true)]
  public interface IOutlierSpec
  {
    /// <summary>
    /// Types has no setter; through this interface the set changes only with AddType and
    /// ClearTypes.
    /// </summary>
    [Description("AIO")]
    OutlierType[] Types { get; }
    void AddType(OutlierType type);
    void ClearTypes();

    [Description("INT1, INT2")]
    ITSPeriodSelection Span { get; set; }

    [Description("TCRATE")]
    double TCRate { get; set; }

    [Description("VA")]
    double CriticalValue { get; set; }

    [Description("IMVX")]
    bool UseEML { get; set; }

    bool IsChecking(OutlierType type);
  }

  /// <summary>
  /// Calendar options, reached through IRegressionSpec.Calendar.
  /// </summary>
  [ComVisible(true)]
  public interface ICalendarSpec
  {
    [Description("ITRAD")]
    TradingDaysOption TradingDaysOption { get; set; }

    [Description("Holidays")]
    string Holidays { get; set; }

    [Description("IEAST")]
    TramoChoice EasterOption { get; set; }

    [Description("IDUR")]
    int EasterDuration { get; set; }

    [Description("INTD1, INTD2")]
    ITSPeriodSelection Span { get; set; }
  }
  #endregion //Interfaces
}
