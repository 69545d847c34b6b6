using System.Collections.Generic;

namespace CylaTec.Maths.Properties
{
    /// <summary>
    /// Messages of the Maths exceptions, by key (see PolynomialException).
    /// </summary>
    internal static class Resources
    {
        private static readonly Dictionary<string, string> g_messages = new Dictionary<string, string>()
        {
            { "p_err_conj", "Invalid conjugate operation on polynomials" },
            { "p_err_div", "Invalid polynomial division (null divisor)" },
            { "rf_err_pole", "The rational function has a pole at the given point" },
        };

        /// <summary>
        /// The message of the given key; a string that is not a known key is its own message.
        /// </summary>
        public static string GetString(string name)
        {
            string msg;
            if (name != null && g_messages.TryGetValue(name, out msg))
                return msg;
            return name;
        }
    }
}
