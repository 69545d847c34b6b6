/*
 * Exposes a calendar manager's calendars as editable property-grid arrays and writes edits back to
 * it. CalendarManagerProperties reads each named provider, sorts it into national, composite or
 * chained property objects by provider type, and rebuilds a DefinitionMap of names and
 * dependencies whenever one of the arrays is replaced. CopyTo then clears the manager and re-adds
 * the calendars in the order the map's BuildSequence returns. The constructor publishes the newest
 * instance through a static field, which CalendarListConverter reads to offer the names an edited
 * item may depend on. DefaultCalendarListConverter instead takes a fixed snapshot of the active
 * context's calendar names when it is constructed.
 */
using System;
using System.Collections.Generic;
using CylaTec;
using CylaTec.TimeSeries.SimpleTS.Calendars;
using System.ComponentModel;
using CylaTec.TimeSeries.SimpleTS.Regression;
using CylaTec.Design;

namespace PrileRix.Calendars
{
	[Singleton]
	public class CalendarManagerProperties : CustomTSSTypeDescriptor
	{
		/// <summary>
		/// Holds the most recently constructed instance; it stays null until the first constructor
		/// finishes, so Instance returns null before then.
		/// </summary>
		private static CalendarManagerProperties g_instance;
		public static CalendarManagerProperties Instance
		{
			get
			{
				return g_instance;
			}
		}

		#region Members

		/// <summary>
		/// Rebuilt in full by BuildDefinitions; its Items list feeds CalendarListConverter and its
		/// BuildSequence fixes the order in which CopyTo re-adds calendars.
		/// </summary>
		private DefinitionMap m_definitions = new DefinitionMap("Calendar_");

		/// <summary>
		/// The arrays start empty rather than null so the loops in BuildDefinitions and CopyTo
		/// never meet a null array.
		/// </summary>
		private NationalCalendarProperties[] m_ncals = new NationalCalendarProperties[0] ;
		private CompositeCalendarProperties[] m_wcals = new CompositeCalendarProperties[0] ;
		private ChainedCalendarProperties[] m_ccals = new ChainedCalendarProperties[0] ;

		#endregion

		#region Ctor

		/// <summary>
		/// InitFrom already rebuilds the definitions, and the singleton is published only
		/// afterwards, so Instance does not point at this object while it is still loading.
		/// </summary>
		public CalendarManagerProperties(CalendarManager manager)
		{
			InitProperties();
			InitFrom(manager);
			g_instance = this;
		}

		/// <summary>
		/// Sets grid row order: national 1, composite 2, chained 3, UserCalendars 4.
		/// </summary>
		private void InitProperties()
		{
			int pos = 1;

			CustomTSSPropertyInformation info = Information("NationalCalendars");
			info.Position = pos++;

			info = Information("CompositeCalendars");
			info.Position = pos++;

			info = Information("ChainedCalendars");
			info.Position = pos++;

			info = Information("UserCalendars");
			info.Position = pos++;
		}
		#endregion

		#region Properties

		[Browsable(false)]
		public DefinitionMap Definitions
		{
			get { return m_definitions ; }
		}

		[DisplayName("National calendars")]
		[Editor(typeof(CustomArrayEditor), typeof(System.Drawing.Design.UITypeEditor))]
		[TypeConverter(typeof(CustomTSSArrayObjectConverter))]
		[RefreshProperties(RefreshProperties.All)]
		public NationalCalendarProperties[] NationalCalendars
		{
			get { return m_ncals; }
			// Only assigning a whole new array runs BuildDefinitions; changing an element inside
			// the existing array does not pass through this setter.
			set 
			{ 
				m_ncals = value;
				BuildDefinitions();
			}
		}

		[DisplayName("Composite calendars")]
		[Editor(typeof(CustomArrayEditor), typeof(System.Drawing.Design.UITypeEditor))]
		[TypeConverter(typeof(CustomTSSArrayObjectConverter))]
		[RefreshProperties(RefreshProperties.All)]
		public CompositeCalendarProperties [] CompositeCalendars
		{
			get { return m_wcals; }
			set 
			{
				m_wcals = value;
				BuildDefinitions();
			}
		}

