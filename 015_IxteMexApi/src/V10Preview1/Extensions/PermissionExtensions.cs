extern alias IxteMexApiV10Preview1;
using System;
using PermissionsCheckMode = Brarovo.CashServer.Services.PermissionsCheckMode;

namespace IxteMex.Api.V10Preview1.Extensions
{
	using IxteMexApiV10Preview1::IxteMex.Api;
    internal static class PermissionExtensions
    {
        /// <summary>
        /// Only the two modes below are translated; any other value throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        public static PermissionsCheckMode ToBrarovoType(this IxteMexApiV10Preview1::IxteMex.Api.PermissionsCheckMode checkMode)
        {
            switch (checkMode)
            {
                case IxteMexApiV10Preview1::IxteMex.Api.PermissionsCheckMode.All:
                    return PermissionsCheckMode.All;
                case IxteMexApiV10Preview1::IxteMex.Api.PermissionsCheckMode.Any:
                    return PermissionsCheckMode.Any;
                default:
                    throw new ArgumentOutOfRangeException(nameof(checkMode), checkMode, null);
            }
        }
    }
}
