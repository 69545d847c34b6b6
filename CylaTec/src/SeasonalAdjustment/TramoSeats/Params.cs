/*
 * Option enums for Tramo choices and trading days, where negative values mark pretest variants:
 * Pretest is -1, and Td6Pretest is -6 against Td6 at 6.
 */
using System;
using System.Runtime.InteropServices;

namespace CylaTec.SeasonalAdjustment.TramoSeats
{
    [Serializable]
    [ComVisible(true)]
    public enum TramoChoice { No, Yes, Pretest = -1 }
    [Serializable]
    [ComVisible(true)]
    public enum TradingDaysOption
    { None, Td1=1, Td2=2, Td6=6, Td7=7, Td1Pretest=-1, Td2Pretest=-2, Td6Pretest=-6, Td7Pretest=-7}
}
