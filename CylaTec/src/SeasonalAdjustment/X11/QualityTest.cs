using System;

using CylaTec.Stats;


namespace CylaTec.SeasonalAdjustment.X11
{
	/// <summary>
	/// The QualityTest implements the quality tests of the X11 method.
	/// </summary>
	/// <example>
	/// We ran the quality tests as such:
	/// <code>
	/// double [] imr = results.Arima.X11Model.IMR_Ratios;
	/// double [] ser = results.Arima.X11Model.S_Factors;
	/// double [] irr = results.Arima.X11Model.I_Factors;
	/// 
	/// // 1. Monthly Variation Statistic
	/// double m1 = QualityTest.M1( imr, ser, 12 );
	/// 
	/// // 2. Statistic 5
	/// double m2 = QualityTest.M2( 0.7569007, 0.9739115 );
	/// 
	/// // 3. Statistic 6
	/// double m3 = QualityTest.M3( 0.5056725, results.XaData.Frequency);
	/// 
	/// // 4. Statistic 7
	/// double ADR = 17.0 / 8.0;
	/// int N = ( imr.Length / 12 );
	/// double m4 = QualityTest.M4( ADR, N );
	/// 
	/// // 5. Teste M7 from DEMETRA 
	/// double[] mms = { 0.315156252431776, 0.381327400480643, 0.386948537576585, 0.455953036740788, 0.625, 0.480993650793651, 0.445602763864573, 0.426658870736419, 0.321369630371136, 0.367647058823529, 0.350610636856639, 0.37712472861491, 0.506945503539798 };
	/// double[] msr = { 0.481313620192639, 0.502032415257829, 0.595495269313126, 0.465948585201877, 1, 0.444444444444444, 0.64453513406915, 0.628629030413303, 0.483834808259587, 0.558823529411765, 0.508803565496561, 0.598370669921244, 0.55709405950079 };
	/// double[] fi = { 5.82493632231441, 11.6927125244177, 19.5133607966259, 33.5094615257011, 8.36892375490159, 8.2466971423918, 42.2160256226318, 58.2304285732699, 3.31441812307069, 18.09997526473, 4.69537449644823, 7.35221641430985, 61.4399692765265 };
	/// double m7 = QualityTest.M7( 14.6983689365008, 332.940714239589 );
	/// // in the book, it indicates 0.178129727 vs in DEMETRA it's 0.178129725 
	/// 
	/// // 6. Statistic 9
	/// double m8 = QualityTest.M8( irr );
	/// 
	/// // 7. Statistic 10
	/// double m9 = QualityTest.M9( results.Arima.X11Model.I_Factors );
	/// 
	/// // 8. Statistic 11
	/// double m10 = QualityTest.M10( results.Arima.X11Model.I_Factors );
	/// 
	/// // 9. Statistic 
	/// double m11 = QualityTest.M11( results.Arima.X11Model.I_Factors );
	/// </code>
	/// </example>
	public class QualityTest
	{
		/// <summary>
		/// Calculates the Monthly Variation Statistic (M1).
		/// </summary>
		/// <param name="I">An array containing the IMR or I Table after the Stable Seasonality Filter has run.</param>
		/// <param name="P">An array containing the Seasonal Table after the Stable Seasonality Filter has run.</param>
		/// <param name="frequency">An integer indicating the frequency of the I and P Series passed.</param>
		/// <returns>The proportion of the variation in an ratio duo to the irregular component.</returns>
		public static double M1(double[] I, double[] P, int frequency)
		{
			// For monthly data this reads index 2, for quarterly index 0; the arrays must be at
			// least that long.
			int j = (frequency/4)-1;
			// A P value of 1 divides by zero.
			return .1 * (I[j] / (1-P[j]));
		}

		/// <summary>
		/// Calculates the Month/Cycle Variance Ratio (M2)
		/// </summary>
		/// <param name="vari">The relative contribution of the irregular component on the
		/// calculated IMR variance (IR)</param>
		/// <param name="varp">The relative contribution of the seasonal component on the 
		/// calculated IMR variance (MS)</param>
		public static double M2(double vari, double varp)
		{
			// Scaled by 0.1, so a value above 1 means the irregular share exceeds 10 percent of
			// the non-seasonal variance.
			return vari / (1 - varp) * 0.1;
		}

		/// <summary>
		/// Calculates the Month/Cycle Irregular Component Ratio (M3)
		/// </summary>
		/// <param name="ic">The irregular component average absolute rate of change.</param>
		/// <param name="frequency">The frequency of the time series.</param>
		public static double M3(double ic, int frequency)
		{
			// 12 / 4 = 3 for quarterly
			// 12 / 12 = 1 for monthly
			int s = 12 / frequency;

			return ( ic * s - 1 ) * 0.5;
		}

		/// <summary>
		/// Calculates the Evolution Statistic (M4).
		/// </summary>
		/// <param name="adr">The ADR Statistic computed based on what series is used.</param>
		/// <param name="N">The number of years in a series.</param>
		/// <returns>A value indicating how the selected series is evolving versus the irregular component.</returns>
		public static double M4(double adr, int N)
		{
			// Example: N=10 and adr=2 give |27/2-19|=5.5 over sqrt(13.1)*2.577, about 0.59.
			double d1 = Math.Abs(3*(N - 1) / adr - (2*N - 1));
			// 1.6*N-2.9 is negative for N of 1, which gives NaN.
			double d2 = Math.Sqrt(1.6*N-2.9)*2.577;

			return d1 / d2;
		}

