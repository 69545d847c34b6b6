/*
 * Builds style fragments in the "key:value;" form that CellStyle parses. Fragments can be joined:
 * FontWeight.Bold + TextAlign.Center gives "font-weight:bold;text-align:center;". The parser
 * accepts this because spaces around separators are optional and a trailing semicolon is allowed.
 * Each nested class pairs its key Id with a Pattern of the values it describes.
 */
using System.Diagnostics.CodeAnalysis;

namespace Spreadsheet;

public static class Styles
{
    [SuppressMessage("ReSharper", "RedundantNameQualifier")]
    public static class FontFamily
    {
        public const string Id = "font-family";
        public const string Pattern = @"\w+";

        public static string Name(string value)
        {
            // The parser strips the quotes and allows spaces between words, so "Times New Roman"
            // is stored whole.
            return string.Format("{0}:\"{1}\";", Id, value);
        }
    }

    public static class FontSize
    {
        public const string Id = "font-size";
        public const string Pattern = @"\d+px";

        public static string Px(int value)
        {
            // 12 gives "font-size:12px;". The parser reads "12px" as a single word.
            return string.Format("{0}:{1}px;", Id, value);
        }
    }

    [SuppressMessage("ReSharper", "RedundantNameQualifier")]
    public static class FontStyle
    {
        public const string Id = "font-style";
        public const string Pattern = @"normal|italic";

        public const string Normal = Id + ":normal;";
        public const string Italic = Id + ":italic;";
    }

    [SuppressMessage("ReSharper", "RedundantNameQualifier")]
    public static class FontWeight
    {
        public const string Id = "font-weight";
        public const string Pattern = @"normal|bold";

        public const string Normal = Id + ":normal;";

        public const string Bold = Id + ":bold;";
    }

    [SuppressMessage("ReSharper", "RedundantNameQualifier")]
    public static class TextAlign
    {
        public const string Id = "text-align";
        public const string Pattern = @"left|center|right";

        public const string Left = Id + ":left;";

        public const string Center = Id + ":center;";

        public const string Right = Id + ":right;";
    }

    [SuppressMessage("ReSharper", "RedundantNameQualifier")]
    public static class VerticalAlign
    {
        public const string Id = "vertical-align";
        /// <summary>
        /// This class offers no prebuilt fragments, unlike the classes above it.
        /// </summary>
        public const string Pattern = @"baseline|sub|super|top|middle|bottom";
    }
}
