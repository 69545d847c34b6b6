/*
 * Holds the regression part of a seasonal-adjustment specification. It has optional single
 * regressors (intercept, seasonal dummies or sine/cosine terms, trading days or stock trading
 * days), lists of moving holidays, pre-specified outliers, user variables, intervention variables
 * and ramps, and an AICC difference. Paired setters keep the exclusive choices apart, and each
 * array property returns null for an empty list and replaces the list on set. Copying clones most
 * members, and Equals compares member by member while treating a null argument as equal to an
 * empty spec.
 */
using System;
using System.Collections.Generic;
using CylaTec.TimeSeries.SimpleTS.Regression;
using CylaTec.Utilities;

namespace CylaTec.SeasonalAdjustment.LORSAVAN {
	[Serializable]
    public class RegressionSpec : ICloneable, IEquatable<RegressionSpec> {
        public const double DEF_AICCDIFF = 0.0;

        public RegressionSpec() { }

        /// <summary>
        /// Throws NullReferenceException if spec is null. Single regressors, moving holidays and
        /// user variables are copied through Clone, and intervention variables through their copy
        /// constructor. Outlier definitions and ramps are added as they are, without Clone.
        /// </summary>
        public RegressionSpec(RegressionSpec spec) {
            if (spec.m_const != null)
                m_const = (ConstVariableSpec)spec.m_const.Clone();
            if (spec.m_seasonal != null)
                m_seasonal = (SeasonalVariablesSpec)spec.m_seasonal.Clone();
            if (spec.m_sincos != null)
                m_sincos = (SinCosVariablesSpec)spec.m_sincos.Clone();
            if (spec.m_td != null)
                m_td = (TDVariablesSpec)spec.m_td.Clone();
            if (spec.m_tdstock != null)
                m_tdstock = (TDStockVariablesSpec)spec.m_tdstock.Clone();
            // The source lists are created by field initializers, so they can be iterated without
            // null checks.
            foreach (MovingHolidaySpec mh in spec.m_mh) {
                m_mh.Add((MovingHolidaySpec)mh.Clone());
            }
            foreach (OutlierDefinition d in spec.m_outliers) {
                m_outliers.Add(d);
            }
            foreach (TSVariableDescriptor user in spec.m_userVariables) {
                m_userVariables.Add((TSVariableDescriptor)user.Clone());
            }
            foreach (Ramp r in spec.m_ramps) {
                m_ramps.Add(r);
            }
            foreach (InterventionVariable iv in spec.m_interventions) {
                m_interventions.Add(new InterventionVariable(iv));
            }
            m_aicdiff = spec.m_aicdiff;
        }

        /// <summary>Returns the intercept.</summary>
        public ConstVariableSpec Const { get { return m_const; } set { m_const = value; } }

        /// <summary>
        /// A non-null value clears Seasonal, so the two seasonal forms never coexist; assigning
        /// null leaves Seasonal as it was.
        /// </summary>
        public SinCosVariablesSpec SinCos {
            get { return m_sincos; }
            set {
                m_sincos = value;
                if (m_sincos != null)
                    m_seasonal = null;
            }
        }

        /// <summary>
        /// Mirror of SinCos: a non-null value clears the sine/cosine terms, and null changes
        /// nothing else.
        /// </summary>
        public SeasonalVariablesSpec Seasonal {
            get { return m_seasonal; }
            set {
                m_seasonal = value;
                if (m_seasonal != null)
                    m_sincos = null;
            }
        }

        /// <summary>
        /// A non-null value clears StockTradingDays; the two trading-day forms are exclusive.
        /// </summary>
        public TDVariablesSpec TradingDays {
            get { return m_td; }
            set {
                m_td = value;
                if (m_td != null)
                    m_tdstock = null;
            }
        }

        /// <summary>Get Easter variable (if defined).</summary>
        public MovingHolidaySpec Easter {
            // Returns the first moving holiday whose Type is Easter, or null when there is none.
            get {
                if (m_mh == null) return null;
                foreach (MovingHolidaySpec spec in m_mh) if (spec.Type == MovingHolidayType.Easter) return spec;
                return null;
            }
        }

        /// <summary>
        /// A non-null value clears TradingDays, matching the TradingDays setter.
        /// </summary>
        public TDStockVariablesSpec StockTradingDays {
            get { return m_tdstock; }
            set {
                m_tdstock = value;
                if (m_tdstock != null)
                    m_td = null;
            }
        }


