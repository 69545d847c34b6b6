/*
 * Gathers results that the native entry.dll pushes through one static callback. CallBack(sz, nf,
 * true) creates the current Results and registers sentry. Each native call then passes a code and
 * a buffer of doubles, which rentry offers to the component objects in turn until one claims it.
 * CallBack(..., false) unregisters the callback and drops the session. Coeff and Missing are small
 * value holders for the data being copied.
 */
using System;

using System.Runtime.InteropServices;

namespace CylaTec.SeasonalAdjustment.TramoSeats.C2Net
{
    #region struct Coeff
    /// <summary>
    /// Holds an estimate together with its t-statistic. The standard error is derived from the two
    /// rather than stored.
    /// </summary>
    struct Coeff
    {
        internal double val;
        internal double tstat;

        internal Coeff(double v, double t)
        {
            val = v;
            tstat = t;
        }

        internal double se
        {
            get{

                // se = val / tstat, so 0.6 with a t-stat of 3 gives 0.2. A zero t-stat yields 0
                // instead of dividing by zero.
                if (tstat != 0 ) return val/tstat;

                return 0;}
        }

    }

    #endregion
    
    #region struct Missing
    /// <summary>
    /// Holds a value and its standard error for the series position pos.
    /// </summary>
    struct Missing
    {
        internal double val;
        internal double se;
        internal Int32 pos;

        internal Missing(Int32 pos, double val, double se)
        {
            this.pos = pos;
            this.val = val;
            this.se = se;
        }
    }
    #endregion

    #region class Results
    class Results
    {
        #region Delegate callback 
        /// <summary>
        /// Signature the native side calls with an entry code, a pointer to doubles and the count
        /// of doubles.
        /// </summary>
        unsafe delegate void entry(Int32 code, double* buffer, Int32 size);
        #endregion

        #region PInvoke (private)
        [DllImport("entry.dll", CallingConvention = CallingConvention.StdCall)]
        unsafe static private extern void SetCallBack(entry fn);
        #endregion

        #region Methods (public static)
        unsafe internal static double[] Copy(double* buffer, Int32 size)
        {
            // A null pointer or a non-positive size returns null, not an empty array.
            if (null == buffer || 0 >= size) return null;

            double[] a = new double[size];

            for (Int32 p = 0; p < size; p++)
            {
                a[p] = buffer[p];
            }

            return a;

        }
        unsafe internal static void Copy(ref double[] r, double* buffer, Int32 start, Int32 size, Int32 len)
        {
            // Clamps the copy so it stops at len. For example, start 8, size 5 and len 10 copy
            // only 2 values, into r[8] and r[9].
            if (start + size > len) size = len - start;

            // Allocates r only when it is null. An existing array is written into as it is.
            if (r == null) r = new double[len];

            if (start == 0)
            {
                for (Int32 p = 0; p < size; p++)
                {
                    r[p] = buffer[p];
                }

                return;
            }

            // Same effect as the start == 0 branch, with each buffer[p] landing at r[start + p].
            Int32 x = start;

            for (Int32 p = 0; p < size; p++)
            {
                r[x] = buffer[p];
                x++;
            }

            return;

        }
        #endregion


        internal static Results Current()
        {
            return g_current;
        }

        unsafe private static void sentry(Int32 code, double* buffer, Int32 size)
        {
            // Entries that arrive while no session is active are dropped.
            if (g_current == null) return;

            EntryCode e = (EntryCode)code;
            g_current.rentry(e, buffer, size);
        }
        unsafe private void rentry(EntryCode code, double* buffer, Int32 size)
        {
            // Each handler returns true when it took the entry, which stops the chain. Handlers
            // earlier in this order therefore get the first claim on any code.
            if (m_residuals.rentry(code, buffer, size)) return;

            if (m_tarima.rentry(code, buffer, size)) return;

            if (m_outliers.rentry(code, buffer, size)) return;

            if (m_preadjust.rentry(code, buffer, size)) return;

            if (m_calendar.rentry(code, buffer, size)) return;

            if (m_reg.rentry(m_sz, code, buffer, size)) return;

            // A Log entry sets m_log when the first value of the buffer is 0.0. It does not
            // return, so the entry still reaches the handlers below when g_all is set.
            if (code == EntryCode.Log) m_log = 0.0 == *buffer;
            
            
            
            // These handlers see entries only after All(true). g_all is static, so the setting
            // carries over into later sessions.
            if (g_all) {

                if (m_finals.rentryFinal(m_sz, m_nf, code, buffer, size)) return;

                if (m_stochastics.rentryStoch(code, buffer, size)) return;

                if (m_models.rentry(code, buffer, size)) return;

                // This last handler's return value is not used, since nothing follows it.
                m_sarima.rentry(code, buffer, size);

                
            }
                 
        
        }

