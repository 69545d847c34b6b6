using DevAge.Drawing.VisualElements;

namespace TSGrid.Renderer.Theme
{
	/// <summary>
	/// A fancy cell theme is a coloration system used by FancyCellRenderer.
	/// </summary>
	public interface IFancyCellTheme
	{
		/// <summary>
		/// One background each for plain cells, hovered cells and odd-year cells.
		/// </summary>
		BackgroundSolid DefaultBackground { get; }
		BackgroundSolid HoveredBackground { get; }
		BackgroundSolid OddYearBackground { get; }
	}
}
