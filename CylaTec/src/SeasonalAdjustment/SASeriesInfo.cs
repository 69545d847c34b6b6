using System;
using System.Collections.Generic;
using System.Text;

using CylaTec.TimeSeries.SimpleTS;
using CylaTec.TimeSeries.SimpleTS.Data;


namespace CylaTec.SeasonalAdjustment
{
	/// <summary>
	/// This class stores information about individual time series components and 
	/// allows to retrieve all time series produced by the program.
	/// </summary>
	public class SASeriesInfo
	{
		/// <summary>
		/// Creates a new instance of <see cref="SASeriesInfo" />.
		/// </summary>
		/// <param name="name">Name of time series.</param>
		/// <param name="description">Short description of component series.</param>
		/// <param name="type">Component type.</param>
		/// <param name="info">Component type specific information.</param>
		public SASeriesInfo(string name, string description, SAComponentType type, ComponentInformation info)
		{
			Name = name;
			Component = type;
			m_description = description;
			m_info = info;
		}

		/// <summary>
		/// Creates a new instance of <see cref="SASeriesInfo" />.
		/// </summary>
		/// <param name="name">Name of time series.</param>
		/// <param name="description">Short description of component series.</param>
		/// <param name="type">Component type.</param>
		public SASeriesInfo(string name, string description, SAComponentType type)
		{
			Name = name;
			Component = type;
			m_description = description;
			m_info = ComponentInformation.Value;
		}

		/// <summary>
		/// Creates a new instance of <see cref="SASeriesInfo" />.
		/// </summary>
		/// <param name="name">Name of time series.</param>
		/// <param name="type">Component type.</param>
		/// <param name="info">Component type specific information.</param>
		public SASeriesInfo(string name, SAComponentType type, ComponentInformation info)
		{
			Name = name;
			Component = type;
			m_description = name;
			m_info = info;
		}

		/// <summary>
		/// Creates a new instance of <see cref="SASeriesInfo" />.
		/// </summary>
		/// <param name="name">Name of time series.</param>
		/// <param name="type">Component type.</param>
		public SASeriesInfo(string name, SAComponentType type)
		{
			Name = name;
			Component = type;
			m_description = name;
			m_info = ComponentInformation.Value;
		}

		/// <summary>
		/// Creates a new instance of <see cref="SASeriesInfo" />.
		/// </summary>
		/// <param name="name">Name of time series.</param>
		public SASeriesInfo(string name)
		{
			Name = name;
			Component = SAComponentType.Undefined;
			m_description = name;
			m_info = ComponentInformation.Value;
		}

		/// <summary>
		/// Creates a new instance of <see cref="SASeriesInfo" />.
		/// </summary>
		/// <param name="name">Name of time series.</param>
		/// <param name="description">Short series description.</param>
		public SASeriesInfo(string name, string description)
		{
			Name = name;
			// A user series is not a system one, so the setter stores the value; this is the only
			// public constructor that goes through the setter.
			Description = description;
			Component = SAComponentType.Undefined;
			m_info = ComponentInformation.Value;
		}

		/// <summary>
		/// Gets and sets component specific information for the current time series.
		/// </summary>
		public ComponentInformation Info
		{
			get { return m_info; }
			set { m_info = value; }
		}

		/// <summary>
		/// Gets a simple <see cref="T:System.String" /> representation of the 
		/// time series component.
		/// </summary>
		public override string ToString()
		{
			string s = m_description;

			// use series name as a description if description is null or empty
			if ((s == null) || (s == STR_EMPTY))
				s = Name;

			// return only description if component has no additional information
			if ((m_info == ComponentInformation.Value) || (m_info == ComponentInformation.Undefined))
				return s;

			// create description string according to the additional information
			StringBuilder sb = new StringBuilder();

			sb.Append(s);
			sb.Append(" (");

			// A kind that is not matched below leaves the text ending in " (" with no closing
			// bracket.
			if (m_info == ComponentInformation.Forecast)
				sb.Append("forecasts)");
			else if (m_info == ComponentInformation.Stdev)
				sb.Append("std error)");
			else if (m_info == ComponentInformation.StdevForecast)
				sb.Append("forcast errors)");

			return sb.ToString();
		}

		/// <summary>
		/// Gets and sets component desctiption. Trying to set description attribute on 
		/// a system component will cause no action. 
		/// </summary>
		public string Description
		{
			get
			{
				return m_description;
			}
			set
			{
				// Only user series, those without the system flag, accept a new description; for
				// system components the set is silently ignored.
				if (!m_system)
					m_description = value;
			}
		}
		/// <summary>
		/// Gets and sets component comment. Trying to set comment attribute on a system 
		/// component will cause no action.
		/// </summary>
		public string Comment
		{
			get
			{
				return m_comment;
			}
			set
			{
				// As for Description, this guard tests the system flag, so a user series built
				// with a defined Component can still take a comment.
				if (!m_system)
					m_comment = value;
			}
		}
		/// <summary>
		/// Checks if the current component is a system component.
		/// </summary>
		public bool IsSystem { get { return m_system; } }

