/*
 * Converts time-series collections to and from XML text stored under one clipboard format. Read
 * checks that the format is present, deserializes the text into an XmlTSCollection and builds the
 * collection from it. Write copies a collection into an XmlTSCollection and serializes it to a
 * string. Failures inside serialization or deserialization come back as null.
 */
using System;
using System.IO;
using System.Windows.Forms;
using CylaTec.TimeSeries.SimpleTS.Series;
using System.Xml.Serialization;
using System.Xml;
using TSSXml;

namespace CylaTec.Fmt
{
    /// <summary>
    /// Converts time-series collections to and from XML strings in the clipboard or drag-and-drop
    /// data.
    /// </summary>
    public class TSCollectionXmlFormatter : ITSCollectionFormatter
    {
        #region ITSCollectionFormatter Members

        public string Name 
        { 
            get { return "Xml"; }
        }

        public string Format 
        { 
            get { return TSSFormats.XmlFmt; }
        }

        /// <summary>
        /// dataobj must be non-null, since it is used before the try block.
        /// </summary>
        public TSCollectionInformation Read(IDataObject dataobj)
        {
            if (!dataobj.GetDataPresent(TSSFormats.XmlFmt))
                return null;
            // Data stored under this format that is not a string gives null here.
            string str = dataobj.GetData(TSSFormats.XmlFmt) as string;
            if (str == null)
                return null;

            StringReader sr = new StringReader(str);

            XmlSerializer s = new XmlSerializer(typeof(XmlTSCollection));

            // Malformed XML or a failed conversion gives null instead of an exception.
            try
            {
                XmlTSCollection col = s.Deserialize(sr) as XmlTSCollection;
                if (col == null)
                    return null;
                return col.Create();
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Returns the XML string, or null when copying or serializing throws, so callers must
        /// check for null.
        /// </summary>
        public Object Write(TSCollectionInformation collection)
        {
            XmlSerializer s = new XmlSerializer(typeof(XmlTSCollection));
            StringWriter sw = new StringWriter();
            try
            {
                XmlTSCollection col = new XmlTSCollection();
                col.Copy(collection);
                s.Serialize(sw, col);
                // Closing a StringWriter keeps its buffer, so ToString still returns the
                // serialized XML.
                sw.Close();
                return sw.ToString();
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Neither property slot carries settings: reads give null and writes are ignored.
        /// </summary>
        public object ReadProperties
        {
            get { return null; }
            set { }
        }
        public object WriteProperties
        {
            get { return null; }
            set { }
        }

        #endregion
    }

}
