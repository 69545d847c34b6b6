/*
 * Normalizes a data set, exposing a factor and the normalized values after Process.
 */
namespace CylaTec.Data
{
    public interface IDataNormalizer
    {
        bool Process(IDataSet data);
        double Factor { get; }
        double[] NormalizedData { get; }
    }
}
