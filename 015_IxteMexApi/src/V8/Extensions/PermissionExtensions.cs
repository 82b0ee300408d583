using PermissionsCheckMode = IxteMex.Api.V10.Data.Security.PermissionsCheckMode;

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
                case PermissionsCheckMode.Required:
                    return CashServer.Services.PermissionsCheckMode.Required;
                case PermissionsCheckMode.Optional:
                    return CashServer.Services.PermissionsCheckMode.Optional;
                default:
                    throw new System.ArgumentOutOfRangeException(nameof(checkMode), checkMode, null);
            }
        }
    }
}
