// Stand-in for AdvancedRpcLib.IRpcClientChannel: the client end of a named RPC channel.
using System;
using System.Threading.Tasks;

namespace AdvancedRpcLib
{
    public interface IRpcClientChannel : IDisposable
    {
        /// <summary>Connects to the channel's server, trying until <paramref name="timeout"/> passes (once for zero).</summary>
        Task ConnectAsync(TimeSpan timeout);

        /// <summary>A proxy for the object of type <typeparamref name="T"/> the server registered.</summary>
        Task<T> GetServerObjectAsync<T>() where T : class;
    }
}
