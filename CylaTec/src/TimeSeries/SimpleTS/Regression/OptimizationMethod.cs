/*
 * Serializable choice of optimizer, with MinPack as the zero default, then QRMarquardt and BFGS.
 */
using System;

namespace CylaTec.TimeSeries.SimpleTS.Regression
{
    [Serializable()]
    public enum OptimizationMethod
    {
        MinPack = 0,
        QRMarquardt = 1,
        BFGS = 2
    }
}
