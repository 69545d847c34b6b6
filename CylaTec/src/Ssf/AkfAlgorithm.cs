using System;
using CylaTec.Data;
using CylaTec.Maths.Matrices;
using CylaTec.Eco.Likelihood;

namespace CylaTec.Ssf
{
    /// <summary>
    /// Augmented Kalman filter (de Jong). The filter starts from the stationary part of the
    /// initial variance (Pf0) only; the diffuse initial elements (directions given by
    /// DiffuseConstraints) are handled like regression coefficients: their effects on the
    /// prediction errors are obtained by running the same filter from the initial states
    /// given by the diffuse directions. The likelihood is concentrated on these coefficients
    /// (diffuse coefficients first, then the regression coefficients of the model).
    /// With UseDiffuseInitialization, the likelihood is the diffuse likelihood (the diffuse
    /// elements are random with infinite variance); otherwise they are fixed unknown parameters.
    /// </summary>
    /// <typeparam name="F">Type of state space form</typeparam>
    public class AkfAlgorithm<F> : AbstractSsfAlgorithm, ISsfAlgorithm<F>
        where F : ISsf
    {
        private bool m_diffuse = true;

        public AkfAlgorithm()
        {
        }

        public bool UseDiffuseInitialization
        {
            get { return m_diffuse; }
            set { m_diffuse = value; }
        }

        /// <summary>
        /// Starts the filter at position 0 with P = Pf0 and the initial state of the data.
        /// </summary>
        private class Initializer : ISsfInitializer<F>
        {
            public int Initialize(F ssf, ISsfData data, State state, IFilteringResults rslts)
            {
                state.P.Clear();
                ssf.Pf0(state.P.SubMatrix());
                double[] a0 = data.InitialState;
                if (a0 != null && state.A.Length > 0)
                    state.A.Copy(new RC(a0));
                return 0;
            }
        }

        public DefaultLikelihoodEvaluation<DiffuseConcentratedLikelihood> Evaluate(SsfModel<F> instance)
        {
            F ssf = instance.Ssf;
            int d = ssf.IsDiffuse ? ssf.NonStationaryDim : 0;
            Filter<F> filter = new Filter<F>();
            filter.Ssf = ssf;
            filter.Initializer = new Initializer();
            DiffuseFilteringResults results = new DiffuseFilteringResults(true);
            if (!filter.Process(instance.Data, results))
                return null;
            if (d == 0 && instance.X == null)
            {
                // Nothing to concentrate: plain prediction error decomposition
                double ssq = results.SsqErr;
                int n0 = results.ObsCount;
                DiffuseConcentratedLikelihood cl0 = new DiffuseConcentratedLikelihood();
                cl0.SetRes(results.FilteredData.Data(true, true));
                cl0.Set(ssq, results.LogDeterminant, 0, n0, 0);
                DefaultLikelihoodEvaluation<DiffuseConcentratedLikelihood> ret0 = new DefaultLikelihoodEvaluation<DiffuseConcentratedLikelihood>(cl0);
                ret0.UseLogLikelihood = !UseSsq;
                ret0.UseML = UseML;
                return ret0;
            }

            int nx = instance.X == null ? 0 : instance.X.ColumnsCount;
            int nobs = instance.Data.Count;
            int r = ssf.StateDim;

            // filtered observations, taken before the augmented columns overwrite FilteredData
            double[] yy = results.FilteredData.Data(true, true);
            Matrix ym = new Matrix(yy.Length, d + nx);
            RCIterator ity = ym.Columns();
            if (d > 0)
            {
                Matrix B = new Matrix(r, d);
                ssf.DiffuseConstraints(B.SubMatrix());
                double[] zero = new double[nobs];
                for (int j = 0; j < d; ++j)
                {
                    double[] a0 = new double[r];
                    B.Column(j).CopyTo(a0, 0);
                    results.VarianceFilter.Process(results.FilteredData, 0, zero, a0);
                    RC cur = ity.Current;
                    cur.Copy(new RC(results.FilteredData.Data(true, true)));
                    // the effect of the initial element on the errors is minus the errors of
                    // the noise-free data started at that element
                    cur.Chs();
                    ity.Next();
                }
            }
            if (nx > 0)
            {
                double[] sm = new double[nobs];
                RCIterator it1 = instance.X.Columns();
                do
                {
                    it1.Current.CopyTo(sm, 0);
                    results.VarianceFilter.Process(results.FilteredData, 0, sm, null);
                    ity.Current.Copy(new RC(results.FilteredData.Data(true, true)));
                    ity.Next();
                } while (it1.Next());
            }

            Householder h = new Householder(false);
            h.Decompose(ym);
            double[] res = new double[ym.RowsCount - ym.ColumnsCount];
            double[] b = new double[ym.ColumnsCount];
            h.LeastSquares(new RC(yy), new RC(b), new RC(res));
            double rss = 0;
            for (int i = 0; i < res.Length; ++i)
                rss += res[i] * res[i];

            Matrix R = UpperTriangularMatrix.Inverse(h.R);
            DiffuseConcentratedLikelihood cl = new DiffuseConcentratedLikelihood();

            int n = instance.Data.ObsCount;
            int nd = instance.DiffuseX != null ? instance.DiffuseX.Length : 0;
            int ncdiff = nd + (m_diffuse ? d : 0);
            double sigmasq = rss / (n - ncdiff);

            Matrix rcov = SymmetricMatrix.XXt(R);
            rcov.Mul(sigmasq);

            double dlldd = 0;
            RC dd = h.RDiagonal;
            if (m_diffuse)
            {
                for (int i = 0; i < d; ++i)
                    dlldd += Math.Log(Math.Abs(dd[i]));
            }
            for (int i = 0; i < nd; ++i)
                dlldd += Math.Log(Math.Abs(dd[d + instance.DiffuseX[i]]));
            dlldd *= 2.0;

            cl.SetRes(res);
            cl.SetB(b, rcov, b.Length);
            cl.Set(rss, results.LogDeterminant, dlldd, n, ncdiff);

            DefaultLikelihoodEvaluation<DiffuseConcentratedLikelihood> ret = new DefaultLikelihoodEvaluation<DiffuseConcentratedLikelihood>(cl);
            ret.UseLogLikelihood = !UseSsq;
            ret.UseML = UseML;
            return ret;
        }
    }
}
