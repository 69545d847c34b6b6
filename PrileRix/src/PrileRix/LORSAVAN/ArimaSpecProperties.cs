/*
 * Wraps an ArimaSpec for a property grid, with every property reading or writing the wrapped Core
 * spec directly. The constructor orders the eleven rows and marks them read-only or not, then
 * UpdateSpec hides each coefficient row whose order is zero. The setters of P, Q, BP and BQ rerun
 * UpdateSpec, and RefreshProperties.All makes the grid query the rows again, so a coefficient row
 * appears or disappears as its order changes. Each coefficient property builds a new Parameters
 * wrapper around a Core array on every read, and on assignment stores only the wrapper's P.
 */
using System.Text;
using CylaTec.SeasonalAdjustment.LORSAVAN;
using System.ComponentModel;
using PelleZa.Regression;

namespace PrileRix.LORSAVAN
{
	using ArimaSpec = CylaTec.SeasonalAdjustment.LORSAVAN.ArimaSpec ;
	using Regression = PelleZa.Regression.Parameters ;
	using RegressionUIEditor = PelleZa.Regression.UIParametersEditor ;
	using SArimaStochasticComponent = CylaTec.TimeSeries.SimpleTS.Regression.SArimaStochasticComponent ;
	using System.Drawing.Design ;
      
      [DefaultProperty("Mean")]
    public class ArimaSpecProperties : ProxyTypeDescriptor<ArimaSpec>
    {
        #region Members

        /// <summary>
        /// Besides making every row read-only, this flag also blanks the ToString summary.
        /// </summary>
        private bool m_readonly;

        #endregion

        #region Ctor
        
        /// <summary>
        /// InitSpec must run first so that UpdateSpec sets browsability on information objects that
        /// already carry their position and read-only flag.
        /// </summary>
        public ArimaSpecProperties(ArimaSpec sarima, bool ro)
            : base(sarima)
        {
            m_readonly = ro;
            InitSpec(ro);
            UpdateSpec();
        }

        #endregion

        #region Methods

        /// <summary>
        /// With P=0, D=1, Q=1, BP=0, BD=1, BQ=1 this gives "(0, 1, 1)(0, 1, 1)"; a read-only
        /// wrapper returns "" even when it holds a spec.
        /// </summary>
        public override string ToString()
        {
            if (Core == null || m_readonly )
                return "";

            StringBuilder builder = new StringBuilder();
            builder.Append('(').Append(this.Core.P).Append(", ").Append(this.Core.D).Append(", ").Append(this.Core.Q).Append(")(")
                .Append(this.Core.BP).Append(", ").Append(this.Core.BD).Append(", ").Append(this.Core.BQ).Append(')');
            return builder.ToString();
        }

        #endregion

        #region Implementation

        /// <summary>
        /// Rows get positions 1 to 11 in the order listed, and the final row uses pos without
        /// incrementing because nothing follows it.
        /// </summary>
        private void InitSpec(bool ro)
        {
            int pos = 1;

            CustomTSSPropertyInformation info = Information("Mean");
            info.IsReadOnly = ro;
            info.Position = pos++;
            info = this.Information("P");
            info.IsReadOnly = ro;
            info.Position = pos++;
            info = this.Information("phi");
            info.IsReadOnly = ro;
            info.Position = pos++;
            info = this.Information("D");
            info.IsReadOnly = ro;
            info.Position = pos++;
            info = this.Information("Q");
            info.IsReadOnly = ro;
            info.Position = pos++;
            info = this.Information("theta");
            info.IsReadOnly = ro;
            info.Position = pos++;
            info = this.Information("BP");
            info.IsReadOnly = ro;
            info.Position = pos++;
            info = this.Information("bphi");
            info.IsReadOnly = ro;
            info.Position = pos++;
            info = this.Information("BD");
            info.IsReadOnly = ro;
            info.Position = pos++;
            info = this.Information("BQ");
            info.IsReadOnly = ro;
            info.Position = pos++;
            info = this.Information("btheta");
            info.IsReadOnly = ro;
            info.Position = pos;
        }

