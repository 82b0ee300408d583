/*
 * Builds the API full-name value from a server user, passing first, middle and last name in that
 * order.
 */
using IxteMex.Api.Data.Users;
using Brarovo.CashServer.Services.Data;

namespace IxteMex.Api.V10.Extensions
{
    internal static class UserFullNameExtensions
    {
        public static UserFullName CreateApiUserFullName(this IUser user)
        {
            return new UserFullName(user.FirstName, user.MiddleName, user.LastName);
        }
    }
}
