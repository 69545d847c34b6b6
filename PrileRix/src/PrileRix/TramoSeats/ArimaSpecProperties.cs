/*
 * Shows an ArimaSpec in a property grid as the orders of a seasonal ARIMA model, (p, d, q)(bp, bd,
 * bq), along with its four coefficient vectors and a mean-correction flag, all read from and
 * written to the wrapped spec (Core). The constructor sets the display order and read-only state
 * of every row once, then UpdateSpec hides each coefficient vector whose order is zero. The
 * setters of P, Q, BP and BQ repeat that step, so a vector appears or disappears as its order
 * changes. Several members reach the spec through casts to SArimaStochasticComponent or
 * AbstractStochasticComponent, so Core must be of those types at run time.
 */
using System.Text;
using System.ComponentModel;

using CylaTec.SeasonalAdjustment.TramoSeats;

using PelleZa.Regression;

namespace PrileRix.TramoSeats
{
    #region ArimaSpecProperties
    /// <summary>
    /// Properties of an ARIMA specification
    /// </summary>
    [DefaultProperty("Mean")]
    public class ArimaSpecProperties : ProxyTypeDescriptor<ArimaSpec>
    {
        /// <summary>
        /// Fixed at construction; it drives the initial locks and blanks ToString.
        /// </summary>
        private bool m_readonly;

        /// <summary>
        /// Contructor
        /// </summary>
        public ArimaSpecProperties(ArimaSpec sarima, bool ro)
            : base(sarima)
        {
            m_readonly = ro;
            // Positions and locks are set once here; visibility is recomputed by UpdateSpec now
            // and after each change to an AR or MA order.
            InitSpec(ro);
            UpdateSpec();
        }

        /// <summary>
        /// Display parameters settings
        /// </summary>
        public override string ToString()
        {
            // A missing spec or a read-only instance shows no summary text.
            if (Core == null || m_readonly)
                return "";
            System.Text.StringBuilder b = new System.Text.StringBuilder();
            // Writes the six orders as two triples; e.g. P=0, D=1, Q=1, BP=0, BD=1, BQ=1 gives
            // "(0, 1, 1)(0, 1, 1)".
            b.Append('(').Append(Core.P).Append(", ").Append(Core.D).Append(", ").Append(Core.Q).
                Append(")(").Append(Core.BP).Append(", ").Append(Core.BD).Append(", ").Append(Core.BQ).Append(')');
            return b.ToString();
        }

        /// <summary>
        /// Intializes
        /// </summary>
        private void InitSpec(bool ro)
        {
            // Positions run from 1 to 11 in this order, each coefficient vector placed right after
            // its order; the last step reads index without incrementing, so btheta gets 11 after
            // BQ took 10.
            int index = 1;

            CustomTSSPropertyInformation des = this.Information("Mean");
            des.IsReadOnly = ro;
            des.Position = index++;

            des = this.Information("P");
            des.IsReadOnly = ro;
            des.Position = index++;

            des = this.Information("phi");
            des.IsReadOnly = ro;
            des.Position = index++;

            des = this.Information("D");
            des.IsReadOnly = ro;
            des.Position = index++;

            des = this.Information("Q");
            des.IsReadOnly = ro;
            des.Position = index++;

            des = this.Information("theta");
            des.IsReadOnly = ro;
            des.Position = index++;

            des = this.Information("BP");
            des.IsReadOnly = ro;
            des.Position = index++;

            des = this.Information("bphi");
            des.IsReadOnly = ro;
            des.Position = index++;

            des = this.Information("BD");
            des.IsReadOnly = ro;
            des.Position = index++;

            des = this.Information("BQ");
            des.IsReadOnly = ro;
            des.Position = index++;

            des = this.Information("btheta");
            des.IsReadOnly = ro; 
            des.Position = index ;
        }

        private void UpdateSpec()
        {
            // A vector is browsable only when its order is positive; e.g. P=0 hides phi, and
            // setting P to 2 shows it. Differencing orders have no coefficients, so D and BD are
            // not checked.
            CustomTSSPropertyInformation des = this.Information("phi");
            des.IsBrowsable = P > 0;
            des = this.Information("theta");
            des.IsBrowsable = Q > 0;

            des = this.Information("bphi");
            des.IsBrowsable = BP > 0;
            des = this.Information("btheta");
            des.IsBrowsable = BQ > 0;
        }

        [DefaultValue(0)]
        [Description("[p] Regular auto-regresssive order")]
        [RefreshProperties(RefreshProperties.All)]
        public int P
        {
            // The cast requires Core to be an SArimaStochasticComponent at run time; otherwise it
            // throws InvalidCastException.
            get { return ((CylaTec.TimeSeries.SimpleTS.Regression.SArimaStochasticComponent)Core).P ; }
            set 
            { 
                ((CylaTec.TimeSeries.SimpleTS.Regression.SArimaStochasticComponent)Core).P  = value;
                // Re-evaluates the visibility of phi; RefreshProperties.All makes the grid read it
                // again.
                UpdateSpec();
            }
        }

        [DefaultValue(1)]
        [Description("[d] Regular differencing order")]
        public int D
        {
            get { return Core.D;  }
            // Differencing orders affect no row's visibility, so the D and BD setters skip
            // UpdateSpec.
            set { Core.D = value;  }
        }

