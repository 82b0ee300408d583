/*
 * Copies a dish order entry into a fixed value of amount, display name, size name and cost, taking
 * the cost from the order's price table for that entry. Equality and hashing use all four values,
 * so wrappers with the same content compare equal.
 */
using System;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.PriceList;
using Brarovo.CashServer.Services.Extensions;

namespace IxteMex.Common.MVCFramework.ModelInterfaces.Payment {
	public sealed class OrderItemWrapper {
		public decimal Amount {
			get;
		}

		public string Name {
			get;
		}

		public string ProductSize {
			get;
		}

		public decimal Cost {
			get;
		}

		public OrderItemWrapper(IDishOrderEntry baseOrderEntry, IProductSize productSize, IOrderPrices orderPrices) {
			if (baseOrderEntry == null) {
				throw new ArgumentNullException(nameof(baseOrderEntry));
			}

			if (orderPrices == null) {
				throw new ArgumentNullException(nameof(orderPrices));
			}

			Amount = baseOrderEntry.Amount;
			// Cost is looked up in orderPrices by the entry, not read from the entry itself.
			Cost = orderPrices[baseOrderEntry].Cost;
			Name = baseOrderEntry.GetEntryName();
			// A null productSize leaves ProductSize null.
			ProductSize = productSize?.Name;
		}

		public override bool Equals(object obj) {
			var other = obj as OrderItemWrapper;
			return other != null && Equals(other);
		}

		private bool Equals(OrderItemWrapper other) {
			return Amount == other.Amount &&
				   string.Equals(Name, other.Name) &&
				   string.Equals(ProductSize, other.ProductSize) &&
				   Cost == other.Cost;
		}

		public override int GetHashCode() {
			// Folds the four fields by multiplying by 397 and XOR-ing; a null ProductSize adds 0.
			return ((Amount.GetHashCode() * 397 ^ Name.GetHashCode()) * 397 ^ (ProductSize?.GetHashCode() ?? 0)) * 397 ^ Cost.GetHashCode();
		}
	}
}
