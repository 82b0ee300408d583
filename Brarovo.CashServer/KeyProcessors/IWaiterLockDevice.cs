/*
 * Lists the errors a waiter lock device can report, and its contract: start, pause, and an
 * observable stream of flag-and-text status pairs.
 */
using System;
using Brarovo.Framework.Common;

namespace Brarovo.CashServer.KeyProcessors {
	internal enum DeviceError {
		NoError,
		ResponseTimeout,
		OpenPortFailed,
		WritePortFailed,
		ReadPortFailed,
		InvalidData,
		NotConnected
	}

	internal interface IWaiterLockDevice : IDisposable {
		void Start();
		void Pause();		
		IObservable<Pair<bool, string>> DeviceStatusObservable { get; }
	}
}
