extern alias IxteMexApiV10Preview1;
namespace IxteMex.Api.V10Preview1.Extensions
{
	using IxteMexApiV10Preview1::IxteMex.Api;
    internal static class UserTypeExtensions
    {
        /// <summary>
        /// Copies each known flag separately, so flags outside SYSTEM, EMPLOYEE and EXTERNAL are
        /// dropped, and an input with no known flag gives None.
        /// </summary>
        public static IxteMexApiV10Preview1::IxteMex.Api.Data.Security.UserType ToApiUserType(this Brarovo.Data.UserType userType)
        {
            var result = IxteMexApiV10Preview1::IxteMex.Api.Data.Security.UserType.None;
            if (userType.HasFlag(Brarovo.Data.UserType.SYSTEM))
            {
                result |= IxteMexApiV10Preview1::IxteMex.Api.Data.Security.UserType.System;
            }
            if (userType.HasFlag(Brarovo.Data.UserType.EMPLOYEE))
            {
                result |= IxteMexApiV10Preview1::IxteMex.Api.Data.Security.UserType.Personal;
            }
            if (userType.HasFlag(Brarovo.Data.UserType.EXTERNAL))
            {
                result |= IxteMexApiV10Preview1::IxteMex.Api.Data.Security.UserType.External;
            }
            return result;
        }
    }
}
