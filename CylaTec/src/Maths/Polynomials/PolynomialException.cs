using System;
using System.Resources;
using System.Reflection;

namespace CylaTec.Maths.Polynomials {
   /// <summary>
   /// This exception type is for all polynomial related exceptions.
   /// </summary>
   [Serializable()]
   public class PolynomialException : BaseException {
      /// <summary>
      /// Origin tag passed to the base class by the parameterless and key-based constructors. The
      /// constructor that wraps an inner exception does not pass it.
      /// </summary>
      private const String g_origin = "Polynomial";
      /// <summary>
      /// Shared by every instance. The single-string constructor passes its argument as a key to
      /// GetString on this manager, so callers should pass one of the key constants below rather
      /// than message text. The localized string found for that key becomes the message.
      /// </summary>
      private static readonly ResourceManager g_rmgr =
          new ResourceManager("CylaTec.Maths.Properties.Resources", typeof(PolynomialException).Assembly);
      /// <summary>
      /// This is for exceptions associated with conjugate operations.
      /// </summary>
      public const String Conjugate = "p_err_conj";
      /// <summary>
      /// This is for exceptions asociated with division operations.
      /// </summary>
      public const String Division = "p_err_div";
      /// <summary>
      /// This is an exception associated a singularity in a rational function.
      /// </summary>
      public const String PoleError = "rf_err_pole";
      /// <summary>
      /// This creates the PolynomialException using a generic message.
      /// </summary>
      public PolynomialException() : base(g_origin) { }
      /// <summary>
      /// This creates a PolynomialException given a general message (must exist in localized
      /// resource file "Properties.Resources"
      /// </summary>
      /// <param name="msg">The specific condition to throw an exception.</param>
      public PolynomialException(String msg) : base(g_origin, g_rmgr.GetString(msg)) { }
      /// <summary>
      /// This creates a polynomial exception from an internal exception.
      /// </summary>
      /// <param name="message">The message to put in the exception.</param>
      /// <param name="innerException">The internal exception (presumeably an system exception that
      /// ended up being translated into a PolynomialException.</param>
      public PolynomialException(String message, Exception innerException) : 
                         base(message, innerException) { }
      /// <summary>
      /// For serialization of exceptions across app domains.
      /// </summary>
      protected PolynomialException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
         : base(info, context) {
      }

   }
}
