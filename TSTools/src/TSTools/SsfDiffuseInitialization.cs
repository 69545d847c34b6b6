/*
 * Three initialization choices, and an unset value falls back to DKF.
 */
namespace TSTools {

  public enum SsfDiffuseInitialization {
    DKF,
    FixedAKF,
    DiffuseAKF
  }

}
