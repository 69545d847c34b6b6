/*
 * Internal cursor over data blocks that moves forward, back or by n, reports its index and resets.
 */
namespace CylaTec.SeasonalAdjustment.X11
{
    internal interface BlockIterator
    {
        bool Next();
        bool Previous();
        int Index { get; }
        IDataBlock Current { get; }
        bool Advance(int n);
        void Reset();
    }
}
