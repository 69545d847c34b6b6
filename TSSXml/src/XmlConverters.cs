/*
 * Shared conversion support: two abstract converter bases that carry a context object,
 * XmlFormatter's static helpers that turn numbers, periods, dates and days into invariant-culture
 * text and back, generic XmlSerializer write and read of whole objects, and an empty element type.
 * Null text and the default DateTime stand for "absent" throughout: writers return null for absent
 * values so XmlSerializer leaves the element out, and readers return the default on null or
 * malformed text.
 */
using System;
using System.IO;
using System.Text;
using System.Collections.Generic;
using System.Xml.Serialization;
using CylaTec.Utilities;
using CylaTec.SeasonalAdjustment;
using T = CylaTec.TimeSeries;
using CylaTec.Data;
using CylaTec.TimeSeries.SimpleTS;
using CylaTec.TimeSeries.SimpleTS.Series;
using CylaTec.TimeSeries.SimpleTS.Data;
using CylaTec.TimeSeries.SimpleTS.Regression;
using CylaTec.SeasonalAdjustment.SAProcessing;
using CylaTec.Information;
using System.Globalization;

namespace TSSXml
{
    /// <summary>
    /// Converter base whose Convert methods can use a Parameter set on it beforehand; the property
    /// is a plain get and set with no checks.
    /// </summary>
    public abstract class SXmlConverter<X, I> : XmlConverter<X, I>
    {
        protected Parameter m_p;
        public abstract X Convert(I impl);
        public abstract I Convert(X xml);

        public Parameter Parameter
        {
            get { return m_p; }
            set { m_p = value; }
        }
    }

    /// <summary>
    /// Converter base carrying RegressionEstimates for its Convert methods, set through a plain
    /// property.
    /// </summary>
    public abstract class MXmlConverter<X, I> : XmlConverter<X, I>
    {
        protected RegressionEstimates m_regs;

        public abstract X Convert(I impl);
        public abstract I Convert(X xml);

        public RegressionEstimates Estimates
        {
            get { return m_regs; }
            set { m_regs = value; }
        }
    }

    public class XmlFormatter
    {
        public const string DATE_FORMAT = "yyyy-MM-dd";
        public const string DATE_YEARMONTH = "yyyy-MM";

        /// <summary>
        /// Invariant culture keeps '.' as the decimal separator whatever the machine's locale, e.g.
        /// 1.5 is always "1.5".
        /// </summary>
        public static readonly CultureInfo INFO = CultureInfo.InvariantCulture;

        /// <summary>
        /// The default DateTime (year 1, January 1) is the "no date" marker: the date writers
        /// return null for it and the date readers return it on failure.
        /// </summary>
        public static readonly DateTime DATE_ND = new DateTime();

        // small and simple class
        // it is not supposed to have instances
        private XmlFormatter()
        {
        }

        /// <summary>
        /// Values are joined with single spaces, e.g. {1.5, 2} gives "1.5 2"; a null or empty array
        /// gives an empty string.
        /// </summary>
        public static string Write(double[] c)
        {
            StringBuilder sb = new StringBuilder();
            if (c != null)
                for (int j = 0; j < c.Length; ++j)
                {
                    if (j != 0)
                        sb.Append(' ');
                    sb.Append(c[j].ToString(INFO));
                }
            return sb.ToString();
        }

        /// <summary>
        /// Same layout as the array overload, reading values through the data set's indexer.
        /// </summary>
        public static string Write(IDataSet c)
        {
            StringBuilder sb = new StringBuilder();
            if (c != null)
                for (int j = 0; j < c.Length; ++j)
                {
                    if (j != 0)
                        sb.Append(' ');
                    sb.Append(c[j].ToString(INFO));
                }
            return sb.ToString();
        }

        public static string Write(int[] c)
        {
            StringBuilder sb = new StringBuilder();
            if (c != null)
                for (int j = 0; j < c.Length; ++j)
                {
                    if (j != 0)
                        sb.Append(' ');
                    sb.Append(c[j].ToString(INFO));
                }
            return sb.ToString();
        }

