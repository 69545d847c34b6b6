namespace CylaTec.Maths.Matrices
{
    /// <summary>
    /// Specific methods for operations on upper triangular matrices. Only the leading block
    /// (of the size of the vector) of the matrix is used.
    /// </summary>
    public sealed class UpperTriangularMatrix
    {
        /// <summary>
        /// Don't allow an instance.
        /// </summary>
        private UpperTriangularMatrix()
        {
        }

        /// <summary>
        /// Perform in place solve of b = U \ b.
        /// </summary>
        /// <param name="upper">The upper triangular matrix.</param>
        /// <param name="b">The right hand side (result vector).</param>
        /// <exception cref="MatrixException">The matrix was singular.</exception>
        public static void RSolve(Matrix upper, double[] b)
        {
            RSolve(upper, new CylaTec.Data.RC(b));
        }

        /// <summary>
        /// Perform in place solve of b = U \ b.
        /// </summary>
        /// <param name="upper">The upper triangular matrix.</param>
        /// <param name="b">The right hand side (result vector).</param>
        /// <exception cref="MatrixException">The matrix was singular.</exception>
        public static void RSolve(Matrix upper, CylaTec.Data.RC b)
        {
            int len = b.Length;
            for (int i = len - 1; i >= 0; i--)
            {
                double sum = b[i];
                for (int k = i + 1; k < len; k++)
                    sum -= upper[i, k] * b[k];
                double d = upper[i, i];
                if (d == 0)
                    throw new MatrixException(MatrixException.Singular);
                b[i] = sum / d;
            }
        }

        /// <summary>
        /// Perform in place multiply by upper triangular matrix (does
        /// right v = M * v).
        /// </summary>
        /// <param name="upper">The upper triangular matrix.</param>
        /// <param name="r">The vector.</param>
        public static void RMul(Matrix upper, double[] r)
        {
            RMul(upper, new CylaTec.Data.RC(r));
        }

        /// <summary>
        /// Perform in place multiply by upper triangular matrix (does
        /// right v = M * v).
        /// </summary>
        /// <param name="upper">The upper triangular matrix.</param>
        /// <param name="r">The vector.</param>
        public static void RMul(Matrix upper, CylaTec.Data.RC r)
        {
            int len = r.Length;
            // r[i] only depends on r[j], j >= i, which are still unchanged.
            for (int i = 0; i < len; i++)
            {
                double d = 0;
                for (int j = i; j < len; j++)
                    d += upper[i, j] * r[j];
                r[i] = d;
            }
        }

        /// <summary>
        /// Inverse of the upper triangular matrix (which is also upper triangular).
        /// </summary>
        /// <param name="upper">The upper triangular matrix.</param>
        /// <returns>The inverse.</returns>
        public static Matrix Inverse(Matrix upper)
        {
            int n = upper.ColumnsCount;
            Matrix m = Matrix.Identity(n);
            for (int c = 0; c < n; ++c)
                RSolve(upper, m.Column(c));
            return m;
        }
    }
}
