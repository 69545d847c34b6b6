/*
 * Supplies read-only solid backgrounds for default, hovered and odd-year cells, so implementers
 * only need getters.
 */
using DevAge.Drawing.VisualElements;

namespace TSGrid.Renderer.Theme {

  public interface IFancyCellTheme {
    BackgroundSolid DefaultBackground { get; }
    BackgroundSolid HoveredBackground { get; }
    BackgroundSolid OddYearBackground { get; }
  }

}
