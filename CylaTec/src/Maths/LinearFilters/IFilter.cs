/*
 * Linear-filter contracts. IFilter gives a weight for each position within optional bounds, and a
 * frequency response. Finite filters add a length, array filtering in place or into another array,
 * and the weights. Rational filters expose finite numerator and denominator filters, and a
 * decomposer splits an SFilter into a BFilter and an FFilter.
 */
namespace CylaTec.Maths.LinearFilters
{
    public interface IFilter
    {
        bool HasLBound { get; }
        bool HasUBound { get; }

        int LBound { get; }
        int UBound { get; }

        double Weight(int pos);

        Complex FrequencyResponse(double freq);
    }

    public interface IFiniteFilter : IFilter
    {
        int Length { get; }

        int Filter(double[] indata, int ibeg, int n, double[] outdata, int obeg);
        void InPLaceFilter(double[] data);

        double[] Weights { get; }
    }

    public interface IRFilter : IFilter
    {
        IFiniteFilter Numerator { get; }
        IFiniteFilter Denominator { get; }
    }

    public interface ISFilterDecomposer
    {
        bool Decompose(SFilter sf);

        BFilter BFilter { get; }
        FFilter FFilter { get; }
    }
}
