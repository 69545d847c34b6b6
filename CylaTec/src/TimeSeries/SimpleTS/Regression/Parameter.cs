using System;
using System.Text;

namespace CylaTec.TimeSeries.SimpleTS.Regression
{
	/// <summary>
	/// Represents a regression parameter :
	/// <list type="bullet">
	///		<item> <description> value : the value of the parameter to estimate </description> </item>
	///		<item> <description> stde : the standard error of thie regression parameter </description> </item>
	///		<item> <description> type : set the type of the parameter :
	///			<list type="bullet">
	///				<item><description>fixed</description></item>
	///				<item><description>estimate</description></item>
	///				<item><description>undefined</description></item>
	///			</list>
	///		</description> </item>
	/// </list>
	/// </summary>
	public class Parameter : ICloneable, IEquatable<Parameter>
	{
		private double m_value;
		private double m_stde;
		private ParameterType m_type;

		/// <summary>
		/// A null array, or one whose entries are all null or undefined, counts as default.
		/// </summary>
		public static bool IsDefault(Parameter[] p)
		{
			if(p == null)
			{
				return true;
			}
			for(int i = 0; i < p.Length; ++i)
			{
				if(p[i] != null && p[i].m_type != ParameterType.Undefined)
				{
					return false;
				}
			}
			return true;
		}

		public static bool IsZero(Parameter[] p)
		{
			if(p == null)
			{
				return true;
			}
			for(int i = 0; i < p.Length; ++i)
			{
				if(p[i] != null && p[i].m_value != 0)
				{
					return false;
				}
			}
			return true;
		}

		public static bool HasFixedParameters(Parameter[] p) 
		{
			if(p == null)
			{ 
				return false; 
			}

			for(int i = 0; i < p.Length; ++i) 
			{
				if(p[i] != null && p[i].m_type == ParameterType.Fixed) 
				{ 
					return true; 
				}
			}
			return false;
		}

		/// <summary>
		/// Default constructor, set type to ParameterType.Undefined
		/// </summary>
		public Parameter()
		{
			m_type = ParameterType.Undefined;
		}
		/// <summary>
		/// New parameter with a specific value and a given 
		/// <see cref="ParameterType">type</see> 
		/// </summary>
		/// <param name="value">Value of the parameter</param>
		/// <param name="type">Type of the parameter</param>
		public Parameter(double value, ParameterType type)
		{
			m_type = type;
			m_value = value;
		}

		/// <summary>
		/// Creates an array n Parameter
		/// </summary>
		/// <param name="n">Number of Parameer to create</param>
		/// <returns></returns>
		public static Parameter[] Create(int n) 
		{
			// Zero parameters gives null and never an empty array; Equals treats null and empty as
			// the same.
			if (n == 0)
			{
				return null;
			}
			Parameter[] p = new Parameter[n];
			for (int i = 0; i < n; ++i)
			{
				p[i] = new Parameter();
			}
			return p;
		}

		public static Parameter[] Clone(Parameter[] value)
		{
			if(value == null || value.Length == 0)
			{
				return null;
			}
			Parameter[] p = new Parameter[value.Length];
			for(int t = 0; t < value.Length; ++t)
			{
				if(value[t] != null)
				{
					p[t] = (Parameter)value[t].Clone();
				}
			}
			return p;
		}


		/// <summary>
		/// Get / set the value of this parameter
		/// </summary>
		public double Value
		{
			get { return m_value; }
			set { m_value = value; }
		}
		/// <summary>
		/// Set / get the standard error of this parameter
		/// </summary>
		public double Stde
		{
			get { return m_stde; }
			set { m_stde = value; }
		}
		/// <summary>
		/// Set / get this parameter type
		/// </summary>
		public ParameterType Type
		{
			get { return m_type; }
			// Setting the type resets dependent fields, so the type must be set before the value
			// or the error.
			set
			{
				m_type = value;
				// When a parameter is undefined, its value is automatically set to 0, and stde to 0
				if(m_type == ParameterType.Undefined)
				{
					m_value = 0;
					m_stde = 0;
				}
				// When nonestimated, no standard error
				else if(m_type != ParameterType.Estimated)
				{
					m_stde = 0.0;
				}
			}
		}
		/// <summary>
		/// Printable object
		/// </summary>
		/// <returns></returns>
		public override string ToString()
		{
			StringBuilder buffer = new StringBuilder();
			buffer.Append(m_value.ToString("G6"));
			// After the value, prints the t-ratio value/stde, and only when a positive standard
			// error is set.
			if(m_stde > 0)
			{
				buffer.Append(" (")
					  .Append((m_value/m_stde).ToString("G6"))
					  .Append(')');
			}
			return buffer.ToString();
		}

		#region ICloneable Members

		public object Clone()
		{
			Parameter p = new Parameter();
	    p.m_type = m_type;
	    p.m_value = m_value;
	    p.m_stde = m_stde;
	    return p;
		}
		#endregion

		#region IEquatable<Parameter> Members

		public bool Equals(Parameter other)
		{
			if(other == null)
			{
				return false;
			}
			return m_value == other.m_value && m_type == other.m_type && m_stde == other.m_stde;
		}

		/// <summary>
		/// Equals overload
		/// </summary>
		/// <param name="l"></param>
		/// <param name="r"></param>
		/// <returns></returns>
		public static bool Equals(Parameter l, Parameter r)
		{
			if(l == r)
			{
				return true;
			}
			if(l != null)
			{
				return l.Equals(r);
			}
			return r.Equals(l);
		}

		/// <summary>
		/// Equals overload
		/// </summary>
		/// <param name="l"></param>
		/// <param name="r"></param>
		/// <returns></returns>
		public static bool Equals(Parameter[] l, Parameter[] r)
		{
			if(l == r)
			{
				return true;
			}
			if(l == null)
			{
				// A null array equals an empty one but no non-empty one.
				return r.Length == 0;
			}
			if(r == null)
			{
				return l.Length == 0;
			}
			if(l.Length != r.Length)
			{
				return false;
			}
			for(int i = 0; i < l.Length; ++i)
			{
				if(!Equals(l[i], r[i]))
				{
					return false;
				}
			}
			return true;
		}

		#endregion
	}
}
