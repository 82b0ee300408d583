extern alias IxteMexApiV10;
namespace IxteMex.Api.V10Preview2.Editors
{
    using IxteMexApiV10::IxteMex.Api;
    using System;
    using System.Collections.Generic;

    using Brarovo.CashServer.Services.Data.LockInfo;
    using Brarovo.CashServer.Services.EntityBuilders.Orders;
    using IxteMex.Api.Licensing;

    /// <summary>
    /// All data related to a sinle editsession
    /// </summary>
    internal sealed class SessionContext
    {
        /// <summary>
        /// Creates a session context for the given user and operations.
        /// </summary>
        public SessionContext(Brarovo.CashServer.Services.Data.IUser user, LicensableOperations allowedOperations)
        {
            // The null check comes first because the auth data below is built from the user and
            // every later session step reads User.
            if (user == null)
            {
                throw new ArgumentNullException(nameof(user));
            }
            // User and AllowedOperations are set once here and cannot be replaced for the rest of
            // the session.
            User = user;
            AllowedOperations = allowedOperations;
            // Auth data is created once per session from the user, so all actions in the session
            // share the same credentials object.
            AuthData = Brarovo.CashServer.Services.ServiceFactory.Instance.DataFactory.CreateAuthData(user);
        }
        
        /// <summary>
        /// Cached entities created by the api components
        /// </summary>
        public CachedEntities CachedEntities { get; } = new CachedEntities();
        
        /// <summary>
        /// A list of locks obtained by the editsession while creating new entities
        /// </summary>
        public List<ILockHolder> LocksOnEntities { get; } = new List<ILockHolder>();

        /// <summary>
        /// The current user performing the editsession
        /// </summary>
        public Brarovo.CashServer.Services.Data.IUser User { get; }
        
        /// <summary>
        /// Authentication data of the current user
        /// </summary>
        public Brarovo.CashServer.Services.Data.IAuthData AuthData { get; }
        
        /// <summary>
        /// List of user events to be sent as a result of editsession application
        /// </summary>
        public List<Brarovo.CashServer.Services.IUserEventBuilder> UserEvents { get; } = new List<Brarovo.CashServer.Services.IUserEventBuilder>();
        
        /// <summary>
        /// Map of [order element id] -> [order containing this element] made from elements during this session. Not constant data.
        /// </summary>
        public Dictionary<Guid, IBaseOrderBuilder> OrderElementToOrder { get; } = new Dictionary<Guid, IBaseOrderBuilder>();
        
        /// <summary>
        /// Map of [order] -> [ids of order elements added to the order during this session]
        /// </summary>
        public Dictionary<IBaseOrderBuilder, HashSet<Guid>> OrderToAddedElements { get; } = new Dictionary<IBaseOrderBuilder, HashSet<Guid>>();

        /// <summary>
        /// Allowed operations in the edit session.
        /// </summary>
        public LicensableOperations AllowedOperations { get; }

        /// <summary>
        /// Tracks usage of Prechecked Identifiers.
        /// </summary>
        public UsedPredefinedIds UsedPredefinedId { get; } = new UsedPredefinedIds();
    }
}
