using System;
using CylaTec.Data;

namespace CylaTec.Maths.Matrices
{
    /// <summary>
    /// Class with methods specific to symmetric matrices, It's not
    /// possible to insure that a matrix is indeed symmetric. So users
    /// must carrefull doing this.
    /// 
    /// Random matrices generate usually symmetrics matrices which 
    /// cannot be used with those methods as this. 
    /// 
    /// Symmetric matrices have nothing particular stored (matrix represents
    /// various things. Like variance and covariance parameters in multivariate
    /// regression), so some functions are static functions.
    /// </summary>
    public sealed class SymmetricMatrix
    {
        private SymmetricMatrix()
        {
        }

        /// <summary>
        /// Fix sneaky diverging coeffcients in quasi symmetric matrix.
        /// 
        /// Rounding errors or computation up to symmetry property can
        /// generate matrix with a[i][j] != a[j][i]. This procedure makes
        /// those values equal.
        /// 
        /// Matrix has to be square.
        /// </summary>
        /// <param name="m"></param>
        /// <exception cref="MatrixException">If matrix m is not square"</exception>
        public static void ReinforeSymmetry(Matrix m)
        {
            // Data is read in row-major order: element (i,j) sits at i*n+j. Each (i,j)/(j,i) pair
            // below the diagonal is visited exactly once.
            double[] data = m.m_data;
            int n = m.m_nrows;
            if(n != m.m_ncols)
                throw new MatrixException("m_err_square");

            // bk is the flat index of the diagonal element (rk,rk), so it steps by n+1. For n=3 it
            // takes the values 0, 4, 8.
            for(int rk = 0, bk = 0; rk < n; ++rk, bk += n + 1)
            {
                for(int rl = rk + 1, jk = bk, jl = bk; rl < n; ++rl)
                {
                    // jk walks right along row rk, giving the upper entry (rk,rl). jl walks down
                    // column rk, giving the lower entry (rl,rk). Starting both at the diagonal and
                    // advancing first skips the diagonal itself.
                    ++jk; jl += n;
                    // Both entries are replaced by their mean, so 1.0 and 1.2 each become 1.1. A
                    // matrix that is already symmetric is left unchanged.
                    double d = (data[jk] + data[jl]) / 2.0;
                    data[jk] = d;
                    data[jl] = d;
                }
            }
        }

        /// <summary>
        /// Fill upper part with lower part.
        /// Matrix must be square.
        /// </summary>
        /// <param name="m"></param>
        public static void FromLower(Matrix m)
        {
            double[] data = m.m_data;
            int n = m.m_nrows;
            if(n != m.m_ncols)
                throw new MatrixException("m_err_square");

            for(int rk = 0, bk = 0; rk < n; ++rk, bk += n + 1)
            {
                for(int rl = rk + 1, jk = bk, jl = bk; rl < n; ++rl)
                {
                    ++jk; jl += n;
                    // The lower entry (rl,rk) overwrites the upper entry (rk,rl). The diagonal is
                    // never touched.
                    data[jl] = data[jk];
                }
            }
        }
        /// <summary>
        /// Fill upper part with lower part.
        /// Matrix must be square.
        /// </summary>
        /// <param name="m"></param>
        public static void FromLower(SubMatrix m)
        {
            double[] data = m.m_data;
            int n = m.m_nrows;
            if(n != m.m_ncols)
                throw new MatrixException("m_err_square");

            // ri is the distance between successive diagonal elements of the view. With unit
            // column step and row step n, it equals n+1, as in the Matrix overload.
            int ri = m.m_row_inc + m.m_col_inc;

            for(int rk = 0, bk = m.m_start; rk < n; ++rk, bk += ri)
            {
                for(int rl = rk + 1, jk = bk, jl = bk; rl < n; ++rl)
                {
                    // In the view, m_row_inc moves to the next row and m_col_inc to the next
                    // column. So jk walks down column rk and jl walks right along row rk.
                    jk += m.m_row_inc; jl += m.m_col_inc;
                    data[jl] = data[jk];
                }
            }
        }

