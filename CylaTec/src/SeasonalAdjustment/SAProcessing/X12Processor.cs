/*
 * Adapts the X12 monitor to the generic processor interface. Each call first checks that the
 * specifications or results are the X12 types, returns null or false otherwise, and then delegates
 * to the single Monitor that the processor owns.
 */
using System;
using CylaTec.TimeSeries.SimpleTS.Data;
using CylaTec.SeasonalAdjustment.X12;
using CylaTec.SeasonalAdjustment.LORSAVAN;

namespace CylaTec.SeasonalAdjustment.SAProcessing {
	/// <summary>Processor for X12.</summary>
	public class X12Processor : ISAProcessor, IDisposable {
        /// <summary>Seasonal adjustment method name</summary>
        public const string DEF_METHOD = "X12";

        /// <summary>Version number</summary>
        public const string DEF_VERSION = "1.0.0.0";

        public String Method {
            get { return DEF_METHOD; }
        }

        public String Version {
            get { return DEF_VERSION; }
        }

        public ISeasonalAdjustment Process(TSData series, String sname, ISASpecification method) {
            CylaTec.SeasonalAdjustment.X12.Specification sp = method as CylaTec.SeasonalAdjustment.X12.Specification;
            if (sp == null) return null;
            return m_monitor.Process(series, sname, sp);
        }

        /// <summary>
        /// Both the point and the domain specification must be X12 specifications, or no new
        /// specification is created.
        /// </summary>
        public ISASpecification CreateMethod(SAItem info, TSDomain frozen, EstimationPolicyType policy) {
            CylaTec.SeasonalAdjustment.X12.Specification pointSpec = info.PointSpecification as CylaTec.SeasonalAdjustment.X12.Specification;
            if (pointSpec == null)
                return null;
            CylaTec.SeasonalAdjustment.X12.Specification domNew = info.DomainSpecification as CylaTec.SeasonalAdjustment.X12.Specification;
            if (domNew == null)
                return null;

            return m_monitor.NewSpecification(domNew, pointSpec, frozen, policy);
        }

        /// <summary>
        /// Refines the estimation specification from the RegArima pre-processing results when these
        /// exist; otherwise the estimation specification itself becomes the point specification.
        /// info.PointSpecification is written only when true is returned.
        /// </summary>
        public bool Update(SAItem info, ISeasonalAdjustment rslts) {
            X12Results xrslts = rslts as X12Results;
            if (xrslts == null)
                return false;
            CylaTec.SeasonalAdjustment.X12.Specification pointSpec = info.EstimationSpecification as CylaTec.SeasonalAdjustment.X12.Specification;
            if (pointSpec == null)
                return false;

            CylaTec.SeasonalAdjustment.X12.Specification spec = pointSpec;
            if (xrslts.PreProcessing != null) {
                spec = m_monitor.Update(pointSpec, xrslts.PreProcessing.RegArima);
            }
            if (spec == null)
                return false;
            info.PointSpecification = spec;
            return true;
        }

        /// <summary>
        /// Does nothing here; it is virtual so that subclasses can release their own resources.
        /// </summary>
        public virtual void Dispose() {
        }

        public CylaTec.SeasonalAdjustment.X12.Monitor Engine { get { return m_monitor; } }

        /// <summary>
        /// Created with the processor and exposed through Engine, so every call on one processor
        /// goes to the same monitor.
        /// </summary>
        CylaTec.SeasonalAdjustment.X12.Monitor m_monitor = new CylaTec.SeasonalAdjustment.X12.Monitor();
    }
}
