/*
 * Translates server user type flags into API user type flags.
 */
using IxteMex.Api.Data.Security;
using ServerUserType = Brarovo.Data.UserType;

namespace IxteMex.Api.V10.Extensions
{
    internal static class UserTypeExtensions
    {
        /// <summary>
        /// Tests each of the three known flags on its own and ORs it in, so CASH with WAITER gives
        /// Cash | Waiter. Any other server flag is dropped, and a value with none of the three
        /// yields None.
        /// </summary>
        public static UserType ToApiUserType(this ServerUserType userType)
        {
            UserType result = UserType.None;
            if (userType.HasFlag(ServerUserType.CASH)) result |= UserType.Cash;
            if (userType.HasFlag(ServerUserType.WAITER)) result |= UserType.Waiter;
            if (userType.HasFlag(ServerUserType.COURIER)) result |= UserType.Courier;
            return result;
        }
    }
}
