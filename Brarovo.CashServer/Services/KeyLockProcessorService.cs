/*
 * Turns raw waiter-lock device events into user-level key statuses and locks the UI when a
 * key-authenticated user's key goes away. Init builds the device from configuration and derives
 * four filtered views of one status subject. TrySubscribeToWaiterLockProcessorEvents starts a
 * processor whose events are combined with the substitution-card list, then checked against the
 * previous device state and the user store on the main thread, before being pushed into the
 * subject. Sessions that did not log in by key keep the processor paused through a counted
 * suspend/resume pair, and session changes rebuild this wiring.
 */
using Brarovo.CashServer.Data;
using Brarovo.CashServer.Services.Core;
using Brarovo.CashServer.Services.Data;
using Brarovo.Framework.Attributes.JetBrains;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.CardProcessor;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Localization.Resources;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using Brarovo.CashServer.KeyProcessors;
using Brarovo.CashServer.Services.KeyProcessor;

namespace Brarovo.CashServer.Services
{
    /// <summary>
    /// Init must run before TrySubscribeToWaiterLockProcessorEvents, because the observable
    /// properties and IsActive are only set once a device exists.
    /// </summary>
    [UsedImplicitly]
    internal sealed class KeyLockProcessorService : ServiceBase, IKeyLockProcessorService, IInitable, IDisposable
    {
        private IEntitiesManager entitiesManager;
        private IConfigService configService;
        private IMessageService messageService;
        private IMainThreadDispatcher mainThreadDispatcher;
        private ICurrentUserService currentUserService;
        private IUserService userService;
        private WaiterLockProcessor waiterLockProcessor;
        private IWaiterLockDevice waiterLockDevice;
        private IDisposable waiterLockSubscription;
        private IDisposable keyRemovedSubscription;
        private IDisposable suspendEvents;
        /// <summary>
        /// A BehaviorSubject replays its latest status to each new subscriber, so subscribing to
        /// one of the filtered views can fire at once with the current value.
        /// </summary>
        private readonly BehaviorSubject<KeyStatusUpdatedEventArgs> keyStatusUpdated;
        /// <summary>
        /// Holds the device event handled most recently; the handler compares against it to add
        /// synthetic removals.
        /// </summary>
        private IWaiterLockEvent lastProcessorState;
        /// <summary>
        /// Number of suspensions not yet ended; processing restarts only when it falls back to
        /// zero.
        /// </summary>
        private int suspendCounter;

        public KeyLockProcessorService(IEntitiesManager entitiesManager, IConfigService configService, IMessageService messageService, IMainThreadDispatcher mainThreadDispatcher, ICurrentUserService currentUserService, IUserService userService, IServiceProvider serviceProvider)
            : base(serviceProvider)
        {
            this.entitiesManager = entitiesManager;
            this.configService = configService;
            this.messageService = messageService;
            this.mainThreadDispatcher = mainThreadDispatcher;
            this.currentUserService = currentUserService;
            this.userService = userService;
            this.keyStatusUpdated = new BehaviorSubject<KeyStatusUpdatedEventArgs>(KeyStatusUpdatedEventArgs.Empty);
        }

        public IObservable<KeyStatusUpdatedEventArgs> KeyInserted { get; private set; }

        public IObservable<KeyStatusUpdatedEventArgs> FreeKeyInserted { get; private set; }

        public IObservable<KeyStatusUpdatedEventArgs> KeyRemoved { get; private set; }

        public IObservable<KeyStatusUpdatedEventArgs> KeyFailed { get; private set; }

