/*
 * Signals device failures; constructors taking a message reject null and blank text, while the
 * wrapping constructor reuses the inner exception's message.
 */
using System;
using Brarovo.Framework.Common;

namespace Brarovo.CashServer.Services.Exceptions
{
    [Serializable]
    public sealed class DeviceException : Exception {

        public DeviceException(string message) : base(message) {
            // Null gets ArgumentNullException; blank text gets ArgumentException.
            if (message == null) {
                throw new ArgumentNullException("message");
            }
            if (message.IsNullOrWhiteSpace()) {
                throw new ArgumentException("Error message cannot be an empty string", "message");
            }
        }

        /// <summary>
        /// Reads innerException.Message before the base call, so a null inner exception throws
        /// NullReferenceException here.
        /// </summary>
        public DeviceException(Exception innerException) : base(innerException.Message, innerException) {
        }

        public DeviceException(string message, Exception innerException) : base(message, innerException) {
            if (message == null) {
                throw new ArgumentNullException("message");
            }
            if (message.IsNullOrWhiteSpace()) {
                throw new ArgumentException("Error message cannot be an empty string", "message");
            }
        }
    }
}
