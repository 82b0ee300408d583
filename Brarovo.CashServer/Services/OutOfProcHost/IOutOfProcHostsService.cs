/*
 * Starts new out-of-process hosts from parameters, raises events when a proxy crashes, loads or
 * unloads, and lists the current process ids; the service is initable and disposable.
 */
using System;
using System.Collections.Generic;
using Brarovo.CashServer.Services.Core;

namespace Brarovo.CashServer.Services.OutOfProcHost
{
    public interface IOutOfProcHostsService : IInitable, IDisposable
    {
        IOutOfProcHost StartNew(OutOfProcHostParams hostParams);

        event EventHandler<ProxyEventArgs> ProxyCrashed;

        event EventHandler<ProxyEventArgs> ProxyLoad;

        event EventHandler<ProxyEventArgs> ProxyUnload;

        IReadOnlyCollection<int> ProcessIds { get; }
    }
}
