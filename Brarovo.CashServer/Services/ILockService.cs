/*
 * Contract for entity locks held by terminals. It is also exposed over IPC through
 * IExternalIpcService and includes the debug methods of ILockServiceDebugInfoProvider. Beyond
 * IInitable there is a separate CompleteInitialization step. GetLock and GetDetailedLock accept
 * any class that implements ILockable and return holder objects.
 */
using System;
using System.Collections.Generic;
using IpcServiceFramework.Interfaces;
using Brarovo.CashServer.Services.Core;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.LockInfo;

namespace Brarovo.CashServer.Services
{
	public interface ILockService : IInitable, IDisposable, IExternalIpcService, ILockServiceDebugInfoProvider
	{
		Guid GetLockedTerminalId(Guid lockedObjectId);

		bool IsLockedByCurrentTerminal(Guid entityId);

		IObservable<Guid> ReleasedLocks { get; }

		void CompleteInitialization();

		/// <summary>
		/// showErrorMessage is required here, while GetDetailedLock takes no such flag.
		/// </summary>
		ILockHolder GetLock<T>(ILockedObjectsToken token, bool showErrorMessage, IReadOnlyCollection<T> lockingObjects)
			where T : class, ILockable;

		IDetailedLockHolder GetDetailedLock<T>(ILockedObjectsToken token,
		                                       IReadOnlyCollection<T> lockingObjects)
			where T : class, ILockable;
	}
}
