// Stand-in for IpcServiceFramework.Data.Exceptions.IpcFaultException<TDetail>: the called service
// failed with a fault detail.
using System;

namespace IpcServiceFramework.Data.Exceptions
{
    [Serializable]
    public class IpcFaultException<TDetail> : IpcFaultException
    {
        public IpcFaultException(TDetail detail, string message)
            : base(message)
        {
            Detail = detail;
        }

        public TDetail Detail { get; }
    }
}
