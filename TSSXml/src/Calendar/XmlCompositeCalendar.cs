/*
 * Converts a weighted composite calendar provider to and from an XML form that refers to each
 * member calendar by name along with its weight. Create turns a CompositeCalendarProvider into
 * names through the supplied provider-to-name dictionary. AddTo resolves those names against a
 * CalendarManager and registers the rebuilt composite under its own name. Member calendars must
 * already be in the manager before AddTo runs.
 */
using System.Globalization;
using CylaTec;
using CylaTec.TimeSeries.SimpleTS.Calendars;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace TSSXml.Calendar
{
	//
	// XmlCompositeCalendar
	//
	[XmlType("compositeCalendarType", Namespace = "ec/tss.core")]
	public class XmlCompositeCalendar : AbstractXmlCalendar
	{
		private const string NAME = "compositeCalendarType";

		[XmlAttribute] public string name;
		[XmlAttribute] public string id;
		[XmlElement("wCalendar")] public XmlWeightedItem[] wcalendars;

		public static XmlCompositeCalendar Create(ICalendarProvider p, Dictionary<ICalendarProvider, string> calendars)
		{
			// Providers of any other type yield null.
			CompositeCalendarProvider cp = p as CompositeCalendarProvider;
			if (cp == null)
				return null;
			XmlCompositeCalendar cal = new XmlCompositeCalendar();

			cal.name = calendars[p];
			cal.id = cal.name;

			int size = cp.Count;
			if (size > 0)
			{
				cal.wcalendars = new XmlWeightedItem[size];
				int i = 0;
				foreach (WeightedItem<ICalendarProvider> wi in cp.Items())
				{
					XmlWeightedItem wii = new XmlWeightedItem();
					wii.weight = wi.Weight;
					wii.item = calendars[wi.Item];
					// A member mapped to a null name aborts the whole conversion with null.
					if (wii.item == null)
						return null;
					cal.wcalendars[i++] = wii;
				}
			}

			return cal;
		}

		public override bool AddTo(CalendarManager manager)
		{
			CompositeCalendarProvider cp = new CompositeCalendarProvider();

			// set the calendars first so that if one is null (not
			// defined), then we don't add it to the manager.
			if (wcalendars != null)
			{
				for (int i = 0; i < wcalendars.Length; i++)
				{
					// A null lookup makes the method return false before Set, so nothing is
					// registered for a composite with an unresolved member.
					ICalendarProvider cal = manager[wcalendars[i].item];
					if (cal != null)
						cp.Add(new WeightedItem<ICalendarProvider>(cal, wcalendars[i].weight));
					else
						return false;
				}
			}

			// Without a name, the composite built above is discarded.
			if (name != null)
			{
				manager.Set(name, cp);
				return true;
			}
			else
				return false;
		}
	}
}
