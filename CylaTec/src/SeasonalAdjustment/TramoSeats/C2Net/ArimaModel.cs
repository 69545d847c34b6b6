/*
 * Receives TRAMO-SEATS model results through rentry methods, each taking an entry code, a pointer
 * to doubles and an element count. Models stores the numerator, denominator and variance of each
 * component model. TramoArima stores the regular and seasonal ARIMA coefficients with their
 * t-statistics, plus the mean and the differencing orders. SeatsArima stores bare coefficient
 * arrays, orders and a standard error. Each rentry returns true when it handles the code, and
 * false with its state unchanged otherwise.
 */
using CylaTec.TimeSeries.SimpleTS.Data;

namespace CylaTec.SeasonalAdjustment.TramoSeats.C2Net
{
    internal class Models
    {
        internal Model Trend;
        internal Model Seasonal;
        internal Model SeasonallyAdjusted;
        internal Model Irregular;
        internal Model Transitory;

        internal Models() { }
     
        /// <summary>
        /// Numerator codes fill a component's MA polynomial and denominator codes its AR
        /// polynomial, each taken through Results.Copy. Variance codes read only the first buffer
        /// element and ignore size. The irregular receives only a variance.
        /// </summary>
        internal unsafe bool rentry(EntryCode code, double* buffer, int size)
        {
            switch (code)
            {
            	case EntryCode.TrendNum :
                    Trend.MA = Results.Copy(buffer, size);
                    return true;

            	case EntryCode.TrendDen :
                    Trend.AR = Results.Copy(buffer, size);
                    return true;

            	case EntryCode.TrendVar :
                    Trend.Variance = (*buffer);
                    return true;

             	case EntryCode.SeasNum :
                    Seasonal.MA = Results.Copy(buffer, size);
                    return true;

            	case EntryCode.SeasDen :
                    Seasonal.AR = Results.Copy(buffer, size);
                    return true;

            	case EntryCode.SeasVar :
                    Seasonal.Variance = (*buffer);
                    return true;

             	case EntryCode.SANum :
                    SeasonallyAdjusted.MA = Results.Copy(buffer, size);
                    return true;

            	case EntryCode.SADen :
                    SeasonallyAdjusted.AR = Results.Copy(buffer, size);
                    return true;

            	case EntryCode.SAVar :
                    SeasonallyAdjusted.Variance = (*buffer);
                    return true;

             	case EntryCode.TransNum :
                    Transitory.MA = Results.Copy(buffer, size);
                    return true;

            	case EntryCode.TransDen :
                    Transitory.AR = Results.Copy(buffer, size);
                    return true;

            	case EntryCode.TransVar :
                    Transitory.Variance = (*buffer);
                    return true;
    
                case EntryCode.IrrVar:
                    Irregular.Variance = (*buffer);
                    return true;
            }
            return false;
        }
    }

    internal class TramoArima
    {
        /// <summary>
        /// Set by the Mean entry; true whenever the received value is nonzero.
        /// </summary>
        bool m_mean = false;

        /// <summary>
        /// Mean estimate and its t-statistic, filled by the Mu and TMu entries respectively.
        /// </summary>
        Coeff m_mu;
        /// <summary>
        /// Regular AR and MA coefficients. Each is null until received, or when the last received
        /// size was zero or negative, and P or Q then reports 0.
        /// </summary>
        Coeff[] m_phi;
        Coeff[] m_th;

        /// <summary>
        /// Seasonal counterparts of m_phi and m_th, reported through BP and BQ.
        /// </summary>
        Coeff[] m_bphi;
        Coeff[] m_bth;

        /// <summary>
        /// Regular and seasonal differencing orders, truncated from the received doubles.
        /// </summary>
        int m_d = 0;
        int m_bd = 0;

        internal TramoArima() { }

        internal bool HasMean { get { return m_mean; } }

        internal Coeff Mean { get { return m_mu; } }

        internal int P
        {
            get
            {
                if (m_phi != null)
                    return m_phi.Length;
                else
                    return 0;
            }
        }

        internal int D { get { return m_d; } }

        internal int Q
        {
            get
            {
                if (m_th != null)
                    return m_th.Length;
                else
                    return 0;
            }
        }

        internal int BP
        {
            get
            {
                if (m_bphi != null)
                    return m_bphi.Length;
                else
                    return 0;
            }
        }

        internal int BD { get { return m_bd; } }

        internal int BQ
        {
            get
            {
                if (m_bth != null)
                    return m_bth.Length;
                else
                    return 0;
            }
        }

        /// <summary>
        /// Expects idx from 0 to P - 1; the array is indexed directly.
        /// </summary>
        internal Coeff Phi(int idx)
        {
            return m_phi[idx];
        }

        internal Coeff Th(int idx)
        {
            return m_th[idx];
        }

        internal Coeff BPhi(int idx)
        {
            return m_bphi[idx];
        }

        internal Coeff BTh(int idx)
        {
            return m_bth[idx];
        }

        /// <summary>
        /// The array is kept when its length already equals n, so a value entry and a t-statistic
        /// entry of the same size fill the same coefficients. A different size replaces the array
        /// and drops what was stored. For example, Phi with size 2 followed by PhiTstat with size 2
        /// leaves both val and tstat set on two coefficients.
        /// </summary>
        private void allocphi(int n)
        {
            if (n <= 0)
            {
                m_phi = null;
                return;
            }
            if (m_phi == null || n != m_phi.Length)
                m_phi = new Coeff[n];
        }