        /// <summary>
        /// Fill lower part with upper part.
        /// Matrix must be square.
        /// </summary>
        /// <param name="m"></param>
        public static void FromUpper(Matrix m)
        {
            double[] data = m.m_data;
            int n = m.m_nrows;

            // Unlike the other overloads, this one does not check that the matrix is square. A
            // non-square matrix is walked as if it had m_nrows columns.
            for(int rk = 0, bk = 0; rk < n; ++rk, bk += n + 1)
            {
                for(int rl = rk + 1, jk = bk, jl = bk; rl < n; ++rl)
                {
                    ++jk; jl += n;
                    // The upper entry (rk,rl) overwrites the lower entry (rl,rk).
                    data[jk] = data[jl];
                }
            }
        }
        /// <summary>
        /// Fill lower part with upper part.
        /// Matrix must be square.
        /// </summary>
        /// <param name="m"></param>
        public static void FromUpper(SubMatrix m)
        {
            double[] data = m.m_data;
            int n = m.m_nrows;
            if(n != m.m_ncols)
                throw new MatrixException("m_err_square");

            int ri = m.m_row_inc + m.m_col_inc;

            for(int rk = 0, bk = m.m_start; rk < n; ++rk, bk += ri)
            {
                for(int rl = rk + 1, jk = bk, jl = bk; rl < n; ++rl)
                {
                    jk += m.m_row_inc; jl += m.m_col_inc;
                    data[jk] = data[jl];
                }
            }
        }

        /// <summary>
        /// Cummulates diagonal elements on successive diagonals. 
        /// 
        /// b00 b01 b02     needs
        /// b10 b11 b12  ---------->  FromUpper. if lower is set we get 
        /// b20 b21 b22
        /// 
        /// a00 b01 b02
        /// b10 a11 b12
        /// b20 b21 a22
        /// </summary>
        /// <param name="m"></param>
        public static void RCumul(Matrix m)
        {
            double[] data = m.m_data;
            int n = m.m_nrows;

            //cummul
            int jk = n * (n - 1);
            // The first pass goes row by row from the last row up. It adds each element's right
            // neighbour within the same row, walking leftwards, so every entry becomes the sum of
            // itself and everything to its right in its row.
            for(int k = n * n - 1; jk >= 0; jk -= n)
                while((--k) >= jk)
                    data[k] += data[k + 1];

            // The second pass goes column by column from the right. It adds the element below into
            // the one above, walking upwards, producing cumulative sums from the bottom right
            // corner. Only the upper part is relied upon; FromUpper then mirrors it.
            for(int k = n * n - 1, rk = 0; (++rk) < n;)
            {
                k--;
                jk = k - rk * n;
                for(int rl = k; rl > jk; rl -= n)
                    data[rl - n] += data[rl];
            }
            // The lower triangle is overwritten from the upper one, so any lower values computed
            // above are discarded.
            FromUpper(m);
        }

        /// <summary>
        /// Cummulates diagonal elements on successive diagonals. 
        /// a * b_ij is ad on from bij on.
        /// 
        /// b00 b01 b02     needs
        /// b10 b11 b12  ---------->  FromUpper. if lower is set we get 
        /// b20 b21 b22
        /// 
        /// a00 b01 b02
        /// b10 a11 b12
        /// b20 b21 a22
        /// </summary>
        /// <param name="m"></param>
        public static void RCumul(Matrix m, double delta)
        {
            double[] data = m.m_data;
            int n = m.m_nrows;

            //cummul
            int jk = n * (n - 1);
            for(int k = n * n - 1; jk >= 0; jk -= n)
                while((--k) >= jk)
                    data[k] += delta * data[k + 1];

            for(int k = n * n - 1, rk = 0; (++rk) < n;)
            {
                k--;
                jk = k - rk * n;
                for(int rl = k; rl > jk; rl -= n)
                    data[rl - n] += delta * data[rl];
            }
            FromUpper(m);
        }

        /// <summary>
        /// Function from lag. If lag==2 then sucessive cumulated diagonales are so
        /// far beond due to symmetry.
        /// </summary>
        /// <param name="m"></param>
        /// <param name="lag"></param>
        public static void RCumul(Matrix m, int lag)
        {
            double[] data = m.m_data;
            int n = m.m_nrows;
            //on passe le premier
            //on cummul de bas en haut
            int k;
            // jk is the lowest index in the last row that still has an element lag positions to
            // its left. Each row sums in strides of lag, so the values from lag separate chains do
            // not mix.
            int jk = n * (n - 1) + lag;
            for(int rk = n * n - 1; rk > 0;) //colonne
            {
                // This runs from the end of the row leftwards. Each element adds into the one lag
                // columns before it, so sums carry in steps of lag.
                for(k = rk; k >= jk; k -= lag)
                    data[k - lag] += data[k];
                rk -= n;
                jk -= n;
            }
            //on cummul dans l autre sens
            for(int rk = n * n - 1, rl = 0, lx = lag * n; (++rl) < n;)
            {
                rk--;
                jk = rk - rl * n;
                // lx = lag*n is a jump of lag rows. This pass carries sums upwards in strides of
                // lag rows, within each column, starting from the last row.
                for(k = rk - lx; k >= jk; k -= lx)
                    data[k] += data[k + lx];
            }
            FromUpper(m);
        }

