using System;
using System.Runtime.Serialization;

namespace CylaTec.Eco
{
	/// <summary>
	/// Exception class thrown by General Econometrics.
	/// </summary>
	public class EcoException : BaseException
	{
		/// <summary>Constructor.</summary>
		public EcoException() : base(g_origin) { }

		/// <summary>Constructor. Takes reason text.</summary>
		public EcoException(string msg) : base(g_origin, msg) { }

		/// <summary>Constructor.</summary>
		public EcoException(string message, Exception innerException)
			: base(message, innerException)
		{
		}

		/// <summary>Serialization constructor.</summary>
		protected EcoException(SerializationInfo info, StreamingContext context)
			: base(info, context)
        {
        }


		#region static

		/// <summary>
		/// Must stay const or static, because the constructor initializers that pass it as the
		/// origin cannot reference instance members. The constructor taking an inner exception does
		/// not pass it.
		/// </summary>
		private const string g_origin = "Econometrics";		// origin.  Do not localize.
		
		/// <summary>Empty name. Do not localize.</summary>
		public const string EmptyVar = "err_vempty";

		/// <summary>LDeterminant. Do not localize.</summary>
		public const string LDet = "det_err";


		#endregion

	}
}
