// Stand-in for AdvancedRpcLib.RpcFailedException: a remote call failed, there or on the way.
using System;

namespace AdvancedRpcLib
{
    [Serializable]
    public class RpcFailedException : Exception
    {
        public RpcFailedException(string message)
            : base(message)
        {
        }

        public RpcFailedException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
