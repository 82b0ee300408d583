using Brarovo.Framework.Data;
using Brarovo.CashServer.Services.Data;
using IxteMex.Api.Data.Users;

namespace IxteMex.Api.V9Preview1.Extensions
{
    /// <summary>
    /// Ётот класс служит дл€ расширени€ иконтерфейса IUser
    /// </summary>
    internal static class UserFullNameExtensions
    {
        /// <summary>
        /// A null user throws NullReferenceException here. Null name parts are passed on as they
        /// are.
        /// </summary>
        public static UserFullName CreateApiUserFullName(this IUser user)
        {
            return new UserFullName(user.FirstName, user.MiddleName, user.LastName);
        }
    }
}
