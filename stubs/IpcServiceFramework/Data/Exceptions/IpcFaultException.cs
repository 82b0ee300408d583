// Stand-in for IpcServiceFramework.Data.Exceptions.IpcFaultException: the called service failed.
using System;

namespace IpcServiceFramework.Data.Exceptions
{
    [Serializable]
    public class IpcFaultException : Exception
    {
        public IpcFaultException(string message)
            : base(message)
        {
        }
    }
}
