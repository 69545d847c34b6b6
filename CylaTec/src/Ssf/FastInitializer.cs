/*
 * Starts the fast and fast-array filters for any state-space form: a diffuse initializer runs on a
 * fresh State, and its result is copied into the caller's fast state. A negative count from that
 * step is returned as is, and the fast state is left untouched.
 */
using CylaTec.Data;

namespace CylaTec.Ssf
{
    public class FastInitializer : IFastInitializer<ISsf>, IFastArrayInitializer<ISsf>
    {
        public FastInitializer()
        {
        }

        int IFastInitializer<ISsf>.Initialize(ISsf ssf, ISsfData data, FastState fstate, IFastFilteringResults rslts)
        {
            State state = new State(ssf.StateDim, data.HasData);
            DKInitializer dkinit = new DKInitializer();
            // If rslts does not implement IFilteringResults, the as-cast passes null. The returned
            // count is also handed to the FastState constructor below.
            int nd = dkinit.Initialize(ssf, data, state, rslts as IFilteringResults);
            if (nd < 0)
            {
                return nd;
            }
            fstate.Copy(new FastState(ssf, state, nd));
            return nd;
        }

        int IFastArrayInitializer<ISsf>.Initialize(ISsf ssf, ISsfData data, FastArrayState fstate, IFastArrayFilteringResults rslts)
        {
            State state = new State(ssf.StateDim, data.HasData);
            DKInitializer dkinit = new DKInitializer();
            int nd = dkinit.Initialize(ssf, data, state, rslts as IFilteringResults);
            if (nd < 0)
            {
                return nd;
            }
            fstate.Copy(new FastArrayState(ssf, state, nd));
            return nd;
        }
    }
}
