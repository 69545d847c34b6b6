/*
 * Equatable source of variables with a settable Description; Make returns a TSData and Refresh
 * takes no arguments.
 */
using System;

namespace CylaTec.TimeSeries.SimpleTS.Data
{
    public interface ITSVariableProvider : IEquatable<ITSVariableProvider>
    {
        string Description { get; set; }
        TSData Make();
        void Refresh();
    }
}
