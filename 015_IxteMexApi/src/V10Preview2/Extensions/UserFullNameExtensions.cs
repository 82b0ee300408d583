using Brarovo.CashServer.Services.Data;
using IxteMex.Api.Data.Users;

namespace IxteMex.Api.V10Preview2.Extensions
{
	static class UserFullNameExtensions
	{
		/// <summary>
		/// Name parts are copied as they are, nulls included.
		/// </summary>
		public static UserFullName CreateApiUserFullName(this IUser user)
		{
			return new UserFullName(user.FirstName, user.MiddleName, user.LastName);
		}
	}
}
