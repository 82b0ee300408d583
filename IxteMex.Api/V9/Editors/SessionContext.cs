/*
 * Holds the state of one user's session: the user, auth data built once from that user at
 * construction, the allowed operations, and collections that callers fill. Each collection is
 * created with the instance and has no setter, so callers can change its contents but cannot
 * replace it.
 */
using System;
using System.Collections.Generic;
using IxteMex.Api.Licensing;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using UsedPredefinedIds = IxteMex.Api.V10Preview2.UsedPredefinedIds;

namespace IxteMex.Api.V9.Editors
{
    internal sealed class SessionContext
    {
        public SessionContext(IUser user, LicensableOperations allowedOperations)
        {
            // A null user is rejected before auth data is built from it.
            if (user == null)
                throw new ArgumentNullException(nameof(user));

            User = user;
            AllowedOperations = allowedOperations;
            AuthData = ServiceFactory.Instance.DataFactory.CreateAuthData(user);
        }

        public IUser User { get; }

        public IAuthData AuthData { get; }

        public LicensableOperations AllowedOperations { get; }


        public CachedEntities CachedEntities { get; } = new CachedEntities();

        public List<ILockHolder> LocksOnEntities { get; } = new List<ILockHolder>();

        public List<IUserEventBuilder> UserEvents { get; } = new List<IUserEventBuilder>();

        /// <summary>
        /// Maps an element id to its order builder. The next dictionary groups added element ids by
        /// builder.
        /// </summary>
        public Dictionary<Guid, IBaseOrderBuilder> OrderElementToOrder { get; } = new Dictionary<Guid, IBaseOrderBuilder>();

        public Dictionary<IBaseOrderBuilder, HashSet<Guid>> OrderToAddedElements { get; } = new Dictionary<IBaseOrderBuilder, HashSet<Guid>>();

        public UsedPredefinedIds UsedPredefinedId { get; } = new UsedPredefinedIds();
    }
}
