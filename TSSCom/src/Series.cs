/*
 * Wraps a regression series for COM callers. It holds the original data plus a SeriesBuilder with
 * the transformation settings: constant, adjustment, temporary and permanent prior factors, units,
 * log and interpolation. Create builds a library series from any ISeries by converting each
 * property in turn. The two CreateInterpolator overloads map between the COM interpolation objects
 * and the library interpolators. Getters wrap builder settings in new COM objects and return null
 * when a setting is absent, while setters convert the value and store it in the builder.
 */
using System.Runtime.InteropServices;
using CylaTec.TimeSeries.SimpleTS.Data;
using CylaTec.TimeSeries.SimpleTS.Regression;

namespace TSSCom
{
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None)]
    [ComDefaultInterface(typeof(ISeries))]
    public class Series : ISeries
    {
        /// <summary>
        /// Checks for average interpolation first and then constant interpolation. Average
        /// interpolation carries no settings, and constant interpolation passes its Value. Any
        /// other object, including null, yields null.
        /// </summary>
        internal static ITSDataInterpolator CreateInterpolator(object obj)
        {
            IAverageInterpolation  ai = obj as IAverageInterpolation;
            if (ai != null)
                return new AverageInterpolator();
            IConstInterpolation  ci = obj as IConstInterpolation ;
            if (ci != null)
                return new ConstInterpolator(ci.Value);
            return null;
        }

        /// <summary>
        /// The reverse mapping; null or an unrecognized interpolator type yields null.
        /// </summary>
        internal static object CreateInterpolator(ITSDataInterpolator interp)
        {
            if (interp == null)
                return null;
            AverageInterpolator ai = interp as AverageInterpolator;
            if (ai != null)
                return new AverageInterpolation();
            ConstInterpolator ci = interp as ConstInterpolator;
            if (ci != null)
                return new ConstInterpolation(ci);
            return null;
        }

        /// <summary>
        /// Returns null when the original data cannot be converted. The interpolator is assigned
        /// only when it is recognized, so otherwise the builder keeps its own. The other settings
        /// are assigned unconditionally, so each Create helper decides what a missing value
        /// becomes.
        /// </summary>
        internal static CylaTec.TimeSeries.SimpleTS.Regression.Series Create(ISeries s)
        {
            CylaTec.TimeSeries.SimpleTS.Data.TSData td = TSData.Create(s.OriginalSeries);
            if (td == null)
                return null;
            CylaTec.TimeSeries.SimpleTS.Regression.Series y = new CylaTec.TimeSeries.SimpleTS.Regression.Series(td);
            ITSDataInterpolator di  = CreateInterpolator(s.Interpolation);
            if (di != null)
                y.Builder.Interpolator = di;
            y.Builder.Const = ConstantAdjustment.Create(s.Const);
            y.Builder.Adjust = AdjustTransformation.Create(s.Adjust);
            y.Builder.TemporaryPriorFactor = PriorFactor.Create (s.TemporaryPrior);
            y.Builder.PermanentPriorFactor = PriorFactor.Create(s.PermanentPrior);
            y.Builder.Units = Units.Create(s.Units);
            y.Builder.Log = LogTransformation.Create(s.Log);
            return y;
        }
        CylaTec.TimeSeries.SimpleTS.Regression.Series m_instance;
        public Series()
        {
            m_instance = new CylaTec.TimeSeries.SimpleTS.Regression.Series();
        }
        public Series(CylaTec.TimeSeries.SimpleTS.Regression.Series y)
        {
            m_instance = y;
        }
        #region ISeries Members

        ITSData ISeries.OriginalSeries
        {
            get
            {
                return new TSData(m_instance.OriginalData);
            }
            // The builder is read from the old series before it is replaced and then attached to
            // the new one, so all transformation settings survive a change of data. td is passed
            // on as converted, even when conversion yields null.
            set
            {
                CylaTec.TimeSeries.SimpleTS.Data.TSData td = TSData.Create(value);
                SeriesBuilder builder = m_instance.Builder;
                m_instance = new CylaTec.TimeSeries.SimpleTS.Regression.Series(td);
                m_instance.Builder = builder;
            }
        }

        /// <summary>
        /// Returns null when the library has no transformed data.
        /// </summary>
        ITSData ISeries.TransformedSeries
        {
            get
            {
                CylaTec.TimeSeries.SimpleTS.Data.TSData td = m_instance.TransformedData;
                if (td == null)
                    return null;
                return new TSData(td);
            }
        }

        bool ISeries.IsLogTransformed
        {
            get
            {
                return m_instance.Builder.IsLog;
            }
        }

        IConstantAdjustment ISeries.Const
        {
            get
            {
                ConstTransformation ct = m_instance.Builder.Const;
                if (ct == null)
                    return null;
                return new ConstantAdjustment(ct);
            }
            set
            {
                m_instance.Builder.Const = ConstantAdjustment.Create(value);
            }
        }

        /// <summary>
        /// A unit of 1.0 means no scaling. The getter reports it as null, and the setter stores
        /// null for a null value or 1.0. Any other value, for example 1000, is stored as a ratio
        /// transformation and read back through Builder.Unit.
        /// </summary>
        IUnits ISeries.Units
        {
            get
            {
                double u = m_instance.Builder.Unit;
                if (u == 1.0)
                    return null;
                return new Units(u);
            }
            set
            {
                if (value == null || value.Units == 1.0)
                    m_instance.Builder.Units = null;
                else
                    m_instance.Builder.Units = ConstTransformation.Ratio(value.Units);
            }
        }

        /// <summary>
        /// Typed as object because the two COM interpolation kinds are separate interfaces. Setting
        /// an unrecognized object stores null and clears the interpolator.
        /// </summary>
        object ISeries.Interpolation
        {
            get
            {
                return CreateInterpolator(m_instance.Builder.Interpolator);
            }
            set
            {
                m_instance.Builder.Interpolator = CreateInterpolator(value);
            }
        }

        /// <summary>
        /// Both prior factor properties return null when the builder has none and convert through
        /// PriorFactor.Create when set.
        /// </summary>
        IPriorFactor ISeries.TemporaryPrior
        {
            get {
                if (m_instance.Builder.TemporaryPriorFactor != null)
                    return new PriorFactor(m_instance.Builder.TemporaryPriorFactor);
                return null;
                
             }
            set {m_instance.Builder.TemporaryPriorFactor = PriorFactor.Create(value);  }
        }

        IPriorFactor ISeries.PermanentPrior
        {
            get
            {
                if (m_instance.Builder.PermanentPriorFactor != null)
                    return new PriorFactor(m_instance.Builder.PermanentPriorFactor);
                return null;
            }
            set {m_instance.Builder.PermanentPriorFactor = PriorFactor.Create(value);  }
        }

        IAdjustTransformation ISeries.Adjust
        {
            get 
            {
                if (m_instance.Builder.Adjust != null)
                    return new AdjustTransformation(m_instance.Builder.Adjust);
                return null;
            }
            set { m_instance.Builder.Adjust = AdjustTransformation.Create(value);  }
        }

        /// <summary>
        /// The getter reads only the builder's IsLog flag and returns a fresh, stateless
        /// LogTransformation when it is true.
        /// </summary>
        ILogTransformation ISeries.Log
        {
            get
            {
                if (!m_instance.Builder.IsLog)
                    return null;
                return new LogTransformation();
            }
            set { m_instance.Builder.Log = LogTransformation.Create(value); }
        }

        
        #endregion
    }
}
