/*
 * COM contract for an Easter holiday with a description and a settable duration.
 */
using System.Runtime.InteropServices;

namespace TSSCom
{
	[ComVisible(true)]
	public interface IEasterHoliday
	{
		string Description { get; }

		int Duration { get; set;}
	}
}
