/*
 * Exception for a failed entity conversion that keeps the underlying error as its inner exception.
 */
using System;

namespace Brarovo.CashServer.EntityManager
{
    internal sealed class RmsEntityConversionException : Exception
    {
        public RmsEntityConversionException(string message, Exception innerException) : base(message, innerException) {}
    }
}
