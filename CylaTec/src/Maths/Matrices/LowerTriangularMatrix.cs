namespace CylaTec.Maths.Matrices
{
    /// <summary>
    /// Specific methods for operations on lower triangular matrices.
    /// </summary>
    public sealed class LowerTriangularMatrix
    {
        /// <summary>
        /// Don't allow an instance.
        /// </summary>
        private LowerTriangularMatrix()
        {
        }

        /// <summary>
        /// Perform in place solve of b = M \ b on an lower in-place.
        /// </summary>
        /// <param name="lower">The lower triangular matrix.</param>
        /// <param name="b">The right hand side (result vector).</param>
        /// <exception cref="MatrixException">The matrix was singular.</exception>
        public static void RSolve(Matrix lower, double[] b)
        {
            // Element (row r, col c) sits at data[c + r*ncols], so the matrix storage is row-major
            // with stride ncols; only the first len rows and columns are read.
            int ncols = lower.m_ncols;
            double[] data = lower.m_data;
            int len = b.Length;
            int i;

            /* solve the system */
            for (i = 0; i < len; i++)
            {
                if (b[i] != 0)
                    break;
            }

            for (; i < len; i++)
            {
                // j starts at column i of row 0 and steps by ncols, so it walks down column i,
                // which is L[i,k] read by transposed indexing.
                int j = i, k;
                double sum = b[i];

                for (k = 0; k < i; k++)
                {
                    sum = sum - b[k] * data[j];

                    j += ncols;
                }

                // After the inner loop j points at the diagonal (i, i); a zero diagonal raises
                // MatrixException and leaves b partly overwritten.
                if (data[j] == 0)
                    throw new MatrixException("m_err_sing");
                else
                    b[i] = sum / data[j];
            }

        }

        /// <summary>
        /// Perform in place solve of b = M \ b on an lower in-place.
        /// </summary>
        /// <param name="lower">The lower triangular matrix.</param>
        /// <param name="b">The right hand side (result vector).</param>
        /// <exception cref="MatrixException">The matrix was singular.</exception>
        public static void RSolve(Matrix lower, CylaTec.Data.RC b)
        {
            // Same algorithm as the array overload, applied to an RC view so that columns of a
            // matrix can be solved in place.
            int ncols = lower.m_ncols;
            double[] data = lower.m_data;
            int len = b.Length;
            int i;

            /* solve the system */
            for (i = 0; i < len; i++)
            {
                if (b[i] != 0)
                    break;
            }

            for (; i < len; i++)
            {
                int j = i, k;
                double sum = b[i];

                for (k = 0; k < i; k++)
                {
                    sum = sum - b[k] * data[j];

                    j += ncols;
                }

                if (data[j] == 0)
                    throw new MatrixException("m_err_sing");
                else
                    b[i] = sum / data[j];
            }

        }

        /// <summary>
        /// Solve b = L \ b
        /// </summary>
        /// <param name="lower">The lower COLUMN oriented triangular matrix.</param>
        /// <param name="b">The right hand side (result vector).</param>
        /// <exception cref="MatrixException">The matrix was singular.</exception>
        public static void LSolve(Matrix lower, double[] b)
        {
            LSolve(lower, new CylaTec.Data.RC(b));
        }

        /// <summary>
        /// Solve b = L \ b
        /// </summary>
        /// <param name="lower">The lower COLUMN oriented triangular matrix.</param>
        /// <param name="b">The right hand side (result vector).</param>
        /// <exception cref="MatrixException">The matrix was singular.</exception>
        public static void LSolve(Matrix lower, CylaTec.Data.RC b)
        {
            // The diagonal of element i is at (ncols+1)*i; for ncols = 3 and i = 2 that is index
            // 8.
            int nrows = lower.m_ncols;
            double[] data = lower.m_data;
            int len = b.Length;
            int i = len - 1;
            int index = (nrows + 1) * i;

            /* solve the system */
            for (; i >= 0; i--)
            {
                // Reads the entries that follow the diagonal in storage, data[index+1..], which
                // are row i to its right, so this is a back substitution on the transpose.
                int j = index + 1,
                    k;

                double sum = b[i];

                for (k = i + 1; k < len; k++)
                {
                    sum = sum - b[k] * data[j];
                    j++;
                }

                // A zero pivot throws, and entries above i keep their old values.
                if (data[index] == 0)
                    throw new MatrixException("m_err_sing");
                else
                    b[i] = sum / data[index];

                // Moves to the previous diagonal element; the loop runs from the last row up to
                // the first because each b[i] needs the b[k] with k > i already solved.
                index -= nrows + 1;
            }

        }

        /// <summary>
        /// Perform in place multiply by lower triangular matrix (does
        /// right v = M * v).
        /// </summary>
        /// <param name="lower">The lower.</param>
        /// <param name="r">The r.</param>
        public static void RMul(Matrix lower, double[] r)
        {
            RMul(lower, new CylaTec.Data.RC(r));
        }

        /// <summary>
        /// Perform in place multiply by lower triangular matrix (does
        /// right v = M * v).
        /// </summary>
        /// <param name="lower">The lower.</param>
        /// <param name="r">The r.</param>
        public static void RMul(Matrix lower, CylaTec.Data.RC r)
        {
            int len = r.Length;
            int ncols = lower.m_ncols;
            double[] data = lower.m_data;

            // The loop runs from the last row down so that r[j] for j < i is still the original
            // value when r[i] is written; going forward would use overwritten inputs.
            for (int i = len - 1; i >= 0; i--)
            {
                double d = 0;
                // index walks column i (stride ncols) over rows 0..i, which gives the
                // lower-triangle products in the same transposed layout that RSolve uses.
                for (int j = 0, index = i; j <= i; j++)
                {
                    d += data[index] * r[j];
                    index += ncols;
                }
                r[i] = d;
            }
        }

        /// <summary>
        /// Perform in place multiply by lower triangular matrix (does).
        /// left = left * M
        /// </summary>
        /// <param name="lower">The lower.</param>
        /// <param name="left">The left.</param>
        public static void LMul(Matrix lower, double[] left)
        {
            LMul(lower, new CylaTec.Data.RC(left));
        }

        /// <summary>
        /// Perform in place multiply by lower triangular matrix (does).
        /// left = left * M
        /// </summary>
        /// <param name="lower">The lower.</param>
        /// <param name="left">The left.</param>
        public static void LMul(Matrix lower, CylaTec.Data.RC left)
        {
            // This uses m_nrows as the stride while the other routines use m_ncols, so the matrix
            // is expected to be square.
            int nrows = lower.m_nrows;
            double[] data = lower.m_data;
            int len = left.Length;
            int i, j, index;
            double d;

            // The loop goes forward because left[i] depends only on left[j] with j >= i, which are
            // still unchanged when left[i] is written.
            for (i = 0, index = 0; i < len; i++)
            {
                d = 0;
                for (j = i, index = i * (nrows + 1); j < len; j++, index++)
                {
                    d += data[index] * left[j];
                }
                left[i] = d;
            }
        }

        /// <summary>
        /// Inverses the specified lower.
        /// </summary>
        /// <param name="lower">The lower.</param>
        /// <returns></returns>
        public static Matrix Inverse(Matrix lower)
        {
            // Solving each identity column gives the inverse column by column; a singular matrix
            // throws partway through.
            int n = lower.m_ncols;
            Matrix m = Matrix.Identity(n);

            CylaTec.Data.RCIterator itor = m.Columns();

            // do/while runs the body before Next, so the iterator must already be positioned on
            // the first column and the matrix must have at least one column.
            do
            {
                RSolve(lower, itor.Current);
            } while (itor.Next());

            return m;
        }

        /// <summary>
        /// Perform in place multiplication by a triangular matrix
        /// </summary>
        /// <param name="lower">The lower.</param>
        /// <param name="rightmatrix">The right.</param>
        public static void RMul(Matrix lower, SubMatrix rightmatrix)
        {
            CylaTec.Data.RCIterator itor = rightmatrix.Columns();

            do
            {
                RMul(lower, itor.Current);
            } while (itor.Next());
        }

        /// <summary>
        /// Perform in place solving of a triangular system
        /// </summary>
        /// <param name="lower">The lower.</param>
        /// <param name="rightmatrix">The right.</param>
        public static void RSolve(Matrix lower, SubMatrix rightmatrix)
        {
            CylaTec.Data.RCIterator itor = rightmatrix.Columns();

            do
            {
                RSolve(lower, itor.Current);
            } while (itor.Next());
        }

        /// <summary>
        /// Perform in place multiplication by a triangular matrix on the left
        /// </summary>
        /// <param name="lower">The lower.</param>
        /// <param name="left">The left.</param>
        public static void LMul(Matrix lower, SubMatrix left)
        {
            CylaTec.Data.RCIterator itor = left.Rows();

            do
            {
                LMul(lower, itor.Current);
            } while (itor.Next());
        }

        /// <summary>
        /// Perform in place solving of a triangular syste on the left
        /// </summary>
        /// <param name="lower">The lower.</param>
        /// <param name="left">The left.</param>
        public static void LSolve(Matrix lower, SubMatrix left)
        {
            // Each row is solved on its own through the RC overload; the same non-empty iterator
            // requirement applies.
            CylaTec.Data.RCIterator itor = left.Rows();

            do
            {
                LSolve(lower, itor.Current);
            } while (itor.Next());
        }
    }
}
