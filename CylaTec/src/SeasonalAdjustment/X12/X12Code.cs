/*
 * Integer codes for X12 items, each given an explicit value rather than relying on declaration
 * order.
 */
namespace CylaTec.SeasonalAdjustment.X12
{
    public enum X12Code
    {
        PDOBS =       1, 
        PDTRAN =      2,
        PDMEAN =      3,
        PDTDAY =      4,  
        PDEAST =      5,
        PDOTLR =      6,
        PDMOBS =      7,
        PDOTHR =      8,
        PDARMA =      9,
        PDESTM =     10,
        PDXFLT =     11,
        PDLJBX =     12,
        PDFERR =     13,
        PDLKHD =     14,
        PDFTST =     15,
        PDRSFT =     16,
        PDMSR =      17,
        PDIC =       18,
        PDMQ =       19,
        PDIOTL =     20,
        PDIMVL =     21,  
        PDIMDL =     22,
        /// <summary>
        /// No member takes 23, so PDMOIV sits at 24 directly after PDIMDL at 22.
        /// </summary>
        PDMOIV =     24,
        PDKURT =     25,
        /// <summary>
        /// PDEC jumps to 101, so these codes are not a contiguous range and cannot index a dense
        /// array directly.
        /// </summary>
        PDEC =      101
    }
}
