/*
 * Converts user type flags one by one, so BACK_OFFICE with API becomes BackOffice | Api; flags
 * outside these three are dropped, and none of them gives None.
 */
extern alias IxteMexApiV9;
using IxteMexApiV9::IxteMex.Api.Data.Security;

namespace IxteMex.Api.V9.Extensions
{
	internal static class UserTypeExtensions
	{
		public static UserType ToApiUserType(this Brarovo.Data.UserType userType)
		{
			var apiUserType = UserType.None;

			if (userType.HasFlag(Brarovo.Data.UserType.BACK_OFFICE))
			{
				apiUserType |= UserType.BackOffice;
			}

			if (userType.HasFlag(Brarovo.Data.UserType.FRONT))
			{
				apiUserType |= UserType.Front;
			}

			if (userType.HasFlag(Brarovo.Data.UserType.API))
			{
				apiUserType |= UserType.Api;
			}

			return apiUserType;
		}
	}
}
