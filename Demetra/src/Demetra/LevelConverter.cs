using System;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using log4net;
using log4net.Core;

namespace Demetra
{
	/// <summary>
	/// Converts a log4net Level to its name and back (through the repository's level map), and
	/// offers the known levels as standard values, for the property grid.
	/// </summary>
	public class LevelConverter : TypeConverter
	{
		public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
		{
			return sourceType == typeof(string) || base.CanConvertFrom(context, sourceType);
		}

		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			string s = value as string;
			if (s != null)
				return LogManager.GetRepository().LevelMap[s.Trim()];
			return base.ConvertFrom(context, culture, value);
		}

		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			Level level = value as Level;
			if (destinationType == typeof(string) && level != null)
				return level.Name;
			return base.ConvertTo(context, culture, value, destinationType);
		}

		public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
		{
			return true;
		}

		public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
		{
			return new StandardValuesCollection(LogManager.GetRepository().LevelMap.AllLevels.Cast<Level>().OrderBy(o => o).ToArray());
		}
	}
}
