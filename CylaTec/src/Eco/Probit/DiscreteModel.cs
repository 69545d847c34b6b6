/*
 * Fits a binary-response model by maximum likelihood, where the probability that y is nonzero is a
 * distribution function of a row of X times the coefficients. Process stores y and X in fields
 * that every probability, likelihood and derivative method then reads. It takes least squares
 * estimates as starting values and lets an L-BFGS minimizer search the negated log-likelihood
 * through LLFn. DiscreteModelEvaluation is one coefficient point exposing value, gradient and
 * Hessian with flipped signs, and DLLFn passes that gradient to the minimizer.
 */
using System;
using System.Collections.Generic;
using CylaTec.Data;
using CylaTec.Maths.RealFunctions;
using CylaTec.Maths.Matrices;

namespace CylaTec.Eco.Probit
{
    public class DiscreteModel
    {
        public DiscreteModel(ICumulativeDistributionFunction fn)
        {
            m_fn = fn;
        }

        /// <summary>
        /// Replaces the stored data, so later calls to Probabilities and the likelihood methods use
        /// y and X from the latest call. Returns null when the minimizer reports failure; otherwise
        /// it returns the evaluation at the minimum of the negated log-likelihood.
        /// </summary>
        public DiscreteModelEvaluation Process(Int32[] y, Matrix X)
        {
            m_y = y;
            m_x = X;
            double[] c0 = Initialize();
            LLFn fn = new LLFn (this);
            if (!minimizer.Minimize (fn, new DiscreteModelEvaluation (this, new ParametersSet (c0))))
                return null;
            return (DiscreteModelEvaluation) minimizer.Result;
        }

        /// <summary>
        /// Each row of X dotted with c gives an index, and the distribution function turns it into
        /// the probability that the matching y is nonzero.
        /// </summary>
        public double[] Probabilities (RC c)
        {
            double[] result = new double[m_x.RowsCount];
            RCIterator it = m_x.Rows ();
            do
            {
                double index = it.Current.Dot (c);
                result[it.Position] = m_fn.Cdf (index);
            } while (it.Next ());
            return result;
        }

        public double LogLikelihood(RC c)
        {
            RCIterator it = m_x.Rows();
            double result = 0;
            do
            {
                double index = it.Current.Dot (c);
                // make it more stable
                double cpf = m_fn.Cdf (index);
                // When the distribution function yields NaN, the sign of the index picks the
                // limit: 0 for a negative index and 1 otherwise.
                if (double.IsNaN (cpf))
                {
                    if (index < 0)
                        cpf = 0;
                    else
                        cpf = 1;
                }
                int y = m_y[it.Position];
                // Any nonzero y counts as a success and adds log F, while a zero adds log(1 - F);
                // a log of zero is replaced by -999 for that row. For example, with Logit and
                // index 0, F = 0.5, so either case adds about -0.693.
                if (y != 0)
                    if (cpf == 0)
                        result += -999;
                    else
                        result += Math.Log (cpf);
                else
                    if (cpf == 1)
                        result += -999;
                    else
                        result += Math.Log (1.0 - cpf);
            } while (it.Next());
            return result;
        }

        public ICumulativeDistributionFunction CumulativeDistributionFunction
        {
            get
            {
                return m_fn;
            }
        }

        /// <summary>
        /// This is the partial derivative with respect to coefficient i. Each row adds f * x_i / F
        /// when y is nonzero and subtracts f * x_i / (1 - F) when y is zero, where f is dCdf of the
        /// index.
        /// </summary>
        public double DLogLikelihood(RC c, int i)
        {
            RCIterator it = m_x.Rows();
            double result = 0;
            do
            {
                double index = it.Current.Dot (c);
                double cpf = m_fn.Cdf (index);
                double dcpf = m_fn.dCdf (index);
                int y = m_y[it.Position];
                if (y != 0)
                    result += dcpf * it.Current[i] / cpf;
                else
                    result -= dcpf * it.Current[i] / (1.0 - cpf);
            } while (it.Next());
            return result;
        }

        /// <summary>
        /// Computes every partial derivative of DLogLikelihood in one pass by adding each row
        /// scaled by f / F or by -f / (1 - F).
        /// </summary>
        public double[] LogLikelihoodGradient(RC c)
        {
            double[] result = new double[c.Length];
            RC r = new RC (result);
            RCIterator it = m_x.Rows();
            do
            {
                double index = it.Current.Dot (c);
                double cpf = m_fn.Cdf (index);
                double dcpf = m_fn.dCdf (index);
                int y = m_y[it.Position];
                if (y != 0)
                    r.AddAY (dcpf/cpf, it.Current);
                else
                    r.AddAY (-dcpf/(1.0-cpf), it.Current);
            } while (it.Next());
            return result;
        }


        public Matrix LogLikelihoodHessian(RC c)
        {
            Matrix result = new Matrix (c.Length, c.Length);
            RCIterator it = m_x.Rows();
            do
            {
                RC X = it.Current;
                Matrix m = new Matrix ();
                m.CR (it.Current);
                double index = it.Current.Dot (c);
                double cpf = m_fn.Cdf (index);
                double cpfc = 1.0 - cpf;
                double dcpf = m_fn.dCdf (index);
                double d2cpf = m_fn.d2Cdf (index);
                int y = m_y[it.Position];
                // The weights are the second derivatives of log F and of log(1 - F) with respect
                // to the index. They are (F f' - f^2) / F^2 for a nonzero y and -((1 - F) f' +
                // f^2) / (1 - F)^2 for a zero.
                if (y != 0)
                    result.AddAY ((cpf*d2cpf - dcpf*dcpf)/(cpf*cpf), m);
                else
                    result.AddAY (-(cpfc*d2cpf + dcpf*dcpf)/(cpfc*cpfc), m);
            } while (it.Next());
            return result;
        }

