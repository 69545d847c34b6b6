using System;

namespace CylaTec.SeasonalAdjustment.X12.C2Net
{
    /// <summary>
    /// Members take implicit values from 0 in listed order, so adding one in the middle changes the
    /// numeric value of every member below it. No access modifier is given, so the enum is internal
    /// to this assembly.
    /// </summary>
    enum IParam
    {
        MULADD,		// Int, Combine weights and final.
        PSUADD,		// Int, The point type for preadj and X-11.  0= mult, 1 = add
        LTERM,		// Int, Option for ARMA over seasonally adjusted series.  
        KTCOPT,		// Int, Option in X-11.  Two options allowed (0) and (1).  
        AO,			// Int, Current state for AO outlier.  
        LS,			// Int, Current state of LS Outlier.
        TC,			// Int, Current state of TC Outlier.
        LSRUN,		// Int, Run length for Level Shift.
        ADD1,		// Int, End point added to regression.
        BEGTST,		// Int, Beginning period for "best fit" test (0 to Nperiods)
        ENDTST,		// Int, Ending period for "best fit" test  (0 to Nperiods)
        FCNTYP,		// Int, Function type overriding automatic identification mode.  
        AUTOM,		// Int, Automatic identification resulting from data, identifying function type.
        AUTOD,		// Int, automatic to identify standard deviation of Residuals.
        EXDIFF,		// Int, Whether or not to exclude from the estimation off difference and ARMA transformation.  AUTOD and AUTOM must be either 1 or 3.
        BALMD,		// Int, Estimate off 1 or exclude 0 difference and ARMA transformation.  AUTOD and AUTOM must be either 1 or 3.
        HRINIT,		// Int, Beginning outlier iteration criterion.
        ACCDF,		// Int, Outlier Modeling differencing order.
        OTMOD,		// Int, Type of outlier handling.  (0=none, 1 = add, 2 = replace).
        FRSTAR,		// Int, Decay factor for new outliers.  If 1 the outlier decays after 1 month, if 2 it decays fully after two months. 
        CHKMU,		// Int, Whether or not to test for decay of the ramp effect.
        MIXMD,		// Int, Mixed model test. (0) no, (1) attempt to identify Mixed ARMA model.   
    };
}
