/*
 * Immutable snapshot of one order line: quantity, name, size, cost, purchase flag, entry
 * identifier and whether an open price may be set. Equality and the hash cover every field except
 * OrderEntryId, so two lines with the same contents but different identifiers compare equal.
 */
using System;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Payment
{
	public sealed class OrderEntryInfo : IOrderItemInfoBase
	{
		public decimal Amount { get; }

		public string Name { get; }

		public string ProductSize { get; }

		public decimal Cost { get; }

		public bool IsForPurchase { get; }

		public Guid OrderEntryId { get; }

		public bool CanSetOpenPrice { get; }

		public OrderEntryInfo(decimal amount, string name, string productSize, decimal cost, bool isForPurchase, Guid orderEntryId, bool canSetOpenPrice)
		{
			this.Amount = amount;
			this.Name = name;
			this.ProductSize = productSize;
			this.Cost = cost;
			this.IsForPurchase = isForPurchase;
			this.OrderEntryId = orderEntryId;
			this.CanSetOpenPrice = canSetOpenPrice;
		}

		public override bool Equals(object obj)
		{
			OrderEntryInfo orderEntryInfo = obj as OrderEntryInfo;
			return orderEntryInfo != null && this.Equals(orderEntryInfo);
		}

		private bool Equals(OrderEntryInfo other)
		{
			// Strings are compared with the static string.Equals, which accepts null on either
			// side, and decimals are compared by value.
			return this.Amount == other.Amount && string.Equals(this.Name, other.Name) && string.Equals(this.ProductSize, other.ProductSize) && this.IsForPurchase == other.IsForPurchase && this.Cost == other.Cost && this.CanSetOpenPrice == other.CanSetOpenPrice;
		}

		public override int GetHashCode()
		{
			// Each step multiplies the running hash by 397 and XORs in the next field's hash, and
			// a null ProductSize adds 0.
			return ((((this.Amount.GetHashCode() * 397 ^ this.Name.GetHashCode()) * 397 ^ ((this.ProductSize != null) ? this.ProductSize.GetHashCode() : 0)) * 397 ^ this.Cost.GetHashCode()) * 397 ^ this.IsForPurchase.GetHashCode()) * 397 ^ this.CanSetOpenPrice.GetHashCode();
		}
	}
}
