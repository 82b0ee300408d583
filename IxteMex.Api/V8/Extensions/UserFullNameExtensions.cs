extern alias IxteMexApiV8;
using Brarovo.CashServer.Services.Data;
using IxteMexApiV8::IxteMex.Api.Data.Users;

namespace IxteMex.Api.V8.Extensions
{
    /// <summary>
    /// Методы-расширения для <see cref="IUser"/>.
    /// </summary>
    internal static class UserFullNameExtensions
    {
        /// <summary>
        /// Создать полное имя пользователя в представлении публичного API.
        /// </summary>
        /// <param name="user">Пользователь.</param>
        /// <returns>Полное имя пользователя.</returns>
        public static UserFullName CreateApiUserFullName(this IUser user)
        {
            // The user is not checked for null, so a null user throws NullReferenceException. The
            // three name parts pass through as given, including nulls.
            return new UserFullName(user.FirstName, user.MiddleName, user.LastName);
        }
    }
}
