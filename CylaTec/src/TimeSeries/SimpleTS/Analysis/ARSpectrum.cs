/*
 * Estimates an autoregressive spectrum for a data array. The AR order is chosen, the data are
 * regressed on their own shifted copies by Householder least squares, and the coefficients become
 * an AR filter. That filter is paired with a constant innovation-variance filter in a Spectrum.
 * Null is returned when the order is too large for the sample or the fit throws.
 */
using System;
using CylaTec.Arima;
using CylaTec.Data;
using CylaTec.Maths.LinearFilters;
using CylaTec.Maths.Matrices;
using CylaTec.Maths.Polynomials;
using CylaTec.TimeSeries.SimpleTS.Data;

namespace CylaTec.TimeSeries.SimpleTS.Analysis
{
    public class ARSpectrum
    {
        /// <summary>
        /// Upper bound on the AR order, whatever arcount asks for.
        /// </summary>
        private int m_maxar = 60;

        public ARSpectrum()
        {
            
        }

        public Spectrum Process(double[] data, int arcount)
        {
            int nvalues = data.Length;
            int nar;
            if (arcount != 0) nar = arcount;
            else
            {
                double logv = Math.Log(nvalues);
                // A zero arcount picks floor(ln(n)²): n = 120 gives ln ≈ 4.79, so the order is 22.
                nar = (int)(logv * logv);
            }
            if (nar > m_maxar) nar = m_maxar;
            // Rejects orders above n - n/4 (integer division); with n = 40 the order may be at
            // most 30.
            if (nar > nvalues - nvalues / 4) return null;

            try
            {
                // fit AR
                double[] x = new double[data.Length - nar];
                Array.Copy(data, x, x.Length);

                // Column j holds the data shifted j+1 places ahead, so row t regresses data[t] on
                // data[t+1]..data[t+nar].
                Matrix m = new Matrix(x.Length, nar);
                RC rc = new RC(data, 0, x.Length, 1);
                RCIterator rciit = m.Columns();
                do
                {
                    rc.Move(1);
                    rciit.Current.Copy(rc);
                } while (rciit.Next());
                Householder dcmp = new Householder(false);
                dcmp.Decompose(m);

                double[] ar = new double[nar];
                RC residuals = new RC(x.Length - nar);
                dcmp.LeastSquares(new RC(x), new RC(ar), residuals);

                // make AR filter
                Polynomial p = new Polynomial(nar);
                // Builds 1 - a1·B - … - a_nar·B^nar from the fitted coefficients.
                p[0] = 1;
                for (int i = 0; i < nar; i++) p[i + 1] = -ar[i];
                SFilter spectrumIrr = new SFilter(BFilter.Promote(p));

                // create irregular spectral filter
                return new Spectrum(new SFilter(new double[] { residuals.Ssq() / (residuals.Length * 2 * Math.PI) }), spectrumIrr);
            }
            catch
            {
                return null;
            }
        }
    }
}