		private const string STR_EMPTY = "";

		//build static dictionary of known component types
		static SASeriesInfo()
		{
			g_dictionary = new Dictionary<SAComponentType, SASeriesInfo>();

			// Entries built this way are system entries: their Description and Comment setters do
			// nothing, so the texts are written straight into m_description.
			SASeriesInfo info = new SASeriesInfo(SAComponentType.CAL);
			info.m_description = @"Calendar effects";
			// Dictionary.Add throws on a duplicate key, so each SAComponentType may be registered
			// only once or the type initializer fails.
			g_dictionary.Add(info.Component, info); 

			info= new SASeriesInfo(SAComponentType.CI);
			info.m_description = @"Final irregular component";
			g_dictionary.Add(info.Component, info); 
			 
			info = new SASeriesInfo(SAComponentType.CS);
			info.m_description = @"Final seasonal component";
			g_dictionary.Add(info.Component, info); 
			 
			info = new SASeriesInfo(SAComponentType.CSA);
			info.m_description = @"Final seasonally adjusted series";
			g_dictionary.Add(info.Component, info); 

			info = new SASeriesInfo(SAComponentType.CT);
			info.m_description = @"Final trend component";
			g_dictionary.Add(info.Component, info); 
			 
			info = new SASeriesInfo(SAComponentType.EE);
			info.m_description = @"Easter effect";
			g_dictionary.Add(info.Component, info); 

			info = new SASeriesInfo(SAComponentType.TDE);
			info.m_description = @"Trading days effect";
			g_dictionary.Add(info.Component, info); 
			 
			info = new SASeriesInfo(SAComponentType.MHE);
			info.m_description = @"Moving holidays effect";
			g_dictionary.Add(info.Component, info); 

			info = new SASeriesInfo(SAComponentType.RMDE);
			info.m_description = @"Ramadan effect";
			g_dictionary.Add(info.Component, info); 
			 
			info = new SASeriesInfo(SAComponentType.OMHE);
			info.m_description = @"Other moving holidays effects";
			g_dictionary.Add(info.Component, info); 
			 
			info = new SASeriesInfo(SAComponentType.OI);
			info.m_description = @"Outliers effect on the irregular component";
			g_dictionary.Add(info.Component, info); 
			 
			info = new SASeriesInfo(SAComponentType.OS);
			info.m_description = @"Outliers effect on the seasonal component";
			g_dictionary.Add(info.Component, info); 

			info = new SASeriesInfo(SAComponentType.OT);
			info.m_description = @"Outliers effect on the trend component";
			g_dictionary.Add(info.Component, info); 

			info = new SASeriesInfo(SAComponentType.OTOT);
			info.m_description = @"Total outliers effect";
			g_dictionary.Add(info.Component, info); 

			info = new SASeriesInfo(SAComponentType.REGI);
			info.m_description = @"Regression effect on the irregular component";
			g_dictionary.Add(info.Component, info); 

			info = new SASeriesInfo(SAComponentType.REGS);
			info.m_description = @"Regression effect on the seasonal component";
			g_dictionary.Add(info.Component, info); 

			info = new SASeriesInfo(SAComponentType.REGSA);
			info.m_description = @"Regression effect on the seasonally adjusted series";
			g_dictionary.Add(info.Component, info); 

			info = new SASeriesInfo(SAComponentType.REGT);
			info.m_description = @"Regression effect on the trend component";
			g_dictionary.Add(info.Component, info); 

			info = new SASeriesInfo(SAComponentType.REGTOT);
			info.m_description = @"Total regression effects";
			g_dictionary.Add(info.Component, info); 

			info = new SASeriesInfo(SAComponentType.REGY);
			info.m_description = @"Separate regression effect";
			g_dictionary.Add(info.Component, info); 

			info = new SASeriesInfo(SAComponentType.I);
			info.m_description = @"Irregular component";
			g_dictionary.Add(info.Component, info); 

			info = new SASeriesInfo(SAComponentType.S);
			info.m_description = @"Seasonal component";
			g_dictionary.Add(info.Component, info); 

			info = new SASeriesInfo(SAComponentType.SA);
			info.m_description = @"Seasonally adjusted series";
			g_dictionary.Add(info.Component, info); 

			info = new SASeriesInfo(SAComponentType.SI);
			info.m_description = @"SI-Ratio";
			g_dictionary.Add(info.Component, info); 

			info = new SASeriesInfo(SAComponentType.T);
			info.m_description = @"Trend";
			g_dictionary.Add(info.Component, info); 

			info = new SASeriesInfo(SAComponentType.Y);
			info.m_description = @"Original series";
			g_dictionary.Add(info.Component, info); 

			info = new SASeriesInfo(SAComponentType.Yc);
			info.m_description = @"Interpolated series";
			g_dictionary.Add(info.Component, info); 

			info = new SASeriesInfo(SAComponentType.YCal);
			info.m_description = @"Series corrected for the calendar effects";
			g_dictionary.Add(info.Component, info); 

			info = new SASeriesInfo(SAComponentType.YL);
			info.m_description = @"Linearized series";
			g_dictionary.Add(info.Component, info); 

			info = new SASeriesInfo(SAComponentType.DET);
			info.m_description = @"Deterministic component";
			g_dictionary.Add(info.Component, info); 

			info = new SASeriesInfo(SAComponentType.L);
			info.m_description = @"[Log-transformed] linearized series";
			g_dictionary.Add(info.Component, info);
		}

