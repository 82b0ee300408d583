/*
 * Builds the API full name from a user's first, middle and last names.
 */
extern alias IxteMexApiV9;
using Brarovo.CashServer.Services.Data;
using IxteMexApiV9::IxteMex.Api.Data.Users;

namespace IxteMex.Api.V9.Extensions
{
	internal static class UserFullNameExtensions
	{
		public static UserFullName CreateApiUserFullName(this IUser user)
		{
			return new UserFullName(user.FirstName, user.MiddleName, user.LastName);
		}
	}
}
