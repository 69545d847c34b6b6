namespace TSGrid.Renderer
{
	/// <summary>
	/// Defines the styles used to render data.
	/// </summary>
	public enum RenderingStyle
	{
		/// <summary>
		/// Dull is zero, so an unset style renders as Dull.
		/// </summary>
		Dull,
		Fancy
	}
}
