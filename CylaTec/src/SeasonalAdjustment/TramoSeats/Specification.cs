/*
 * Holds one seasonal-adjustment setup as a set of optional sections (transform, auto-model, arima,
 * estimate, outlier, regression, forecast, seats), plus six predefined setups that the static
 * constructor builds once. Create hands out those shared instances by name, and CreateClone hands
 * out deep copies of them. ToString and IsSystem map a setup back to a predefined one, first by
 * reference and then by Equals. Save and BuildSpec pass each section, in one fixed order, to a
 * matching converter that writes into a shared target. The setters keep Arima and AutoModel from
 * both being set, and a non-null Seats clears Forecast.
 */
#region Using directives
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using CylaTec.SeasonalAdjustment.TramoSeats.C2Net;
using CylaTec.TimeSeries.SimpleTS.Data;
using CylaTec.TimeSeries.SimpleTS.Regression;
using CylaTec.TimeSeries.SimpleTS.Series;
using CylaTec.SArima;
using OutlierType = CylaTec.TimeSeries.SimpleTS.Regression.OutlierType;

#endregion

namespace CylaTec.SeasonalAdjustment.TramoSeats
{
    public class Specification : ISASpecification, ICloneable, IEquatable<Specification>
    {
        #region Predefined specifications

        /// <summary>
        /// Create and CreateClone accept both the bracketed and the bare form of each name, but
        /// ToString returns only the bracketed form. It returns N_NEW when nothing matches.
        /// </summary>
        public const String N_NEW = "TS";
        public const String N_RSA0 = "TS[RSA0]";
        public const String N_RSA1 = "TS[RSA1]";
        public const String N_RSA2 = "TS[RSA2]";
        public const String N_RSA3 = "TS[RSA3]";
        public const String N_RSA4 = "TS[RSA4]";
        public const String N_RSA5 = "TS[RSA5]";
        public const String N_DEFAULT = "TS[Default]";
        public const String N_DRSA0 = "RSA0";
        public const String N_DRSA1 = "RSA1";
        public const String N_DRSA2 = "RSA2";
        public const String N_DRSA3 = "RSA3";
        public const String N_DRSA4 = "RSA4";
        public const String N_DRSA5 = "RSA5";
        public const String N_DDEFAULT = "Default";

        /// <summary>
        /// The default specification: Created either empty or from an initial spec
        /// </summary>
        public static Specification Default;

        /// <summary>
        /// RSA0
        /// </summary>
        public static readonly Specification RSA0;

        /// <summary>
        /// RSA1
        /// </summary>
        public static readonly Specification RSA1;

        /// <summary>
        /// RSA2
        /// </summary>
        public static readonly Specification RSA2;

        /// <summary>
        /// RSA3
        /// </summary>
        public static readonly Specification RSA3;

        /// <summary>
        /// RSA4
        /// </summary>
        public static readonly Specification RSA4;

        /// <summary>
        /// RSA5
        /// </summary>
        public static readonly Specification RSA5;

        #endregion

        #region Print

        /// <summary>
        /// Writes one "key=value" line per entry, in the dictionary's enumeration order. Each
        /// double is written with TextWriter.Write, so its text follows the writer's format
        /// provider.
        /// </summary>
        public static void Format(TextWriter writer, Dictionary<String, double> props)
        {
            foreach (KeyValuePair<String, double> kvp in props)
            {
                writer.Write(kvp.Key);
                writer.Write('=');
                writer.Write(kvp.Value);
                writer.WriteLine();
            }
        }

        #endregion

