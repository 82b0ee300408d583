/*
 * Holds the state of one edit session: the user, auth data made from that user when the context is
 * built, the allowed operations, and empty collections for cached entities, locks, user event
 * builders, an order map and used predefined IDs. The collections have no setters, so callers fill
 * the shared instances rather than replace them.
 */
namespace IxteMex.Api.V8.Editors
{
    using Brarovo.CashServer.Services;
    using Brarovo.CashServer.Services.Data.LockInfo;
    using System;
    using System.Collections.Generic;

    using CashServices = Brarovo.CashServer.Services;

    sealed class SessionContext
    {
        public CachedEntities CachedEntities { get; } = new CachedEntities();
        public List<ILockHolder> LocksOnEntities { get; } = new List<ILockHolder>();
        public List<IUserEventBuilder> UserEvents { get; } = new List<IUserEventBuilder>();
        public Dictionary<Guid, CashServices.EntityBuilders.Orders.IBaseOrderBuilder> OrderElementToOrder { get; } = new Dictionary<Guid, CashServices.EntityBuilders.Orders.IBaseOrderBuilder>();
        public UsedPredefinedIds UsedPredefinedId { get; } = new UsedPredefinedIds();

        public SessionContext(CashServices.Data.IUser user, Licensing.LicensableOperations allowedOperations)
        {
            // A null user is rejected first, so AuthData is only ever created for a real user.
            if (user == null)
            {
                throw new ArgumentNullException("user");
            }

            this.User = user;

            this.AllowedOperations = allowedOperations;

            // AuthData is set once here through the shared service factory and is never recomputed
            // later.
            this.AuthData = ServiceFactory.Instance.DataFactory.CreateAuthData(user);
        }

        public CashServices.Data.IUser User { get; }

        public CashServices.Data.IAuthData AuthData { get; }

        public Licensing.LicensableOperations AllowedOperations { get; }
    }
}
