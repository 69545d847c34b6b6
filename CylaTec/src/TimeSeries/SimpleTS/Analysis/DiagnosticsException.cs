using System;
using System.Runtime.Serialization;

namespace CylaTec.TimeSeries.SimpleTS.Analysis
{
    /// <summary>
    /// Summary description for DiagnosticsException.
    /// </summary>
    public class DiagnosticsException : BaseException 
    {
        #region Static Strings
        /// <summary>
        /// Ends with a space, so text appended to it stays a separate word in the final message.
        /// </summary>
        public const string InvalidSlidingSpanArgument = "Invalid argument in sliding spans analysis ";
        /// <summary>
        /// The parameterless and message-only constructors pass this to the base as the origin of
        /// the error.
        /// </summary>
        const string g_origin = "Diagnostics"; 
        #endregion

        #region Constructors
        /// <summary>
        /// Constructor
        /// </summary>
		public DiagnosticsException() : base(g_origin ) {}
		
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="msg">Message</param>
		public DiagnosticsException(string msg) : base(g_origin, msg) {}

		///<summary>
		///This constructor sets the message and InnerException properties
		///</summary>
		public DiagnosticsException(string message, Exception innerException):base(message,innerException){}

        ///<summary>
        /// Deserialization Constructor
        ///</summary>
        ///<param name="info"></param>
        ///<param name="context"></param>
        protected DiagnosticsException(SerializationInfo info, StreamingContext context)
            : base(info, context) { }
        #endregion
	}
}