        public void Init()
        {
            try
            {
                this.waiterLockDevice = WaiterLockDeviceFactory.GetWaiterLockDevice(this.configService.CashServerConfig);
            }
            catch (ArgumentException)
            {
                this.waiterLockDevice = null;
                // The device is left null, so the branch below logs it and IsActive stays false.
                this.messageService.AddErrorMessage(CommonLocalResources.ConfigFileWaiterLockError, MessagesResources.WaiterLock, new TimeSpan?(), false);
            }
            if (this.waiterLockDevice == null)
            {
                Log.Info("WaiterLock device instance not created");
            }
            else
            {
                Log.InfoFormat("{0} instance created: {1}", this.waiterLockDevice.GetType(), this.waiterLockDevice);
                this.IsActive = true;
                // The four views split statuses by user and fail reason: a found user, an unknown
                // key, a removal, or any other failure such as an ambiguous card or a lock error.
                this.KeyInserted = Observable.Where<KeyStatusUpdatedEventArgs>(this.keyStatusUpdated, s => s.User != null);
                this.FreeKeyInserted = Observable.Where<KeyStatusUpdatedEventArgs>(this.keyStatusUpdated, s => s.User == null && s.UserAuthorizationFailReason == UserAuthorizationFailReason.KeyNotFound);
                // Empty status carries no fail reason (None), so it counts as a removal.
                this.KeyRemoved = Observable.Where<KeyStatusUpdatedEventArgs>(this.keyStatusUpdated, s => s.User == null && s.UserAuthorizationFailReason == UserAuthorizationFailReason.None);
                this.KeyFailed = Observable.Where<KeyStatusUpdatedEventArgs>(this.keyStatusUpdated, s => s.User == null && s.UserAuthorizationFailReason != UserAuthorizationFailReason.None);
            }
        }

        public void Dispose()
        {
            // A null processor means the service never subscribed or was already disposed, which
            // makes a second call a no-op.
            if (this.waiterLockProcessor == null)
            {
                return;
            }
            IDisposable waiterLockSubscription = this.waiterLockSubscription;
            if (waiterLockSubscription != null)
            {
                waiterLockSubscription.Dispose();
            }
            this.currentUserService.ActiveSessionChanged -= new EventHandler(this.UserService_ActiveSessionChanged);
            IDisposable keyRemovedSubscription = this.keyRemovedSubscription;
            if (keyRemovedSubscription != null)
            {
                keyRemovedSubscription.Dispose();
            }
            this.waiterLockProcessor.Dispose();
            this.waiterLockProcessor = null;
        }

        public bool IsActive { get; private set; }

        public void TrySubscribeToWaiterLockProcessorEvents()
        {
            if (!this.IsActive || this.waiterLockDevice == null)
            {
                return;
            }
            // The event pipeline is attached before Start is called.
            this.waiterLockProcessor = new WaiterLockProcessor(this.waiterLockDevice);
            this.SubscribeToKeysAndSubsctituionCards();
            this.currentUserService.ActiveSessionChanged += new EventHandler(this.UserService_ActiveSessionChanged);
            this.waiterLockProcessor.Start();
        }

        public IDisposable SuspendEvents()
        {
            WaiterLockProcessor waiterLockProcessor = this.waiterLockProcessor;
            if (waiterLockProcessor == null)
            {
                throw new ObjectDisposedException("waiterLockProcessor");
            }
            // The field is cleared so a nested suspend does not dispose it a second time.
            if (this.waiterLockSubscription != null)
            {
                this.waiterLockSubscription.Dispose();
                this.waiterLockSubscription = null;
            }
            waiterLockProcessor.Pause();
            ++this.suspendCounter;
            // Rx's Disposable.Create runs its action at most once, so each returned handle can
            // lower the counter only once.
            return Disposable.Create(new Action(this.ResumeEvents));
        }

        private void ResumeEvents()
        {
            if (this.waiterLockProcessor == null)
            {
                return;
            }
            // With two open suspensions the counter is 2; disposing the first leaves 1 and
            // returns, and disposing the second reaches 0 and resubscribes and restarts the
            // processor.
            int remainingSuspensions = this.suspendCounter - 1;
            this.suspendCounter = remainingSuspensions;
            if (remainingSuspensions != 0)
            {
                return;
            }
            this.SubscribeToKeysAndSubsctituionCards();
            this.waiterLockProcessor.Start();
        }

