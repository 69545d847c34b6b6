#region using CylaTec namespaces
using CylaTec.Information;
using CylaTec.TimeSeries.SimpleTS.Analysis;
using CylaTec.TimeSeries.SimpleTS.Data;
using CylaTec.TimeSeries.SimpleTS.Regression;
#endregion

namespace CylaTec.SeasonalAdjustment.X12
{
    #region class X12Processing
    /// <summary>
    /// Implementation of the ITSDataProcessing that uses the X12-Net library to compute the results.
    /// This class provides the basic functions to apply the X12-Net library to a time series and
    /// the information set.
    /// </summary>
    public class X12Processing : ITSDataProcessing<X12Results>, ITSDataProcessing<ISeasonalAdjustment>, ITSDataProcessing<ITSDataOutput>
    {
        #region Members (public)
        /// <summary>
        /// Process the time series information.
        /// </summary>
        /// <param name="domain">TSDomain of the processed information.</param>
        /// <returns></returns>
        public X12Results Process(TSDomain domain)
        {
            // The series is cut to the requested domain before each run, so moving windows reuse
            // one full series.
            TSData s = m_ts.FitToDomain(domain);

            // Every call goes through the single monitor held by this instance, so calls on one
            // instance run one after another in the same session.
            return m_monitor .Process(s, string.Empty, m_spec);
        }
        #endregion

        #region ITSDataProcessing Implementation
        ITSDataOutput ITSDataProcessing<ITSDataOutput>.Process(TSDomain domain)
        {
            return Process(domain);
        }
        ISeasonalAdjustment ITSDataProcessing<ISeasonalAdjustment>.Process(TSDomain domain)
        {
            return Process(domain);
        }
        #endregion

        #region Constructor

        /// <summary>
        /// The series and the specification are stored by reference. Later changes to them affect
        /// later Process calls.
        /// </summary>
        public X12Processing(TSData ts, Specification spec)
        {
            m_ts = ts;
            m_spec = spec;

        }
        #endregion


        #region Members (private)
        /// <summary>
        /// Time series under analysis.
        /// </summary>
        private TSData m_ts;
        /// <summary>
        /// Processing specification
        /// </summary>
        private Specification m_spec;
        /// <summary>
        /// Monitoring session.
        /// </summary>
        private Monitor m_monitor = new Monitor();
        #endregion
    }

    #endregion
}
