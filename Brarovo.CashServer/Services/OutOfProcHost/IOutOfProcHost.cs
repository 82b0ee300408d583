/*
 * Disposable handle to a host process that can load a type from an assembly.
 */
using System;

namespace Brarovo.CashServer.Services.OutOfProcHost
{
    public interface IOutOfProcHost : IDisposable
    {
        bool IsAlive();

        int ProcessId { get; }

        void LoadObject(string assemblyPath, string typeName);

        object HostedObject { get; }
    }
}
