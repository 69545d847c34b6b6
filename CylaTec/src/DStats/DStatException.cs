using System;
using System.Runtime.Serialization;

namespace CylaTec.DStats
{
	/// <summary>
	/// Exception raised by the distributions (invalid parameters, undefined moments...).
	/// </summary>
	[Serializable]
	public class DStatException : BaseException
	{
		private const string g_origin = "DStats";

		public DStatException() : base(g_origin) { }
		/// <summary>
		/// Exception with a message and the name of the distribution that raised it.
		/// </summary>
		public DStatException(string msg, string src) : base(g_origin, src + ": " + msg) { }
		public DStatException(string message, Exception innerException) : base(message, innerException) { }
		protected DStatException(SerializationInfo info, StreamingContext context) : base(info, context) { }
	}
}
