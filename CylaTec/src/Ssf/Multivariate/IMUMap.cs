namespace CylaTec.Ssf.Multivariate
{
    /// <summary>
    /// Entries are looked up by the integer s through the indexer.
    /// </summary>
    public interface IMUMap
    {
        MUEntry this[int s] { get; }
        // tell if this is the last observation
        bool IsLastObs(int s);
        // tell if this is the first observation
        bool IsFirstObs(int s);
    }
}
