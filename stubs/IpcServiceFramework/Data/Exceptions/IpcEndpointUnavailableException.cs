// Stand-in for IpcServiceFramework.Data.Exceptions.IpcEndpointUnavailableException: nothing listens at the endpoint.
using System;

namespace IpcServiceFramework.Data.Exceptions
{
    [Serializable]
    public class IpcEndpointUnavailableException : IpcCommunicationException
    {
        public IpcEndpointUnavailableException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