        /// <summary>
        /// Function from lag. If lag==2 then sucessive cumulated diagonales are so
        /// far beond due to symmetry.
        /// </summary>
        /// <param name="m"></param>
        /// <param name="lag"></param>
        public static void RCumul(Matrix m, double delta, int lag)
        {
            double[] data = m.m_data;
            int n = m.m_nrows;
            //on passe le premier
            //on cummul de bas en haut
            int k;
            int jk = n * (n - 1) + lag;
            for(int rk = n * n - 1; rk > 0;) //colonne
            {
                for(k = rk; k >= jk; k -= lag)
                    data[k - lag] += delta * data[k];
                rk -= n;
                jk -= n;
            }
            //on cummul dans l autre sens
            for(int rk = n * n - 1, rl = 0, lx = lag * n; (++rl) < n;)
            {
                rk--;
                jk = rk - rl * n;
                for(k = rk - lx; k >= jk; k -= lx)
                    data[k] += delta * data[k + lx];
            }
            FromUpper(m);
        }

        /// <summary>
        /// Default square root related method. As suggesed by numereical
        /// recipies for symmetric matrices (has to be taken with a grain of salt)
        /// The upper part is not computed at all for this method.
        /// The matrix may not be positive definite !!!!!!!
        /// 
        /// The method stops if M is not p.d.
        /// 
        /// </summary>
        /// <param name="m"></param>
        /// <exception cref="MatrixException">If matrix is not p.d."</exception>
        public static void LCholesky(Matrix m)
        {
            double[] data = m.m_data;
            int n = m.m_nrows;

            // The matrix is factored in place into L with m = L L'. Row ri is finished before it
            // is used, and ii is the index of the diagonal element (ri,ri).
            for(int ri = 0, ii = 0; ri < n; ++ri, ii += n + 1)
            {
                //dot product: this row and itself
                double sum = data[ii];
                // jk goes down column ri over rows 0..ri-1, so it reads L(k,ri) for k < ri. These
                // are the entries already stored in the upper triangle by earlier steps. The code
                // holds the factor transposed (row-major L' in the upper part) while it works.
                for(int jk = ri; jk < ii; jk += n)
                {
                    double d = data[jk];
                    sum -= d * d;
                }
                // A pivot of zero or below means the matrix is not positive definite, and the
                // later division by sum would fail. The matrix is left partly overwritten when
                // this throws.
                if(sum <= 0)
                    throw new MatrixException("m_err_chol");
                sum = Math.Sqrt(sum);
                data[ii] = sum;

                //for the rest of the column use the diagonal
                //the line is at the bottom of the matrix
                int rj = (ri + 1) * n;
                for(int jk = ri; jk < ii; jk += n)
                {
                    //faster rows faster!!!!!
                    double d = data[jk];
                    // Zero multipliers are skipped. This changes nothing in the result and saves a
                    // pass over the row.
                    if(d != 0.0)
                        for(int rk = ii + 1, rl = jk + 1; rk < rj; ++rk)
                        {
                            data[rk] -= d * data[rl];
                            ++rl;
                        }
                }
                // Dividing the rest of row ri by the pivot completes row ri of L'. That row is
                // then read back as column ri in the next steps.
                for(int rk = ii + 1; rk < rj; ++rk)
                {
                    data[rk] /= sum;
                }
            }
            // Whatever remains on the other side of the diagonal is cleared by ToLower. This
            // depends on the factor having been built as the transposed triangle.
            m.ToLower();
        }

