using System;

using CylaTec.TimeSeries.SimpleTS.Data;
using CylaTec.TimeSeries.SimpleTS.Calendars;

namespace CylaTec.SeasonalAdjustment.LORSAVAN
{
	/// <summary>
	/// Summary description for TransformSpec.
	/// </summary>
	[Serializable]
	public class TransformSpec: ICloneable, IEquatable<TransformSpec>
	{
		/// <summary>
		/// Default AICDiff value according to U.S. Census Bureau unpublished
		/// specification for TransformSpec
		/// </summary>
		public const double DEF_AICDIFF = -2.0;

		public TransformSpec()
		{
			// m_function and m_adjust have default 0
		}
		public TransformSpec(TransformSpec spec)
		{
			// Prior factor specs are shared by reference, not cloned.
			m_adjust = spec.m_adjust;
			m_aicdiff = spec.m_aicdiff;
			m_const = spec.m_const;
			m_function = spec.m_function;
			m_power = spec.m_power;
			if(spec.m_pprior != null)
				m_pprior = spec.m_pprior;
			if(spec.m_tmpprior != null)
				m_tmpprior = spec.m_tmpprior;
		}

		/// <summary>
		/// Determines the adjust variable
		/// </summary>
		public LengthOfPeriodType Adjust
		{
			get
			{
				return m_adjust;
			}
			set
			{ 
				m_adjust = value;
			}
		}

		/// <summary>
		/// The AICDiff parameter of the specification
		/// </summary>
		public double AICDiff
		{
			get
			{
				return m_aicdiff;
			}
			set
			{
				m_aicdiff = value;
			}
		}

		/// <summary>
		/// The permanent prior factor
		/// </summary>
		public PriorFactorSpec PermanentPriorFactor
		{
			get
			{
				return m_pprior;
			}
			set
			{
				m_pprior = value;
				// Assigning a prior factor sets its Mode, so the same object cannot stay both
				// permanent and temporary.
				if(m_pprior != null)
					m_pprior.Mode = OperationMode.Permanent;
			}
		}

		/// <summary>
		/// The const term of the function
		/// </summary>
		public double Const
		{
			get
			{
				return m_const;
			}
			set
			{
				m_const = value;
			}
		}

		/// <summary>
		/// The function picked by the specification
		/// </summary>
		public TransformationFunction Function
		{
			get
			{
				return m_function;
			}
			set
			{
				m_function = value;
			}
		}

		/// <summary>
		/// Retrieves the power of the transform function. 1.0 implies
		/// no transformation. 0.5 implies square-root and 0.0 implies log.
		/// -1.0 implies reciprocal transformation.
		/// </summary>
		public double Power
		{
			get
			{
				// For functions other than BoxCox the stored power is ignored, and a fixed value
				// is derived from the function instead.
				if(m_function == TransformationFunction.BoxCox)
					return m_power;
				else if(m_function == TransformationFunction.Log)
					return 0.0;
				else if(m_function == TransformationFunction.Sqrt)
					return 0.5;
				return 1.0;
			}
			set
			{
				m_power = value;
			}
		}

		/// <summary>
		/// The temporary prior factor
		/// </summary>
		public PriorFactorSpec TemporaryPriorFactor
		{
			get
			{
				return m_tmpprior;
			}
			set
			{
				m_tmpprior = value;
				if(m_tmpprior != null)
					m_tmpprior.Mode = OperationMode.Temporary;
			}
		}
		
		/// <summary>
		/// Retrieves whether the current Object is a default Object. Warning - this Object is not
		/// necessarily equal to the default constructed Object
		/// </summary>
		public bool IsDefault
		{
			get
			{
				// m_power is not checked, so a spec that differs only in power still counts as
				// default.
				if(0 != m_adjust)
					return false;
				if(DEF_AICDIFF != m_aicdiff)
					return false;
				if(0.0 != m_const)
					return false;
				if(m_function != 0)
					return false;
				if(null != m_pprior)
					return false;
				if(null != m_tmpprior)
					return false;
				return true;
			}
		}

		public Object Clone()
		{
			return new TransformSpec(this);
		}

		public bool Equals(TransformSpec other)
		{
			// A null argument counts as equal when this spec is default.
			if(other == null)
				return IsDefault;
			return m_adjust == other.m_adjust &&
				m_aicdiff == other.m_aicdiff &&
				m_const == other.m_const &&
				m_function == other.m_function &&
				m_power == other.m_power &&
				PriorFactorSpec.Equals(m_pprior, other.m_pprior) &&
				PriorFactorSpec.Equals(m_tmpprior, other.m_tmpprior);
		}

		public static bool Equals(TransformSpec l, TransformSpec r)
		{
			// Both null, or the same reference, returns true.
			if(l == r)
				return true;
			if(l != null)
				return l.Equals(r);
			else
				return r.Equals(l);
		}

		private TransformationFunction m_function = 0;
		private LengthOfPeriodType m_adjust = 0;
		private PriorFactorSpec m_tmpprior = null;
		private PriorFactorSpec m_pprior = null;
		private double m_const = 0.0;
		private double m_aicdiff = DEF_AICDIFF;
		private double m_power = 1.0;
	}
}