        #region Static Constructors
        /// <summary>
        /// Runs once, before first use of the class. RSA2 to RSA5 are each derived from an earlier
        /// setup through the copy constructor, so the order of these blocks matters.
        /// </summary>
        static Specification()
        {
            // Very basic specification - a purely model based approach.
            OutlierSpec nol = new OutlierSpec();
            nol.Add(OutlierType.AO);
            nol.Add(OutlierType.LS);
            nol.Add(OutlierType.TC);

            ArimaSpec airline = new ArimaSpec();
            airline.Airline(0);

            RSA0 = new Specification();
            // RSA0 has only an ArimaSpec, and every other section stays null.
            RSA0.Arima = airline;

            // Rigourous estimation, no forecasting
            RSA1 = new Specification();
            RSA1.Transform = new TransformSpec();
            RSA1.Transform.Function = TransformationFunction.Auto;

            nol = new OutlierSpec();
            nol.Add(OutlierType.AO);
            nol.Add(OutlierType.LS);
            nol.Add(OutlierType.TC);
            RSA1.Outlier = nol;

            RSA1.Seats = new SeatsSpec();
            // RSA1 gets the same ArimaSpec object as RSA0, not a copy, so a change made through
            // either one shows in both.
            RSA1.Arima = airline;

            // The copy constructor clones each section of RSA1, so adding a regression here leaves
            // RSA1 without one.
            RSA2 = new Specification(RSA1);

            RSA2.Regression = new RegressionSpec();

            RSA2.Regression.Calendar = new CalendarSpec();
            RSA2.Regression.Calendar.EasterOption = TramoChoice.Pretest;
            RSA2.Regression.Calendar.TradingDaysOption = TradingDaysOption.Td2Pretest;

            // An automdl version
            RSA3 = new Specification(RSA1);
            // Setting AutoModel clears the ArimaSpec copied from RSA1, so RSA3 carries an
            // AutoModelSpec in its place.
            RSA3.AutoModel = new AutoModelSpec();

            // An automdl version based on RSA2
            RSA4 = new Specification(RSA2);
            // RSA4 keeps RSA2's cloned regression and calendar options, and its AutoModel
            // assignment drops the copied ArimaSpec.
            RSA4.AutoModel = new AutoModelSpec();

            RSA5 = new Specification(RSA4);
            RSA5.Regression.Calendar.TradingDaysOption = TradingDaysOption.Td7Pretest;
        }
        #endregion

        #region Constructors
        /// <summary>
        /// Neither the copy constructor nor Equals uses this field, so a clone always starts at
        /// "1.0".
        /// </summary>
        string m_version = "1.0";

        public Specification()
        {
        }

        /// <summary>
        /// Each non-null section is cloned, and a null section stays null. Fields are assigned
        /// directly, so the Arima/AutoModel and Seats/Forecast clearing in the setters does not
        /// run. The context is shared by reference.
        /// </summary>
        public Specification(Specification spec)
        {
            if (spec.m_transform != null)
                m_transform = (TransformSpec)spec.m_transform.Clone();
            if (spec.m_automdl != null)
                m_automdl = (AutoModelSpec)spec.m_automdl.Clone();
            if (spec.m_arima != null)
                m_arima = (ArimaSpec)spec.m_arima.Clone();
            if (spec.m_estimate != null)
                m_estimate = (EstimateSpec)spec.m_estimate.Clone();
            if (spec.m_outlier != null)
                m_outlier = (OutlierSpec)spec.m_outlier.Clone();
            if (spec.m_seats != null)
                m_seats = (SeatsSpec)spec.m_seats.Clone();
            if (spec.m_regression != null)
                m_regression = (RegressionSpec)spec.m_regression.Clone();
            if (spec.m_fcast != null)
                m_fcast = (ForecastSpec)spec.m_fcast.Clone();
            m_context = spec.m_context;
        }
        #endregion

        #region Create Specification

        /// <summary>
        /// Returns the shared predefined instances themselves, so any change to the result changes
        /// that predefined setup for every caller. Names are compared with ordinal, case-sensitive
        /// ==. Unknown names, N_NEW, and the default names while Default is unset all give a new
        /// empty setup.
        /// </summary>
        public static Specification Create(String name)
        {
            if (name == N_RSA0 || name == N_DRSA0)
                return RSA0;

            if (name == N_RSA1 || name == N_DRSA1)
                return RSA1;

            if (name == N_RSA2 || name == N_DRSA2)
                return RSA2;

            if (name == N_RSA3 || name == N_DRSA3)
                return RSA3;

            if (name == N_RSA4 || name == N_DRSA4)
                return RSA4;

            if (name == N_RSA5 || name == N_DRSA5)
                return RSA5;

            if (name == N_DEFAULT || name == N_DDEFAULT)
            {
                if (Specification.Default != null)
                    return Specification.Default;
            }

            return new Specification();
        }

