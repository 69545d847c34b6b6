/*
 * Computes a t-statistic for each outlier kind at each defined position by using a TrenchSolver
 * built from the regression-ARIMA model. calc first builds the solver and estimates residuals for
 * a MAD scale, then dispatches each outlier kind to a routine. Each routine builds the differenced
 * outlier pattern, records the indices of its nonzero entries, and asks a solver for the t-stat at
 * every position allowed by IsDefined.
 */
using System;
using CylaTec.Arima.Estimation;
using CylaTec.Data;

namespace CylaTec.TimeSeries.SimpleTS.Regression.Outliers
{
    public class TrenchSingleOutlierDetector : AbstractSingleOutlierDetector
    {
        // property: Threshold value.
        private double m_threshold = 1.0E-6d;

        private TrenchSolver m_solver;

        /// <summary>
        /// Any exception from construction, estimation or t-stat computation makes the detection
        /// report false instead of propagating.
        /// </summary>
        protected override bool calc()
        {
            try
            {
                m_solver = new TrenchSolver(Model);
                calcYL();
                processOutliers();
                return true;
            }
            catch
            {
                return false;
            }
        }

        // Compute the t-stats for each kind of outlier.
        private void processOutliers()
        {
            // Transitory changes always use their own coefficient. With differencing (d greater
            // than 0), every other kind goes to the default routine. Without differencing, level
            // shifts and seasonal outliers share one differenced copy of the solver, which is
            // created lazily the first time it is needed.
            int d = Model.DifferencingFilter.Degree;
            TrenchSolver rtsp_last = null;
            // For each outlier...
            for (int i = 0; i < OutliersKindCount; i++)
            {
                IOutlierFactory factory = this.OutliersKind(i);
                TransitoryChangeFactory tc = factory as TransitoryChangeFactory;
                if (tc != null)
                    processtcOutlier(i, tc.Coefficient);
                else if (d > 0)
                    processdefOutlier(i);
                else if (factory is LevelShiftFactory || factory is SeasonalOutlierFactory)
                {
                    if (rtsp_last == null)
                    {
                        rtsp_last = new TrenchSolver(m_solver);
                        rtsp_last.Difference();
                    }
                    processstOutlier(rtsp_last, i);
                }
                else
                    processdefOutlier(i);
            }
        }

        // Calculate the MLE (concentrated llh).
        private void calcYL()
        {
            ConcentratedLikelihoodEstimation cmle = new ConcentratedLikelihoodEstimation(new ModifiedLjungBoxFilter());
            cmle.Estimate(Model);
            // calcMAD receives the residuals together with the offset ARCount+MACount.
            calcMAD(new RC(cmle.Residuals, Model.Arma.ARCount + Model.Arma.MACount, cmle.Residuals.Length, 1));
        }

        // Costruct the vector in case of outlier of default type.
        private void processdefOutlier(int io)
        {
            int n = Model.Y.Length;
            int d = Model.DifferencingFilter.Degree;
            // The pattern is built over n+d points, starting at Domain[d], so that the
            // differencing filter leaves a vector covering the n model observations.
            double[] data = new double[n + d];
            IOutlierVariable outlier = this.OutliersKind(io).Create(Domain[d]);
            outlier.Data(Domain.Start, new RC(data));
            // Linearize.
            double[] u = Model.DifferencingFilter.Filter(data);
            // Select the non-zero positions.
            int cnt = 0;
            int i;
            // Two passes size and fill kk, for example u = [0, 0.5, -0.5, 0] gives kk = [1, 2].
            // The solver then receives only those indices.
            for (i = 0; i < n; i++)
                if (Math.Abs(u[i]) > m_threshold)
                    cnt++;
            int[] kk = new int[cnt];
            int k = 0;
            for (i = 0; i < n; i++)
                if (Math.Abs(u[i]) > m_threshold)
                    kk[k++] = i;
            // Calculate t-stat.
            for (int j = 0; j < n; j++)
                if (this.IsDefined(j, io))
                    this.setT(j, io, m_solver.TStat(d, j, u, kk));
        }

        // Costruct the vector in case of transitory change outlier.
        private void processtcOutlier(int io, double delta)
        {
            int n = Model.Y.Length;
            int d = Model.DifferencingFilter.Degree;
            // rtsp1 is a copy of the main solver, differenced with the transitory-change
            // coefficient.
            double[] data = new double[n + d];
            IOutlierFactory factory = this.OutliersKind(io);
            TrenchSolver rtsp1 = new TrenchSolver(m_solver);
            rtsp1.Difference(delta);
            int[] kk = null;
            double[] u = null;
            for (int i = 0; i < n; i++)
            {
                // The pattern is rebuilt only at position d and at defined positions before d.
                // Later positions reuse the vector built at d and pass their own index to TStat,
                // while positions up to d use offset 0.
                if (i == d || (this.IsDefined(i, io) && i < d))
                {
                    IOutlierVariable outlier = factory.Create(Domain[i]);
                    outlier.Data(Domain.Start, new RC(data));
                    // Linearize.
                    u = Model.DifferencingFilter.Filter(data);
                    RC rc = new RC(u);
                    rc.Difference(delta);
                    // Select the non-zero positions.
                    int cnt = 0;
                    int m;
                    for (m = 0; m < n; m++)
                        if (Math.Abs(u[m]) > m_threshold)
                            cnt++;
                    kk = new int[cnt];
                    int k = 0;
                    for (m = 0; m < n; m++)
                        if (Math.Abs(u[m]) > m_threshold)
                            kk[k++] = m;
                }
                // Calculate t-stat.
                if (this.IsDefined(i, io))
                    if (i <= d)
                        this.setT(i, io, rtsp1.TStat(0, 0, u, kk));
                    else
                        this.setT(i, io, rtsp1.TStat(d, i, u, kk));
            }
        }

        // Costruct the vector in case of outlier with stable effect.
        private void processstOutlier(TrenchSolver solver, int io)
        {
            // This routine runs only without differencing, so the pattern covers exactly n points
            // from Domain.Start, and the supplied differenced solver evaluates it at each defined
            // position l.
            int n = Model.Y.Length;
            double[] data = new double[n];
            IOutlierVariable outlier = this.OutliersKind(io).Create(Domain.Start);
            outlier.Data(Domain.Start, new RC(data));
            double[] u = Model.DifferencingFilter.Filter(data);
            RC rc = new RC(u);
            rc.Difference();
            int cnt = 0;
            int l;
            for (l = 0; l < n; l++)
                if (Math.Abs(u[l]) > m_threshold)
                    cnt++;
            int[] kk = new int[cnt];
            int k = 0;
            for (l = 0; l < n; l++)
                if (Math.Abs(u[l]) > m_threshold)
                    kk[k++] = l;
            for (l = 0; l < n; l++)
                if (this.IsDefined(l, io))
                    this.setT(l, io, solver.TStat(0, l, u, kk));
        }
    }
}
