/*
 * Gives COM a view of an item. The specifications are typed object so that either TramoSeats or
 * X12 wrappers fit.
 */
using System.Runtime.InteropServices;
using TSSCom;

namespace TSSComUtils
{
	[ComVisible(true)]
	public interface IDemetraSAItem
	{
		ITSMoniker Moniker {get;}
		object PointSpecification {get;}
		object EstimationSpecification {get;}
		object DomainSpecification {get;}
	}
}
