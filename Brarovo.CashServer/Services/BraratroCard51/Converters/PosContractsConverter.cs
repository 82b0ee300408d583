/*
 * Extension methods that turn POS contract data into this service's own types: authorization data
 * becomes AuthData, and a nullable Gender becomes a nullable Sex.
 */
using Quarimex.Pos.Contracts.Data;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.BraratroCard51;
using GuestData = Quarimex.Pos.Contracts.Data.GuestData;

namespace Brarovo.CashServer.Services.BraratroCard51.Converters
{
	public static class AuthDataConverter
	{
		public static AuthData ToApi(this AuthorizationData authorizationData)
		{
			// A null input gives null rather than an AuthData with empty parts.
			return authorizationData == null ? null : new AuthData(authorizationData.Credential, authorizationData.SearchScope.ToApi());
		}
	}

	public static class GuestConverter
	{
		public static Sex? ToSex(this Gender? gender)
		{
			switch (gender)
			{
				case Gender.Male:
					return Sex.Male;

				case Gender.Female:
					return Sex.Female;
			}

			// Null, or any Gender other than Male or Female, maps to NotSet, so the result is
			// never null.
			return Sex.NotSet;
		}
	}
}
