/*
 * Declares two hosts. The agent host takes an agent id and a home path, is started, accepts string
 * requests and raises string responses through OnAgentResponse. The cash server has Init, a
 * cancellable StartUp that returns a bool, Shutdown, its state and a state-change event.
 */
using System;
using Brarovo.Framework.Common;

namespace Brarovo.CashServer.Services.Core
{
    // ReSharper disable once InconsistentNaming
    public interface IAgentHost : IDisposable, IInitable
    {
        void SetAgentId(Guid agentId);

        void SetHomePath(string homePath);

        void Start();
        void PutAgentRequest(string message);

        event EventHandler<EventArgs<string>> OnAgentResponse;
    }

    public interface ICashServer : IDisposable
    {
        void Init();
        bool StartUp(System.Threading.CancellationToken cancel);
        void Shutdown();
        ServerState ServerState { get; }
        ICashServerInfo ServerInfo { get; }
        void SaveServerInfo();
        IRmsUploadService UpdateTasksQueueManager { get; }
        event ServerStateChangedEventHandler OnServerStateChanged;
        void FlushVersionsToLog();
        System.Threading.Tasks.Task<bool> CheckTerminalRegistered();
    }
}
