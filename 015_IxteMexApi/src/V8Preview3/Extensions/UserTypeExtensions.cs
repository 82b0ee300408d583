/*
 * Rebuilds the server user-type flags as API flags, one known role at a time.
 */
using IxteMex.Api.Data.Security;

namespace IxteMex.Api.V8Preview3.Extensions
{
    static class UserTypeExtensions
    {
        public static UserType ToApiUserType(this Brarovo.Data.UserType userType)
        {
            // Starting from zero, each role found in the source is OR-ed in. For example,
            // Waiter|Cook gives the API Waiter|Cook, and source bits other than these three roles
            // are dropped.
            UserType result = 0;
            if (userType.HasFlag(Brarovo.Data.UserType.Waiter))
                result |= UserType.Waiter;
            if (userType.HasFlag(Brarovo.Data.UserType.Courier))
                result |= UserType.Courier;
            if (userType.HasFlag(Brarovo.Data.UserType.Cook))
                result |= UserType.Cook;
            return result;
        }
    }
}
