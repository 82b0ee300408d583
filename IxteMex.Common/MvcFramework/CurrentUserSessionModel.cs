/*
 * Exposes the active session's user and an observable of user changes, built on the current-user
 * service's session-change event.
 */
using System;
using System.Reactive.Linq;
using JetBrains.Annotations;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using IxteMex.Common.MvcFramework.ModelInterfaces;

namespace IxteMex.Common.MvcFramework
{
    public sealed class CurrentUserSessionModel : ISessionModelBase
    {
        #region Fields

        [NotNull] private readonly ICurrentUserService currentUserService;
        #endregion

        public CurrentUserSessionModel([NotNull] ICurrentUserService currentUserService)
        {
             this.currentUserService = currentUserService ?? throw new ArgumentNullException(nameof(currentUserService));
            // Each event reads CurrentUser afresh and ignores the event args. DistinctUntilChanged
            // drops events that leave the same user. Publish/RefCount share one event handler
            // among all subscribers, attaching it on the first subscription and detaching it after
            // the last. Nothing is emitted on subscribe until the next event.
            CurrentUserChanged =
                Observable.FromEventPattern<EventHandler, EventArgs>(
                    h => currentUserService.ActiveSessionChanged += h,
                    h => currentUserService.ActiveSessionChanged -= h)
                .Select(_ => CurrentUser)
                .DistinctUntilChanged()
                .Publish()
                .RefCount();
        }

        #region Implementation of ISessionModelBase

        [CanBeNull]
        public IUser CurrentUser => currentUserService.ActiveSession?.User;

        public IObservable<IUser> CurrentUserChanged { get; }
        #endregion

    }
}
