extern alias IxteMexApiV6;
using System;
using System.Collections.Generic;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.Security;
using Brarovo.Data;
using IxteMex.Api.Licensing;

namespace IxteMex.Api.V6.Editors
{
    /// <summary>
    /// Per-session state shared by all queued actions: cached builders, locks taken, and user
    /// events collected while writing changes.
    /// </summary>
    internal sealed class SessionContext
    {
        public CachedEntities CachedEntities { get; } = new CachedEntities();

        /// <summary>
        /// Every lock an action acquires is added here so the session holds it until the session
        /// ends.
        /// </summary>
        public List<ILockHolder> LocksOnEntities { get; } = new List<ILockHolder>();

        public List<IUserEventBuilder> UserEvents { get; } = new List<IUserEventBuilder>();

        public SessionContext(IUser user, LicensableOperations allowedOperations)
        {
            if (user == null)
            {
                throw new ArgumentNullException(nameof(user));
            }
            User = user;
            AllowedOperations = allowedOperations;
            // Auth data is created once per session and reused by every action.
            AuthData = ServiceFactory.Instance.DataFactory.CreateAuthData(user);
        }

        public IUser User { get; }

        public IAuthData AuthData { get; }

        public LicensableOperations AllowedOperations { get; }
    }
}