        /// <summary>
        /// Default square root related method. As suggesed by numereical
        /// recipies for symmetric matrices (has to be taken with a grain of salt)
        /// The upper part is not computed at all for this method.
        /// This method stops if M is not p.s.d. If one of the eigen value
        /// is zero () at +- Zero then the resulting matrix will have to be
        /// considered of rank lower than "m" columns.
        /// </summary>
        /// <param name="m"></param>
        /// <exception cref="MatrixException">If matrix is not p.d."</exception>
        public static void LCholesky(Matrix m, double Zero)
        {
            double[] data = m.m_data;
            int n = m.m_nrows;

            for(int ri = 0, ii = 0; ri < n; ++ri, ii += n + 1)
            {
                //dot product: this row and itself
                double sum = data[ii];
                for(int jk = ri; jk < ii; jk += n)
                {
                    double d = data[jk];
                    sum -= d * d;
                }
                // Pivots within [-Zero, Zero] are treated as zero, which gives a semi-definite
                // factor. Only pivots below -Zero count as not positive semi-definite.
                if(sum < -Zero)
                    throw new MatrixException("m_err_chol");
                // For a zero pivot the column cannot be divided. The rest of the row must itself
                // come out as zero, within Zero, or the matrix is inconsistent and rejected.
                if(sum <= Zero)
                {
                    data[ii] = 0.0;
                    //for the rest of the column use the diagonal
                    //the line is at the bottom of the matrix
                    int rj = (ri + 1) * n;
                    for(int jk = ri; jk < ii; jk += n)
                    {
                        //faster rows faster!!!!!
                        double d = data[jk];
                        if(d != 0.0)
                            for(int rk = ii + 1, rl = jk + 1; rk < rj; ++rk)
                            {
                                data[rk] -= d * data[rl];
                                ++rl;
                            }
                    }
                    for(int rk = ii + 1; rk < rj; ++rk)
                    {
                        //faster rows faster!!!!!
                        if(Math.Abs(data[rk]) > Zero)
                        {
                            throw new MatrixException("m_err_chol");
                        }
                        // Small residues are forced to exactly zero, so the factor has a clean
                        // zero row and column.
                        data[rk] = 0.0;
                    }
                }
                else
                {
                    sum = Math.Sqrt(sum);
                    data[ii] = sum;
                    //for the rest of the column use the diagonal
                    //the line is at the bottom of the matrix
                    int rj = (ri + 1) * n;
                    for(int jk = ri; jk < ii; jk += n)
                    {
                        //faster rows faster!!!!!
                        double d = data[jk];
                        if(d != 0.0)
                            for(int rk = ii + 1, rl = jk + 1; rk < rj; ++rk)
                            {
                                data[rk] -= d * data[rl];
                                ++rl;
                            }
                    }
                    for(int rk = ii + 1; rk < rj; ++rk)
                    {
                        //faster rows faster!!!!!
                        data[rk] /= sum;
                    }
                }
            }
            m.ToLower();
        }

        /// <summary>
        /// Test positive definess of matrix M and optionally corrupts it.
        /// </summary>
        /// <param name="m"></param>
        /// <param name="useM"></param>
        /// <returns></returns>
        public static bool IsDPos(Matrix m, bool useM)
        {
            // When useM is false, a copy is factored and the caller's matrix is left untouched.
            // When it is true, the caller's matrix is overwritten with a partial or full factor.
            if(!useM)
                m = new Matrix(m);

            double[] data = m.m_data;
            int n = m.m_nrows;

            for(int ri = 0, ii = 0; ri < n; ++ri, ii += n + 1)
            {
                //dot product: this row and itself
                double sum = data[ii];
                for(int jk = ri; jk < ii; jk += n)
                {
                    double d = data[jk];
                    sum -= d * d;
                }
                // This is the same pivot test as LCholesky, but it returns false instead of
                // throwing.
                if(sum <= 0)
                    return false;
                sum = Math.Sqrt(sum);
                data[ii] = sum;

                //for the rest of the column use the diagonal
                //the line is at the bottom of the matrix
                int rj = (ri + 1) * n;
                for(int jk = ri; jk < ii; jk += n)
                {
                    //faster rows faster!!!!!
                    double d = data[jk];
                    if(d != 0.0)
                        for(int rk = ii + 1, rl = jk + 1; rk < rj; ++rk)
                        {
                            data[rk] -= d * data[rl];
                            ++rl;
                        }
                }
                for(int rk = ii + 1; rk < rj; ++rk)
                {
                    data[rk] /= sum;
                }
            }
            return true;
        }

