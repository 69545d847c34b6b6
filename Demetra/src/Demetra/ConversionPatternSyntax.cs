using System.Text.RegularExpressions;

namespace Demetra
{
    /// <summary>
    /// Syntax of a log4net conversion pattern, for highlighting it in the pattern window: a
    /// conversion is '%', an optional format modifier (-5, .10, 20.30), a name and an optional
    /// {option}; '%%' is a literal percent.
    /// </summary>
    static class ConversionPatternSyntax
    {
        public static Regex Regex()
        {
            return new Regex(@"%(%|-?\d*(\.\d+)?[A-Za-z]+(\{[^}]*\})?)");
        }
    }
}
