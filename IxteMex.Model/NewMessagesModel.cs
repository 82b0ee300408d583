using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Windows;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.Framework.Common;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;

namespace IxteMex.Model
{
    /// <summary>
    /// The unread staff messages of the message service: how many there are and the newest one.
    /// Notifications are enabled unless some caller holds a suspension handle.
    /// </summary>
    internal sealed class NewMessagesModel : DisposableModelBase<NewMessagesModel>, INewMessagesModel
    {
        private static readonly DependencyPropertyKey LastMessagePropertyKey = RegisterReadOnly(o => o.LastMessage);
        public static readonly DependencyProperty LastMessageProperty = LastMessagePropertyKey.DependencyProperty;

        private static readonly DependencyPropertyKey LastMessageTypePropertyKey = RegisterReadOnly(o => o.LastMessageType);
        public static readonly DependencyProperty LastMessageTypeProperty = LastMessageTypePropertyKey.DependencyProperty;

        private static readonly DependencyPropertyKey CountPropertyKey = RegisterReadOnly(o => o.Count);
        public static readonly DependencyProperty CountProperty = CountPropertyKey.DependencyProperty;

        private readonly Subject<Unit> notificationsEnabledChanged = new Subject<Unit>();
        private int suspendCount;
        private bool initialized;

        public string LastMessage
        {
            get => (string)GetValue(LastMessageProperty);
            private set => SetValue(LastMessagePropertyKey, value);
        }

        public MessageType LastMessageType
        {
            get => (MessageType)GetValue(LastMessageTypeProperty);
            private set => SetValue(LastMessageTypePropertyKey, value);
        }

        public int Count
        {
            get => (int)GetValue(CountProperty);
            private set => SetValue(CountPropertyKey, value);
        }

        public IObservable<Unit> NotificationsEnabledChanged => notificationsEnabledChanged;

        public bool NotificationsEnabled => suspendCount == 0;

        /// <summary>Starts following the message service; a second call does nothing.</summary>
        public void Init()
        {
            if (initialized)
                return;
            initialized = true;
            AddDisposable(Services.Messages.Changes
                .ObserveOn(UiDispatcher.DispatcherScheduler)
                .Where(_ => !IsDisposed)
                .Subscribe(Update));
        }

        public IDisposable SuspendNotifications()
        {
            if (suspendCount++ == 0)
                notificationsEnabledChanged.OnNext(Unit.Default);
            return Disposable.Create(() =>
            {
                if (--suspendCount == 0)
                    notificationsEnabledChanged.OnNext(Unit.Default);
            });
        }

        private void Update(IReadOnlyCollection<IMessage> messages)
        {
            var unread = messages.Where(m => m.IsUnread).ToList();
            var last = unread.OrderBy(m => m.ReceiveTime).LastOrDefault();
            Count = unread.Count;
            LastMessage = last?.Text;
            LastMessageType = last?.Type ?? default(MessageType);
        }

        protected override void DisposeCore()
        {
            notificationsEnabledChanged.OnCompleted();
            base.DisposeCore();
        }
    }
}