		[DisplayName("Chained calendars")]
		[Editor(typeof(CustomArrayEditor), typeof(System.Drawing.Design.UITypeEditor))]
		[TypeConverter(typeof(CustomTSSArrayObjectConverter))]
		[RefreshProperties(RefreshProperties.All)]
		public ChainedCalendarProperties [] ChainedCalendars
		{
			get { return m_ccals; }
			set 
			{ 
				m_ccals = value;
				BuildDefinitions();
			}
		}

		#endregion

		#region Implementation

		/// <summary>
		/// Fails before touching the manager if two calendars share a name, because Dictionary.Add
		/// throws ArgumentException on a duplicate key, even across the three arrays.
		/// </summary>
		public void CopyTo(CalendarManager manager)
		{
			List<String> sequence = new List<string>() ;
			m_definitions.BuildSequence(sequence) ;

			Dictionary<String, ICalendarCreator> creators = new Dictionary<string,ICalendarCreator>() ;
			foreach ( NationalCalendarProperties cal in m_ncals  )
				creators.Add(cal.Name, cal);
			
			foreach ( ChainedCalendarProperties cal in m_ccals  )
				creators.Add(cal.Name, cal);
			
			foreach ( CompositeCalendarProperties cal in m_wcals  )
				creators.Add(cal.Name, cal);


			// Any sequenced name other than "Default" that none of the arrays holds makes
			// creators[name] throw KeyNotFoundException, leaving the manager already cleared.
			manager.Clear();
			foreach ( string name in sequence )
			{
				// Default calendar may not be modified
				if ( name != "Default" )
					creators[name].Add(manager);
			}
		}

		/// <summary>
		/// Builds a reverse map from provider to name, because composite and chained providers
		/// refer to their parts by object rather than by name. Dictionary.Add throws if one
		/// provider object is registered under two names. The arrays are then replaced wholesale
		/// and the definitions rebuilt.
		/// </summary>
		public void InitFrom(CalendarManager manager)
		{
			Dictionary<ICalendarProvider, string> dic = new Dictionary<ICalendarProvider,string>() ;

			IList<String> collection = manager.Names() ;
			foreach ( string name in collection )
			{
				dic.Add(manager[name], name);
			}

			List<NationalCalendarProperties> ncals = new List<NationalCalendarProperties>();
			List<CompositeCalendarProperties> wcals = new List<CompositeCalendarProperties>();
			List<ChainedCalendarProperties> ccals = new List<ChainedCalendarProperties>();

			foreach ( string name in collection )
				Load(name, manager, dic, ncals, wcals, ccals);

			m_ncals = ncals.ToArray();
			m_ccals = ccals.ToArray();
			m_wcals = wcals.ToArray();

			BuildDefinitions();
		}

		/// <summary>
		/// Tests the provider types in the order national, composite, chained, and the first match
		/// wins; a provider of any other type is skipped and does not appear in any array.
		/// </summary>
		private void Load(string item, CalendarManager manager, Dictionary<ICalendarProvider, string> dic, List<NationalCalendarProperties> ncals, List<CompositeCalendarProperties> wcals, List<ChainedCalendarProperties> ccals)
		{
			ICalendarProvider provider = manager[item];

			NationalCalendarProvider national = provider as NationalCalendarProvider;
			if ( national != null )
			{
				ncals.Add(new NationalCalendarProperties(item, national));
				return ;
			}

			CompositeCalendarProvider composite = provider as CompositeCalendarProvider ;
			if ( composite != null )
			{
				List<WeightedCalendar> calWeights = new List<WeightedCalendar>() ;
				foreach ( WeightedItem<ICalendarProvider> weighted in composite.Items() )
				{
					// Each part is looked up by object in dic, which throws KeyNotFoundException
					// if that part is not itself registered in the manager; the part's weight is
					// kept unchanged.
					calWeights.Add(new WeightedCalendar(dic[weighted.Item], weighted.Weight));
				}

				CompositeCalendarProperties props = new CompositeCalendarProperties(item, calWeights);
				wcals.Add(props);
				return ;
			}

			ChainedCalendarProvider chained = provider as ChainedCalendarProvider ;
			if ( chained != null )
			{
				// Both parts are resolved to names through dic, and the break value is passed
				// through unchanged.
				ChainedCalendarProperties props = new ChainedCalendarProperties(item, dic[chained.First],dic[chained.Second],chained.Break);
				ccals.Add(props);
			}
		}

