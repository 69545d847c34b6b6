using System;

namespace CylaTec.SeasonalAdjustment.X11
{

	/// <summary>
	/// Class does a correction of the original series for trading day effects.
	/// Trading day effects are corrected by multiplying each matching value with
	/// a implicite calculated weight. The TD-Regression is multiplicative.
	/// </summary>
	public class TDPreAdjustment
		: PreAdjustment
	{
		/// <summary>
		/// Seven trading-day factors, one per weekday. The all-ones default applies no a priori
		/// weighting.
		/// </summary>
		internal double [] m_apriori = {1,1,1,1,1,1,1};
    
		public TDPreAdjustment()
		{
			
		}
		public override X11Series Run()
		{
			
			CalendarEffectTools calCorrection = CalendarEffectTools.Make( m_data.Frequency );
			
			// The regression coefficients passed are all zero, so the correction comes only from
			// the a priori factors.
			X11Series s = calCorrection.CalcCorrection(m_data, new double[]{0,0,0,0,0,0,0},m_apriori);
			INormalizer normalizer = new MultiplicativeNormalizer();
			// The original series is divided multiplicatively by the computed correction series.
			return normalizer.Normalize(m_data, s);
		}

		public double [] APrioriTD
		{
			get{ return m_apriori;}
			// The array is stored by reference, so later changes by the caller affect Run.
			set{ m_apriori = value;}
		}
	}
}
