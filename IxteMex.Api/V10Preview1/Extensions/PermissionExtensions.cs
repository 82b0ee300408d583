/*
 * Translates the API's permissions check mode into the server's enum, All to All and Any to Any.
 * Any other value, such as an undefined integer cast to the enum, throws
 * ArgumentOutOfRangeException.
 */
extern alias IxteMexApiV10Preview1;
using System;

namespace IxteMex.Api.V10Preview1.Extensions
{
	using IxteMexApiV10Preview1::IxteMex.Api;
    internal static class PermissionExtensions
    {
        public static Brarovo.CashServer.Services.PermissionsCheckMode ToBrarovoType(this IxteMexApiV10Preview1::IxteMex.Api.PermissionsCheckMode checkMode)
        {
            switch (checkMode)
            {
                case IxteMexApiV10Preview1::IxteMex.Api.PermissionsCheckMode.All:
                    return Brarovo.CashServer.Services.PermissionsCheckMode.All;
                case IxteMexApiV10Preview1::IxteMex.Api.PermissionsCheckMode.Any:
                    return Brarovo.CashServer.Services.PermissionsCheckMode.Any;
                default:
                    throw new ArgumentOutOfRangeException(nameof(checkMode), checkMode, null);
            }
        }
    }
}