        /// <summary>
        /// Unlike Create, this has no branch for RSA0, so RSA0's names fall through to an empty
        /// specification.
        /// </summary>
        public static Specification CreateClone(String name)
        {
            if (name == N_RSA1 || name == N_DRSA1)
                return new Specification(RSA1);

            if (name == N_RSA2 || name == N_DRSA2)
                return new Specification(RSA2);

            if (name == N_RSA3 || name == N_DRSA3)
                return new Specification(RSA3);

            if (name == N_RSA4 || name == N_DRSA4)
                return new Specification(RSA4);

            if (name == N_RSA5 || name == N_DRSA5)
                return new Specification(RSA5);

            if (name == N_DEFAULT || name == N_DDEFAULT)
            {
                if (Specification.Default != null)
                    return new Specification(Specification.Default);
            }

            // RSA0's names, unknown names, and the default names while Default is unset all end
            // here.
            return new Specification();
        }

        /// <summary>
        /// The first pass compares references, so a predefined instance keeps its name even after
        /// it is changed. The second pass compares values. For example, an unchanged
        /// CreateClone("RSA3") fails every reference check, then matches Equals(RSA3) and returns
        /// "TS[RSA3]". The RSA checks come before the Default check, so a Default equal to RSA2
        /// reports "TS[RSA2]".
        /// </summary>
        public override String ToString()
        {
            if (object.ReferenceEquals(this, RSA0))
                return Specification.N_RSA0;
            if (object.ReferenceEquals(this, RSA1))
                return Specification.N_RSA1;
            if (object.ReferenceEquals(this, RSA2))
                return Specification.N_RSA2;
            if (object.ReferenceEquals(this, RSA3))
                return Specification.N_RSA3;
            if (object.ReferenceEquals(this, RSA4))
                return Specification.N_RSA4;
            if (object.ReferenceEquals(this, RSA5))
                return Specification.N_RSA5;

            if (object.ReferenceEquals(this, Default))
                return Specification.N_DEFAULT;

            if (Equals(RSA0))
                return Specification.N_RSA0;
            if (Equals(RSA1))
                return Specification.N_RSA1;
            if (Equals(RSA2))
                return Specification.N_RSA2;
            if (Equals(RSA3))
                return Specification.N_RSA3;
            if (Equals(RSA4))
                return Specification.N_RSA4;
            if (Equals(RSA5))
                return Specification.N_RSA5;

            // Default is checked for null here because Equals reads the fields of its argument.
            if (Default != null && Equals(Default))
                return Specification.N_DEFAULT;

            return Specification.N_NEW;
        }

        /// <summary>
        /// Returns false whenever Default has not been set, without comparing anything.
        /// </summary>
        public static bool IsDefault(Specification spec)
        {
            return Specification.Default != null && Default.Equals(spec);
        }

        /// <summary>
        /// Reports the match only, and throws away the matched instance.
        /// </summary>
        public static bool IsSystem(Specification spec)
        {
            Specification sys;
            return Specification.IsSystem(spec, out sys);
        }
        #endregion

        #region Context

        /// <summary>
        /// Null means "use the active context", which is resolved each time it is needed rather
        /// than stored.
        /// </summary>
        private TSContext m_context;

