/*
 * Exposes a ForecastSpec as integer-valued properties, each tagged with a TramoSeats attribute
 * that names an IParam key and a 0 argument. Reads and writes pass straight through to the wrapped
 * Core spec.
 */
using CylaTec.SeasonalAdjustment.TramoSeats.C2Net;

namespace CylaTec.SeasonalAdjustment.TramoSeats
{
    internal class ForecastSpecConverter : SpecConverter<ForecastSpec>
    {
        internal ForecastSpecConverter(ForecastSpec spec)
            : base(spec)
        {
        }

        [TramoSeats(IParam.NPRED, 0)]
        public int NPRED
        {
            get
            {
                return Core.NPred;
            }
            set
            {
                Core.NPred = value;
            }
        }

        /// <summary>
        /// The bool becomes 1 or 0 when read, and any nonzero value sets it to true when written,
        /// so writing 2 reads back as 1.
        /// </summary>
        [TramoSeats(IParam.LOGN, 0)]
        public int LOGN
        {
            get
            {
                return (Core.LogN ? 1 : 0);
            }
            set
            {
                Core.LogN = (value != 0);
            }
        }
    }
}
