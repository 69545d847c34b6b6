namespace CylaTec.Maths.LinearFilters
{
	using System;
	using System.Runtime.Serialization;


	/// <summary>
	/// Exception raised by filters which fail to be constructed.
	/// </summary>
	[Serializable]
	public class LinearFilterException : BaseException
	{
		#region Constants
		// ----  lf_err_sfilter  ----
		/// <summary>
		/// Format String for the message displayed when an invalid
		/// S plane filter is being constructed.
		/// </summary>
		public const string InvalidSFilter = "lf_err_sfilter";
		#endregion
		#region Member Variables
		/// <summary>
		/// Origin label handed to BaseException by the parameterless and message-only constructors.
		/// The constructor taking an inner exception and the deserialization constructor do not
		/// pass it, so changing this value affects only exceptions built through the first two.
		/// </summary>
		private const string g_origin = "Linear Filters";
		#endregion
		#region Constructors
		/// <summary>
		/// Default constructor.
		/// </summary>
		public LinearFilterException() : base(g_origin) { }
		/// <summary>
		/// Constructor for an exception with a custom message.
		/// </summary>
		/// <param name="msg">Message content.</param>
		public LinearFilterException(string msg) : base(g_origin, msg) { }
		/// <summary>
		/// Constructor for an exception with a custom message.
		/// </summary>
		/// <param name="message">The message to format.</param>
		/// <param name="innerException">The inner exception.</param>
		public LinearFilterException(string message, Exception innerException) : base(message, innerException) { }
		/// <summary>
		/// Constructor used during deserialization.
		/// </summary>
		/// <param name="info">The serialization info.</param>
		/// <param name="context">The serialization context.</param>
		protected LinearFilterException(SerializationInfo info, StreamingContext context) : base (info, context) { }
		#endregion
	}
}
