/*
 * COM contract for a chained calendar: two calendar objects and a break date.
 */
using System.Runtime.InteropServices;

namespace TSSCom
{
	[ComVisible(true)]
	public interface IChainedCalendar
	{
		object First
		{
			get; set;
		}
		object Second
		{
			get; set;
		}
		System.DateTime Break
		{
			get; set;
		}
	}
}