        /// <summary>
        /// Default square root related method. As suggesed by numereical
        /// recipies for symmetric matrices (has to be taken with a grain of salt)
        /// The upper part is not computed at all for this method. The matrix
        /// m (GetRow-major) is symmetric then the upper part will be the undecomposed part.
        /// if the matrix is not p.s.d. it will stop.
        /// </summary>
        /// <param name="s"></param>
        /// <exception cref="MatrixException">
        ///     if matrix is not p.d.
        /// </exception>
        public static void UCholesky(Matrix s)
        {
            double[] data = s.m_data;
            int n = s.m_nrows;

            // lm is the total element count. Loops stepping by n stop when they pass the last row.
            int lm = data.Length;

            //the upper part is set here.(drop it ? the upper part which means also it
            //may not be transposed)
            for(int ri = 0, ii = 0; ri < n; ++ri, ii += n + 1)
            {
                //dot product: this row and itself
                double sum = data[ii];
                int rj;
                double d;
                // rj walks row ri to the left of the diagonal, entries (ri,k) for k < ri. This is
                // the row-wise mirror of LCholesky, so the factor is built in the lower part.
                for(rj = ri * n; rj < ii; ++rj)
                {
                    d = data[rj];
                    sum -= d * d;
                }
                if(sum <= 0)
                    throw new MatrixException("m_err_chol");
                sum = Math.Sqrt(sum);
                data[ii] = sum;

                //for the rest of the column use the diagonal
                //the line is at the bottom of the matrix
                for(rj = ri * n; rj < ii; ++rj)
                {
                    //faster rows faster!!!!!
                    d = data[rj];
                    if(d != 0.0)
                        for(int l = rj + n, rk = ii + n; rk < lm; rk += n)
                        {
                            data[rk] -= d * data[l];
                            l += n;
                        }
                }
                for(int rk = ii + n; rk < lm; rk += n)
                {
                    data[rk] /= sum;
                }
            }
            // After ToUpper only the upper triangle survives. The ToUpper call assumes the factor
            // was built as the transposed triangle.
            s.ToUpper();
        }

        /// <summary>
        /// Fastest way to compute x x' matrix product in a smart way.
        /// </summary>
        /// <param name="m">A matrix to compute its gram matrix products</param>
        /// <returns>x x'</returns>
        public static Matrix XpXt(Matrix m)
        {
            // This computes m + m', despite the name. The copy keeps m unmodified.
            Matrix pm = new Matrix(m);
            pm.SubMatrix().Add(m.SubMatrix().Transpose());
            return pm;
        }

        /// <summary>
        /// Fastest way to compute x x' matrix product in a smart way.
        /// </summary>
        /// <param name="m">A matrix to compute its gram matrix products</param>
        /// <param name="o">x x'</param>
        public static void XpXt(SubMatrix m, SubMatrix o)
        {
            // Here o receives m + m'. As the summary states, no Gram product is formed.
            o.Sum(m, m.Transpose());
        }

        /// <summary>
        /// Fastest way to compute x x' matrix product in a smart way.
        /// </summary>
        /// <param name="x">A matrix to compute its gram matrix products</param>
        /// <returns>x x'</returns>
        public static Matrix XXt(Matrix x)
        {
            int r = x.RowsCount;
            RCIterator ri = x.Rows();
            RCIterator rj = x.Rows();
            Matrix w = new Matrix(r,r);
            int idx = 0;
            int i = 0;
            do
            {
                RC rrj = rj.Current;
                // idx jumps to the diagonal of row i, so the loop writes only the lower part of
                // row i, from column i to the end. For r=3, the starting values are 0, 4, 8.
                idx += i;
                // ri restarts at row i each time, so only pairs with index ≥ i are formed. This
                // halves the number of dot products.
                ri.Position = i++;
                do
                {
                    w.m_data[idx++] = ri.Current.Dot(rrj);
                } 
                while (ri.Next());
            } 
            while (rj.Next());
            // The lower part was filled directly, and this mirrors it into the upper part.
            FromLower(w);
            return w;
        }

        /// <summary>
        /// Fastest way to compute x x' matrix product in a smart way.
        /// </summary>
        /// <param name="x">A matrix to compute its gram matrix products</param>
        /// <param name="pm">x x'</param>
        public static void XXt(SubMatrix x, SubMatrix pm)
        {
            RCIterator ri = x.Rows();
            RCIterator rj = x.Rows();
            RCIterator ci = pm.Columns();

            int i = 0;
            do
            {
                RC brj = rj.Current;
                RC bci = ci.Current;
                // The loop fills column i of pm starting at entry i, which is the diagonal
                // downward. It mirrors the Matrix overload but writes through the view.
                int idx = i;
                ri.Position = i++;
                do
                {
                    bci[idx++] = ri.Current.Dot(brj);
                }
                while (ri.Next());
            }
            while (rj.Next() && ci.Next());
            FromLower(pm);
        }