        /// <summary>
        /// True only when the AICC difference is exactly 0.0, no single regressor is set and every
        /// list is empty. Equals relies on this when the other spec is null.
        /// </summary>
        public bool IsDefault {
            get {
                if (m_aicdiff != 0.0) return false;
                return  m_const == null   
                    && m_seasonal == null
                    && m_sincos == null
                    && m_mh.Count == 0 
                    && m_tdstock == null 
                    && m_td == null
                    && m_outliers.Count == 0
                    && m_ramps.Count == 0
                    && m_userVariables.Count == 0
                    && m_interventions.Count == 0;
            }
        }

        /// <summary>
        /// The getter returns a new array, or null when the list is empty, so callers must test for
        /// null rather than for length 0. The setter first clears the list, so a null value empties
        /// it, and items are stored without cloning.
        /// </summary>
        public MovingHolidaySpec[] MovingHolidays {
            get {
                if (m_mh.Count != 0)
                    return m_mh.ToArray();
                return null;
            }
            set {
                m_mh.Clear();
                if (value != null) {
                    foreach (MovingHolidaySpec mh in value) {
                        m_mh.Add(mh);
                    }
                }
            }
        }

        public void ClearMovingHolidays() {
            m_mh.Clear();
        }

        /// <summary>
        /// Returns the first holiday of the given type; if several share a type, the later ones are
        /// not reachable here.
        /// </summary>
        public MovingHolidaySpec Search(MovingHolidayType type) {
            foreach (MovingHolidaySpec mh in m_mh) {
                if (mh.Type == type)
                    return mh;
            }
            return null;
        }

        public void Add(MovingHolidaySpec spec) {
            m_mh.Add(spec);
        }

        //
        // Outlier definitions
        //

        public int PreSpecifiedOutliersCount {
            get {
                return m_outliers.Count;
            }
        }

        public OutlierDefinition[] PreSpecifiedOutliers {
            get {
                if (m_outliers.Count != 0)
                    return m_outliers.ToArray();
                return null;
            }
            set {
                m_outliers.Clear();
                if (value != null)
                    m_outliers.AddRange(value);
            }
        }


        public void ClearPreSpecifiedOutliers() {
            m_outliers.Clear();
        }

        /// <summary>
        /// Unlike PreSpecifiedOutliers, this returns an empty array, not null, when nothing
        /// matches.
        /// </summary>
        public OutlierDefinition[] Search(OutlierType type) {
            List<OutlierDefinition> list = new List<OutlierDefinition>();
            foreach (OutlierDefinition d in m_outliers) {
                if (d.Type == type)
                    list.Add(d);
            }
            return list.ToArray();
        }

        public void Add(OutlierDefinition o) {
            m_outliers.Add(o);
        }

        /// <summary>
        /// Keeps only the position and type of the outlier variable. Neither Add overload checks
        /// for duplicates, so call Contains first if duplicates must be avoided.
        /// </summary>
        public void Add(IOutlierVariable o) {
            m_outliers.Add(new OutlierDefinition(o.Position, o.Type));
        }

