/*
 * Translates the cash server's user-type flags into the API's user-type flags bit by bit. It
 * starts from None and adds each API flag whose cash-server counterpart is set.
 */
using Brarovo.Framework.Common;
using ApiSecurity = IxteMex.Api.Data.Security;
using ApiUiOrder = IxteMex.Api.UI;
using CashServicesCore = Brarovo.CashServer.Services.Core;
using CashServicesData = Brarovo.CashServer.Services.Data;
using BrarovoData = Brarovo.Data;

namespace IxteMex.Api.V9Preview1.Extensions
{
    /// <summary>
    /// Методы расширения для <see cref="BrarovoData.UserType"/>.
    /// </summary>
    internal static class UserTypeExtensions
    {
        /// <summary>
        /// Преобразует <see cref="BrarovoData.UserType"/> в <see cref="ApiSecurity.UserType"/>.
        /// </summary>
        /// <param name="userType">Исходные данные.</param>
        /// <returns>Результат преобразования.</returns>
        public static ApiSecurity.UserType ToApiUserType(this BrarovoData.UserType userType)
        {
            // Because the result starts from None, an input with none of the three flags set
            // yields None. Any other bits in the input are dropped.
            var result = ApiSecurity.UserType.None;

            if (userType.HasFlag(BrarovoData.UserType.EMPLOYEE))
            {
                result |= ApiSecurity.UserType.Employee;
            }

            if (userType.HasFlag(BrarovoData.UserType.GUEST))
            {
                result |= ApiSecurity.UserType.Guest;
            }

            // The three checks are independent, so combinations carry over: EMPLOYEE together with
            // ADMIN gives Employee | Admin.
            if (userType.HasFlag(BrarovoData.UserType.ADMIN))
            {
                result |= ApiSecurity.UserType.Admin;
            }

            return result;
        }
    }
}
