/*
 * Declares a delegate that receives the new SAItem first and the old one second.
 */
using CylaTec.SeasonalAdjustment.SAProcessing;

namespace TSSAdvancedUI
{
	public delegate void SAItemChangedEvent(SAItem newitem, SAItem olditem);
}
