// Stand-in for IpcServiceFramework.Data.Exceptions.IpcCommunicationException: a call failed on the way.
using System;

namespace IpcServiceFramework.Data.Exceptions
{
    [Serializable]
    public class IpcCommunicationException : Exception
    {
        public IpcCommunicationException(string message)
            : base(message)
        {
        }

        public IpcCommunicationException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