        /// <summary>
        /// Writes year, frequency letter, then one-based position, e.g. monthly year 2020 position
        /// 2 gives "2020M3" and annual 2020 gives "2020". Undefined, or any frequency without a
        /// case here, appends no letter before the position.
        /// </summary>
        public static string Write(TSPeriod period)
        {
            if (period == null)
                return null;

            StringBuilder sb = new StringBuilder();
            sb.Append(period.Year);
            switch (period.Frequency)
            {
                case TSFrequency.Annual:
                    return sb.ToString();
                // Frequency
                case TSFrequency.HalfYearly:
                    sb.Append('H');
                    break;
                case TSFrequency.QuadriMonthly:
                    sb.Append('T');
                    break;
                case TSFrequency.Quarterly:
                    sb.Append('Q');
                    break;
                case TSFrequency.BiMonthly:
                    sb.Append('B');
                    break;
                case TSFrequency.Monthly:
                    sb.Append('M');
                    break;
                case TSFrequency.Undefined:
                    break;
            }

            // Positions are zero-based in TSPeriod and one-based in text.
            sb.Append(period.Position + 1);
            return sb.ToString();
        }

        /// <summary>
        /// Read a period. The syntax is <year><F><position>, where:
        /// F is one of H (half-years), T (four-month periods), Q (quarters), B (bimonthly), M (monthly) or nothing (annual).
        /// </summary>
        /// <param name="s">The string to be transformed into a period</param>
        /// <returns>
        /// A period is returned if the string is well formed; null otherwise.
        /// </returns>
        public static TSPeriod ReadPeriod(string s)
        {
            if (s == null)
                return null;
            // The first letter splits the text: digits before it are the year and those after it
            // are the position.
            int iperiodic = -1;

            for (int i = 0; i < s.Length; ++i)
            {
                if (Char.IsLetter(s[i]))
                {
                    iperiodic = i;
                    break;
                }
            }
            
            int y;
            int f;
            int p;

            // No letter means an annual period: "2021" gives TSPeriod(1, 2021, 0), and non-numeric
            // text gives null.
            if (iperiodic == -1)
            {
                if (int.TryParse(s, out y))
                    return new TSPeriod(1, y, 0);
                else
                    return null;
            }

            // Letters are case-insensitive ("2020q2" equals "2020Q2"); any other letter, e.g.
            // "2020X1", gives null.
            switch (s[iperiodic])
            {
                case 'H':
                    f = 2;
                    break;
                case 'T':
                    f = 3;
                    break;
                case 'Q':
                    f = 4;
                    break;
                case 'B':
                    f = 6;
                    break;
                case 'M':
                    f = 12;
                    break;
                case 'h':
                    f = 2;
                    break;
                case 't':
                    f = 3;
                    break;
                case 'q':
                    f = 4;
                    break;
                case 'b':
                    f = 6;
                    break;
                case 'm':
                    f = 12;
                    break;
                default:
                    return null;
            }

            // An empty or non-numeric part fails, e.g. "2020Q" has no position and gives null.
            if (!int.TryParse(s.Substring(0, iperiodic), out y))
                return null;

            if (!int.TryParse(s.Substring(iperiodic + 1), out p))
                return null;

            // Position must lie in 1..frequency: "2020Q4" gives TSPeriod(4, 2020, 3), while
            // "2020Q5" and "2020M0" give null.
            if (p <= 0 || p > f)
                    return null;

            return new TSPeriod(f, y, p - 1);
        }

        /// <summary>
        /// Appends each token parsed as a double to c and returns false at the first bad token;
        /// values parsed before it stay in c. Null text returns false and leaves c unchanged.
        /// </summary>
        public static bool Read(List<double> c, string str)
        {
            if (str == null)
                return false;
            Tokenizer tokenizer = new Tokenizer(str);
            while (tokenizer.HasNextToken())
            {
                string token = tokenizer.NextToken();
                double val;
                if (!Double.TryParse(token, NumberStyles.Any, INFO, out val))
                    return false;
                c.Add(val);
            }
            return true;
        }

        /// <summary>
        /// Same as the double reader; because NumberStyles.Any allows a decimal point, "3.0" is
        /// accepted as 3 but "3.5" is rejected.
        /// </summary>
        public static bool Read(List<int> c, string str)
        {
            Tokenizer tokenizer = new Tokenizer(str);
            while (tokenizer.HasNextToken())
            {
                string token = tokenizer.NextToken();
                int val;
                if (!Int32.TryParse(token, NumberStyles.Any, INFO, out val))
                    return false;
                c.Add(val);
            }
            return true;
        }

        /// <summary>
        /// Keeps only year and month, e.g. 2021-03-15 gives "2021-03"; the no-date marker gives
        /// null.
        /// </summary>
        public static string YearMonth(DateTime dt)
        {
            if (dt == DATE_ND)
                return null;
            return dt.ToString(DATE_YEARMONTH, DateTimeFormatInfo.InvariantInfo);
        }

