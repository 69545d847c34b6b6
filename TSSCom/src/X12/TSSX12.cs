/*
 * Exposes the X-12 seasonal-adjustment specification to COM clients through thin wrapper classes,
 * one for each section: prior factors, the regression variable groups, transform, X-11, basic span
 * and the whole specification. Each wrapper holds a library object in m_instance and forwards its
 * interface properties to it. Getters for nested sections wrap the library child in a fresh
 * wrapper that shares it, so edits through the result change the parent. Setters instead pass the
 * caller's interface object to the target class's static Create, which builds a new library object
 * from its values; Create returns null for null, and collection getters return null rather than an
 * empty array. Specification is the root: its Create converts every section in turn, SetDefault
 * swaps in a predefined template, and XmlString round-trips the state through an XML form.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using CylaTec.TimeSeries.SimpleTS;
using CylaTec.SeasonalAdjustment;
using CylaTec.SeasonalAdjustment.LORSAVAN;
using CylaTec.SeasonalAdjustment.X12;
using CylaTec;
using CylaTec.Data;
using CylaTec.TimeSeries;
using CylaTec.TimeSeries.SimpleTS.Calendars;
using CylaTec.TimeSeries.SimpleTS.Data;

namespace TSSCom.X12
{
    /// <summary>
    /// Wraps the library prior-factor settings. ClassInterfaceType.None with a default interface
    /// means COM clients reach the class only through IPriorFactorSpec, and because the members are
    /// explicit implementations, .NET callers also need that interface.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    [ComDefaultInterface(typeof(IPriorFactorSpec))]
    [ComVisible(true)]
    public class PriorFactorSpec : IPriorFactorSpec
    {
        /// <summary>
        /// This is the wrapped library object and the only state the wrapper carries; every
        /// property reads and writes it directly.
        /// </summary>
        private CylaTec.SeasonalAdjustment.LORSAVAN.PriorFactorSpec m_instance;

        /// <summary>
        /// Converts any IPriorFactorSpec into a new library object by copying Data, Mode and Type;
        /// the input can be a wrapper from this file or any other implementation. It returns null
        /// for null, so callers can assign the result straight to an optional slot.
        /// </summary>
        public static CylaTec.SeasonalAdjustment.LORSAVAN.PriorFactorSpec Create(IPriorFactorSpec spec)
        {
            if (spec == null)
            {
                return null;
            }
            else
            {
                CylaTec.SeasonalAdjustment.LORSAVAN.PriorFactorSpec p = new CylaTec.SeasonalAdjustment.LORSAVAN.PriorFactorSpec();
                p.Data = spec.Data;
                p.Mode = spec.Mode;
                p.Type = spec.Type;
                return p;
            }
        }

        public PriorFactorSpec()
        {
            m_instance = new CylaTec.SeasonalAdjustment.LORSAVAN.PriorFactorSpec();
        }

        /// <summary>
        /// Wraps an existing library object without copying it. Changes made through this wrapper
        /// are therefore seen by anything else holding that object, such as a parent TransformSpec.
        /// </summary>
        public PriorFactorSpec(CylaTec.SeasonalAdjustment.LORSAVAN.PriorFactorSpec spec)
        {
            m_instance = spec;
        }

        string IPriorFactorSpec.Data
        {
            get
            {
                return m_instance.Data;
            }
            set
            {
                m_instance.Data = value;
            }
        }

        OperationType IPriorFactorSpec.Type
        {
            get
            {
                return m_instance.Type;
            }
            set
            {
                m_instance.Type = value;
            }
        }

        OperationMode IPriorFactorSpec.Mode
        {
            get
            {
                return m_instance.Mode;
            }
            set
            {
                m_instance.Mode = value;
            }
        }

        /// <summary>
        /// Clones the library object and wraps the copy, so the result is not tied to this wrapper.
        /// The cast throws if the library Clone returns a different concrete type.
        /// </summary>
        IPriorFactorSpec IPriorFactorSpec.Clone()
        {
            return new PriorFactorSpec((CylaTec.SeasonalAdjustment.LORSAVAN.PriorFactorSpec)(m_instance.Clone()));
        }
    }

    /// <summary>
    /// Wraps the seasonal regression variables, whose only exposed setting is the change-of-regime
    /// section.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    [ComDefaultInterface(typeof(ISeasonalVariablesSpec))]
    [ComVisible(true)]
    public class SeasonalVariableSpec : ISeasonalVariablesSpec
    {
        private CylaTec.SeasonalAdjustment.LORSAVAN.SeasonalVariablesSpec m_instance;

        /// <summary>
        /// Builds a new library object and converts the nested change-of-regime section through
        /// ChangeOfRegimeSpec.Create rather than assigning it, because the library property takes
        /// its own type, not the interface.
        /// </summary>
        public static CylaTec.SeasonalAdjustment.LORSAVAN.SeasonalVariablesSpec Create(ISeasonalVariablesSpec spec)
        {
            if (spec == null)
            {
                return null;
            }
            else
            {
                CylaTec.SeasonalAdjustment.LORSAVAN.SeasonalVariablesSpec p = new CylaTec.SeasonalAdjustment.LORSAVAN.SeasonalVariablesSpec();
                p.ChangeOfRegime = ChangeOfRegimeSpec.Create(spec.ChangeOfRegime);
                return p;
            }
        }

        public SeasonalVariableSpec()
        {
            m_instance = new CylaTec.SeasonalAdjustment.LORSAVAN.SeasonalVariablesSpec();
        }

        public SeasonalVariableSpec(CylaTec.SeasonalAdjustment.LORSAVAN.SeasonalVariablesSpec spec)
        {
            m_instance = spec;
        }

        IChangeOfRegimeSpec ISeasonalVariablesSpec.ChangeOfRegime
        {
            get
            {
                // Each read wraps the shared library child anew, so two reads give two wrapper
                // objects over the same data. A missing section reads as null, not as an empty
                // wrapper.
                if (m_instance.ChangeOfRegime != null)
                {
                    return new ChangeOfRegimeSpec(m_instance.ChangeOfRegime);
                }
                else
                {
                    return null;
                }
            }
            set
            {
                // Stores a converted copy, not the caller's object, so later edits to the value
                // passed in do not reach this spec. To edit in place, read the property back and
                // change the returned wrapper.
                m_instance.ChangeOfRegime = ChangeOfRegimeSpec.Create(value);
            }
        }

        ISeasonalVariablesSpec ISeasonalVariablesSpec.Clone()
        {
            return new SeasonalVariableSpec((CylaTec.SeasonalAdjustment.LORSAVAN.SeasonalVariablesSpec)(m_instance.Clone()));
        }
    }

    /// <summary>
    /// Wraps the sine-cosine regression variables: a change-of-regime section plus an integer array
    /// of frequencies.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    [ComDefaultInterface(typeof(ISinCosVariablesSpec))]
    [ComVisible(true)]
    public class SinCosVariableSpec : ISinCosVariablesSpec
    {
        private CylaTec.SeasonalAdjustment.LORSAVAN.SinCosVariablesSpec m_instance;

        /// <summary>
        /// Converts ChangeOfRegime and assigns Frequencies as the array reference returned by the
        /// caller's property.
        /// </summary>
        public static CylaTec.SeasonalAdjustment.LORSAVAN.SinCosVariablesSpec Create(ISinCosVariablesSpec spec)
        {
            if (spec == null)
            {
                return null;
            }
            else
            {
                CylaTec.SeasonalAdjustment.LORSAVAN.SinCosVariablesSpec p = new CylaTec.SeasonalAdjustment.LORSAVAN.SinCosVariablesSpec();
                p.ChangeOfRegime = ChangeOfRegimeSpec.Create(spec.ChangeOfRegime);
                p.Frequencies = spec.Frequencies;
                return p;
            }
        }

        public SinCosVariableSpec()
        {
            m_instance = new CylaTec.SeasonalAdjustment.LORSAVAN.SinCosVariablesSpec();
        }

        public SinCosVariableSpec(CylaTec.SeasonalAdjustment.LORSAVAN.SinCosVariablesSpec spec)
        {
            m_instance = spec;
        }

        IChangeOfRegimeSpec ISinCosVariablesSpec.ChangeOfRegime
        {
            get
            {
                if (m_instance.ChangeOfRegime != null)
                {
                    return new ChangeOfRegimeSpec(m_instance.ChangeOfRegime);
                }
                else
                {
                    return null;
                }
            }
            set
            {
                m_instance.ChangeOfRegime = ChangeOfRegimeSpec.Create(value);
            }
        }

        /// <summary>
        /// Read-only as a property; the array is replaced only through SetFrequencies.
        /// </summary>
        int[] ISinCosVariablesSpec.Frequencies
        {
            get
            {
                return m_instance.Frequencies;
            }
        }

        /// <summary>
        /// Assigns the caller's array to the library object. The ref parameter is never reassigned,
        /// so the caller's variable keeps the same array.
        /// </summary>
        void ISinCosVariablesSpec.SetFrequencies(ref int[] freqs)
        {
            m_instance.Frequencies = freqs;
        }

        ISinCosVariablesSpec ISinCosVariablesSpec.Clone()
        {
            return new SinCosVariableSpec((CylaTec.SeasonalAdjustment.LORSAVAN.SinCosVariablesSpec)(m_instance.Clone()));
        }
    }

    /// <summary>
    /// Wraps the stock trading-day variables: the integer W, a boolean AIC test flag and a
    /// change-of-regime section.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    [ComDefaultInterface(typeof(ITDStockVariablesSpec))]
    [ComVisible(true)]
    public class TDStockVariablesSpec : ITDStockVariablesSpec
    {
        private CylaTec.SeasonalAdjustment.LORSAVAN.TDStockVariablesSpec m_instance;

        /// <summary>
        /// Copies AICTest, W and a converted ChangeOfRegime into a new library object.
        /// </summary>
        public static CylaTec.SeasonalAdjustment.LORSAVAN.TDStockVariablesSpec Create(ITDStockVariablesSpec spec)
        {
            if (spec == null)
            {
                return null;
            }
            else
            {
                CylaTec.SeasonalAdjustment.LORSAVAN.TDStockVariablesSpec p = new CylaTec.SeasonalAdjustment.LORSAVAN.TDStockVariablesSpec();
                p.AICTest = spec.AICTest;
                p.ChangeOfRegime = ChangeOfRegimeSpec.Create(spec.ChangeOfRegime);
                p.W = spec.W;
                return p;
            }
        }

        public TDStockVariablesSpec()
        {
            m_instance = new CylaTec.SeasonalAdjustment.LORSAVAN.TDStockVariablesSpec();
        }

        public TDStockVariablesSpec(CylaTec.SeasonalAdjustment.LORSAVAN.TDStockVariablesSpec spec)
        {
            m_instance = spec;
        }

        int ITDStockVariablesSpec.W
        {
            get
            {
                return m_instance.W;
            }
            set
            {
                m_instance.W = value;
            }
        }

        IChangeOfRegimeSpec ITDStockVariablesSpec.ChangeOfRegime
        {
            get
            {
                if (m_instance.ChangeOfRegime != null)
                {
                    return new ChangeOfRegimeSpec(m_instance.ChangeOfRegime);
                }
                else
                {
                    return null;
                }
            }
            set
            {
                m_instance.ChangeOfRegime = ChangeOfRegimeSpec.Create(value);
            }
        }

        bool ITDStockVariablesSpec.AICTest
        {
            get
            {
                return m_instance.AICTest;
            }
            set
            {
                m_instance.AICTest = value;
            }
        }

        ITDStockVariablesSpec ITDStockVariablesSpec.Clone()
        {
            return new TDStockVariablesSpec((CylaTec.SeasonalAdjustment.LORSAVAN.TDStockVariablesSpec)(m_instance.Clone()));
        }
    }

    /// <summary>
    /// Wraps the trading-day variables. Unlike the stock version, AICTest here is a
    /// RegressionTestType rather than a flag, and the class also carries the trading-day and
    /// length-of-period options and a Holidays string.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    [ComDefaultInterface(typeof(ITDVariablesSpec))]
    [ComVisible(true)]
    public class TDVariablesSpec : ITDVariablesSpec
    {
        private CylaTec.SeasonalAdjustment.LORSAVAN.TDVariablesSpec m_instance;

        /// <summary>
        /// Copies all five settings into a new library object. Holidays is a plain string and is
        /// assigned as is; ChangeOfRegime is converted.
        /// </summary>
        public static CylaTec.SeasonalAdjustment.LORSAVAN.TDVariablesSpec Create(ITDVariablesSpec spec)
        {
            if (spec == null)
            {
                return null;
            }
            else
            {
                CylaTec.SeasonalAdjustment.LORSAVAN.TDVariablesSpec p = new CylaTec.SeasonalAdjustment.LORSAVAN.TDVariablesSpec();
                p.AICTest = spec.AICTest;
                p.ChangeOfRegime = ChangeOfRegimeSpec.Create(spec.ChangeOfRegime);
                p.LPOption = spec.LPOption;
                p.TDOption = spec.TDOption;
                p.Holidays = spec.Holidays;
                return p;
            }
        }

        public TDVariablesSpec()
        {
            m_instance = new CylaTec.SeasonalAdjustment.LORSAVAN.TDVariablesSpec();
        }

        public TDVariablesSpec(CylaTec.SeasonalAdjustment.LORSAVAN.TDVariablesSpec spec)
        {
            m_instance = spec;
        }

        TradingDaysOption ITDVariablesSpec.TDOption
        {
            get
            {
                return m_instance.TDOption;
            }
            set
            {
                m_instance.TDOption = value;
            }
        }

        LengthOfPeriodOption ITDVariablesSpec.LPOption
        {
            get
            {
                return m_instance.LPOption;
            }
            set
            {
                m_instance.LPOption = value;
            }
        }

        IChangeOfRegimeSpec ITDVariablesSpec.ChangeOfRegime
        {
            get
            {
                if (m_instance.ChangeOfRegime != null)
                {
                    return new ChangeOfRegimeSpec(m_instance.ChangeOfRegime);
                }
                else
                {
                    return null;
                }
            }
            set
            {
                m_instance.ChangeOfRegime = ChangeOfRegimeSpec.Create(value);
            }
        }

        RegressionTestType ITDVariablesSpec.AICTest
        {
            get
            {
                return m_instance.AICTest;
            }
            set
            {
                m_instance.AICTest = value;
            }
        }

        string ITDVariablesSpec.Holidays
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

        ITDVariablesSpec ITDVariablesSpec.Clone()
        {
            return new TDVariablesSpec((CylaTec.SeasonalAdjustment.LORSAVAN.TDVariablesSpec)(m_instance.Clone()));
        }
    }

    /// <summary>
    /// Wraps the regression section. It has single optional sections for the fixed variable groups
    /// and three lists (pre-specified outliers, moving holidays and user variables), which change
    /// only through the Add and Clear methods.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    [ComDefaultInterface(typeof(IRegressionSpec))]
    [ComVisible(true)]
    public class RegressionSpec : IRegressionSpec
    {
        /// <summary>
        /// The library regression object. The list methods on this wrapper call its Add and Clear
        /// members directly.
        /// </summary>
        private CylaTec.SeasonalAdjustment.LORSAVAN.RegressionSpec m_instance;

        /// <summary>
        /// Builds the library regression spec one section at a time, each through the matching
        /// wrapper's Create. The three lists have no setters, so their items are then added one by
        /// one through the library's Add overloads.
        /// </summary>
        public static CylaTec.SeasonalAdjustment.LORSAVAN.RegressionSpec Create(IRegressionSpec spec)
        {
            if (spec == null)
            {
                return null;
            }
            else
            {
                CylaTec.SeasonalAdjustment.LORSAVAN.RegressionSpec p = new CylaTec.SeasonalAdjustment.LORSAVAN.RegressionSpec();
                p.AICCDiff = spec.AICCDiff;
                p.Const = ConstantVariableSpec.Create(spec.Const);
                p.Seasonal = SeasonalVariableSpec.Create(spec.Seasonal);
                p.SinCos = SinCosVariableSpec.Create(spec.SinCos);
                p.StockTradingDays = TDStockVariablesSpec.Create(spec.StockTradingDays);
                p.TradingDays = TDVariablesSpec.Create(spec.TradingDays);
                // Each outlier is converted first. A conversion that yields null is skipped rather
                // than added, and a null array adds nothing.
                IOutlierDefinition[] outs = spec.PreSpecifiedOutliers;
                if (outs != null)
                {
                    for (int i = 0; i < outs.Length; i++)
                    {
                        CylaTec.TimeSeries.SimpleTS.Regression.OutlierDefinition od = OutlierDefinition.Create(outs[i]);
                        if (od != null)
                        {
                            p.Add(od);
                        }
                    }
                }
                // Moving holidays follow the same pattern as the outliers: a null array or a null
                // conversion adds nothing.
                IMovingHolidaySpec[] mhs = spec.MovingHolidays;
                if (mhs != null)
                {
                    for (int i = 0; i < mhs.Length; i++)
                    {
                        CylaTec.SeasonalAdjustment.LORSAVAN.MovingHolidaySpec mh = MovingHolidaySpec.Create(mhs[i]);
                        if (mh != null)
                        {
                            p.Add(mh);
                        }
                    }
                }
                // User variables are converted and added in array order; a null array adds
                // nothing.
                ITSVariableDescriptor[] vars = spec.UserVariables; 
                if (vars != null)
                {
                    for (int i = 0; i < vars.Length; i++)
                    {
                        p.Add(TSVariableDescriptor.Create(vars[i]));
                    }
                }
                return p;
            }
        }

        public RegressionSpec()
        {
            m_instance = new CylaTec.SeasonalAdjustment.LORSAVAN.RegressionSpec();
        }

        public RegressionSpec(CylaTec.SeasonalAdjustment.LORSAVAN.RegressionSpec spec)
        {
            m_instance = spec;
        }

        IConstantVariableSpec IRegressionSpec.Const
        {
            get
            {
                if (m_instance.Const != null)
                {
                    return new ConstantVariableSpec();
                }
                else
                {
                    return null;
                }
            }
            set
            {
                m_instance.Const = ConstantVariableSpec.Create(value);
            }
        }

        ISinCosVariablesSpec IRegressionSpec.SinCos
        {
            get
            {
                if (m_instance.SinCos != null)
                {
                    return new SinCosVariableSpec(m_instance.SinCos);
                }
                else
                {
                    return null;
                }
            }
            set
            {
                m_instance.SinCos = SinCosVariableSpec.Create(value);
            }
        }

        ISeasonalVariablesSpec IRegressionSpec.Seasonal
        {
            get
            {
                if (m_instance.Seasonal != null)
                {
                    return new SeasonalVariableSpec(m_instance.Seasonal);
                }
                else
                {
                    return null;
                }
            }
            set
            {
                m_instance.Seasonal = SeasonalVariableSpec.Create(value);
            }
        }

        ITDVariablesSpec IRegressionSpec.TradingDays
        {
            get
            {
                if (m_instance.TradingDays != null)
                {
                    return new TDVariablesSpec(m_instance.TradingDays);
                }
                else
                {
                    return null;
                }
            }
            set
            {
                m_instance.TradingDays = TDVariablesSpec.Create(value);
            }
        }

        /// <summary>
        /// Read-only here, with no setter offered. A null library value reads as null; otherwise
        /// the result shares the library holiday spec.
        /// </summary>
        IMovingHolidaySpec IRegressionSpec.Easter
        {
            get
            {
                CylaTec.SeasonalAdjustment.LORSAVAN.MovingHolidaySpec mhs = m_instance.Easter;
                if (mhs == null)
                {
                    return null;
                }
                else
                {
                    return new MovingHolidaySpec(mhs);
                }
            }
        }

        ITDStockVariablesSpec IRegressionSpec.StockTradingDays
        {
            get
            {
                if (m_instance.StockTradingDays != null)
                {
                    return new TDStockVariablesSpec(m_instance.StockTradingDays);
                }
                else
                {
                    return null;
                }
            }
            set
            {
                m_instance.StockTradingDays = TDStockVariablesSpec.Create(value);
            }
        }

        /// <summary>
        /// Returns a new array of fresh wrappers, each sharing its library holiday spec. Editing an
        /// element therefore changes this regression spec, but replacing array slots does not. An
        /// empty list reads as null, not as a zero-length array.
        /// </summary>
        IMovingHolidaySpec[] IRegressionSpec.MovingHolidays
        {
            get
            {
                CylaTec.SeasonalAdjustment.LORSAVAN.MovingHolidaySpec[] mhss = m_instance.MovingHolidays;
                if (mhss == null || mhss.Length == 0)
                {
                    return null;
                }
                else
                {
                    IMovingHolidaySpec[] outs = new IMovingHolidaySpec[mhss.Length];
                    for (int i = 0; i < mhss.Length; i++)
                    {
                        outs[i] = new MovingHolidaySpec(mhss[i]);
                    }
                    return outs;
                }
            }
        }

        /// <summary>
        /// Adds a converted copy of the caller's spec. If the conversion yields null, nothing is
        /// added and no error is raised.
        /// </summary>
        void IRegressionSpec.AddMovingHolidays(IMovingHolidaySpec spec)
        {
            CylaTec.SeasonalAdjustment.LORSAVAN.MovingHolidaySpec mh = MovingHolidaySpec.Create(spec);
            if (mh != null)
            {
                m_instance.Add(mh);
            }
        }

        void IRegressionSpec.ClearMovingHolidays()
        {
            m_instance.ClearMovingHolidays();
        }

        /// <summary>
        /// Read from the library directly rather than derived from PreSpecifiedOutliers, which
        /// reads null when the list is empty.
        /// </summary>
        int IRegressionSpec.PreSpecifiedOutliersCount
        {
            get
            {
                return m_instance.PreSpecifiedOutliersCount;
            }
        }

        /// <summary>
        /// Wraps each library outlier in a new OutlierDefinition, in the same way as
        /// MovingHolidays; an empty or missing list reads as null.
        /// </summary>
        IOutlierDefinition[] IRegressionSpec.PreSpecifiedOutliers
        {
            get
            {
                CylaTec.TimeSeries.SimpleTS.Regression.OutlierDefinition[] outs = m_instance.PreSpecifiedOutliers;
                if (outs == null || outs.Length == 0)
                {
                    return null;
                }
                else
                {
                    IOutlierDefinition[] outds = new IOutlierDefinition[outs.Length];
                    for (int i = 0; i < outs.Length; i++)
                    {
                        outds[i] = new OutlierDefinition(outs[i]);
                    }
                    return outds;
                }
            }
        }

        /// <summary>
        /// Converts and adds one outlier. A null conversion is dropped silently, so
        /// PreSpecifiedOutliersCount is the way to check whether the outlier went in.
        /// </summary>
        void IRegressionSpec.AddOutlier(IOutlierDefinition o)
        {
            CylaTec.TimeSeries.SimpleTS.Regression.OutlierDefinition od = OutlierDefinition.Create(o);
            if (od != null)
            {
                m_instance.Add(od);
            }
        }

        void IRegressionSpec.ClearPreSpecifiedOutliers()
        {
            m_instance.ClearPreSpecifiedOutliers();
        }

        /// <summary>
        /// Maps the library's UserDefinedVariables to new descriptor wrappers that share each
        /// library descriptor; an empty list reads as null.
        /// </summary>
        ITSVariableDescriptor[] IRegressionSpec.UserVariables
        {
            get
            {
                CylaTec.TimeSeries.SimpleTS.Regression.TSVariableDescriptor[] vars = m_instance.UserDefinedVariables;
                if (vars == null || vars.Length == 0)
                {
                    return null;
                }
                else
                {
                    ITSVariableDescriptor[] descs = new ITSVariableDescriptor[vars.Length];
                    for (int i = 0; i < vars.Length; i++)
                    {
                        descs[i] = new TSVariableDescriptor(vars[i]);
                    }
                    return descs;
                }
            }
        }

        /// <summary>
        /// Adds one converted user variable descriptor; a null conversion adds nothing.
        /// </summary>
        void IRegressionSpec.Add(ITSVariableDescriptor desc)
        {
            CylaTec.TimeSeries.SimpleTS.Regression.TSVariableDescriptor tsd = TSVariableDescriptor.Create(desc);
            if (tsd != null)
            {
                m_instance.Add(tsd);
            }
        }

        void IRegressionSpec.ClearUserVariables()
        {
            m_instance.ClearUserDefinedVariables();
        }

        double IRegressionSpec.AICCDiff
        {
            get
            {
                return m_instance.AICCDiff;
            }
            set
            {
                m_instance.AICCDiff = value;
            }
        }

        IRegressionSpec IRegressionSpec.Clone()
        {
            return new RegressionSpec((CylaTec.SeasonalAdjustment.LORSAVAN.RegressionSpec)(m_instance.Clone()));
        }
    }

    /// <summary>
    /// Wraps the basic section: the period span for the run and a preprocessing flag.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    [ComDefaultInterface(typeof(IBasicSpec))]
    [ComVisible(true)]
    public class BasicSpec : IBasicSpec
    {
        private CylaTec.SeasonalAdjustment.LORSAVAN.BasicSpec m_instance;

        /// <summary>
        /// Builds a new library BasicSpec and sets only Span, converted from the caller's period
        /// selection. Every other setting keeps the value the library constructor gives it.
        /// </summary>
        public static CylaTec.SeasonalAdjustment.LORSAVAN.BasicSpec Create(IBasicSpec spec)
        {
            if (spec == null)
            {
                return null;
            }
            else
            {
                CylaTec.SeasonalAdjustment.LORSAVAN.BasicSpec p = new CylaTec.SeasonalAdjustment.LORSAVAN.BasicSpec();
                p.Span = PeriodSelection.Create(spec.Span);
                return p;
            }
        }

        public BasicSpec()
        {
            m_instance = new CylaTec.SeasonalAdjustment.LORSAVAN.BasicSpec();
        }

        public BasicSpec(CylaTec.SeasonalAdjustment.LORSAVAN.BasicSpec spec)
        {
            m_instance = spec;
        }

        /// <summary>
        /// Wraps the shared library span, so changing the returned selection changes this spec; a
        /// missing span reads as null.
        /// </summary>
        ITSPeriodSelection IBasicSpec.Span
        {
            get
            {
                if (m_instance.Span != null)
                {
                    return new PeriodSelection(m_instance.Span);
                }
                else
                {
                    return null;
                }
            }
            set
            {
                m_instance.Span = PeriodSelection.Create(value);
            }
        }

        bool IBasicSpec.UsePreprocessing
        {
            get
            {
                return m_instance.UsePreprocessing;
            }
            set
            {
                m_instance.UsePreprocessing = value;
            }
        }

        /// <summary>
        /// Uses the library copy constructor instead of Clone, so the result wraps a new library
        /// object built from this one.
        /// </summary>
        IBasicSpec IBasicSpec.Clone()
        {
            return new BasicSpec(new CylaTec.SeasonalAdjustment.LORSAVAN.BasicSpec(m_instance));
        }
    }

    /// <summary>
    /// Wraps the transform section: function, power, constant, AIC difference, length-of-period
    /// adjustment and two optional prior-factor sections.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    [ComDefaultInterface(typeof(ITransformSpec))]
    [ComVisible(true)]
    public class TransformSpec : ITransformSpec
    {
        private CylaTec.SeasonalAdjustment.LORSAVAN.TransformSpec m_instance;

        /// <summary>
        /// Copies the scalar settings and converts both prior-factor sections through
        /// PriorFactorSpec.Create, which turns a missing prior factor into null.
        /// </summary>
        public static CylaTec.SeasonalAdjustment.LORSAVAN.TransformSpec Create(ITransformSpec spec)
        {
            if (spec == null)
            {
                return null;
            }
            else
            {
                CylaTec.SeasonalAdjustment.LORSAVAN.TransformSpec p = new CylaTec.SeasonalAdjustment.LORSAVAN.TransformSpec();
                p.Adjust = spec.Adjust;
                p.AICDiff = spec.AICDiff;
                p.Const = spec.Const;
                p.Function = spec.Function;
                p.PermanentPriorFactor = PriorFactorSpec.Create(spec.PermanentPriorFactor);
                p.TemporaryPriorFactor = PriorFactorSpec.Create(spec.TemporaryPriorFactor);
                p.Power = spec.Power;
                return p;
            }
        }

        public TransformSpec()
        {
            m_instance = new CylaTec.SeasonalAdjustment.LORSAVAN.TransformSpec();
        }

        public TransformSpec(CylaTec.SeasonalAdjustment.LORSAVAN.TransformSpec spec)
        {
            m_instance = spec;
        }

        TransformationFunction ITransformSpec.Function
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

        LengthOfPeriodType ITransformSpec.Adjust
        {
            get
            {
                return m_instance.Adjust;
            }
            set
            {
                m_instance.Adjust = value;
            }
        }

        double ITransformSpec.AICDiff
        {
            get
            {
                return m_instance.AICDiff;
            }
            set
            {
                m_instance.AICDiff = value;
            }
        }

        /// <summary>
        /// The temporary and permanent prior factors are separate sections of the same wrapper
        /// type. Each getter shares its library child, and each setter stores a fresh copy, or null
        /// when given null.
        /// </summary>
        IPriorFactorSpec ITransformSpec.TemporaryPriorFactor
        {
            get
            {
                if (m_instance.TemporaryPriorFactor != null)
                {
                    return new PriorFactorSpec(m_instance.TemporaryPriorFactor);
                }
                else
                {
                    return null;
                }
            }
            set
            {
                m_instance.TemporaryPriorFactor = PriorFactorSpec.Create(value);
            }
        }

        IPriorFactorSpec ITransformSpec.PermanentPriorFactor
        {
            get
            {
                if (m_instance.PermanentPriorFactor != null)
                {
                    return new PriorFactorSpec(m_instance.PermanentPriorFactor);
                }
                else
                {
                    return null;
                }
            }
            set
            {
                m_instance.PermanentPriorFactor = PriorFactorSpec.Create(value);
            }
        }

        double ITransformSpec.Const
        {
            get
            {
                return m_instance.Const;
            }
            set
            {
                m_instance.Const = value;
            }
        }

        double ITransformSpec.Power
        {
            get
            {
                return m_instance.Power;
            }
            set
            {
                m_instance.Power = value;
            }
        }

        ITransformSpec ITransformSpec.Clone()
        {
            return new TransformSpec((CylaTec.SeasonalAdjustment.LORSAVAN.TransformSpec)(m_instance.Clone()));
        }
    }

    /// <summary>
    /// Wraps the X-11 decomposition settings: mode, seasonal and trend moving averages, lower and
    /// upper sigma limits, and a forecast flag.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    [ComDefaultInterface(typeof(IX11Spec))]
    [ComVisible(true)]
    public class X11Spec : IX11Spec
    {
        private CylaTec.SeasonalAdjustment.LORSAVAN.X11Spec m_instance;

        /// <summary>
        /// Copies the sigma limits, Mode, the SeasonalMA array reference and TrendMA into a new
        /// library object. UseForecasts is not among the copied settings, so it keeps the library
        /// constructor's value.
        /// </summary>
        public static CylaTec.SeasonalAdjustment.LORSAVAN.X11Spec Create(IX11Spec spec)
        {
            if (spec == null)
            {
                return null;
            }
            else
            {
                CylaTec.SeasonalAdjustment.LORSAVAN.X11Spec p = new CylaTec.SeasonalAdjustment.LORSAVAN.X11Spec();
                p.LSigma = spec.LSigma;
                p.USigma = spec.USigma;
                p.Mode = spec.Mode;
                p.SeasonalMA = spec.SeasonalMA;
                p.TrendMA = spec.TrendMA;
                return p;
            }
        }

        public X11Spec()
        {
            m_instance = new CylaTec.SeasonalAdjustment.LORSAVAN.X11Spec();
        }

        public X11Spec(CylaTec.SeasonalAdjustment.LORSAVAN.X11Spec spec)
        {
            m_instance = spec;
        }

        DecompositionMode IX11Spec.Mode
        {
            get
            {
                return m_instance.Mode;
            }
            set
            {
                m_instance.Mode = value;
            }
        }

        /// <summary>
        /// Read-only as a property; the array is replaced only through SetSeasonalMA, which takes
        /// it by reference and assigns it unchanged.
        /// </summary>
        SeasonalFilter[] IX11Spec.SeasonalMA
        {
            get
            {
                return m_instance.SeasonalMA;
            }
        }

        double IX11Spec.LSigma
        {
            get
            {
                return m_instance.LSigma;
            }
            set
            {
                m_instance.LSigma = value;
            }
        }

        double IX11Spec.USigma
        {
            get
            {
                return m_instance.USigma;
            }
            set
            {
                m_instance.USigma = value;
            }
        }

        int IX11Spec.TrendMA
        {
            get
            {
                return m_instance.TrendMA;
            }
            set
            {
                m_instance.TrendMA = value;
            }
        }

        IX11Spec IX11Spec.Clone()
        {
            return new X11Spec((CylaTec.SeasonalAdjustment.LORSAVAN.X11Spec)(m_instance.Clone()));
        }

        void IX11Spec.SetSeasonalMA(ref SeasonalFilter[] sma)
        {
            m_instance.SeasonalMA = sma;
        }

        /// <summary>
        /// Maps the interface's UseForecasts onto the library's UseForecast property.
        /// </summary>
        bool IX11Spec.UseForecasts
        {
            get
            {
                return m_instance.UseForecast;
            }
            set
            {
                m_instance.UseForecast = value;
            }
        }
    }

    /// <summary>
    /// The root wrapper for a whole X-12 specification. Its section getters return wrappers that
    /// share the library sections, so a nested edit such as setting Regression.AICCDiff changes
    /// this object in place.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    [ComDefaultInterface(typeof(ISpecification))]
    [ComVisible(true)]
    public class Specification : ISpecification
    {
        /// <summary>
        /// The library specification. Unlike the section wrappers' fields, it is replaced wholesale
        /// by SetDefault.
        /// </summary>
        private CylaTec.SeasonalAdjustment.X12.Specification m_instance;

        /// <summary>
        /// Converts every section through its wrapper's Create; sections the caller left null
        /// arrive as null in the new library object.
        /// </summary>
        public static CylaTec.SeasonalAdjustment.X12.Specification Create(ISpecification spec)
        {
            if (spec == null)
            {
                return null;
            }
            else
            {
                CylaTec.SeasonalAdjustment.X12.Specification p = new CylaTec.SeasonalAdjustment.X12.Specification();
                p.Arima = ArimaSpec.Create(spec.Arima);
                p.AutoModel = AutoModelSpec.Create(spec.AutoModel);
                p.Estimate = EstimateSpec.Create(spec.Estimate);
                p.Outlier = OutlierSpec.Create(spec.Outlier);
                p.Regression = RegressionSpec.Create(spec.Regression);
                p.Transform = TransformSpec.Create(spec.Transform);
                p.X11 = X11Spec.Create(spec.X11);
                p.Basic = BasicSpec.Create(spec.Basic);
                // Context is assigned only when the caller supplies one, so a missing context
                // leaves the value set by the library constructor.
                if (spec.Context != null)
                    p.Context = TSContext.Create(spec.Context);
                return p;
            }
        }

        public Specification()
        {
            m_instance = new CylaTec.SeasonalAdjustment.X12.Specification();
        }

        public Specification(CylaTec.SeasonalAdjustment.X12.Specification spec)
        {
            m_instance = spec;
        }

        ITransformSpec ISpecification.Transform
        {
            get
            {
                if (m_instance.Transform != null)
                {
                    return new TransformSpec(m_instance.Transform);
                }
                else
                {
                    return null;
                }
            }
            set
            {
                m_instance.Transform = TransformSpec.Create(value);
            }
        }

        IBasicSpec ISpecification.Basic
        {
            get
            {
                return new BasicSpec(m_instance.Basic);
            }
            set
            {
                m_instance.Basic = BasicSpec.Create(value);
            }
        }

        IAutoModelSpec ISpecification.AutoModel
        {
            get
            {
                if (m_instance.AutoModel != null)
                {
                    return new AutoModelSpec(m_instance.AutoModel);
                }
                else
                {
                    return null;
                }
            }
            set
            {
                m_instance.AutoModel = AutoModelSpec.Create(value);
            }
        }

        /// <summary>
        /// Exposed through the stochastic-component interface but backed by the library's Arima
        /// section, converted and wrapped with ArimaSpec.
        /// </summary>
        ISArimaStochasticComponent ISpecification.Arima
        {
            get
            {
                if (m_instance.Arima != null)
                {
                    return new ArimaSpec(m_instance.Arima);
                }
                else
                {
                    return null;
                }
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
                if (m_instance.Estimate != null)
                {
                    return new EstimateSpec(m_instance.Estimate);
                }
                else
                {
                    return null;
                }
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
                if (m_instance.Outlier != null)
                {
                    return new OutlierSpec(m_instance.Outlier);
                }
                else
                {
                    return null;
                }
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
                if (m_instance.Regression != null)
                {
                    return new RegressionSpec(m_instance.Regression);
                }
                else
                {
                    return null;
                }
            }
            set
            {
                m_instance.Regression = RegressionSpec.Create(value);
            }
        }

        IX11Spec ISpecification.X11
        {
            get
            {
                if (m_instance.X11 != null)
                {
                    return new X11Spec(m_instance.X11);
                }
                else
                {
                    return null;
                }
            }
            set
            {
                m_instance.X11 = X11Spec.Create(value);
            }
        }

        ISpecification ISpecification.Clone()
        {
            return new Specification((CylaTec.SeasonalAdjustment.X12.Specification)(m_instance.Clone()));
        }

        /// <summary>
        /// Replaces the wrapped object with a new Specification built from one of the library's
        /// predefined templates; any value not matched by a case gets RSA5c. For example,
        /// XRSA.XRSA3 leaves this wrapper holding an object built from RSA3. Because m_instance is
        /// replaced rather than modified, section wrappers read before this call still point at the
        /// old sections and no longer affect this specification.
        /// </summary>
        void ISpecification.SetDefault(XRSA rsa)
        {
            switch (rsa)
            {
                case XRSA.X11:
                    m_instance = new CylaTec.SeasonalAdjustment.X12.Specification(CylaTec.SeasonalAdjustment.X12.Specification.RX11);
                    break;
                case XRSA.XRSA1:
                    m_instance = new CylaTec.SeasonalAdjustment.X12.Specification(CylaTec.SeasonalAdjustment.X12.Specification.RSA1);
                    break;
                case XRSA.XRSA2c:
                    m_instance = new CylaTec.SeasonalAdjustment.X12.Specification(CylaTec.SeasonalAdjustment.X12.Specification.RSA2c);
                    break;
                case XRSA.XRSA3:
                    m_instance = new CylaTec.SeasonalAdjustment.X12.Specification(CylaTec.SeasonalAdjustment.X12.Specification.RSA3);
                    break;
                case XRSA.XRSA4c:
                    m_instance = new CylaTec.SeasonalAdjustment.X12.Specification(CylaTec.SeasonalAdjustment.X12.Specification.RSA4c);
                    break;
                default:
                    m_instance = new CylaTec.SeasonalAdjustment.X12.Specification(CylaTec.SeasonalAdjustment.X12.Specification.RSA5c);
                    break;
            }
        }

        /// <summary>
        /// An explicit interface member, so calling ToString through ISpecification returns the
        /// library's text form of the specification.
        /// </summary>
        string ISpecification.ToString()
        {
            return m_instance.ToString();
        }

        ITSContext ISpecification.Context
        {
            get
            {
                if (m_instance.Context != null)
                {
                    return new TSContext(m_instance.Context);
                }
                else
                {
                    return null;
                }
            }
            set
            {
                m_instance.Context = TSContext.Create(value);
            }
        }

        /// <summary>
        /// Serializes by copying the current state of m_instance into a TSSXml XmlSpec and writing
        /// it. The text reflects the specification at the moment of the read.
        /// </summary>
        string ISpecification.XmlString
        {
            get
            {
                TSSXml.X12.XmlSpec spec = new TSSXml.X12.XmlSpec();
                spec.Copy(m_instance);
                return TSSXml.XmlFormatter.Write(spec);
            }
            set
            {
                // Parses the text and, when Read returns an object, copies it into the existing
                // m_instance instead of replacing it as SetDefault does. A null parse result
                // leaves the specification unchanged.
                TSSXml.X12.XmlSpec spec = TSSXml.XmlFormatter.Read<TSSXml.X12.XmlSpec>(value);
                if (spec != null)
                {
                    spec.CopyTo(m_instance);
                }
            }
        }
    }
}