        public IDisposable SuspendKeyRemovedEvents()
        {
            // Without a device there is nothing to pause, so an empty handle is returned.
            if (!this.IsActive)
            {
                return Disposable.Empty;
            }
            IDisposable keyRemovedSubscription = this.keyRemovedSubscription;
            if (keyRemovedSubscription != null)
            {
                keyRemovedSubscription.Dispose();
            }
            // On release, whatever removal subscription or session-based suspension exists is torn
            // down and rebuilt from the current session.
            return Disposable.Create(() =>
            {
                IDisposable currentKeyRemovedSubscription = this.keyRemovedSubscription;
                if (currentKeyRemovedSubscription != null)
                {
                    currentKeyRemovedSubscription.Dispose();
                }
                IDisposable currentSuspendEvents = this.suspendEvents;
                if (currentSuspendEvents != null)
                {
                    currentSuspendEvents.Dispose();
                }
                this.SubscribeToKeyRemovedIfNeed(this.currentUserService.ActiveSession);
            });
        }

        /// <summary>
        /// A null session leaves no removal handling and no suspension in place.
        /// </summary>
        private void SubscribeToKeyRemovedIfNeed([CanBeNull] IUserSession activeSession)
        {
            if (activeSession == null)
            {
                return;
            }
            if (activeSession.AuthType == AuthType.Key)
            {
                // Because the subject replays its latest value, subscribing while the last status
                // is a removal or failure locks the UI straight away.
                this.keyRemovedSubscription = Observable.Merge<KeyStatusUpdatedEventArgs>(this.KeyRemoved, this.KeyFailed).Subscribe<KeyStatusUpdatedEventArgs>(_ => this.mainThreadDispatcher.Execute(() =>
                {
                    IUserSession currentSession = this.currentUserService.ActiveSession;
                    // The session is checked again on the main thread because it may have changed
                    // between the status push and this callback.
                    if ((currentSession != null ? (currentSession.AuthType == AuthType.Key ? 1 : 0) : 0) != 0)
                    {
                        IxteMex.Common.Ui.MvcFramework.Events.OnBeforeLockUIByKey(null);
                        IxteMex.Common.Ui.MvcFramework.Events.OnLockUI(null);
                    }
                }));
            }
            else
            {
                // Sessions that did not authenticate by key keep device events paused; the handle
                // is stored so a later session change can resume them.
                this.suspendEvents = this.SuspendEvents();
            }
        }

        private void SubscribeToKeysAndSubsctituionCards()
        {
            // The card stream emits the current singleton first, so CombineLatest can produce
            // output as soon as the first device event arrives.
            IObservable<SubstitutionCards> observable = Observable.StartWith<SubstitutionCards>(Observable.Select<EntityChangedEventArgs<SubstitutionCards>, SubstitutionCards>(this.entitiesManager.FrontEntities.GetObserverableFor<SubstitutionCards>(), e => e.Entity), this.entitiesManager.FrontEntities.GetSingleton<SubstitutionCards>());
            // The pair holds the event and whether the inserted key maps to a substitution-card
            // user. A card-list update that flips this flag yields a pair unlike the last, so the
            // same device event is sent to the handler again; DistinctUntilChanged checks each
            // pair against the previous one.
            this.waiterLockSubscription = Observable.Select<Pair<IWaiterLockEvent, bool>, IWaiterLockEvent>(Observable.DistinctUntilChanged<Pair<IWaiterLockEvent, bool>>(Observable.CombineLatest<IWaiterLockEvent, SubstitutionCards, Pair<IWaiterLockEvent, bool>>(Observable.DistinctUntilChanged<IWaiterLockEvent>(this.waiterLockProcessor.WaiterLockEvents), observable, (e, cards) => Tuples.Pair<IWaiterLockEvent, bool>(e, e.KeyInserted && cards.GetUserBySubstitutionCard(e.KeyNumber) != null))), p => p.First).Subscribe<IWaiterLockEvent>(new Action<IWaiterLockEvent>(this.StatusUpdateEventHandler));
        }

