/*
 * Holds the state of one edit session: the user, the auth data built from that user, the allowed
 * licensed operations, and collections for cached entities, held locks, user events and order
 * bookkeeping. Each collection is created empty with the context and exposed only through a
 * getter, so callers fill it in place rather than replacing it.
 */
extern alias IxteMexApiV10Preview1;
using System;
using System.Collections.Generic;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using IxteMex.Api.Licensing;
using IAuthData = Brarovo.CashServer.Services.Data.IAuthData;

namespace IxteMex.Api.V10Preview1.Editors
{
	using IxteMexApiV10Preview1::IxteMex.Api;
    internal sealed partial class EditSessionWriter : IDisposable
    {
    }

    internal sealed class SessionContext
    {
        public CachedEntities CachedEntities { get; } = new CachedEntities();
        public List<ILockHolder> LocksOnEntities { get; } = new List<ILockHolder>();

        public List<IUserEventBuilder> UserEvents { get; } = new List<IUserEventBuilder>();

        /// <summary>
        /// Maps order elements to currently changed orders.
        /// </summary>
        public Dictionary<Guid, IBaseOrderBuilder> OrderElementToOrder { get; } = new Dictionary<Guid, IBaseOrderBuilder>();

        /// <summary>
        /// Keyed by the order builder object itself, so lookups depend on that type's equality;
        /// each set holds element ids.
        /// </summary>
        public Dictionary<IBaseOrderBuilder, HashSet<Guid>> OrderToAddedElements { get; } = new Dictionary<IBaseOrderBuilder, HashSet<Guid>>();

        public UsedPredefinedIds UsedPredefinedId { get; } = new UsedPredefinedIds();

        public SessionContext(IUser user, LicensableOperations allowedOperations)
        {
            // The null check comes first so a missing user fails here rather than inside
            // CreateAuthData.
            if (user == null) throw new ArgumentNullException(nameof(user));
            User = user;
            AllowedOperations = allowedOperations;
            // Built once from the user at construction; the get-only property keeps it fixed for
            // the session.
            AuthData = ServiceFactory.Instance.DataFactory.CreateAuthData(user);
        }

        public IUser User { get; }
        public IAuthData AuthData { get; }

        public LicensableOperations AllowedOperations { get; }
    }
}
