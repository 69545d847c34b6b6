/*
 * Collects the pre-adjustment series delivered through rentry. Each series is stored in a 15-slot
 * array at the index of its PreAdjust value, and PreAdjustmentSeries reads it back by that key. A
 * slot stays null until its series arrives, and a second entry with the same code replaces the
 * first. Codes that rentry does not map store nothing and return false.
 */
namespace CylaTec.SeasonalAdjustment.TramoSeats.C2Net
{
    class PreAdjustment
    {
        /// <summary>
        /// Fifteen slots, one for each PreAdjust key that rentry fills. A slot is chosen by casting
        /// the PreAdjust value to int, so any value outside 0 to 14 would throw
        /// IndexOutOfRangeException.
        /// </summary>
        double[][] m_adjust = new double[15][];

        internal PreAdjustment()
        {
        }

        internal double[] PreAdjustmentSeries(PreAdjust info)
        {
            // Returns null for a series that rentry has not yet delivered.
            return m_adjust[(int)info];
        }

        /// <summary>
        /// Takes a raw pointer, so the method must be compiled as unsafe. Each case stores the
        /// array that Results.Copy builds from buffer and size.
        /// </summary>
        internal unsafe bool rentry(EntryCode code, double* buffer, int size)
        {
            switch (code)
            {
                case EntryCode.Linearized:
                    m_adjust[(int)PreAdjust.Linear] = Results.Copy(buffer, size);
                    break;
                case EntryCode.OutTrendSeries:
                    m_adjust[(int)PreAdjust.TrendOut] = Results.Copy(buffer, size);
                    break;
                case EntryCode.OutSeasSeries:
                    m_adjust[(int)PreAdjust.SeasOut] = Results.Copy(buffer, size);
                    break;
                case EntryCode.OutIrrSeries:
                    m_adjust[(int)PreAdjust.IrrOut] = Results.Copy(buffer, size);
                    break;
                case EntryCode.OutSeries:
                    m_adjust[(int)PreAdjust.TotOut] = Results.Copy(buffer, size);
                    break;
                case EntryCode.EasterSeries: 
                    m_adjust[(int)PreAdjust.EeSeries] = Results.Copy(buffer, size);
                    break;
                case EntryCode.TDSeries:
                    m_adjust[(int)PreAdjust.TdSeries] = Results.Copy(buffer, size);
                    break;
                case EntryCode.CalendarSeries:
                    m_adjust[(int)PreAdjust.CalendarSeries] = Results.Copy(buffer,size);
                    break;
                case EntryCode.TrendRegSeries:
                    m_adjust[(int)PreAdjust.TrendReg] = Results.Copy(buffer, size);
                    break;
                case EntryCode.SeasRegSeries:
                    m_adjust[(int)PreAdjust.SeasReg] = Results.Copy(buffer, size);
                    break;
                case EntryCode.SARegSeries:
                    m_adjust[(int)PreAdjust.SAReg] = Results.Copy(buffer, size);
                    break;
                // Cycle regression values are stored under PreAdjust.TransReg, so they must be
                // read back with that key.
                case EntryCode.CycleRegSeries:
                    m_adjust[(int)PreAdjust.TransReg] = Results.Copy(buffer, size);
                    break;
                case EntryCode.IrrRegSeries:
                    m_adjust[(int)PreAdjust.IrrReg] = Results.Copy(buffer, size);
                    break;
                case EntryCode.SepRegSeries:
                    m_adjust[(int)PreAdjust.SepReg] = Results.Copy(buffer, size);
                    break;
                case EntryCode.InterpolatedSeries:
                    m_adjust[(int)PreAdjust.Interpolated] = Results.Copy(buffer, size);
                    break;
                default:
                    // Unmapped codes leave every slot unchanged.
                    return false;
            }
            return true;
        }
    }
}
