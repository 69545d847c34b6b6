using CylaTec.TimeSeries.SimpleTS.Data;

namespace CylaTec.TimeSeries.SimpleTS.Analysis
{
    public interface ITSDataProcessing<I> where I : ITSDataOutput
    {
        I Process(TSDomain domain);
    }
}
