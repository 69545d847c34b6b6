/*
 * Wraps the library's change-of-regime value, a regime type plus a day, for COM callers,
 * converting between COM DateTime and the library Day type. The two static Create methods convert
 * in each direction and map null to null. The COM-facing properties read and write the wrapped
 * instance directly, so changes show in any library object passed in through the internal
 * constructor.
 */
using System;
using CylaTec.TimeSeries.SimpleTS.Regression;
using System.Runtime.InteropServices;
using CylaTec.TimeSeries;

namespace TSSCom
{
    [ComVisible(true)]
    [ComDefaultInterface(typeof(IChangeOfRegime))]
	[ClassInterface(ClassInterfaceType.None)]
	public class ChangeOfRegime : IChangeOfRegime
    {
        private CylaTec.TimeSeries.SimpleTS.Regression.ChangeOfRegime m_instance;

        /// <summary>
        /// Builds a new library object from the COM interface's regime and date; a null regime
        /// gives null.
        /// </summary>
        public static CylaTec.TimeSeries.SimpleTS.Regression.ChangeOfRegime Create(IChangeOfRegime regime)
        {
            if (regime == null)
                return null;
            return new CylaTec.TimeSeries.SimpleTS.Regression.ChangeOfRegime(regime.Regime, new Day(regime.Date));
        }
        internal static ChangeOfRegime Create(CylaTec.TimeSeries.SimpleTS.Regression.ChangeOfRegime regime)
        {
            if (regime == null)
                return null;
            return new ChangeOfRegime(regime);
        }

        public ChangeOfRegime()
        {
            // A fresh COM object starts as ZeroStarted on today's date, so both properties are
            // valid before either is set.
            m_instance = new CylaTec.TimeSeries.SimpleTS.Regression.ChangeOfRegime(ChangeOfRegimeType.ZeroStarted, Day.Today);
        }
        internal ChangeOfRegime(CylaTec.TimeSeries.SimpleTS.Regression.ChangeOfRegime instance)
        {
            m_instance = instance;
        }
        #region IChangeOfRegime Members

        ChangeOfRegimeType IChangeOfRegime.Regime
        {
            get
            {
                return m_instance.Regime;
            }
            set
            {
                m_instance.Regime = value;
            }
        }

        DateTime IChangeOfRegime.Date
        {
            get
            {
                return m_instance.Day.ToDateTime();
            }
            set
            {
                m_instance.Day = new CylaTec.TimeSeries.Day(value);
            }
        }

        #endregion
    }
}
