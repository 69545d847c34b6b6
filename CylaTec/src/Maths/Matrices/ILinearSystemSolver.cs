/*
 * Two-step solver: Decompose a matrix, then Solve for a right-hand-side matrix; it reports rank
 * and dimensions.
 */
namespace CylaTec.Maths.Matrices
{
    public interface ILinearSystemSolver
    {
        void Decompose(Matrix m);
        Matrix Solve(Matrix m);

        bool IsFullRank { get; }
        int EquationsCount { get; }
        int UnknownsCount { get; }
    }
}
