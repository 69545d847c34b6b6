/*
 * Wraps a library matrix for COM clients, giving read access to its elements and dimensions. Redim
 * replaces the wrapped matrix with a new one of the requested size, so earlier element values are
 * not carried over.
 */
using System.Runtime.InteropServices;
using CylaTec.Maths.Matrices;

namespace TSSCom
{
    [ComVisible(true),
     ClassInterface(ClassInterfaceType.None),
     ComDefaultInterface(typeof(IMatrix))]
    public class Matrix : IMatrix
    {
        private CylaTec.Maths.Matrices.Matrix m_instance;

        public Matrix()
        {
            m_instance = new CylaTec.Maths.Matrices.Matrix();
        }

        internal Matrix(CylaTec.Maths.Matrices.Matrix instance)
        {
            m_instance = instance;
        }

        double IMatrix.Get(int row, int column)
        {
            // Indexes straight into the library matrix, so the valid row and column ranges are
            // those of its indexer.
            return m_instance[row, column];
        }

        int IMatrix.RowsCount
        {
            get { return m_instance.RowsCount; }
        }

        int IMatrix.ColumnsCount
        {
            get { return m_instance.ColumnsCount; }
        }

        void IMatrix.Redim(int nrows, int ncols)
        {
            m_instance = new CylaTec.Maths.Matrices.Matrix(nrows, ncols);
        }
    }
}
