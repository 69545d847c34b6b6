/*
 * Holds the unobserved-components model and the mean-correction flag alongside the stored
 * component series. Both constructors fix the mode as additive, and the parameterless one leaves
 * the model null until it is set.
 */
namespace CylaTec.SeasonalAdjustment.TramoSeats.Impl {
    public class UCArimaDecomposition : Decomposition {

      private CylaTec.UCArima.UCModel m_ucm ;

      private bool                      m_mean ;

      public UCArimaDecomposition () : base (DecompositionMode.Additive) {}

      public UCArimaDecomposition (CylaTec.UCArima.UCModel ucm, bool mean) : base (DecompositionMode.Additive) {
        m_ucm = ucm ;
        m_mean = mean ;
      }

      public bool MeanCorrection {
        get { return m_mean ; }
        set { m_mean = value ; }
      }
      public CylaTec.UCArima.UCModel UCModel {
        get { return m_ucm ; }
        set { m_ucm = value ; }
      }
    }
}
