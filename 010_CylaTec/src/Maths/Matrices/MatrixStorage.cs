using System;

namespace CylaTec.Maths.Matrices
{
    /// <summary>
    /// Storage of square matrices (dim x dim) held in one flat array, with capacity rounded up
    /// to multiples of 16 (same policy as CylaTec.Data.RCStorage).
    /// </summary>
    public class MatrixStorage
    {
        private double[] m_data = null;
        private int m_n;
        private int m_dim;

        public MatrixStorage(int dim, int capacity)
        {
            m_n = CylaTec.Data.RCStorage.CalcSize(capacity);
            m_dim = dim;
            m_data = new double[m_dim * m_dim * m_n];
        }

        public int Capacity
        {
            get
            {
                return m_n;
            }
        }

        public int Dim
        {
            get
            {
                return m_dim;
            }
        }

        /// <summary>
        /// Copies the dim x dim matrix m into slot pos.
        /// </summary>
        public void Save(int pos, Matrix m)
        {
            int size = m_dim * m_dim;
            Array.Copy(m.m_data, 0, m_data, pos * size, size);
        }

        /// <summary>
        /// View (column-major) on the matrix stored in slot pos. The view shares the storage.
        /// </summary>
        public SubMatrix Matrix(int pos)
        {
            return new SubMatrix(m_data, pos * m_dim * m_dim, m_dim, m_dim, 1, m_dim);
        }

        /// <summary>
        /// Storage only grows; existing matrices keep their positions.
        /// </summary>
        public void Resize(int ncapacity)
        {
            int n = CylaTec.Data.RCStorage.CalcSize(ncapacity);
            if (n <= m_n)
                return;

            double[] data = new double[m_dim * m_dim * n];
            Array.Copy(m_data, data, m_data.Length);
            m_data = data;

            m_n = n;
        }
    }
}
