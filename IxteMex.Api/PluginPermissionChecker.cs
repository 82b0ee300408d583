/*
 * Checks plugin-call permissions against a single user. An allowed check returns the auth data
 * built once from that user in the constructor, and a denied check throws whatever exception the
 * supplied factory creates from a localized message. IsSilent is always true, and the overload
 * taking a description ignores it and delegates with force set to false.
 */
using System;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.CashServer.Services.Helpers;
using Brarovo.Common.Localization;
using Brarovo.Data;

namespace IxteMex.Api
{
    sealed class PluginPermissionChecker : IPermissionChecker
    {

        private readonly Func<string, Exception>? exceptionFunc;
        private readonly IAuthData authData;

        public PluginPermissionChecker(IUser user, Func<string, Exception>? exceptionFunc)
        {
            if (user == null) throw new ArgumentNullException(nameof(user));
            User = user;
            this.exceptionFunc = exceptionFunc;
            // Created once here, so every successful CheckPermission returns the same instance.
            this.authData = ServiceFactory.Instance.DataFactory.CreateAuthData(user);
        }

        public bool IsSilent => true;
        public IUser User { get; }

        public bool UserAllowed(Permission permission)
        {
            return User.Allowed(permission);
        }

        public IAuthData CheckPermission(Permission permission, bool force)
        {
            if (User.Allowed(permission))
            {
                return authData;
            }

            throw exceptionFunc!($"Permission denied: “{permission.GetLocalName()}” permission is required.");
        }

        public IAuthData CheckPermission(Permission permission, string description)
        {
            return CheckPermission(permission, false);
        }
    }
}