        [DefaultValue(1)]
        [Description("[q] Regular moving average order")]
        [RefreshProperties(RefreshProperties.All)]
        public int Q
        {
            get { return ((CylaTec.TimeSeries.SimpleTS.Regression.SArimaStochasticComponent)Core).Q ; }
            set 
            {
                ((CylaTec.TimeSeries.SimpleTS.Regression.SArimaStochasticComponent)Core).Q  = value;
                // Same as P, but for the visibility of theta.
                UpdateSpec();
            }
        }


        [DefaultValue(0)]
        [Description("[bp] Seasonal auto-regressive order")]
        [RefreshProperties(RefreshProperties.All)]
        public int BP
        {
            get { return Core.BP;  }
            set 
            {
                Core.BP  = value;
                // Shows or hides bphi to match the new seasonal AR order.
                UpdateSpec();
            }
        }

        [DefaultValue(1)]
        [Description("[bd] Seasonal differencing order")]
        public int BD
        {
            get { return Core.BD;  }
            set { Core.BD = value;  }
        }


        [DefaultValue(1)]
        [Description("[bq] Seasonal moving average order")]
        [RefreshProperties(RefreshProperties.All)]
        public int BQ
        {
            get { return Core.BQ;  }
            set 
            { 
                Core.BQ  = value;
                // Shows or hides btheta to match the new seasonal MA order.
                UpdateSpec();
            }
        }

        [Description("[phi, jpr] Coefficients of the regular auto-regressive polynomial (true signs)")]
        [Editor(typeof(UIParametersEditor), typeof(System.Drawing.Design.UITypeEditor))]
        [DisplayName("phi")]
        [RefreshProperties(RefreshProperties.All)]
        public PelleZa.Regression.Parameters phi
        {
            get 
            {
                // Each read returns a new Parameters object named "phi" and built from the current
                // coefficients; the setter stores the P member of the value it receives.
                return new PelleZa.Regression.Parameters("phi", ((CylaTec.TimeSeries.SimpleTS.Regression.SArimaStochasticComponent)Core).Phi);
            }
            set { ((CylaTec.TimeSeries.SimpleTS.Regression.SArimaStochasticComponent)Core).Phi = value.P ; }
        }

        [Description("[th, jqr] Coefficients of the regular moving average polynomial (true signs)")]
        [Editor(typeof(UIParametersEditor), typeof(System.Drawing.Design.UITypeEditor))]
        [DisplayName("theta")]
        [RefreshProperties(RefreshProperties.All)]
        public PelleZa.Regression.Parameters theta
        {
            get 
            { 
                // Built fresh on each read, as for phi; the setter stores value.P into Theta.
                return new PelleZa.Regression.Parameters("theta", ((CylaTec.TimeSeries.SimpleTS.Regression.SArimaStochasticComponent)Core).Theta); 
            }
            set { ((CylaTec.TimeSeries.SimpleTS.Regression.SArimaStochasticComponent)Core).Theta = value.P ; }
        }

        [Description("[bphi, jqr] Coefficients of the seasonal auto-regressive polynomial (true signs)")]
        [Editor(typeof(UIParametersEditor), typeof(System.Drawing.Design.UITypeEditor))]
        [DisplayName("bphi")]
        [RefreshProperties(RefreshProperties.All)]
        public PelleZa.Regression.Parameters bphi
        {
            get 
            { 
                // Built fresh on each read, as for phi; the setter stores value.P into BPhi.
                return new PelleZa.Regression.Parameters("bphi", ((CylaTec.TimeSeries.SimpleTS.Regression.SArimaStochasticComponent)Core).BPhi);                
            }
            set { ((CylaTec.TimeSeries.SimpleTS.Regression.SArimaStochasticComponent)Core).BPhi = value.P ; }
        }

        [Description("[bth, jqs] Coefficients of the seasonal moving average polynomial (true signs)")]
        [Editor(typeof(UIParametersEditor), typeof(System.Drawing.Design.UITypeEditor))]
        [DisplayName("btheta")]
        [RefreshProperties(RefreshProperties.All)]
        public PelleZa.Regression.Parameters btheta
        {
            get 
            { 
                // Built fresh on each read, as for phi; the setter stores value.P into BTheta.
                return new PelleZa.Regression.Parameters("btheta", ((CylaTec.TimeSeries.SimpleTS.Regression.SArimaStochasticComponent)Core).BTheta);                
            }
            set { ((CylaTec.TimeSeries.SimpleTS.Regression.SArimaStochasticComponent)Core).BTheta = value.P ; }
        }


        [Description("[imean] Mean correction")]
        [DefaultValue(false)]
        [DisplayName("Mean")]
        public bool Mean
        {
            // Mean correction is read and written through the AbstractStochasticComponent cast,
            // not through ArimaSpec members.
            get { return ((CylaTec.TimeSeries.SimpleTS.Regression.AbstractStochasticComponent)Core).MeanCorrection;  }
            set { ((CylaTec.TimeSeries.SimpleTS.Regression.AbstractStochasticComponent)Core).MeanCorrection = value;  }
        }

    }
    #endregion
}
