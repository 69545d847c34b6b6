namespace CylaTec.Maths.RealFunctions
{
    // one evaluation for one current state 
    public interface IEvaluation
    {
        double Value { get; }
    }

    /// <summary>
    /// Both type parameters are constrained, so Evaluate returns a typed evaluation that carries
    /// Value.
    /// </summary>
    public interface IAlgorithm<I, E> where I : IParametric where E : IEvaluation
    {
        E Evaluate(I instance);
    }
}
