/*
 * Computes Henderson trend filter weights for odd lengths with a closed-form formula, reached
 * through the Instance singleton.
 */
using CylaTec.Ssf;
using CylaTec.Maths.Matrices;
using CylaTec.DStats;
using CylaTec.Data;

namespace CylaTec.Maths.LinearFilters
{
	public class HendersonFilters
	{
		private HendersonFilters()
		{

		}

		public SFilter Create(int length)
		{
			if ((length%2) == 0) 
				throw new LinearFilterException("Invalid length for Henderson filter. Should be odd");
			int halfp = length/2;
			double[] dest = new double[halfp+1];
			int halfpp = halfp + 2;
			double halfsq = halfpp*halfpp;

			for (int i=0; i<(halfp+1); ++i)
			{
				// With m = halfp and n = m+2, dest[k] is
				// 315((n−1)²−k²)(n²−k²)((n+1)²−k²)(3n²−16−11k²) over
				// 8n(n²−1)(4n²−1)(4n²−9)(4n²−25); length 13 gives k from 0 to 6.
				double t1 = (i-halfp)*(i-halfp);
				double t2 = 315*(halfsq-((halfpp*2))+1-t1);
				t2 *= (halfsq-t1);
				t2 *= (halfsq+halfpp*2+1-t1);
				t2 *= (halfsq*3-16-t1*11);
				double t3 = halfpp*8;
				t3 *= (halfsq-1);
				t3 *= ((halfsq*4)-1);
				t3 *= ((halfsq*4)-9);
				t3 *= ((halfsq*4)-25);
				dest[halfp-i] = t2/t3;
			}

			return new SFilter(dest);
		}

		public static HendersonFilters Instance = new HendersonFilters();
	}
}
