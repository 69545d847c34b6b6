namespace CylaTec.Ssf
{
    /// <summary>
    /// Initializer that starts the filter from a given state after a given number of
    /// (already processed) diffuse positions.
    /// </summary>
    public class SsfInitializer : ISsfInitializer<ISsf>
    {
        private int m_nd;
        private State m_state;

        public SsfInitializer(int nd, State state)
        {
            m_nd = nd;
            m_state = state;
        }

        public int Initialize(ISsf ssf, ISsfData data, State state, IFilteringResults rslts)
        {
            state.Copy(m_state);
            return m_nd;
        }
    }
}
