/*
 * Picks Ascending or Descending order, and an unset value means Ascending.
 */
namespace TSGrid {

  public enum Chronology {
    Ascending,
    Descending
  }

}
