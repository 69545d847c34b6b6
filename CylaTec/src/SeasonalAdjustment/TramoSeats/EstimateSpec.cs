/*
 * Holds estimation settings, a method flag, a tolerance and a bound, with copy and value
 * comparison. It also defines the generic converter that links a spec object to parameters. Saving
 * and spec building hand the converter itself to TramoSeatsAttribute. The derived converter
 * exposes TOL and UBP with their defaults and forwards them to the wrapped spec.
 */
using System;
using System.Collections.Generic;

namespace CylaTec.SeasonalAdjustment.TramoSeats
{
    public class EstimateSpec : ICloneable, IEquatable<EstimateSpec>
    {
        public const double DEF_TOL = 0.0001d;
        public const double DEF_UBP = 0.96d;

        private bool m_eml = true;
        private double m_tol = DEF_TOL;
        private double m_ubp = DEF_UBP;

        public EstimateSpec() { }

        /// <summary>
        /// Type 0 means EML; setting any other value, not only 1, turns EML off.
        /// </summary>
        public int Type
        {
            get { return m_eml ? 0 : 1; }
            set { m_eml = value == 0; }
        }

        public double Tol
        {
            get { return m_tol; }
            set 
            {
                // Accepted range is (0, 0.01]: 0.001 is stored, while 0 or 0.05 throws and leaves
                // the previous tolerance in place.
                if (value <= 0 || value > 1e-2)
                    throw new TramoSeatsException("Invalid Tol parameter");
                m_tol = value; 
            }
        }

        public double Ubp
        {
            get { return m_ubp; }
            set { m_ubp = value; }
        }

        public bool UseEML
        {
            get { return m_eml; }
            set { m_eml = value; }
        }

        public bool IsDefault
        {
            get { return m_eml && m_tol == DEF_TOL && m_ubp == DEF_UBP; }
        }

        #region ICloneable Members

        public object Clone()
        {
            EstimateSpec spec = new EstimateSpec();
            spec.m_eml = this.m_eml;
            spec.m_tol = this.m_tol;
            spec.m_ubp = this.m_ubp;
            return spec;
        }

        #endregion

        #region IEquatable<EstimateSpec> Members

        public bool Equals(EstimateSpec other)
        {
            // A null argument equals this spec only when it holds all defaults.
            if (other == null)
                return this.IsDefault;
            return m_eml == other.m_eml &&
                    m_tol == other.m_tol && m_ubp == other.m_ubp;
        }

        public static bool Equals(EstimateSpec l, EstimateSpec r)
        {
            // References are compared first; if only l is null, r is asked, so the result is true
            // exactly when r is default.
            if (l == r)
                return true;
            if (l != null)
                return l.Equals(r);
            return r.Equals(l);
        }

        #endregion
    }

    internal class SpecConverter<T> : ISpecConverter where T : class
    {
        /// <summary>
        /// Wrapped spec that derived converters read and write through; when null, Save and
        /// BuildSpec do nothing.
        /// </summary>
        internal readonly T Core;

        internal SpecConverter(T core)
        {
            this.Core = core;
        }

        public virtual bool Load(Dictionary<string, double> parameters)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// The domain argument is not used; the dictionary and the all flag go to
        /// TramoSeatsAttribute.GetProperties.
        /// </summary>
        public virtual void Save(Dictionary<string, double> parameters, CylaTec.TimeSeries.SimpleTS.Data.TSDomain domain, bool all)
        {
            if (this.Core == null)
                return;
            TramoSeatsAttribute.GetProperties(this, parameters, all);
        }

        public virtual void BuildSpec(C2Net.Spec spec, CylaTec.TimeSeries.SimpleTS.Data.TSDomain domain, CylaTec.TimeSeries.SimpleTS.Regression.TSContext context)
        {
            if (this.Core == null)
                return;
            TramoSeatsAttribute.BuildSpec(this, spec);
        }
    }

    internal class EstimaSpecConverter : SpecConverter<EstimateSpec>
    {
        internal EstimaSpecConverter(EstimateSpec spec)
            : base(spec)
        {
        }

        [TramoSeatsAttribute(C2Net.DParam.TOL, EstimateSpec.DEF_TOL)]
        public double TOL
        {
            get { return Core.Tol; }
            // Writes go through Tol validation, so an out-of-range value throws
            // TramoSeatsException.
            set { Core.Tol = value; }
        }

        [TramoSeatsAttribute(C2Net.DParam.UBP, EstimateSpec.DEF_UBP)]
        public double UBP
        {
            get { return Core.Ubp; }
            set { Core.Ubp = value; }
        }
    }
}
