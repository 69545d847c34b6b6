using System;
using System.Runtime.Serialization;

namespace CylaTec.Stats
{
	/// <summary>
	/// Base class for exceptions thrown from stats members.
	/// </summary>
	[Serializable]
	public class StatException : BaseException
	{
		/// <summary>
		/// Default constructor.
		/// </summary>
		public StatException () : base(g_origin)
		{
		}


		/// <summary>
		/// Constructor with a message.
		/// </summary>
		/// 
		/// <param name="msg">
		/// A message describing the problem.
		/// </param>
		public StatException (string msg) : base (g_origin, msg)
		{
		}


		/// <summary>
		/// Constructor with a message and an inner exception.
		/// </summary>
		/// 
		/// <param name="message">
		/// A message describing the problem.
		/// </param>
		/// 
		/// <param name="innerException">
		/// An exception which was the reason for this one.
		/// </param>
		public StatException (string message, Exception innerException) : base (message, innerException)
		{
		}


		/// <summary>
		/// Deserialization constructor.
		/// </summary>
		/// 
		/// <param name="info">
		/// A serialization info object.
		/// </param>
		/// 
		/// <param name="context">
		/// The context of the serialization.
		/// </param>
		protected StatException(SerializationInfo info, StreamingContext context) : base (info, context)
		{
		}


		/// <summary>
		/// Origin label handed to the base class by the parameterless and message-only
		/// constructors, so every error built through them carries the same fixed tag. Changing
		/// this text changes the origin reported for all such stats errors.
		/// </summary>
		private const string g_origin = "Stats";
	}
}
