using PermissionsCheckMode = IxteMex.Api.PermissionsCheckMode;

namespace IxteMex.Api.V8.Extensions
{
    internal static class PermissionExtensions
    {
        /// <summary>
        /// Maps the plugin permission check mode to the server's enum; any other value throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        public static CashServer.Services.PermissionsCheckMode ToBrarovoType(this PermissionsCheckMode checkMode)
        {
            switch (checkMode)
            {
                case PermissionsCheckMode.All:
                    return CashServer.Services.PermissionsCheckMode.All;
                case PermissionsCheckMode.Any:
                    return CashServer.Services.PermissionsCheckMode.Any;
                default:
                    throw new System.ArgumentOutOfRangeException(nameof(checkMode), checkMode, null);
            }
        }
    }
}