        #region Methods (internal static)
        internal static void All(Boolean all)
        {
            g_all = all;
        }

        unsafe internal static void CallBack(Int32 sz, int nf, bool fn)
        {
            if (fn)
            {
                g_current = new Results(sz, nf);

                // The delegate is kept in a static field so the garbage collector does not reclaim
                // it while native code still holds its function pointer.
                callback = new entry(sentry);

                SetCallBack(callback);
            }
            else
            {
                // Unregistering comes before the delegate and the session are cleared, so the
                // native side no longer has a pointer into them.
                SetCallBack(null);
         
                callback = null;

                g_current = null;
            }

            return;
        }

        #endregion


        /// <summary>
        /// Only CallBack creates instances, and each gets fresh component objects. sz and nf are
        /// kept only for the Regression and final-components handlers.
        /// </summary>
        private Results(Int32 sz, Int32 nf)
        {

            m_sz = sz;

            m_nf = nf;

            m_residuals = new Residuals();
            m_stochastics = new Components();
            m_finals = new Components();
            m_models = new Models();
            m_tarima = new TramoArima();
            m_sarima = new SeatsArima();
            m_outliers = new Outliers();
            m_preadjust = new PreAdjustment();
            m_reg = new Regression();
            m_calendar = new Calendar();
        }


        #region Properties (internal) 
        #region Property IsLogTransformed
        /// <summary>
        /// Gets a value indicating whether the series is log transformed.
        /// </summary>
        internal Boolean IsLogTransformed
        {
            get { return m_log; }
        }
        #endregion
        #region Property Models
        /// <summary>
        /// Gets the Models.
        /// </summary>
        internal Models Models
        {
            get { return m_models; }
        }
        #endregion
        #region Property Residuals
        /// <summary>
        /// Gets the Residuals.
        /// </summary>
        internal Residuals Residuals
        {
            get { return m_residuals; }
        }
        #endregion
        #region Property Regression
        /// <summary>
        /// Gets the Regression.
        /// </summary>
        internal Regression Regression
        {
            get { return m_reg; }
        }
        #endregion
        #region Property TramoArima
        /// <summary>
        /// Gets the TramoArima.
        /// </summary>
        internal TramoArima TramoArima
        {
            get { return m_tarima; }
        }
        #endregion
        #region Property SeatsArima
        /// <summary>
        /// Gets the SeatsArima.
        /// </summary>
        internal SeatsArima SeatsArima
        {
            get { return m_sarima; }
        }
        #endregion
        #region Property StochasticComponents
        /// <summary>
        /// Gets the StochasticComponents.
        /// </summary>
        internal Components StochasticComponents
        {
            get { return m_stochastics; }
        }
        #endregion
        #region Property FinalComponents
        /// <summary>
        /// Gets the FinalComponents.
        /// </summary>
        internal Components FinalComponents
        {
            get { return m_finals; }
        }
        #endregion
        #region Property Calendar
        /// <summary>
        /// Gets the Calendar.
        /// </summary>
        internal Calendar Calendar
        {
            get { return m_calendar; }
        }
        #endregion
        #region Property Outliers
        /// <summary>
        /// Gets the Outliers.
        /// </summary>
        internal Outliers Outliers
        {
            get { return m_outliers; }
        }
        #endregion
        #region Property PreAdjustment
        /// <summary>
        /// Gets the PreAdjustment.
        /// </summary>
        internal PreAdjustment PreAdjustment
        {
            get { return m_preadjust; }
        }
        #endregion
        #endregion


        #region Members (static, private)
        private static entry callback;

        /// <summary>
        /// The single session receiving native entries. Because it is static, starting a new
        /// session replaces the previous one.
        /// </summary>
        private static Results g_current;

        private static Boolean g_all;
        #endregion

        #region Members (private)
        private Int32 m_sz;
        private Int32 m_nf;
        private Models m_models;
        private Residuals m_residuals;
        private TramoArima m_tarima;
        private SeatsArima m_sarima;
        private Components m_stochastics;
        private Components m_finals;
        private Outliers m_outliers;
        private PreAdjustment m_preadjust;
        private Calendar m_calendar;
        private Regression m_reg;
        /// <summary>
        /// Stays false until a Log entry with a first value of 0.0 arrives.
        /// </summary>
        private bool m_log;
        #endregion
        
    }
    #endregion


}
