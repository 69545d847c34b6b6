/*
 * Event delegates that pass a single SAItem or a whole SAProcessing.
 */
using CylaTec.Information;

namespace CylaTec.SeasonalAdjustment.SAProcessing
{
    public delegate void SAItemEvent(SAItem item);

    public delegate void SAProcessingEvent(SAProcessing processing);
}
