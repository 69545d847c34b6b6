/*
 * COM contract pairing a change-of-regime type with a date.
 */
using System.Runtime.InteropServices;

namespace TSSCom
{
    [ComVisible(true)]
	public interface IChangeOfRegime
	{
		CylaTec.TimeSeries.SimpleTS.Regression.ChangeOfRegimeType Regime { get; set; }

		System.DateTime Date { get; set; }
	}
}
