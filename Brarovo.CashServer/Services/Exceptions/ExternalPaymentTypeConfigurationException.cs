/*
 * Unsealed BrarovoException whose message is checked for null and IsNullOrWhiteSpace after
 * base(message) runs.
 */
using System;
using Brarovo.Framework.Common;

namespace Brarovo.CashServer.Services.Exceptions
{
	public class ExternalPaymentTypeConfigurationException : BrarovoException
	{
        public ExternalPaymentTypeConfigurationException(string message) : base(message)
        {
            if (message == null) throw new ArgumentNullException(nameof(message));
            if (message.IsNullOrWhiteSpace()) throw new ArgumentException("Error message cannot be an empty string", nameof(message));
        }

        /// <summary>
        /// string.Format runs before those checks, so a null format throws from string.Format and
        /// placeholders beyond args throw FormatException.
        /// </summary>
        public ExternalPaymentTypeConfigurationException(string message, params object[] args) : this(string.Format(message, args)) { }
	}
}
