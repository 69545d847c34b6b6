/*
 * Guard helpers that throw when a reference is null or a condition is false, and otherwise return
 * the checked reference so a call can wrap an assignment inline.
 */
using System;

namespace TSProviders.Sdmx.Common
{
    public static class Prec
    {
        /// <summary>
        /// Checks a reference to ensure it is not null. If nullity is not permitted, use one of the 
        /// other overloads that let you pass a specific exception message.
        /// </summary>
        public static T NotNull<T>(T reference) where T : class
        {
            // Throws NullReferenceException rather than ArgumentNullException; the ArgumentNotNull
            // overloads are the ones for parameter checks.
            if (reference == null)
            {
                throw new NullReferenceException();
            }
            return reference;
        }

        public static T NotNull<T>(T reference, object message) where T : class
        {
            if (reference == null)
            {
                // Convert.ToString turns a null message into an empty string, so the exception is
                // still constructed.
                throw new NullReferenceException(Convert.ToString(message));
            }
            return reference;
        }

        public static T NotNull<T>(T reference, string format, params object[] args) where T : class
        {
            if (reference == null)
            {
                // The message is formatted only when the check fails.
                throw new NullReferenceException(string.Format(format, args));
            }
            return reference;
        }

        public static void Argument(bool expression, object message)
        {
            // Throws when the condition is false; a true expression returns with no effect.
            if (!expression)
            {
                throw new ArgumentException(Convert.ToString(message));
            }
        }

        public static void Argument(bool expression, object message, string paramName)
        {
            if (!expression)
            {
                // paramName is stored on the exception as ArgumentException.ParamName.
                throw new ArgumentException(Convert.ToString(message), paramName);
            }
        }

        public static T ArgumentNotNull<T>(T reference) where T : class
        {
            if (reference == null)
            {
                throw new ArgumentNullException();
            }
            return reference;
        }

        public static T ArgumentNotNull<T>(T reference, string paramName) where T : class
        {
            if (reference == null)
            {
                throw new ArgumentNullException(paramName);
            }
            return reference;
        }
    }
}
