/*
 * Translates front user-type flags into the API user-type flags by testing each known flag
 * separately and OR-ing its counterpart into a result that starts at NULL.
 */
extern alias IxteMexApiV7;
using Brarovo.Data;
using DataAPI = IxteMexApiV7::IxteMex.Api.Data;

namespace IxteMex.Api.V7.Extensions {
    /// <summary>
    /// Extensions for converting data between different API versions
    /// </summary>
    internal static class UserTypeExtensions {
        public static DataAPI.Security.UserType ToApiUserType(this UserType userType) {
            var apiUserType = DataAPI.Security.UserType.NULL;

            // The front CASH flag corresponds to the API CASHIER flag; front flags other than the
            // three tested are dropped, and a value with none of them yields NULL. Example: CASH |
            // MANAGER becomes CASHIER | MANAGER.
            if (userType.HasFlag(UserType.CASH)) {
                apiUserType |= DataAPI.Security.UserType.CASHIER;
            }

            if (userType.HasFlag(UserType.WAITER)) {
                apiUserType |= DataAPI.Security.UserType.WAITER;
            }

            if (userType.HasFlag(UserType.MANAGER)) {
                apiUserType |= DataAPI.Security.UserType.MANAGER;
            }

            return apiUserType;
        }
    }
}
