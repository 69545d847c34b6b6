/*
 * Serializable, COM-visible option enums for LORSAVAN settings: seasonal filters, likelihood,
 * holidays, trading days, regressor kinds, length of period, regime changes, regression tests,
 * calendar sigma, order types and outlier detection.
 */
using System;
using System.Runtime.InteropServices;

namespace CylaTec.SeasonalAdjustment.LORSAVAN
{
    [Serializable]
    [ComVisible(true)]
    public enum SeasonalFilter { S3x1, S3x3, S3x5, S3x9, S3x15, Stable, Msr, X11default, Undefined = -1 }
    [Serializable]
    [ComVisible(true)]
    public enum ExactLikelihood { Arma, Ma, None }

    [Serializable]
    [ComVisible(true)]
    public enum MovingHolidayType { None, Easter, Thank, SCEaster, Labor }

    [Serializable]
    [ComVisible(true)]
    public enum TradingDaysOption
    { None, Td, TdNoLpYear, Td1Coef, Td1NoLpYear }

    [Serializable]
    [ComVisible(true)]
    public enum PredefinedVarKind { Const, SinCos, Seasonal};

    [Serializable]
    [ComVisible(true)]
    public enum LengthOfPeriodOption { None, LpYear, LengthofPeriod }
    [Serializable]
    [ComVisible(true)]
    public enum LORSAVANChangeOfRegimeType { Full, Partial_ZeroStart, Partial_ZeroEnd }

    [Serializable]
    [ComVisible(true)]
    public enum RegressionTestType { None, Add, Remove }
    /// <summary>
    /// Starts at 1, so None is 1 and Select is 4; a default zero value matches no member.
    /// </summary>
    [Serializable]
    [ComVisible(true)]
    public enum CalendarSigma { None=1, Signif, All, Select}
    [Serializable]
    [ComVisible(true)]
    public enum OrderType { Fixed=0, Max=1}

    [Serializable]
    [ComVisible(true)]
    public enum OutliersDetectionMethod { AddOne=0, AddAll}
}
