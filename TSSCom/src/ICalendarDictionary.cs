/*
 * COM contract for a name-keyed collection of calendar objects, with clearing, lookup and
 * counting.
 */
using System.Runtime.InteropServices;

namespace TSSCom
{
	[ComVisible(true)]
	public interface ICalendarDictionary
	{
		void Clear();
		void Set(string name, object value);
		string[] Names
		{
			get;
		}
		object Item(string name);
		int Count
		{
			get;
		}

	}
}
