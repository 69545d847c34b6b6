/*
 * Exception raised by ARIMA code, carrying only a message text.
 */
using System;

namespace CylaTec.Arima
{
	public class ArimaException : ApplicationException {

        public ArimaException(string message) : base(message)
        {
        }
	}
}
