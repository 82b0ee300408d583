/*
 * Converts the API permission check mode into the server's mode with the same name.
 */
using System;

namespace IxteMex.Api.V8Preview3.Extensions
{
    static class PermissionExtensions
    {
        public static Brarovo.CashServer.Services.PermissionsCheckMode ToBrarovoType(this PermissionsCheckMode checkMode)
        {
            switch (checkMode)
            {
                case PermissionsCheckMode.Any: return CashServer.Services.PermissionsCheckMode.Any;
                case PermissionsCheckMode.All: return CashServer.Services.PermissionsCheckMode.All;
                // Only Any and All are handled; every other value throws.
                default: throw new ArgumentOutOfRangeException(nameof(checkMode), checkMode, null);
            }
        }
    }
}
