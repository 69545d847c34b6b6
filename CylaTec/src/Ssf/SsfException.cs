/*
 * Exception for the state space code; the public constructors pass the origin "SSF" to
 * BaseException, and the protected one restores an instance from serialized data.
 */
using System;
using System.Runtime.Serialization;

namespace CylaTec.Ssf
{
    [Serializable()]
    public class SsfException : BaseException
    {
        private const string g_origin = "SSF";

        public SsfException()
            : base(g_origin)
        {
        }

        public SsfException(string msg)
            : base(g_origin, msg)
        {
        }

        protected SsfException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
