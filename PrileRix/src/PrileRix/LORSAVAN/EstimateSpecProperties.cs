/*
 * Exposes the Tol setting of an EstimateSpec for property-grid editing through a descriptor proxy
 * whose getter and setter pass straight through to the wrapped spec (Core). The constructor stores
 * the read-only flag before InitProperties copies it, with a display position, into Tol's
 * metadata.
 */
using CylaTec.SeasonalAdjustment.LORSAVAN;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;

namespace PrileRix.LORSAVAN
{
    [DefaultProperty("Tol")]
    public class EstimateSpecProperties : ProxyTypeDescriptor<EstimateSpec>
    {
        private bool m_readonly;

        public EstimateSpecProperties(EstimateSpec spec, bool ro) : base(spec) 
        {    
            m_readonly = ro;
            // The flag must already be set here, because InitProperties reads it; m_readonly is
            // only assigned in the constructor, so Tol's editability is fixed from this point on.
            InitProperties();
        }

        public override string ToString()
        {
            // An empty string gives the object no summary text wherever it is displayed as a
            // single value.
            return "";
        }

        private void InitProperties()
        {
            int position = 1;
            CustomTSSPropertyInformation info = this.Information("Tol");
            info.Position = position++;
            info.IsReadOnly = this.m_readonly;
        }

        [Browsable(false)]
        public bool IsReadOnly
        {
            get { return m_readonly; }
        }

        #region Public Properties

        [DisplayName("Precision"),
        DefaultValue((double)1E-5),
        Category("1. General"),
        Description("[tol] Precision used in the optimization procedure")
        ]
        public double Tol
        {
            get { return Core.Tol; }
            set { Core.Tol = value; }
        }

        #endregion

    }
}
