/*
 * Picks Henderson filter terms from r and frequency; quarterly r is tripled, so 0.5 becomes 1.5
 * and keeps 5 terms.
 */
namespace CylaTec.SeasonalAdjustment.X11
{
	public class ComplexFilterSelector : IHFilterSelector
	{
		public HendersonFilter Select(double r, int frequency)
		{
			if(frequency == 4) r*=3;
			int terms = (frequency == 12) ? 13 : 5;
			if(r < 1) 
			{
				if(frequency == 12) terms = 9;
			} 
			else if(r > 3.5)
				terms = (frequency == 12) ? 23 : 7;

			return new HendersonFilter(terms);
		}
	}
}
