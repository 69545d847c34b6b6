/*
 * Holds a list of calendar definitions of three kinds for XML and moves them into or out of a
 * calendar manager. CopyTo clears the manager and asks each stored calendar to add itself,
 * returning whether every add succeeded; Create runs it on a new manager. Copy orders the
 * manager's calendars by the sequence built from a definition map and converts each one to its
 * matching XML type.
 */
using System;
using System.Collections.Generic;

using System.Xml.Serialization;

using CAL=CylaTec.TimeSeries.SimpleTS.Calendars;

namespace TSSXml.Calendar
{
    [XmlRoot("calendars", Namespace = CylaTec.TimeSeries.SimpleTS.Constants.XML_NS)]
    [XmlTypeAttribute("calendarsType", Namespace = CylaTec.TimeSeries.SimpleTS.Constants.XML_NS)]
	public class XmlCalendars : IXmlConverter<CAL.CalendarManager>
	{ const string NAME = "calendarsType";
      const string RNAME = "calendars";
		#region data
		/// <summary>
		/// Each element name selects the concrete calendar type, so the array can mix kinds while
		/// keeping its document order.
		/// </summary>
		[XmlElement(ElementName="chainedCalendar", Type = typeof(XmlChainedCalendar))]
		[XmlElement(ElementName="compositeCalendar", Type=typeof(XmlCompositeCalendar))]
		[XmlElement(ElementName="nationalCalendar", Type=typeof(XmlNationalCalendar))]
		public AbstractXmlCalendar[] calendars;
		#endregion

		#region constructors
		public XmlCalendars()
		{
		}
        #endregion

		#region API

		public bool CopyTo(CAL.CalendarManager manager)
		{
			// The manager is emptied first, so its existing calendars are discarded even if later
			// adds fail.
			manager.Clear();
			bool allok = true;
			if (calendars!=null)
			{
				for (int i=0;i<calendars.Length;i++)
				{
					// A failed add does not stop the loop; later calendars are still added and the
					// failure shows only in the returned flag.
					if (!calendars[i].AddTo(manager))
						allok = false;
				}
			}
			return allok;
		}


		public bool IsEmpty{get { return calendars == null || calendars.Length == 0; }}

		public CAL.CalendarManager Create()
		{
			CAL.CalendarManager ret = new CAL.CalendarManager();
			// The flag returned by CopyTo is not checked, so a partly filled manager can be
			// returned.
			CopyTo(ret);
			return ret;
		}

		public void Copy(CAL.CalendarManager t)
		{
            Dictionary<CAL.ICalendarProvider, string> map;
            CylaTec.Design.DefinitionMap dmap =  CylaTec.TimeSeries.SimpleTS.Calendars.CalendarManager.BuildDefinitionMap("Calendar", t, out map);
            List<string> sequence = new List<string>();
			dmap.BuildSequence(sequence);
			calendars=new AbstractXmlCalendar[sequence.Count];
			for (int i=0;i<calendars.Length;i++)
			{
				string name = sequence[i];
				// Each calendar is tried as national, then chained, then composite; the first
				// non-null conversion is kept, and the entry stays null if none applies.
				AbstractXmlCalendar cal = XmlNationalCalendar.Create(t[name], map);
				if (cal == null) cal = XmlChainedCalendar.Create(t[name], map);
				if (cal == null) cal = XmlCompositeCalendar.Create(t[name], map);
				calendars[i] = cal;
			}
		}
		#endregion
	}
}
