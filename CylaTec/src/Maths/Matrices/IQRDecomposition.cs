/*
 * QR-based solver that also exposes R, its diagonal, and a least-squares solve over RC arguments
 * x, b and res.
 */
namespace CylaTec.Maths.Matrices
{
    public interface IQRDecomposition : ILinearSystemSolver
    {
        Matrix R { get; }
        CylaTec.Data.RC RDiagonal { get; }

        void LeastSquares(CylaTec.Data.RC x, CylaTec.Data.RC b, CylaTec.Data.RC res);
    }
}
