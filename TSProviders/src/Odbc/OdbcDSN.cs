/*
 * Describes ODBC data source names and offers them as choices for string properties in a property
 * grid. OdbcDSN is an immutable record of one entry. DSNConverter gathers names from the system
 * list, then the user list, through OdbcDSNHelper, sorts them and returns them as standard values.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Linq;

namespace TSProviders.Odbc
{
	public sealed class OdbcDSN
	{
		private readonly OdbcDSNType type;
		private readonly string m_name;
		private readonly string m_driverName;
		private readonly string m_driver;
		private readonly string m_serverName;

		public OdbcDSN(OdbcDSNType type, string name, string driverName, string driver, string server)
		{
			this.type = type;
			m_name = name;
			m_driverName = driverName;
			m_driver = driver;
			m_serverName = server;
		}

		public OdbcDSNType Type {
			get { return this.type; }
		}

		public string Name
		{
			get { return m_name; }
		}

		public string DriverName
		{
			get { return m_driverName; }
		}

		public string Driver
		{
			get { return m_driver; }
		}

		public string Server
		{
			get { return m_serverName; }
		}
	}

	public class DSNConverter : StringConverter
	{
		private static readonly log4net.ILog LOGGER = log4net.LogManager.GetLogger(typeof(DSNConverter));

		public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
		{
			return true;
		}

		public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
		{
			// Not exclusive, so a name missing from the list can still be typed in.
			return false;
		}

		public override System.ComponentModel.TypeConverter.StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
		{
			List<string> names = new List<string>();
			try
			{
				names.AddRange(
					OdbcDSNHelper.AsEnumerable(OdbcDSNType.System).Select(o=>o.Name)
					);
				names.AddRange(
					OdbcDSNHelper.AsEnumerable(OdbcDSNType.User).Select(o => o.Name)
					);
			}
			catch (Exception ex)
			{
				LOGGER.Warn("Can't retreive all DSNs", ex);
			}
			names.Sort();
			return new StandardValuesCollection(names);
		}
	}
}
