/*
 * Read-only model of one item of a past order, built over a PastOrderItemDto. Most properties pass
 * the DTO's values straight through. The storned sale events for the item are fetched from the
 * past-orders service on the first read of ItemSaleEvents and kept from then on; AmountReturned is
 * computed from them.
 */
using System;
using System.Linq;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.PastOrders;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.Data;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;

namespace IxteMex.Model
{
    /// <summary>
    /// Модель прошлого заказа
    /// </summary>
    internal sealed class PastOrderItemModel : IPastOrderItemModel
    {
        private readonly PastOrderItemDto item;
        /// <summary>
        /// Lazy runs its factory at most once and caches whatever it returns, including null, so
        /// later reads make no further service call.
        /// </summary>
        private readonly Lazy<ItemSaleEvent[]> itemSaleEventsLazy;

        public PastOrderItemModel(PastOrderItemDto item)
        {
            if (item == null)
            {
                throw new ArgumentNullException("item");
            }
            this.item = item;
            itemSaleEventsLazy = new Lazy<ItemSaleEvent[]>(() => {
                var itemSaleEvents = Brarovo.CashServer.Services.ServiceFactory.Instance.PastOrders.TryGetStornedItemSaleEventsById(item.Id);
                // A null result stays null, and any other result is copied into an array so it can
                // be read many times.
                return itemSaleEvents == null ? null : itemSaleEvents.ToArray();
            });
        }

        #region Implementation of IOrderItemBaseModel

        public IProduct Product
        {
            get { return item.Product; }
        }

        public IProductSize ProductSize
        {
            get { return item.ProductSize; }
        }

        public string Name
        {
            get { return Product.Name; }
        }

        public decimal Amount
        {
            get { return item.Amount; }
        }

        public decimal PayableAmount
        {
            get { return item.PayableAmount; }
        }

        public decimal Price
        {
            get { return item.Price; }
        }

        public decimal Sum
        {
            // Adds both local tax sums to the discounted sum; a discounted sum of 100 with
            // excluded taxes of 5 and included taxes of 3 gives 108.
            get { return item.SumWithDiscounts + item.ExcludedLocalTaxesSum + item.IncludedLocalTaxesSum; }
        }

        public decimal SumWithDiscount
        {
            get { return item.SumWithDiscounts; }
        }

        public decimal SumWithoutDiscounts
        {
            get { return item.SumWithoutDiscounts; }
        }

        public string MeasuringUnitName
        {
            // Returns an empty string when the product has no measuring unit.
            get { return Product.MeasuringUnit == null ? string.Empty : Product.MeasuringUnit.Name; }
        }

        public bool Deleted
        {
            // Any read of this property throws NotSupportedException.
            get { throw new NotSupportedException(); }
        }

        public bool IsMainDish
        {
            get { return item.IsMainDish; }
        }

        public decimal VatRate
        {
            get { return item.VatRate; }
        }

        public decimal VatSum
        {
            get { return item.VatSum; }
        }

        public bool VatInPrice
        {
            get { return item.VatInPrice; }
        }

        public IClosedOrderItemLocalTaxes LocalTaxes
        {
            get { return item.LocalTaxes; }
        }

        #endregion

        #region Implementation of IOrderItemModel

        /// <summary>
        /// Settable from outside the class; nothing in this class assigns it.
        /// </summary>
        public IPastOrderItemModel Parent { get; set; }

        #endregion

        #region Implementation of IOrderBaseItemModel

        public Guid Id
        {
            get { return item.Id; }
        }

        #endregion

        #region Implementation of IPastOrderItemModel

        public ItemSaleEvent[] ItemSaleEvents
        {
            get
            {
                return itemSaleEventsLazy.Value;
            }
        }

        public decimal AmountReturned
        {
            get
            {
                // Skips null events, sums their DishAmount values and takes the absolute value of
                // the total, not of each value. Events of -2 and -1 give 3, while -2 and +1 give
                // 1. When there are no events at all, the result is 0.
                return Math.Abs(ItemSaleEvents?.Where(itemSaleEvent => itemSaleEvent != null).Sum(itemSaleEvent => itemSaleEvent.DishAmount) ?? 0);
            }
        }
        #endregion
    }
}
