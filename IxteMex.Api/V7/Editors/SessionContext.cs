/*
 * Holds the per-session state of an edit: the acting user, auth data derived from that user, the
 * licensed operations, and mutable collections for cached entities, held locks, user events and a
 * map from order element Id to its order builder.
 */
extern alias IxteMexApiV7;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.CashServer.Services.Security;
using Brarovo.Data;
using IxteMex.Api.Licensing;

namespace IxteMex.Api.V7.Editors
{
    internal sealed class SessionContext
    {

        /// <summary>
        /// Each collection is created once with the context and exposed without a setter, so
        /// callers change the contents but never replace the instance.
        /// </summary>
        public CachedEntities CachedEntities { get; } = new CachedEntities();
        public List<ILockHolder> LocksOnEntities { get; } = new List<ILockHolder>();

        public List<IUserEventBuilder> UserEvents { get; } = new List<IUserEventBuilder>();
        public Dictionary<Guid, IBaseOrderBuilder> OrderElementToOrder { get; } = new Dictionary<Guid, IBaseOrderBuilder>();

        public SessionContext(IUser user, LicensableOperations allowedOperations)
        {
            // A null user is rejected before any auth data is derived from it.
            if (user == null)
            {
                throw new ArgumentNullException(nameof(user));
            }
            User = user;
            AllowedOperations = allowedOperations;
            // Auth data is built once from the user through the shared service factory, and stays
            // fixed for the life of the context.
            AuthData = ServiceFactory.Instance.DataFactory.CreateAuthData(user);
        }

        public IUser User { get; }

        public IAuthData AuthData { get; }

        public LicensableOperations AllowedOperations { get; }
    }
}
