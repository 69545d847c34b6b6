/*
 * An exception with an optional integer code, read through Code. The first two constructors hand a
 * fixed origin string to BaseException, and only the message-and-code constructor sets the code.
 */
using System;

namespace CylaTec.Maths.Lapack
{
    [Serializable]
    public class Xerbla : BaseException
    {
        private const string g_origin = "Lapack";
        private int m_code;

        public Xerbla() : base(g_origin)
        {
        }

        public Xerbla(string msg, int code) : base(g_origin, msg)
        {
            m_code = code;
        }

        /// <summary>
        /// Passes no origin string, and Code stays 0.
        /// </summary>
        public Xerbla(string message, Exception innerException) : base(message, innerException)
        {
        }


        protected Xerbla(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) :
            base(info, context)
        {
        }

        /// <summary>
        /// Read-only; 0 unless the message-and-code constructor set it.
        /// </summary>
        public int Code
        {
            get { return m_code; }
        }


    }
}
