/*
 * Describes one moving-holiday regressor: its type, duration W, pretest choice and an optional
 * change of regime. It also supplies cloning and value equality, including an order-independent
 * comparison of whole lists of specs, so callers can copy specs and compare regression setups.
 */
using System;
using System.Collections.Generic;

namespace CylaTec.SeasonalAdjustment.LORSAVAN
{
	[Serializable]
	public class MovingHolidaySpec: ICloneable, IEquatable<MovingHolidaySpec>
	{
		private ChangeOfRegimeSpec m_changeofregime;
	    private Int32 m_w;
	    private RegressionTestType m_test;
	    private MovingHolidayType m_type;
	
	    /// <summary>
	    /// Builds an Easter spec with W of 8. The last assignment overrides the earlier one, so
	    /// pretest true gives Add and false gives None.
	    /// </summary>
	    public static MovingHolidaySpec EasterSpec(Boolean pretest)
		{
			MovingHolidaySpec easter=new MovingHolidaySpec();
			easter.AICTest = RegressionTestType.Add;
			easter.Type = MovingHolidayType.Easter;
			easter.W = 8;
			easter.AICTest = pretest?RegressionTestType.Add:RegressionTestType.None;
			return easter;
		}
	
		public MovingHolidaySpec ()
		{
		}


		public MovingHolidayType Type
		{
			get
			{
				return m_type;
			}
			set
			{
				m_type = value;
			}
		}
		public Int32 W
		{
			get
			{
				return m_w;
			}
			set
			{
				m_w = value;
			}
		}
		public ChangeOfRegimeSpec ChangeOfRegime
		{
			get
			{
				return m_changeofregime;
			}
			set
			{
				m_changeofregime=value;
			}
		}
		
		public RegressionTestType AICTest
		{
			get
			{
				return m_test;
			}
			set
			{
				m_test=value;
			}
		}
		#region ICloneable Members
		
		/// <summary>
		/// Value fields are copied directly, and the change-of-regime spec is cloned only when
		/// present. A null stays null, and the clone never shares that spec with the original.
		/// </summary>
		public object Clone()
		{
			MovingHolidaySpec clone=new MovingHolidaySpec();
			clone.m_w=m_w;
			clone.m_type=m_type;
			clone.m_test=m_test;
			if (m_changeofregime!=null)
			{
				clone.m_changeofregime=(ChangeOfRegimeSpec)m_changeofregime.Clone();
			}
			return clone;
		}
		
		#endregion
		
		#region IEquatable<MovingHolidaySpec> Members
		public Boolean Equals(MovingHolidaySpec other)
		{
			if (other == null)
			{
				return false;
			}

			// All four fields must match, and the change-of-regime specs are compared through the
			// static ChangeOfRegimeSpec.Equals.
			return ChangeOfRegimeSpec.Equals(m_changeofregime, other.m_changeofregime) &&
				   m_test == other.m_test                                              &&
				   m_type == other.m_type                                              &&
				   m_w == other.m_w;
		}

		/// <summary>
		/// The same reference, including both null, counts as equal. Otherwise the non-null side
		/// decides, so exactly one null yields false through Equals(null).
		/// </summary>
		public static Boolean Equals(MovingHolidaySpec l, MovingHolidaySpec r)
		{
			if (Object.ReferenceEquals(l, r))
			{
				return true;
			}
			if (l != null)
			{
				return l.Equals(r);
			}
			return r.Equals(l);
		}
		
		/// <summary>
		/// Compares the lists as multisets, and a null list equals an empty one. Each spec in l
		/// claims the first still-unclaimed equal spec in r, so duplicates must pair one to one: l
		/// = {A, A} against r = {A, B} claims r[0] for the first A, finds nothing for the second
		/// and returns false.
		/// </summary>
		public static Boolean Equals(IList<MovingHolidaySpec> l, IList<MovingHolidaySpec> r)
		{
			if(Object.ReferenceEquals(l, r))
			{
				return true;
			}
			if(l == null)
			{
				return r.Count == 0;
			}
			if(r == null)
			{
				return l.Count == 0;
			}
			if(l.Count != r.Count)
			{
				return false;
			}
			Boolean[] matches = new Boolean[l.Count];
			foreach(MovingHolidaySpec s in l)
			{
				Int32 pos = 0;
				for(; pos < matches.Length; pos++)
				{
					if(matches[pos] == false)
					{
						if(s.Equals(r[pos]))
						{
							matches[pos] = true;
							break;
						}
					}
				}
				// pos only reaches Length when the scan ended without a break, that is, when no
				// unclaimed match was found.
				if(pos == matches.Length)
				{
					return false;
				}
			}
			return true;
		}
		#endregion
	}
}
