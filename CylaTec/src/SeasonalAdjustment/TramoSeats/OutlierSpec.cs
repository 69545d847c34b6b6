/*
 * Holds the outlier-detection settings: accepted outlier types, critical value, TC decay ratio,
 * exact-ML flag and period span. It also maps these settings to and from numbered parameters.
 * OutlierSpec checks each setting when it is assigned, copies itself through its copy constructor
 * and Clone, and compares types without regard to order. OutlierSpecConverter wraps an OutlierSpec
 * as Core and exposes its settings as integer and double codes on TramoSeatsAttribute-tagged
 * properties. In Save and BuildSpec it writes the span as INT1/INT2 offsets before the base class
 * writes the rest.
 */
using System;
using System.Collections.Generic;
using CylaTec.TimeSeries.SimpleTS.Data;
using CylaTec.TimeSeries.SimpleTS.Regression;
using CylaTec.TimeSeries;
using CylaTec.SeasonalAdjustment.TramoSeats.C2Net;
using OutlierType = CylaTec.TimeSeries.SimpleTS.Regression.OutlierType;

namespace  CylaTec.SeasonalAdjustment.TramoSeats
{
	public class OutlierSpec : ICloneable, IEquatable<OutlierSpec>
	{
		/// <summary>
		/// Default value for the delta T/C <br/>
		/// Used for specificaiton of outlier detection
		/// </summary>
		public const double DEF_DELTATC = 0.7;

		private bool m_eml;
		private double m_cv;
		/// <summary>
		/// Insertion order is kept. Add skips duplicates, but the Types setter and AddRange append
		/// whatever they are given.
		/// </summary>
		private List<OutlierType> m_types = new List<OutlierType>(4);
		private double m_tc = DEF_DELTATC;
		private TSPeriodSelector m_sel = new TSPeriodSelector();

		public OutlierSpec() { }

		/// <summary>
		/// Copies every setting. The type list is copied element by element and the selector is
		/// cloned rather than shared. If the source selector is null, the new spec keeps the
		/// selector it built itself.
		/// </summary>
		public OutlierSpec(OutlierSpec spec)
		{
			m_types.AddRange(spec.m_types);
			m_cv = spec.m_cv;
			m_eml = spec.m_eml;
			if(spec.m_sel != null)
			{
				m_sel = (TSPeriodSelector)spec.m_sel.Clone();
			}
			m_tc = spec.m_tc;
		}

		/// <summary>
		/// Accepted outliers
		/// </summary>
		public OutlierType[] Types
		{
			set
			{
				// The setter replaces the whole list. A null array leaves no types, which makes
				// IsUsed false.
				m_types.Clear();
				if(value != null)
				{
					foreach(OutlierType o in value)
					{
						m_types.Add(o);
					}
				}
			}
			get
			{
				// An empty list reads as null, not as an empty array. The converter's AIO and
				// IATIP getters test for that null.
				return (m_types.Count > 0 ? m_types.ToArray() : null);
			}
		}

		public void ClearTypes()
		{
			m_types.Clear();
		}

		public bool Contains(OutlierType type)
		{
			return m_types.Contains(type);
		}

		public void Add(OutlierType type)
		{
			if(!m_types.Contains(type))
			{
				m_types.Add(type);
			}
		}

		public void AddRange(IEnumerable<OutlierType> types)
		{
			m_types.AddRange(types);
		}

		/// <summary>
		/// Decay ratio (between 0.0 and 1.0)
		/// </summary>
		public double DeltaTC
		{
			set
			{
				// Zero is accepted along with the range [0.3, 1.0). For example, 0.7 and 0.0 pass,
				// while 0.2 and 1.0 throw TramoSeatsException.
				if(value != 0.0 && (value < 0.3 || value >= 1.0))
				{
					throw new TramoSeatsException("TC should belong to [0.3, 1.0[");
				}
				m_tc = value;
			}
			get
			{
				return m_tc;
			}
		}

