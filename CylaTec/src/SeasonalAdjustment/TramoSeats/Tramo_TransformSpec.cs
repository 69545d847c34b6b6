/*
 * Holds the settings of a transformation for the Tramo engine: function, factor, units flag and
 * period span. TransformSpecConverter wraps a spec and reads or writes its Lam and Fct through
 * properties tagged with engine parameter keys and defaults. IsDefault, Equals and Clone each
 * cover all four settings.
 */
using System;

using CylaTec.TimeSeries;

using CylaTec.SeasonalAdjustment.TramoSeats.C2Net;
using System.Xml.XPath;
using System.Xml.Serialization;

namespace CylaTec.SeasonalAdjustment.TramoSeats
{
	public class TransformSpec : ICloneable, IEquatable<TransformSpec>
	{
		public const Double DEF_FCT = 1.0;

		private bool m_units = false;
		private TransformationFunction m_fn = TransformationFunction.None;
		private TSPeriodSelector m_span = new TSPeriodSelector();
		private Double m_fct = DEF_FCT;

		public TransformSpec()
		{
		}

		public TSPeriodSelector Span
		{
			get { return m_span; }
			set 
			{ 
				// A null value calls All on the current selector instead of storing null, so this
				// setter never leaves m_span null.
				if(value == null)
				{
					m_span.All();
				} 
				else
				{
					m_span = value;
				}
			}
		}

		/// <summary>
		/// Lam encodes Auto, Log and None as -1, 0 and 1. Any other function set through Function
		/// makes the getter throw.
		/// </summary>
		public int Lam
		{
			get { 
				switch(m_fn)
				{
				case TransformationFunction.Auto: return -1;
				case TransformationFunction.Log:  return  0; 
				case TransformationFunction.None: return  1;
				default: 
					throw new TramoSeatsException("Unsupported function");
				}
			}
			set
			{
				switch(value)
				{
				case 0: m_fn = TransformationFunction.Log;  break;
				case 1: m_fn = TransformationFunction.None; break;
				case -1: m_fn = TransformationFunction.Auto; break;
				default:
					throw new TramoSeatsException("Unsupported function");
				}
			}
		}
	
		public TransformationFunction Function
		{
			get { return m_fn; }
			set { m_fn = value; }
		}

		public Double Fct
		{
			get { return m_fct; }
			set { m_fct = value; }
		}

		public bool Units
		{
			get { return m_units; }
			set { m_units = value; }
		}

		public bool IsDefault
		{
			get 
			{
				return 
					!m_units &&
					m_fn == TransformationFunction.None &&
					m_fct == DEF_FCT &&
					(m_span == null || m_span.Type == TSPeriodSelectionType.All);
			}
		}

		public Object Clone()
		{
			TransformSpec clone = new TransformSpec();
			if(m_span != null)
			{
				clone.m_span = (TSPeriodSelector)m_span.Clone();
			}
			clone.m_fct = m_fct;
			clone.m_fn = m_fn;
			clone.m_units = m_units;

			return clone;
		}

		public bool Equals(TransformSpec other)
		{
			// A null argument counts as equal only when this spec still has default settings.
			if(other == null) return IsDefault;
			return 
				m_fct == other.m_fct &&
				m_fn == other.m_fn &&
				m_units == other.m_units &&
				TSPeriodSelector.Equals(m_span, other.m_span);
		}		

		public static bool Equals(TransformSpec l, TransformSpec r)
		{
			// When both are null, reference equality returns true first. When only l is null,
			// r.Equals(l) returns r.IsDefault.
			if(l == r) return true;
			if(l != null) return l.Equals(r);
			else return r.Equals(l);
		}
	}

	/// <summary>
	/// Converts a specification to something that can be run with the Tramo Engine
	/// </summary>
	class TransformSpecConverter : SpecConverter<TransformSpec>
	{
		internal TransformSpecConverter(TransformSpec spec)
			: base(spec)
		{
		}

		/// <summary>
		/// The default of 1 matches Lam for TransformationFunction.None, which a new spec starts
		/// with.
		/// </summary>
		[TramoSeats(IParam.LAM,1)]
		public int Lam
		{
			get { return Core.Lam; }
			set { Core.Lam = value; }
		}

		[TramoSeats(DParam.FCT,TransformSpec.DEF_FCT)]
		public Double Fct
		{
			get { return Core.Fct; }
			set { Core.Fct = value; }
		}
	}
}
