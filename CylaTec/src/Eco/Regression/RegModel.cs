using System;
using System.Collections.Generic;
using CylaTec.Data;
using CylaTec.Maths.Matrices;

namespace CylaTec.Eco.Regression
{
    /// <summary>
    /// Declaration of a regression model including the Y ariable and the X side variables
    /// </summary>
    public class RegModel : ICloneable
    {
        //Y variable
        private double[] m_y;
        //Covariate, x
        private List<double[]> m_x;

        #region constructors
        /// <summary>
        /// Constructor of an empty model. A X side can be added afterwards
        /// </summary>
        public RegModel()
        {
            m_x = new List<double[]>();
        }

        /// <summary>
        /// Copy constructor from a model. The clone is then returned as
        /// an Object by the ICloneable interface
        /// </summary>
        /// <param name="reg">The model to clone</param>
        public RegModel(RegModel reg)
        {
            //Y doesn't change
            m_y = reg.m_y;
            // The covariate list is copied but the arrays are not. Editing a covariate array, or
            // Y, affects both models, while adding or removing covariates does not.
            m_x = new List<double[]>(reg.m_x);
        }
        #endregion

        #region Public properties
        /// <summary>
        /// Accessor to the Y value of the model
        /// </summary>
        public double[] Y
        {
            get { return m_y; }
            set { m_y = value; }
        }

        /// <summary>
        /// Adds the X variable to the model
        /// </summary>
        /// <param name="x">A variable of length the number of observation in Y</param>
        public void AddX(double[] x)
        {
            m_x.Add(x);
        }

        /// <summary>
        /// Inserting a covariate at position pos
        /// </summary>
        /// <param name="pos"></param>
        /// <param name="x"></param>
        public void InsertX(int pos, double[] x)
        {
            m_x.Insert(pos, x);
        }

        /// <summary>
        /// Removing a incovariate at position idx
        /// </summary>
        /// <param name="idx"></param>
        public void RemoveX(int idx)
        {
            m_x.RemoveAt(idx);
        }

        /// <summary>
        /// Removing n covariates starting at position i0
        /// </summary>
        /// <param name="i0">Starting position</param>
        /// <param name="n">Number of covariates to remove</param>
        public void RemoveX(int i0, int n)
        {
            m_x.RemoveRange(i0, n);
        }

        /// <summary>
        /// Adds a constant to the model, as X side variable. An arror is thrown
        /// otherwise
        /// </summary>
        /// <exception cref="EcoException">See description</exception>
        public void AddConstant()
        {
            if (m_y == null)
                throw new EcoException("Y should be initialized");
            // The constant column takes the current Y length. Y must therefore be set first, and
            // changing Y afterwards does not resize it.
            double[] x = new double[m_y.Length];
            for (int i = 0; i < x.Length; i++)
                x[i] = 1.0;
            m_x.Add(x);
        }

        /// <summary>
        /// Indexor of the Xable model. Properties aren't supported, so when adding or removing a
        /// covariate into a model, a constant has to stay into the model at all times. So AddConstant
        /// first and validate that this constant is at position 0 with an <see cref="RC"/> enumerator
        /// </summary>
        /// <param name="idx"></param>
        /// <returns>the idx'th covariate into the model</returns>
        public double[] X(int idx)
        {
            return m_x[idx];
        }

        /// <summary>
        /// Totaly clear the X sides
        /// </summary>
        public void ClearX()
        {
            m_x.Clear();
        }

        /// <summary>
        /// Returns the number of covariates into the model
        /// </summary>
        public int XCount { get { return m_x.Count; } }

        /// <summary>
        /// Returns the number of observations into the Y side variable
        /// </summary>
        public int ObsCount { get { return m_y.Length; } }

        /// <summary>
        /// Returns the number of covariates into the model
        /// </summary>
        public int VarsCount { get { return m_x.Count; } }

        /// <summary>
        /// Gets the idx'th covariates as a <see cref="RC"/> enumerator.
        /// </summary>
        /// <param name="idx">The covariate position</param>
        /// <returns>An enumerator of <see cref="RC"/> of  the part to enumerate</returns>
        internal RC Item(int idx)
        {
            double[] v = m_x[idx];
            // A null covariate gives a default RC rather than throwing. What an operation on that
            // RC then does depends on RC.
            if (v == null)
                return default(RC);
            return new RC(v);
        }

        /// <summary>
        /// Computes a the residual follilwing an OLS estimation of a regression model
        /// Here there is no statistical test. Only computing of residual.
        /// </summary>
        /// <param name="b">The coefficient computed that should best meet the model</param>
        /// <returns>Residual <c>Y - X b</c></returns>
        public double[] CalcRes(double[] b)
        {
            //no betas no residual
            if (b == null || m_y == null)
                return m_y;

            //Y length
            int len = m_y.Length;
            if (len == 0)
                return null;

            //Y - X b
            double[] u = (double[])m_y.Clone();
            RC ru = new RC(u);

            //all covariates
            for (int i = 0; i < m_x.Count; ++i)
            {
                //t = -beta_i
                double t = -b[i];
                //u = -beta_i * X(i) + u
                ru.AddAY(t, Item(i));
            }
            return u;
        }

        /// <summary>
        /// Gets the variables of this regression model
        /// </summary>
        /// <returns></returns>
        public Matrix Variables()
        {
            int cols = VarsCount;
            int obs = ObsCount;
            // A model without covariates or without observations gives null, not an empty matrix.
            // ObsCount throws if Y was never set.
            if (cols == 0 || obs == 0)
                return null;

            Matrix m = new Matrix(obs, cols);
            RCIterator rm = m.Columns();
            for (int i = 0; i < m_x.Count; ++i)
            {
                // Each covariate fills one column in insertion order. Covariates are assumed to
                // have ObsCount values.
                rm.Current.Copy(Item(i));
                rm.Next();
            }
            return m;
        }
        #endregion

        #region ICloneable Members
        /// <summary>
        /// Clone method. Clones by creating a new object and pointing shallow copies
        /// of Y and covariates
        /// </summary>
        /// <returns>This model</returns>
        public object Clone()
        {
            return new RegModel(this);
        }
        #endregion
    }
}