		/// <summary>
		/// "Default" is always the first entry and has no dependencies, and national calendars have
		/// none either. UpdateProperties runs only after every name is in the map.
		/// </summary>
		private void BuildDefinitions()
		{
			m_definitions.Clear();
			m_definitions.Add("Default", null);
			foreach ( NationalCalendarProperties p in m_ncals )
				m_definitions.Add(p.Name, null);
			foreach ( ChainedCalendarProperties p in m_ccals )
				m_definitions.Add(p.Name, p.Dependencies());
			foreach ( CompositeCalendarProperties p in m_wcals )
				m_definitions.Add(p.Name, p.Dependencies());

			foreach ( NationalCalendarProperties p in m_ncals )
				p.UpdateProperties();
			foreach ( ChainedCalendarProperties p in m_ccals )
				p.UpdateProperties();
			foreach ( CompositeCalendarProperties p in m_wcals )
				p.UpdateProperties();
		}

		#endregion

	}

	/// <summary>
	/// The offered names depend on the object being edited, so the list is rebuilt on every request
	/// instead of being cached once.
	/// </summary>
	public class CalendarListConverter : TypeConverter
	{
		private List<String> values = new List<string>();

		public CalendarListConverter()
		{
			values = new List<string>();
		}
		
		public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
		{
			return true;
		}

		public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
		{
			// This field is shared with ConvertFrom, which refills it through this method before
			// checking membership.
			values.Clear();
			IList<String> all  = CalendarManagerProperties.Instance.Definitions.Items ;
			// With an IManaged instance, only the names it accepts through CanDependOn are
			// offered; with no context, or any other kind of instance, every name is offered.
			IManaged managed = context != null ? context.Instance as IManaged : null;
			if ( managed != null )
			{
				String self = managed.Name;
				foreach ( String calendar in all )
				{
					if ( managed.CanDependOn(calendar) )
						values.Add(calendar);
				}
			}
			else
			{
				values.AddRange(all);
			}

			return new StandardValuesCollection(values);
		}

		public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
		{
			if ( sourceType == typeof(String) )
			{
				return true ;
			}

			return base.CanConvertFrom (context, sourceType);
		}

		public override object ConvertFrom(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value)
		{
			if ( value.GetType() == typeof(String) )
			{
				String item = (String) value ;
				// A name that is not in the current list is turned into null rather than
				// rejected with an error.
				GetStandardValues(context);
				// Membership is checked against the list just rebuilt for this context, so a name
				// accepted for one object can convert to null for another.
				if ( !values.Contains(item) )
					return null ;

				return item ;
			}

			return base.ConvertFrom (context, culture, value);
		}
	}

	/// <summary>
	/// The name list is fixed when the converter is constructed; if there is no active context it
	/// stays empty, and every string then converts to null.
	/// </summary>
	public class DefaultCalendarListConverter : TypeConverter
	{
		List<String> values = new List<string>();

		public DefaultCalendarListConverter()
		{
			values = new List<string>();

			TSContext context = TSContext.ActiveContext ;
			if ( context != null )
			{
				values.AddRange(context.Calendars.Names()) ;
			}
		}
		
		public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
		{
			return true;
		}

		public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
		{
			return new StandardValuesCollection(values);
		}

		public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
		{
			if ( sourceType == typeof(String) )
			{
				return true ;
			}

			return base.CanConvertFrom (context, sourceType);
		}

		public override object ConvertFrom(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value)
		{
			if ( value.GetType() == typeof(String) )
			{
				String item = (String) value ;
				// List.Contains compares with string equality, so "default" does not match
				// "Default".
				if ( !values.Contains(item) )
					return null ;

				return item ;
			}

			return base.ConvertFrom (context, culture, value);
		}
	}

}
