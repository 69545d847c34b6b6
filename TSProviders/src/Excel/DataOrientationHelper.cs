/*
 * Picks the parser singleton for a data orientation: DATEROW uses HParser (dates down the first
 * column) and DATECOLUMN uses VParser (dates across the header). Any other value falls back to
 * HParser.
 */
namespace TSProviders.Excel
{
  internal static class DataOrientationHelper
  {
    public static IParser GetParser(this DataOrientation o)
    {
      switch (o)
      {
        case DataOrientation.DATEROW: return HParser.Instance;
        case DataOrientation.DATECOLUMN: return VParser.Instance;
        default: return HParser.Instance;
      }
    }
  }
}
