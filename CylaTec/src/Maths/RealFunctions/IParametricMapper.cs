/*
 * Maps objects of type T to parameter sets and back within a parameter domain; a builder creates a
 * mapper from a given object.
 */
namespace CylaTec.Maths.RealFunctions
{
    public interface IParametricMapper<T> : IParametersDomain
    {
        IRParametersSet Map(T t);
        bool Map(IRParametersSet p, T t);
    }

    public interface IMapperBuilder<T>
    {
        IParametricMapper<T> Build(T t);
    }
}
