// Stand-in for IpcServiceFramework.Data.Exceptions.IpcTimeoutException: no answer within the call's timeout.
using System;

namespace IpcServiceFramework.Data.Exceptions
{
    [Serializable]
    public class IpcTimeoutException : TimeoutException
    {
        public IpcTimeoutException(string message)
            : base(message)
        {
        }
    }
}
