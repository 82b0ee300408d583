using System;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.CashServer.Services.Helpers;
using Brarovo.Data;

namespace Brarovo.CashServer.Services
{
    /// <summary>
    /// Gives the appropriate AuthData and checks permissions for the given user
    /// </summary>
    public sealed class SilentPermissionChecker : IPermissionChecker
    {
        /// <summary>
        /// Built once in the constructor and returned for every granted permission, so all
        /// successful checks share the same auth data instance.
        /// </summary>
        private readonly IAuthData authData;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="user">user</param>
        /// <exception cref="ArgumentNullException">Thrown if <paramref name="user"/> is null</exception>
        public SilentPermissionChecker(IUser user)
        {
            // User must not be null, because UserAllowed dereferences it without a check.
            if (user == null)
            {
                throw new ArgumentNullException("user");
            }

            User = user;
            authData = ServiceFactory.Instance.DataFactory.CreateAuthData(user);
        }

        /// <summary>
        /// Shows whether the user is silent or not. In this case the user is always silent
        /// </summary>
        public bool IsSilent => true;

        /// <summary>
        /// Gets the user
        /// </summary>
        public IUser User { get; }

        /// <summary>
        /// Verifies whether the user has the permission or not
        /// </summary>
        /// <param name="permission">Permission to check</param>
        /// <returns>True if the user has the permission passed and false otherwise</returns>
        public bool UserAllowed(Permission permission)
        {
            return User.Allowed(permission);
        }

        /// <summary>
        /// Gets authentication data if the user has the needed permission
        /// </summary>
        /// <param name="permission">Permission to check</param>
        /// <param name="force">Not used</param>
        /// <returns>Authentication data if the user has the permission passed and null otherwise</returns>
        public IAuthData CheckPermission(Permission permission, bool force)
        {
            // The force flag plays no part here; only the user's permission decides the result.
            if (!UserAllowed(permission))
            {
                return null;
            }

            return authData;
        }

        /// <summary>
        /// Passes force as true, but since force is ignored the outcome matches the other overload.
        /// </summary>
        public IAuthData CheckPermission(Permission permission, string description)
        {
            return CheckPermission(permission, true);
        }
    }
}
