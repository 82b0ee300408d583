/*
 * Builds the read-only model of a modifier line in a closed order, in one of two ways. From an
 * ordered child entry, price and sum are looked up in the order prices and the amount string
 * reflects the entry's hide-if-default setting. From a fixed choice binding with no ordered entry,
 * amount, price and sum are zero and the parent item only supplies the deleted state. Both ways
 * pass the amount string to ModifiersHelper.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.PriceList;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.CashServer.Services.Helpers;
using IxteMex.Common.Ui.MvcFramework.Interface;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;

namespace IxteMex.Model
{
	internal sealed class ClosedOrderItemModifierModel : IClosedOrderItemModifierModel
	{
		private readonly bool isAbsoluteAmount;
		private readonly decimal amount;
		private readonly decimal price;
		private readonly decimal sum;
		private decimal? amountReturned;

		/// <summary>
		/// Throws ArgumentNullException when orderEntry or orderPrices is null. The entry's Dish is
		/// read without a check.
		/// </summary>
		internal ClosedOrderItemModifierModel(IChildOrderEntry orderEntry, decimal amount, bool isAbsoluteAmount, bool deleted, string selectivelyAppliedDiscounts, [NotNull] IOrderPrices orderPrices, int defaultAmount, IEnumerable<IItemSaleEvent> itemSaleEvents)
		{
			if (orderEntry == null)
			{
				throw new ArgumentNullException("orderEntry");
			}

			if (orderPrices == null)
			{
				throw new ArgumentNullException(nameof(orderPrices));
			}

			Id = orderEntry.Id;
			ItemSaleEventId = orderEntry.ItemSaleEventId;
			Name = orderEntry.GetEntryLocalizedName();
			this.amount = amount;
			this.isAbsoluteAmount = isAbsoluteAmount;
			// Both the price and the cost come from the same lookup of this entry in orderPrices.
			price = orderPrices[orderEntry].Price;
			sum = orderPrices[orderEntry].Cost;
			// A dish without a measuring unit gets an empty unit name, never null.
			MeasuringUnitName = orderEntry.Dish.MeasuringUnit == null ? string.Empty : orderEntry.Dish.MeasuringUnit.Name;
			Deleted = deleted;
			SelectivelyAppliedDiscounts = selectivelyAppliedDiscounts;
			// Must come after amount and price are assigned, because CalcAmountString reads the
			// Amount and Price properties.
			AmountString = CalcAmountString(orderEntry, defaultAmount);
			ProductId = orderEntry.Dish.Id;
            ItemSaleEvents = itemSaleEvents;
		}

		/// <summary>
		/// Used for a fixed choice with no ordered entry. Id and ItemSaleEventId keep their default
		/// Guid, and ItemSaleEvents stays null, so AmountReturned is zero.
		/// </summary>
		internal ClosedOrderItemModifierModel(IFixedChildChoiceBinding choiceBinding, IRootOrderItem parent, int defaultAmount)
		{
			if (choiceBinding == null)
			{
				throw new ArgumentNullException("choiceBinding");
			}

			if (parent == null)
			{
				throw new ArgumentNullException("parent");
			}

			Name = choiceBinding.Product.GetLocalizedName();
			amount = 0;
			isAbsoluteAmount = choiceBinding.AmountIndependentOfParentAmount;
			price = 0;
			sum = 0;
			Deleted = parent.IsDeleted();
			MeasuringUnitName = choiceBinding.Product.MeasuringUnit == null ? string.Empty : choiceBinding.Product.MeasuringUnit.Name;
			// Amount is zero and Price > 0 is false here, because the fields above were already
			// set to zero.
			AmountString = ModifiersHelper.CalculateModifierAmountString(Amount, defaultAmount, choiceBinding.HideIfDefaultAmount, Price > 0, isAbsoluteAmount);
			ProductId = choiceBinding.Product.Id;
		}

		public string Name { get; }

		public Guid Id { get; }

		public decimal Amount { get { return amount; } }

		public string AmountString { get; }

		public decimal Price { get { return price; } }

		public decimal Sum { get { return sum; } }

		public bool Deleted { get; }

		public string MeasuringUnitName { get; }

		[NotNull]
		public string SelectivelyAppliedDiscounts { get; }

		public Guid ItemSaleEventId { get; }

        public IEnumerable<IItemSaleEvent> ItemSaleEvents { get; }

        public Guid ProductId { get; }

        /// <summary>
        /// The sum over non-null events is made on the first read only, and its absolute value is
        /// stored. Later reads return the stored value.
        /// </summary>
        public decimal AmountReturned {
            get {
                if (amountReturned == null)
                {
                    var amount = ItemSaleEvents?
                        .Where(itemSaleEvent => itemSaleEvent != null)
                        .Sum(itemSaleEvent => itemSaleEvent.DishAmount) ?? decimal.Zero;
                    amountReturned = Math.Abs(amount);
                }
                return amountReturned.GetValueOrDefault();
            }
        }

        private string CalcAmountString(IChildOrderEntry orderEntry, int defaultAmount)
		{
			// Rate schedule entries never hide a default amount. Any other entry is cast to
			// IChoiceBindingEntry, and the cast throws InvalidCastException if the entry does not
			// implement it.
			var hideIfDefaultAmount = !(orderEntry is IRateScheduleEntry) && ((IChoiceBindingEntry)orderEntry).IsHideIfDefaultAmountEnabled();
			return ModifiersHelper.CalculateModifierAmountString(Amount, defaultAmount, hideIfDefaultAmount, Price > 0, isAbsoluteAmount);
		}
	}
}
