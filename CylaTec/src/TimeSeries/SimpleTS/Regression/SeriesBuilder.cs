/*
 * Holds optional preprocessing steps for a series: a constant, permanent and temporary prior
 * factors, units, a length-of-period adjustment and a log. It also holds an interpolator for
 * missing values. Transform interpolates first and then applies the forward steps in a fixed
 * order. BackTransformations builds the inverse steps needed for one decomposition component,
 * choosing which converses apply from whether the log is set and from the kind of component.
 * Copies share the same step objects rather than duplicating them.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

using CylaTec.TimeSeries.SimpleTS.Data;

namespace CylaTec.TimeSeries.SimpleTS.Regression
{
    public class SeriesBuilder : ICloneable
    {
        ConstTransformation m_const = null;
        TSDataTransformation m_pprior = null;
        TSDataTransformation m_tprior = null;
        ConstTransformation m_units = null;
        LenghOfPeriodTransformation m_adjust = null;
        LogTransformation m_log = null;
        /// <summary>
        /// Defaults to average interpolation; set it to null to make Transform skip interpolation.
        /// </summary>
        ITSDataInterpolator m_interpolator = new AverageInterpolator();

        #region ICloneable Members

        public SeriesBuilder() { }
        public SeriesBuilder(SeriesBuilder y)
        {
            // The copy refers to the same transformation instances, so changes made through a
            // shared instance affect both builders.
            m_pprior = y.m_pprior;
            m_tprior = y.m_tprior;
            m_const = y.m_const;
            m_units = y.m_units;
            m_adjust = y.m_adjust;
            m_log = y.m_log;
            m_interpolator = y.m_interpolator;
        }
        public object Clone()
        {
            return new SeriesBuilder(this);
        }

        #endregion

        /// <summary>
        /// Multiplicative field which represents the inverse of a unit scale.
        /// </summary>
        public double Unit
        {
            get
            {
                if (m_units != null)
                    return m_units.Value;
                // Without a units step, the unit is 1.
                return 1;
            }
        }

        /// <summary>
        /// Gets the raw transformation list object.
        /// </summary>
        public TSDataTransformationList Transformations
        {
            get
            {
                // Built anew on each access, in this order: constant, permanent prior, temporary
                // prior, period-length adjustment, units, log.
                TSDataTransformationList tf = new TSDataTransformationList();
                if (m_const != null)
                    tf.Add(m_const);
                if (m_pprior != null)
                    tf.Add(m_pprior);
                if (m_tprior != null)
                    tf.Add(m_tprior);
                if (m_adjust != null)
                    tf.Add(m_adjust);
                if (m_units != null)
                    tf.Add(m_units);
                if (m_log != null)
                    tf.Add(m_log);
                return tf;
            }
        }

        public TSDataTransformationList BackTransformations(ComponentType cmp, bool preadjust)
        {
            TSDataTransformationList lst = new TSDataTransformationList();
            bool log = (m_log != null);
            // Trend, Series and SeasonallyAdjusted are the components that receive constant and
            // additive-prior corrections.
            bool sadj = (cmp == ComponentType.Trend || cmp == ComponentType.Series || cmp == ComponentType.SeasonallyAdjusted);
            // In the log case, additive priors (Diff, Sum) are undone before the log, and
            // multiplicative ones (Product, Ratio) after it. For a Series with a Ratio prior and
            // preadjust, the list is log, adjustment, prior, units, constant.
            if (log)
            {
                if (sadj)
                {
                    if (preadjust && m_pprior != null)
                        if (m_pprior.Type == OperationType.Diff || m_pprior.Type == OperationType.Sum)
                            lst.Add(m_pprior.Converse);
                    lst.Add(m_log.Converse);
                    if (preadjust && m_adjust != null && cmp == ComponentType.Series)
                        lst.Add(m_adjust.Converse);
                    if (preadjust && m_pprior != null)
                        if (m_pprior.Type == OperationType.Product || m_pprior.Type == OperationType.Ratio)
                            lst.Add(m_pprior.Converse);
                    if (m_units != null)
                        lst.Add(m_units.Converse);
                    if (preadjust && m_const != null)
                        lst.Add(m_const.Converse);
                }
                else
                {
                    // Other components in the log case only undo the log; CalendarEffect also
                    // undoes the period-length adjustment.
                    lst.Add(m_log.Converse);
                    if (preadjust && m_adjust != null && cmp == ComponentType.CalendarEffect)
                        lst.Add(m_adjust.Converse);
                }
            }
            else
            {
                // Without the log, multiplicative priors are undone for every component and
                // additive ones only for sadj components. Units are always undone, and the
                // constant only for sadj components. The temporary prior is never undone here.
                if (preadjust && m_pprior != null)
                {
                    if (m_pprior.Type == OperationType.Product || m_pprior.Type == OperationType.Ratio)
                        lst.Add(m_pprior.Converse);
                    else if (sadj)
                        lst.Add(m_pprior.Converse);
                }
                if (m_units != null)
                    lst.Add(m_units.Converse);
                if (preadjust && m_const != null)
                    if (sadj)
                        lst.Add(m_const.Converse);
            }
            return lst;
        }

        public ConstTransformation Const
        {
            get { return m_const; }
            set { m_const = value; }
        }

        public TSDataTransformation PermanentPriorFactor
        {
            get { return m_pprior; }
            set { m_pprior = value; }
        }
        public TSDataTransformation TemporaryPriorFactor
        {
            get { return m_tprior; }
            set { m_tprior = value; }
        }
        public ConstTransformation Units
        {
            get { return m_units; }
            set { m_units = value; }
        }
        public LenghOfPeriodTransformation Adjust
        {
            get { return m_adjust; }
            set { m_adjust = value; }
        }
        public LogTransformation Log
        {
            get { return m_log; }
            set { m_log = value; }
        }

        /// <summary>
        /// Excluded from XML serialization; the Log property carries the same state.
        /// </summary>
        [XmlIgnore]
        public bool IsLog
        {
            get { return (m_log != null); }
            // Setting true creates a new LogTransformation, replacing any existing one.
            set { m_log = value ? new LogTransformation() : null; }
        }


        public ITSDataInterpolator Interpolator
        {
            get { return m_interpolator; }
            set { m_interpolator = value; }
        }

        /// <summary>
        /// Stops and returns false at the first step that fails; mpos is passed to the
        /// interpolator.
        /// </summary>
        public bool Transform(TSData data, System.Collections.Generic.List<int> mpos, LogJacobian ljacobian)
        {
            if (m_interpolator != null)
            {
                if (!m_interpolator.Interpolate(data, mpos))
                    return false;
            }

            if (!Transformations.Transform(data, ljacobian))
                return false;
            return true;
        }

        /// <summary>
        /// Same as the overload above but with no interpolation step.
        /// </summary>
        public bool Transform(TSData data, LogJacobian ljacobian)
        {
            if (!Transformations.Transform(data, ljacobian))
                return false;
            return true;
        }
    }
}
