extern alias IxteMexApiV9;
using Brarovo.CashServer.Services;
using System;

namespace IxteMex.Api.V9.Extensions
{
    static class PermissionExtensions
    {
        /// <summary>
        /// Maps the common security check mode onto the cash-server mode (at least one: Any; all: All); any
        /// value outside the two known members throws rather than silently picking a mode.
        /// </summary>
        public static Brarovo.CashServer.Services.PermissionsCheckMode ToBrarovoType(this IxteMexApiV9::IxteMex.Api.Common.Security.PermissionsCheckMode checkMode)
        {
            switch (checkMode)
            {
                case IxteMexApiV9::IxteMex.Api.Common.Security.PermissionsCheckMode.AtLeastOneMode:
                    return Brarovo.CashServer.Services.PermissionsCheckMode.Any;
                case IxteMexApiV9::IxteMex.Api.Common.Security.PermissionsCheckMode.AllPermissionsMode:
                    return Brarovo.CashServer.Services.PermissionsCheckMode.All;
                default:
                    throw new ArgumentOutOfRangeException(nameof(checkMode), checkMode, null);
            }
        }
    }
}
