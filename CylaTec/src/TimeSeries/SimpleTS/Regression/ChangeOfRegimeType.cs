/*
 * Serializable, COM-visible regime-change option: None as the zero default, ZeroStarted or
 * ZeroEnded.
 */
using System;

namespace CylaTec.TimeSeries.SimpleTS.Regression
{
    [Serializable()]
    [System.Runtime.InteropServices.ComVisible(true)]
    public enum ChangeOfRegimeType
    { 
        None = 0,
        ZeroStarted = 1,
        ZeroEnded = 2
    }
}
