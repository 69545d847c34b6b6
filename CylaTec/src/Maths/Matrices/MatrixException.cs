using System;
using System.Runtime.Serialization;

namespace CylaTec.Maths.Matrices
{
	[Serializable]
	public class MatrixException : BaseException
	{
		/// <summary>
		/// Matrix is not the right size to perform this operation.
		/// </summary>
		public const string IncompatibleDimensions = "m_err_dim";
		/// <summary>
		/// Matrix is not a square matrix.
		/// </summary>
		public const string SquareOnly = "m_err_square";
		/// <summary>
		/// Cholesky Decomposition failed. Distribution is unknown.
		/// </summary>
		public const string CholeskyFailed = "m_err_chol";
		/// <summary>
		/// Matrix has incorrect rank.
		/// </summary>
		public const string RankError = "m_err_rank";
		/// <summary>
		/// Matrix is singular.
		/// </summary>
		public const string Singular = "m_err_sing";
		/// <summary>
		/// Matrix Eigenvector/Eigenvalues failed to initialize.
		/// </summary>
		public const string EigenInit = "eig_init";
		/// <summary>
		/// Matrix Eigenvector/Eigenvalues failed.
		/// </summary>
		public const string EigenFailed = "eig_failed";
		/// <summary>
		/// Indicates incomplete features.
		/// </summary>
		public const string NotImpl = "err_notimpl";

		/// <summary>
		/// Origin package and subsystem.
		/// </summary>
		private const string g_origin = "Matrix";


		/// <summary>
		/// The constants above are passed as msg, and this class adds the origin "Matrix".
		/// </summary>
		public MatrixException() : base(g_origin) { }
		public MatrixException(string msg) : base(g_origin, msg) { }
		/// <summary>
		/// This overload passes message straight to the base, without the origin.
		/// </summary>
		public MatrixException(string message, Exception innerException) : base(message, innerException) { }
		/// <summary>
		/// Rebuilds the exception when it is deserialized.
		/// </summary>
		protected MatrixException(System.Runtime.Serialization.SerializationInfo info, StreamingContext context) : base(info, context) { }
	}
}
