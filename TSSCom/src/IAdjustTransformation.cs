/*
 * Series transformation whose only added setting is the length-of-period adjustment to apply.
 */
using System.Runtime.InteropServices;

namespace TSSCom
{
	[ComVisible(true)]
	public interface IAdjustTransformation: ITSDataTransformation
	{
		CylaTec.TimeSeries.SimpleTS.Calendars.LengthOfPeriodType Adjust{get;set;}
	}
}
