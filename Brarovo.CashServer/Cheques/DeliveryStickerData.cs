/*
 * Wraps a cooking order item, and optionally one of its choice-binding entries, to give a delivery
 * sticker's cooking place and number of copies. When an entry is set, it replaces the item as the
 * source of both answers.
 */
using System;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.CashServer.Services.Data.Orders;
using Math = System.Math;

namespace Brarovo.CashServer.Cheques {
	public sealed class DeliveryStickerData {
		private readonly ICookingOrderItem item;
		private readonly IChoiceBindingEntry entry;

		public DeliveryStickerData(ICookingOrderItem item) {
			if (item == null) {
				throw new ArgumentNullException("item");
			}
			this.item = item;
		}

		public DeliveryStickerData(ICookingOrderItem item, IChoiceBindingEntry entry) : this(item) {
			if (entry == null) {
				throw new ArgumentNullException("entry");
			}
			// An entry gets its own sticker only if it is cooked apart from the main dish, so an
			// entry cooked with it is rejected.
			if (entry.GetCookWithMainDish()) {
				throw new InvalidOperationException("Entry should cook separately from main dish to have its own sticker.");
			}
			this.entry = entry;
		}

		public IRestaurantSection CookingPlace {
			get {
				return entry != null ? entry.GetCookingPlace() : item.CookingPlace;
			}
		}

		public Int32 CopiesCount {
			get {
				if (entry != null) {
					// Dishes not sold by balance round the amount up, so 2.3 gives 3 copies;
					// dishes sold by balance print one sticker.
					return !entry.Dish.UseBalanceForSell ? (Int32)Math.Ceiling(entry.Amount) : 1;
				} else {
					var productItem = item as IProductOrderItem;
					if (productItem != null) {
						return !productItem.Dish.UseBalanceForSell ? (Int32)Math.Ceiling(productItem.Amount) : 1;
					} else {
						// An item that is not a product is treated as compound, and the amounts of
						// both components are summed before rounding up, so 0.5 + 0.7 gives 2.
						var compoundItem = (ICompoundOrderItem)item;
						return compoundItem.SecondaryComponent != null
							? (Int32)Math.Ceiling(compoundItem.PrimaryComponent.Amount + compoundItem.SecondaryComponent.Amount)
							: (Int32)Math.Ceiling(compoundItem.PrimaryComponent.Amount);
					}
				}
			}
		}
	}
}