        /// <summary>
        /// Matching uses OutlierDefinition.Equals.
        /// </summary>
        public bool Contains(OutlierDefinition outlier) {
            foreach (OutlierDefinition o in m_outliers) {
                if (o.Equals(outlier))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Matching looks only at Position and Type, the same two fields that Add(IOutlierVariable)
        /// stores.
        /// </summary>
        public bool Contains(IOutlierVariable outlier) {
            foreach (OutlierDefinition o in m_outliers) {
                if (o.Position == outlier.Position && o.Type == outlier.Type)
                    return true;
            }
            return false;
        }

        //
        // User-defined variables
        //

        /// <summary>Get/set user defined variables.</summary>
        public TSVariableDescriptor[] UserDefinedVariables {
            get {
                if (m_userVariables.Count != 0)
                    return m_userVariables.ToArray();
                return null;
            }
            set {
                m_userVariables.Clear();
                if (value != null) {
                    foreach (TSVariableDescriptor user in value) {
                        m_userVariables.Add(user);
                    }
                }
            }
        }

        public int UserDefinedVariablesCount { get { return m_userVariables.Count; } }

        /// <summary>
        /// An idx outside 0 to UserDefinedVariablesCount - 1 throws ArgumentOutOfRangeException
        /// from the list indexer.
        /// </summary>
        public TSVariableDescriptor UserDefinedVariable(int idx) { return m_userVariables[idx]; }

        public void ClearUserDefinedVariables() {
            m_userVariables.Clear();
        }

        public void Add(TSVariableDescriptor spec) {
            m_userVariables.Add(spec);
        }

        /// <summary>
        /// Same null-for-empty and clear-then-fill contract as the other array properties.
        /// </summary>
        public InterventionVariable[] InterventionVariables {
            get {
                if (m_interventions.Count != 0)
                    return m_interventions.ToArray();
                return null;
            }
            set {
                m_interventions.Clear();
                if (value != null) {
                    foreach (InterventionVariable ivar in value) {
                        m_interventions.Add(ivar);
                    }
                }
            }
        }


        public void Add(InterventionVariable ivar) {
            m_interventions.Add(ivar);

        }

        public void ClearInterventionVariables() {
            m_interventions.Clear();
        }

        public int InterventionVariablesCount { get { return m_interventions.Count; } }

        /// <summary>
        /// An idx outside 0 to InterventionVariablesCount - 1 throws ArgumentOutOfRangeException.
        /// </summary>
        public InterventionVariable InterventionVariable(int idx) { return m_interventions[idx]; }

        /// <summary>Get/Set AICC comparison for trading day vs trading day/holiday adjustments below which the</summary>
        public double AICCDiff { get { return m_aicdiff; } set { m_aicdiff = value; } }

        /// <summary>Get rid of all defined ramps.</summary>
        public void ClearRamps() {
            m_ramps.Clear();
        }

        public int RampsCount { get { return m_ramps.Count; } }


        /// <summary>
        /// An idx outside 0 to RampsCount - 1 throws ArgumentOutOfRangeException.
        /// </summary>
        public Ramp Ramp(int idx) { return m_ramps[idx]; }

        /// <summary>Define a new ramp.</summary>
        /// <param name="rp">The <see cref="Ramp"/> to add to our list of regressors.</param>
        public void Add(Ramp rp) {
            m_ramps.Add(rp);
        }

        /// <summary>Set/Get the ramps</summary>
        public Ramp[] Ramps {
            get {
                if (m_ramps.Count != 0)
                    return m_ramps.ToArray();
                return null;
            }
            set {
                m_ramps.Clear();
                if (value != null) {
                    foreach (Ramp r in value) {
                        m_ramps.Add(r);
                    }
                }
            }
        }

        /// <summary>
        /// Returns a copy built by the copy constructor.
        /// </summary>
        public object Clone() {
            return new RegressionSpec(this);
        }

        /// <summary>
        /// A null other yields IsDefault, so an empty spec counts as equal to null. All five lists
        /// are compared through Utilities.LEquals.
        /// </summary>
        public bool Equals(RegressionSpec other) {
            if (other == null) return IsDefault;

            return m_aicdiff == other.m_aicdiff
                && ConstVariableSpec.Equals(m_const, other.m_const)
                && SinCosVariablesSpec.Equals(m_sincos, other.m_sincos)
                && SeasonalVariablesSpec.Equals(m_seasonal, other.m_seasonal)
                && TDStockVariablesSpec.Equals(m_tdstock, other.m_tdstock)
                && TDVariablesSpec.Equals(m_td, other.m_td)
                && Utilities.Utilities.LEquals(m_userVariables, other.m_userVariables)
                && Utilities.Utilities.LEquals(m_ramps, other.m_ramps)
                && Utilities.Utilities.LEquals(m_outliers, other.m_outliers)
                && Utilities.Utilities.LEquals(m_mh, other.m_mh)
                && Utilities.Utilities.LEquals(m_interventions, other.m_interventions);
        }

        /// <summary>
        /// Here == is reference equality, so two nulls or the same instance give true. Otherwise
        /// the non-null side's Equals is called, and comparing null with a default spec gives true.
        /// </summary>
        public static bool Equals(RegressionSpec l, RegressionSpec r) {
            if (l == r) return true;
            if (l != null)
                return l.Equals(r);
            return r.Equals(l);
        }

        private SinCosVariablesSpec m_sincos;
        private SeasonalVariablesSpec m_seasonal;
        private ConstVariableSpec m_const;
        private TDVariablesSpec m_td;
        private TDStockVariablesSpec m_tdstock;
        /// <summary>
        /// All lists are created here, so every list member can assume a non-null list after
        /// construction.
        /// </summary>
        private List<MovingHolidaySpec> m_mh = new List<MovingHolidaySpec>();
        private List<OutlierDefinition> m_outliers = new List<OutlierDefinition>();
        private List<TSVariableDescriptor> m_userVariables = new List<TSVariableDescriptor>();
        private List<InterventionVariable> m_interventions = new List<InterventionVariable>();
        private List<Ramp> m_ramps = new List<Ramp>();
        /// <summary>
        /// Starts at 0.0, the value DEF_AICCDIFF names and the only value IsDefault accepts.
        /// </summary>
        private double m_aicdiff;
    }
}
