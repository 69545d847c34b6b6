using System;
using System.Runtime.Serialization;

namespace CylaTec.DStats
{
	/// <summary>
	/// Exception raised by the special functions.
	/// </summary>
	[Serializable]
	public class SpecFuncException : BaseException
	{
		private const string g_origin = "DStats";

		public SpecFuncException() : base(g_origin) { }
		/// <summary>
		/// Exception raised in the function src.
		/// </summary>
		public SpecFuncException(string src) : base(g_origin, src) { }
		/// <summary>
		/// Exception raised in the function src, with a message.
		/// </summary>
		public SpecFuncException(string src, string msg) : base(g_origin, src + ": " + msg) { }
		public SpecFuncException(string message, Exception innerException) : base(message, innerException) { }
		protected SpecFuncException(SerializationInfo info, StreamingContext context) : base(info, context) { }
	}
}
