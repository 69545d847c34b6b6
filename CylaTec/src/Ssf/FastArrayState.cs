using System;
using CylaTec.Data;
using CylaTec.Maths.Matrices;

namespace CylaTec.Ssf
{
    /// <summary>
    /// This class represents the state of a time series using the Fast Array space form
    /// </summary>
    public class FastArrayState : BaseArrayState
    {
        /// <summary>
        /// Diffuse part of the state held as a single vector of length n rather than an n by n
        /// matrix.
        /// </summary>
        public RC L;          // diffuse state

        /// <summary>
        /// construct a state for a given FastArray space form.
        /// </summary>
        /// <param name="n"></param>
        /// <param name="hasdata"></param>
        public FastArrayState(int n, bool hasdata)
            : base(n, hasdata)
        {
            L = new RC(n);
        }
        
        /// <summary>
        /// State copy constructor
        /// </summary>
        /// <param name="state">state to copy</param>
        public FastArrayState(FastArrayState state)
            : base(state)
        {
            // Deep clone so the two states never share L.
            L = state.L.DeepClone();
        }

        /// <summary>
        /// Generate the diffuse state for the given space form at the given position using the generated diffuse data.
        /// </summary>
        /// <param name="ssf">space form</param>
        /// <param name="state">the initial state</param>
        /// <param name="pos">position in time</param>
        public FastArrayState(ISsf ssf, State state, int pos)
            : base(ssf.StateDim, true)
        {
            int n = ssf.StateDim;
            L = new RC(n);

            // 1. Generate a
            A.Copy( state.A );

            // qq is the variance of the prediction error at pos; r becomes its square root and is
            // used to scale K.
            double qq = ssf.ZVZ(pos, state.P.SubMatrix());
            r = Math.Sqrt(qq);

            // include V into Ts
            ssf.ZM(pos, state.P.SubMatrix(), K);
            ssf.TX(pos, K);
            Matrix P = state.P;
            Matrix ttvt = new Matrix(P);
            ssf.TVT(pos, ttvt.SubMatrix());
            Matrix q = new Matrix(n, n);
            ssf.FullQ(pos, q.SubMatrix());
            // P becomes P - Q - TPT' here; the loop below then adds back KK' with K already
            // divided by r.
            P.Sub(q);
            P.Sub(ttvt);
            K.Mul(1.0 / r);
            for (int i = 0; i < n; i++)
            {
                double kk = K[i];
                // Zero entries of K add nothing, so the whole row and column update is skipped for
                // them.
                if (kk != 0)
                {
                    P.Add(i, i, kk * K[i]);
                    for (int j = 0; j < i; j++)
                    {
                        P.Add(i, j, kk * K[j]);
                        P.Add(j, i, kk * K[j]);
                    }
                }
            }

            // find the maximum diagonal element
            int maxpos = 0;
            double maximum = P[0, 0];
            for (int i = 1; i < n; i++)
            {
                double cv = P[i, i];
                if (cv > maximum)
                {
                    maxpos = i;
                    maximum = cv;
                }
            }

            // With no positive diagonal entry the square root below cannot be taken, so
            // construction fails.
            if (maximum <= 0)
                throw new SsfException("fastssf_err");

            // L is the column of the largest diagonal entry divided by its square root; for a
            // maximum of 4 the column is halved.
            L.Copy(P.Column(maxpos));
            L.Mul(Math.Sqrt(1 / maximum));
        }

        
        /// <summary>
        /// Copy the data from the given state into this state.
        /// </summary>
        /// <param name="state">State to copy from</param>
        public void Copy(FastArrayState state)
        {
            base.Copy(state);
            L = state.L.DeepClone();
        }
    }
}
