/*
 * Named, lockable, clonable and disposable holder of a TS that raises a Changed event.
 */
using System;

namespace CylaTec.TimeSeries.SimpleTS.Series
{
	public interface ITSDocument:ICloneable, IDisposable
	{
		String Name { get; set; }
		TS TS { get; set; }
		bool IsLocked { get; set; }
		event TSDocumentChanged Changed;
	}
}
