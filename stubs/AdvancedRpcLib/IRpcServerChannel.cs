// Stand-in for AdvancedRpcLib.IRpcServerChannel: the server end of a named RPC channel.
using System;
using System.Threading.Tasks;

namespace AdvancedRpcLib
{
    public interface IRpcServerChannel : IDisposable
    {
        IRpcObjectRepository ObjectRepository { get; }

        /// <summary>Starts accepting clients; the task ends when the channel is disposed.</summary>
        Task ListenAsync();
    }
}
