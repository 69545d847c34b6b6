/*
 * Exception for the data-processing code; every constructor but the serialization one passes
 * "Data" as its origin to the base exception.
 */
using System;
using System.Runtime.Serialization;

namespace CylaTec.Data
{
	/// <summary>
	/// Exception raised by the data processing (statistics, spectra...).
	/// </summary>
	[Serializable]
	public class DataException : BaseException
	{
		private const string g_origin = "Data";

		public DataException() : base(g_origin) { }
		public DataException(string msg) : base(g_origin, msg) { }
		public DataException(string message, Exception innerException) : base(message, innerException) { }
		protected DataException(SerializationInfo info, StreamingContext context) : base(info, context) { }
	}
}
