/*
 * Extends the regression-based seasonal decomposition with a stored UCModel, and passes the
 * decomposition mode straight to the base constructor.
 */
using CylaTec.SeasonalAdjustment.LORSAVAN;
using CylaTec.TimeSeries.SimpleTS.Data;
using CylaTec.UCArima;

namespace CylaTec.SeasonalAdjustment.TramoSeats.Impl
{
    public class RegArimaSADecomposition : RegSADecomposition
    {
        private UCModel m_ucm;

        public
          RegArimaSADecomposition(DecompositionMode type)
            : base(type)
        {

        }

        /// <summary>
        /// The setter stores any value, null included, with no checks.
        /// </summary>
        public UCModel UCModel
        {
            get { return m_ucm; }
            set { m_ucm = value; }
        }
    }
}
