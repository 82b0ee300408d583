/*
 * Exposes keyboard activity and device changes as observable streams. The service also takes part
 * in initialisation and disposal.
 */
using System;
using System.Reactive;
using Brarovo.CashServer.Services.Core;
using Brarovo.CashServer.Services.KeyProcessor;

namespace Brarovo.CashServer.Services
{
    /// <summary>
    /// Сервис мониторинга событий нажатия клавиатуры. 
    /// </summary>
    public interface IKeyboardEventMonitorService : IInitable, IDisposable
    {
        /// <summary>
        /// Handled is settable, so subscribers can mark a message as handled.
        /// </summary>
        IObservable<KeyboardMessageEventArgs> KeyboardMessagesObservable { get; }

        IObservable<RawInputEventArgs> RawInputMessagesObservable { get; }

        /// <summary>
        /// Unit carries no data, so subscribers learn only that devices changed.
        /// </summary>
        IObservable<Unit> DevicesChangedObservable { get; }
    }
}
