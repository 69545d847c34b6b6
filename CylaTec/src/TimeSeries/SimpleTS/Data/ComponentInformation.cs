/*
 * Tags what a component series holds: values, standard deviations, forecasts or forecast standard
 * deviations, with Undefined at 0.
 */
using System;

namespace CylaTec.TimeSeries.SimpleTS.Data
{
    [Serializable()]
    [System.Runtime.InteropServices.ComVisible(true)]
    public enum ComponentInformation
    {
        Undefined = 0,

        Value = 1,
        Stdev = 2,
        Forecast = 3,
        StdevForecast = 4
    }
}
