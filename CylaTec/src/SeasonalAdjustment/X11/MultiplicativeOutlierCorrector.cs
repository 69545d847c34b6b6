namespace CylaTec.SeasonalAdjustment.X11
{
	/// <summary>
	/// An outlier corrector for a multiplicative series.
	/// </summary>
	internal class MultiplicativeOutlierCorrector : IOutlierCorrector
	{
		private double m_xbar = 1.0;

		public MultiplicativeOutlierCorrector()
		{}

		/// <summary>
		/// xbar is the level the series is centred on; the default is 1.0.
		/// </summary>
		public MultiplicativeOutlierCorrector(double xbar) 
		{
			m_xbar = xbar;
		}

		/// <summary>
		/// Returns a corrected copy of the series.
		/// </summary>
		/// <param name="xs">The series to correct</param>
		/// <param name="weights">A series of weights</param>
		/// <returns>A corrected copy of <paramref name="xs"/>.</returns>
		public X11Series Correct(X11Series xs, X11Series weights) 
		{
			// The input is cloned, so the caller's series is left unchanged.
			X11Series retxs = xs.Clone();
			BlockIterator xsb = retxs.FullSeries();
			BlockIterator wgts = weights.FullSeries();
			if(!xsb.Next() || !wgts.Next())
				throw new X11Exception("Invalid series iterator");

			IDataBlock xsbd = xsb.Current;
			IDataBlock wgtd = wgts.Current;

			// With weight 1 the divisor equals the value, so the point becomes 1; with weight 0
			// the divisor is m_xbar.
			for(int i=0; i<xsbd.Count; i++) 
				xsbd[i] = xsbd[i] / (m_xbar + wgtd[i]*(xsbd[i]-m_xbar));
			
			return retxs;
		}

		/// <summary>
		/// <see cref="IOutlierCorrector.XBar"/>
		/// </summary>
		/// <see cref="IOutlierCorrector.XBar"/>
		public double XBar 
		{
			get { return m_xbar; }
			set { m_xbar = value;}
		}
	}
}
