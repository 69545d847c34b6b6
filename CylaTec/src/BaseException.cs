using System;
using System.Runtime.Serialization;

namespace CylaTec
{
	/// <summary>
	/// Root of the exceptions raised by the library. Derived classes give their origin
	/// (package/subsystem) and, optionally, a message.
	/// </summary>
	[Serializable]
	public class BaseException : Exception
	{
		private string m_origin;

		/// <summary>
		/// Exception with a single text (the origin for derived classes, the message otherwise).
		/// </summary>
		public BaseException(string msg) : base(msg)
		{
			m_origin = msg;
		}

		/// <summary>
		/// Exception raised in the given origin with the given message.
		/// </summary>
		public BaseException(string origin, string msg) : base(msg)
		{
			m_origin = origin;
		}

		public BaseException(string message, Exception innerException) : base(message, innerException)
		{
		}

		protected BaseException(SerializationInfo info, StreamingContext context) : base(info, context)
		{
			m_origin = info.GetString("origin");
		}

		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			base.GetObjectData(info, context);
			info.AddValue("origin", m_origin);
		}

		/// <summary>
		/// Package/subsystem that raised the exception.
		/// </summary>
		public string Origin
		{
			get { return m_origin; }
		}
	}
}