        /// <summary>
        /// Fastest way to compute x' x matrix product in a smart way.
        /// </summary>
        /// <param name="x">A matrix to compute its gram matrix products</param>
        /// <returns>x' x</returns>
        public static Matrix XtX(Matrix x)
        {
            int c = x.ColumnsCount;
            RCIterator ri = x.Columns();
            RCIterator rj = x.Columns();
            Matrix w = new Matrix(c,c);
            int idx = 0;
            int i = 0;
            do
            {
                RC rrj = rj.Current;
                // Same as XXt, but with the columns of x. This computes the lower part of the c by
                // c matrix x'x.
                idx += i;
                ri.Position = i++;
                do
                {
                    w.m_data[idx++] = ri.Current.Dot(rrj);
                }
                while (ri.Next());
            }
            while (rj.Next());
            FromLower(w);
            return w;
        }

        /// <summary>
        /// Fastest way to compute x' x matrix product in a smart way.
        /// </summary>
        /// <param name="x">A matrix to compute its gram matrix products</param>
        /// <param name="pm">x' x</param>
        public static void XtX(SubMatrix x, SubMatrix pm)
        {
            RCIterator ri = x.Columns();
            RCIterator rj = x.Columns();
            RCIterator ci = pm.Columns();
            int i = 0;
            do
            {
                RC brj = rj.Current;
                RC bci = ci.Current;
                int idx = i;
                ri.Position = i++;
                do
                {
                    bci[idx++] = ri.Current.Dot(brj);
                }
                while (ri.Next());
            }
            while (rj.Next() && ci.Next());
            FromLower(pm);
        }

        /// <summary>
        /// Fastest way to compute L L' matrix product in a smart way.
        /// </summary>
        /// <param name="lower">A matrix to compute its gram matrix products</param>
        /// <returns>L L'</returns>
        public static Matrix LLt(Matrix lower)
        {
            int n = lower.RowsCount;
            double[] data = lower.m_data;
            Matrix m = new Matrix(n,n);
            double[] out_data = m.m_data;
            // od_s is the output row; ridx is the index of diagonal element (od_s,od_s) in lower.
            // Row_Col is one past the last index of that row.
            int od_s = 0;
            
            int ridx = 0;
            int Row_Col = n;
            while (od_s < n)
            {
                int i = od_s;
                // i goes down column od_s over rows od_s..? As written, i steps by n from od_s up
                // to the diagonal. Each term d times row segment cr is added into row od_s of the
                // output, from the diagonal rightward. The resulting upper/lower placement is then
                // mirrored by FromLower.
                while (i <= ridx)
                {
                    double d = data[i];
                    int odr = ridx;
                    int cr = i;
                    while (odr < Row_Col)
                    {
                        out_data[odr] += data[cr] * d;
                        odr++;
                        cr++;
                    }
                    i += n;
                }
                od_s++;
                ridx += n + 1;
                Row_Col += n;
            }
            FromLower(m);
            return m;
        }

        /// <summary>
        /// Fastest way to compute U' U matrix product in a smart way.
        /// </summary>
        /// <param name="upper">A matrix to compute its gram matrix products</param>
        /// <returns>U' U</returns>
        public static Matrix UtU(Matrix upper)
        {
            int n = upper.RowsCount;
            double[] data = upper.m_data;
            Matrix o = new Matrix(n, n);
            double[] in_data = o.m_data;
            int Col_Col = data.Length;
            int idm = 0;
            int i = 0;
            while (i < n)
            {
                // For output row i, idm is the start of row i of upper and nidx is (i,i). Entries
                // of row i right of the diagonal are left out of the dot product. This relies on
                // upper being upper triangular.
                int nidx = idm + i;
                int j = idm;
                while (j < Col_Col)
                {
                    double m = 0.0;
                    int k = idm;
                    int l = j;
                    while (k <= nidx)
                    {
                        m += data[l] * data[k];
                        k++;
                        l++;
                    }
                    // Each result lands at j+i, that is column i of successive rows j/n. FromUpper
                    // then copies the upper part down.
                    in_data[j + i] = m;
                    j += n;
                }
                i++;

                idm += n;
            }
            FromUpper(o);
            return o;
        }

