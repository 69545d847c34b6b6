/*
 * Saves and loads a CalendarManager as XML through an XmlCalendars wrapper at the file path held
 * in FileName. FileName must be set before Save or Load, either through the constructor or the
 * property. Load first tries a plain deserialize. If that fails, it retries after rewriting
 * namespace text in the file. It reports success from CopyTo.
 */
using System;
using System.Collections.Generic;
using CylaTec.TimeSeries.SimpleTS.Calendars;
using System.Xml.Serialization;
using System.IO;

namespace TSSXml.Calendar
{
    public class XmlCalendarSerializer
    {
        private string m_fileName;
        public XmlCalendarSerializer(string file)
        {
            m_fileName = file;
        }

        public XmlCalendarSerializer()
        {
        }

        public string FileName
        {
            get { return m_fileName; }
            set { m_fileName = value; }
        }

        public void Save(CalendarManager manager)
        {
            XmlCalendars calendars = new XmlCalendars();
            calendars.Copy(manager);
            // The StreamWriter creates or overwrites the file, and the using block closes it even
            // if serialization throws.
            using (StreamWriter writer = new StreamWriter(m_fileName))
            {
                XmlSerializer serializer = new XmlSerializer(typeof(XmlCalendars));
                serializer.Serialize(writer, calendars);
            }
        }

        public bool Load(CalendarManager manager)
        {
            XmlCalendars calendars = null;

            bool done = false;
            // Opening the reader is outside the try, so a missing file throws instead of returning
            // false.
            using (StreamReader reader = new StreamReader(m_fileName))
            {

                try
                {
                    XmlSerializer serializer = new XmlSerializer(typeof(XmlCalendars));
                    calendars = (XmlCalendars)serializer.Deserialize(reader);
                    done = true;
                }
                catch { }
            }

            if (!done)
            {
                using (StreamReader reader = new StreamReader(m_fileName))
                {
                    try
                    {
                        string txt = reader.ReadToEnd();
                        // Fallback for files written under a different namespace prefix: the raw
                        // text is rewritten before a second deserialize attempt.
                        txt = txt.Replace("eu/tss:", "ec/tss.");
                        XmlSerializer serializer = new XmlSerializer(typeof(XmlCalendars));
                        calendars = (XmlCalendars)serializer.Deserialize(new StringReader(txt));
                        done = true;

                    }
                    catch { }

                }
            }
            // Both attempts failing leaves calendars null, and Load returns false without touching
            // the manager.
            if (calendars == null)
                return false;
            return calendars.CopyTo(manager);
        }
    }
}
