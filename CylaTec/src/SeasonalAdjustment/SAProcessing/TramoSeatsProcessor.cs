/*
 * Adapts the TramoSeats engine to the generic seasonal-adjustment processor interface. Each call
 * casts the generic specification or result to its TramoSeats type and returns null or false when
 * the cast fails. Otherwise the call is delegated to a single Monitor, held for the processor's
 * lifetime, which Engine also exposes.
 */
using System;
using CylaTec.TimeSeries.SimpleTS.Regression;
using TRFSeasonalAdjustment=CylaTec.SeasonalAdjustment.TramoSeats;
using CylaTec.TimeSeries.SimpleTS.Data;

namespace CylaTec.SeasonalAdjustment.SAProcessing
{
    public class TramoSeatsProcessor
        : ISAProcessor, IDisposable
    {
        public const string DEF_METHOD = "TramoSeats";
        public const string DEF_VERSION = "1.0.0.0";

        /// <summary>
        /// Created once per processor and shared by Process, CreateMethod and Update.
        /// </summary>
        private TRFSeasonalAdjustment.Monitor m_monitor
            = new CylaTec.SeasonalAdjustment.TramoSeats.Monitor();

        #region ISAProcessor interface

        public string Method
        {
            get { return DEF_METHOD; }
        }

        public string Version
        {
            get { return DEF_VERSION; }
        }

        public ISeasonalAdjustment Process(
            TSData series,
            string sname,
            ISASpecification method)
        {
            TRFSeasonalAdjustment.Specification spec = method as
                TRFSeasonalAdjustment.Specification;
            if (spec == null)
            {
                return null;
            }
            return m_monitor.Process(series, sname, spec);
        }

        public ISASpecification CreateMethod(
            SAItem info,
            TSDomain frozen,
            EstimationPolicyType policy)
        {
            // Both the point and the domain specification must be TramoSeats specifications; if
            // either is not, no specification is built.
            TRFSeasonalAdjustment.Specification pre = info.PointSpecification as
                TRFSeasonalAdjustment.Specification;
            if (pre == null)
            {
                return null;
            }
            TRFSeasonalAdjustment.Specification frz = info.DomainSpecification as
                TRFSeasonalAdjustment.Specification;
            if (frz == null)
            {
                return null;
            }
            // The domain specification is passed first, then the point specification, then the
            // frozen domain and the policy.
            return m_monitor.NewSpecification(frz, pre, frozen, policy);
        }

        public bool Update(SAItem info, ISeasonalAdjustment rslts)
        {
            TRFSeasonalAdjustment.TramoSeatsResults result = rslts as
                TRFSeasonalAdjustment.TramoSeatsResults;
            if (result == null)
            {
                return false;
            }

            // The estimation specification is read here, but the result is written into
            // PointSpecification.
            TRFSeasonalAdjustment.Specification spec = info.EstimationSpecification as
                TRFSeasonalAdjustment.Specification;
            if (spec == null)
            {
                return false;
            }

            // Only the RegArima part of the preprocessing results is passed to the monitor.
            TRFSeasonalAdjustment.Specification pspec = m_monitor.Update(spec,
                result.PreProcessing.RegArima);

            if (pspec == null)
            {
                return false;
            }

            // info changes only when every step succeeds; each false return leaves it untouched.
            info.PointSpecification = pspec;

            return true;
        }

        #endregion

        /// <summary>
        /// Empty and virtual; derived classes may override it.
        /// </summary>
        public virtual void Dispose()
        { }

        public CylaTec.SeasonalAdjustment.TramoSeats.Monitor Engine
        {
            get { return m_monitor; }
        }

    }
}
