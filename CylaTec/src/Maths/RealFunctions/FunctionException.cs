/*
 * Exception for real-function errors, labelled with a fixed origin and optionally carrying an
 * integer flag.
 */
using System;
using System.Runtime.Serialization;

namespace CylaTec.Maths.RealFunctions
{
	public class FunctionException : BaseException
	{
		public const String Derivative = "d_err";
		public const String Step = "step_err";
		public const String Boundaries = "bound_err";

		private const String g_origin = "Real Function";

		/// <summary>
		/// Only the (msg, flag) constructor sets this; otherwise Flag returns 0.
		/// </summary>
		private int m_flag;

		/// <summary>
		///	Constructs a new <see cref="FunctionException">FunctionException</see>.
		///</summary>
		public FunctionException()
			: base(g_origin)
		{ }

		public FunctionException(String msg)
			: base(g_origin, msg)
		{ }


		public FunctionException(String msg, int flag)
			: base(g_origin, msg)
		{
			m_flag = flag;
		}

		/// <summary>
		/// Unlike the other constructors, this one does not pass the origin label to the base.
		/// </summary>
		public FunctionException(String message, Exception innerException)
			: base(message, innerException)
		{ }

		protected FunctionException(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{}

		public int Flag
		{
			get
			{
				return m_flag;
			}
		}
	}
}
