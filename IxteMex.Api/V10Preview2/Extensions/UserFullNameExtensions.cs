/*
 * Builds the API full name from a user's first, middle and last names, passed in that order.
 */
extern alias IxteMexApiV10;
using Brarovo.CashServer.Services.Data;
using IxteMexApiV10::IxteMex.Api.Data.Users;

namespace IxteMex.Api.V10Preview2.Extensions
{
    using IxteMexApiV10::IxteMex.Api;
	static class UserFullNameExtensions
	{
		public static UserFullName CreateApiUserFullName(this IUser user)
		{
			return new UserFullName(user.FirstName, user.MiddleName, user.LastName);
		}
	}
}
