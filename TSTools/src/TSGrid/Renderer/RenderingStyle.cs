/*
 * Selects Dull or Fancy rendering, and an unset value defaults to Dull.
 */
namespace TSGrid.Renderer {
  public enum RenderingStyle {
    Dull,
    Fancy
  }

}
