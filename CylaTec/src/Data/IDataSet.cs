/*
 * Read-only indexed sequence of doubles that can also be enumerated and bulk-copied into a buffer.
 */
using System.Collections.Generic;

namespace CylaTec.Data
{
    public interface IDataSet : IEnumerable<double>
    {
        double this[int idx] { get; }
        int Length { get; }

        void CopyTo(double[] buffer, int start);
    }
}
