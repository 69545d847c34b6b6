/*
 * Declares SpreadsheetLayout, an enum with three choices: BySeries, ByComponent and OneSheet.
 */
using Microsoft.Office.Interop.Excel;
using CylaTec.SeasonalAdjustment;
using CylaTec.SeasonalAdjustment.SAProcessing;
using CylaTec.TimeSeries.SimpleTS.Series;
using CylaTec.TimeSeries.SimpleTS.Data;
using CylaTec.Information;
using CylaTec.Common;
using log4net;

namespace CylaTec.TSOutputs
{
	public enum SpreadsheetLayout { BySeries, ByComponent, OneSheet }

}
