/*
 * Transformation of a TSData given a LogJacobian, with a Converse that is itself an
 * ITSDataTransformation.
 */
using CylaTec.TimeSeries.SimpleTS.Data;

namespace CylaTec.TimeSeries.SimpleTS.Regression
{
    public interface ITSDataTransformation
    {
        bool Transform(TSData data, LogJacobian log);
        ITSDataTransformation Converse { get; }
    }
}
