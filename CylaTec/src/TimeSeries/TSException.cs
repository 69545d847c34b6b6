/*
 * Exception type for the time series code; callers pass one of its message constants to the
 * one-argument constructor, as TSPeriod does, and that constructor hands the origin "Time Series"
 * to BaseException along with the message.
 */
using System;
using System.Runtime.Serialization;

namespace CylaTec.TimeSeries
{
	[Serializable]
	public class TSException : BaseException
	{
		#region Generic exceptions constants for TSPeriod and Day classes
		public const string InvalidYear = "Invalid year";
		public const string InvalidMonth = "Invalid month";
		public const string InvalidDay = "Invalid day";
		#endregion

		/// <summary>
		/// Thrown by TSPeriod.CheckFrequency when the frequency is zero, negative or does not
		/// divide 12, such as 5.
		/// </summary>
		public const string InvalidFreq = "Invalid frequnecy";
		public const string IncompatibleFreq = "Incompatible frequencies";
		public const string InvalidPeriod = "Invalid period";
		public const string InvalidAggregationMode = "Invalid aggregation mode";
		/// <summary>
		/// Origin package and subsystem.
		/// </summary>
		private const string g_origin = "Time Series";

		public TSException()
			: base(g_origin)
		{
		}

		public TSException(string msg)
			: base(g_origin, msg)
		{
		}

		/// <summary>
		/// Unlike the other constructors, this one passes no origin to BaseException.
		/// </summary>
		public TSException(string message, Exception innerException)
			: base(message, innerException)
		{
		}

		protected TSException(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		}

	}
}
