/*
 * Exception type for the LORSAVAN seasonal adjustment code; it derives from BaseException, and its
 * parameterless and message constructors tag each instance with a fixed origin string.
 */
using System;
using System.Runtime.Serialization;

namespace CylaTec.SeasonalAdjustment.LORSAVAN
{
    [Serializable]
    public class LORSAVANException : BaseException
    {
        // Origin is for error tracking, currently not used for any business logic

        private const string g_origin = "TSS.LORSAVAN";

        #region Constructors

        public LORSAVANException( )
            : base( g_origin )
        {
        }

        public LORSAVANException( string msg )
            : base( g_origin , msg )
        {
        }

        /// <summary>
        /// Unlike the two overloads above, this one passes no origin, so the base receives only the
        /// message and the inner exception.
        /// </summary>
        public LORSAVANException( string message, Exception innerException )
            : base( message, innerException )
        {
        }

        protected LORSAVANException( SerializationInfo info, StreamingContext context )
            : base( info, context )
        {
        }

        #endregion //Constructors
    }
}
