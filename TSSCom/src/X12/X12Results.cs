/*
 * Exposes seasonal-adjustment results and model settings to COM clients by wrapping the matching
 * library objects. The two result wrappers are read-only views: X12Results hands out new wrappers
 * for its preprocessing, X11 and decomposition parts, and X11Results looks up named output series
 * in five table groups, returning null for an unknown name. Most spec wrappers keep one library
 * object and forward their interface properties to it. Each static Create goes the other way,
 * building a new library object from any implementation of the interface and returning null for
 * null input. Composite specs convert their nested parts through the nested types' Create methods,
 * so one call converts a whole specification passed in from COM.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using CylaTec.SeasonalAdjustment.LORSAVAN;
using CylaTec.SeasonalAdjustment.X12;
using tss = CylaTec.TimeSeries.SimpleTS;
using CylaTec.TimeSeries.SimpleTS.Regression;
using LORSAVAN = CylaTec.SeasonalAdjustment.LORSAVAN;

namespace TSSCom.X12
{
    /// <summary>
    /// With ClassInterfaceType.None and ComDefaultInterface, COM clients see only IX11Results; the
    /// members are explicit interface implementations, so .NET callers also reach them only through
    /// that interface.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    [ComVisible(true)]
    [ComDefaultInterface(typeof(IX11Results))]
    public class X11Results : IX11Results
    {
        /// <summary>
        /// The wrapped result object, stored by reference; every table lookup and label list reads
        /// its dictionaries at call time, so the view tracks that object rather than a snapshot.
        /// </summary>
        private CylaTec.SeasonalAdjustment.LORSAVAN.X11Results m_instance;

        /// <summary>
        /// Stores rslts without a null check; a null here surfaces only later, as a
        /// NullReferenceException on the first table or label access.
        /// </summary>
        public X11Results(CylaTec.SeasonalAdjustment.LORSAVAN.X11Results rslts)
        {
            this.m_instance = rslts;
        }

        /// <summary>
        /// Looks the name up in the A table group and wraps the found series in a new TSData on
        /// each call, so two calls with the same name give two distinct COM objects over the same
        /// data.
        /// </summary>
        ITSData IX11Results.ATable(string name)
        {
            tss.Data.TSData returnValue;
            // TryGetValue uses the dictionary's own key comparer, so whether "a1" and "A1" both
            // match depends on how ATables was built; the names returned by ALabels are the keys
            // that match.
            if (m_instance.ATables.TryGetValue(name, out returnValue))
            {
                return new TSData(returnValue);
            }

            // An unknown name yields null rather than an exception, which COM callers see as
            // Nothing; the B to E lookups below follow the same pattern on their own groups.
            return null;
        }

        ITSData IX11Results.BTable(string name)
        {
            tss.Data.TSData returnValue;
            if (m_instance.BTables.TryGetValue(name, out returnValue))
            {
                return new TSData(returnValue);
            }

            return null;
        }

        ITSData IX11Results.CTable(string name)
        {
            tss.Data.TSData returnValue;
            if (m_instance.CTables.TryGetValue(name, out returnValue))
            {
                return new TSData(returnValue);
            }

            return null;
        }

        ITSData IX11Results.DTable(string name)
        {
            tss.Data.TSData returnValue;
            if (m_instance.DTables.TryGetValue(name, out returnValue))
            {
                return new TSData(returnValue);
            }

            return null;
        }

        ITSData IX11Results.ETable(string name)
        {
            tss.Data.TSData returnValue;
            if (m_instance.ETables.TryGetValue(name, out returnValue))
            {
                return new TSData(returnValue);
            }

            return null;
        }

        /// <summary>
        /// Each label getter copies the current keys into a new array, so the caller's array does
        /// not change if the table group changes later; its order is the dictionary's enumeration
        /// order.
        /// </summary>
        string[] IX11Results.ALabels
        {
            get { return m_instance.ATables.Keys.ToArray(); }
        }
        string[] IX11Results.BLabels
        {
            get { return m_instance.BTables.Keys.ToArray(); }
        }
        string[] IX11Results.CLabels
        {
            get { return m_instance.CTables.Keys.ToArray(); }
        }
        string[] IX11Results.DLabels
        {
            get { return m_instance.DTables.Keys.ToArray(); }
        }
        string[] IX11Results.ELabels
        {
            get { return m_instance.ETables.Keys.ToArray(); }
        }
    }

    /// <summary>
    /// COM view of a full X12 run; each property getter builds a new wrapper around the matching
    /// part of the stored result every time it is read.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    [ComVisible(true)]
    [ComDefaultInterface(typeof(IX12Results))]
    public class X12Results : IX12Results
    {
        /// <summary>
        /// The wrapped run result, kept by reference and read on every property access.
        /// </summary>
        private CylaTec.SeasonalAdjustment.X12.X12Results m_instance;

        public X12Results(CylaTec.SeasonalAdjustment.X12.X12Results rslts)
        {
            this.m_instance = rslts;
        }

        /// <summary>
        /// Wraps PreProcessing in a RegSArimaPreprocessing on every read, passing the value through
        /// as it is.
        /// </summary>
        IRegSArimaEstimation IX12Results.Preprocessing
        {
            get { return new RegSArimaPreprocessing(this.m_instance.PreProcessing); }
        }
        /// <summary>
        /// Returns null when the run produced no X11 part, so COM callers must test for Nothing
        /// before using the tables.
        /// </summary>
        IX11Results IX12Results.X11Results
        {
            get 
            {
                if (m_instance.X11Results != null)
                {
                    return new X11Results(m_instance.X11Results);
                }

                return null;
            }
        }
        /// <summary>
        /// Same null rule as X11Results: a wrapper only when a decomposition exists.
        /// </summary>
        IDecomposition IX12Results.Decomposition
        {
            get
            {
                if (m_instance.Decomposition != null)
                {
                    return new Decomposition(m_instance.Decomposition);
                }

                return null;
            }
        }
    }

    #region Interface implementations
    #region ArimaSpec
    /// <summary>
    /// Two-way bridge for the ARIMA stochastic component: the instance side edits a library
    /// ArimaSpec through the COM interface, and the static Create side turns a caller's interface
    /// object back into a library ArimaSpec.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    [ComVisible(true)]
    [ComDefaultInterface(typeof(ISArimaStochasticComponent))]
    public class ArimaSpec : ISArimaStochasticComponent
    {
        /// <summary>
        /// The library object that all interface members read and write; when it comes from the
        /// internal constructor it is shared with its owner, so setters here change that owner's
        /// model.
        /// </summary>
        private CylaTec.SeasonalAdjustment.LORSAVAN.ArimaSpec m_instance;

        /// <summary>
        /// Builds a fresh library ArimaSpec by reading the interface's mean flag, S, D and BD
        /// values and converting the four parameter arrays with Parameter.Create; null input gives
        /// null so callers can pass optional components straight through.
        /// </summary>
        internal static CylaTec.SeasonalAdjustment.LORSAVAN.ArimaSpec Create(ISArimaStochasticComponent spec)
        {
            if (spec == null)
            {
                return null;
            }

            // A new object is built even when spec is itself an ArimaSpec wrapper, so the result
            // never shares state with the caller's object.
            CylaTec.SeasonalAdjustment.LORSAVAN.ArimaSpec rvalue = new CylaTec.SeasonalAdjustment.LORSAVAN.ArimaSpec();

            rvalue.MeanCorrection = spec.Mean;
            rvalue.S = spec.S;
            rvalue.D = spec.D;
            rvalue.BD = spec.BD;
            rvalue.Phi = Parameter.Create(spec.Phi);
            rvalue.Theta = Parameter.Create(spec.Theta);
            rvalue.BPhi = Parameter.Create(spec.BPhi);
            rvalue.BTheta = Parameter.Create(spec.BTheta);

            return rvalue;
        }

        /// <summary>
        /// A COM-created instance starts with the library's default ArimaSpec settings.
        /// </summary>
        public ArimaSpec()
        {
            this.m_instance = new CylaTec.SeasonalAdjustment.LORSAVAN.ArimaSpec();
        }

        /// <summary>
        /// Internal so only code in this assembly can wrap an existing library object; the wrapper
        /// and its source then share one instance.
        /// </summary>
        internal ArimaSpec(CylaTec.SeasonalAdjustment.LORSAVAN.ArimaSpec cmp)
        {
            this.m_instance = cmp;
        }

        #region ISArimaStochasticComponent Members
        /// <summary>
        /// Mean on the COM side maps onto MeanCorrection in the library object.
        /// </summary>
        bool ISArimaStochasticComponent.Mean
        {
            get { return m_instance.MeanCorrection; }
            set { m_instance.MeanCorrection = value; }
        }
        int ISArimaStochasticComponent.S
        {
            get { return m_instance.S; }
            set { m_instance.S = value; }
        }
        int ISArimaStochasticComponent.P
        {
            get { return m_instance.P; }
            set { m_instance.P = value; }
        }
        int ISArimaStochasticComponent.D
        {
            get { return m_instance.D; }
            set { m_instance.D = value; }
        }
        int ISArimaStochasticComponent.Q
        {
            get { return m_instance.Q; }
            set { m_instance.Q = value; }
        }

        int ISArimaStochasticComponent.BP
        {
            get { return m_instance.BP; }
            set { m_instance.BP = value; }
        }
        int ISArimaStochasticComponent.BD
        {
            get { return m_instance.BD; }
            set { m_instance.BD = value; }
        }
        int ISArimaStochasticComponent.BQ
        {
            get { return m_instance.BQ; }
            set { m_instance.BQ = value; }
        }

        /// <summary>
        /// Each read converts the library parameters through Parameter.Create; there is no setter,
        /// so arrays are replaced only through the Set methods below.
        /// </summary>
        IParameter[] ISArimaStochasticComponent.Phi
        {
            get { return Parameter.Create(m_instance.Phi); }
        }
        IParameter[] ISArimaStochasticComponent.Theta
        {
            get { return Parameter.Create(m_instance.Theta); }
        }
        IParameter[] ISArimaStochasticComponent.BPhi
        {
            get { return Parameter.Create(m_instance.BPhi); }
        }
        IParameter[] ISArimaStochasticComponent.BTheta
        {
            get { return Parameter.Create(m_instance.BTheta); }
        }

        /// <summary>
        /// The ref parameter is only read: the method converts it with Parameter.Create and stores
        /// the result, and it never reassigns the caller's array.
        /// </summary>
        void ISArimaStochasticComponent.SetPhi(ref IParameter[] phi)
        {
            m_instance.Phi = Parameter.Create(phi);
        }
        void ISArimaStochasticComponent.SetTheta(ref IParameter[] th)
        {
            m_instance.Theta = Parameter.Create(th);
        }
        void ISArimaStochasticComponent.SetBPhi(ref IParameter[] bphi)
        {
            m_instance.BPhi = Parameter.Create(bphi);
        }
        void ISArimaStochasticComponent.SetBTheta(ref IParameter[] bth)
        {
            m_instance.BTheta = Parameter.Create(bth);
        }
        #endregion
    }
    #endregion
    #region OrderSpec
    /// <summary>
    /// COM wrapper for a regular and seasonal order pair with its OrderType; AutoModelSpec uses it
    /// for both its ARMA and differencing orders.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    [ComDefaultInterface(typeof(IOrderSpec))]
    [ComVisible(true)]
    public class OrderSpec : IOrderSpec
    {
        /// <summary>
        /// Shared with the owning AutoModelSpec's library object when this wrapper comes from its
        /// Arma or Diff getter.
        /// </summary>
        private CylaTec.SeasonalAdjustment.LORSAVAN.OrderSpec m_instance;

        /// <summary>
        /// Copies Regular, Seasonal and Type into a new library OrderSpec, or returns null for
        /// null, so later changes to the caller's object do not reach the stored copy.
        /// </summary>
        public static CylaTec.SeasonalAdjustment.LORSAVAN.OrderSpec Create(IOrderSpec spec)
        {
            if (spec == null)
            {
                return null;
            }

            CylaTec.SeasonalAdjustment.LORSAVAN.OrderSpec rvalue = new CylaTec.SeasonalAdjustment.LORSAVAN.OrderSpec();

            rvalue.Regular = spec.Regular;
            rvalue.Seasonal = spec.Seasonal;
            rvalue.Type = spec.Type;

            return rvalue;
        }

        public OrderSpec()
        {
            this.m_instance = new CylaTec.SeasonalAdjustment.LORSAVAN.OrderSpec();
        }

        /// <summary>
        /// Keeps the given library object by reference, so edits through this wrapper change that
        /// object directly.
        /// </summary>
        public OrderSpec(CylaTec.SeasonalAdjustment.LORSAVAN.OrderSpec spec)
        {
            this.m_instance = spec;
        }
        #region IOrderSpec Members

        int IOrderSpec.Regular
        {
            get { return m_instance.Regular; }
            set { m_instance.Regular = value; }
        }

        int IOrderSpec.Seasonal
        {
            get { return m_instance.Seasonal; }
            set { m_instance.Seasonal = value; }
        }

        CylaTec.SeasonalAdjustment.LORSAVAN.OrderType IOrderSpec.Type
        {
            get { return m_instance.Type; }
            set { m_instance.Type = value; }
        }

        /// <summary>
        /// Clones the library object and wraps the clone, so the returned COM object is detached
        /// from this one.
        /// </summary>
        IOrderSpec IOrderSpec.Clone()
        {
            return new OrderSpec((CylaTec.SeasonalAdjustment.LORSAVAN.OrderSpec)m_instance.Clone());
        }
        #endregion
    }
    #endregion
    #region AutoModelSpec
    /// <summary>
    /// COM wrapper for the automatic model identification settings; nested order settings are
    /// exposed as OrderSpec wrappers.
    /// </summary>
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None)]
    [ComDefaultInterface(typeof(IAutoModelSpec))]
    public class AutoModelSpec : IAutoModelSpec
    {
        private CylaTec.SeasonalAdjustment.LORSAVAN.AutoModelSpec m_instance;

        /// <summary>
        /// Copies every flag and limit into a new library AutoModelSpec; the two nested orders go
        /// through OrderSpec.Create, so a null Arma or Diff on the caller's side stays null here.
        /// </summary>
        public static CylaTec.SeasonalAdjustment.LORSAVAN.AutoModelSpec Create(IAutoModelSpec spec)
        {
            if (spec == null)
            {
                return null;
            }

            CylaTec.SeasonalAdjustment.LORSAVAN.AutoModelSpec rvalue = new CylaTec.SeasonalAdjustment.LORSAVAN.AutoModelSpec();
            rvalue.AcceptDefault = spec.AcceptDefault;
            // Arma and Diff get independent library objects, so one caller-side OrderSpec passed
            // for both does not leave the two fields sharing state.
            rvalue.Arma = OrderSpec.Create(spec.Arma);
            rvalue.Balanced = spec.Balanced;
            rvalue.HR = spec.HR;
            rvalue.Mixed = spec.Mixed;
            rvalue.CheckMu = spec.CheckMu;
            rvalue.Diff = OrderSpec.Create(spec.Diff);
            rvalue.InitialUnitRootLimit = spec.InitialUnitRootLimit;
            rvalue.FinalUnitRootLimit = spec.FinalUnitRootLimit;
            rvalue.CancelationLimit = spec.CancelationLimit;
            rvalue.ArmaLimit = spec.ArmaLimit;
            rvalue.LjungBoxLimit = spec.LjungBoxLimit;
            rvalue.PercentReductionCV = spec.PercentReductionCV;
            rvalue.PercentRSE = spec.PercentRSE;
            rvalue.UnitRootLimit = spec.UnitRootLimit;

            return rvalue;
        }

        public AutoModelSpec()
        {
            this.m_instance = new CylaTec.SeasonalAdjustment.LORSAVAN.AutoModelSpec();
        }

        public AutoModelSpec(CylaTec.SeasonalAdjustment.LORSAVAN.AutoModelSpec spec)
        {
            this.m_instance = spec;
        }

        #region IAutoModelSpec Members

        bool IAutoModelSpec.AcceptDefault
        {
            get {return m_instance.AcceptDefault;}
            set { m_instance.AcceptDefault = value; }
        }

        bool IAutoModelSpec.CheckMu
        {
            get { return m_instance.CheckMu; }
            set { m_instance.CheckMu = value; }
        }

        /// <summary>
        /// Returns a wrapper over the live nested object, so for example setting Regular to 2 on
        /// the returned OrderSpec changes the ARMA order held by this spec; null when no ARMA order
        /// is set.
        /// </summary>
        IOrderSpec IAutoModelSpec.Arma
        {
            get 
            {
                if (m_instance.Arma != null)
                {
                    return new OrderSpec(m_instance.Arma);
                }

                return null;
            }
            // Assignment copies through OrderSpec.Create: later edits to the value passed in do
            // not reach this spec, and assigning null clears the order.
            set { m_instance.Arma = OrderSpec.Create(value); }
        }

        /// <summary>
        /// Same sharing on read and copying on write as Arma, applied to the differencing orders.
        /// </summary>
        IOrderSpec IAutoModelSpec.Diff
        {
            get
            {
                if (m_instance.Diff != null)
                {
                    return new OrderSpec(m_instance.Diff);
                }

                return null;
            }
            set { m_instance.Diff = OrderSpec.Create(value); }
        }

        bool IAutoModelSpec.Mixed
        {
            get { return m_instance.Mixed; }
            set { m_instance.Mixed = value; }
        }

        double IAutoModelSpec.LjungBoxLimit
        {
            get { return m_instance.LjungBoxLimit; }
            set { m_instance.LjungBoxLimit = value; }
        }

        double IAutoModelSpec.ArmaLimit
        {
            get { return m_instance.ArmaLimit; }
            set { m_instance.ArmaLimit = value; }
        }

        bool IAutoModelSpec.Balanced
        {
            get { return m_instance.Balanced; }
            set { m_instance.Balanced = value; }
        }

        bool IAutoModelSpec.HR
        {
            get { return m_instance.HR; }
            set { m_instance.HR = value; }
        }

        /// <summary>
        /// Deep or shallow copying of the nested orders depends on the library Clone; this method
        /// only casts and wraps its result.
        /// </summary>
        IAutoModelSpec IAutoModelSpec.Clone()
        {
            return new AutoModelSpec((CylaTec.SeasonalAdjustment.LORSAVAN.AutoModelSpec)m_instance.Clone());
        }


        double IAutoModelSpec.InitialUnitRootLimit
        {
            get { return m_instance.InitialUnitRootLimit; }
            set { m_instance.InitialUnitRootLimit = value; }
        }

        double IAutoModelSpec.FinalUnitRootLimit
        {
            get { return m_instance.FinalUnitRootLimit; }
            set { m_instance.FinalUnitRootLimit = value; }
        }

        double IAutoModelSpec.CancelationLimit
        {
            get { return m_instance.CancelationLimit; }
            set { m_instance.CancelationLimit = value; }
        }

        double IAutoModelSpec.PercentReductionCV
        {
            get { return m_instance.PercentReductionCV; }
            set { m_instance.PercentReductionCV = value; }
        }

        double IAutoModelSpec.PercentRSE
        {
            get { return m_instance.PercentRSE; }
            set { m_instance.PercentRSE = value; }
        }

        double IAutoModelSpec.UnitRootLimit
        {
            get { return m_instance.UnitRootLimit; }
            set { m_instance.UnitRootLimit = value; }
        }
        #endregion
    }
    #endregion
    #region ChangeOfRegimeSpec
    /// <summary>
    /// COM wrapper for a dated change of regime; the date crosses the boundary as DateTime and is
    /// stored as a library Day.
    /// </summary>
    [ComVisible(true)]
    [ComDefaultInterface(typeof(IChangeOfRegimeSpec))]
    [ClassInterface(ClassInterfaceType.None)]
    public class ChangeOfRegimeSpec : IChangeOfRegimeSpec
    {
        private CylaTec.SeasonalAdjustment.LORSAVAN.ChangeOfRegimeSpec m_instance;

        /// <summary>
        /// Converts the caller's DateTime through the Day constructor and copies the regime type
        /// into a new library object; null gives null.
        /// </summary>
        public static CylaTec.SeasonalAdjustment.LORSAVAN.ChangeOfRegimeSpec Create(IChangeOfRegimeSpec spec)
        {
            if (spec == null)
            {
                return null;
            }

            CylaTec.SeasonalAdjustment.LORSAVAN.ChangeOfRegimeSpec rvalue = new CylaTec.SeasonalAdjustment.LORSAVAN.ChangeOfRegimeSpec();
            rvalue.Date = new CylaTec.TimeSeries.Day(spec.Date);
            rvalue.Type = spec.Type;
            return rvalue;
        }

        public ChangeOfRegimeSpec()
        {
            this.m_instance = new CylaTec.SeasonalAdjustment.LORSAVAN.ChangeOfRegimeSpec();
        }

        public ChangeOfRegimeSpec(CylaTec.SeasonalAdjustment.LORSAVAN.ChangeOfRegimeSpec spec)
        {
            this.m_instance = spec;
        }

        #region IChangeOfRegimeSpec Members

        CylaTec.SeasonalAdjustment.LORSAVAN.LORSAVANChangeOfRegimeType IChangeOfRegimeSpec.Type
        {
            get { return m_instance.Type; }
            set { m_instance.Type = value; }
        }

        /// <summary>
        /// Reading converts the stored Day back to DateTime, and writing builds a new Day, so the
        /// stored date is always a Day whatever the caller passed.
        /// </summary>
        DateTime IChangeOfRegimeSpec.Date
        {
            get { return m_instance.Date.ToDateTime(); }
            set { m_instance.Date = new CylaTec.TimeSeries.Day(value); }
        }

        
        /// <summary>
        /// Wraps a library clone, so the result does not share state with this wrapper.
        /// </summary>
        IChangeOfRegimeSpec IChangeOfRegimeSpec.Clone()
        {
            return new ChangeOfRegimeSpec((CylaTec.SeasonalAdjustment.LORSAVAN.ChangeOfRegimeSpec)this.m_instance.Clone());
        }
        #endregion
    }
    #endregion
    #region ConstantVariableSpec
    /// <summary>
    /// Holds no library object and exposes no members beyond the interface marker; the type serves
    /// as the COM-facing half of the constant-variable conversion.
    /// </summary>
    [ComDefaultInterface(typeof(IConstantVariableSpec))]
    [ClassInterface(ClassInterfaceType.None)]
    [ComVisible(true)]
    public class ConstantVariableSpec : IConstantVariableSpec
    {
        /// <summary>
        /// Returns null for null input; otherwise returns a new library ConstVariableSpec in its
        /// default state, reading nothing from spec.
        /// </summary>
        public static CylaTec.SeasonalAdjustment.LORSAVAN.ConstVariableSpec Create(IConstantVariableSpec spec)
        {
            if (spec == null)
            {
                return null;
            }

            CylaTec.SeasonalAdjustment.LORSAVAN.ConstVariableSpec rvalue = new CylaTec.SeasonalAdjustment.LORSAVAN.ConstVariableSpec();

            return rvalue;
        }

        public ConstantVariableSpec()
        {
        }
    }
    #endregion
    #region EstimateSpec
    /// <summary>
    /// COM wrapper for the estimation settings: likelihood type, iteration cap and tolerance.
    /// </summary>
    [ComDefaultInterface(typeof(IEstimateSpec))]
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None)]
    public class EstimateSpec : IEstimateSpec
    {
        private CylaTec.SeasonalAdjustment.LORSAVAN.EstimateSpec m_instance;

        /// <summary>
        /// Copies the three settings into a new library EstimateSpec, or returns null for null.
        /// </summary>
        public static CylaTec.SeasonalAdjustment.LORSAVAN.EstimateSpec Create(IEstimateSpec spec)
        {
            if (spec == null)
            {
                return null;
            }

            CylaTec.SeasonalAdjustment.LORSAVAN.EstimateSpec rvalue = new CylaTec.SeasonalAdjustment.LORSAVAN.EstimateSpec();
            rvalue.Likelihood = spec.Likelihood;
            rvalue.MaxIter = spec.MaxIter;
            rvalue.Tol = spec.Tol;

            return rvalue;
        }

        public EstimateSpec()
        {
            this.m_instance = new CylaTec.SeasonalAdjustment.LORSAVAN.EstimateSpec();
        }

        public EstimateSpec(CylaTec.SeasonalAdjustment.LORSAVAN.EstimateSpec spec)
        {
            this.m_instance = spec;
        }

        #region IEstimateSpec Members

        CylaTec.SeasonalAdjustment.LORSAVAN.ExactLikelihood IEstimateSpec.Likelihood
        {
            get { return m_instance.Likelihood; }
            set { m_instance.Likelihood = value; }
        }

        int IEstimateSpec.MaxIter
        {
            get { return m_instance.MaxIter; }
            set { m_instance.MaxIter = value; }
        }

        double IEstimateSpec.Tol
        {
            get { return m_instance.Tol; }
            set { m_instance.Tol = value; }
        }

        /// <summary>
        /// Casts the library clone back to EstimateSpec before wrapping; this relies on the library
        /// Clone returning that type.
        /// </summary>
        IEstimateSpec IEstimateSpec.Clone()
        {
            return new EstimateSpec((CylaTec.SeasonalAdjustment.LORSAVAN.EstimateSpec)m_instance.Clone());
        }
        #endregion
    }
    #endregion
    #region ForecastSpec
    /// <summary>
    /// COM wrapper for the forecasting settings: forward and backward horizons, excluded count and
    /// probability.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    [ComVisible(true)]
    [ComDefaultInterface(typeof(IForecastSpec))]
    public class ForecastSpec : IForecastSpec
    {
        private CylaTec.SeasonalAdjustment.LORSAVAN.ForecastSpec m_instance;

        /// <summary>
        /// Copies all four settings into a new library ForecastSpec, or returns null for null.
        /// </summary>
        public static CylaTec.SeasonalAdjustment.LORSAVAN.ForecastSpec Create(IForecastSpec spec)
        {
            if (spec == null)
            {
                return null;
            }

            CylaTec.SeasonalAdjustment.LORSAVAN.ForecastSpec rvalue = new CylaTec.SeasonalAdjustment.LORSAVAN.ForecastSpec();
            rvalue.Exclude = spec.Exclude;
            rvalue.MaxBack = spec.MaxBack;
            rvalue.MaxLead = spec.MaxLead;
            rvalue.Probability = spec.Probability;

            return rvalue;
        }

        public ForecastSpec()
        {
            this.m_instance = new CylaTec.SeasonalAdjustment.LORSAVAN.ForecastSpec();
        }

        public ForecastSpec(CylaTec.SeasonalAdjustment.LORSAVAN.ForecastSpec spec)
        {
            this.m_instance = spec;
        }

        #region IForecastSpec Members

        int IForecastSpec.MaxBack
        {
            get { return m_instance.MaxBack; }
            set { m_instance.MaxBack = value; }
        }

        int IForecastSpec.MaxLead
        {
            get { return m_instance.MaxLead; }
            set { m_instance.MaxLead = value; }
        }

        int IForecastSpec.Exclude
        {
            get { return m_instance.Exclude; }
            set { m_instance.Exclude = value; }
        }

        double IForecastSpec.Probability
        {
            get { return m_instance.Probability;}
            set { m_instance.Probability = value; }
        }
        /// <summary>
        /// Wraps a library clone, so edits to the result leave this forecast spec unchanged.
        /// </summary>
        IForecastSpec IForecastSpec.Clone()
        {
            return new ForecastSpec((CylaTec.SeasonalAdjustment.LORSAVAN.ForecastSpec)m_instance.Clone());
        }
        #endregion
    }
    #endregion
    #region MovingHolidaySpec
    /// <summary>
    /// COM wrapper for a moving-holiday effect, with its window, regression test type and an
    /// optional nested change of regime.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    [ComDefaultInterface(typeof(IMovingHolidaySpec))]
    [ComVisible(true)]
    public class MovingHolidaySpec : IMovingHolidaySpec
    {
        private CylaTec.SeasonalAdjustment.LORSAVAN.MovingHolidaySpec m_instance;

        /// <summary>
        /// Copies type, window and test setting, and converts the nested regime through
        /// ChangeOfRegimeSpec.Create, so a missing regime stays null.
        /// </summary>
        public static CylaTec.SeasonalAdjustment.LORSAVAN.MovingHolidaySpec Create(IMovingHolidaySpec spec)
        {
            if (spec == null)
            {
                return null;
            }

            CylaTec.SeasonalAdjustment.LORSAVAN.MovingHolidaySpec rvalue = new CylaTec.SeasonalAdjustment.LORSAVAN.MovingHolidaySpec();
            rvalue.AICTest = spec.AICTest;
            rvalue.ChangeOfRegime = ChangeOfRegimeSpec.Create(spec.ChangeOfRegime);
            rvalue.Type = spec.Type;
            rvalue.W = spec.W;

            return rvalue;
        }

        public MovingHolidaySpec()
        {
            this.m_instance = new CylaTec.SeasonalAdjustment.LORSAVAN.MovingHolidaySpec();
        }

        public MovingHolidaySpec(CylaTec.SeasonalAdjustment.LORSAVAN.MovingHolidaySpec spec)
        {
            this.m_instance = spec;
        }

        #region IMovingHolidaySpec Members

        CylaTec.SeasonalAdjustment.LORSAVAN.MovingHolidayType IMovingHolidaySpec.Type
        {
            get { return m_instance.Type;}
            set { m_instance.Type = value; }
        }

        int IMovingHolidaySpec.W
        {
            get{ return m_instance.W;}
            set { m_instance.W = value; }
        }

        /// <summary>
        /// Read shares the live regime object, so edits to the returned wrapper, such as a new
        /// Date, change this spec; null when no regime is set.
        /// </summary>
        IChangeOfRegimeSpec IMovingHolidaySpec.ChangeOfRegime
        {
            get 
            {
                if (m_instance.ChangeOfRegime != null) {
                    return new ChangeOfRegimeSpec(m_instance.ChangeOfRegime);
                }

                return null;
            }
            // Write copies through ChangeOfRegimeSpec.Create, so the caller keeps an independent
            // object; assigning null removes the regime.
            set { m_instance.ChangeOfRegime = ChangeOfRegimeSpec.Create(value); }
        }

        CylaTec.SeasonalAdjustment.LORSAVAN.RegressionTestType IMovingHolidaySpec.AICTest
        {
            get { return m_instance.AICTest; }
            set { m_instance.AICTest = value; }
        }

        IMovingHolidaySpec IMovingHolidaySpec.Clone()
        {
            return new MovingHolidaySpec((CylaTec.SeasonalAdjustment.LORSAVAN.MovingHolidaySpec)this.m_instance.Clone());
        }
        #endregion
    }
    #endregion
    #region SingleOutlierSpec
    /// <summary>
    /// COM wrapper for one outlier type and its critical value, used as an element of OutlierSpec's
    /// type list.
    /// </summary>
    [ComDefaultInterface(typeof(ISingleOutlierSpec))]
    [ClassInterface(ClassInterfaceType.None)]
    [ComVisible(true)]
    public class SingleOutlierSpec : ISingleOutlierSpec
    {
        private CylaTec.SeasonalAdjustment.LORSAVAN.SingleOutlierSpec m_instance;

        /// <summary>
        /// Copies the critical value and type into a new library object, or returns null for null;
        /// OutlierSpec relies on the null result to skip empty entries.
        /// </summary>
        public static CylaTec.SeasonalAdjustment.LORSAVAN.SingleOutlierSpec Create(ISingleOutlierSpec spec)
        {
            if (spec == null)
            {
                return null;
            }

            CylaTec.SeasonalAdjustment.LORSAVAN.SingleOutlierSpec rvalue = new CylaTec.SeasonalAdjustment.LORSAVAN.SingleOutlierSpec();
            rvalue.CriticalValue = spec.CriticalValue;
            rvalue.Type = spec.Type;

            return rvalue;
        }

        public SingleOutlierSpec()
        {
            this.m_instance = new CylaTec.SeasonalAdjustment.LORSAVAN.SingleOutlierSpec();
        }

        public SingleOutlierSpec(CylaTec.SeasonalAdjustment.LORSAVAN.SingleOutlierSpec spec)
        {
            this.m_instance = spec;
        }

        #region ISingleOutlierSpec Members

        CylaTec.TimeSeries.SimpleTS.Regression.OutlierType ISingleOutlierSpec.Type
        {
            get { return m_instance.Type; }
            set { m_instance.Type = value; }
        }

        double ISingleOutlierSpec.CriticalValue
        {
            get { return m_instance.CriticalValue;}
            set { m_instance.CriticalValue = value; }
        }
        /// <summary>
        /// Wraps a library clone; the copy is not part of any OutlierSpec list.
        /// </summary>
        ISingleOutlierSpec ISingleOutlierSpec.Clone()
        {
            return new SingleOutlierSpec((CylaTec.SeasonalAdjustment.LORSAVAN.SingleOutlierSpec)m_instance.Clone());
        }
        #endregion
    }
    #endregion
    #region OutlierSpec
    /// <summary>
    /// COM wrapper for outlier detection: the list of outlier types to search, the detection
    /// method, the span and the shared thresholds.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    [ComVisible(true)]
    [ComDefaultInterface(typeof(IOutlierSpec))]
    public class OutlierSpec : IOutlierSpec
    {
        private CylaTec.SeasonalAdjustment.LORSAVAN.OutlierSpec m_instance;

        /// <summary>
        /// Builds a new library OutlierSpec from the caller's settings, converting the span through
        /// PeriodSelection.Create and each listed type through SingleOutlierSpec.Create; null input
        /// gives null.
        /// </summary>
        public static CylaTec.SeasonalAdjustment.LORSAVAN.OutlierSpec Create(IOutlierSpec spec)
        {
            if (spec == null)
            {
                return null;
            }

            CylaTec.SeasonalAdjustment.LORSAVAN.OutlierSpec rvalue = new CylaTec.SeasonalAdjustment.LORSAVAN.OutlierSpec();
            rvalue.DefaultCriticalValue = spec.DefaultCriticalValue;
            rvalue.LSRun = spec.LSRun;
            rvalue.Method = spec.Method;
            rvalue.MonthlyTCRate = spec.MonthlyTCRate;
            rvalue.Span = PeriodSelection.Create(spec.Span);
            
            // Types is read once into a local, so a caller implementation that builds the array on
            // each read is called only once here.
            ISingleOutlierSpec[] types = spec.Types;
            if (types != null)
            {
                for (int i = 0; i < types.Length; ++i)
                {
                    CylaTec.SeasonalAdjustment.LORSAVAN.SingleOutlierSpec so = SingleOutlierSpec.Create(types[i]);
                    // Null entries are dropped rather than added: a caller list of {AO, null, LS}
                    // yields a library list of two types.
                    if (so != null) rvalue.Add(so);
                }
            }
            return rvalue;
        }

        public OutlierSpec()
        {
            this.m_instance = new CylaTec.SeasonalAdjustment.LORSAVAN.OutlierSpec();
        }
        public OutlierSpec(CylaTec.SeasonalAdjustment.LORSAVAN.OutlierSpec spec)
        {
            this.m_instance = spec;
        }

        #region IOutlierSpec Members

        /// <summary>
        /// Converts the library's type array into COM wrappers, one per element, each built over
        /// that element.
        /// </summary>
        ISingleOutlierSpec[] IOutlierSpec.Types
        {
            get 
            {
                CylaTec.SeasonalAdjustment.LORSAVAN.SingleOutlierSpec[] spec = m_instance.Types;

                // An empty list and a missing list both come back as null, so COM callers never
                // receive a zero-length array and must test for Nothing.
                if ((spec == null) || (spec.Length == 0)) return null;

                ISingleOutlierSpec[] rvalue = new ISingleOutlierSpec[spec.Length];
                for (int i = 0; i < rvalue.Length; ++i) {
                    rvalue[i] = new SingleOutlierSpec(spec[i]);
                }

                return rvalue;
            }
        }
        /// <summary>
        /// Forwards to the library, which empties its list of outlier types.
        /// </summary>
        void IOutlierSpec.ClearTypes()
        {
            m_instance.ClearTypes();
        }
        /// <summary>
        /// Adds by type alone, leaving the library object to supply that type's settings.
        /// </summary>
        void IOutlierSpec.Add(CylaTec.TimeSeries.SimpleTS.Regression.OutlierType type)
        {
            m_instance.Add(type);
        }
        /// <summary>
        /// Adds a copy made by SingleOutlierSpec.Create, so later edits to spec do not change the
        /// stored entry; a null spec adds nothing.
        /// </summary>
        void IOutlierSpec.Add(ISingleOutlierSpec spec)
        {
            CylaTec.SeasonalAdjustment.LORSAVAN.SingleOutlierSpec so = SingleOutlierSpec.Create(spec);
            if ( so != null) m_instance.Add(so);
        }
        /// <summary>
        /// Returns the library match wrapped in a new SingleOutlierSpec, or null when the library
        /// finds no entry for that type.
        /// </summary>
        ISingleOutlierSpec IOutlierSpec.Search(CylaTec.TimeSeries.SimpleTS.Regression.OutlierType type)
        {
            CylaTec.SeasonalAdjustment.LORSAVAN.SingleOutlierSpec rvalue = m_instance.Search(type);

            if (rvalue != null) return new SingleOutlierSpec(rvalue);

            return null;
        }
        void IOutlierSpec.Remove(CylaTec.TimeSeries.SimpleTS.Regression.OutlierType type)
        {
            m_instance.Remove(type);
        }

        int IOutlierSpec.LSRun
        {
            get { return m_instance.LSRun; }
            set { m_instance.LSRun = value; }
        }

        CylaTec.SeasonalAdjustment.LORSAVAN.OutliersDetectionMethod IOutlierSpec.Method
        {
            get{return m_instance.Method;}
            set { m_instance.Method = value; }
        }

        /// <summary>
        /// Read wraps the live span object, so changing the returned selection changes this spec;
        /// null when no span is set.
        /// </summary>
        ITSPeriodSelection IOutlierSpec.Span
        {
            get 
            {
                if (m_instance.Span != null)
                {
                    return new PeriodSelection(m_instance.Span);
                }

                return null;
            }
            // Write stores a copy built by PeriodSelection.Create, so the caller's selection stays
            // independent and null clears the span.
            set { m_instance.Span = PeriodSelection.Create(value); }
        }

        double IOutlierSpec.MonthlyTCRate
        {
            get { return m_instance.MonthlyTCRate; }
            set { m_instance.MonthlyTCRate = value; }
        }

        double IOutlierSpec.DefaultCriticalValue
        {
            get {return m_instance.DefaultCriticalValue; }
            set { m_instance.DefaultCriticalValue = value; }
        }
        /// <summary>
        /// Clones the whole library outlier spec and wraps the clone; whether listed types are
        /// copied or shared follows the library Clone.
        /// </summary>
        IOutlierSpec IOutlierSpec.Clone()
        {
            return new OutlierSpec((CylaTec.SeasonalAdjustment.LORSAVAN.OutlierSpec)this.m_instance.Clone());
        }
        #endregion
    }
    #endregion
    #endregion
}