		/// <summary>
		/// Calculates the MCD Moving Average Component (M5).
		/// </summary>
		/// <param name="fi">An array with the Ratios as given by the Seasonally Adjusted Series.</param>
		/// <param name="mcd">The months for cyclical dominance.</param>
		/// <param name="frequency">An integer indicating the actual frequency of the series</param>
		public static double M5(double[] fi, int mcd, int frequency)
		{
			// With mcd of 1 or 2, j is 1, so fi[0] and fi[1] are used; fi needs at least j+1
			// values.
			int j = 1;
			if ( mcd != 1 )
				j = mcd - 1;

			int s = 12 / frequency;
			// Linear interpolation of the point where the ratio crosses 1 between index j-1 and j;
			// equal neighbours divide by zero.
			double d3 = j + (fi[j-1]-1) / (fi[j-1] - fi[j]);

			return (d3 * s - 0.5)/5.0;
		}

		/// <summary>
		/// Calculates the month for cycle span statistics (M6).
		/// This ratio is to be used in certain cases only, namely when there are
		/// large fluctuations (between -10 and 9) of month for cycle span
		/// for the Seasonally Adjusted series.
		/// </summary>
		public static double M6(double IS)
		{
			return 0.4 * Math.Abs(IS - 4);
		}

		/// <summary>
		/// Calculates a ratio of seasonal to non-seasonal peaks (M7).
		/// </summary>
		/// <remarks>
		/// For this test, three possible outcomes are designed:
		///		&lt;1                 Good quality type A/B S_Table
		///		1 &lt;= M7 &lt;= 1.65  Acceptable quality type S_Table
		///		&gt;1.65            Bad quality type C S_Table
		/// </remarks>
		public static double M7(double Fs, double Fm)
		{
			// Example: Fs=14.7 and Fm=333 give sqrt(0.5*(0.476+67.96)), far above the bad-quality
			// limit.
			return Math.Sqrt( 0.5 * ( 7 / Fs + 3 * Fm / Fs ) );
		}

		/// <summary>
		/// Calculates the Month/Month irregular differences residing in the X11Series (M8).
		/// </summary>
		/// <param name="xs">One of the X11Series collected in the X11Tables.</param>
		/// <returns>A measure of unwanted month-to-month adjustments.</returns>
		/// <remarks>
		/// If applied on the I Component, the values should be below 3%.
		/// </remarks>
		public static double M8(X11Series xs)
		{
			BlockIterator bit = xs.SeriesByPeriod(false);
			double sum = 0.0;
			int n = 0;
			while ( bit.Next() )
			{
				IDataBlock db = bit.Current;
				for ( int i = 1; i < db.Count; i++ )
					sum += Math.Abs(db[i] - db[i-1]);
				// Each period contributes Count-1 differences; an empty series leaves n at zero
				// and divides by zero.
				n += db.Count - 1;
			}
			return sum / n * 10.0;
		}

		/// <summary>
		/// Calculates the Year/Year differences based on the first and last values of 
		/// the X11Series (M9).
		/// </summary>
		/// <param name="xs">One of the X11Series collected in the X11Tables.</param>
		/// <returns>A measure of unwanted changes over the period.</returns>
		/// <remarks>
		/// This test should apply to series where the value is below 15%.
		/// </remarks>
		public static double M9(X11Series xs)
		{
			BlockIterator bit = xs.SeriesByPeriod(false);
			double sum = 0.0;
			while ( bit.Next() )
			{
				IDataBlock db = bit.Current;
				// The change from first to last year is averaged over Count-1 years, so a
				// single-year period divides by zero.
				sum += Math.Abs( db[db.Count-1] - db[0] ) / (db.Count-1);
			}

			return sum / xs.Frequency * 10.0;
		}

		/// <summary>
		/// A special form of the irregular component month-to-month adjustments as applied
		/// on the last six months of the series (M10).
		/// </summary>
		/// <remarks>
		/// This test is an additional step in the computation of the 'moving average quality'
		/// test M11.<br/>
		/// This test should be applied to the I component only.
		/// </remarks>
		public static double M10(X11Series xs)
		{
			BlockIterator bit = xs.SeriesByPeriod(false);
			double sum = 0.0;
			// Each period contributes three differences, hence frequency*3 in the divisor.
			int size = xs.Frequency * 3;
			while ( bit.Next() )
			{
				IDataBlock db = bit.Current;
				// Uses the differences between positions Count-6 and Count-3; a period needs at
				// least six values.
				for ( int i = db.Count-5; i < db.Count-2; i++ )
					sum += Math.Abs(db[i] - db[i-1]);
			}
			return sum / size * 10.0;
		}

		/// <summary>
		/// Seasonal/Stable differences within the last six months of the data (M11).
		/// </summary>
		/// <remarks>
		/// This function always assumes x11.SeasonalSeries or x11.StableSeries are passed as param.
		/// </remarks>
		public static double M11(X11Series xs)
		{
			BlockIterator bit = xs.SeriesByPeriod(false);
			double sum = 0.0;
			int size = xs.Frequency * 3;
			while ( bit.Next() )
			{
				IDataBlock db = bit.Current;
				// One difference per period but divided by frequency*3, which averages each
				// three-year span per year.
				sum += Math.Abs(db[db.Count-3] - db[db.Count-6]);
			}
			return sum / size * 10.0;
		}

	}

}
