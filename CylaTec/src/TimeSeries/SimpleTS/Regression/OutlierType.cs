using System;

namespace CylaTec.TimeSeries.SimpleTS.Regression
{
    /// <summary>
    /// Values are explicit, serializable and COM-visible; renumbering changes stored values and
    /// what COM clients see.
    /// </summary>
    [Serializable()]
    [System.Runtime.InteropServices.ComVisible(true)]
    public enum OutlierType
    {
        /// <summary>
        /// Outlier has not been specified.
        /// </summary>
        Undefined = 0,

        /// <summary>
        /// Additive outlier.
        /// </summary>
        AO = 1,

        /// <summary>
        /// Level shift. 
        /// </summary>
        LS = 2, 

        /// <summary>
        /// Transitory change.
        /// </summary>
        TC = 3,

        /// <summary>
        /// Seasonal outlier.
        /// </summary>
        SO = 4,

        /// <summary>
        /// Innovational outlier.
        /// </summary>
        IO = 5,

        /// <summary>
        /// Seasonal level shift.
        /// </summary>
        SLS = 6,

        /// <summary>
        /// Ramp or ramp start
        /// </summary>
        RP = 7,

        WO = 8,

        /// <summary>
        /// Temporary level shift.
        /// </summary>
        TLS = 9
    }
}