		/// <summary>
		/// Critical value
		/// </summary>
		public double CriticalValue
		{
			set
			{
				// Zero passes, as does any value of at least 2.0; 1.5 throws. Zero is also the
				// value IsDefault expects.
				if(value != 0.0 && value < 2.0)
				{
					throw new TramoSeatsException("Critical value should by greater than 2.0");
				}
				m_cv = value;
			}
			get
			{
				return m_cv;
			}

		}
		
		/// <summary>
		/// Perdiod selection
		/// </summary>
		public TSPeriodSelector Span
		{
			set
			{
				// A null value does not clear the field. It resets the current selector to All in
				// place, so the field keeps its object and anyone already holding that object sees
				// the change.
				if(value == null)
				{
					m_sel.All();
					return;
				}
				m_sel = value;
			}
			get
			{
				return m_sel; 
			}
		}

		/// <summary>
		/// Use exact ml
		/// </summary>
		public bool UseEML
		{
			set
			{
				m_eml = value;
			}
			get
			{
				return m_eml;
			}
		}

		public bool IsDefault
		{
			get
			{
				// True only when every setting is at its initial state: no types, zero critical
				// value, no exact ML, a span that is absent or covers all periods, and
				// DEF_DELTATC.
				return !m_eml && m_cv == 0 && m_types.Count == 0
						      && (m_sel == null || TSPeriodSelectionType.All == m_sel.Type)
						      && m_tc == DEF_DELTATC;
			}
		}

		public bool IsUsed
		{
			get
			{
				// Only the type list decides whether detection is active; the other settings play
				// no part.
				return m_types.Count > 0;
			}
		}

		#region ICloneable Members

		public object Clone()
		{
			return new OutlierSpec(this);
		}

		#endregion

		#region IEquatable<OutlierSpec> Members

		public bool Equals(OutlierSpec other)
		{
			//
			// Null == default spec
			//
			if(other == null)
			{
				// A null spec compares equal to any spec with no outlier types, whatever its other
				// settings.
				return !IsUsed;
			}

			if(m_types.Count != other.m_types.Count)
			{
				return false;
			}

			// With equal counts, each type must also appear in the other list, so order does not
			// matter: [AO, LS] equals [LS, AO].
			foreach(OutlierType t in m_types)
			{
				if(!other.m_types.Contains(t))
				{
					return false;
				}
			}
			return m_cv == other.m_cv && m_eml == other.m_eml
				&& TSPeriodSelector.Equals(m_sel, other.m_sel) && m_tc == other.m_tc;
		}

		/// <summary>
		/// Equals overload
		/// </summary>
		/// <param name="l"></param>
		/// <param name="r"></param>
		/// <returns></returns>
		public static bool Equals(OutlierSpec l, OutlierSpec r)
		{
			// Covers both the case where both are null and the case of the same instance.
			if(l == r)
			{
				return true;
			}
			if(l != null)
			{
				return l.Equals(r);
			}
			// Reached only when l is null and r is not. Through the null rule above, it gives
			// !r.IsUsed.
			return r.Equals(l);
		}
		#endregion
	}

	internal class OutlierSpecConverter : SpecConverter<OutlierSpec>
	{
		public OutlierSpecConverter(OutlierSpec spec)
			: base(spec)
		{
		}

		/// <summary>
		/// Reads and writes go straight to DeltaTC, so invalid values throw from its setter.
		/// </summary>
		[TramoSeatsAttribute(DParam.DELTATC, OutlierSpec.DEF_DELTATC)]
		public double DELTATC
		{
			get { return Core.DeltaTC; }
			set { Core.DeltaTC = value; }
		}

