/*
 * Contract for a model of incoming messages: the latest message text and its type, a count, an
 * Init entry point and switching of notifications.
 */
using System;
using System.Reactive;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces
{
    public interface INewMessagesModel
    {
        string LastMessage { get; }
        Brarovo.CashServer.Services.Data.MessageType LastMessageType { get; }
        int Count { get; }
        void Init();
        /// <summary>
        /// Returns an IDisposable, so a caller can scope the suspension with a using block.
        /// </summary>
        IDisposable SuspendNotifications();
        /// <summary>
        /// Emits Unit, which carries no data, so subscribers read NotificationsEnabled to learn the
        /// new state.
        /// </summary>
        IObservable<Unit> NotificationsEnabledChanged { get; }
        bool NotificationsEnabled { get; }
    }
}
