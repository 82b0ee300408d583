/*
 * Flattens cooking order items into delivery order items for the common interfaces. A product item
 * gives one entry. A compound item gives one entry for its primary component, plus one for its
 * secondary component when present. Both components take the guest and printed flag from the
 * compound item itself.
 */
using System;
using System.Collections.Generic;
using Brarovo.CashServer.Services.Data.Orders;
using ResCommonInterfaces = Brarovo.Common.Interfaces;

namespace IxteMex.Model.Deliveries
{
	internal static class CommonInterfaceHelper
	{
		/// <summary>
		/// Because this is an iterator, nothing runs until enumeration, so the null check fires on
		/// the first MoveNext rather than at the call.
		/// </summary>
		public static IEnumerable<ResCommonInterfaces.IDeliveryOrderItem> Convert(IEnumerable<ICookingOrderItem> sourceItems)
		{
			if (sourceItems == null)
				throw new ArgumentNullException("sourceItems");

			foreach (var rawSourceItem in sourceItems)
			{
				var productOrderItem = rawSourceItem as IProductOrderItem;
				if (productOrderItem != null)
				{
					// An item counts as printed when PrintTime has any value. A product item plus
					// a compound item with both components yields three entries.
					yield return new OrderItem(productOrderItem.Dish.Id, productOrderItem.Amount, productOrderItem.GuestId,
						productOrderItem.PrintTime.HasValue);
					continue;
				}

				// Every item that is not a product item must be a compound item, or this cast
				// throws InvalidCastException.
				var compoundItem = (ICompoundOrderItem) rawSourceItem;
				var primaryComponent = compoundItem.PrimaryComponent;
				yield return new OrderItem(primaryComponent.Dish.Id, primaryComponent.Amount, compoundItem.GuestId,
					compoundItem.PrintTime.HasValue);

				var secondaryComponent = compoundItem.SecondaryComponent;
				if (secondaryComponent != null)
					yield return new OrderItem(secondaryComponent.Dish.Id, secondaryComponent.Amount, compoundItem.GuestId,
						compoundItem.PrintTime.HasValue);
			}
		}

		/// <summary>
		/// Immutable holder; the getters return exactly the constructor values.
		/// </summary>
		private sealed class OrderItem : ResCommonInterfaces.IDeliveryOrderItem
		{
			private readonly Guid productId;
			private readonly decimal amount;
			private readonly Guid guestId;
			private readonly bool isItemPrinted;

			public OrderItem(Guid productId, decimal amount, Guid guestId, bool isItemPrinted)
			{
				this.productId = productId;
				this.amount = amount;
				this.guestId = guestId;
				this.isItemPrinted = isItemPrinted;
			}

			public Guid GetProductId()
			{
				return productId;
			}

			public decimal GetAmount()
			{
				return amount;
			}

			public Guid GetGuestId()
			{
				return guestId;
			}

			public bool IsItemPrinted()
			{
				return isItemPrinted;
			}
		}
	}
}
