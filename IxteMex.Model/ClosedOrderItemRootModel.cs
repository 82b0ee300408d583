/*
 * Holds the read-only values of a root line of a closed order. The constructor checks its required
 * strings and splits the amount into formatted integer and fractional parts. It also keeps the
 * optional product size and sale events. ClosedOrderItemCompoundModel derives from this class and
 * adds only its split flag.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using Brarovo.CashServer.Services.Data;
using Brarovo.Framework.Common;
using IxteMex.Common.Ui.MvcFramework.Interface;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;

namespace IxteMex.Model
{
	internal class ClosedOrderItemRootModel : IClosedOrderItemRootModel
	{
		private decimal? amountReturned;

		/// <summary>
		/// A null name or measuringUnitName throws ArgumentNullException. When productSize and
		/// itemSaleEvents are left out, they stay null.
		/// </summary>
		internal ClosedOrderItemRootModel(Guid id, [NotNull] string name, decimal amount, decimal price, decimal sum, [NotNull] string measuringUnitName, bool deleted,
		string selectivelyAppliedDiscounts, Guid productId, Guid itemSaleEventId, IProductSize productSize = null, IEnumerable<IItemSaleEvent> itemSaleEvents = null)
		{
			if (name == null)
			{
				throw new ArgumentNullException(nameof(name));
			}

			if (measuringUnitName == null)
			{
				throw new ArgumentNullException(nameof(measuringUnitName));
			}

			Id = id;
			ItemSaleEventId = itemSaleEventId;
			Name = name;
			Amount = amount;
			Price = price;
			Sum = sum;
			MeasuringUnitName = measuringUnitName;
			// Both parts are formatted once from the constructor amount, so they always match
			// Amount.
			IntegerAmountPart = DecimalUtils.GetFormattedIntegerAmountPart(amount);
			FractionalAmountPart = DecimalUtils.GetFormattedFractionalAmountPart(amount);
			Deleted = deleted;
			SelectivelyAppliedDiscounts = selectivelyAppliedDiscounts;
			ProductSize = productSize;
			ProductId = productId;
            ItemSaleEvents = itemSaleEvents;
		}

		public string Name { get; }

		public Guid Id { get; }

		public decimal Amount { get; }

		public string IntegerAmountPart { get; }

		public string FractionalAmountPart { get; }

		public decimal Price { get; }

		public decimal Sum { get; }

		public bool Deleted { get; }

		public string MeasuringUnitName { get; }

		[NotNull]
		public string SelectivelyAppliedDiscounts { get; }

		public IProductSize ProductSize { get; }

		public Guid ProductId { get; }

		public Guid ItemSaleEventId { get; }

        public IEnumerable<IItemSaleEvent> ItemSaleEvents { get; }

        /// <summary>
        /// The first read sums DishAmount over non-null events and stores the absolute value of
        /// that total. With no events the result is zero. Events of +2 and -3 sum to -1 and give 1.
        /// </summary>
        public decimal AmountReturned {
            get {
                var amount = amountReturned;
                if (amount == null) {
                    amount = ItemSaleEvents?
                        .Where(itemSaleEvent => itemSaleEvent != null)
                        .Sum(itemSaleEvent => itemSaleEvent.DishAmount) ?? decimal.Zero;
                    amountReturned = Math.Abs(amount.GetValueOrDefault());
                }
                return amountReturned.GetValueOrDefault();
            }
        }
    }
}
