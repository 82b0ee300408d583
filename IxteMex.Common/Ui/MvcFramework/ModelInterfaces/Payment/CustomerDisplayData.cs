/*
 * Immutable pair of the order total and the paid-in sum, with value equality. Two instances are
 * equal when both sums match, and the hash is hash(total) * 397 XOR hash(payIn), so equal
 * instances get the same hash.
 */
namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Payment
{
	public sealed class CustomerDisplayData
	{
		public decimal TotalOrderSum { get; }

		public decimal PayInSum { get; }

		public CustomerDisplayData(decimal totalOrderSum, decimal payInSum)
		{
			this.TotalOrderSum = totalOrderSum;
			this.PayInSum = payInSum;
		}

		public override bool Equals(object obj)
		{
			CustomerDisplayData customerDisplayData = obj as CustomerDisplayData;
			return customerDisplayData != null && this.Equals(customerDisplayData);
		}

		private bool Equals(CustomerDisplayData other)
		{
			return this.TotalOrderSum == other.TotalOrderSum && this.PayInSum == other.PayInSum;
		}

		public override int GetHashCode()
		{
			return this.TotalOrderSum.GetHashCode() * 397 ^ this.PayInSum.GetHashCode();
		}
	}
}
