using System.Xml.Serialization;
using TSSXml.Calendar;
using CylaTec.TimeSeries.SimpleTS.Regression;

namespace TSSXml.Regression
{
    /// <summary>
    /// The user variables and calendars a specification refers to by name. Either part is left
    /// out when it holds nothing of the user's.
    /// </summary>
    [XmlRoot("tsContext", Namespace = XmlConstants.DRANOMEX)]
    [XmlType("tsContextType", Namespace = XmlConstants.DRANOMEX)]
    public class XmlTSContext : IXmlConverter<TSContext>, IXmlInfoConverter<TSContext>
    {
        const string NAME = "tsContextType";
        const string RNAME = "tsContext";

        [XmlElement]
        public XmlVariables variables;
        [XmlElement]
        public XmlCalendars calendars;

        /// <summary>
        /// A fresh context is filled with what was read; parts that fail to convert are skipped
        /// as by XmlVariables.CopyTo and XmlCalendars.CopyTo.
        /// </summary>
        public TSContext Create()
        {
            TSContext context = new TSContext();
            if (variables != null)
                variables.CopyTo(context.Variables);
            if (calendars != null)
                calendars.CopyTo(context.Calendars);
            return context;
        }

        public void Copy(TSContext t)
        {
            variables = null;
            calendars = null;
            if (t.Variables != null && t.Variables.Count > 0)
            {
                variables = new XmlVariables();
                variables.Copy(t.Variables);
            }
            if (t.Calendars != null && !t.Calendars.IsEmpty)
            {
                calendars = new XmlCalendars();
                calendars.Copy(t.Calendars);
            }
        }
    }
}
