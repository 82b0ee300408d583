namespace IxteMex.Api.V10Preview1.Extensions
{
    internal static class UserTypeExtensions
    {
        /// <summary>
        /// Copies each known flag separately, so flags outside System, Personal and External are
        /// dropped, and an input with no known flag gives None.
        /// </summary>
        public static Api.Data.Security.UserType ToApiUserType(this Brarovo.Data.UserType userType)
        {
            var result = Api.Data.Security.UserType.None;
            if (userType.HasFlag(Brarovo.Data.UserType.System))
            {
                result |= Api.Data.Security.UserType.System;
            }
            if (userType.HasFlag(Brarovo.Data.UserType.Personal))
            {
                result |= Api.Data.Security.UserType.Personal;
            }
            if (userType.HasFlag(Brarovo.Data.UserType.External))
            {
                result |= Api.Data.Security.UserType.External;
            }
            return result;
        }
    }
}
