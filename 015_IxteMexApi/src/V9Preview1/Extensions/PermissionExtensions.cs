/*
 * Maps the API permission-check mode onto the cash server's mode of the same name, one case per
 * value.
 */
using System;
using ApiSecurity = IxteMex.Api.Data.Security;
using BrarovoServices = Brarovo.CashServer.Services;

namespace IxteMex.Api.V9Preview1.Extensions
{
    /// <summary>
    /// Извенсии для типов, отноносящихся к разграничению доступа.
    /// </summary>
    internal static class PermissionExtensions
    {
        /// <summary>
        /// Преобразует <see cref="ApiSecurity.PermissionsCheckMode"/> в <see cref="BrarovoServices.PermissionsCheckMode"/>
        /// </summary>
        /// <returns>Результат преобразования.</returns>
        public static BrarovoServices.PermissionsCheckMode ToBrarovoType(this ApiSecurity.PermissionsCheckMode checkMode)
        {
            // Each known value maps by name. Any other value reaches default and throws
            // ArgumentOutOfRangeException carrying the offending value, for example an integer
            // cast to the enum that matches no member.
            switch (checkMode)
            {
                case ApiSecurity.PermissionsCheckMode.CheckRestaurantPermissions:
                    return BrarovoServices.PermissionsCheckMode.CheckRestaurantPermissions;
                case ApiSecurity.PermissionsCheckMode.IgnoreRestaurantPermissions:
                    return BrarovoServices.PermissionsCheckMode.IgnoreRestaurantPermissions;
                default:
                    throw new ArgumentOutOfRangeException("checkMode", checkMode, null);
            }
        }
    }
}
