/*
 * Exposes a Hodrick-Prescott filter to COM by forwarding every member of IHodrickPrescott to one
 * wrapped analysis object, which holds both the settings and the last results. Settings are
 * written straight through, and seasonal adjustment specifications are converted between COM and
 * internal forms on each access. Process converts the COM series and runs the filter. The Series,
 * Trend and Cycle getters wrap whatever the wrapped object currently holds.
 */
using System.Runtime.InteropServices;

namespace TSSCom
{
    [ClassInterface(ClassInterfaceType.None)]
    [ComVisible(true)]
    [ComDefaultInterface(typeof(TSSCom.IHodrickPrescott))]
    public class HodrickPrescott : TSSCom.IHodrickPrescott
    {
        /// <summary>
        /// The only state of this class; every interface member reads or writes this single
        /// instance.
        /// </summary>
        CylaTec.TimeSeries.SimpleTS.Analysis.HodrickPrescott m_impl = 
            new CylaTec.TimeSeries.SimpleTS.Analysis.HodrickPrescott();

        #region IHodrickPrescott Members

        bool IHodrickPrescott.UsedDefaultLambda
        {
            get
            {
                return m_impl.UseDefaultLambda;
            }
            set
            {
                m_impl.UseDefaultLambda = value;
            }
        }

        double IHodrickPrescott.Lambda
        {
            get
            {
                return m_impl.Lambda;
            }
            set
            {
                m_impl.Lambda = value;
            }
        }

        bool IHodrickPrescott.Process(ITSData ts)
        {
            // If the COM series cannot be converted, the filter is not run and false is returned.
            CylaTec.TimeSeries.SimpleTS.Data.TSData data = TSData.Create(ts);
			if (data == null)
				return false;
			return m_impl.Process(data);
        }

        object IHodrickPrescott.SASpecification
        {
            get
            {
                // Gives a COM TramoSeats or X12 wrapper matching the internal spec's type, or null
                // when there is none or it is of another kind.
                return TSSComEx.Utilities.CreateSASpecification(m_impl.SASpecification);
            }
            set
            {
                // A value that is neither a TramoSeats nor an X12 COM specification becomes null
                // here.
                m_impl.SASpecification = TSSComEx.Utilities.CreateSASpecification(value);
            }
        }

        ITSData IHodrickPrescott.Series
        {
            get 
            {
                // Each read builds a new TSData wrapper; null until the wrapped object holds a
                // result.
                if (m_impl.Series != null)
                    return new TSData(m_impl.Series);
                return null;
            }
        }

        ITSData IHodrickPrescott.Trend
        {
            get 
            {
                if (m_impl.Trend != null)
                    return new TSData(m_impl.Trend);
                return null;
            }
        }

        ITSData IHodrickPrescott.Cycle
        {
            get 
            {
                if (m_impl.Cycle != null)
                    return new TSData(m_impl.Cycle);
                return null;
            }
        }

        #endregion
    }
}