        /// <summary>
        /// Gets the inverse of a squere matrix iff the input matrix is a positive definit
        /// matrix. (Hopefully, if not an error is raised)
        /// </summary>
        /// <param name="s"></param>
        /// <returns></returns>
        public static Matrix Inverse(Matrix s)
        {
            try
            {
                // The working copy keeps s intact, so the fallback below still sees the original.
                Matrix m = new Matrix(s);
                LCholesky(m);
                m = LowerTriangularMatrix.Inverse(m);
                // If s = L L', then inv(s) = inv(L)' inv(L), which is XtX of inv(L).
                return XtX(m);
            }
            catch(MatrixException)
            {
                //matrix not pos def.
            }
            // This fallback is taken for any MatrixException from the Cholesky path, not only for
            // a non-positive-definite matrix.
            Householder h = new Householder(true);
            h.Decompose(s);
            return h.Inverse();
        }

        #region Quadratic form
        /// <summary>
        /// Computes Quadratic Form.
        /// </summary>
        /// <param name="s">
        /// can be a non symmetric matrix but quadratic form of it
        /// will be wrong then
        /// </param>
        /// <param name="x"></param>
        /// <returns>returns <c> x' s x</c></returns>
        public static double QuadraticForm(Matrix s, double[] x)
        {
            // n is a double, so the loop counters are compared as double. This is exact for any
            // realistic size.
            double n = s.RowsCount;
            double result = 0;
            double[] data = s.m_data;
            // cri runs through data in row-major order. sum is therefore row odr of s dotted with
            // x, and the result is x' s x.
            for (int odr = 0, cri = 0; odr < n; ++odr)
            {
                double sum = 0;
                for (int cr = 0; cr < n; ++cr)
                {
                    sum += data[cri] * x[cr];
                    ++cri;
                }
                result += sum * x[odr];
            }
            return result;
        }

        /// <summary>
        /// Computes Quadratic Form.
        /// </summary>
        /// <param name="s">
        /// can be a non symmetric matrix but quadratic form of it
        /// will be wrong then
        /// </param>
        /// <param name="x"></param>
        /// <returns>returns <c> x' s x</c></returns>
        public static double QuadraticForm(Matrix s, RC x)
        {
            double value = 0;
            RCIterator ri = s.Columns();
            int cri = 0;
            do
            {
                // Column j of s dotted with x gives (s'x)_j, which is weighted by x_j. This equals
                // x' s x for any square s.
                value += x[cri++] * x.Dot(ri.Current);
            }
            while (ri.Next());
            return value;
        }

        /// <summary>
        /// Computes Quadratic Form.
        /// </summary>
        /// <param name="s">
        /// can be a non symmetric matrix but quadratic form of it
        /// will be wrong then
        /// </param>
        /// <param name="x"></param>
        /// <returns>returns <c> x' s x</c></returns>
        public static double QuadraticForm(SubMatrix s, RC x)
        {
            double value = 0;
            RCIterator ri = s.Columns();
            int cri = 0;
            do
            {
                value += x[cri++] * x.Dot(ri.Current);
            }
            while (ri.Next());
            return value;
        }

        /// <summary>
        /// Computes Quadratic Form.
        /// </summary>
        /// <param name="s">Symetric matrix</param>
        /// <param name="x">
        /// Can be a non symetric matrix but quadratic form of it
        /// will be wrong then.
        /// </param>
        /// <returns>returns <c> x' s x</c></returns>
        public static Matrix QuadraticForm(SubMatrix s, SubMatrix x)
        {
            int lins = s.RowsCount;
            int cols = x.ColumnsCount;
            Matrix w = new Matrix(lins, cols);
            // The product w = s x is formed first. Then v(i,j) = x_i' w_j for j ≥ i only, giving
            // the lower part of x' s x.
            w.SubMatrix().Product(s, x);
            RCIterator ri = x.Columns();
            RCIterator rj = w.Columns();
            Matrix v = new Matrix(cols, cols);
            int idx = 0;
            int i = 0;
            do
            {
                idx += i;
                ri.Position = i++;
                RC brj = rj.Current;
                do
                {
                    v.m_data[idx++] = ri.Current.Dot(brj);
                }
                while (ri.Next());
            }
            while (rj.Next());
            FromLower(v);
            return v;
        }

        /// <summary>
        /// Computes Quadratic Form.
        /// </summary>
        /// <param name="s">Symetric matrix</param>
        /// <param name="x">A matrix</param>
        /// <returns><c> x' s x</c></returns>
        public static Matrix QuadraticForm(Matrix s, Matrix x)
        {
            int cols = x.ColumnsCount;
            // Here m = s x, and each output entry dots a column of x with a column of m.
            Matrix m = s * x;
            RCIterator ri = x.Columns();
            RCIterator rj = m.Columns();
            Matrix sym = new Matrix(cols,cols);
            int idx = 0;
            int i = 0;
            do
            {
                idx += i;
                ri.Position = i++;
                RC rrj = rj.Current;
                do
                {
                    sym.m_data[idx++] = ri.Current.Dot(rrj);
                }
                while(ri.Next());
            }
            while(rj.Next());
            FromLower(sym);
            return sym;
        }
        #endregion

