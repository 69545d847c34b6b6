/*
 * Like AFreq, each value counts periods per year, so Month gives 12.
 */
namespace TSTools {

  public enum NFreq {
    Month = 12,
    Quarter = 4,
    QuadriMonth = 3,
    BiMonth = 6,
    HalfYear = 2
  }

}
