/*
 * Adapts a parameter mapper for a state-space form S to the wrapper XSsf<S>. Every member forwards
 * to InternalMapper, and the two Map overloads pass the wrapped form t.Ssf. Dimension, bounds,
 * epsilon and validation are therefore those of the inner mapper.
 */
using CylaTec.Maths.Matrices;
using CylaTec.Maths.RealFunctions;

namespace CylaTec.Ssf
{
	public class XSsfMapper<S> : IParametricMapper<XSsf<S>> where S : class, ISsf
	{
		public XSsfMapper(IParametricMapper<S> mapper)
		{
			InternalMapper = mapper;
		}

		public readonly IParametricMapper<S> InternalMapper;

		public IRParametersSet Map(XSsf<S> t)
		{
			return InternalMapper.Map(t.Ssf);
		}

		public bool Map(IRParametersSet p, XSsf<S> t)
		{
			return InternalMapper.Map(p, t.Ssf);
		}

		public ParamValidation Validate(IRWParametersSet ioparams)
		{
			return InternalMapper.Validate(ioparams);
		}

		public bool CheckBoundaries(IRParametersSet inparams)
		{
			return InternalMapper.CheckBoundaries(inparams);
		}

		public double Epsilon(IRParametersSet inparams, int idx)
		{
			return InternalMapper.Epsilon(inparams, idx);
		}

		public int Dim { get { return InternalMapper.Dim; } }

		public double LBound(int idx)
		{
			return InternalMapper.LBound(idx);
		}

		public double UBound(int idx)
		{
			return InternalMapper.UBound(idx);
		}

	}
}
