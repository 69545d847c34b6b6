/*
 * Adjusts a series to agree with the targets y, starting from the optional preliminary series z,
 * or from zeros when z is empty. The inverse of m_sum.BAB(m_var) weights the discrepancies. A
 * common level lambda is removed from every element first, and the remaining gap is then spread
 * back through m_var.V. Both classes run the same steps, and Process must succeed before Result is
 * read.
 */
using System;
using CylaTec.Data;
using CylaTec.Maths.Matrices;

namespace CylaTec.Benchmarking.Cholette
{
    public class CholetteMethod
    {
        private ISummation m_sum;
        private IVariance m_var;
        private double[] m_x;
        private Matrix m_xvar;

        public CholetteMethod(IVariance var, ISummation sum)
        {
            m_sum = sum;
            m_var = var;
        }

        /// <summary>
        /// Returns false when any step throws. Result then keeps whatever m_x held, which comes
        /// from an earlier call if the failure happens before m_x is reallocated.
        /// </summary>
        public bool Process(RC y, RC z)
        {
            try
            {
                Matrix tq = SymmetricMatrix.Inverse(m_sum.BAB(m_var));
                double[] h = new double[m_sum.Dim];
                RC hc = new RC(h);
                // hc is a vector of ones of length Dim, and t holds m_sum.Btz of it for each of
                // the SDim targets.
                hc.Set(1.0);
                double[] t = new double[m_sum.SDim];

                for (int i = 0; i < t.Length; i++)
                    t[i] = m_sum.Btz(i, hc);

                // k is the quadratic form t'·tq·t and is the denominator of lambda. A zero k gives
                // an infinite or NaN level instead of an exception.
                double k = SymmetricMatrix.QuadraticForm(tq, t);
                double[] rhs = new double[y.Length];
                y.CopyTo(rhs, 0);
                m_x = new double[m_sum.Dim];

                // With a preliminary series, m_x starts from z and the targets are reduced by the
                // m_sum.Btz values of z. Otherwise m_x stays zero and rhs is y.
                if (z.Length > 0)
                {
                    z.CopyTo(m_x, 0);
                    for (int i = 0; i < rhs.Length; i++)
                        rhs[i] -= m_sum.Btz(i, z);
                }

                RC temp = new RC(m_sum.SDim);
                // temp is tq times the gap, and summing m_sum.Bx of temp over all Dim positions
                // gives the numerator of lambda.
                temp.Product(tq.Rows(), new RC(rhs));
                double rtrho = 0.0;
                for (int i = 0; i < m_sum.Dim; i++)
                    rtrho += m_sum.Bx(i, temp);

                double lambda = -rtrho / k;

                // Subtracting lambda from every element adds -lambda as a common level, so with z
                // empty each m_x[i] equals -lambda at this point.
                for (int i = 0; i < m_x.Length; i++)
                    m_x[i] -= lambda;

                y.CopyTo(rhs, 0);
                RC xc = new RC(m_x);
                // The gap is recomputed against the shifted series. When z is empty, hc is
                // refilled with lambda and its m_sum.Btz values are added to y.
                if (z.Length > 0)
                {
                    for (int i = 0; i < rhs.Length; i++)
                        rhs[i] -= m_sum.Btz(i, xc);
                }
                else
                {
                    hc.Set(lambda);
                    for (int i = 0; i < rhs.Length; i++)
                        rhs[i] += m_sum.Btz(i, hc);
                }
                temp.Product(tq.Rows(), new RC(rhs));
                double[] aty = new double[m_x.Length];

                for (int i = 0; i < aty.Length; i++)
                    aty[i] = m_sum.Bx(i, temp);

                // Each m_x[i] gains row i of m_var.V times aty, so an element whose variance row
                // is all zero keeps its level-shifted value.
                for (int i = 0; i < aty.Length; i++)
                {
                    double sum = 0.0;

                    for (int j = 0; j < aty.Length; j++)
                        sum += aty[j] * m_var.V(i, j);
                    m_x[i] += sum;
                }

                return true;
            }
            catch
            {
                return false;
            }
        }

		public double[] Result
		{
			get
			{
				return m_x;
			}
		}

		public CylaTec.Maths.Matrices.Matrix Var
		{
			get
			{
				return m_xvar;
			}
		}
    }


    /// <summary>
    /// Has the same constructor, fields and Process steps as CholetteMethod, line for line.
    /// </summary>
    public class MultiplicativeCholetteMethod
    {
        private ISummation m_sum;
        private IVariance m_var;
        private double[] m_x;
        private Matrix m_xvar;

        public MultiplicativeCholetteMethod(IVariance var, ISummation sum)
        {
            m_sum = sum;
            m_var = var;
        }

        public bool Process( RC y, RC z )
        {
            try
            {
                Matrix tq = SymmetricMatrix.Inverse( m_sum.BAB( m_var ) );
                double[] h = new double[m_sum.Dim];
                RC hc = new RC( h );
                hc.Set( 1.0 );
                double[] t = new double[m_sum.SDim];

                for( int i = 0; i < t.Length; i++ )
                    t[i] = m_sum.Btz( i, hc );

                double k = SymmetricMatrix.QuadraticForm( tq, t );
                double[] rhs = new double[y.Length];
                y.CopyTo( rhs, 0 );
                m_x = new double[m_sum.Dim];

                if( z.Length > 0 )
                {
                    z.CopyTo( m_x, 0 );
                    for( int i = 0; i < rhs.Length; i++ )
                        rhs[i] -= m_sum.Btz( i, z );
                }

                RC temp = new RC( m_sum.SDim );
                temp.Product( tq.Rows(), new RC( rhs ) );
                double rtrho = 0.0;
                for( int i = 0; i < m_sum.Dim; i++ )
                    rtrho += m_sum.Bx( i, temp );

                double lambda = -rtrho / k;

                for( int i = 0; i < m_x.Length; i++ )
                    m_x[i] -= lambda;

                y.CopyTo( rhs, 0 );
                RC xc = new RC( m_x );
                if( z.Length > 0 )
                {
                    for( int i = 0; i < rhs.Length; i++ )
                        rhs[i] -= m_sum.Btz( i, xc );
                }
                else
                {
                    hc.Set( lambda );
                    for( int i = 0; i < rhs.Length; i++ )
                        rhs[i] += m_sum.Btz( i, hc );
                }
                temp.Product( tq.Rows(), new RC( rhs ) );
                double[] aty = new double[m_x.Length];

                for( int i = 0; i < aty.Length; i++ )
                    aty[i] = m_sum.Bx( i, temp );

                for( int i = 0; i < aty.Length; i++ )
                {
                    double sum = 0.0;

                    for( int j = 0; j < aty.Length; j++ )
                        sum += aty[j] * m_var.V( i, j );
                    m_x[i] += sum;
                }

                return true;
            }
            catch
            {
                return false;
            }
        }
        public double[] Result
        {
            get
            {
                return m_x;
            }
        }

        public CylaTec.Maths.Matrices.Matrix Var
        {
            get
            {
                return m_xvar;
            }
        }
    }

}
