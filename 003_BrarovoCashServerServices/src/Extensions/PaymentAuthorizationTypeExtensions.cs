using Brarovo.Data;

namespace Brarovo.CashServer.Services.Extensions
{
	public static class PaymentAuthorizationTypeExtensions
	{
		public static UserType ToUserType(this PaymentAuthorizationType authorization)
		{
			// Any value other than EMPLOYEE or GUEST maps to Unknown.
			if (PaymentAuthorizationType.EMPLOYEE.Equals(authorization))
				return UserType.Employee;
			if (PaymentAuthorizationType.GUEST.Equals(authorization))
				return UserType.Guest;

			return UserType.Unknown;
		}
	}
}
