/*
 * Wraps a TramoSeats RegressionSpec for a property grid as four editable arrays: pre-specified
 * outliers, ramps, intervention variables and user-defined variables. The outliers pass straight
 * through to Core. The other three arrays are rebuilt from Core's indexed items as new property
 * wrappers on every read. Each assignment clears the matching Core collection and re-adds the
 * entries from the given array, so assigning an array replaces the whole collection.
 * InitRegression orders the rows and applies the read-only flag, and Domain is stored for callers
 * to read or replace.
 */
using CylaTec.SeasonalAdjustment.TramoSeats;
using System.ComponentModel;
using CylaTec.TimeSeries.SimpleTS.Data;
using CylaTec.TimeSeries.SimpleTS.Regression;
using PrileRix.Regression;
using PelleZa.Regression;
using PrileRix.LORSAVAN;

namespace PrileRix.TramoSeats
{
    [DefaultProperty("PreSpecifiedOutliers")]
    public class RegressionSpecProperties : ProxyTypeDescriptor<RegressionSpec>
    {
        #region Members

        private bool m_readonly;
        private TSDomain m_domain;

        #endregion

        #region Ctor

        public RegressionSpecProperties(RegressionSpec spec, TSDomain domain, bool ro)
            : base(spec)
        {
            m_readonly = ro;
            m_domain = domain;
            InitRegression();
        }

        #endregion

        #region Methods

        /// <summary>
        /// Returns an empty string whatever the spec contains.
        /// </summary>
        public override string ToString()
        {
            return "";
        }

        #endregion

        #region Properties

        [Browsable(false)]
        public bool IsReadOnly
        {
            get { return m_readonly; }
        }

        [Browsable(false)]
        public TSDomain Domain
        {
            get { return m_domain; }
            set { m_domain = value; }
        }

        [DisplayName("Pre-specified outliers")]
        [Editor(typeof(CustomTramoSeatsOutliersEditor), typeof(System.Drawing.Design.UITypeEditor))]
        [TypeConverter(typeof(CustomTSSArrayObjectConverter))]
        [RefreshProperties(RefreshProperties.All)]
        public OutlierDefinition[] PreSpecifiedOutliers
        {
            get { return Core.PreSpecifiedOutliers; }
            set { Core.PreSpecifiedOutliers = value; }
        }

        [DisplayName("Intervention variables")]
        [Editor(typeof(CustomArrayEditor), typeof(System.Drawing.Design.UITypeEditor))]
        [TypeConverter(typeof(CustomTSSArrayObjectConverter))]
        [RefreshProperties(RefreshProperties.All)]
        public InterventionVariableProperties [] InterventionVariables
        {
            get 
            { 
                // The count is read once and fixes the array length; each slot wraps the Core item
                // at the same index.
                int cnt = Core.InterventionVariablesCount ;
                InterventionVariableProperties[] props = new InterventionVariableProperties[cnt];
                for  ( int i = 0 ; i < cnt ; ++i )
                {
                    props[i] = new InterventionVariableProperties(Core.InterventionVariable(i));
                }
                return props; 
            }
            set 
            { 
                // Core is cleared first, so assigning null leaves no intervention variables;
                // assigning two entries leaves exactly those two, in array order.
                Core.ClearInterventionVariables() ;
                if ( value != null )
                {
                    for ( int i = 0 ; i < value.Length ; ++i )
                    {
                        Core.Add(value[i].Instance) ;
                    }
                }
            }
        }


        [DisplayName("User-defined variables")]
        [Editor(typeof(CustomArrayEditor), typeof(System.Drawing.Design.UITypeEditor))]
        [TypeConverter(typeof(CustomTSSArrayObjectConverter))]
        [RefreshProperties(RefreshProperties.All)]
        public RegVarProperties[] UserVariables
        {
            get
            {
                int cnt = Core.UserDefinedVariablesCount;
                RegVarProperties[] props = new RegVarProperties[cnt];
                for  ( int i = 0 ; i < cnt ; ++i )
                {
                    props[i] = new RegVarProperties(Core.UserDefinedVariable(i));
                }
                return props; 
            }
            set
            {
                Core.ClearUserDefinedVariables();
                if (value != null)
                {
                    for (int i = 0; i < value.Length; ++i)
                    {
                        // Entries whose Name is null are dropped; assigning three entries with a
                        // nameless middle one leaves two user variables in Core.
                        if ( value[i].Instance.Name != null )
                        {
                            Core.Add(value[i].Instance);
                        }
                    }
                }
            }
        }

        [DisplayName("Ramps")]
        [Editor(typeof(CustomArrayEditor), typeof(System.Drawing.Design.UITypeEditor))]
        [TypeConverter(typeof(CustomTSSArrayObjectConverter))]
        [RefreshProperties(RefreshProperties.All)]
        public RampProperties[] Ramps
        {
            get
            {
                int cnt = Core.RampsCount ;
                RampProperties[] props = new RampProperties[cnt];
                for  ( int i = 0 ; i < cnt ; ++i )
                {
                    props[i] = new RampProperties(Core.Ramp(i));
                }
                return props; 
            }
            set
            {
                Core.ClearRamps() ;
                if ( value != null )
                {
                    for ( int i = 0 ; i < value.Length ; ++i )
                    {
                        // Ramps are converted with ToRamp, while the other collections add each
                        // wrapper's Instance.
                        Core.Add(value[i].ToRamp());
                    }
                }
            }
        }

        #endregion

        #region Implementation

        // PRIVATE

        private void InitRegression()
        {
            // Row order is outliers 1, ramps 2, intervention variables 3, user variables 4, which
            // differs from the order in which the properties are declared; all four rows share the
            // m_readonly flag.
            int pos = 1;

            CustomTSSPropertyInformation info = Information("PreSpecifiedOutliers");
            info.Position = pos++;
            info.IsReadOnly = m_readonly;

            info = Information("Ramps");
            info.Position = pos++;
            info.IsReadOnly = m_readonly;

            info = Information("InterventionVariables");
            info.Position = pos++;
            info.IsReadOnly = m_readonly;

            info = Information("UserVariables");
            info.Position = pos++;
            info.IsReadOnly = m_readonly;

        }

        #endregion
    }
}