		[TramoSeatsAttribute(IParam.AIO, 0)]
		public int AIO
		{
			get
			{
				OutlierType[] types = Core.Types;
				if(types == null)
				{
					return 0;
				}
				// AO+LS reads as 3 and AO+TC reads as 1. Any other non-empty set, including all
				// three types or a single type, reads as 2.
				bool ao = Contains(types, OutlierType.AO);
				bool ls = Contains(types, OutlierType.LS);
				bool tc = Contains(types, OutlierType.TC);
				if(ao && ls && !tc)
				{
					return 3;
				}
				else if(ao && tc && !ls)
				{
					return 1;
				}
				return 2;
			}
			set
			{
				// Types are cleared first, so any value other than 1, 2 or 3 (for example 0)
				// leaves no types and switches detection off.
				Core.ClearTypes();
				if(value == 1)
				{
					Core.Add(OutlierType.AO);
					Core.Add(OutlierType.TC); 
				}
				else if(value == 2)
				{
					Core.Add(OutlierType.AO);
					Core.Add(OutlierType.TC);
					Core.Add(OutlierType.LS);
				}
				else if(value == 3)
				{
					Core.Add(OutlierType.AO);
					Core.Add(OutlierType.LS);
				}
			}
		}

		[TramoSeatsAttribute(IParam.IMVX, 0)]
		public int IMVX
		{
			get
			{
				if(!Core.UseEML)
				{
					return 0;
				}
				return 1;
			}
			set
			{
				// Any nonzero code turns exact ML on.
				Core.UseEML = (value != 0);
			}
		}

		[TramoSeatsAttribute(DParam.VA, 0.0)]
		public double VA
		{
			get
			{
				return Core.CriticalValue;
			}
			set
			{
				Core.CriticalValue = value;
			}
		}

		private bool Contains(OutlierType[] types, OutlierType type)
		{
			for(int i = 0; i < types.Length; ++i)
			{
				if(types[i] == type)
				{
					return true;
				}
			}
			return false;
		}

		[TramoSeatsAttribute(IParam.IATIP, 0)]
		public int IATIP
		{
			get
			{
				// Returns 1 when at least one type is accepted, because Types is null for an empty
				// list.
				if(Core.Types != null)
				{
					return 1;
				}
				return 0;
			}
			set
			{
			}
		}

		public override void Save(Dictionary<string, double> parameters, TSDomain domain, bool all)
		{
			if(Core == null)
			{
				return;
			}

			//
			// INTx are handled manually
			//
			if(domain != null && Core.Span != null)
			{
				// Example: over a 100-period domain, a span selecting periods 12 through 89 gives
				// offs 12 and offe -10. That writes INT1 = 13 (a one-based start) and INT2 = -10.
				// A span matching the domain adds neither.
				TSDomain dOut = domain.Select(Core.Span);
				if(dOut.Length == 0)
				{
					// An empty selection returns before base.Save, so none of the other outlier
					// parameters are written either.
					return;
				}
				int offs = dOut.Start - domain.Start;
				int offe = dOut.LastPeriod - domain.LastPeriod;
				if(offs != 0)
				{
					parameters.Add("INT1", offs + 1);
				}
				if(offe != 0)
				{
					parameters.Add("INT2", offe);
				}
			}
			// The base class writes the attribute-tagged properties after the span offsets are in
			// place.
			base.Save(parameters, domain, all);
		}

		public override void BuildSpec(Spec spec, TSDomain domain, TSContext context)
		{
			if(Core == null)
			{
				return;
			}

			//
			// INTx are handled manually
			//
			if(domain != null && Core.Span != null)
			{
				// Same span handling as Save, but the offsets go into the Spec as INT1 and INT2,
				// and an empty selection skips base.BuildSpec.
				TSDomain dOut = domain.Select(Core.Span);
				if(dOut.Length == 0)
				{
					return;
				}
				int offs = dOut.Start - domain.Start;
				int offe = dOut.LastPeriod - domain.LastPeriod;
				if(offs != 0)
				{
					spec.Add(IParam.INT1, offs + 1);
				}
				if(offe != 0)
				{
					spec.Add(IParam.INT2, offe);
				}
			}
			base.BuildSpec(spec, domain, context);
		}
	}
}
