/*
 * Name manager for variable providers, built by passing the prefix "Var_" to its base.
 */
using CylaTec.Design;

namespace CylaTec.TimeSeries.SimpleTS.Data
{
    public class TSVariableManager : NameManager<ITSVariableProvider>
    {
        public const string VAR = "Var_";        
        public TSVariableManager() : base(VAR) 
        {}
    }
}
