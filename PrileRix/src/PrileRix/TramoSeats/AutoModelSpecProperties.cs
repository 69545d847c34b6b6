/*
 * Presents an AutoModelSpec's automatic-model settings for property-grid editing through a
 * descriptor proxy, with every property reading and writing the wrapped spec (Core). The
 * constructor stores the read-only flag, then InitAutoModel orders the six properties and locks
 * the five numeric limits when the object is read-only or automatic identification is off. Setting
 * IsEnabled calls UpdateAutoModel so those limits lock or unlock at once, and
 * RefreshProperties.All makes the grid re-query every property to show the change. ToString
 * supplies the one-word summary.
 */
using CylaTec.SeasonalAdjustment.TramoSeats;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;

namespace PrileRix.TramoSeats
{
    [DefaultProperty("IsEnabled")]
    public class AutoModelSpecProperties : ProxyTypeDescriptor<AutoModelSpec>
    {
        private bool m_readonly;

        public AutoModelSpecProperties(AutoModelSpec spec, bool ro) : base(spec) 
        {    
            m_readonly = ro;
            InitAutoModel();
        }

        public override string ToString()
        {
            // The summary follows only IsEnabled, so the numeric limits never show in it.
            if(!IsEnabled) return "Disabled";
            else return "Enabled";

        }

        [Browsable(false)]
        public bool IsReadOnly
        {
            get { return m_readonly; }
        }

        #region Public Properties

        [DefaultValue(false),
        RefreshProperties(RefreshProperties.All),
        DisplayName("Is enabled"),
        Description("[idif, inic] Enables/disables automatic identification of the arima model")]
        public bool IsEnabled
        {
            get { return Core.IsEnabled; }
            set
            {
                Core.IsEnabled = value;
                // This must come after the Core assignment, since UpdateAutoModel reads
                // Core.IsEnabled to decide each limit's editability.
                UpdateAutoModel();
            }
        }

        [DefaultValue(.97d),
        Description("[ub1] Initial unit root limit in the automatic differencing procedure"),
        DisplayName("Ub1")]
        public double Ub1
        {
            get { return Core.Ub1;}
            set { Core.Ub1 = value;}
        }

        [DefaultValue(.88d),
        DisplayName("Ub2"),
        Description("[ub2] Final unit root limit in the automatic differencing procedure")]
        public double Ub2
        {
            get { return Core.Ub2;}
            set { Core.Ub2 = value;}
        }

        [DisplayName("Cancel"),
        Description("[cancel] Cancelation limit for AR and MA roots"),
        DefaultValue(.1d)]
        public double Cancel
        {
            get { return Core.Cancel;}
            set { Core.Cancel = value;}
        }

        [DisplayName("Pcr"),
        Description("[pcr] Ljung-Box Q statistic limit for the acceptance of a model"),
        DefaultValue(.95d)]
        public double Pcr
        {
            get{ return Core.Pcr;}
            set{ Core.Pcr = value;}
        }

        [DefaultValue(1d),
        DisplayName("Tsig"),
        Description("[tsig] Minimum t for significant mean.")]
        public double Tsig
        {
            get{ return Core.Tsig;}
            set{ Core.Tsig = value;}
        }

        #endregion

        private void InitAutoModel()
        {
            // Positions run 1 to 6, giving the display order IsEnabled, Ub1, Ub2, Cancel, Pcr,
            // Tsig.
            int position = 1;
            CustomTSSPropertyInformation info = this.Information("IsEnabled");
            info.Position = position++;
            info.IsReadOnly = this.m_readonly;

            info = this.Information("Ub1");
            // Each limit is locked if either condition holds: with ro false and IsEnabled false
            // the limit is read-only, with ro false and IsEnabled true it is editable, and with ro
            // true it is read-only whatever IsEnabled is.
            info.IsReadOnly = this.m_readonly || !Core.IsEnabled;
            info.Position = position++;
            
            info = this.Information("Ub2");
            info.IsReadOnly = this.m_readonly || !Core.IsEnabled;
            info.Position = position++;
            
            info = this.Information("Cancel");
            info.IsReadOnly = this.m_readonly || !Core.IsEnabled;
            info.Position = position++;
            
            info = this.Information("Pcr");
            info.IsReadOnly = this.m_readonly || !Core.IsEnabled;
            info.Position = position++;
            
            info = this.Information("Tsig");
            info.IsReadOnly = this.m_readonly || !Core.IsEnabled;
            info.Position = position++;
        }

        private void UpdateAutoModel()
        {
            // A read-only object keeps every limit locked as set by InitAutoModel, even if
            // IsEnabled is changed in code.
            if (m_readonly) return;
            
            CustomTSSPropertyInformation info = this.Information("Ub1");
            // With the object editable, the limits simply mirror the switch: enabling sets
            // IsReadOnly false on all five, and disabling sets it true.
            info.IsReadOnly = !Core.IsEnabled;
            
            info = this.Information("Ub2");
            info.IsReadOnly = !Core.IsEnabled;
            
            info = this.Information("Cancel");
            info.IsReadOnly = !Core.IsEnabled;
            
            info = this.Information("Pcr");
            info.IsReadOnly = !Core.IsEnabled;
            
            info = this.Information("Tsig");
            info.IsReadOnly = !Core.IsEnabled;
        }
    }
}
