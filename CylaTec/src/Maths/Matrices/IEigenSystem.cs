/*
 * Contract for an eigensystem. Zero, MaxIter and ComputeEigenVectors are settings next to Compute,
 * and the getters return eigenvalues and eigenvectors, with overloads limited by n.
 */
namespace CylaTec.Maths.Matrices
{
    public interface IEigenSystem
    {
        void Compute();

        Complex[] EigenValues();
        Complex[] EigenValues(int n);

        double[] EigenVector(int idx);
        Matrix EigenVectors();
        Matrix EigenVectors(int n);

        double Zero { get; set; }
        int MaxIter { get; set; }
        bool ComputeEigenVectors { get; set; }
    }
    
}
