/*
 * Maps the plugin API's PermissionsCheckMode onto the cash server's enum one to one, All to All
 * and Any to Any; any other value throws ArgumentOutOfRangeException carrying that value.
 */
extern alias IxteMexApiV8;

namespace IxteMex.Api.V8.Extensions
{
    using PermissionsCheckMode = IxteMexApiV8::IxteMex.Api.PermissionsCheckMode;
    internal static class PermissionExtensions
    {
        public static Brarovo.CashServer.Services.PermissionsCheckMode ToBrarovoType(this PermissionsCheckMode checkMode)
        {
            switch (checkMode)
            {
                case PermissionsCheckMode.All:
                    return Brarovo.CashServer.Services.PermissionsCheckMode.All;
                case PermissionsCheckMode.Any:
                    return Brarovo.CashServer.Services.PermissionsCheckMode.Any;
                default:
                    throw new System.ArgumentOutOfRangeException(nameof(checkMode), checkMode, null);
            }
        }
    }
}
