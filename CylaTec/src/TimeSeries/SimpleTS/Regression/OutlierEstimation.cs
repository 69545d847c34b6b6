/*
 * Holds two kinds of regression result: an estimated value for a missing observation, with its
 * position and Ser, and a coefficient estimate tied to an outlier.
 */
using System;
using CylaTec.Eco.Regression;
using CylaTec.TimeSeries.SimpleTS.Data;

namespace CylaTec.TimeSeries.SimpleTS.Regression {
    public class MissingValueEstimation {
        private double m_value;
        private double m_ser;
        private TSPeriod m_position;
        
        public MissingValueEstimation() {}
        
        public MissingValueEstimation(TSPeriod pos, double val, double ser) {
            m_position = pos;
            m_value = val;
            m_ser = ser;
        }

        public double Value {
            get {
                return m_value;
            }
            set {
                m_value = value;
            }
        }
          
        public double Ser {
            get {
                return m_ser;
            }
            set {
                m_ser = value;
            }
        }
          
        public TSPeriod Position {
            get {
                return m_position;
            }
            set {
                m_position = value;
            }
        }
    }

    public class OutlierEstimation : CoefficientEstimation {
        private TSPeriod m_position;
        private OutlierType m_code;

        public OutlierEstimation() {}

        /// <summary>
        /// Copies the coefficient estimate through the base constructor and keeps only the
        /// outlier's position and type, not the outlier object itself.
        /// </summary>
        public OutlierEstimation(CoefficientEstimation e, IOutlierVariable outlier) : base(e) {
            m_position = outlier.Position;
            m_code = outlier.Type;
        }

        /// <summary>
        /// Builds a new OutlierDefinition from the stored position and type on each access.
        /// </summary>
        public OutlierDefinition Outlier {
            get {
                return new OutlierDefinition(m_position,m_code);
            }
        }
    }
}