        /// <summary>
        /// A parsed value falls on the first of the month; null or malformed text leaves the
        /// default DateTime, which equals DATE_ND.
        /// </summary>
        public static DateTime YearMonth(string s)
        {
            DateTime dt = new DateTime();
            if (s != null)
                DateTime.TryParseExact(s, DATE_YEARMONTH, DateTimeFormatInfo.InvariantInfo, DateTimeStyles.None, out dt);
            return dt;
        }

        public static string Date(DateTime dt)
        {
            if (dt == DATE_ND)
                return null;
            return dt.ToString(DATE_FORMAT, DateTimeFormatInfo.InvariantInfo);
        }

        /// <summary>
        /// Requires exactly ten characters in yyyy-MM-dd, so "2021-03-05" parses but "2021-3-5"
        /// returns DATE_ND.
        /// </summary>
        public static DateTime Date(string s)
        {
            if (s == null || s.Length != 10)
                return DATE_ND;
            DateTime dt;
            if (DateTime.TryParseExact(s, DATE_FORMAT, DateTimeFormatInfo.InvariantInfo, DateTimeStyles.None, out dt))
                return dt;
            else
                return DATE_ND;
        }

        /// <summary>
        /// The open start Day.BEG is written as null so the element is omitted.
        /// </summary>
        public static string StartDay(CylaTec.TimeSeries.Day day)
        {
            if (day == CylaTec.TimeSeries.Day.BEG)
                return null;
            return Date(day.ToDateTime());
        }

        /// <summary>
        /// The open end Day.END is written as null so the element is omitted.
        /// </summary>
        public static string EndDay(CylaTec.TimeSeries.Day day)
        {
            if (day == CylaTec.TimeSeries.Day.END)
                return null;
            return Date(day.ToDateTime());
        }

        /// <summary>
        /// Generalizes StartDay and EndDay: a day equal to the given default is written as null.
        /// </summary>
        public static string Format(CylaTec.TimeSeries.Day day, CylaTec.TimeSeries.Day defday)
        {
            if (day == defday)
                return null;
            return Date(day.ToDateTime());
        }

        public static string Format(CylaTec.TimeSeries.Day day)
        {
            return Date(day.ToDateTime());
        }

        /// <summary>
        /// Inverse of Format(day, defday): missing or malformed text yields defday, so a default
        /// written as null reads back as the same default.
        /// </summary>
        public static CylaTec.TimeSeries.Day Format(string s, CylaTec.TimeSeries.Day defday)
        {
            if (s == null || s.Length != 10)
                return defday;
            DateTime dt;
            if (DateTime.TryParseExact(s, DATE_FORMAT, DateTimeFormatInfo.InvariantInfo, DateTimeStyles.None, out dt))
                return new CylaTec.TimeSeries.Day(dt);
            else
                return defday;
        }

        /// <summary>
        /// Uses the runtime type, so a derived object serializes as itself; any serialization
        /// exception is swallowed and null is returned.
        /// </summary>
        public static string Write<T>(T xmlObj)
        {
            StringWriter w = new StringWriter();
            XmlSerializer serializer = new XmlSerializer(xmlObj.GetType());
            try
            {
                serializer.Serialize(w, xmlObj);
                w.Flush();
                return w.ToString();
            }
            catch
            {
            }
            return null;
         }
        
        /// <summary>
        /// First tries the text as is and on any failure retries once; null is returned only if
        /// both attempts fail, which includes null input because both the reader and Replace then
        /// throw inside the try blocks.
        /// </summary>
        public static T Read<T>(string s) where T : class
        {
            try
            {
                StringReader r = new StringReader(s);
                XmlSerializer serializer = new XmlSerializer(typeof(T));
                return (T)serializer.Deserialize(r);
            }
            catch
            {
            }
            // The retry rewrites namespace text of the form "eu/tss:" to "ec/tss.", e.g.
            // "eu/tss:core" becomes "ec/tss.core", the core namespace above.
            try
            {
                s = s.Replace("eu/tss:", "ec/tss.");
                StringReader r = new StringReader(s);
                XmlSerializer serializer = new XmlSerializer(typeof(T));
                return (T)serializer.Deserialize(r);
            }
            catch
            {
                return null;
            }
        }
    }

    #region Empty argument for simple methods

    /// <summary>
    /// Has no members, so it serializes as an empty element in the core namespace; used as the
    /// argument of methods that take none.
    /// </summary>
    [XmlType(Namespace = XmlConstants.DRANOMEX)]
    public class Empty
    {
    }

    #endregion
}
