using System;

namespace Brarovo.Framework.Exceptions
{
    /// <summary>
    /// A call to another server or process failed. Only the <see cref="OperationFaultException"/>
    /// kind proves that the other side was reached.
    /// </summary>
    public class BrarovoCommunicationException : Exception
    {
        public BrarovoCommunicationException(string message) : base(message)
        {
        }

        public BrarovoCommunicationException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
