/*
 * Six specification choices, and the default zero value is RSA0_X11.
 */
namespace TSTools {

  public enum SASpec {
    RSA0_X11,
    RSA1,
    RSA2,
    RSA3,
    RSA4,
    RSA5
  }

}
