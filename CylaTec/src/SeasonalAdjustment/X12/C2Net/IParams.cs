namespace CylaTec.SeasonalAdjustment.X12.C2Net
{
    /// <summary>
    /// Implicit values from 0; the order fixes each member's number.
    /// </summary>
    enum IParams
    {
        LTER,		//		AR, MA and SAR, SMA limit setting	x11 maximum iterations	
        MAXORD,		//		Max (p,q) and (P,Q) order	
        DIFFAM,
    }
}
