/*
 * Converts a change-of-regime regression variable to and from XML. Copy stores the regime as the
 * code "-00" or "0--" plus a year-month break date, and Create parses both back into a new
 * ChangeOfRegime.
 */
using System;
using System.Xml.Serialization;
using CylaTec.TimeSeries.SimpleTS.Regression;

namespace TSSXml.Regression
{
    [XmlType("changeOfRegimeType", Namespace = XmlConstants.DRANOMEX)]
    public class XmlChangeOfRegime : IXmlConverter<ChangeOfRegime>, IXmlInfoConverter<ChangeOfRegime>
    {
        private const string NAME = "changeOfRegimeType";
        /// <summary>
        /// Serialized as the element "break", not "date".
        /// </summary>
        [XmlElement("break")]
        public string date;
        public string type;

        #region IXmlConverter Members

        public ChangeOfRegime Create()
        {
            // A null or unparseable date yields DateTime's default value, not an error.
            DateTime dt = XmlFormatter.YearMonth(date);
            ChangeOfRegimeType t = ChangeOfRegimeType.ZeroStarted;
            // Only "-00" gives ZeroEnded; "0--", null or any other text reads as ZeroStarted.
            if (type == "-00")
                t = ChangeOfRegimeType.ZeroEnded;
            else
                t = ChangeOfRegimeType.ZeroStarted;
            return new ChangeOfRegime(t, new CylaTec.TimeSeries.Day(dt));
        }

        public void Copy(ChangeOfRegime t)
        {
            if (t.Regime == ChangeOfRegimeType.ZeroEnded)
                type = "-00";
            else
                type = "0--";
            // Only year and month are kept, so a break on 2021-03-15 is written "2021-03" and
            // reads back as 2021-03-01.
            date = XmlFormatter.YearMonth(t.Day.ToDateTime());
        }

        #endregion
    }
}
