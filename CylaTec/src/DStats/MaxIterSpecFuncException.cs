using System;
using System.Runtime.Serialization;

namespace CylaTec.DStats
{
	/// <summary>
	/// Exception thrown from special functions when max iterations reached.
	/// </summary>
	[Serializable]
	public class MaxIterSpecFuncException: SpecFuncException
	{
		/// <summary>
		/// Stays 0 unless the (src, maxiter) ctor set it or it was restored by deserialization.
		/// </summary>
		private int m_maxiter;
		
		/// <summary>
		/// Default ctor.
		/// </summary>
		public MaxIterSpecFuncException(): base() { }
		/// <summary>
		/// String ctor.
		/// </summary>
		public MaxIterSpecFuncException(string src): base(src) { }
		/// <summary>
		/// Converging error ctor.
		/// </summary>
		public MaxIterSpecFuncException(string src, int maxiter)
				: base(src, "No convergence within current number of iterations")
		{
			m_maxiter=maxiter;
		}
		/// <summary>
		/// Message+inner exception ctor.
		/// </summary>
		public MaxIterSpecFuncException(string message, Exception innerException): base(message, innerException)	{ }
		/// <summary>
		/// Serialization ctor.
		/// </summary>
		protected MaxIterSpecFuncException(SerializationInfo info, StreamingContext context) : base(info, context)
		{
			// Reads the key written by GetObjectData. GetInt32 throws a SerializationException if
			// the key is absent.
			m_maxiter=info.GetInt32("maxiter");
		}

		/// <summary>
		/// No. iterations at failure.
		/// </summary>
		public int MaxIter { get { return m_maxiter; } }
		
		[System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.LinkDemand, Flags = System.Security.Permissions.SecurityPermissionFlag.SerializationFormatter)]
		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			// We must call base.GetObjectData, because it will save
			// the exception's state.
			base.GetObjectData(info, context);
			// This key must match the one read in the serialization ctor, or restoring the
			// exception fails.
			info.AddValue("maxiter", m_maxiter);
		}	
	}
}
