/*
 * Runs a Kalman filter in square-root array form, where the state covariance is held as a factor
 * with per-column weights and infinite weights mark diffuse directions. Setting Ssf sizes the
 * working arrays, builds the initial factor from the model's diffuse constraints and initial
 * covariance, and, for time-invariant models, computes the noise factor once. Process then seeds
 * the state block of X, and at each position refreshes the noise factor if the model varies in
 * time, builds the pre-array and reduces it with weighted fast Givens rotations. The next step
 * reads its factor from that same block of X.
 */
using System;
using CylaTec.Data;
using CylaTec.Maths.Matrices;

namespace CylaTec.Ssf
{
    /// <summary>
    /// This class implements the Kalman Filtering procedure for state space forms using
    /// the square root array filtering technique.
    /// </summary>
    public class ArrayFilter
    {

        private ISsf m_ssf;
        // X : Matrix containing all the current residuals results
        private Matrix m_X;
        // L0 : the initial condition on the diffuse part of the model
        private Matrix m_L0;
        // W Vector : Represent the weigth of each column of the matrix 
        //            used to compute the square root Array Filter.
        private RC m_W;
        // W0 : Initial value of W vector
        private RC m_W0;
        // a : value of the state vector estimation
        private RC m_a;
        // Res: representation of the residuals matrix
        private Matrix m_Res;
        // r : State space dimenssion
        private int m_r;
        // r1 : residual dimension; this dimenssion is related to the 
        //      number of regression variables.
        private int m_rdim;

        /// <summary>
        /// Instantiate a new Array Filter.
        /// </summary>
        public ArrayFilter()
        {
        }

        /// <summary>
        /// Specifies the State Space Model.
        /// </summary>
        public ISsf Ssf
        {
            // Setting the model is the only place where the working arrays are allocated and the
            // initial factor is computed, so it must happen before Process. Assigning a model with
            // other dimensions reallocates everything.
            set
            {
                this.m_ssf = value;
                this.InitSsf();

            }
            get
            {
                return this.m_ssf;
            }
        }

        /// <summary>
        /// Returns false at the first position where the fast Givens step fails, and true
        /// otherwise.
        /// </summary>
        public bool Process(ISsfData data)
        {
            // Initial value
            this.m_X.SubMatrix(1, 1 + this.m_r, 1, 1 + this.m_r).Copy(this.m_L0.SubMatrix());
            m_W.Range(1, 1 + m_r).Copy(m_W0);
            int nDynamicPosition = 0;
            do
            {
                // For time-invariant models the noise factor was already computed once in InitSsf,
                // so it is not recomputed here.
                if (false == this.m_ssf.IsTimeInvariant)
                {
                    this.GetModelInfo(nDynamicPosition);
                }
                this.PreArray(nDynamicPosition);
                if (!ExtendedFastGivens.Process(m_X.SubMatrix(), m_W))
                {
                    return false;
                }

            } while (nDynamicPosition++ < data.Count);

            return true;
        }

        private void InitSsf()
        {
            this.m_r = this.m_ssf.StateDim;
            this.m_rdim = this.m_ssf.TransitionResDim;
            this.m_a = new RC(this.m_r);
            // X has one extra row for the observation, and columns for the observation, the r
            // state columns and the rdim noise columns. For example, r=3 and rdim=2 give a 4 x 6
            // array with 6 weights.
            int _j = this.m_r + 1 + this.m_rdim;

            this.m_X = new Matrix(this.m_r + 1, _j);
            this.m_W = new RC(_j);

            this.m_Res = new Matrix(this.m_r, this.m_rdim);

            this.m_L0 = new Matrix(this.m_r, this.m_r);
            this.m_W0 = new RC(this.m_r);
            this.InitMatrix();
            if (this.m_ssf.IsTimeInvariant)
            {
                this.GetModelInfo(0);
            }
        }

