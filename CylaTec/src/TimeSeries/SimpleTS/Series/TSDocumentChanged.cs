/*
 * Change-event signature carrying the sending document, the kind of change and untyped details.
 */
using System;

namespace CylaTec.TimeSeries.SimpleTS.Series
{
	public delegate void TSDocumentChanged(ITSDocument sender, TSDocumentEvent ev, Object details);
}
