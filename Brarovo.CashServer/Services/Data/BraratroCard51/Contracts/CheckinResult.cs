/*
 * Groups a loyalty result with the payments and refills from a check-in.
 */
namespace Brarovo.CashServer.Services.Data.BraratroCard51.Contracts
{
	public class CheckinResult
	{
		public CheckinResult(LoyaltyResult loyaltyResult, Payment[] payments, Refill[] refills)
		{
			this.loyaltyResult = loyaltyResult;
			// The arrays are stored by reference, not copied, so caller changes show through
			// Payments and Refills; null is allowed.
			this.payments = payments;
			this.refills = refills;
		}

		private readonly LoyaltyResult loyaltyResult;
		private readonly Payment[] payments;
		private readonly Refill[] refills;

		public LoyaltyResult LoyaltyResult
		{
			get { return loyaltyResult; }
		}

		public Payment[] Payments
		{
			get { return payments; }
		}

		public Refill[] Refills
		{
			get { return refills; }
		}
	}
}
