/*
 * Runs a Kalman filter over a one-dimensional data series for a state space form, keeping vectors
 * L and C and a scalar f instead of a full covariance matrix. Process first calls Initialize,
 * which delegates to an initializer (or a default FastInitializer) that fills m_state and returns
 * how many leading observations it consumed. Then, for each remaining position, it computes the
 * prediction error, optionally saves the state, and advances the state vector A. While not yet
 * steady, it also updates f, L and C and tests for steady state. Once every component of L has an
 * absolute value no greater than m_epsilon, those updates stop and only the error and A keep
 * changing.
 */
namespace CylaTec.Ssf 
{

  /// <summary>
  /// Fast Kalman filtering for specific SSF
  /// </summary>
  /// <typeparam name="F"></typeparam>
	public class FastFilter<F> where F : Ssf.ISsf 
  {
    #region class data
    private int m_pos;
    private int m_end;
    private int m_dim;
    /// <summary>
    /// Count of observations handled by the initializer; filtering resumes at this position, and a
    /// negative value means initialization failed.
    /// </summary>
    private int m_ndiffuse;
    /// <summary>
    /// Set by checksteady; once true, Iterate is skipped and L, C and f stay frozen for the rest of
    /// the run.
    /// </summary>
    private bool m_steady;
    private FastState m_state;
    private IFastInitializer<F> m_initializer;
    private F m_ssf;
    private ISsfData m_data;
    private IFastFilteringResults m_rslts;
    private double m_epsilon;
    #endregion

    #region Public class interface
    public FastFilter() { }

    /// <summary>
    /// Initializer
    /// </summary>
    public IFastInitializer<F> Initializer {
      get { return m_initializer; }
      set { m_initializer = value; }
    }

    /// <summary>
    /// SSF
    /// </summary>
    public F Ssf {
      get { return m_ssf; }
      set { m_ssf = value; }
    }

    /// <summary>
    /// Processing 
    /// </summary>
    /// <param name="data"></param>
    /// <param name="rslts"></param>
    /// <returns></returns>
    public bool Process(ISsfData data, IFastFilteringResults rslts) {

      /* initial check */
      if (m_ssf == null) 
        return false;

      m_data = data;
      m_rslts = rslts;
      m_dim = m_ssf.StateDim;
      m_pos = 0;
      m_end = m_data.Count;

      /* initialize filter */
      if (! Initialize(rslts)) 
        return false;
      if (rslts != null)
        rslts.Prepare(m_ssf, m_data);

      /* filtering */
      if (m_pos < m_end) {
        do {
          // The order matters: e uses the A predicted for this position, UpdateA needs that e and
          // the current C and f, and Iterate then moves L, C and f on to the next position.
          UpdateE();
          if (rslts != null) 
            m_rslts.Save(m_pos, m_state);

				  UpdateA();

          if (!m_steady) {
            Iterate();
            checksteady();
          }
        } while (++m_pos < m_end);
      }

			if (rslts != null) 
				rslts.Close();

      return true;
    }

    /// <summary>
    /// Update filter state
    /// </summary>
    private void Iterate() {
      // f drops by ZQZh²/f; for example f = 2 and ZQZh = 1 give ih = 0.5 and a new f of 1.5.
      double ZQZh = m_ssf.ZX(m_pos, m_state.L);
      double ih = ZQZh / m_state.f;
      m_state.f -= ZQZh * ih;
      m_ssf.TX(m_pos, m_state.L);

      double[] l = m_state.L.Data;
      double[] c = m_state.C.Data;

      for (int i = 0; i < m_dim; i++) {
        // xi keeps L's value from before its update, because C must be corrected with that value
        // and not with the new one.
        double xi = l[i];
        l[i] -= c[i] * ih;
        c[i] -= xi * ih;
      }
    }

    /// <summary>
    /// Update filter state vector
    /// </summary>
    private void UpdateA() {
      m_ssf.TX(m_pos, m_state.A);
      // A becomes T·A + (e/f)·C, with T applied by the SSF before the gain term is added.
      double k = m_state.e / m_state.f;
      m_state.A.AddAY(k, m_state.C);
    }

    /// <summary>
    /// etaht - Z * atht;
    /// </summary>
    private void UpdateE() {
      double yt = m_data[m_pos];
      m_state.e = yt - m_ssf.ZX(m_pos, m_state.A);
    }

    /// <summary>
    /// filtering state 
    /// </summary>
    public FastState State {
      get { return m_state; }
    }

    /// <summary>
    /// Initialization
    /// </summary>
    /// <param name="rslts"></param>
    /// <returns></returns>
    private bool Initialize(IFastFilteringResults rslts) {

      // A fresh state is built on every Process call, sized by the state dimension.
      m_state = new FastState(m_dim, m_data.HasData);

      if (m_initializer != null)
        m_ndiffuse = m_initializer.Initialize(m_ssf, m_data, m_state, rslts);
      else {
        IFastInitializer<Ssf.ISsf> steady = new FastInitializer();
        m_ndiffuse = steady.Initialize(m_ssf, m_data, m_state, rslts);
      }

      // On a negative count, Process returns false before the results object is prepared.
      if (m_ndiffuse < 0)
        return false;

      m_pos = m_ndiffuse;
      return true;
    }

    /// <summary>
    /// Check if system is in steady state
    /// </summary>
    private void checksteady() {
      // Steady only when all components of L are within m_epsilon; one larger component keeps the
      // flag false.
      m_steady = false;
      for (int i = 0; i < m_dim; i++) {
        if (System.Math.Abs(m_state.L[i]) > m_epsilon)
          return;
      }
      m_steady = true;
    }
    #endregion
  }


}
