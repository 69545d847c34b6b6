/*
 * An empty class with only a parameterless constructor; it holds no data.
 */
namespace PrileRix.Fmt
{
    public class LinearModelDataObject
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public LinearModelDataObject()
        {
        }

    }
}
