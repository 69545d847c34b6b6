namespace CylaTec.Maths.Lapack
{
	/// <summary>
	/// Zero/one constants for Matrices.Lapack library.
	/// </summary>
	public class DLapack
	{
		/// <summary>
		/// Base class so that Lapack ports can use these constants without qualifying them.
		/// </summary>
		public const double ZERO = 0.0;
		public const double ONE = 1.0;
	}
}
