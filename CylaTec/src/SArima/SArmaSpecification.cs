using System;
using System.Text;

using CylaTec.Arima;

namespace CylaTec.SArima
{
	/// <summary>
	/// Specification of an SARMA noise
	/// </summary>
	public class SArmaSpecification: IEquatable<SArmaSpecification>
	{
		/// <summary>
		/// Default constructor
		/// </summary>
		public SArmaSpecification()
		{
			m_frequency = 0;
		}

		/// <summary>
		/// Constructor from seasonal frequency
		/// </summary>
		/// <param name="freq">Seasonal frequency</param>
		public SArmaSpecification (int freq)
		{
			m_frequency = freq;
		}

		/// <summary>
		/// Copy constructor
		/// </summary>
		/// <param name="spec">The specification to copy</param>
		public SArmaSpecification (SArmaSpecification spec)
		{
			m_frequency = spec.m_frequency;
			m_P = spec.m_P;
			m_Q = spec.m_Q;
			m_BP = spec.m_BP;
			m_BQ = spec.m_BQ;
		}
		
		/// <summary>
		/// Initialize this SArmaSpecification
		/// </summary>
		/// <param name="freq">The frequency of the core model</param>
		public void Initialize (int freq)
		{
			m_frequency = freq;
		}

		#region IEquatable<SArmaSpecification>

		/// <summary>
		/// Implements IEquatable
		/// </summary>
		public bool Equals (SArmaSpecification other)
		{
			return other != null && other.m_frequency == m_frequency && other.m_P == m_P && other.m_Q == m_Q && other.m_BP == m_BP && other.m_BQ == m_BQ;
		}

		#endregion

		/// <summary>
		/// Are those specifications equal
		/// </summary>
		/// <param name="obj">SArmaSpecification</param>
		/// <returns>True if equal</returns>
		public override bool Equals(object obj)
		{
			SArmaSpecification sss = obj as SArmaSpecification;
			return (sss == null) ? false : Equals(sss);
		}

		/// <summary>
		/// Calculates the hash code
		/// </summary>
		/// <returns>The hash</returns>
		public override int GetHashCode()
		{
			// Summing the fields makes permuted orders collide, for example (1,0) and (0,1); this
			// is allowed, because equality still compares each field.
			return m_frequency.GetHashCode() + m_P.GetHashCode() + m_Q.GetHashCode() + m_BP.GetHashCode() + m_BQ.GetHashCode();
		}
		

		/// <summary>
		/// Get or sets the seasonal frequency
		/// </summary>
		public int Frequency
		{
			set { m_frequency = value; }
			get { return m_frequency; }
		}

		/// <summary>
		/// Get or sets the order of the AR part
		/// </summary>
		public int P
		{
			set
			{
				// Regular orders are limited to the range 0 to 3, and seasonal orders, below, to 0
				// or 1.
				if (value < 0 || value > 3) throw new ArimaException ("sarima_err_out");
				m_P = value;
			}
			get { return m_P; }
		}

		/// <summary>
		/// Gets or sets the order of the MA part
		/// </summary>
		public int Q
		{
			set
			{
				if (value < 0 || value > 3) throw new ArimaException ("sarima_err_out");
				m_Q = value;
			}
			get { return m_Q; }
		}
	
		/// <summary>
		/// Gets or sets the order of the seasonal AR part
		/// </summary>
		public int BP
		{
			set
			{
				if (value < 0 || value > 1) throw new ArimaException ("sarima_err_out");
				m_BP = value;
			}
			get { return m_BP; }
		}

		/// <summary>
		/// Gets or sets the order of the seasonal MA part
		/// </summary>
		public int BQ
		{
			set
			{
				if (value < 0 || value > 1) throw new ArimaException ("sarima_err_out");
				m_BQ = value;
			}
			get { return m_BQ; }
		}

		/// <summary>
		/// Gets the number of parameters in this specification
		/// </summary>
		public int ParametersCount
		{
			get	{ return m_P + m_BP + m_Q + m_BQ; }
		}
		
		
		/// <summary>
		/// Converts this SArmaSpecification to its textual representation
		/// </summary>
		public override string ToString()
		{
			StringBuilder sb = new StringBuilder();
			sb.Append ('(').Append (m_P).Append (',');
			sb.Append (m_Q).Append (')');

			// The seasonal part is printed only for a frequency above 1, so for example (1,1)(0,1)
			// for monthly data.
			if (Frequency > 1)
			{
				sb.Append ('(').Append (m_BP).Append (',');
				sb.Append (m_BQ).Append (')');
			}
			return sb.ToString();
		}

		#region private variables
		private int m_frequency;

		private int m_P;
		private int m_Q;
		private int m_BP;
		private int m_BQ;
		#endregion
	}
}
