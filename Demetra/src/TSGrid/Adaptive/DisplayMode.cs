namespace TSGrid.Adaptive
{
	/// <summary>
	/// Define grid behaviour.
	/// </summary>
	public enum DisplayMode
	{
		/// <summary>
		/// Only one time series can be shown. The grid is readonly.
		/// </summary>
		SingleTS,
		/// <summary>
		/// The grid can display several time series. The grid is readonly.
		/// </summary>
		MultiTS
	}
}
