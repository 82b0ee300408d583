/*
 * Maps the internal search scope enum onto the contract's UserSearchScope. Each case pairs members
 * of the same name, so a scope added to one enum needs a case here too.
 */
using System.ComponentModel;
using Quarimex.Pos.Contracts.Data;
using Brarovo.CashServer.Services.Data.BraratroCard51;

namespace Brarovo.CashServer.Services.BraratroCard51.Converters
{
	public static class UserSearchScopeConverter
	{
		public static UserSearchScope ToApi(this SearchScope userSearchScope)
		{
			switch (userSearchScope)
			{
			case SearchScope.CardNumber:
				return UserSearchScope.CardNumber;
			case SearchScope.Email:
				return UserSearchScope.Email;
			case SearchScope.Phone:
				return UserSearchScope.Phone;
			case SearchScope.GuestCardNumber:
				return UserSearchScope.GuestCardNumber;
			case SearchScope.Code:
				return UserSearchScope.Code;
			case SearchScope.Login:
				return UserSearchScope.Login;
			case SearchScope.Name:
				return UserSearchScope.Name;
			// Any value without a case throws InvalidEnumArgumentException with the raw int, for
			// example a member added later or an integer cast to SearchScope.
			default:
				throw new InvalidEnumArgumentException(nameof(userSearchScope), (int) userSearchScope, typeof(SearchScope));
			}
		}
	}
}
