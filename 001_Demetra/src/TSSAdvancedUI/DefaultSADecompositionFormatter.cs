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
			// None is kept when metadata is absent, so such series fall to the default black.
			SAComponentType type = SAComponentType.None;
			string value;

			if (series.MetaData != null && series.MetaData.Dictionary.TryGetValue("SA.Cmp", out value))
			{
				// GetField resolves the metadata string as an enum member name, so it must match
				// exactly in case and spelling; unknown names leave the type as None.
				FieldInfo fi = type.GetType().GetField(value);
				if (fi != null)
					type = (SAComponentType)fi.GetValue(null);
			}
			return DefaultColor(type);
		}

		public override DashStyle GetDashStyle(TS series)
		{
			ComponentInformation info = ComponentInformation.Actual;
			string value;
			if (series.MetaData != null && series.MetaData.Dictionary.TryGetValue("SA.Info", out value))
			{
				// An unknown or misspelled name leaves the info as Actual, drawn solid.
				FieldInfo fi = typeof(ComponentInformation).GetField(value);
				if (fi != null)
					info = (ComponentInformation)fi.GetValue(null);
			}
			// Forecasts are dotted, while backcasts and log-transformed model values share the
			// dashed style.
			if (info == ComponentInformation.Forecast)
				return DashStyle.Dot;
			else if (info == ComponentInformation.Backcast || info == ComponentInformation.LogTransformedModel)
				return DashStyle.Dash;
			else
				return DashStyle.Solid;
		}

		public static Color DefaultColor(SAComponentType type)
		{
			switch (type)
			{
				case SAComponentType.SaTransformed:
				case SAComponentType.Sa:
					return Color.Gray;
				case SAComponentType.Y:
					return Color.DarkGray;
				case SAComponentType.NoisyIrrForecast:
				case SAComponentType.NoisyIrrBackcast:
					return Color.MediumBlue;
				case SAComponentType.IrregularForecast:
				case SAComponentType.IrregularBackcast:
					return Color.DeepSkyBlue;
				case SAComponentType.TrendForecast:
				case SAComponentType.TrendBackcast:
					return Color.Red;
				case SAComponentType.TradingDayForecast:
				case SAComponentType.TradingDayBackcast:
					return Color.Magenta;
				// Plain trend, irregular and trading-day components are not listed, so they are
				// drawn black too.
				default:
					return Color.Black;
			}
		}
	}
}
