/*
 * Stores a state-space form in fields: T, Z and Q, plus optional R, W, Pf0 and B0. Most ISsf
 * operations first call a Load hook to refresh the field for position pos and then work on the
 * stored copy. Pf0, Pi0 and DiffuseConstraints read the fields without loading. Subclasses decide
 * time variation through these hooks; the time-invariant class returns true from all of them, so
 * the stored matrices are used exactly as set. Initialize or the setters must run first, because
 * they allocate the arrays the hooks fill. A false return from a hook makes the operation return
 * at once, leaving its output untouched or returning 0.
 */
namespace CylaTec.Ssf
{
    public
    abstract class
        AbstractDefaultSsf : ISsf
    {
        public abstract bool IsTimeInvariant { get; }
        public abstract bool IsTransitionEquationTimeInvariant { get; }
        public abstract bool IsTransitionResidualTimeInvariant { get; }
        public abstract bool IsMeasurementEquationTimeInvariant { get; }

        public abstract bool HasW { get; }

        public abstract object Clone();

        /// <summary>
        /// default constructor
        /// </summary>
        public AbstractDefaultSsf()
            : base()
        { }

        /// <summary>
        /// Duplicates each non-null field through array Clone or the Matrix constructor. m_tmp is a
        /// new work vector sized to Z rather than a copy.
        /// </summary>
        public AbstractDefaultSsf(AbstractDefaultSsf m)
        {
            if (m.m_R != null) m_R = (int[])m.m_R.Clone();
            if (m.m_Z != null)
            {
                m_Z = (double[])m.m_Z.Clone();
                m_tmp = new CylaTec.Data.RC(m.m_Z.Length);
            }
            if (m.m_T != null) m_T = new CylaTec.Maths.Matrices.Matrix(m.m_T);
            if (m.m_W != null) m_W = new CylaTec.Maths.Matrices.Matrix(m.m_W);
            if (m.m_Pf0 != null) m_Pf0 = new CylaTec.Maths.Matrices.Matrix(m.m_Pf0);
            if (m.m_B0 != null) m_B0 = new CylaTec.Maths.Matrices.Matrix(m.m_B0);
            if (m.m_Q != null) m_Q = new CylaTec.Maths.Matrices.Matrix(m.m_Q);
        }

        /// <summary>
        /// stores copy of matrix, allocates memory
        /// </summary>
        /// <param name="pf0"></param>
        public
        virtual
        void
        SetPf0(CylaTec.Maths.Matrices.Matrix pf0)
        {
            m_Pf0 = new CylaTec.Maths.Matrices.Matrix(pf0);
        }

        /// <summary>
        /// stores copy of matrix, allocates memory
        /// </summary>
        /// <param name="B0"></param>
        public
        virtual
        void
        SetB0(CylaTec.Maths.Matrices.Matrix B0)
        {
            // A null argument removes the diffuse part, which makes IsDiffuse false and
            // NonStationaryDim 0.
            if (B0 != null)
                m_B0 = new CylaTec.Maths.Matrices.Matrix(B0);
            else
                m_B0 = null;
        }

        /// <summary>
        /// Allocates the fields for dim states, rescount transition residuals and a resdim-sized Q.
        /// R is created only when rescount differs from dim, and W only when rescount differs from
        /// resdim, so HasR, and HasW in the time-invariant class, follow from the sizes alone. For
        /// example, dim 3, rescount 3 and resdim 1 give no R and a 3x1 W. R and W left over from
        /// earlier calls are not removed.
        /// </summary>
        public
        virtual
        void
        Initialize(int dim, int rescount, int resdim)
        {
            m_T = new CylaTec.Maths.Matrices.Matrix(dim, dim);
            m_Z = new double[dim];
            m_tmp = new CylaTec.Data.RC(dim);
            m_Q = new CylaTec.Maths.Matrices.Matrix(resdim, resdim);

            if (rescount != dim)
            {
                m_R = new int[rescount];
            }
            if (rescount != resdim)
            {
                m_W = new CylaTec.Maths.Matrices.Matrix(rescount, resdim);
            }
        }


        /// <summary>
        /// The Load hooks fill the given field for position pos and return false when it cannot be
        /// supplied, which ends the calling operation early.
        /// </summary>
        protected
        abstract
        bool
        LoadT(int pos, CylaTec.Maths.Matrices.Matrix t);

        protected
        abstract
        bool
        LoadZ(int pos, double[] z);

        protected
        abstract
        bool
        LoadQ(int pos, CylaTec.Maths.Matrices.Matrix q);

        protected
        abstract
        bool
        LoadR(int pos, int[] r);

        protected
        abstract
        bool
        LoadW(int pos, CylaTec.Maths.Matrices.Matrix w);

        #region ISsf Members

        /// <summary>
        /// Load Z and copy
        /// </summary>
        /// <param name="pos"></param>
        /// <param name="x"></param>
        public
        virtual
        void
        Z(int pos, CylaTec.Data.RC x)
        {
            if (!this.LoadZ(pos, m_Z)) return;
            // Z is wrapped in a new RC on each call and copied into x.
            x.Copy(new CylaTec.Data.RC(m_Z));
        }

        /// <summary>
        /// Load Z and multiply
        /// </summary>
        /// <param name="pos"></param>
        /// <param name="x"></param>
        public
        virtual
        double
        ZX(int pos, CylaTec.Data.RC x)
        {
            // Returns Z·x, or 0 when Z cannot be loaded.
            if (!this.LoadZ(pos, m_Z)) return 0;
            return new CylaTec.Data.RC(m_Z).Dot(x);
        }

        /// <summary>
        /// Load Z and multiply
        /// </summary>
        /// <param name="pos"></param>
        /// <param name="m"></param>
        /// <param name="x"></param>
        public
        virtual
        void
        ZM(int pos, CylaTec.Maths.Matrices.SubMatrix m, CylaTec.Data.RC x)
        {
            if (!this.LoadZ(pos, m_Z)) return;
            // Fills x from Z and the columns of m, one entry per column.
            x.Product(new CylaTec.Data.RC(m_Z), m.Columns());
        }

        /// <summary>
        /// Load Z and compute the quadratic form
        /// </summary>
        /// <param name="pos"></param>
        /// <param name="vm"></param>
        public
        virtual
        double
        ZVZ( int pos,  CylaTec.Maths.Matrices.SubMatrix vm)
        {
            if (!this.LoadZ(pos, m_Z)) return 0;
            // Returns the quadratic form Z'VZ of the symmetric vm.
            return CylaTec.Maths.Matrices.SymmetricMatrix.QuadraticForm(vm, new CylaTec.Data.RC(m_Z));
        }

        /// <summary>
        /// loads t,  t*Z
        /// </summary>
        /// <param name="pos"></param>
        /// <param name="k"></param>
        /// <param name="lm"></param>
        public
        virtual
        void
        L(int pos, CylaTec.Data.RC k, CylaTec.Maths.Matrices.SubMatrix lm)
        {
            // Both T and Z must load, otherwise lm is left as it was.
            if (!this.LoadT(pos, m_T)
                || !this.LoadZ(pos, m_Z)
                ) return;

            // lm gets T first, then column j gets -Z[j]·k added, giving lm = T - kZ'. For example,
            // T = I(2), Z = (1,0) and k = (0.5,0.2) give a first column of (0.5,-0.2), while the
            // second column stays (0,1).
            this.T(pos, lm);

            int n = m_Z.Length;

            CylaTec.Data.RCIterator i = lm.Columns();
                do
                {
                    double Zdiff = -m_Z[i.Position];
                    i.Current.AddAY(Zdiff, k);
                } while (i.Next());
        }

        /// <summary>
        /// load Z and multiply
        /// </summary>
        /// <param name="pos"></param>
        /// <param name="vm"></param>
        /// <param name="d"></param>
        public
        virtual
        void
        VpZdZ(int pos, CylaTec.Maths.Matrices.SubMatrix vm, double d)
        {
            // Adds d·ZZ' to vm, touching only pairs where both Z entries are non-zero and writing
            // each off-diagonal value twice to keep vm symmetric. For example, Z = (1,0,2) and d =
            // 0.5 add 0.5 at (0,0), 1 at (0,2) and (2,0), and 2 at (2,2).
            if ( !this.LoadZ(pos, m_Z)) return;
            
            int n = m_Z.Length;

            for (int i = 0; i < n; i++)
            {
                double ivalue = m_Z[i];
                if (ivalue != 0)
                {
                    ivalue *= d;
                    for (int j = 0; j <= i; j++)
                    {
                        double jvalue = m_Z[j];
                        if (jvalue != 0)
                        {
                            double value = ivalue * jvalue;
                            vm.Add(i, j, value);
                            if (i != j)
                                vm.Add(j, i, value);

                        }
                    }
                }
            }
        }

        /// <summary>
        /// load z and multipy
        /// </summary>
        /// <param name="pos"></param>
        /// <param name="x"></param>
        /// <param name="d"></param>
        public
        virtual
        void
        XpZd(int pos, CylaTec.Data.RC x, double d)
        {
            if (!this.LoadZ(pos, m_Z)) return;

            int n = m_Z.Length;

            // Adds d times Z to x in place.
            x.AddAY(d, new CylaTec.Data.RC(m_Z));
        }

        /// <summary>
        /// loads matrix
        /// </summary>
        /// <param name="pos"></param>
        /// <param name="tr"></param>
        public
        virtual
        void
        T(int pos, CylaTec.Maths.Matrices.SubMatrix tr)
        {
            if (!this.LoadT(pos, m_T)) return;

            // Copies the stored T into tr.
            tr.Copy(m_T.SubMatrix());
        }
        /// <summary>
        /// loads matrix
        /// </summary>
        /// <param name="pos"></param>
        /// <param name="qm"></param>
        public
        virtual
        void
        Q(int pos, CylaTec.Maths.Matrices.SubMatrix qm)
        {
            if (!this.LoadQ(pos, m_Q)) return;

            qm.Copy(m_Q.SubMatrix());
        }

        /// <param name="pos"></param>
        /// <param name="qm"></param>
        public
        virtual
        void
        FullQ(int pos, CylaTec.Maths.Matrices.SubMatrix qm)
        {
            // Builds the residual covariance in state coordinates. When W exists, Q is first
            // transformed by it through QuadraticFormT; otherwise Q is used as it is. With R, q is
            // placed at the state positions listed in R, and other entries of qm are not written,
            // so qm must come in zeroed. For example, with R = {0,2}, q[1,0] lands at qm[2,0] and
            // qm[0,2].
            if (!this.LoadQ(pos, m_Q)) return;
            CylaTec.Maths.Matrices.Matrix q;

            if (this.HasW)
            {
                if (!this.LoadW(pos, m_W)) return;
                //WQTW                
                q = CylaTec.Maths.Matrices.SymmetricMatrix.QuadraticFormT(m_Q, m_W);
            }
            else q = m_Q;

            if (this.HasR)
            {
                if (!this.LoadR(pos, m_R)) return;
                int n = m_R.Length;

                for (int i = 0; i < n; i++)
                {
                    for (int j = 0; j <= i; j++)
                    {
                        // The lower triangle of q is scattered and mirrored so qm stays symmetric.
                        qm[m_R[i], m_R[j]] = q[i, j];
                        qm[m_R[j], m_R[i]] = q[i, j];
                    }
                }
            }
            else qm.Copy(q.SubMatrix());
        }

        /// <summary>
        /// loads matrix
        /// </summary>
        /// <param name="pos"></param>
        /// <param name="rv"></param>
        public
        virtual
        void
        R(int pos, CylaTec.Data.SubArray<int> rv)
        {
            if ( !this.LoadR(pos, m_R) ) return;

            // Copies R into rv through a SubArray wrapper.
            rv.Copy(new CylaTec.Data.SubArray<int>(m_R));
        }

        /// <summary>
        /// loads matrix
        /// </summary>
        /// <param name="pos"></param>
        /// <param name="wv"></param>
        public
        virtual
        void
        W(int pos, CylaTec.Maths.Matrices.SubMatrix wv)
        {
            if ( !this.LoadW(pos, m_W) ) return;

            wv.Copy(m_W.SubMatrix());
        }

        /// <summary>
        /// does not load
        /// </summary>
        /// <param name="pf0"></param>
        public
        virtual
        void
        Pf0(CylaTec.Maths.Matrices.SubMatrix pf0)
        {
            // A missing Pf0 yields zeros rather than leaving pf0 untouched.
            if (m_Pf0 == null)
            {
                pf0.Set(0);
                return;
            }
            pf0.Copy(m_Pf0.SubMatrix());
        }

        /// <summary>
        /// does not load
        /// </summary>
        /// <param name="pf0"></param>
        public
        virtual
        void
        Pi0(CylaTec.Maths.Matrices.SubMatrix pf0)
        {
            if (m_B0 == null)
            {
                pf0.Set(0);
                return;
            }
            // The diffuse initial covariance is computed by SymmetricMatrix.XXt from B0; without
            // B0 it is zero.
            pf0.Copy( CylaTec.Maths.Matrices.SymmetricMatrix.XXt(m_B0).SubMatrix() );
        }

        /// <summary>
        /// does not load
        /// </summary>
        /// <param name="b"></param>
        public
        virtual
        void
        DiffuseConstraints(CylaTec.Maths.Matrices.SubMatrix b)
        {
            // Leaves b unchanged when the model is not diffuse.
            if (m_B0 == null) return;
            b.Copy(m_B0.SubMatrix());

        }

        public
        virtual
        bool
        HasR { get { return m_R != null; } }

        public
        virtual
        int
        StateDim { get { return m_Z == null ? (0) : (m_Z.Length); } }

        public
        virtual
        int
        NonStationaryDim { get { return m_B0 == null ? (0) : (m_B0.ColumnsCount); } }

        /// <summary>
        /// Without R each state has its own residual, so the count equals StateDim.
        /// </summary>
        public
        virtual
        int
        TransitionResCount { get { return m_R == null ? (this.StateDim) : m_R.Length; } }

        public
        virtual
        int
        TransitionResDim { get { return m_Q == null ? 0 : m_Q.RowsCount; } }

        public
        virtual
        bool
        HasTransitionRes(int pos)
        {
            // The base class reports a transition residual at every position.
            return true;
        }

        public
        virtual
        bool
        IsValid
        {
            // Checks only matrix shapes, not values; R length must match W rows, or Q size when
            // there is no W, and W columns must match Q size.
            get {
                // mandatory matrices
                if (m_Z == null || m_T == null || m_Q == null) return false;

                int n = m_Z.Length;
                //transition matrix

                if (n != m_T.ColumnsCount || n != m_T.RowsCount) return false;
                // residual selector matrix
                if (m_R != null)
                {
                    // For example, with a 4x2 W and a 2x2 Q, R must have 4 entries; without W and
                    // with the same Q, R must have 2.
                    if (m_W == null ? m_R.Length != m_Q.RowsCount
                        : m_R.Length       != m_W.RowsCount)
                        return false;
                }
                //residual loading matrix
                if (m_W != null)
                {
                    if (m_W.ColumnsCount != m_Q.RowsCount)
                        return false;
                }

                //initial filter covariance
                if (m_Pf0 != null)
                {
                    // Only the row count of Pf0 is checked.
                    if (m_Pf0.RowsCount != n)    return false;
                }
                //diffuse constraints
                if (m_B0 != null)
                {
                    // B0 needs n rows and no more columns than rows, so there are at most n
                    // diffuse directions.
                    if (m_B0.RowsCount != n
                        || m_B0.ColumnsCount > m_B0.RowsCount) return false;
                }

                return true;
            }
        }

        public virtual bool IsDiffuse { get { return m_B0 != null; } }
        #endregion

        internal int[] m_R;
        internal double[] m_Z;
        /// <summary>
        /// Scratch vector sized to the state. TX and XT write their product here because x is read
        /// while the product is formed.
        /// </summary>
        internal CylaTec.Data.RC m_tmp;
        internal CylaTec.Maths.Matrices.Matrix m_T, m_W, m_Pf0, m_B0, m_Q;

        public virtual void TX(int pos, CylaTec.Data.RC x)
        {
            if (!this.LoadT(pos, m_T)) return;

            // Forms Tx in m_tmp and then copies it back into x.
            m_tmp.Product(m_T.Rows(), x);
            x.Copy(m_tmp);
        }

        public void TVT(int pos, CylaTec.Maths.Matrices.SubMatrix vm)
        {
            if (!this.LoadT(pos, m_T)) return;
            // The product is built in a new matrix from vm and T and only then copied over vm,
            // since vm is also the input.
            vm.Copy(
                CylaTec.Maths.Matrices.SymmetricMatrix.QuadraticFormT(vm, m_T.SubMatrix()).SubMatrix());
        }

        public void XT(int pos, CylaTec.Data.RC x)
        {
            if (!this.LoadT(pos, m_T)) return;

            // Multiplies x as a row by the columns of T into m_tmp, then copies it back into x.
            m_tmp.Product(x, m_T.Columns());
            x.Copy(m_tmp);
        }
    }