        private void StatusUpdateEventHandler(IWaiterLockEvent args)
        {
            this.mainThreadDispatcher.Execute(() =>
            {
                // Error events without a key session return early, so lastProcessorState is not
                // updated for them.
                if (args.ErrorEvent)
                {
                    IUserSession activeSession = this.currentUserService.ActiveSession;
                    if ((activeSession != null ? (activeSession.AuthType == AuthType.Key ? 1 : 0) : 0) == 0)
                    {
                        return;
                    }
                    Log.Debug("Error event.");
                    IWaiterLockEvent lastProcessorState = this.lastProcessorState;
                    // An Empty status is pushed before the failure only when the previous state
                    // was a plain no-key state.
                    if (lastProcessorState != null && !lastProcessorState.ErrorEvent && !lastProcessorState.KeyInserted)
                    {
                        this.keyStatusUpdated.OnNext(KeyStatusUpdatedEventArgs.Empty);
                    }
                    this.keyStatusUpdated.OnNext(new KeyStatusUpdatedEventArgs(UserAuthorizationFailReason.KeyLockFailed));
                }
                else if (args.KeyInserted)
                {
                    Log.Debug("Key was inserted. Key number: " + args.KeyNumber + ".");
                    IWaiterLockEvent lastProcessorState = this.lastProcessorState;
                    // Switching from key "A" to key "B" with no removal in between pushes Empty
                    // first, then B's lookup result. Two null numbers count as equal, while null
                    // against a value counts as different.
                    if (lastProcessorState != null && lastProcessorState.KeyInserted)
                    {
                        string keyNumber1 = lastProcessorState.KeyNumber;
                        string keyNumber2 = args.KeyNumber;
                        if ((keyNumber1 != null ? (!keyNumber1.Equals(keyNumber2) ? 1 : 0) : (keyNumber2 != null ? 1 : 0)) != 0)
                        {
                            this.keyStatusUpdated.OnNext(KeyStatusUpdatedEventArgs.Empty);
                        }
                    }
                    // The lookup throws on a null or empty key number, so inserted-key events must
                    // carry one.
                    this.keyStatusUpdated.OnNext(this.GetStatusKeyUpdatedEventArgs(args.KeyNumber));
                }
                else
                {
                    // Removals are only reported while the session was opened by key;
                    // lastProcessorState is still updated in either case.
                    IUserSession activeSession = this.currentUserService.ActiveSession;
                    if ((activeSession != null ? (activeSession.AuthType == AuthType.Key ? 1 : 0) : 0) != 0)
                    {
                        Log.Debug("Key was removed.");
                        this.keyStatusUpdated.OnNext(KeyStatusUpdatedEventArgs.Empty);
                    }
                }
                this.lastProcessorState = args;
            });
        }

        private KeyStatusUpdatedEventArgs GetStatusKeyUpdatedEventArgs(string keySerialNumber)
        {
            if (string.IsNullOrEmpty(keySerialNumber))
            {
                throw new ArgumentException("Cannot parse empty key serial number", nameof(keySerialNumber));
            }
            // Users are matched by exact Card equality with the serial number.
            IReadOnlyCollection<IUser> users = this.userService.SearchUserToAuthorize(user => user.Card == keySerialNumber);
            // Zero matches reach FreeKeyInserted, one reaches KeyInserted, and several reach
            // KeyFailed as AmbiguousCardNumber.
            switch (users.Count)
            {
                case 0:
                    return new KeyStatusUpdatedEventArgs(UserAuthorizationFailReason.KeyNotFound, keySerialNumber);
                case 1:
                    return new KeyStatusUpdatedEventArgs(users.Single<IUser>(), keySerialNumber);
                default:
                    return new KeyStatusUpdatedEventArgs(UserAuthorizationFailReason.AmbiguousCardNumber, keySerialNumber);
            }
        }

        private void UserService_ActiveSessionChanged(object sender, EventArgs e)
        {
            // Both handles are disposed before resubscribing, so the suspend counter is released
            // first; disposing a stale handle again does nothing.
            IDisposable keyRemovedSubscription = this.keyRemovedSubscription;
            if (keyRemovedSubscription != null)
            {
                keyRemovedSubscription.Dispose();
            }
            IDisposable suspendEvents = this.suspendEvents;
            if (suspendEvents != null)
            {
                suspendEvents.Dispose();
            }
            this.SubscribeToKeyRemovedIfNeed(this.currentUserService.ActiveSession);
        }
    }
}
