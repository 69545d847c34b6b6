/*
 * Exposes an OutlierSpec, reached as Core, as a set of editable properties for a property grid.
 * The constructor first fixes each property's order and read-only flag through InitOutlier, then
 * UpdateOutlier locks the fields that depend on detection being on or on a manual critical value.
 * The setters that change those conditions call UpdateOutlier again, so the locks follow the spec.
 * When the object is built read-only, every listed property stays locked.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;

using CylaTec.SeasonalAdjustment.TramoSeats;
using CylaTec.TimeSeries.SimpleTS.Regression;


namespace PrileRix.TramoSeats
{
    /// <summary>
    /// Represents the TramoSeats outlier spec as a property browser model.
    /// </summary>
    [DefaultProperty("IsOutliersDetectionEnabled")]
    public class OutlierSpecProperties : ProxyTypeDescriptor<OutlierSpec>
    {
       
        #region EXCLUDED-OutlierSpecProperties-field ======================================================================

        /// <summary>
        /// Read-only flag from the constructor; when it is set, UpdateOutlier never unlocks
        /// anything.
        /// </summary>
        private readonly bool m_readonly;

        #endregion EXCLUDED

        /// <summary>
        /// Initializes a new instance of the <see cref="OutlierSpecProperties"/> class.
        /// </summary>
        public OutlierSpecProperties(OutlierSpec spec, bool ro) : base(spec)
        {
            m_readonly = ro;
            // InitOutlier must run first, because UpdateOutlier overwrites the read-only flags it
            // sets for a writable object; without UpdateOutlier, the enable-dependent locks would
            // not be applied at the start.
            InitOutlier();
            UpdateOutlier();
        }

        public override string ToString()
        {
            // Summarises the spec in one word, based on whether Core.Types is set.
            return IsOutliersDetectionEnabled ? "Enabled" : "Disabled";
        }


       

        /// <summary>
        /// Gets a value indicating whether the control is read-only.
        /// </summary>
        [Browsable(false)]
        public bool IsReadOnly
        {
            get { return m_readonly; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether automatic outliers detection is enabled.
        /// </summary>
        [RefreshProperties(RefreshProperties.All)]        
        [DisplayName("Is enabled")]        
        [Category("0. Basic")]
        [DefaultValue(false)]
        [Description("[iatip] Is automatic outliers detection enabled")]        
        public bool IsOutliersDetectionEnabled
        {
            get
            {
                // Detection counts as on whenever the spec holds a types array, whatever that
                // array contains.
                return Core.Types != null;
            }
            set
            {
                if (!value)
                {
                    Core.ClearTypes();
                }
                else if (Core.Types == null)
                {
                    // Turning detection on with no types set adds AO, LS and TC, which Option then
                    // reads as AO_TC_LS; turning it on when types already exist keeps them.
                    Core.Add(OutlierType.AO);
                    Core.Add(OutlierType.LS);
                    Core.Add(OutlierType.TC);
                }
                // Refreshes the locks, since the other fields are editable only while detection is
                // on.
                UpdateOutlier();
            }
        }



       
        [TypeConverter(typeof(CustomTSSExpandableObjectConverter))]
        [DisplayName("Outliers detection span")]
        [Description("[int1, int2] Time span used for the automatic outliers detection. Encompasses the int1 and int2 parameters.")]
        [RefreshProperties(RefreshProperties.All)]
        public TSPeriodSelectorProperties Span
        {
            get
            {
                // Each read builds a new wrapper over the spec's span, carrying the same read-only
                // flag.
                return new TSPeriodSelectorProperties(Core.Span, m_readonly);
            }
            set
            {

            }
               
        }


        /// <summary>
        /// OutlierSpec option as enumeration value.
        /// </summary>
        public enum AIO
        {
            None,
            AO_TC,
            AO_TC_LS,
            AO_LS            
        }
        

        /// <summary>
        /// Gets or sets an <see cref="AIO"/> value defining the content of the outlier spec.
        /// </summary>
        [Description("[aio] Describes the outliers considered in the automatic outliers detection: AO = additive outlier, LS = level shift, TC=transitory change.")]
        [DisplayName("Option")]
        [DefaultValue(AIO.AO_TC_LS)]
        [RefreshProperties(RefreshProperties.All)]
        public AIO Option
        {
            get
            {
                OutlierType[] t = Core.Types;
                // A missing types array reads as None, the same as detection being off.
                if (t == null) return AIO.None;

                bool hasAo = false;
                bool hasTc = false;
                bool hasLs = false;

                for (int i = 0; i < t.Length; i++)
                {
                    if (t[i] == OutlierType.AO) hasAo = true;
                    else if (t[i] == OutlierType.TC) hasTc = true;
                    else if (t[i] == OutlierType.LS) hasLs = true;
                }
                
                // The checks run from the largest set down, so the three types together give
                // AO_TC_LS before the two-type cases are tried. Any set without AO, or AO alone,
                // falls through to None; for example, {TC, LS} reads as None.
                if (hasAo)
                {
                    if (hasLs)
                    {
                        if (hasTc) return AIO.AO_TC_LS;
                    }
                }
                if (hasAo)
                {
                    if (hasTc) return AIO.AO_TC;
                }
                if (hasAo)
                {
                    if (hasLs) return AIO.AO_LS;
                }
                return AIO.None;
            }
            set
            {                
                // Types are cleared first, so the chosen option replaces the previous set instead
                // of adding to it.
                Core.ClearTypes();
                switch (value)
                {
                    case AIO.None:
                        return;
                    case AIO.AO_LS:
                        Core.Add(OutlierType.AO);
                        Core.Add(OutlierType.LS);
                        return;
                    case AIO.AO_TC:
                        Core.Add(OutlierType.AO);
                        Core.Add(OutlierType.TC);
                        return;
                    case AIO.AO_TC_LS:
                        Core.Add(OutlierType.AO);
                        Core.Add(OutlierType.TC);
                        Core.Add(OutlierType.LS);
                        return;
                    
                }
            }
        }

        #region Critical value

        /// <summary>
        /// Gets or sets a value indicating whether use default value for VA.
        /// </summary>
        [RefreshProperties(RefreshProperties.All)]
        [Description("[va] The critical value is automatically determined. It depends on the number of observations considered in the outliers detection procedure")]
        [DisplayName("Default critical value")]
        [DefaultValue(true)]
        public bool UseDefaultVA
        {
            // A critical value of 0 marks the automatic choice, so this is true exactly when the
            // stored value is 0.
            get { return Core.CriticalValue == 0; }
            set
            {
                if (value)
                {
                    Core.CriticalValue = 0;
                }
                else
                {
                    // Switching to a manual value starts from 3.5, the same figure VA shows while
                    // the automatic choice is on.
                    Core.CriticalValue = 3.5;
                }
                UpdateOutlier();
            }
        }

        /// <summary>
        /// Gets or sets critical value.
        /// </summary>
        [RefreshProperties(RefreshProperties.All)]
        [DisplayName("Critical value")]
        [Description("[va] The critical value used in the outliers detection procedure")]        
        [DefaultValue(3.5)]
        public double VA
        {
            // While the stored value is 0 the grid shows 3.5 rather than 0, and setting VA to 0
            // switches back to the automatic value.
            get { return Core.CriticalValue == 0 ? 3.5d : Core.CriticalValue; }
            set
            {
                Core.CriticalValue = value;
                // Refreshes the lock on VA, which depends on the stored value being non-zero.
                UpdateOutlier();
            }
        }


        #endregion Critical value
        
        /// <summary>
        /// Gets or sets a temporary change rate.
        /// </summary>
        [Description("[deltatc] Rate of decay for the temporary change outlier regressor")]
        [DefaultValue(0.7)]        
        [RefreshProperties(RefreshProperties.All)]
        [DisplayName("TC rate")]
        public double TCRate
        {
            get { return Core.DeltaTC; }
            set { Core.DeltaTC = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the use accurate Maximum Likelihood estimation method for ARIMA models.
        /// </summary>
        [DefaultValue(false)]
        [RefreshProperties(RefreshProperties.All)]
        [Description("[imvx] True if exact likelihood estimation method is used, false if the fast Hannan-Rissanen method is used")]
        [DisplayName("EML estimation")]
        public bool UseEML
        {
            get { return Core.UseEML; }
            set { Core.UseEML = value; }
        }

        private void InitOutlier()
        {
            // Positions start at 1 and follow the order of the calls below, which sets the grid
            // order: enable flag, span, option, default critical value, critical value, EML and TC
            // rate.
            int pos = 1;            
            
            // Information returns the display settings the base class keeps for the named
            // property; the names are the property names written as strings, so renaming a
            // property means updating them here.
            var c = Information("IsOutliersDetectionEnabled");            
            c.Position = pos++;
            c.IsReadOnly = m_readonly;
           
            c = Information("Span");
            c.Position = pos++;
            c.IsReadOnly = m_readonly;

            c = Information("Option");
            c.Position = pos++;
            c.IsReadOnly = m_readonly;

            c = Information("UseDefaultVA");
            c.Position = pos++;
            c.IsReadOnly = m_readonly;

            c = Information("VA");
            c.Position = pos++;
            c.IsReadOnly = m_readonly;

            c = Information("UseEML");
            c.Position = pos++;
            c.IsReadOnly = m_readonly;

            c = Information("TCRate");
            c.Position = pos++;
            c.IsReadOnly = m_readonly;
        }
        
        private void UpdateOutlier()
        {
            // A read-only object keeps the all-locked state set by InitOutlier.
            if (m_readonly) return;

            bool enabled = IsOutliersDetectionEnabled;
            var c = Information("Span");
            c.IsReadOnly = !enabled;

            c = Information("Option");
            c.IsReadOnly = !enabled;
            
            c = Information("UseDefaultVA");
            c.IsReadOnly = !enabled;
            
            c = Information("VA");
            // VA stays locked while the automatic critical value is in use, even with detection
            // on; for example, a CriticalValue of 0 locks it and 3.5 unlocks it.
            c.IsReadOnly = !enabled || Core.CriticalValue == 0;

            c = Information("UseEML");
            c.IsReadOnly = !enabled;

            c = Information("TCRate");
            c.IsReadOnly = !enabled;
        }
    }
}