        /// <summary>
        /// Compute the transpose quadratic form x s x'
        /// </summary>
        /// <param name="s"></param>
        /// <param name="x"></param>
        /// <returns></returns>
        public static Matrix QuadraticFormT(SubMatrix s, SubMatrix x)
        {
            int cols = s.RowsCount;
            int lins = x.RowsCount;
            Matrix o = new Matrix(lins,cols);
            // The product o = x s is formed first. The lower part of x s x' comes from rows of o
            // dotted with rows of x.
            o.SubMatrix().Product(x, s);
            RCIterator ri = o.Rows();
            RCIterator rj = x.Rows();
            Matrix v = new Matrix(lins,lins);
            int idx = 0;
            int i = 0;
            do
            {
                idx += i;
                ri.Position = i++;
                RC rrj = rj.Current;
                do
                {
                    v.m_data[idx++] = ri.Current.Dot(rrj);
                }
                while (ri.Next());
            }
            while (rj.Next());
            FromLower(v);
            return v;
        }

        /// <summary>
        /// Compute the transpose quadratic form x s x'
        /// </summary>
        /// <param name="s"></param>
        /// <param name="x"></param>
        /// <returns><c>x s x'</c></returns>
        public static Matrix QuadraticFormT(Matrix s, Matrix x)
        {
            int r = x.RowsCount;
            // Here w = x s, with rows w_i dotted with rows x_j.
            Matrix w = x * s;
            RCIterator ri = w.Rows();
            RCIterator rj = x.Rows();
            Matrix sym = new Matrix(r, r);
            int idx = 0;
            int i = 0;
            do
            {
                idx += i;
                ri.Position = i++;
                RC rrj = rj.Current;
                do
                {
                    sym.m_data[idx++] = ri.Current.Dot(rrj);
                }
                while (ri.Next());
            }
            while (rj.Next());
            FromLower(sym);
            return sym;
        }

        /// <summary>
        /// Computes Quadratic Form xs'x.
        /// </summary>
        /// <param name="s">
        /// can be a non symmetric matrix but quadratic form of it
        /// will be wrong then
        /// </param>
        /// <param name="x"></param>
        /// <param name="xsxt"></param>
        /// <exception cref="MatrixException">
        /// If the output matrix is not square
        /// </exception>
        public static void QuadraticFormT(SubMatrix s, SubMatrix x, SubMatrix xsxt)
        {
            int cols = s.RowsCount;
            int lins = x.RowsCount;
            Matrix o = new Matrix(lins,cols);
            o.SubMatrix().Product(x, s);
            RCIterator ri = o.Rows();
            RCIterator rj = x.Rows();
            RCIterator ci = xsxt.Columns();
            int i = 0;
            do
            {
                int idx = i;
                ri.Position = i++;
                RC brj = rj.Current;
                RC bci = ci.Current;
                do
                {
                    bci[idx++] = ri.Current.Dot(brj);
                }
                while (ri.Next());
            }
            while (rj.Next() && ci.Next());
            FromLower(xsxt);
        }

        /// <summary>
        /// Computes Quadratic Form x'sx
        /// </summary>
        /// <param name="s">
        /// can be a non symmetric matrix but quadratic form of it
        /// will be wrong then
        /// </param>
        /// <param name="x"></param>
        /// <param name="xtsx"></param>
        /// <exception cref="MatrixException">
        /// If the output matrix is not square
        /// </exception>
        public static void QuadraticForm(SubMatrix s, SubMatrix x, SubMatrix xtsx)
        {
            int lins = s.RowsCount;
            int cols = x.ColumnsCount;
            Matrix w = new Matrix(lins, cols);
            w.SubMatrix().Product(s, x);
            RCIterator ri = x.Columns();
            RCIterator rj = w.Columns();
            RCIterator ci = xtsx.Columns();
            int i = 0;
            do
            {
                int idx = i;
                ri.Position = i++;
                RC brj = rj.Current;
                RC bci = ci.Current;
                do
                {
                    bci[idx++] = ri.Current.Dot(brj);
                }
                while (ri.Next());
            }
            while (rj.Next() && ci.Next());
            FromLower(xtsx);
        }
    }
}
