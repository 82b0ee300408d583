/*
 * Holds the name, phone and email of a customer's referrer, each set once and none checked for
 * null.
 */
namespace Brarovo.CashServer.Services.Data.BraratroCard51.Contracts
{
	public sealed class CustomerReferrerInfo
	{
		public string FullName { get; private set; }
		public string Phone { get; private set; }
		public string Email { get; private set; }

		public CustomerReferrerInfo(string fullName, string phone, string email)
		{
			FullName = fullName;
			Phone = phone;
			Email = email;
		}
	}
}
