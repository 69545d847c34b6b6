/*
 * Converts an intervention variable to and from XML: a list of start/end month ranges plus two
 * optional filter coefficients. Copy fills the fields from the variable and Create rebuilds the
 * variable from them.
 */
using System.Xml.Serialization;
using CylaTec.TimeSeries.SimpleTS.Regression;

namespace TSSXml.Regression
{
    [XmlType("interventionType", Namespace = XmlConstants.DRANOMEX)]
    public class XmlInterventionVariable : IXmlConverter<InterventionVariable>, IXmlInfoConverter<InterventionVariable>
    {
        private const string NAME = "interventionType";
        
        /// <summary>
        /// Each range is written as a "sequence" item holding year-month start and end text.
        /// </summary>
        [XmlArrayItem("sequence")]
        public XmlSeq[] sequence;
        [XmlElement]
        public double deltaFilter;
        /// <summary>
        /// The *Specified flags follow the XmlSerializer convention: when false the matching
        /// element is not written, and reading sets the flag true when the element is present.
        /// </summary>
        [XmlIgnore]
        public bool deltaFilterSpecified;
        [XmlElement]
        public double deltaSFilter;
        [XmlIgnore]
        public bool deltaSFilterSpecified;

        public XmlInterventionVariable()
        {
        }

        public void Copy(InterventionVariable t)
        {
            deltaFilter = t.Delta;
            // A zero coefficient counts as unset, so it is not written and Create then leaves the
            // variable's own Delta untouched.
            deltaFilterSpecified = (deltaFilter != 0);
            deltaSFilter = t.DeltaS;
            deltaSFilterSpecified = (deltaSFilter != 0);
            int n = t.Count;
            this.sequence = new XmlSeq[n];
            for (int i = 0; i < n; ++i)
            {
                // Start and end keep only year and month, so days within the month are lost on a
                // round trip.
                sequence[i].start = XmlFormatter.YearMonth(t[i].Start.ToDateTime());
                sequence[i].end = XmlFormatter.YearMonth(t[i].End.ToDateTime());
            }
        }

        public InterventionVariable Create()
        {
            // With no sequence element at all there is no variable; an empty but present list
            // still yields one with no ranges.
            if (this.sequence == null)
                return null;
            InterventionVariable var = new InterventionVariable();
            if (this.deltaFilterSpecified)
                var.Delta = this.deltaFilter;
            if (this.deltaSFilterSpecified)
                var.DeltaS = this.deltaSFilter;
            // Ranges are added in document order.
            for (int i = 0; i < this.sequence.Length; ++i)
                var.Add(new CylaTec.TimeSeries.Day(XmlFormatter.YearMonth(sequence[i].start)), new CylaTec.TimeSeries.Day(XmlFormatter.YearMonth(sequence[i].end)));
            return var;
        }
    }
}
