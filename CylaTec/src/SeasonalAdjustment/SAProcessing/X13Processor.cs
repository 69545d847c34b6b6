using System;
using CylaTec.TimeSeries.SimpleTS.Data;
using CylaTec.SeasonalAdjustment.X13;
using log4net;

namespace CylaTec.SeasonalAdjustment.SAProcessing {
    /// <summary>
    /// Defines a default seasonal adjustment process that uses X13.
    /// </summary>
    public class X13Processor : ISAProcessor, IDisposable {
        public const string DEF_METHOD = "X13";
        public const string DEF_VERSION = "1.0.0.0";
        Monitor m_monitor = new Monitor();

        #region ISAProcessor Members
        public string Method {
            get { return DEF_METHOD; }
        }

        public string Version {
            get { return DEF_VERSION; }
        }

        /// <summary>
        /// Perfoms the process of calculating seasonal adjustment component series.
        /// <paramref name="method">The specification of the seasonal adjustment process.</paramref>
        /// <returns>An <seealso cref="ISeasonalAdjustment"/> containing the component series.</returns>
        /// </summary>
        public ISeasonalAdjustment Process(TSData series, string sname, ISASpecification method) {
            Specification s = method as Specification;
            // Any other ISASpecification type yields null rather than an exception.
            if (s == null) return null;
            return m_monitor.Process(series, sname, s);
        }

        /// <summary>
        /// Creates a new specification based on the information in <paramref name="info"/>,
        /// and the flags set.
        /// </summary>
        public ISASpecification CreateMethod(SAItem info, TSDomain frozen, EstimationPolicyType policy) {
            // Both the point and domain specifications must be Specification; otherwise no new
            // specification is built.
            var initial = info.PointSpecification as Specification;
            if (initial == null) return null;
            var estimation = info.DomainSpecification as Specification;
            if (estimation == null) return null;
            return m_monitor.NewSpecification(estimation, initial, frozen, policy);
        }

        /// <summary>
        /// Returns false without changing info when the results are not X13Results, when the
        /// estimation specification is not a Specification, or when the monitor produces nothing.
        /// </summary>
        public bool Update(SAItem info, ISeasonalAdjustment rslts) {
            X13Results results = rslts as X13Results;
            if (results == null) return false;
            var estimation = info.EstimationSpecification as Specification;
            if (estimation == null) return false;
            var s = m_monitor.Update(estimation, results.PreProcessing.RegArima);
            if (s == null) return false;
            // PointSpecification is replaced only after the monitor has produced a specification.
            info.PointSpecification = s;
            return true;
        }
        #endregion
        #region IDisposable Members
        public virtual void Dispose() {
        }
        #endregion

        public Monitor Engine {
            get { return m_monitor; }
        }
    }
}
