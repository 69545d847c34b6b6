using System;
using CylaTec.Data;
using CylaTec.Maths.Matrices;

namespace CylaTec.Ssf
{
    /// <summary>
    /// Storage of square matrices of size Dim x Dim, held in one flat array with the capacity
    /// rounded up like RCStorage.
    /// </summary>
    public class MatrixStorage
    {
        private double[] m_data;
        private int m_n;
        private int m_dim;

        public MatrixStorage(int dim, int capacity)
        {
            m_n = RCStorage.CalcSize(capacity);
            m_dim = dim;
            m_data = new double[m_dim * m_dim * m_n];
        }

        public int Capacity
        {
            get { return m_n; }
        }

        public int Dim
        {
            get { return m_dim; }
        }

        public void Save(int pos, Matrix m)
        {
            Matrix(pos).Copy(m.SubMatrix());
        }

        public void Save(int pos, SubMatrix m)
        {
            Matrix(pos).Copy(m);
        }

        /// <summary>
        /// View on the stored matrix at pos (shares the storage)
        /// </summary>
        public SubMatrix Matrix(int pos)
        {
            return new SubMatrix(m_data, pos * m_dim * m_dim, m_dim, m_dim, 1, m_dim);
        }

        public void Resize(int ncapacity)
        {
            int n = RCStorage.CalcSize(ncapacity);
            if (n <= m_n)
                return;
            double[] data = new double[m_dim * m_dim * n];
            Array.Copy(m_data, data, m_data.Length);
            m_data = data;
            m_n = n;
        }
    }
}
