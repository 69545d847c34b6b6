/*
 * Lets a parameter mapper written for an inner state-space form serve the Disaggregation wrapper
 * around that form. Every member forwards to InternalMapper, and both Map calls hand it
 * t.InternalSsf, so parameters that are read or written belong to the wrapped model. The wrapper
 * adds no parameters, dimensions or bounds of its own.
 */
namespace CylaTec.Benchmarking.Ssf
{
    /// <summary>
    /// Parameter mapper for Disaggregation&lt;S&gt; objects.
    /// </summary>
    public class DisaggregationMapper<S> : CylaTec.Maths.RealFunctions.IParametricMapper<Disaggregation<S>>
        where S : class, CylaTec.Ssf.ISsf
    {
        /// <summary>
        /// The mapper that every call goes to; it is set once in the constructor and never
        /// replaced.
        /// </summary>
        public readonly CylaTec.Maths.RealFunctions.IParametricMapper<S> InternalMapper;
        public
        DisaggregationMapper(CylaTec.Maths.RealFunctions.IParametricMapper<S> mapper)
        {
            InternalMapper = mapper;
        }

        #region IParametricMapper<Disaggregation<S>> Members

        public
        CylaTec.Maths.RealFunctions.IRParametersSet
        Map(Disaggregation<S> t)
        {
            // Reads the parameters from the wrapped form, not from the wrapper itself.
            return InternalMapper.Map(t.InternalSsf);
        }

        public
        bool
        Map(CylaTec.Maths.RealFunctions.IRParametersSet p, Disaggregation<S> t)
        {
            // Writes p into the wrapped form and passes the inner mapper's success flag back
            // unchanged.
            return InternalMapper.Map(p, t.InternalSsf);
        }

        public
        CylaTec.Maths.RealFunctions.ParamValidation
        Validate(CylaTec.Maths.RealFunctions.IRWParametersSet ioparams)
        {
            return InternalMapper.Validate(ioparams);
        }

        public
        bool
        CheckBoundaries(CylaTec.Maths.RealFunctions.IRParametersSet inparams)
        {
            return InternalMapper.CheckBoundaries(inparams);
        }

        #endregion

        #region IParametersDomain Members

        public
        double
        Epsilon(CylaTec.Maths.RealFunctions.IRParametersSet inparams, int idx)
        {
            return InternalMapper.Epsilon(inparams, idx);
        }

        public
        int
        Dim
        {
            // The wrapper reports exactly the inner model's dimension, so indices given to LBound,
            // UBound and Epsilon mean the same thing in both.
            get { return InternalMapper.Dim; }
        }

        public
        double
        LBound(int idx)
        {
            return InternalMapper.LBound(idx);
        }

        public
        double
        UBound(int idx)
        {
            return InternalMapper.UBound(idx);
        }

        #endregion
    }

}