    /// <summary>
    /// Fixed-matrix form: every Load hook returns true without touching its argument, so each
    /// operation uses the stored fields at any pos. HasW follows whether a W has been set.
    /// </summary>
    public
    class DefaultTimeInvariantSsf : AbstractDefaultSsf
    {
        public DefaultTimeInvariantSsf() : base()
        { }

        public DefaultTimeInvariantSsf(DefaultTimeInvariantSsf m)
            : base(m)
        {
        }

        public
        virtual
        void
        SetZ(double[] z)
        {
            // Also reallocates m_tmp, so that TX and XT match the new state size.
            m_Z = (double[])z.Clone();
            m_tmp = new CylaTec.Data.RC(z.Length);
        }

        public
        virtual
        void
        SetT(CylaTec.Maths.Matrices.Matrix t)
        {
            m_T = new CylaTec.Maths.Matrices.Matrix(t);
        }

        public
        virtual
        void
        SetR(int[] r)
        {
            if (r == null)
            {
                // Null removes the selector, so HasR becomes false and TransitionResCount falls
                // back to StateDim.
                m_R = null;
                return;
            }
            m_R = (int[])r.Clone();
        }
        public
        virtual
        void
        SetW(CylaTec.Maths.Matrices.Matrix w)
        {
            if (w == null)
            {
                // Null removes W, so FullQ uses Q directly.
                m_W = null;
                return;
            }
            m_W = new CylaTec.Maths.Matrices.Matrix(w);
        }

