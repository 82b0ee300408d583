using System;
using JetBrains.Annotations;
using Brarovo.Framework.Common;

namespace Brarovo.CashServer.Services.Exceptions
{
    /// <summary>
    /// Exception that is thrown to indicate incorrect configuration of some external device.
    /// </summary>
    public class ExternalDeviceConfigurationException : Framework.Common.BrarovoException
    {
        public ExternalDeviceConfigurationException([NotNull] string message) : base(message)
        {
            // Base constructor has already run, so null or blank messages are rejected only after
            // construction starts.
            if (message == null)
            {
                // Don't use string constant since it can unexpectedly change
                throw new ArgumentNullException(nameof(message));
            }
            // Whitespace-only text counts as empty, so every configuration error carries a
            // readable message.
            if (message.IsNullOrWhiteSpace())
            {
                throw new ArgumentException("Error message cannot be an empty string", nameof(message));
            }
        }

        /// <summary>
        /// Formats first, then the single-argument constructor checks the result for null or blank
        /// text.
        /// </summary>
        [StringFormatMethod("message")]
        public ExternalDeviceConfigurationException([NotNull] string message, params object[] args)
            : this(string.Format(message, args)) { }
    }
}
