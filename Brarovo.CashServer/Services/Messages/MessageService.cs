/*
 * Keeps the in-memory list of user-facing messages in a BehaviorSubject, paired with the earliest
 * expiry time among them, and pushes each new list to subscribers. Init loads saved messages and,
 * while the list is non-empty, runs a per-tick check that drops expired messages; it also merges
 * the diagnostic messages the diagnostics service pushes. The Add methods, MarkRead and the expiry
 * check all replace the list under one lock. Init must run before any other member, since the
 * subject is created there.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Concurrency;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using Brarovo.CashServer.Data;
using Brarovo.CashServer.Services.Core;
using Brarovo.CashServer.Services.Data;
using Brarovo.Common;
using Brarovo.Framework.Common;
using IxteMex.Common.Core;
using IxteMex.Common.Extensions;

namespace Brarovo.CashServer.Services.Messages
{
    internal sealed class MessageService : ServiceBase, IMessageService, IInitable, IDisposable
    {
        // DI
        private IEntitiesManager entitiesManager;
        private IConfigService configService;

        /// <summary>
        /// Per-sender cap enforced in Add, where the oldest surplus message of that sender is
        /// dropped.
        /// </summary>
        private const int MessagesPerSenderLimit = 100;

        private readonly object syncObj;
        /// <summary>
        /// Item2 is DateTime.MaxValue when Item1 is empty; DeleteExpiredMessages compares it with
        /// the tick time to skip ticks where nothing can have expired.
        /// </summary>
        private BehaviorSubject<ValueTuple<IReadOnlyCollection<Message>, DateTime>> changes; // Messages and message expiration timestamp
        /// <summary>
        /// Its IsDisposed flag also serves as the stopped check in Add and MarkRead.
        /// </summary>
        private readonly CompositeDisposable subscriptions;

        // ReSharper disable once SuggestBaseTypeForParameter
        public MessageService(IServiceProvider serviceProvider, IEntitiesManager entitiesManager, IConfigService configService)
            : base(serviceProvider)
        {
            this.entitiesManager = entitiesManager;
            this.configService = configService;
            syncObj = new object();
            subscriptions = new CompositeDisposable();
        }

        public void Init()
        {
            Storage.DeleteExpiredMessages(DateTime.Now);
            changes = new BehaviorSubject<ValueTuple<IReadOnlyCollection<Message>, DateTime>>(WithExpireTime(Storage.GetAllMessages().OrderByDescending(m => m.ReceiveTime).ToList()));

            // Emits only when the list switches between empty and non-empty, and is shared, so the
            // ticker below starts and stops once per switch rather than on every update.
            var hasMessagesChanges = changes
                .Select(x => x.Item1.Count > 0)
                .DistinctUntilChanged()
                .Publish()
                .RefCount();

            // Each switch to non-empty starts a ticker that ends at the next switch to empty, so
            // no timer runs while there is nothing to expire.
            var messagesDeleterSubscription = hasMessagesChanges
                .Where(hasMessages => hasMessages)
                .SelectMany(_ => Ticker.Instance.CreateSecondElapsedObservable().TakeUntil(hasMessagesChanges.Where(hasMessages => !hasMessages)))
                .Subscribe(DeleteExpiredMessages);

            var diagMessagesSubscription = ServiceBase.Services.Diagnostics.DiagnosticMessages.Subscribe(Add);

            subscriptions.Add(messagesDeleterSubscription);
            subscriptions.Add(diagMessagesSubscription);
        }

        /// <summary>
        /// Delivery on the thread pool keeps subscribers out of the lock held when OnNext is
        /// called; new subscribers get the current list at once.
        /// </summary>
        public IObservable<IReadOnlyCollection<IMessage>> Changes => changes.Select(x => x.Item1).ObserveOn(ThreadPoolScheduler.Instance);

        #region Implementation of IMessageService

        /// <summary>
        /// The cast throws if the injected manager is not the concrete EntitiesManager.
        /// </summary>
        private EntitiesStorage Storage => ((EntitiesManager)entitiesManager).Storage;

        public void AddErrorMessage(string text, string sender, TimeSpan? expireTimeOut = null, bool rememberAfterShutdown = false)
        {
            if (text == null)
                throw new ArgumentNullException("text");
            if (sender == null)
                throw new ArgumentNullException("sender");

            Add(text, sender, MessageType.Error, expireTimeOut, rememberAfterShutdown);
        }

        public void AddWarningMessage(string text, string sender, TimeSpan? expireTimeOut = null, bool rememberAfterShutdown = false)
        {
            if (text == null)
                throw new ArgumentNullException("text");
            if (sender == null)
                throw new ArgumentNullException("sender");

            Add(text, sender, MessageType.Warning, expireTimeOut, rememberAfterShutdown);
        }

        public void AddNotificationMessage(string text, string sender, TimeSpan? expireTimeOut = null, bool rememberAfterShutdown = false)
        {
            if (text == null)
                throw new ArgumentNullException("text");
            if (sender == null)
                throw new ArgumentNullException("sender");

            Add(text, sender, MessageType.Notification, expireTimeOut, rememberAfterShutdown);
        }

        /// <summary>
        /// Puts the new message at the head of the list. While walking the current list, messages
        /// from the same sender are counted, starting from 1 for the new one; the first that pushes
        /// the count past the limit, or has the same text, is dropped, and no other message is
        /// dropped in this call. Example: a sender with 100 distinct messages reaches 101 at the
        /// last of them in list order, which is removed, leaving 100.
        /// </summary>
        private void Add(string text, string sender, MessageType type,
            TimeSpan? expireTimeOut, bool rememberAfterShutdown)
        {
            if (text == null)
                throw new ArgumentNullException("text");
            if (sender == null)
                throw new ArgumentNullException("sender");
            // A null timeout falls back to the configured default.
            if (expireTimeOut.HasValue && expireTimeOut.Value <= TimeSpan.Zero)
                throw new ArgumentOutOfRangeException("expireTimeOut", expireTimeOut, "expireTimeOut cannot be less or equal to zero.");

            var currentTime = DateTime.Now;
            var expireTime = currentTime + (expireTimeOut ?? configService.CashServerConfig.MessagesExpireTimeout);

            var message = new Message(text, sender, null, currentTime, expireTime, type, true);

            lock (syncObj)
            {
                if (subscriptions.IsDisposed)
                    return;

                var newMessages = new List<Message> { message };
                var messagesPerSender = newMessages.Count;
                Log.InfoFormat("Message: {0}, Sender: {1}, Type: {2}, ReceiveTime: {3}, ExpireTime: {4}", message.Text, message.Sender, message.Type, message.ReceiveTime, message.ExpireTime);

                Message messageToRemove = null;
                foreach (var msg in changes.Value.Item1)
                {
                    if (messageToRemove == null && msg.Sender == message.Sender)
                    {
                        ++messagesPerSender;
                        if (messagesPerSender > MessagesPerSenderLimit || msg.Text == message.Text)
                        {
                            messageToRemove = msg;
                            continue;
                        }
                    }
                    newMessages.Add(msg);
                }
                // Only messages meant to outlive a restart are stored; the dropped message is
                // deleted there too, so it does not come back on the next Init.
                if (rememberAfterShutdown)
                    Storage.AddNewAndDeleteDuplicatedMessages(message.AsSequence(), messageToRemove?.AsSequence() ?? Enumerable.Empty<Message>());

                // The earliest expiry is the smaller of the old one and this message's; it is not
                // recomputed for a dropped message, so it may only be earlier than needed, which
                // makes the next tick rescan the list.
                changes.OnNext((newMessages, DateTimeUtils.Min(changes.Value.Item2, expireTime)));
            }
        }

        /// <summary>
        /// Merges one batch of diagnostic messages, matched to current ones by (Sender, CheckerId).
        /// Messages without a CheckerId pass through in order, diagnostic ones are appended after
        /// them, and none is stored.
        /// </summary>
        private void Add(IReadOnlyCollection<DiagnosticMessage> newDiagnosticMessages)
        {
            if (newDiagnosticMessages == null)
                throw new ArgumentNullException("newDiagnosticMessages");

            lock (syncObj)
            {
                if (subscriptions.IsDisposed)
                    return;

                var currentTime = DateTime.Now;

                var (diagMessages, nonDiagMessages) = changes.Value.Item1.Split(m => m.CheckerId != null);

                // The batch is deduplicated by key before ToDictionary, which throws on duplicate
                // keys; the current list holds one diagnostic message per key because this method
                // writes back one per key.
                var newDiagMessagesDict = newDiagnosticMessages.Distinct(GetKey).ToDictionary(GetKey);
                var oldDiagMessagesDict = diagMessages.ToDictionary(GetKey);

                var matchingMessages = newDiagMessagesDict.Select(kvp =>
                    Tuples.Pair(kvp.Value, oldDiagMessagesDict.GetOrDefault(kvp.Key))).ToList();

                // Keys no longer reported are paired with null, so their messages stay until they
                // expire normally.
                matchingMessages.AddRange(oldDiagMessagesDict.Where(kvp => !newDiagMessagesDict.ContainsKey(kvp.Key))
                    .Select(kvp => Tuples.Pair<DiagnosticMessage, Message>(null, kvp.Value)));

                foreach (var curMessage in matchingMessages)
                {
                    var newDiagMessage = curMessage.First;
                    var oldDiagMessage = curMessage.Second;

                    if (newDiagMessage == null)
                    {
                        if (oldDiagMessage != null)
                            nonDiagMessages.Add(oldDiagMessage);
                        continue;
                    }
                    if (oldDiagMessage == null)
                    {
                        var diagMessage = new Message(newDiagMessage.Text, newDiagMessage.Sender, newDiagMessage.CheckerId,
                            currentTime, currentTime.Add(configService.CashServerConfig.MessagesExpireTimeout), newDiagMessage.Type, true);
                        nonDiagMessages.Add(diagMessage);
                        Log.InfoFormat("Diagnostic message: {0}, Sender: {1}, CheckerId: {2}, Type: {3}, ReceiveTime: {4}, ExpireTime: {5}",
                            diagMessage.Text, diagMessage.Sender, diagMessage.CheckerId, diagMessage.Type, diagMessage.ReceiveTime, diagMessage.ExpireTime);
                        continue;
                    }

                    // обновляем ReceiveTime и ExpireTime при перевыпуске сообщения, чтобы перевыпущенные сообщения не остались в журнале
                    if (currentTime - oldDiagMessage.ReceiveTime > CommonConstants.RepeatDiagnosticMessagesInterval)
                    {
                        var diagMessage = new Message(newDiagMessage.Text, newDiagMessage.Sender, newDiagMessage.CheckerId,
                            currentTime, currentTime.Add(configService.CashServerConfig.MessagesExpireTimeout), newDiagMessage.Type, true);
                        nonDiagMessages.Add(diagMessage);
                        Log.InfoFormat("Diagnostic message: {0}, Sender: {1}, CheckerId: {2}, Type: {3}, ReceiveTime: {4}, ExpireTime: {5}",
                            diagMessage.Text, diagMessage.Sender, diagMessage.CheckerId, diagMessage.Type, diagMessage.ReceiveTime, diagMessage.ExpireTime);
                    }
                    else
                    {
                        nonDiagMessages.Add(oldDiagMessage);
                    }
                }

                changes.OnNext(WithExpireTime(nonDiagMessages));
            }
        }

        private static Pair<string, string> GetKey(Message msg)
        {
            return Tuples.Pair(msg.Sender, msg.CheckerId);
        }

        private static Pair<string, string> GetKey(DiagnosticMessage msg)
        {
            return Tuples.Pair(msg.Sender, msg.CheckerId);
        }

        /// <summary>
        /// An empty list yields DateTime.MaxValue, so the expiry check never runs its filter for
        /// it.
        /// </summary>
        private static ValueTuple<IReadOnlyCollection<Message>, DateTime> WithExpireTime(IReadOnlyCollection<Message> messages)
        {
            var earliestExpirationTime = messages.Select(m => m.ExpireTime).DefaultIfEmpty(DateTime.MaxValue).Min();
            return (messages, earliestExpirationTime);
        }

        public void MarkRead()
        {
            lock (syncObj)
            {
                if (subscriptions.IsDisposed)
                    return;
                // The expiry time is kept, since marking read does not change expiry times.
                var readMessages = changes.Value.Item1.Select(msg => msg.AsRead()).ToList();
                Storage.MarkMessagesAsRead();
                changes.OnNext((readMessages, changes.Value.Item2));
            }
        }

        /// <summary>
        /// Called by the ticker subscription from Init with the tick time. A message whose
        /// ExpireTime equals now survives: earliest == now passes the check, the filter keeps it,
        /// and it is removed on a later tick.
        /// </summary>
        private void DeleteExpiredMessages(DateTime now)
        {
            lock (syncObj)
            {
                var earliestExpirationTime = changes.Value.Item2;
                if (earliestExpirationTime > now)
                    return;

                var notExpiredMessages = changes.Value.Item1.Where(msg => msg.ExpireTime >= now).ToList();
                Storage.DeleteExpiredMessages(now);
                changes.OnNext(WithExpireTime(notExpiredMessages));
            }
        }

        /// <summary>
        /// The null check covers Dispose without Init; taking the lock lets a running Add finish
        /// before IsDisposed turns true.
        /// </summary>
        public void Dispose()
        {
            lock (syncObj)
            {
                subscriptions.Dispose();
                changes?.OnCompleted();
            }
        }

        #endregion
    }
}
