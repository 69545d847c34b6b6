/*
 * Builds a banded matrix from an ARMA model's autocovariances and MA coefficients, factors it in
 * place by a band Cholesky decomposition, and uses the lower factor to filter series. Initialize
 * must run first, since it fills bL and the ar and ma arrays that LogDeterminant and Filter read.
 * Filter applies the AR polynomial to the data and then solves with the lower factor by forward
 * substitution. LogDeterminant sums the logs of the factor's diagonal.
 */
using System;
using System.Collections.Generic;
using CylaTec.Data;
using CylaTec.Maths.LinearFilters;
using CylaTec.Maths.Matrices;
using CylaTec.Maths.Polynomials;



namespace CylaTec.Arima.Estimation
{
    public class AnsleyFilter : IArmaFilter
    {

        /// <summary>
        /// Band storage: each column is a matrix column, and row r holds the element r places below
        /// the diagonal, so row 0 is the diagonal.
        /// </summary>
        private Matrix bL;
        private double[] ar;
        private double[] ma;


        public int Initialize(IArimaModel arima, int n)
        {

            ar = arima.AR.Coefficients;
            BFilter maf = arima.MA;
            ma = maf.Coefficients;

            int p = ar.Length - 1, q = ma.Length - 1;
            // Band height; for example p=1 and q=1 give mm=2.
            int mm = Math.Max(p, q + 1);

            double[] phi = null;
            double[] theta = null;

            if (p > 0)
            {
                phi = arima.ACGF.Coefficients(mm);

                double[] vy = RationalFunction.Promote(ma, ar).Coefficients(q);
                theta = new double[mm];

                // For lags 1 to q, theta[j] adds to ma[j] the products of later MA coefficients
                // with the vy coefficients; theta[0] stays 0.
                for (int j = 1; j <= q; j++)
                {
                    double tj = ma[j];
                    for (int l = j + 1; l <= q; l++)
                        tj += ma[l] * vy[l - j];

                    theta[j] = tj;
                }
            }

            double[] d_ = new SFilter(maf).Coefficients;

            // create bl
            bL = new Matrix(mm, n);

            RCIterator itercol = bL.Columns();

            // The first p columns take the autocovariances phi near the diagonal and theta below
            // them. Columns from p onward hold the MA band d_, set row by row, and zero entries
            // keep their allocated value.
            for (int j = 0; j < p; j++)
            {
                RC colj = itercol.Current;

                for (int i = 0; i < p - j; i++) colj[i] = phi[i];
                for (int i = p - j; i < mm; i++) colj[i] = theta[i];

                itercol.Next();
            }

            SubMatrix smrx = bL.SubMatrix(0, mm, p, n);
            RCIterator iterrow = smrx.Rows();

            do
            {
                if (d_[iterrow.Position] != 0.0)
                    iterrow.Current.Set(d_[iterrow.Position]);

            } while (iterrow.Next() && iterrow.Position < d_.Length);

            lcholesky();
            return n;
        }


        public double LogDeterminant
        {
            get
            {
                RC row1 = bL.Row(0);
                bool bnegv;
                return 2.0 * row1.SumLog(out bnegv);
            }
        }


        public void Filter(RC y, RC yf)
        {
            double[] yy = Filter(y);
            yf.Copy(new RC(yy));
        }


        public double[] Filter(RC y)
        {
            double[] val = new double[y.Length];
            y.CopyTo(val, 0);

            int p = ar.Length - 1;

            for (int i = val.Length - 1; i >= p; i--)
            {
                double sum = 0.0;
                for (int j = 1; j <= p; j++)
                    sum += ar[j] * val[i - j];
                val[i] += sum;
            }
            rsolve(val);
            return val;
        }


        private void lcholesky()
        {

            int i;

            int nr = bL.RowsCount, nc = bL.ColumnsCount;
            int nc1 = nr - 1;
            int cc = nc1 * nc1;

            double[] x = bL.InternalStorage();

            int n, m, k, l;
            double s, d;

            // l is the storage index of column k's diagonal. Stepping back by nr-1 reaches the
            // same matrix row in each earlier column, and m stops this at most nr-1 columns back.
            for (k = l = 0; k < nc; k++)
            {

                s = x[l];
                m = l - cc;
                if (m < 0) m = 0;

                for (n = l - nc1; n >= m; n -= nc1)
                {
                    if ((d = x[n]) != 0.0) s -= d * d;

                }

                // A non-positive pivot means the banded matrix is not positive definite.
                if (s <= 0.0) throw new MatrixException("m_err_chol");


                s = Math.Sqrt(s);
                x[l] = s;




                for (n = l - nc1, i = k + nr - 1; n >= m; n -= nc1, i--)
                {
                    if ((d = x[n]) != 0.0)
                    {

                        int lM;
                        lM = Math.Min(i, nc) - k;

                        for (int nn = l + 1, ii = n + 1; ii < n + lM; ii++, nn++) x[nn] -= d * x[ii];



                    }
                }


                // Divides the below-diagonal band of column k by the new pivot.
                for (i = nr * (k + 1), m = l + 1; m < i; m++)   x[m] /= s;


                l += nr;
            }
        }

        public void rsolve(double[] b)
        {
            int i, k, l;
            int np = bL.ColumnsCount, nb = bL.RowsCount;
            double[] fa = bL.InternalStorage();
            double ss;
            int m = b.Length;

            // Leading zeros of b stay zero in the solution, so substitution starts at the first
            // nonzero entry.
            for (k = 0; k < m && b[k] == 0.0; k++) ;


            l = k * nb;
            for (; k < m; k++)
            {
                ss = b[k] / fa[l];
                // nbp clips the band so it does not run past the last column.
                int nbp = Math.Min(nb, np - k);

                for (i = 1, l++; i < nbp; l++, i++) b[k + i] -= ss * fa[l];

                b[k] = ss;
                l += (nb - nbp);
            }
        }

        



    }
}
