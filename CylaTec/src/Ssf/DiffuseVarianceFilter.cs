/*
 * Extends the variance filter with the diffuse part of Kalman filtering: for each position in the
 * diffuse stretch it stores a diffuse prediction-error variance fi, a gain vector Ci and,
 * optionally, a matrix Pi. PrepareDiffuse must run first to allocate storage. Save then records
 * each step and grows the storage as the stretch extends. Process reuses the stored gains to run
 * only the state update over another data series, choosing the diffuse gain where fi is nonzero
 * and the ordinary gain from the base class elsewhere.
 */
using CylaTec.Data;
using CylaTec.Maths.Matrices;

namespace CylaTec.Ssf
{
    public class DiffuseVarianceFilter : VarianceFilter, IDiffuseFilteringResults, IFilteringResults
    {
        /// <summary>
        /// Pi, Ci and fi are indexed by time position and are only valid below m_enddiffusepos.
        /// </summary>
        internal MatrixStorage m_Pi;
        internal RCStorage m_Ci;
        internal double[] m_fi;
        internal int m_enddiffusepos;   // end diffuse position
        internal int m_ndiffuse;        // count of diffuse entrees at 'y'

        #region IDiffuseFilteringResults Members
        
        // Members data
        // =============================================================================================
        public double Fi(int t)
        {
            // Positions past the stored range read as 0, which Process treats as non-diffuse.
            if (m_fi != null && t < m_fi.Length)
            {
                return m_fi[t];
            }
            return 0.0;
        }
        public SubMatrix Pi(int t)
        {
            if (m_Pi == null)
            {
                return null;
            }
            return m_Pi.Matrix(t);
        }
        public RC Ci(int t)
        {
            if (m_Ci == null)
            {
                // An empty RC is returned when gain vectors are not stored.
                return new RC();
            }
            return m_Ci.RC(t);
        }
        #endregion
        
        // Initialization
        // =============================================================================================
        #region Initialization
        
        public DiffuseVarianceFilter()
        {
        }
        
        public DiffuseVarianceFilter(bool hasC)
            : base(hasC)
        {
        }
        
        /// <summary>
        /// Clear all data members
        /// </summary>
        public override void Clear()
        {
            m_Pi = null;
            m_Ci = null;
            m_fi = null;
            m_enddiffusepos = 0;
            m_ndiffuse = 0;
            
            base.Clear();
        }
        
        public virtual void PrepareDiffuse(ISsf ssf, ISsfData data)
        {
            // Call Clear()
            Clear();
            
            // members
            m_ssf = ssf;
            m_dim = ssf.StateDim;

            int numdiffuse = m_ssf.NonStationaryDim;

            // Storage is first sized for NonStationaryDim positions, one per diffuse state
            // element; checkdiffusepos enlarges it when the diffuse stretch runs longer.
            Init(ssf, numdiffuse);

            if (m_bC)
            {
                m_Ci = new RCStorage(m_dim, numdiffuse);
            }
            if (m_bP)
            {
                m_Pi = new MatrixStorage(m_dim, numdiffuse);
            }
            m_fi = new double[numdiffuse];
        }
        
        public virtual void CloseDiffuse()
        {
        }
        #endregion
        
        // Internal calculations
        // =============================================================================================
        #region Internal calculations
        
        void checkdiffusepos(int pos)
        {
            if (pos < m_enddiffusepos)
            {
                return;
            }
            // Growth only extends the stretch; a position already inside it leaves the sizes
            // unchanged.
            m_enddiffusepos = pos + 1;

            CheckSize(m_enddiffusepos);
            
            if (m_fi == null || m_enddiffusepos > m_fi.Length)
            {
                // Capacity comes from RCStorage.CalcSize rather than the exact length, so repeated
                // Saves do not reallocate on every step; old fi values are copied over, and Ci and
                // Pi are resized alongside.
                double[] t = new double[RCStorage.CalcSize(m_enddiffusepos)];
                if (m_fi != null)
                {
                    System.Array.Copy(m_fi, t, m_fi.Length);
                }
                m_fi = t;
                if (m_bC)
                {
                    m_Ci.Resize(m_enddiffusepos);
                }
                if (m_bP)
                {
                    m_Pi.Resize(m_enddiffusepos);
                }
            }
        }
        #endregion
        
        #region Save
        
        public void Save(int t, DiffuseState state)
        {
            // Must precede the writes below so that index t exists in fi, Ci and Pi.
            checkdiffusepos(t);
            
            // call base
            base.Save(t, state);

            double fi = state.fi;

            // Save coefficients
            m_fi[t] = fi;
            if (m_bC)
            {
                m_Ci.Save(t, state.Ci);
            }
            if (m_bP)
            {
                m_Pi.Save(t, state.Pi);
            }

            // Only informative diffuse steps are counted: a zero fi or a missing observation adds
            // nothing.
            if (fi != 0.0 && !state.IsMissing)
            {
                ++m_ndiffuse;
            }
        }

        #endregion

        #region Properties & Process
        public double DiffuseCount
        {
            get 
            {
                return m_ndiffuse;
            }
        }
        public int EndDiffusePosition
        {
            get 
            {
                return m_enddiffusepos;
            }
        }

        /// <summary>
        /// do the filtering for points in diffuse and stationary index
        /// only E values are processed
        /// 
        /// after the step the current state is the filtered (estimated) state
        /// </summary>
        public override void Process(FilteredData fdata, int startpos, double[] data, double[] initialstate)
        {
            // current state
            RC curs = new RC(m_dim);
            // A given initial state seeds the update; the array is wrapped and copied, not kept.
            if (initialstate != null)
            {
                curs.Copy(new RC(initialstate));
            }

            int lastpos = m_n - 1;

            // prediction error
            double e = 0;

            // Each step forms the prediction error e = y - Z·x, optionally stores the predicted
            // state in A, applies the transition, then adds the error scaled by its variance times
            // the gain. The last position is handled after the loop without a transition.
            for (int i = startpos; i < lastpos; i++)
            {
                // 'e' calculation
                e = data[i] - m_ssf.ZX(i, curs);

                // data
                fdata.m_e[i] = e;

                double de, de2;
                if (fdata.m_bA)
                {
                    // A(i) receives the state before T is applied, i.e. the prediction for
                    // position i.
                    RC x1 = fdata.A(i);
                    x1.Copy(curs);
                }
                
                // X = T*X_{in}
                m_ssf.TX(i, curs);

                // skip missings
                if (m_nd[i])
                {
                    // At a missing position the state is only propagated by T, with no correction.
                    continue;
                }

                // The diffuse gain applies only inside the recorded stretch and where fi is
                // nonzero; any other position uses the ordinary gain C(i) and variance f from the
                // base filter.
                if (
                    i >= m_enddiffusepos
                    || m_fi[i] == 0.0
                    )
                {
                    de = e / m_f[i];
                    
                    // X = T*X_{in} + dk * C
                    curs.AddAY(de, C(i));
                }
                else
                {
                    de2 = e / m_fi[i];
                    
                    // X = T*X_{in} + dk * Ci
                    curs.AddAY(de2, Ci(i));
                }
            }

            // last point
            // 'y' calculation
            e = data[lastpos] - m_ssf.ZX(lastpos, curs);
            // The final position only records its error and predicted state; no transition follows
            // it.
            fdata.m_e[lastpos] = e;
            if (fdata.m_bA)
            {
                fdata.A(lastpos).Copy(curs);
            }
        }
        #endregion
    }
}
