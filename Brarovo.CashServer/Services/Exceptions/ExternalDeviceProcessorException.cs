using System;
using Brarovo.Framework.Common;

namespace Brarovo.CashServer.Services.Exceptions
{
    /// <summary>
    /// Exception class for unexpected errors in ExternalDeviceInterface realization.
    /// </summary>
    public sealed class ExternalDeviceProcessorException : BrarovoException
    {
        /// <summary>
        /// Reuses the inner exception's message as its own; a null innerException fails here before
        /// the base constructor runs.
        /// </summary>
        public ExternalDeviceProcessorException(Exception innerException)
            : base(innerException.Message, innerException) { }
    }
}
