using CylaTec.Data;
using CylaTec.Maths.Matrices;

namespace CylaTec.Ssf
{
    /// <summary>
    /// The state of a time series with an array space form
    /// </summary>
    public class ArrayState : BaseArrayState
    {
        /// <summary>
        /// Diffuse part of the state covariance, n by n; each state owns its own copy.
        /// </summary>
        public Matrix S;      // diffuse state
        /// <summary>
        /// construct an empty array state
        /// </summary>
        /// <param name="n">dimension of the space form</param>
        /// <param name="hasdata">do we have data in this slot</param>
        public ArrayState(int n, bool hasdata)
            : base(n, hasdata)
        {
            // Allocated as n by n from the start, so Copy and the copy constructor can rely on a
            // matrix being present.
            S = new Matrix(n, n);
        }

        /// <summary>
        /// Copy constructor
        /// </summary>
        /// <param name="state">state to copy from</param>
        public ArrayState(ArrayState state)
            : base(state)
        {
            S = new Matrix(state.S);
        }

        /// <summary>
        /// Copy the data from the given state into this state.
        /// </summary>
        /// <param name="state"></param>
        public void Copy(ArrayState state)
        {
            base.Copy( state );
            // A new matrix is built so this state never shares S with the source.
            S = new Matrix(state.S);
        }
    }

}
