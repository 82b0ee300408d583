extern alias IxteMexApiV10Preview1;
using Brarovo.CashServer.Services.Data;

namespace IxteMex.Api.V10Preview1.Extensions
{
	using IxteMexApiV10Preview1::IxteMex.Api;
    /// <summary>
    /// Extension snippet for converting Brarovo.CashServer.Services.Data.IUser
    /// to IxteMexApiV10Preview1::IxteMex.Api.Data.Users.UserFullName
    /// </summary>
    internal static class UserFullNameExtensions
    {
        /// <summary>
        /// Converts a Brarovo.CashServer.Services.Data.IUser instance
        /// to IxteMexApiV10Preview1::IxteMex.Api.Data.Users.UserFullName instance.
        /// </summary>
        /// <param name="user">Source instance.</param>
        /// <returns>New conversion destination instance.</returns>
        public static IxteMexApiV10Preview1::IxteMex.Api.Data.Users.UserFullName CreateApiUserFullName(
            this IUser user)
        {
            // A null user throws NullReferenceException here, not ArgumentNullException; name
            // parts are passed through as they are, including null ones.
            return new IxteMexApiV10Preview1::IxteMex.Api.Data.Users.UserFullName(
                user.FirstName,
                user.MiddleName,
                user.LastName);
        }
    }
}