        // we want these values to be non browsable when null.
        // (this depends on the arima specification)
        private void UpdateSpec()
        {
            CustomTSSPropertyInformation info;

            info = this.Information("phi");
            // For example, P=2 shows phi and P=0 hides it; the seasonal rows follow BP and BQ in
            // the same way.
            info.IsBrowsable = (this.P > 0);
            info = this.Information("theta");
            info.IsBrowsable = (this.Q > 0);

            info = this.Information("bphi");
            info.IsBrowsable = (this.BP > 0);
            info = this.Information("btheta");
            info.IsBrowsable = (this.BQ > 0);
        }

        #endregion

        #region Properties

        [DefaultValue(0)]
        [Description("Regular auto-regresssive order")]
        [RefreshProperties(RefreshProperties.All)]
        public int P
        {
            get { return this.Core.P; }
            set
            {
                this.Core.P = value;
                UpdateSpec();
            }
        }

        /// <summary>
        /// The D and BD setters skip UpdateSpec because no row's visibility depends on a
        /// differencing order.
        /// </summary>
        [DefaultValue(1)]
        [Description("Regular differencing order")]
        public int D
        {
            get { return this.Core.D; }
            set { this.Core.D = value; }
        }

        [DefaultValue(1)]
        [Description("Regular moving average order")]
        [RefreshProperties(RefreshProperties.All)]
        public int Q
        {
            get { return this.Core.Q; }
            set
            {
                this.Core.Q = value;
                UpdateSpec();
            }
        }

        [DefaultValue(0)]
        [Description("Seasonal auto-regressive order")]
        [RefreshProperties(RefreshProperties.All)]
        public int BP
        {
            get { return this.Core.BP; }
            set
            {
                this.Core.BP = value;
                this.UpdateSpec();
            }
        }

        [DefaultValue(1)]
        [Description("Seasonal differencing order")]
        public int BD
        {
            get { return this.Core.BD; }
            set { this.Core.BD = value; }
        }

        [DefaultValue(1)]
        [Description("Seasonal moving average order")]
        [RefreshProperties(RefreshProperties.All)]
        public int BQ
        {
            get { return this.Core.BQ; }
            set
            {
                this.Core.BQ = value;
                UpdateSpec();
            }
        }

        [DisplayName("phi")]
        [Editor(typeof(RegressionUIEditor), typeof(UITypeEditor))]
        [RefreshProperties(RefreshProperties.All)]
        public Regression phi
        {
            get
            {
                // Each read builds a new wrapper named "phi"; the setter keeps only the assigned
                // wrapper's P, not its name.
                return new Regression("phi", this.Core.Phi);
            }
            set { this.Core.Phi = value.P; }
        }

        [DisplayName("theta")]
        [Editor(typeof(RegressionUIEditor), typeof(UITypeEditor))]
        [RefreshProperties(RefreshProperties.All)]
        public Regression theta
        {
            get
            {
                return new Regression("theta", this.Core.Theta);
            }
            set { this.Core.Theta = value.P; }
        }

        [DisplayName("bphi")]
        [Editor(typeof(RegressionUIEditor), typeof(UITypeEditor))]
        [RefreshProperties(RefreshProperties.All)]
        public Regression bphi
        {
            get
            {
                return new Regression("bphi", this.Core.BPhi);
            }
            set { this.Core.BPhi = value.P; }
        }

        [DisplayName("btheta")]
        [Editor(typeof(RegressionUIEditor), typeof(UITypeEditor))]
        [RefreshProperties(RefreshProperties.All)]
        public Regression btheta
        {
            get
            {
                return new Regression("btheta", this.Core.BTheta);
            }
            set { this.Core.BTheta = value.P; }
        }

        [DisplayName("Mean")]
        [Description("Mean correction")]
        [DefaultValue(false)]
        public bool Mean
        {
            // Maps the row onto Core.MeanCorrection.
            get { return Core.MeanCorrection; }
            set { Core.MeanCorrection = value; }
        }

        #endregion
    }
}
