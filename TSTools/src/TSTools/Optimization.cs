/*
 * Chooses BFGS or GridSearch, and an unset value falls back to BFGS.
 */
namespace TSTools {

  public enum Optimization {
    BFGS,
    GridSearch
  }

}