        /// <summary>
        /// While no context is set, each read returns whatever TSContext.ActiveContext is at that
        /// moment.
        /// </summary>
        public CylaTec.TimeSeries.SimpleTS.Regression.TSContext Context
        {
            get
            {
                if (m_context == null)
                    return CylaTec.TimeSeries.SimpleTS.Regression.TSContext.ActiveContext;
                else
                    return m_context;
            }

            set
            {
                // Setting a context on a predefined instance is silently ignored, so those
                // instances always follow the active context. Default is not in this list.
                if (object.ReferenceEquals(this,RSA0) || 
                    object.ReferenceEquals(this,RSA1) || 
                    object.ReferenceEquals(this,RSA2) || 
                    object.ReferenceEquals(this,RSA3) || 
                    object.ReferenceEquals(this,RSA4) || 
                    object.ReferenceEquals(this,RSA5))
                    return;

                // Every user-defined regression variable and every calendar user variable must be
                // in value.Variables, and any holiday calendar must be in value.Calendars.
                // Otherwise a TramoSeatsException is thrown and the old context stays. A null
                // value fails as soon as any such reference exists. With no references, null is
                // accepted and restores the active-context fallback.
                if (this.m_regression != null)
                {
                    if (m_regression.UserDefinedVariablesCount > 0)
                    {
                        // check "our" varibles are defined in the new context
                        foreach (TSVariableDescriptor vd in m_regression.UserDefinedVariables)
                        {
                            if (value == null || !value.Variables.Contains(vd.Name))
                                throw new TramoSeatsException("Invalid context");
                        }
                    }


                    if (m_regression.Calendar != null)
                    {
                        if (m_regression.Calendar.UserVariables != null)
                        {
                            foreach (String user in m_regression.Calendar.UserVariables)
                            {
                                if (value == null || !value.Variables.Contains(user))
                                    throw new TramoSeatsException("Invalid context");
                            }
                        }
                        if (!String.IsNullOrEmpty(m_regression.Calendar.Holidays))
                        {
                            if (value == null || !value.Calendars.Contains(m_regression.Calendar.Holidays))
                                throw new TramoSeatsException("Invalid context");
                        }
                    }
                }

                // This runs only after every check has passed.
                this.m_context = value;
            }
        }
        #endregion

        #region Utilities

        /// <summary>
        /// A match by reference returns the same object. A match by value returns the shared
        /// predefined instance, which lets callers swap an equal copy for it. When nothing matches,
        /// sysSpec is null and the result is false. Default is never considered.
        /// </summary>
        public static bool IsSystem(Specification spec, out Specification sysSpec)
        {
            sysSpec = null;

            if (object.ReferenceEquals(spec, RSA0))
            {
                sysSpec = spec;
                return true;
            }
            if (object.ReferenceEquals(spec, RSA1))
            {
                sysSpec = spec;
                return true;
            }
            if (object.ReferenceEquals(spec, RSA2))
            {
                sysSpec = spec;
                return true;
            }
            if (object.ReferenceEquals(spec, RSA3))
            {
                sysSpec = spec;
                return true;
            }
            if (object.ReferenceEquals(spec, RSA4))
            {
                sysSpec = spec;
                return true;
            }
            if (object.ReferenceEquals(spec, RSA5))
            {
                sysSpec = spec;
                return true;
            }

            if (spec.Equals(RSA0))
            {
                sysSpec = RSA0;
                return true;
            }
            if (spec.Equals(RSA1))
            {
                sysSpec = RSA1;
                return true;
            }
            if (spec.Equals(RSA2))
            {
                sysSpec = RSA2;
                return true;
            }if (spec.Equals(RSA3))
            {
                sysSpec = RSA3;
                return true;
            }
            if (spec.Equals(RSA4))
            {
                sysSpec = RSA4;
                return true;
            }
            if (spec.Equals(RSA5))
            {
                sysSpec = RSA5;
                return true;
            }

            return false;
        }

        #endregion

        #region Specification information

        #region VERSION
        public string Version
        {
            get { return m_version; }
            set { m_version = value; }
        }
        #endregion

        #region TRANSFORM
        private TransformSpec m_transform;

        public TransformSpec Transform
        {
            get { return m_transform; }
            set { m_transform = value; }
        }
        #endregion

        #region AUTOMODEL
        private AutoModelSpec m_automdl;

        /// <summary>
        /// Only a non-null value clears Arima, so assigning null leaves an existing ArimaSpec in
        /// place.
        /// </summary>
        public AutoModelSpec AutoModel
        {
            get { return m_automdl; }
            set{ m_automdl = value;
                if (m_automdl != null)
                    m_arima = null;
            }
        }
        #endregion

