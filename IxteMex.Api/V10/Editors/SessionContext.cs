/*
 * Holds the state of one edit session: the acting user, the licensed operations, and the mutable
 * collections that callers fill as the session runs. Building it requires a user and derives auth
 * data from that user through the service factory singleton.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using IxteMex.Api.Licensing;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.EntityBuilders.Reserves;
using Brarovo.Localization.Core;
using ILockHolder = Brarovo.CashServer.Services.Data.LockInfo.ILockHolder;
using UsedPredefinedIds = IxteMex.Api.V10Preview2.UsedPredefinedIds;

namespace IxteMex.Api.V10.Editors
{
    internal sealed class SessionContext
    {
        public SessionContext(IUser user, LicensableOperations allowedOperations)
        {
            // The user is checked first, so a null user throws before CreateAuthData is ever
            // called.
            User = user ?? throw new ArgumentNullException(nameof(user));
            AllowedOperations = allowedOperations;
            AuthData = ServiceFactory.Instance.DataFactory.CreateAuthData(user);
        }

        public IUser User { get; }

        /// <summary>
        /// These properties are getter-only, so each collection instance is fixed for the life of
        /// the context. Any holder of the context can still change their contents.
        /// </summary>
        public CachedEntities CachedEntities { get; } = new CachedEntities();

        public List<ILockHolder> LocksOnEntities { get; } = new List<ILockHolder>();

        public List<IUserEventBuilder> UserEvents { get; } = new List<IUserEventBuilder>();

		/// <summary>
		/// Maps an element Id to its order builder. OrderToAddedElements stores the same link in
		/// the other direction, grouping Ids under each order builder.
		/// </summary>
		public Dictionary<Guid, IBaseOrderBuilder> OrderElementToOrder { get; } = new Dictionary<Guid, IBaseOrderBuilder>();

		public Dictionary<IBaseOrderBuilder, HashSet<Guid>> OrderToAddedElements { get; } = new Dictionary<IBaseOrderBuilder, HashSet<Guid>>();

        public UsedPredefinedIds UsedPredefinedId { get; } = new UsedPredefinedIds();

        public IAuthData AuthData { get; }

        public LicensableOperations AllowedOperations { get; }
    }
}
