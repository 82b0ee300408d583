extern alias IxteMexApiV9;
using Brarovo.CashServer.Services;
using System;

namespace IxteMex.Api.V9.Extensions
{
    static class PermissionExtensions
    {
        /// <summary>
        /// Maps the common security check mode onto the cash-server mode of the same name; any
        /// value outside the two known members throws rather than silently picking a mode.
        /// </summary>
        public static PermissionsCheckMode ToBrarovoType(this IxteMexApiV9::IxteMex.Api.Common.Security.PermissionsCheckMode checkMode)
        {
            switch (checkMode)
            {
                case IxteMexApiV9::IxteMex.Api.Common.Security.PermissionsCheckMode.AtLeastOneMode:
                    return PermissionsCheckMode.AtLeastOneMode;
                case IxteMexApiV9::IxteMex.Api.Common.Security.PermissionsCheckMode.AllPermissionsMode:
                    return PermissionsCheckMode.AllPermissionsMode;
                default:
                    throw new ArgumentOutOfRangeException(nameof(checkMode), checkMode, null);
            }
        }
    }
}
