using System;
using PermissionsCheckMode = Brarovo.CashServer.Services.PermissionsCheckMode;

namespace IxteMex.Api.V10Preview1.Extensions
{
    internal static class PermissionExtensions
    {
        /// <summary>
        /// Only the two modes below are translated; any other value throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        public static PermissionsCheckMode ToBrarovoType(this IxteMex.Api.Data.Security.PermissionsCheckMode checkMode)
        {
            switch (checkMode)
            {
                case IxteMex.Api.Data.Security.PermissionsCheckMode.SELF_AFFECTED:
                    return PermissionsCheckMode.SELF_AFFECTED;
                case IxteMex.Api.Data.Security.PermissionsCheckMode.NO_CHECK:
                    return PermissionsCheckMode.NO_CHECK;
                default:
                    throw new ArgumentOutOfRangeException(nameof(checkMode), checkMode, null);
            }
        }
    }
}
