using CylaTec.Data;

namespace CylaTec.TimeSeries.SimpleTS.Regression
{
    public interface IDataNormalizer
    {
        /// <summary>
        /// Performs the normalization of the dataset.
        /// </summary>
        /// <param name="data">The dataset to normalize.</param>
        /// <returns>True if successful.</returns>
        bool Process(IDataSet data);
        /// <summary>
        /// Read-only; the interface gives no way to set the factor.
        /// </summary>
        double Factor { get; }
        IDataSet NormalizedData { get; }
    }
}