        /// <summary>
        /// Same reuse-or-replace rule as allocphi, applied to the MA array; allocbphi and allocbth
        /// apply it to the seasonal arrays.
        /// </summary>
        private void allocth(int n)
        {
            if (n <= 0)
            {
                m_th = null;
                return;
            }
            if (m_th == null || n != m_th.Length)
                m_th = new Coeff[n];
        }
        
        private void allocbphi(int n)
        {
            if (n <= 0)
            {
                m_bphi = null;
                return;
            }
            if (m_bphi == null || n != m_bphi.Length)
                m_bphi = new Coeff[n];
        }

        private void allocbth(int n)
        {
            if (n <= 0)
            {
                m_bth = null;
                return;
            }
            if (m_bth == null || n != m_bth.Length)
                m_bth = new Coeff[n];
        }

        /// <summary>
        /// Coefficient codes write only the val or only the tstat part of each entry. A complete
        /// coefficient therefore needs both the value code and the matching Tstat code with the
        /// same size, in either order. Scalar codes read just the first buffer element.
        /// </summary>
        internal unsafe bool rentry(EntryCode code, double* buffer, int size)
        {
            switch (code)
            {
                case EntryCode.Phi:
                    allocphi(size);
                    for (int i = 0; i < size; i++)
                        m_phi[i].val = buffer[i];
                    return true;

                case EntryCode.Th:
                    allocth(size);
                    for (int i = 0; i < size; i++)
                        m_th[i].val = buffer[i];
                    return true;

                case EntryCode.BPhi:
                    allocbphi(size);
                    for (int i = 0; i < size; i++)
                        m_bphi[i].val = buffer[i];
                    return true;

                case EntryCode.BTh:
                    allocbth(size);
                    for (int i = 0; i < size; i++)
                        m_bth[i].val = buffer[i];
                    return true;

                case EntryCode.Mean :
                    // Any nonzero value marks the model as having a mean; zero clears it.
                    m_mean = !(0.0 == *buffer);
                    return true;

                case EntryCode.D :
                    // The cast truncates toward zero, so 1.0 gives 1.
                    m_d = (int)(*buffer);
                    return true;

                case EntryCode.PhiTstat :
                    allocphi(size);
                    for (int i = 0; i < size; i++)
                        m_phi[i].tstat = buffer[i];
                    return true;

                case EntryCode.ThTstat :
                    allocth(size);
                    for (int i = 0; i < size; i++)
                        m_th[i].tstat = buffer[i];
                    return true;

                case EntryCode.BPhiTstat :
                    allocbphi(size);
                    for (int i = 0; i < size; i++)
                        m_bphi[i].tstat = buffer[i];
                    return true;

                case EntryCode.BThTstat :
                    allocbth(size);
                    for (int i = 0; i < size; i++)
                        m_bth[i].tstat = buffer[i];
                    return true;

                case EntryCode.Mu :
                    m_mu.val = *buffer;
                    return true;

                case EntryCode.TMu :
                    m_mu.tstat = *buffer;
                    return true;

                case EntryCode.BD:
                    m_bd = (int)(*buffer);
                    return true;

            }
            return false;
        }
    }

    /// <summary>
    /// Unlike TramoArima, holds bare coefficient arrays without t-statistics. Every array entry
    /// replaces the stored array outright instead of reusing it.
    /// </summary>
    internal class SeatsArima
    {
        bool m_mean = false;
        /// <summary>
        /// Standard error set by the SeatsStdErr entry; 0 until received.
        /// </summary>
        double m_err = 0;

        double[] m_phi;
        double[] m_th;

        double[] m_bphi;
        double[] m_bth;

        int m_d = 0;
        int m_bd = 0;

        internal SeatsArima() { }

        internal bool HasMean { get { return m_mean; } }

        internal double StdErr { get { return m_err; } }

        internal double[] Phi { get { return m_phi; } }

        internal double[] Th { get { return m_th; } }

        internal double[] BPhi { get { return m_bphi; } }

        internal double[] BTh { get { return m_bth; } }

        internal int D { get { return m_d; } }

        internal int BD { get { return m_bd; } }
  
        internal unsafe bool rentry(EntryCode code, double* buffer, int size)
        {
            switch (code)
            {
                case EntryCode.SeatsPhi :
                    // Each array entry overwrites the stored array with what Results.Copy returns
                    // for size elements; scalar entries read only the first element.
                    m_phi = Results.Copy(buffer, size);
                    return true;

                case EntryCode.SeatsTh :
                    m_th = Results.Copy(buffer, size);
                    return true;

                case EntryCode.SeatsBPhi :
                    m_bphi = Results.Copy(buffer, size);
                    return true;

                case EntryCode.SeatsBTh:
                    m_bth = Results.Copy(buffer, size);
                    return true;

                case EntryCode.SeatsMean:
                    m_mean = !(0.0 == *buffer);
                    return true;

                case EntryCode.SeatsD:
                    m_d = (int)(*buffer);
                    return true;

                case EntryCode.SeatsBD:
                    m_bd = (int)(*buffer);
                    return true;

                case EntryCode.SeatsStdErr:
                    m_err = *buffer;
                    return true;
            }
            return false;
        }
    }
}
