/*
 * Turns raw polls of a waiter lock device into key events, adding an extraction event when one key
 * replaces another, and forwards Start, Pause and Dispose to the device.
 */
namespace Brarovo.CashServer.KeyProcessors
{
    using System;
    using System.Reactive.Linq;

    using Brarovo.CashServer.Services.KeyProcessor;
    using Brarovo.Framework.Common;

    internal sealed class WaiterLockProcessor : IDisposable
    {
        // номер, который возвращает клавиатура при выдергивании ключа
        public const string KeyNotInsertedNumber = "000000000000";

        private readonly IWaiterLockDevice device;

        private readonly IObservable<IWaiterLockEvent> waiterLockEventsObservable;

        internal WaiterLockProcessor(IWaiterLockDevice waiterLockDevice)
        {
            this.device = waiterLockDevice;

            // A successful poll gives key extracted for KeyNotInsertedNumber and key inserted for
            // any other number; a failed poll gives a poll error event.
            IObservable<IWaiterLockEvent> waiterLockPollEventsObservable = waiterLockDevice.DeviceStatusObservable.Select(
                pair => pair.First ? (pair.Second == KeyNotInsertedNumber ? KeyExtractedEvent.Instance : KeyInsertedEvent.GetFor(pair.Second)) : PollErrorEvent.Instance);

            // StartWith shifts the stream by one so Zip pairs each event with the previous one,
            // null for the first. When an inserted key follows a different inserted key,
            // extraction is emitted first: key A then key B gives extracted, then inserted B.
            this.waiterLockEventsObservable = waiterLockPollEventsObservable
                .StartWith(default(IWaiterLockEvent))
                .Zip(waiterLockPollEventsObservable, (prev, current) =>
                {
                    // Если сменился ключ, то генерим событие извлечения ключа.
                    if (prev != null && prev.KeyInserted && current.KeyInserted && !Equals(prev, current))
                    {
                        return new[] { KeyExtractedEvent.Instance, current };
                    }

                    return current.AsSequence();
                })
                .SelectMany(_ => _);
        }

        internal IObservable<IWaiterLockEvent> WaiterLockEvents
        {
            get
            {
                return this.waiterLockEventsObservable;
            }
        }

        internal void Start()
        {
            this.device.Start();
        }

        internal void Pause()
        {
            this.device.Pause();
        }

        public void Dispose()
        {
            this.device.Dispose();
        }
    }
}
