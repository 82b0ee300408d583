extern alias IxteMexApiV8;
using BackUserType = Brarovo.Data.UserType;
using ApiUserType = IxteMexApiV8::IxteMex.Api.Data.Security.UserType;

namespace IxteMex.Api.V8.Extensions
{
    /// <summary>
    /// Методы-расширения для <see cref="BackUserType"/>.
    /// </summary>
    internal static class UserTypeExtensions
    {
        /// <summary>
        /// Конвертировать тип пользователя в публичную модель <see cref="ApiUserType"/>.
        /// </summary>
        /// <param name="userType">Тип пользователя.</param>
        /// <returns>Тип пользователя публичного API.</returns>
        public static ApiUserType ToApiUserType(this BackUserType userType)
        {
            // The type is a flags set. Each known server flag is mapped on its own, so
            // combinations survive, and a value with none of them yields None.
            var result = ApiUserType.None;

            // Server bits other than these three are dropped without error.
            if (userType.HasFlag(BackUserType.SYSTEM))
                result |= ApiUserType.System;

            if (userType.HasFlag(BackUserType.EMPLOYEE))
                result |= ApiUserType.Employee;

            if (userType.HasFlag(BackUserType.EMPLOYEE_SCHEDULED))
                result |= ApiUserType.ScheduledEmployee;

            return result;
        }
    }
}