		//private construstors for known component types
		private SASeriesInfo(SAComponentType type)
		{
			// The name is the enum member name, so every system entry is named after its component
			// code.
			Component = type;
			Name = type.ToString();
			m_info = ComponentInformation.Value;
			m_system = true;
		}
		/// <summary>
		/// Used by GetInfo for the kinds other than Value; it adds the [PRED], [STDE] and
		/// [STDE PRED] suffixes to the name.
		/// </summary>
		private SASeriesInfo(SAComponentType type, ComponentInformation info)
		{
			Component = type;
			switch (info)
			{
				case ComponentInformation.Forecast:
					Name = type.ToString() + @"[PRED]";
					break;
				case ComponentInformation.Stdev:
					Name = type.ToString() + @"[STDE]";
					break;
				case ComponentInformation.StdevForecast:
					Name = type.ToString() + @"[STDE PRED]";
					break;
				default:
					Name = type.ToString();
					break;
			}
			m_info = info;
			m_system = true;
		}
		//private construstor from known info type
		private SASeriesInfo(SASeriesInfo info)
		{
			Component = info.Component;
			Name = info.Name;
			m_description = info.m_description;
			m_comment = info.m_comment;
			m_info = info.m_info;
			m_system = true;
		}

		/// <summary>
		/// Time series name.
		/// </summary>
		public readonly string Name;
		/// <summary>
		/// Type of the time series component.
		/// </summary>
		public readonly SAComponentType Component;
		
		private ComponentInformation m_info;
		private string m_description;
		private string m_comment;
		private bool m_system;

		//database of "known" component types
		private static Dictionary<SAComponentType, SASeriesInfo> g_dictionary;

		/// <summary>
		/// Final and intermediate variants fold onto the same general type: T and CT both give
		/// Trend. Every code not listed here, including all calendar, outlier and regression
		/// effects, gives Undefined.
		/// </summary>
		public static ComponentType Convert(SAComponentType type)
		{
			switch (type)
			{
				case SAComponentType.T:
				case SAComponentType.CT:
					return ComponentType.Trend;
				case SAComponentType.S:
				case SAComponentType.CS:
					return ComponentType.Seasonal;
				case SAComponentType.I:
				case SAComponentType.CI:
					return ComponentType.Irregular;
				case SAComponentType.SA:
				case SAComponentType.CSA:
					return ComponentType.SeasonallyAdjusted;
				case SAComponentType.Y:
				case SAComponentType.Yc:
				case SAComponentType.YL:
					return ComponentType.Series;
				default:
					return ComponentType.Undefined;
			}
		}

		/// <summary>
		/// Gets a known information by the component type.
		/// </summary>
		/// <param name="cmp">Component type.</param>
		/// <returns>Found <see name="SASeriesInfo" />.</returns>
		public static SASeriesInfo GetInfo(SAComponentType cmp)
		{
			// This throws KeyNotFoundException for a type that is not in the static table, such as
			// Undefined.
			return g_dictionary[cmp];
		}

		/// <summary>
		/// Gets a known intormation by the component type and component type specific information.
		/// </summary>
		/// <param name="cmp">Component type.</param>
		/// <param name="info">Component type specific information.</param>
		/// <returns></returns>
		public static SASeriesInfo GetInfo(SAComponentType cmp, ComponentInformation info)
		{
			// Plain values come back as the shared table instance, so changes made through the
			// Info setter on it are seen by every later caller.
			if (info == ComponentInformation.Value)
				return GetInfo(cmp);

			// Other kinds get a fresh entry so that changing m_info never alters the shared one;
			// its name carries the suffix of the kind, and ToString adds the suffix too.
			SASeriesInfo val = new SASeriesInfo(cmp, info);
			val.m_description = g_dictionary[cmp].m_description;
			return val;
		}


	}
}
