/*
 * Seasonal adjustment choice, where the zero default None selects neither TramoSeats nor X12.
 */
namespace TSTools {

  public enum SAMethod {
    None,
    TramoSeats,
    X12
  }

}
