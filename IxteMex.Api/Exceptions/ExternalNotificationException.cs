/*
 * A serializable exception that carries only a message string and has no inner exception.
 */
using System;

namespace IxteMex.Api.Exceptions
{
    [Serializable]
    internal class ExternalNotificationException : Exception
    {
        public ExternalNotificationException(string message) : base(message)
        {
        }
    }
}
