namespace CylaTec.SeasonalAdjustment.X11
{
	/// <summary>
	/// A wrapper for commonly used tools in X-11 estimation/decomposition.
	/// </summary>
	public class ModelToolBox
	{
		/// <summary>
		/// Fields are internal so other classes in the assembly can reach the tools without the
		/// properties.
		/// </summary>
		internal INormalizer m_nrml;
		internal IGrowthComputer m_grwth;
		internal IHFilterSelector m_hfilsel;

		/// <summary>
		/// Constructs a new  <see cref="ModelToolBox"/>.
		/// </summary>
		public ModelToolBox()
		{
		}
		
		/// <summary>
		/// Gets/Sets the <see cref="INormalizer"/> implementations of the tool
		/// box.
		/// </summary>
		public INormalizer Normalizer 
		{
			get { return m_nrml; }
			set { m_nrml = value; }
		}

		/// <summary>
		/// Gets/Sets the <see cref="IGrowthComputer"/> implementation of the
		/// tool box.
		/// </summary>
		public IGrowthComputer GrowthComputer 
		{
			get { return m_grwth; }
			set { m_grwth = value; }
		}

		/// <summary>
		/// Gets/Sets the <see cref="IHFilterSelector"/> implementation of the
		/// tool box.
		/// </summary>
		public IHFilterSelector FilterSelector 
		{
			get { return m_hfilsel; }
			set { m_hfilsel = value; }
		}
	}
}
