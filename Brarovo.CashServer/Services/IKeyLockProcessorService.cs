/*
 * Contract that publishes key insertion, free key insertion, removal and failure as IObservable
 * streams of KeyStatusUpdatedEventArgs. SuspendEvents and SuspendKeyRemovedEvents return
 * IDisposable handles that the caller owns and must dispose.
 */
using System;
using Brarovo.CashServer.Services.Core;

namespace Brarovo.CashServer.Services
{
	public interface IKeyLockProcessorService : IInitable, IDisposable
	{
		IObservable<KeyStatusUpdatedEventArgs> KeyInserted { get; }

		IObservable<KeyStatusUpdatedEventArgs> FreeKeyInserted { get; }

		IObservable<KeyStatusUpdatedEventArgs> KeyRemoved { get; }

		IObservable<KeyStatusUpdatedEventArgs> KeyFailed { get; }

		bool IsActive { get; }

		void TrySubscribeToWaiterLockProcessorEvents();

		IDisposable SuspendEvents();

		IDisposable SuspendKeyRemovedEvents();
	}
}
