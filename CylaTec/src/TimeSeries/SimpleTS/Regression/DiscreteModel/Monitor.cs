/*
 * Fits a discrete-choice model of a transformed series on deterministic regressors. Process
 * discretizes the input with Transformation and aligns it with the regressors over the
 * intersection of their domains. It then normalizes each regressor column and passes y and X to a
 * new DiscreteModel built with CumulativeDistributionFunction, which is Logit unless replaced.
 * EstimationDomain, Model and Evaluation hold the results of the last call.
 */
using System;
using System.Collections.Generic;
using CylaTec.TimeSeries.SimpleTS.Data;
using CylaTec.Eco.Probit;
using CylaTec.Maths.Matrices;
using CylaTec.Data;

namespace CylaTec.TimeSeries.SimpleTS.Regression.DiscreteModel
{
    public class Monitor
    {
        public Monitor()
        {
        }

        public ICumulativeDistributionFunction CumulativeDistributionFunction
        {
            get
            {
                return m_fn;
            }
            set
            {
                m_fn = value;
            }
        }

        /// <summary>
        /// Transformation must be assigned first, as none is set by default. Returns false, before
        /// any model is built, when the discrete series cannot be made, the frequencies differ, or
        /// the common domain has fewer periods than regressors.
        /// </summary>
        public bool Process(TSData s, DeterministicComponent cmp)
        {
            DiscreteTSData dts = m_transform.Transform (s);
            if (dts == null)
                return false;
            TSDomain dom = cmp.Domain;
            TSDomain dom2 = dts.Domain;
            // Regressors without their own domain take the discrete series' domain, so the
            // intersection is that domain.
            if (dom == null)
                dom = dom2;
            if (dom.Frequency != dom2.Frequency)
                return false;
            m_domain = dom.Intersection (dom2);
            if (m_domain.Length < cmp.VariablesCount)
                return false;

            // create matrix
            Matrix x = new Matrix (m_domain.Length, cmp.VariablesCount);
            IList<RC> l = cmp.All().RCData (m_domain);
            AbsMeanNormalizer amn = new AbsMeanNormalizer();

            RCIterator it = x.Columns();
            do
            {
                // Columns follow the order of the list from cmp.All(), so column j of X holds
                // normalized regressor j.
                amn.Process(l[it.Position]);
                it.Current.Copy (new RC (amn.NormalizedData));
            } while (it.Next ());

            // create y
            Int32[] y = new Int32[m_domain.Length];
            // Aligns y with the rows of X. If the discrete series starts two periods before the
            // common domain, idx is 2 and y[0] = dts[2].
            int idx = dts.Domain.Search (m_domain.Start);
            for (int i=0; i<y.Length; ++i)
                y [i] = dts [idx + i];

            m_model = new CylaTec.Eco.Probit.DiscreteModel (m_fn);
            // A null evaluation from the fit makes Process return false, while Model still holds
            // the newly built model.
            m_eval = m_model.Process (y, x);
            return (m_eval != null);
        }

        public TSDomain EstimationDomain
        {
            get
            {
                return m_domain;
            }
        }

        public CylaTec.Eco.Probit.DiscreteModel Model
        {
            get
            {
                return m_model;
            }
        }

        public DiscreteModelEvaluation Evaluation
        {
            get
            {
                return m_eval;
            }
        }

        public IDiscreteTSTransformation Transformation
        {
            get
            {
                return m_transform;
            }
            set
            {
                m_transform = value;
            }
        }

        public TSDomain m_domain;
        private ICumulativeDistributionFunction m_fn = new Logit ();
        private CylaTec.Eco.Probit.DiscreteModel m_model;
        private DiscreteModelEvaluation m_eval;
        private IDiscreteTSTransformation m_transform;
    }
}
