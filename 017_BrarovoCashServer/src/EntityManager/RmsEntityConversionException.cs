/*
 * Sealed exception type that only passes a message and its causing exception to the base
 * Exception.
 */
using System;

namespace Brarovo.CashServer.EntityManager
{
    public sealed class RmsEntityConversionException : Exception
    {
        public RmsEntityConversionException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
