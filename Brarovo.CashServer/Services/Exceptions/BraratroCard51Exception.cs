/*
 * Unsealed BrarovoException with two constructors; each throws ArgumentNullException for a null
 * message and ArgumentException for one failing IsNullOrWhiteSpace, after the base constructor has
 * run.
 */
using System;
using Brarovo.Framework.Common;

namespace Brarovo.CashServer.Services.Exceptions
{
    public class BraratroCard51Exception : BrarovoException
    {
        public BraratroCard51Exception(string message) : base(message)
        {
            if (message == null) throw new ArgumentNullException(nameof(message));
            if (message.IsNullOrWhiteSpace()) throw new ArgumentException("Error message cannot be an empty string", nameof(message));
        }

        /// <summary>
        /// The inner exception goes to the base as is; only the message is checked.
        /// </summary>
        public BraratroCard51Exception(string message, Exception innerException) : base(message, innerException)
        {
            if (message == null) throw new ArgumentNullException(nameof(message));
            if (message.IsNullOrWhiteSpace()) throw new ArgumentException("Error message cannot be an empty string", nameof(message));
	    }
	}
}
