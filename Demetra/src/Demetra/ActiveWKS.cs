/*
 * Declares ActiveWKS, a delegate type taking no arguments and returning nothing.
 */
namespace Demetra
{
	internal delegate void ActiveWKS();
}
