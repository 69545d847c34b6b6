/*
 * Lists four ways to combine values, and an unset value means Sum.
 */
namespace TSTools {

  public enum Aggregation {
    Sum,
    Average,
    Last,
    First
  }

}
