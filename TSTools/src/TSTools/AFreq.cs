/*
 * Each value is that period's count per year, so casting Quarter to int gives 4.
 */
namespace TSTools {
  public enum AFreq {
    Quarter = 4,
    QuadriMonth = 3,
    BiMonth = 6,
    HalfYear = 2,
    Year = 1
  }

}