        #region ARIMA
        private ArimaSpec m_arima;
        /// <summary>
        /// This mirrors AutoModel: a non-null ArimaSpec removes any AutoModelSpec, so the last
        /// non-null assignment wins.
        /// </summary>
        public ArimaSpec Arima
        {
            get { return m_arima; }
            set { m_arima = value;
                if (m_arima != null)
                    m_automdl = null;
            }
        }
        #endregion

        #region ESTIMATE
        private EstimateSpec m_estimate;

        public EstimateSpec Estimate
        {
            get { return m_estimate; }
            set { m_estimate = value; }
        }
        #endregion

        #region OUTLIER
        private OutlierSpec m_outlier;

        public OutlierSpec Outlier
        {
            get { return m_outlier; }
            set { m_outlier = value; }
        }
        #endregion

        #region REGRESSION
        private RegressionSpec m_regression;

        public RegressionSpec Regression
        {
            get { return m_regression; }
            set { m_regression = value; }
        }
        #endregion

        #region FORECAST
        private ForecastSpec m_fcast;

        public ForecastSpec Forecast
        {
            get { return m_fcast;}
            set { m_fcast = value; }
        }
        #endregion

        #region SEATS
        private SeatsSpec m_seats;

        /// <summary>
        /// A non-null Seats clears Forecast. The Forecast setter does not clear Seats, though, so
        /// setting Forecast after Seats keeps both.
        /// </summary>
        public SeatsSpec Seats
        {
            get { return m_seats; }
            set { m_seats = value;
                if (m_seats != null)
                    m_fcast = null;
            }
        }
        #endregion

        #endregion

        #region Utilities
        /// <summary>
        /// This is a deep copy of every section through the copy constructor, and Version resets to
        /// "1.0".
        /// </summary>
        public object Clone()
        {
            return new Specification(this);
        }

        /// <summary>
        /// A converter is built for every section, including null ones, and how a null is handled
        /// is left to that converter. All of them write into the same parameters dictionary, in the
        /// same section order that BuildSpec uses.
        /// </summary>
        public void Save(Dictionary<String, double> parameters, TSDomain domain, bool all)
        {
            new TransformSpecConverter(m_transform).Save(parameters, domain, all);
            new RegressionSpecConverter(m_regression).Save(parameters, domain, all);
            new OutlierSpecConverter(m_outlier).Save(parameters, domain, all);
            new AutoModelSpecConverter(m_automdl).Save(parameters, domain, all);
            new ArimaSpecConverter(m_arima).Save(parameters, domain, all);
            new EstimaSpecConverter(m_estimate).Save(parameters, domain, all);
            new ForecastSpecConverter(m_fcast).Save(parameters, domain, all);
            new SeatsSpecConverter(m_seats).Save(parameters, domain, all);
        }

        /// <summary>
        /// The context is resolved once, the same way the Context getter does it. That single value
        /// goes to every converter, so they all see one consistent context even if the active
        /// context changes during the call.
        /// </summary>
        internal void BuildSpec(CylaTec.SeasonalAdjustment.TramoSeats.C2Net.Spec spec, TSDomain domain)
        {
            TSContext settingcontext = this.m_context;
            if (settingcontext == null)
                settingcontext = CylaTec.TimeSeries.SimpleTS.Regression.TSContext.ActiveContext;
            
            new TransformSpecConverter(m_transform).BuildSpec(spec, domain, settingcontext);
            new RegressionSpecConverter(m_regression).BuildSpec(spec, domain, settingcontext);
            new OutlierSpecConverter(m_outlier).BuildSpec(spec, domain,settingcontext);
            new AutoModelSpecConverter(m_automdl).BuildSpec(spec, domain, settingcontext);
            new ArimaSpecConverter(m_arima).BuildSpec(spec, domain,settingcontext);
            new EstimaSpecConverter(m_estimate).BuildSpec(spec, domain, settingcontext);
            new ForecastSpecConverter(m_fcast).BuildSpec(spec, domain, settingcontext);
            new SeatsSpecConverter(m_seats).BuildSpec(spec, domain, settingcontext);
        }

