/*
 * Carries a seasonal-adjustment processing through Windows Forms drag and drop, both as a live
 * object and as XML text. The static DoDragDrop methods wrap the items in a new processing. For
 * the length of the blocking drag, they publish it in a static slot and its series through
 * TSCollectionDataObject, then clear both. Decode gives drop targets the published live object
 * while a drag from this process runs, and otherwise deserializes an XmlSAProcessing from the
 * dropped text. Instances answer IDataObject queries, serializing their processing to XML on the
 * first string request.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using CylaTec.TimeSeries.SimpleTS.Series;
using System.Xml.Serialization;
using System.IO;
using TSSXml.SA;

using SAProcessing = CylaTec.SeasonalAdjustment.SAProcessing.SAProcessing;
using SAItem = CylaTec.SeasonalAdjustment.SAProcessing.SAItem;
using TSCollectionDataObject = CylaTec.Fmt.TSCollectionDataObject;

namespace CylaTec.Fmt
{
    public class SAProcessingDataObject : IDataObject
    {
        public static readonly string XmlFmt;
        public static readonly int XmlID;

        private SAProcessing m_processing;
        private string m_xmlspec;

        /// <summary>
        /// Non-null only while a DoDragDrop method is inside form.DoDragDrop, so a drop in this
        /// process gets the same object rather than one rebuilt from XML.
        /// </summary>
        private static SAProcessing g_cur = null;

        static SAProcessingDataObject()
        {
            XmlFmt = "xml";
            // DataFormats.GetFormat registers the name with the system when it is not yet known,
            // so XmlID holds its clipboard format id.
            XmlID = DataFormats.GetFormat(XmlFmt).Id;
        }

        public static void DoDragDrop(Control form, SAItem item)
        {
            SAProcessing p = new SAProcessing();
            p.Add(item);
            SAProcessingDataObject sao = new SAProcessingDataObject(p);
            // Set before the drag because Control.DoDragDrop returns only after the drop has
            // finished, and targets call Decode during it; both slots are cleared after it
            // returns.
            g_cur = p;
            TSCollectionDataObject.SetCurrent(item.Series);
            form.DoDragDrop(sao, DragDropEffects.All);
            TSCollectionDataObject.ResetCurrent();
            g_cur = null;
        }

        public static void DoDragDrop(Control form, IEnumerable<SAItem> items)
        {
            SAProcessing p = new SAProcessing();
            p.AddRange(items);

            SAProcessingDataObject sao = new SAProcessingDataObject(p);
            g_cur = p;

            // Targets that understand only series collections see every item's Series through
            // TSCollectionDataObject.
            TSCollection col = TSFactory.Instance.CreateTSCollection();
            foreach (SAItem item in items)
                col.Add(item.Series);

            TSCollectionDataObject.SetCurrent(col);
            form.DoDragDrop(sao, DragDropEffects.All);
            TSCollectionDataObject.ResetCurrent();
            g_cur = null;
        }

        public static SAProcessing Decode(IDataObject obj)
        {
            // A drag from this process wins over any text the data object carries.
            if (g_cur != null)
                return g_cur;

            if (obj == null)
                return null;
            if (!obj.GetDataPresent(DataFormats.Text))
                return null;

            string str = (string)obj.GetData(DataFormats.Text);
            if (str == null)
                return null;

            // Any failure to parse the text or build the processing ends in null, the same as
            // absent data.
            try
            {
                StringReader reader = new StringReader(str);

                XmlSerializer ser = new XmlSerializer(typeof(XmlSAProcessing));
                XmlSAProcessing processing = (XmlSAProcessing)ser.Deserialize(reader);

                return processing.Create();
            }
            catch
            {
                return null;
            }
        }

        public static SAProcessing CurrentProcessing
        {
            get { return g_cur; }
        }
        public SAProcessingDataObject(SAProcessing processing)
        {
            m_processing = processing;
        }

        public SAProcessingDataObject(IList<SAItem> items)
        {
            m_processing = new SAProcessing();
            m_processing.AddRange(items);
        }

        /// <summary>
        /// Serializes once and caches the text in m_xmlspec; later changes to the processing are
        /// not seen by later calls.
        /// </summary>
        private void BuildXml()
        {
            if (m_xmlspec != null)
                return;

            XmlSAProcessing processing = new XmlSAProcessing();
            processing.Copy(m_processing);

            StringWriter writer = new StringWriter();
            XmlSerializer ser = new XmlSerializer(processing.GetType());
            ser.Serialize(writer, processing);

            m_xmlspec = writer.ToString();
        }

        #region IDataObject Members

        public object GetData(Type format)
        {
            // Only a request for the SAProcessing type returns the live object.
            if (format == typeof(SAProcessing))
                return m_processing;
            return null;
        }

        public object GetData(string format)
        {
            // Every format name yields the same XML text; GetDataPresent advertises it under
            // XmlFmt and DataFormats.Text.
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
            if (format == typeof(SAProcessing))
                return true;
            return false;
        }

        public bool GetDataPresent(string format)
        {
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
            return new string[] { XmlFmt, DataFormats.Text };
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

        #endregion
    }
}
