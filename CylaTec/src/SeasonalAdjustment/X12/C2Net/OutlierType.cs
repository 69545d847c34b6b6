namespace CylaTec.SeasonalAdjustment.X12.C2Net
{
    /// <summary>
    /// Numbering differs from the Regression OutlierType, where RP is 7, so casting between the two
    /// by number mixes up types.
    /// </summary>
    enum OutlierType
    { 
        ND  = 0,	//	Normal Data Point.
        AO  = 1,	//	Additive Outlier.
        LS  = 2,	//	Level Shift.
        TC  = 3,	//	Transitory change.
        SO  = 4,	//	Seasonal Outlier.
        RP  = 5 	//	Ramp effect.   
    }
}