        /// <summary>
        /// Sections are compared pair by pair through each type's static Equals. The context and
        /// Version are ignored, so two setups that differ only in those count as equal.
        /// </summary>
        public bool Equals(Specification other)
        {
            if (!TransformSpec.Equals(this.m_transform, other.m_transform))
                return false;
            if (!AutoModelSpec.Equals(this.m_automdl, other.m_automdl))
                return false;
            if (!SArimaStochasticComponent.Equals(this.m_arima, other.m_arima))
                return false;
            if (!EstimateSpec.Equals(this.m_estimate, other.m_estimate))
                return false;
            if (!ForecastSpec.Equals(this.m_fcast, other.m_fcast))
                return false;
            if (!OutlierSpec.Equals(this.m_outlier, other.m_outlier))
                return false;
            if (!RegressionSpec.Equals(this.m_regression, other.m_regression))
                return false;
            if (!SeatsSpec.Equals(this.m_seats, other.m_seats))
                return false;
            return true;
        }

        /// <summary>
        /// Builds short text tokens that describe the setup. For example, RSA5 has a Transform of
        /// Auto, so there is no "log" token. Its Arima is null, so the text of a period-12 airline
        /// model is added. Its trading-days option gives "td7pretest", and its Easter option of
        /// Pretest adds nothing.
        /// </summary>
        public IList<String> Summary()
        {
            List<String> ret = new List<String>();

            // Only an explicit Log function produces a token. Auto does not.
            if (m_transform != null && m_transform.Function == TransformationFunction.Log)
            {
                ret.Add("log");
            }

            if (m_arima != null)
            {
                if (m_arima.MeanCorrection)
                    ret.Add("mean");
                ret.Add(m_arima.Arima.Specification.ToString());
            }
            else
            {
                // This branch also runs when AutoModel is set, because Arima is then null.
                SArimaSpecification sarima = new SArimaSpecification(12);
                sarima.Airline();
                ret.Add(sarima.ToString());
            }

            if (m_regression != null && m_regression.Calendar != null)
            {
                // The "tduser" token is used only when the trading-days option is None and user
                // variables exist.
                if (m_regression.Calendar.TradingDaysOption != TradingDaysOption.None)
                {
                    String td = m_regression.Calendar.TradingDaysOption.ToString();
                    td = td.ToLower();
                    ret.Add(td);
                }
                else if ( m_regression.Calendar.UserVariables != null)
                {
                    ret.Add("tduser");
                }

                // Only an option of exactly Yes adds the easter token. Pretest adds nothing.
                if (m_regression.Calendar.EasterOption == TramoChoice.Yes)
                {
                    StringBuilder sb = new StringBuilder();
                    sb.Append("easter[").Append(m_regression.Calendar.EasterDuration).Append(']');
                    ret.Add(sb.ToString());
                }
            }

            if (m_regression != null && m_regression.PreSpecifiedOutliersCount > 0)
            {
                OutlierDefinition[] os = m_regression.PreSpecifiedOutliers;
                int aocnt = 0, lscnt = 0, tccnt = 0;
                // Only AO, LS and TC are counted, and any other type is skipped. The tokens come
                // out in the order ao, tc, ls. For example, two AO and one LS give "ao(2)" then
                // "ls(1)".
                for (int i = 0; i < os.Length; i++)
                {
                    switch(os[i].Type)
                    {
                        case OutlierType.AO:
                            ++aocnt;
                            break;
                        case OutlierType.LS :
                            ++lscnt;
                            break;
                        case OutlierType.TC :
                            ++tccnt;
                            break;
                    }
                }
                if (aocnt > 0)
                {
                    StringBuilder sb = new StringBuilder();
                    sb.Append("ao(").Append(aocnt).Append(')');
                    ret.Add(sb.ToString());
                }
                if (tccnt > 0)
                {
                    StringBuilder sb = new StringBuilder();
                    sb.Append("tc(").Append(tccnt).Append(')');
                    ret.Add(sb.ToString());
                }
                if (lscnt > 0)
                {
                    StringBuilder sb = new StringBuilder();
                    sb.Append("ls(").Append(lscnt).Append(')');
                    ret.Add(sb.ToString());
                }
            }

            return ret;
        }
        #endregion
    }
}
