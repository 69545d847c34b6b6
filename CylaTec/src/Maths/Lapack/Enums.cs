/*
 * Option enums OP, UPLO, DIAG and SIDE, each starting at 0.
 */
namespace CylaTec.Maths.Lapack
{
    public enum OP { None, Transpose, Conjugate }

    public enum UPLO { Upper, Lower }

    public enum DIAG { Undefined, Unit }

    public enum SIDE { Left, Right }
}
