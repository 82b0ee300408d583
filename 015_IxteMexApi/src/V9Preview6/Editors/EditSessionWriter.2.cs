/*
 * Holds the per-session state for an edit session: the user, their authorization data and allowed
 * operations, plus mutable collections for cached entities, held locks, user events and
 * order-element mappings. The read-only values are fixed in the constructor, while the collections
 * start empty and are filled by callers. A second, empty part of EditSessionWriter is also
 * declared here.
 */
using Microsoft.Extensions.Logging;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.Programs;
using Brarovo.CashServer.Services.EntityBuilders;
using Brarovo.CashServer.Services.EntityBuilders.Cookings;
using Brarovo.CashServer.Services.EntityBuilders.Halls;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.EntityBuilders.Reserves;
using Brarovo.CashServer.Services.EntityBuilders.Terminals;
using Brarovo.CashServer.Services.EntityBuilders.WebOrders;
using Brarovo.CashServer.Services.Exceptions;
using Brarovo.Data;
using Brarovo.Framework.Common;
using Brarovo.Framework.Data;
using Brarovo.Framework.Data.Interfaces;
using IxteMex.Api.Editors;
using IxteMex.Api.Editors.RecoveryData;
using IxteMex.Api.Editors.Stubs;
using IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using IxteMex.Api.Licensing;
using IxteMex.Api.V9Preview6.Editors.Actions;
using System;
using System.Collections.Generic;
using System.Reactive.Subjects;
using Brarovo.Framework.Common.Log;
using Brarovo.Framework.Common.Log;
using Guid = System.Guid;

namespace IxteMex.Api.V9Preview6.Editors
{
    #pragma warning disable 3009

    /// <summary>
    /// The getter-only properties cannot be reassigned, but their collections stay mutable and
    /// shared with whoever holds the context.
    /// </summary>
    sealed class SessionContext
    {
        public CachedEntities CachedEntities { get; } = new CachedEntities();

        /// <summary>
        /// Holds all locks/handlers of the locked entities.
        /// </summary>
        public List<ILockHolder> LocksOnEntities { get; } = new List<ILockHolder>();

        public List<IUserEventBuilder> UserEvents { get; } = new List<IUserEventBuilder>();

        /// <summary>
        /// Looks up the owning order builder for an element id; each id maps to exactly one
        /// builder.
        /// </summary>
        public Dictionary<Guid, IBaseOrderBuilder> OrderElementToOrder { get; } = new Dictionary<Guid, IBaseOrderBuilder>();

        /// <summary>
        /// Keyed by the builder instance using its type's equality, and the HashSet ignores a
        /// repeated element id for the same order.
        /// </summary>
        public Dictionary<IBaseOrderBuilder, HashSet<Guid>> OrderToAddedElements { get; } = new Dictionary<IBaseOrderBuilder, HashSet<Guid>>();

        public UsedPredefinedIds UsedPredefinedId { get; } = new UsedPredefinedIds();

        public SessionContext(IUser user, LicensableOperations allowedOperations)
        {
            // Checked first because the user is passed on to CreateAuthData below.
            if (user == null) throw new ArgumentNullException(nameof(user));

            User = user;
            AllowedOperations = allowedOperations;

            // Computed once per context, so AuthData reflects the user as given at construction.
            AuthData = ServiceFactory.Instance.DataFactory.CreateAuthData(user);
        }

        /// <summary>Current user.</summary>
        public IUser User { get; }

        /// <summary>Authorization data for the current user.</summary>
        public IAuthData AuthData { get; }

        /// <summary>
        /// Operations that the user is allowed to execute (licensed features that the current user has access to).
        /// </summary>
        public LicensableOperations AllowedOperations { get; }
    }

    internal sealed partial class EditSessionWriter : IDisposable
    {
    }
}