        public Int32[] Y
        {
            get
            {
                return m_y;
            }
        }

        public Matrix X
        {
            get
            {
                return m_x;
            }
        }

        /// <summary>
        /// Starting values are the least squares coefficients from regressing y, converted to
        /// doubles, on the columns of X. Subclasses can override this to supply other starting
        /// values.
        /// </summary>
        protected virtual double[] Initialize()
        {
            double[] d = new double[m_y.Length];
            for (int i=0; i<d.Length; ++i)
                d[i] = m_y[i];

            CylaTec.Eco.Regression.Ols reg = new CylaTec.Eco.Regression.Ols ();
            CylaTec.Eco.Regression.RegModel rm = new CylaTec.Eco.Regression.RegModel ();
            rm.Y = d;
            RCIterator it = m_x.Columns ();
            do
            {
                double[] x = new double[m_x.RowsCount];
                it.Current.CopyTo (x, 0);
                rm.AddX (x);
            } while (it.Next ());
            reg.Process (rm);
            return reg.Likelihood.B;
        }

        private ICumulativeDistributionFunction m_fn;

        /// <summary>
        /// Each model keeps its own minimizer; Process reads its Result only after Minimize returns
        /// true.
        /// </summary>
        private IRealFunctionMinimizer minimizer = new CylaTec.Maths.RealFunctions.LBFGS.LBFGSMinimizer ();
        private int[] m_y;
        private Matrix m_x;
    }

    /// <summary>
    /// Holds one coefficient vector and exposes the negated log-likelihood and its derivatives at
    /// that point, which is the quantity the minimizer drives down.
    /// </summary>
    public class DiscreteModelEvaluation : IRealFunctionInstance
    {
        public DiscreteModelEvaluation(DiscreteModel model, IRParametersSet p)
        {
            m_model = model;
            m_c = new ParametersSet (p);
        }

        public DiscreteModel Model
        {
            get
            {
                return m_model;
            }
        }

        /// <summary>
        /// Recomputed on every read as the log-likelihood gradient with each sign flipped.
        /// </summary>
        public Double[] Gradient
        {
            get
            {
                double[] gl = m_model.LogLikelihoodGradient (m_c.ToRC ());
                for (int i=0; i<gl.Length; ++i)
                {
                    gl [i] = -gl [i];
                }
                return gl;
            }
        }

        public Matrix Hessian
        {
            get
            {
                // Sign flipped to match Value and Gradient, which are of the negated log-likelihood.
                Matrix h = m_model.LogLikelihoodHessian (m_c.ToRC ());
                Matrix result = new Matrix (h.RowsCount, h.ColumnsCount);
                result.AddAY (-1.0, h);
                return result;
            }
        }

        public IRParametersSet Parameters
        {
            get
            {
                return m_c;
            }
        }

        public Double[] Probabilities
        {
            get
            {
                return m_model.Probabilities (m_c.ToRC ());
            }
        }


        public Double Value
        {
            get
            {
                return calc ();
            }
        }

        /// <summary>
        /// NaN marks the value as not yet computed, so the log-likelihood is evaluated once per
        /// instance. If the log-likelihood is itself NaN, it is evaluated again on each read.
        /// </summary>
        private double calc()
        {
            if (double.IsNaN (m_f))
                m_f = -m_model.LogLikelihood(m_c.ToRC());
            return m_f;
        }


        private double m_f = double.NaN;
        private ParametersSet m_c;
        private Matrix m_hessian;
        private DiscreteModel m_model;
    }



    /// <summary>
    /// Adapts the model to the minimizer. It reports a domain with one parameter per column of X,
    /// creates an evaluation for each trial coefficient vector and supplies the derivatives.
    /// </summary>
    class LLFn : IRealFunction
    {
        internal LLFn(DiscreteModel model)
        {
            m_model = model;
        }

        public IParametersDomain Domain
        {
            get
            {
                return new DefaultDomain (m_model.X.ColumnsCount, 0.000001);
            }
        }

        public IRealFunctionDerivatives Derivatives(IRealFunctionInstance point)
        {
            return new DLLFn ((DiscreteModelEvaluation) point);
        }

        public IRealFunctionInstance Evaluate(IRParametersSet parameters)
        {
            return new DiscreteModelEvaluation (m_model, parameters);
        }

        private DiscreteModel m_model;
     }

    class DLLFn : IRealFunctionDerivatives
    {
        /// <summary>
        /// The gradient is computed once at construction, so later reads return the stored array
        /// without recomputing it.
        /// </summary>
        internal DLLFn(DiscreteModelEvaluation eval)
        {
            m_g = eval.Gradient;
        }


        #region IRealFunctionDerivatives Members

        public double[] Gradient
        {
            get
            {
                return m_g;
            }
        }

        public Matrix Hessian
        {
            get
            {
                // Only the gradient reaches the minimizer; asking for a Hessian here throws.
                throw new NotSupportedException();
            }
        }

        #endregion

        private double[] m_g;
    }
}
