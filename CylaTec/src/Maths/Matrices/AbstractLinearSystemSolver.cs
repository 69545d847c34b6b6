using CylaTec.Data ;

namespace CylaTec.Maths.Matrices
{
	/// <summary>
	/// defines the interface for linear square system solvers.
	/// </summary>
	public abstract class AbstractLinearSystemSolver : ILinearSystemSolver
	{
		#region decompositions
		/// <summary>
		/// decomposes the specified matrix into its elementary components.
		/// </summary>
		/// <param name="m">the matrix</param>
		public abstract void Decompose (Matrix m) ;
		/// <summary>
		/// decompose the given submatrix.
		/// </summary>
		/// <param name="m"></param>
		public abstract void Decompose (SubMatrix m) ;
		#endregion

		#region epsilon for rank searching
		/// <summary>
		/// Rank tolerance used by derived solvers; the default is 1e-15.
		/// </summary>
		private double m_eps = 1e-15 ;
		public double Epsilon
		{
			get { return m_eps ; }
			set { m_eps = value ; }
		}
		#endregion

		#region queries
		/// <summary>
		/// true if and only if the matrix has full rank and can be inverted.
		/// </summary>
		public abstract bool IsFullRank { get; }
		/// <summary>
		/// the number of equations of the linear square system.
		/// </summary>
		public abstract int EquationsCount { get; }
		/// <summary>
		/// the number of unknowns of the linear square system.
		/// </summary>
		public abstract int UnknownsCount { get; }
		#endregion

		#region inverse
		/// <summary>
		/// computes the inverse of the matrix.
		/// </summary>
		/// <returns>the inverse.</returns>
		public virtual Matrix Inverse ()
		{
			// Solving against the identity gives the inverse one column at a time.
			return Solve (Matrix.Identity (EquationsCount));
		}
		#endregion

		#region single column response solving
		/// <summary>
		/// solve the linear system MX = U for vector inputs.
		/// </summary>
		/// <param name="xin">U</param>
		/// <param name="xout">X</param>
		public abstract void Solve (RC xin, RC xout) ;
		#endregion

		#region matrix solving
		/// <summary>
		/// solve the linear system MX = U for matrix inputs.
		/// </summary>
		/// <param name="m">the matrix U</param>
		/// <returns>a matrix X</returns>
		public virtual Matrix Solve (Matrix m)
		{
			if (m == null)
				return null ;
			int neq = this.EquationsCount ;
			// Throws rather than returning a partial answer when the decomposed matrix is
			// singular.
			if (!this.IsFullRank)
				throw new MatrixException ("m_err_rank") ;
			int ncol = m.ColumnsCount ;
			// The result has EquationsCount rows and the same number of columns as m, and each
			// column of m is solved on its own.
			Matrix mRetur = new Matrix (neq, ncol) ;
			RCIterator iter1 = m.Columns () ;
			RCIterator iter2 = mRetur.Columns () ;
			do
			{
				// The do-while reads Current before the first Next, so m is assumed to have at
				// least one column.
				Solve (iter1.Current, iter2.Current) ;
			} while (iter1.Next () && iter2.Next ()) ;
			return mRetur ;
		}
		#endregion
	}
}
