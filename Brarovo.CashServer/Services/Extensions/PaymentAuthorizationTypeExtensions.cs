/*
 * Maps a payment authorization type to a user type: employee to employee, guest to client,
 * anything else to none.
 */
using Brarovo.Data;

namespace Brarovo.CashServer.Services.Extensions
{
	public static class PaymentAuthorizationTypeExtensions
	{
		public static UserType ToUserType(this PaymentAuthorizationType authorization)
		{
			if (PaymentAuthorizationType.EMPLOYEE.Equals(authorization))
				return UserType.EMPLOYEE;
			if (PaymentAuthorizationType.GUEST.Equals(authorization))
				return UserType.CLIENT;

			return UserType.NONE;
		}
	}
}