        private void GetModelInfo(int pos)
        {
            int _tres = this.m_ssf.TransitionResCount;
            // When the noise has the state dimension, its covariance is factored in place.
            // Otherwise the factor of the smaller covariance V is mapped into state space through
            // W.
            if (this.m_rdim == this.m_r)
            {
                this.m_ssf.Q(pos, this.m_Res.SubMatrix());

                SymmetricMatrix.LCholesky(this.m_Res, 1.0E-9);

            }
            else
            {
                Matrix V = new Matrix(this.m_rdim, this.m_rdim);

                this.m_ssf.Q(pos, V.SubMatrix());

                SymmetricMatrix.LCholesky(V, 1.0E-9);

                Matrix W = new Matrix(_tres, this.m_rdim);

                this.m_ssf.W(pos, W.SubMatrix());

                if (!this.m_ssf.HasR)
                {
                    // Without R, the product fills all r rows, so this path needs
                    // TransitionResCount to equal the state dimension.
                    this.m_Res.SubMatrix().Product(W.SubMatrix(), V.SubMatrix());
                }
                else
                {
                    int[] RE = new int[_tres];

                    this.m_ssf.R(pos, new SubArray<int>(RE));

                    // The noise rows are written to the last tres rows, then moved to the state
                    // indices returned by R. For example, with r=4, tres=2 and R={0,1}, rows 2 and
                    // 3 are copied to rows 0 and 1 and then zeroed. The loop stops at the first
                    // index already in place.
                    int nT = this.m_r - _tres;

                    this.m_Res.SubMatrix(nT, this.m_r, 0, this.m_rdim).Product(W.SubMatrix(), V.SubMatrix());

                    // shift the rows of _res

                    for (int i = 0; i < RE.Length; i++)
                    {
                        if (RE[i] == nT + i)
                        {
                            break;
                        }
                        else
                        {
                            this.m_Res.Row(RE[i]).Copy(this.m_Res.Row(nT + i));
                            this.m_Res.Row(nT + i).Set(0.0);
                        }
                    }
                }
            }
        }

        private bool IsDiffuse()
        {
            for (int i = 0; i < this.m_W.Length; i++)
            {
                if (Double.IsPositiveInfinity(this.m_W[i]))
                {
                    return false;
                }
            }

            return true;
        }

        private void InitMatrix()
        {
            int _nonstat = this.m_ssf.NonStationaryDim;
            int _k = 2 * this.m_r + _nonstat;

            // When every state is nonstationary, the factor is the diffuse constraint matrix and
            // every weight is infinite.
            if (_nonstat == this.m_r)
            {
                this.m_ssf.DiffuseConstraints(this.m_L0.SubMatrix());
                this.m_W0.Set(Double.PositiveInfinity);
            }
            else
            {
                Matrix cholpf = new Matrix(this.m_r, this.m_r);
                // input: this.Pf //

                this.m_ssf.Pf0(cholpf.SubMatrix());

                SymmetricMatrix.LCholesky(cholpf, 0.0);
                // output : chol (lower)
                Matrix T = new Matrix(this.m_r, _k);


                // Columns r to 2r hold the Cholesky factor of Pf0 with weight 1, and the last
                // nonstat columns hold the diffuse constraints with infinite weight. The rotations
                // then combine both into the first r columns, whose weights become W0.
                T.SubMatrix(0, this.m_r, this.m_r, 2 * this.m_r).Copy(cholpf.SubMatrix());

                this.m_ssf.DiffuseConstraints(T.SubMatrix(0, this.m_r, 2 * this.m_r, _k));

                RC _w0 = new RC(_k);
                RC _w1 = _w0.Extract(this.m_r, this.m_r, 1);
                _w1.Set(1.0);
                _w0.Extract(2 * this.m_r, _nonstat, 1).Set(Double.PositiveInfinity);

                ExtendedFastGivens.Process(T.SubMatrix(), _w0);

                this.m_L0.SubMatrix().Copy(T.SubMatrix(0, this.m_r, 0, this.m_r));

                this.m_W0.Copy(_w0.Extract(0, this.m_r, 1));

            }
        }

        private void PreArray(int pos)
        {
            // Row 0 and column 0 are reset at each step, leaving X[0,0]=1 as their only nonzero
            // entry before the model writes into row 0.
            RC col = this.m_X.Column(0);
            col.Set(0.0);
            RC row0 = this.m_X.Row(0);
            row0.Set(0.0);
            this.m_X[0, 0] = 1.0;

            SubMatrix sub = this.m_X.SubMatrix(1, 1 + this.m_r, 1, 1 + this.m_r);
            // ZM is called on the state block before TX transforms its columns, so row 0 is
            // computed from the factor as it was before the transition.
            this.m_ssf.ZM(pos, sub, this.m_X.Row(0).Range(1, 1 + this.m_r));

            RCIterator it = sub.Columns();
            do
            {


                this.m_ssf.TX(pos, it.Current);


            } while (it.Next());

            // The loop body runs once and breaks. It clears row 0 past the state columns, copies
            // the noise factor into the noise columns with weight 1 each, and gives the
            // observation column weight 0.
            while (true)
            {
                RC r = this.m_X.Row(0);
                {
                    {

                        RC v = r.Drop(1 + this.m_r, 0);
                        v.Set(0.0);

                        this.m_X.SubMatrix(1, 1 + this.m_r, 1 + this.m_r, 1 + this.m_r + this.m_rdim).Copy(this.m_Res.SubMatrix());

                        this.m_W[0] = 0.0;
                        this.m_W.Range(1 + this.m_r, 1 + this.m_r + this.m_rdim).Set(1.0);

                        break;
                    }
                }
            }
        }
        
    }
}