        public
        virtual
        void
        SetQ(CylaTec.Maths.Matrices.Matrix q)
        {
            // Q's row count becomes TransitionResDim, and IsValid checks it against the W columns
            // or the R length.
            m_Q = new CylaTec.Maths.Matrices.Matrix(q);
        }

        public
        override
        bool
        HasW { get { return m_W != null; } }

        public
        override
        bool
        IsTimeInvariant { get { return true; } }

        public
        override
        bool
        IsTransitionEquationTimeInvariant { get { return true; } }

        public
            override
        bool
            IsTransitionResidualTimeInvariant { get { return true; } }

        public
            override
        bool
            IsMeasurementEquationTimeInvariant { get { return true; } }

        public
        override
        object
        Clone()
        {
            // Copies through the base copy constructor, so every field is duplicated.
            return new DefaultTimeInvariantSsf(this);
        }

        protected
        override
        bool
        LoadT(int pos, CylaTec.Maths.Matrices.Matrix t) { return true; }

        protected
        override
        bool
        LoadZ(int pos, double[] z) { return true; }

        protected
        override
        bool
        LoadQ(int pos, CylaTec.Maths.Matrices.Matrix q) { return true; }

        protected
        override
        bool
        LoadR(int pos, int[] r) { return true; }

        protected
        override
        bool
        LoadW(int pos, CylaTec.Maths.Matrices.Matrix w) { return true; }
    }
}
