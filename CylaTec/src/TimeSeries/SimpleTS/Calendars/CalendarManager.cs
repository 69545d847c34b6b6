/*
 * Registry of named calendar providers that starts with a locked "Default" entry. It can turn its
 * providers into a DefinitionMap that lists each calendar with the names it is built from.
 */
using System;
using System.Collections.Generic;
using CylaTec.Design;
using CylaTec.TimeSeries.SimpleTS;

namespace CylaTec.TimeSeries.SimpleTS.Calendars
{
	public class CalendarManager:NameManager<ICalendarProvider>
	{
		public const string DEF="Default";
		public const string CAL="Calendar_";
		
		public CalendarManager():base(CAL)
		{
			this.Set(DEF, new DefaultCalendarProvider());
			Lock(DEF); 
		}
		
		/// <summary>
		/// A count of one or less means nothing beyond the default is registered.
		/// </summary>
		public bool IsEmpty
		{
			get
			{
				return base.Count<=1;
			}
		}
		
		/// <summary>
		/// A reverse lookup from provider to name is built first. Dictionary.Add throws if one
		/// provider instance is registered under two names, and the lookups below throw if a
		/// chained or composite calendar uses an unregistered provider.
		/// </summary>
		public static DefinitionMap BuildDefinitionMap(string code, CalendarManager manager, out Dictionary<ICalendarProvider, string> dic)
		{
			DefinitionMap map=new DefinitionMap(code);
			dic=new Dictionary<ICalendarProvider, string>();
			IList<string> names=manager.Names();
			foreach(string name in names)
			{
				dic.Add(manager[name], name);
			}
			// National calendars get no arguments, chained ones the names of First and Second, and
			// composite ones the names of their items in order. Other providers, such as the
			// default, are left out of the map.
			foreach(KeyValuePair<ICalendarProvider,string> pair in dic)
			{
				if (pair.Key is NationalCalendarProvider)
				{
					map.Add(pair.Value, null);
				}
				else if (pair.Key is ChainedCalendarProvider)
				{
					ChainedCalendarProvider ccp=(ChainedCalendarProvider)pair.Key;
					map.Add(pair.Value, new string[] { dic[ccp.First], dic[ccp.Second] });
				}
				else if (pair.Key is CompositeCalendarProvider)
				{
					CompositeCalendarProvider ccp=(CompositeCalendarProvider)pair.Key;
					List<string> args=new List<string>();
					foreach(WeightedItem<ICalendarProvider> item in ccp.Items())
					{
						args.Add(dic[item.Item]);
					}
					map.Add(pair.Value, args.ToArray());
				}
			}
			return map;
		}
	}
}
