/*
 * Wraps a seasonal-adjustment specification for Windows Forms drag and drop. It offers the live
 * object when asked by type and a serialized XML form for every string format. DoDragDrop keeps
 * the specification in a static slot while the drag runs. Decode hands that same instance back
 * when the drop lands in this process, and otherwise parses the text format. The XML is built
 * lazily on the first string request and cached per instance, and the SetData overloads ignore
 * anything passed to them.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using System.IO;
using log4net;
using CylaTec.SeasonalAdjustment;
using System.Xml.Serialization;
using CylaTec.TimeSeries.SimpleTS.Regression;
using TSSXml.SA;

namespace CylaTec.Fmt
{
    public class SASpecificationDataObject : IDataObject
    {

        public SASpecificationDataObject(ISASpecification spec)
        {
            m_spec = spec;
        }

        public static void DoDragDrop(Control form, ISASpecification spec)
        {
            SASpecificationDataObject dao;

            dao = new SASpecificationDataObject(spec);
            // Control.DoDragDrop returns only once the drag ends, so g_curspec holds the spec only
            // while a drop handler can run. Decode then returns the original instance instead of a
            // deserialized copy.
            g_curspec = spec;
            form.DoDragDrop(dao, DragDropEffects.All);
            g_curspec = null;
        }


        public object GetData(Type format)
        {
            if (format == typeof(ISASpecification))
                return m_spec;

            return null;
        }


        /// <summary>
        /// The format name is not checked: any string, even one GetDataPresent rejects, yields the
        /// same cached XML.
        /// </summary>
        public object GetData(string format)
        {
            BuildXml();
            return m_xmlspec;
        }

        public object GetData(string format, bool autoConvert)
        {
            BuildXml();
            return m_xmlspec;
        }


        public bool GetDataPresent(Type format)
        {
            if (format == typeof(ISASpecification))
                return true;

            return false;
        }

        public bool GetDataPresent(string format)
        {
            // Both the custom "xml" name and plain text are advertised, so other applications that
            // accept text can receive the XML.
            if (format == XmlFmt || format == DataFormats.Text)
                return true;

            return false;
        }

        public bool GetDataPresent(string format, bool autoConvert)
        {
            if (format == XmlFmt || format == DataFormats.Text)
                return true;

            return false;
        }


        public string[] GetFormats()
        {
            return new string[] {XmlFmt, DataFormats.Text};
        }

        public string[] GetFormats(bool autoConvert)
        {
            return new string[] { XmlFmt, DataFormats.Text };
        }


        public void SetData(object data)
        {
        }

        public void SetData(Type format, object data)
        {
        }

        public void SetData(string format, object data)
        {

        }

        public void SetData(string format, bool autoConvert, object data)
        {

        }

        public static ISASpecification Decode(IDataObject obj)
        {
            // During an in-process drag the stored object wins, whatever the passed data object
            // holds.
            if (g_curspec != null)
                return g_curspec;

            if (obj == null)
                return null;

            // Data from outside is read only through the Text format, whose content is expected to
            // be XML.
            if (!obj.GetDataPresent(DataFormats.Text))
                return null;

            string xml = (string)obj.GetData(DataFormats.Text);
            if (xml == null)
                return null;

            
            return AbstractXmlSASpecification.Deserialize(xml);
        }


        void BuildXml()
        {
            // XML is produced at most once per data object; later calls reuse the cached string.
            if (m_xmlspec != null)
                return;

            AbstractXmlSASpecification xspec;

            xspec = AbstractXmlSASpecification.Create(m_spec);
            if (xspec == null)
            {
                // When the spec has no XML counterpart, the empty string is cached, so Create is
                // not called again and callers receive an empty string.
                m_xmlspec = String.Empty;
                return;
            }

            StringWriter sw = new StringWriter();
            xspec.Serialize(sw);

            m_xmlspec = sw.ToString();
        }

        #region variables

        ISASpecification m_spec;
        TSContext m_context;
        string m_xmlspec = null;

        static ISASpecification g_curspec;

        #endregion


        #region Public members & static members

        public static ISASpecification CurrentSpecification
        {
            get { return g_curspec; }
        }

        /// <summary>
        /// The custom format name, which is registered as a clipboard format when XmlID is
        /// initialised.
        /// </summary>
        public static readonly string XmlFmt = "xml";

        // custom: XML serialization of an ISASpecification object
        public static readonly int XmlID = DataFormats.GetFormat(XmlFmt).Id;
        #endregion


    }
}
