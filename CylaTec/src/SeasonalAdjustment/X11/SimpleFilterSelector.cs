namespace CylaTec.SeasonalAdjustment.X11
{
	public class SimpleFilterSelector : IHFilterSelector
	{
		public HendersonFilter Select(double r, int frequency)
		{
			// Quarterly ratios are scaled by 3 so one threshold serves both frequencies.
			if(frequency == 4) r*=3;
			int terms = (frequency == 12) ? 9 : 5;
			// Quarterly data switches between 5 and 7 terms; monthly switches between 9 and 13.
			if(r >= 1.0) terms = (frequency == 12) ? 13 : 7;

			return new HendersonFilter(terms);
		}
	}
}
