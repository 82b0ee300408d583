/*
 * Serializable exception deriving directly from Exception rather than BrarovoException, so
 * handlers that catch only BrarovoException do not see it; the constructors that take a message
 * check the text, and the wrap-only one copies it.
 */
using System;
using Brarovo.Framework.Common;

namespace Brarovo.CashServer.Services.Exceptions
{
	[Serializable]
	public sealed class DeviceNotStartedException : Exception
	{
        public DeviceNotStartedException(string message) : base(message)
        {
            if (message == null) throw new ArgumentNullException(nameof(message));
            if (message.IsNullOrWhiteSpace()) throw new ArgumentException("Error message cannot be an empty string", nameof(message));
        }

        /// <summary>
        /// The message comes from innerException, so no text check is done here; a null
        /// innerException throws NullReferenceException.
        /// </summary>
        public DeviceNotStartedException(Exception innerException) : base(innerException.Message, innerException)
        {
		}

        public DeviceNotStartedException(string message, Exception innerException) : base(message, innerException)
        {
            if (message == null) throw new ArgumentNullException(nameof(message));
            if (message.IsNullOrWhiteSpace()) throw new ArgumentException("Error message cannot be an empty string", nameof(message));
	    }
	}
}
