/*
 * Holds the read-only values of one component line of a closed order: identifiers, name, amount,
 * price, sum, unit, flags, discounts text and the related item sale events. Every value comes from
 * the constructor and is never changed afterwards. The only derived value is AmountReturned, which
 * is worked out from the stored sale events.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Courses;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
using IxteMex.Common.Ui.MvcFramework.Models;

namespace IxteMex.Model
{
	internal sealed class ClosedOrderItemComponentModel : IClosedOrderItemComponentModel
	{
		public ClosedOrderItemComponentModel(Guid id, Guid itemSaleEventId, string name, decimal amount, decimal price, decimal sum, string measuringUnitName, bool deleted, bool isPrimary, string selectivelyAppliedDiscounts, Guid productId, IEnumerable<IItemSaleEvent> itemSaleEvents)
		{
			Id = id;
			ItemSaleEventId = itemSaleEventId;
			Name = name;
			Amount = amount;
			Price = price;
			Sum = sum;
			MeasuringUnitName = measuringUnitName;
			Deleted = deleted;
			SelectivelyAppliedDiscounts = selectivelyAppliedDiscounts;
			IsPrimary = isPrimary;
			ProductId = productId;
            ItemSaleEvents = itemSaleEvents;
		}

		public string Name { get; }

		public Guid Id { get; }

		public decimal Amount { get; }

		public decimal Price { get; }

		public decimal Sum { get; }

		public string MeasuringUnitName { get; }

		public bool Deleted { get; }

        public bool IsPrimary { get; }

        [NotNull]
        public string SelectivelyAppliedDiscounts { get; }

        public Guid ItemSaleEventId { get; }

        public IEnumerable<IItemSaleEvent> ItemSaleEvents { get; }

        public Guid ProductId { get; }

        /// <summary>
        /// Computed again on every read, with no caching. Null events are skipped, and a null
        /// sequence gives zero. The absolute value is taken of the total, not of each event:
        /// DishAmount values -2 and -1 sum to -3 and give 3.
        /// </summary>
        public decimal AmountReturned {
            get {
                var amount = ItemSaleEvents?
                    .Where(itemSaleEvent => itemSaleEvent != null)
                    .Sum(itemSaleEvent => itemSaleEvent.DishAmount) ?? decimal.Zero;
                return Math.Abs(amount);
            }
        }
    }
}
