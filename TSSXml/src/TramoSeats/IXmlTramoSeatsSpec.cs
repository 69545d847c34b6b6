/*
 * Contract for XML objects that write their settings into a Specification.
 */
using CylaTec.SeasonalAdjustment.TramoSeats;

namespace TSSXml.TramoSeats {
	public interface IXmlTramoSeatsSpec {
		void CopyTo(Specification spec);
	}
}
