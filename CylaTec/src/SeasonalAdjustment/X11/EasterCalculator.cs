/*
 * Computes the date of Easter Sunday with integer arithmetic, for years within fixed static limits
 * set in the static constructor. The result is a number of days, H, added to March 31, and it can
 * be negative. For 2000: Y=100, N=5, M=1, I=0, C=25, B=2 and H=23, giving April 23.
 */
using System;
namespace CylaTec.SeasonalAdjustment.X11{
	/// <summary>
	/// Calculates Easter date for a given year, between <see name="LowerLimit"/> and <see name="UpperLimit"/>
	/// </summary>
	public class EasterCalculator{
		private static short m_lower;
		private static short m_upper;
		static EasterCalculator(){
			m_lower = 1900;
			m_upper = 2099;
		}
		public EasterCalculator(){}
		private static DateTime Calc(short year){
			// Years outside the limits throw an Exception before any arithmetic is done.
			if(year < m_lower || year > m_upper){
				throw new Exception("Invalid year in EasterCalculator - check lower and upper limits");
			}
			DateTime dt;
			int Y=((int)year)-1900;
			int N=Y%19;
			int M=(7*N+1)/19;
			int I=(11*N+4-M) %29;
			int C=Y/4;
			int B=(Y+C+31-I) % 7;
			int H=25-I-B;
			dt = new DateTime((int)year, 3, 31);
			return dt.AddDays(H);
		}

		public static DateTime Easter(DateTime dt){
			return Calc((short)dt.Year);
		}

		public static DateTime Easter(short year){
			return Calc(year);
		}
		/// <summary>
		/// Casting to short wraps for large values, but the resulting year is still checked against
		/// the limits.
		/// </summary>
		public static DateTime Easter(int year){
			return Calc((short)year);
		}
		public static short LowerLimit{
			get{
				return m_lower;
			}
		}
		public static short UpperLimit{
			get{
				return m_upper;
			}
		}
	}
}
