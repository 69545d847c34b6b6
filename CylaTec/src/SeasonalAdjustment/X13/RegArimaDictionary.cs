/*
 * Offers an internal static method that takes a dictionary of series keyed by component, a
 * seasonal ARIMA regression model and a full domain.
 */
using System.Collections.Generic;
using CylaTec.TimeSeries.SimpleTS.Data;
using CylaTec.TimeSeries.SimpleTS.Regression;

namespace CylaTec.SeasonalAdjustment.X13
{
	internal class RegArimaDictionary
	{
		public static void FillDictionary(IDictionary<SAComponentType, TSData> dictionary,
			RegressionModel<SArimaStochasticComponent> model, TSDomain fulldomain)
		{

		
		}
	}
}
