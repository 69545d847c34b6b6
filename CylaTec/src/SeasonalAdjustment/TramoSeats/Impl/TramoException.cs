/*
 * Exception type for the TRAMO-SEATS code: it derives from BaseException, stamps a fixed origin
 * through its parameterless and message constructors, and holds message texts for failures raised
 * elsewhere in the assembly.
 */
using System;
using System.Runtime.Serialization;

namespace CylaTec.SeasonalAdjustment.TramoSeats.Impl
{
    [Serializable]
    public class TramoException : BaseException
    {
        // Origin is for error tracking, currently not used for any business logic

        private const string g_origin = "TRAMOSEATS";

        /// <summary>
        /// Message texts visible only inside this assembly, which can be passed as the msg argument
        /// of the message constructor below.
        /// </summary>
        internal const string ATIP_E =
            "Failure in the outliers identification procedure";

        internal const string ATIP_MANY =
            "Too many outliers";

        internal const string ATIP_ITER =
            "Too many iterations in the outliers identification procedure";

        internal const string ESPDIF_E =
            "Failure in the identification of the differencing oreders";

        /// <summary>
        /// Unlike the other constants, this message text is just the constant's own name.
        /// </summary>
        internal const string HP_E =
            "HP_E";

        #region Constructors

        public TramoException( )
            : base( g_origin )
        {
        }

        public TramoException( string msg )
            : base( g_origin, msg )
        {
        }

        /// <summary>
        /// As in LORSAVANException, this overload passes no origin to the base.
        /// </summary>
        public TramoException( string message, Exception innerException )
            : base( message, innerException )
        {
        }

        /// <summary>
        /// Deserialization constructor, which forwards the serialized state to BaseException.
        /// </summary>
        protected TramoException( SerializationInfo info, StreamingContext context )
            : base( info, context )
        {
        }

        #endregion //Constructors
    }
}
