/*
 * Wraps a time-series collection as a Windows Forms data object so it can be dragged to other
 * IDataObject consumers. A request by type returns the collection itself, or its only series when
 * it holds exactly one. A request by string format is serialized through the shared
 * TSCollectionFormatters registry. The static DoDragDrop helpers store the dragged series or
 * collection in static fields while the drag call runs. This lets drop targets in the same process
 * read CurrentTS or CurrentTSCollection without deserializing.
 */
using System;
using System.Text;
using CylaTec.TimeSeries.SimpleTS.Series;
using CylaTec.TimeSeries.SimpleTS.Data;
using System.Windows.Forms;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;

namespace CylaTec.Fmt
{
    public class TSCollectionDataObject : IDataObject
    {
        private TSCollection m_collection;
        private static TS                g_curts;
        private static TSCollection      g_curtscollection;

        /// <summary>
        /// Control.DoDragDrop returns only when the drag ends, so g_curts holds the series just for
        /// the duration of the drag. g_curtscollection is not touched here.
        /// </summary>
        public static void DoDragDrop(Control form, TS s)
        {
            TSCollectionDataObject obj = new TSCollectionDataObject(s);
            g_curts = s;
            form.DoDragDrop(obj, DragDropEffects.All);
            g_curts = null;
        }
        /// <summary>
        /// SetCurrent and ResetCurrent let other code in this assembly set or clear the same static
        /// fields outside a drag.
        /// </summary>
        internal static void SetCurrent(TS s)
        {
            g_curts = s;
        }
        internal static void SetCurrent(TSCollection c)
        {
            g_curtscollection = c;
        }
        internal static void ResetCurrent()
        {
            g_curtscollection = null;
            g_curts= null;
        }
        public static void DoDragDrop(Control form, TSCollection coll)
        {
            TSCollectionDataObject obj = new TSCollectionDataObject(coll);
            g_curtscollection = coll;
            form.DoDragDrop(obj, DragDropEffects.All);
            g_curtscollection = null;
        }
        /// <summary>
        /// A single series is placed in a new one-element collection from TSFactory, so
        /// GetData(typeof(TS)) can return it.
        /// </summary>
        public TSCollectionDataObject(TS s) 
        {
            m_collection = TSFactory.Instance.CreateTSCollection();
            m_collection.Add(s);
        }
        public TSCollectionDataObject(TSCollection collection)
        {
            m_collection = collection;
        }

        public object GetData(Type format)
        {
            if (format == typeof(TSCollection))
                return m_collection;
            // TS is offered only when the collection holds exactly one series; with zero or
            // several, null is returned.
            if (format == typeof(TS) && m_collection.Count == 1)
                return m_collection[0];
            return null;
        }

        public object GetData(string format)
        {
            // The collection is converted to TSCollectionInformation and written by the registry
            // formatter named by format, so the result's type depends on that formatter.
            return TSCollectionFormatters.Instance.Write(format,TSCollectionFormatters.Convert(m_collection,true));
            
        }

        public object GetData(string format, bool autoConvert)
        {
            return TSCollectionFormatters.Instance.Write(format, TSCollectionFormatters.Convert(m_collection, true));
        }

        /// <summary>
        /// The answer depends only on whether the registry knows the format, not on the wrapped
        /// collection.
        /// </summary>
        public bool GetDataPresent(string format)
        {
            return TSCollectionFormatters.Instance.HasFormat(format);
        }

        public bool GetDataPresent(Type format)
        {
            if (format == typeof(TSCollection))
                return true;
            else if (format == typeof(TS) && m_collection.Count == 1)
                return true;
            return false;
        }

        public bool GetDataPresent(string format, bool autoConvert)
        {
            return TSCollectionFormatters.Instance.HasFormat(format);
        }

        public string[] GetFormats()
        {
            return TSCollectionFormatters.Instance.Formats;
        }

        public string[] GetFormats(bool autoConvert)
        {
            return TSCollectionFormatters.Instance.Formats;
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

        public static TS CurrentTS
        {
            get 
            {
                return g_curts;
            }
        }

        public static TSCollection CurrentTSCollection
        {
            get
            {
                return g_curtscollection;
            }
        }
    }
}
