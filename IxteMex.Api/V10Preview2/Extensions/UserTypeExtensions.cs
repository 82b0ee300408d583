/*
 * Translates the server user-type flags into API user-type flags.
 */
extern alias IxteMexApiV10;
using IxteMexApiV10::IxteMex.Api.Data.Security;

namespace IxteMex.Api.V10Preview2.Extensions
{
    using IxteMexApiV10::IxteMex.Api;
	static class UserTypeExtensions
	{
		public static UserType ToApiUserType(this Brarovo.Data.UserType userType)
		{
			// Starts from None and ORs in one API flag for each server flag present. For example,
			// CASH_DESK|FRONT gives CashDesk|Front, and server flags other than these three are
			// dropped.
			var result = UserType.None;

			if (userType.HasFlag(Brarovo.Data.UserType.CASH_DESK))
			{
				result |= UserType.CashDesk;
			}

			if (userType.HasFlag(Brarovo.Data.UserType.FRONT))
			{
				result |= UserType.Front;
			}

            if (userType.HasFlag(Brarovo.Data.UserType.BACK_FOR_NETWORK_OFFICE))
            {
                result |= UserType.BackForNetworkOffice;
            }

			return result;
		}
	}
}
