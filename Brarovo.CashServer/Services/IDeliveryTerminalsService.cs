/*
 * Declares a disposable, initable IPC service that exposes a nullable delivery terminal id and a
 * method for setting it.
 */
using System;
using IpcServiceFramework.Interfaces;
using Brarovo.CashServer.Services.Core;

namespace Brarovo.CashServer.Services
{
    public interface IDeliveryTerminalsService : IInitable, IDisposable, IHostedRemoteService, IIpcService
    {
        Guid? DeliveryTerminalId { get; }

        void SetDeliveryTerminalId(Guid id);
    }
}
