/*
 * Exposes four SEATS decomposition settings of a SeatsSpec as property-grid properties. Each
 * property reads and writes straight through to the wrapped spec via Core. The constructor stores
 * the read-only flag before calling InitSeats, which then applies that flag and a display position
 * to each property through Information.
 */
namespace PrileRix.TramoSeats
{
    using System.ComponentModel;

    using CylaTec.SeasonalAdjustment.TramoSeats;

    [ DefaultProperty("NoAdmiss") ]
	public class SeatsSpecProperties : ProxyTypeDescriptor<SeatsSpec>
	{
		private bool m_readonly;

		public SeatsSpecProperties(SeatsSpec spec, bool ro) : base(spec)
		{
			m_readonly = ro;
			this.InitSeats();
		}

		public override string ToString()
		{
			return "";
		}

        /// <summary>
        /// Hidden from the grid; it reports the flag given to the constructor.
        /// </summary>
        [Browsable(false)]
        public bool IsReadOnly
        {
            get { return m_readonly; }
        }

        #region Seats Specifications
        [Browsable(true)]
        [CategoryAttribute("1. General")]
        [Description("[rmod] Boundary from which an AR root is integrated in the trend component")]
        [DisplayName("Trend boudary")]
        [DefaultValue(0.5d)]
        public double RMod
        {
            get
            {
                return this.Core.TrendBoundary;
            }
            set
            {
                this.Core.TrendBoundary = value;
            }
        }

        [Browsable(true)]
        [CategoryAttribute("1. General")]
        [Description("[epsphi] Tolerance(measured in degrees) to allocate ar roots into the seasonal component.")]
        [DisplayName("Seasonal tolerance")]
        [DefaultValue(2.0d)]
        public double EpsPhi
        {
            get
            {
                return this.Core.SeasTolerance;
            }
            set
            {
                this.Core.SeasTolerance = value;
            }
        }

        [Browsable(true)]
        [CategoryAttribute("1. General")]
        [Description("[noadmiss] When model does not accept an admissible decomposition, force to use an approximation")]        
        [DisplayName("Force model")]
        [DefaultValue(true)]
        public bool NoAdmiss
        {
            get
            {
                return this.Core.ForceModel;
            }
            set
            {
                this.Core.ForceModel = value;
            }
        }

        [Browsable(true)]
        [CategoryAttribute("2. Advanced")]
        [Description("[xl] When the modulus of an estimated root falls in the range(xl,1), it is set to 1 if it is in AR; if root is in MA, it is set equal to xl.")]
        [DisplayName("MA unit root boundary")]
        [DefaultValue(0.99d)]
        public double Xl
        {
            get
            {
                return this.Core.XLBoundary;
            }
            set
            {
                this.Core.XLBoundary = value;
            }
        }
        #endregion

        /// <summary>
        /// The strings must match the property names exactly. Positions run 1-4 in the order
        /// NoAdmiss, Xl, RMod, EpsPhi, and m_readonly must already be set, which the constructor
        /// ensures.
        /// </summary>
        private void InitSeats()
        {
            int order = 1;
            CustomTSSPropertyInformation info = this.Information("NoAdmiss");
            info.Position = order++;
            info.IsReadOnly = this.m_readonly;

            info = this.Information("Xl");
            info.Position = order++;
            info.IsReadOnly = this.m_readonly;

            info = this.Information("RMod");
            info.Position = order++;
            info.IsReadOnly = this.m_readonly;

            info = this.Information("EpsPhi");
            info.Position = order++;
            info.IsReadOnly = this.m_readonly;
        }
    }
}
