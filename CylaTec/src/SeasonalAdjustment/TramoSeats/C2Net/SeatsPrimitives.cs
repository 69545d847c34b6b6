/*
 * Internal enums that give numeric codes for component slots, result entries, integer and double
 * parameter indices, outlier kinds, regression effect targets and pre-adjustment series, plus a
 * small struct. Many members carry explicit numbers; a member without one takes the previous value
 * plus one.
 */
namespace CylaTec.SeasonalAdjustment.TramoSeats.C2Net
{
    /// <summary>
    /// length is last, so (int)Cmp.length is 5, the count of the members before it.
    /// </summary>
    enum Cmp { Trend, Seas, SA, Irregular, Transitory, length}

    /// <summary>
    /// Where a Seats-prefixed code mirrors a plain one, it adds 1000, as with Mean 23 and SeatsMean
    /// 1023, or Phi 10 and SeatsPhi 1010. Unnumbered members continue from the last explicit one:
    /// TDSe is 64 and TDTstat 65, OutliersPos 170, and ThTstat 121 up to BThTstat 123. Processed
    /// and FPError are the only negative codes.
    /// </summary>
    enum EntryCode
    {
        Processed = -1, FPError = -2
        ,ForLength = 7
        , NOutliers = 20
        , NTD = 21
        , NEaster = 22
        , Mean = 23, SeatsMean = 1023
        , Log = 24
        , Phi = 10, SeatsPhi = 1010
        , Th = 11, SeatsTh = 1011
        , BPhi = 12, SeatsBPhi = 1012
        , BTh = 13, SeatsBTh = 1013
        , D = 16, BD = 17, SeatsD = 1016, SeatsBD = 1017
        , NTest = 43, BIC = 46, Runs = 47
        , QVal = 50, QVal2 = 51, Qs = 52, Qs2 = 53
        , Skewness = 55, Kurtosis = 56
        , Mu = 60, TMu = 62
        , TDVal = 63, TDSe, TDTstat
        , EasterVal = 66, EasterSE, EasterTstat
        , OutliersVal = 69, OutliersSE, OutliersTstat
        , OutliersType=169, OutliersPos
        , RegsVal=72, RegsSE, RegsTVal
        , RInterpTransformedVal=78, RInterpSE, InterpPos=81
        , ArimaCorr = 90, Corr = 91
        , Res = 100, ResSE = 101
        , PhiTstat = 120, ThTstat, BPhiTstat, BThTstat
        , OutSeasSeries = 199
        , Linearized = 200
        , OutIrrSeries = 201, OutTrendSeries = 202, EasterSeries = 203, TDSeries = 204
        , OutSeries = 205
        , NEff = 206
        , SepRegSeries = 207, TrendRegSeries = 208, SeasRegSeries = 209, IrrRegSeries = 210
            , SARegSeries = 211, CycleRegSeries = 212, InterpolatedSeries = 213
        , CalendarSeries = 220
        , TramoForecast = 214, TramoForecastSE = 215
        , ExtRes = 1100, SeatsStdErr = 1047
        , TrendNum = 1050, TrendDen = 1051, TrendVar = 1063
        , SeasNum = 1052, SeasDen = 1053, SeasVar = 1064
        , TransNum = 1054, TransDen = 1055, TransVar = 1065
        , SANum = 1056, SADen = 1057, SAVar = 1066
        , IrrVar = 1067
        , StochTrend = 1200, StochSeas = 1201, StochTrans = 1202
            , StochSA = 1203, StochIrr = 1204
        , SeatsStochForecast = 1205, SeatsStochSEForecast = 1206, SeatsForecast = 1213
        , FinalTrend = 1310, FinalSA = 1309, FinalSeas = 1311, FinalIrr = 1312, FinalTrans = 1313
        , FinalTrendForecast = 1410, FinalSAForecast = 1409, FinalSeasForecast = 1411, FinalIrrForecast = 1412, FinalTransForecast = 1413
    }

    /// <summary>
    /// P is 5, so D, Q, BP, BD and BQ take 6 to 10; INIC restarts at 11, and the rest count up to
    /// LOGN at 22.
    /// </summary>
    enum IParam { LAM=0, ITRAD=1, IEAST=2, IDUR=3, IMEAN=4, P=5, D, Q, BP, BD, BQ, INIC=11, IDIF, IATIP, AIO, INTERP, INT1, INT2, NOADMISS, IMVX, UNITS, NPRED, LOGN }

    enum IParams { JPR=0, JPS=1, JQR=2, JQS=3 }

    /// <summary>
    /// Starts at VA 1, unlike the 0-based index enums, and ends at DELTATC 15.
    /// </summary>
    enum DParam { VA=1, CANCEL=2, UB1, UB2, UBP, XL, TSIG, TOL, RMOD, EPSPHI, PCR, PC, MAXBIAS, FCT, DELTATC}
    enum DParams { PHI = 0, TH=1, BPHI=2, BTH=3 }

    enum OutlierType{ND=0, AO, LS, TC, SO}

    enum RegEffect { SEPARATE = 0, TREND = 1, SEASONAL = 2, IRREGULAR = 3, SA = 4, CYCLE = 5, CALENDAR = 6 }

    enum PreAdjust{ Linear = 0, TrendOut = 1, IrrOut = 2, SeasOut = 3, EeSeries = 4, TdSeries = 5, TotOut = 6, SepReg = 7, 
        TrendReg = 8, SeasReg = 9, IrrReg = 10, SAReg = 11, TransReg=12, CalendarSeries=13, Interpolated=14 }

    internal struct Model
    {
        internal double[] AR;
        internal double[] MA;
        internal double Variance;
    }
}
