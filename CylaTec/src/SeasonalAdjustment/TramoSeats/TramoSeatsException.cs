/*
 * Exception raised in the TramoSeats namespace; the parameterless and message constructors tag it
 * with a fixed origin string, while the inner-exception constructor passes no origin.
 */
using System;
using System.Runtime.Serialization;

namespace CylaTec.SeasonalAdjustment.TramoSeats
{
	[Serializable()]
	public class TramoSeatsException : BaseException
	{
		private const string g_origin = "TSS.TramoSeats";

		public TramoSeatsException() : base(g_origin)
		{

		}

		public TramoSeatsException(string msg) : base(g_origin, msg)
		{

		}

		public TramoSeatsException(string message, Exception innerException) : base(message, innerException)
		{
		}

		/// <summary>
		/// Lets the serializer rebuild the exception.
		/// </summary>
		protected TramoSeatsException(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}
	}
}
