/*
 * Exception for ARIMA modelling errors; the parameterless and message constructors tag it with the
 * fixed origin "ARIMA", and the public constants are short error codes that can serve as messages.
 */
using System;
using System.Runtime.Serialization;

namespace CylaTec.Arima
{
    [Serializable()]
    public class ArimaException : BaseException
    {
        public const string InvalidDecomposition = "dcmp_err_invalid";
        public const string InvalidAR = "ar_err_invalid";
        public const string NonStationary = "acgf_err_st";
        public const string SArimaOutofRange = "sarima_err_out";
        public const string InvalidModel = "arima_err_invalid";
        public const string UnitializedModel = "arima_err_init";
        private const string g_origin = "ARIMA";
        public ArimaException()
            : base(g_origin)
        {
        }

        public ArimaException(string msg)
            : base(g_origin, msg)
        {
        }

        /// <summary>
        /// Unlike the other two public constructors, this one passes no origin and forwards the
        /// message and inner exception directly to the base.
        /// </summary>
        public ArimaException(String message, Exception innerException) : base (message, innerException)
        {
        }

        /// <summary>
        /// Rebuilds the exception from serialized data.
        /// </summary>
        protected ArimaException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }

}
