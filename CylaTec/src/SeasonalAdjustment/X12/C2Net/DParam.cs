using System;

namespace CylaTec.SeasonalAdjustment.X12.C2Net
{
    /// <summary>
    /// Members take implicit values from 0 in listed order; inserting or reordering one changes the
    /// value of every later member.
    /// </summary>
    enum DParam
    {
        SIGML,		//	Double, Lower sigma limit for extreme irregular.
        SIGMU,		//	Double, Upper sigma limit for extreme irregular.
        TCALFA,		//	Double, Tc rate.
        CRITVL,		//	Double, Critical value for irregular roots.
        LAM,		//	Double,  Value used to determine TC calculation.
        UB1LIM,		//	Double,  Upper bound 1 limit.  Used to define extreme irregulars.
        UB2LIM,		//	Double,  Upper bound2 limit.  Used to define extreme irregulars.
        CANCEL,		//	Double, Cancellation limit.
        TSIG,		//	Double, User value for determining extreme values with "REG" series.
        PCR,		//	Double,  Peak/Trough seasonal limit for X-11.
        FCT,		//	Double,  Ramp regressor - Range = (1/9) to 2.
        PREDCV,		//	Double,  Cutoff for bias correction - Range = 0.0 to 9.99.
        UBFIN,		//	Double,  Upper bound limit to final point.
    };
}
