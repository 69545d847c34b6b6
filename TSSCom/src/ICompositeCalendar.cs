/*
 * COM contract for a weighted list of calendars, read back by index.
 */
using System.Runtime.InteropServices;

namespace TSSCom
{
	[ComVisible(true)]
	public interface ICompositeCalendar
	{
		void Clear();
		void Add(object calendar, double weight);
		object Calendar(int idx);
		double Weight(int idx);
		int Count
		{
			get;
		}

	}
}
