/*
 * Wraps the library exponential transformation for COM callers, applying it to ITSData and
 * offering a log transformation as its converse. Create ignores the content of the object passed
 * in: a non-null argument yields a fresh library transformation, and null yields null.
 */
using System.Runtime.InteropServices;

using CylaTec.Arima;
using CylaTec.TimeSeries.SimpleTS.Data;
using CylaTec.TimeSeries.SimpleTS.Regression;
using CylaTec.SArima;

namespace TSSCom
{
    /// <summary>
    /// Exponential transformation of a series.
    /// </summary>

    [ComVisible(true)] 
   [ClassInterface(ClassInterfaceType.None)] 
  [ComDefaultInterface(typeof(IExpTransformation))] 
    public class ExpTransformation : IExpTransformation
    {
        internal static CylaTec.TimeSeries.SimpleTS.Regression.ExpTransformation Create(IExpTransformation fn)
        {
            if (fn == null) 
                return null;
            return new CylaTec.TimeSeries.SimpleTS.Regression.ExpTransformation();
        }
        CylaTec.TimeSeries.SimpleTS.Regression.ExpTransformation m_instance;
        public ExpTransformation()
        {
            m_instance = new CylaTec.TimeSeries.SimpleTS.Regression.ExpTransformation();
        }
        public ExpTransformation(CylaTec.TimeSeries.SimpleTS.Regression.ExpTransformation exp)
        {
            m_instance = exp;
        }
        #region ITSDataTransformation Members
        /// <summary>
        /// Converts the input to library data and returns null if that fails. It then transforms
        /// the converted data with a null LogJacobian and wraps it in a new TSData on success. It
        /// returns null when the library Transform reports false.
        /// </summary>
        ITSData ITSDataTransformation.Transform(ITSData data)
        {
            CylaTec.TimeSeries.SimpleTS.Data.TSData td = TSData.Create(data);
            if (td == null)
                return null;
            if (m_instance.Transform(td, (LogJacobian)null))
                return new TSData(td);
            return null;
        }

        /// <summary>
        /// Builds a new LogTransformation on every read.
        /// </summary>
        ITSDataTransformation ITSDataTransformation.Converse
        {
            get { return new LogTransformation(); }
        }
        #endregion
    }
}
