namespace CylaTec.SeasonalAdjustment.TramoSeats {
    using System;
    using System.Collections.Generic;
    using TSRegr = CylaTec.TimeSeries.SimpleTS.Regression;
    using Utils = CylaTec.Utilities.Utilities;

    /// <summary>
    /// A class for defining a regression model
    /// </summary>
    public class RegressionSpec : ICloneable, IEquatable<RegressionSpec> {
        private List<TSRegr.Ramp> m_ramps = new List<TSRegr.Ramp>();
        private CalendarSpec      m_calendarEffect = new CalendarSpec();

        private List<TSRegr.OutlierDefinition>    m_outliers     = new List<TSRegr.OutlierDefinition>();
        private List<TSRegr.InterventionVariable> m_interventions = new List<CylaTec.TimeSeries.SimpleTS.Regression.InterventionVariable>();
        private List<TSRegr.TSVariableDescriptor> m_userVariables = new List<CylaTec.TimeSeries.SimpleTS.Regression.TSVariableDescriptor>();

        public RegressionSpec() {
        }

        /// <summary>
        /// Control specification for calendar effects
        /// </summary>
        public CalendarSpec Calendar {
            get {
                return m_calendarEffect;
            }

            set {
                m_calendarEffect = value;
            }
        }

        /// <summary>
        /// Represents a list of pre-specified outliers offsetted internally to correspond
        ///             with the series data's position.  Maps to iopre (inlier/outlier prespecified).
        /// </summary>
        public TSRegr.OutlierDefinition[] PreSpecifiedOutliers {
            // An empty list reads back as null rather than an empty array, so callers must check
            // for null. Each read returns a new array, so editing it leaves this spec unchanged.
            get {
                if (m_outliers.Count != 0) {
                    return m_outliers.ToArray();
                }
                else {
                    return null;
                }
            }
            // Setting null or an empty array clears the outliers, and any other value replaces
            // them. A read after setting an empty array gives null, not that array.
            set {
                m_outliers.Clear();
                if (value != null) {
                    m_outliers.AddRange(value);
                }
            }
        }

        /// <summary>
        /// Represents a list of user-defined variables, offsetted internally to correspond with
        ///             the series data's position.  Maps to iuser (user-defined variables)
        /// </summary>
        public TSRegr.TSVariableDescriptor[] UserDefinedVariables {
            // Gives null when there are no user variables. Otherwise it gives a fresh array that
            // holds the same descriptor objects.
            get {
                if (m_userVariables.Count != 0) {
                    return m_userVariables.ToArray();
                }
                else {
                    return null;
                }
            }
            // Replaces all user variables, and null clears them. Null entries inside the array are
            // kept as they are.
            set {
                m_userVariables.Clear();
                if (value != null) {
                    foreach (var v in value) {
                        m_userVariables.Add(v);
                    }
                }
            }
        }

        /// <summary>
        /// Represents user intervention variables, corresponding with isii
        /// </summary>
        public TSRegr.InterventionVariable[] InterventionVariables {
            // Gives null when there are no intervention variables, never an empty array.
            get {
                if (m_interventions.Count != 0) {
                    return m_interventions.ToArray();
                }
                else {
                    return null;
                }
            }
            set {
                m_interventions.Clear();
                if (value != null) {
                    foreach (var v in value) {
                        m_interventions.Add(v);
                    }
                }
            }
        }

        /// <summary>
        /// Gets whether this object is the default setting
        /// </summary>
        public bool IsDefault {
            get {
                // IsDefault also depends on the calendar setting, and the calendar setting is read
                // with no null check. So once Calendar has been set to null, reading this property
                // throws.
                return m_calendarEffect.IsDefault &&
                       m_ramps.Count == 0 &&
                       m_userVariables.Count == 0 &&
                       m_outliers.Count == 0 &&
                       m_interventions.Count == 0;
            }
        }

        #region add outliers, user-defined, and intervention to the specification

        /// <summary>
        /// Adds an arbitrary variable
        /// </summary>
        /// <param name="svar">Some variable</param>
        public void Add(TSRegr.TSVariableDescriptor svar) {
            // No duplicate or null check is made here or in the other Add methods, so the same
            // entry can be added twice.
            m_userVariables.Add(svar);
        }

        /// <summary>
        /// Specifies a position and type for a pre-specified outlier
        /// </summary>
        /// <param name="outlier">outlier's position and type in this series</param>
        public void Add(TSRegr.OutlierDefinition outlier) {
            m_outliers.Add(outlier);
        }

