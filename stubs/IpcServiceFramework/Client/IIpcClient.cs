// Stand-in for IpcServiceFramework.Client.IIpcClient: sends service calls to an IPC endpoint.
using System;
using System.Threading.Tasks;
using IpcServiceFramework.Data.Dto;

namespace IpcServiceFramework.Client
{
    public interface IIpcClient : IDisposable
    {
        /// <summary>Calls a method of contract <typeparamref name="TContract"/> and waits at most <paramref name="timeoutMs"/> for the answer.</summary>
        Task<TResult> InvokeImmediateAsync<TContract, TResult>(IpcRequest request, int timeoutMs);
    }
}
