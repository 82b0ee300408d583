using System;

namespace Brarovo.Framework.Exceptions
{
    /// <summary>
    /// Nobody listens at the other side's address (as WCF's EndpointNotFoundException is a
    /// CommunicationException, this is a communication failure).
    /// </summary>
    public class BrarovoEndpointNotFoundException : BrarovoCommunicationException
    {
        public BrarovoEndpointNotFoundException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
