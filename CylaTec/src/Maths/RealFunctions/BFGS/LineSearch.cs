/*
 * Line-search contracts. A one-dimensional function reports its value and derivative at a settable
 * Step bounded by StepMin and StepMax, and a search optimizes it from a start step.
 */
namespace CylaTec.Maths.RealFunctions.BFGS
{
    public interface ILineFunction
    {
        double Step { get; set; }
        double Value { get; }
        double Derivative { get; }
        double StepMin { get; }
        double StepMax { get; }
    }

    public interface ILineSearch
    {
        bool Optimize(ILineFunction fn, double start);
        ILineSearch Exemplar();
    }
}
