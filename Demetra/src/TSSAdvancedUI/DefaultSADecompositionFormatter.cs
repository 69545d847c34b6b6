using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Reflection;

using CylaTec;
using CylaTec.SeasonalAdjustment;
using CylaTec.TimeSeries.SimpleTS.Data;
using CylaTec.TimeSeries.SimpleTS.Series;
using PrileRix;

namespace TSSAdvancedUI
{
	public class DefaultSADecompositionFormatter: DefaultTSDataFormatter
	{
		#region Singleton
		public static readonly DefaultSADecompositionFormatter Instance = new DefaultSADecompositionFormatter();

		private DefaultSADecompositionFormatter()
		{ }
		#endregion


		public override Color ForeColor(TS series)
		{
			// Undefined is kept when metadata is absent, so such series fall to the default black.
			SAComponentType type = SAComponentType.Undefined;
			string value;

			if (series.MetaData != null && series.MetaData.Dictionary.TryGetValue("SA.Cmp", out value))
			{
				// GetField resolves the metadata string as an enum member name, so it must match
				// exactly in case and spelling; unknown names leave the type as Undefined.
				FieldInfo fi = type.GetType().GetField(value);
				if (fi != null)
					type = (SAComponentType)fi.GetValue(null);
			}
			return DefaultColor(type);
		}

		public override DashStyle GetDashStyle(TS series)
		{
			ComponentInformation info = ComponentInformation.Value;
			string value;
			if (series.MetaData != null && series.MetaData.Dictionary.TryGetValue("SA.Info", out value))
			{
				// An unknown or misspelled name leaves the info as Value, drawn solid.
				FieldInfo fi = typeof(ComponentInformation).GetField(value);
				if (fi != null)
					info = (ComponentInformation)fi.GetValue(null);
			}
			// Forecasts are dotted.
			if (info == ComponentInformation.Forecast)
				return DashStyle.Dot;
			else
				return DashStyle.Solid;
		}

		public static Color DefaultColor(SAComponentType type)
		{
			switch (type)
			{
				case SAComponentType.SA:
					return Color.Gray;
				case SAComponentType.Y:
					return Color.DarkGray;
				case SAComponentType.I:
					return Color.MediumBlue;
				case SAComponentType.T:
					return Color.Red;
				case SAComponentType.TDE:
					return Color.Magenta;
				default:
					return Color.Black;
			}
		}
	}
}
