/*
 * Carries a user count, starting at zero, and a free information string.
 */
namespace CylaTec.SeasonalAdjustment.TramoSeats
{
	public class RegSection
	{
		public int IUser = 0;
		public string Information;
	}
}
