/*
 * Serializable, COM-visible status of a parameter, explicitly numbered from Undefined at 0 to
 * Derived at 4.
 */
using System;

namespace CylaTec.TimeSeries.SimpleTS.Regression
{
    [Serializable()]
    [System.Runtime.InteropServices.ComVisible(true)]
    public enum ParameterType
    {
        Undefined       = 0,
        Initial         = 1,
        Fixed           = 2,
        Estimated       = 3,
        Derived         = 4
    }
}
