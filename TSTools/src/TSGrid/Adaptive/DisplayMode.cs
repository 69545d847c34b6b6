/*
 * Chooses between the SingleTS and MultiTS display modes, and an unset value means SingleTS.
 */
namespace TSGrid.Adaptive {

  public enum DisplayMode {
    SingleTS,
    MultiTS
  }

}
