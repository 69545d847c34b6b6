/*
 * COM contract for one coefficient estimate: value, standard error and t-statistic.
 */
using System.Runtime.InteropServices;

namespace TSSCom
{
	[ComVisible(true)]
	public interface ICoefficientEstimation
	{
        double Value
        {
            get;
        }
		double StdError
		{
			get;
		}
		double TStat
		{
			get;
		}
	}
}
