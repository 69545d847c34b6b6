/*
 * Polynomial root contracts. A selector partitions a polynomial into Selection and OutofSelection,
 * and a searcher factorizes it, giving roots and a remainder.
 */
namespace CylaTec.Maths.Polynomials
{
    public interface IRootSelector
    {
        bool Select(Polynomial p);
        Polynomial Selection { get; }
        Polynomial OutofSelection { get; }
    }

    public interface IRootsSearcher
    {
        bool Factorize(Polynomial p);

        Complex[] Roots();

        Polynomial Remainder();

        void Clear();
    }
}
