/*
 * Wraps another exception, reusing its message and keeping the original as the inner exception.
 */
using System;

namespace IxteMex.Api.Exceptions
{
    internal sealed class DeviceNotStartedWrapperException : Exception
    {
        public DeviceNotStartedWrapperException(Exception innerException) : base(innerException.Message, innerException)
        {
        }
    }
}