        /// <summary>
        /// Returns whether or not an outlier type/position has been pre-specified
        /// </summary>
        /// <param name="outlier">whether or not the outlier has been specified</param>
        public bool Contains(TSRegr.OutlierDefinition outlier) {
            // Uses OutlierDefinition.Equals, so the result depends on how that type defines
            // equality. The overload below compares Position and Type instead.
            foreach (var o in m_outliers) {
                if (o.Equals(outlier)) {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Does a linear search for the outlier
        /// </summary>
        public bool Contains(TSRegr.IOutlierVariable outlier) {
            foreach (var o in m_outliers) {
                // The match compares Position and Type only, so a definition that differs in some
                // other way still counts as already present.
                if (o.Position == outlier.Position && o.Type == outlier.Type) {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Adds an outlier definition
        /// </summary>
        public void Add(TSRegr.IOutlierVariable outlier) {
            // Only Position and Type are copied into a new definition, and nothing else is kept
            // from the variable passed in.
            m_outliers.Add(new TSRegr.OutlierDefinition(outlier.Position, outlier.Type));
        }

        /// <summary>
        /// Adds an intervention variable
        /// </summary>
        /// <param name="ivar">The differenced empty series demarks the intervention</param>
        public void Add(TSRegr.InterventionVariable ivar) {
            m_interventions.Add(ivar);
        }
        #endregion

        #region additional user-defined variables
        /// <summary>
        /// Clears all additional (user-defined) variables
        /// </summary>
        public void ClearUserDefinedVariables() {
            m_userVariables.Clear();
        }

        /// <summary>
        /// Number of user-defined variables
        /// </summary>
        public int UserDefinedVariablesCount {
            get {
                return m_userVariables.Count;
            }
        }

        /// <summary>
        /// Gets a n'th additional variable
        /// </summary>
        /// <param name="idx">Nth position</param>
        public TSRegr.TSVariableDescriptor UserDefinedVariable(int idx) {
            // idx is zero-based and must be below UserDefinedVariablesCount, or the list throws
            // ArgumentOutOfRangeException.
            return m_userVariables[idx];
        }

        #endregion

        #region pre-specified outliers
        /// <summary>
        /// Clears all prespecified outliers
        /// </summary>
        public void ClearPreSpecifiedOutliers() {
            m_outliers.Clear();
        }

        /// <summary>
        /// The total number of pre specified outliers
        /// </summary>
        public int PreSpecifiedOutliersCount {
            get {
                return m_outliers.Count;
            }
        }

        /// <summary>
        /// Gets the nth pre-specified outlier
        /// </summary>
        /// <param name="idx">nth position of an outlier</param>
        public TSRegr.OutlierDefinition PreSpecifiedOutlier(int idx) {
            // idx is zero-based and must be below PreSpecifiedOutliersCount.
            return m_outliers[idx];
        }

        #endregion
        #region intervention variables

        /// <summary>
        /// Clears all intervention variable definitions
        /// </summary>
        public void ClearInterventionVariables() {
            m_interventions.Clear();
        }

        /// <summary>
        /// Counts the number of intervention variables
        /// </summary>
        public int InterventionVariablesCount {
            get {
                return m_interventions.Count;
            }
        }

        /// <summary>
        /// Gets the nth intervention variables.
        /// </summary>
        /// <param name="idx">nth position</param>
        public TSRegr.InterventionVariable InterventionVariable(int idx) {
            // idx is zero-based and must be below InterventionVariablesCount.
            return m_interventions[idx];
        }

        #endregion

        #region ramps

        public void ClearRamps() {
            m_ramps.Clear();
        }

        public int RampsCount {
            get {
                return m_ramps.Count;
            }
        }

        public TSRegr.Ramp Ramp(int idx) {
            // idx is zero-based and must be below RampsCount.
            return m_ramps[idx];
        }

        public void Add(TSRegr.Ramp rp) {
            m_ramps.Add(rp);
        }

        /// <summary>
        /// Gives null when there are no ramps. Setting null clears the list, and setting an array
        /// replaces the whole list.
        /// </summary>
        public TSRegr.Ramp[] Ramps {
            get {
                if (m_ramps.Count != 0) {
                    return m_ramps.ToArray();
                }
                else {
                    return null;
                }
            }
            set {
                m_ramps.Clear();
                if (value != null) {
                    foreach (var v in value) {
                        m_ramps.Add(v);
                    }
                }
            }
        }

        #endregion

        public object Clone() {
            var rval = new RegressionSpec();

            // When the calendar setting has been set to null, the copy keeps its own new
            // CalendarSpec instead, so a clone of such a spec is not member-for-member equal to
            // it.
            if (m_calendarEffect != null) {
                rval.m_calendarEffect = (CalendarSpec)m_calendarEffect.Clone();
            }

            foreach (var v in m_outliers)
                rval.m_outliers.Add(new TSRegr.OutlierDefinition(v));

            foreach (var v in m_userVariables)
                rval.m_userVariables.Add((TSRegr.TSVariableDescriptor)v.Clone());

            foreach (var v in m_interventions)
                rval.m_interventions.Add(new TSRegr.InterventionVariable(v));

            // Ramps are shared with the copy, not cloned, unlike the other entries, so a change
            // made through a ramp object shows in both specs.
            foreach (var v in m_ramps)
                rval.m_ramps.Add(v);

            return rval;
        }

        #region Equals

        public bool  Equals(RegressionSpec other) {
            // A null spec counts as equal to any spec that still has its default settings, so
            // Equals(null) is not always false.
            if (other == null)
                return IsDefault;

            // All four lists must match in the order of their entries, and the calendar settings
            // must be equal too.
            return Utils.LEquals<TSRegr.InterventionVariable>(m_interventions, other.m_interventions) &&
                   Utils.LEquals<TSRegr.TSVariableDescriptor>(m_userVariables, other.m_userVariables) &&
                   Utils.LEquals<TSRegr.Ramp>(m_ramps, other.m_ramps) &&
                   Utils.LEquals<TSRegr.OutlierDefinition>(m_outliers, other.m_outliers) &&
                   CalendarSpec.Equals(m_calendarEffect, other.m_calendarEffect);
         }

        public static bool Equals(RegressionSpec l, RegressionSpec r) {
            // This is a reference comparison that also covers the case where both are null, so the
            // null branch below never has two nulls to handle.
            if (l == r) {
                return true;
            }
            else if (l != null) {
                return l.Equals(r);
            }
            else {
                // Reached only when l is null and r is not, so r compares itself with null, which
                // is true only while r still has default settings.
                return r.Equals(l);
            }
        }

        #endregion
        
    }
}
