namespace CylaTec.SeasonalAdjustment.X11
{
	/// <summary>
	/// An outlier corrector for an additive series.
	/// </summary>
	internal class AdditiveOutlierCorrector : IOutlierCorrector
	{
		public AdditiveOutlierCorrector()
		{}
		
		/// <summary>
		/// Returns an corrected copy of a series.
		/// </summary>
		/// <param name="xs">The series</param>
		/// <param name="weights">A series of weights</param>
		/// <returns>A corrected copy of <paramref name="xs"/>.</returns>
		public X11Series Correct(X11Series xs, X11Series weights) 
		{
			X11Series retxs = xs.Clone();
			BlockIterator xsb = retxs.FullSeries();
			BlockIterator wgts = weights.FullSeries();
			if(!xsb.Next() || !wgts.Next())
				throw new X11Exception("Invalid series iterator");

			IDataBlock xsbd = xsb.Current;
			IDataBlock wgtd = wgts.Current;

			// Weight 1 sets the value to 0, weight 0 keeps it, so weights are expected in [0,1].
			for(int i=0; i<xsbd.Count; i++) 
				xsbd[i] = xsbd[i]*(1-wgtd[i]);
			
			return retxs;
		}

		/// <summary>
		/// <see cref="IOutlierCorrector.XBar"/>
		/// </summary>
		/// <see cref="IOutlierCorrector.XBar"/>
		public double XBar 
		{
			// Additive series are centred on zero, so XBar is fixed and the setter ignores values.
			get { return 0.0; }
			set { }
		}
	}
}
