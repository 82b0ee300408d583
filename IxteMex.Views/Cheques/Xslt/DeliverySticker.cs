/*
 * Builds delivery sticker models for an XSLT print template, one sticker per product being
 * printed. Create checks its inputs, builds one ChequeSettings from the shared cheque data and
 * indexes the order's guests by id. It then lazily wraps each product in a DeliverySticker paired
 * with a DeliveryStickerOrderItemInfo. The item info fixes the guest name once, at construction.
 * Its other properties read the product, its dish and its modifiers each time they are accessed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Extensions;
using IxteMex.Localization.Resources;
using IxteMex.PrintTemplates.Cheques.Xslt.TemplateModels;
using ICustomer = Brarovo.CashServer.Services.Data.ICustomer;

namespace IxteMex.Views.Cheques.Xslt
{
    internal sealed class DeliverySticker : XsltChequeBase, IDeliverySticker
    {
        #region Constructors
        private DeliverySticker(IChequeSettings settings, IDeliveryOrder order, IDeliveryStickerOrderItemInfo orderItem)
            : base(settings)
        {
            this.order = order;
            this.orderItem = orderItem;
        }
        #endregion

        #region IDeliverySticker members
        /// <summary>
        /// Both properties read through to the order on every access, so they reflect its current
        /// number and delivery time.
        /// </summary>
        public int DeliveryNumber => order.Number;

        public DateTime DeliverTime => order.Delivery.DeliverTime;

        public IDeliveryStickerOrderItemInfo OrderItem => orderItem;
        #endregion

        #region Internal methods
        /// <summary>
        /// Argument checks run at call time, but stickers are built only when the result is
        /// enumerated. Each enumeration builds new ones, and all of them share one settings object
        /// and the same order.
        /// </summary>
        internal static IEnumerable<IDeliverySticker> Create(IDeliveryOrder order, ICustomer customer, IEnumerable<IProductOrderItem> productsToPrint, ChequeCommonData chequeCommonData)
        {
            if (productsToPrint == null)
            {
                throw new ArgumentNullException("productsToPrint");
            }

            if (chequeCommonData == null)
            {
                throw new ArgumentNullException("chequeCommonData");
            }

            // Настройки чека
            var chequeSettings = new ChequeSettings(chequeCommonData);
            // ToDictionary throws ArgumentException if two guests share an id.
            var guests = order.Guests.ToDictionary(guest => guest.Id);
            // A product whose GuestId matches no guest of the order throws KeyNotFoundException,
            // but only during enumeration.
            return productsToPrint.Select(item => new DeliverySticker(chequeSettings, order, new DeliveryStickerOrderItemInfo(item, guests[item.GuestId], order, customer)));
        }
        #endregion

        #region Nested Types
        private sealed class DeliveryStickerOrderItemInfo : IDeliveryStickerOrderItemInfo
        {
            #region Constructors
            internal DeliveryStickerOrderItemInfo(IProductOrderItem orderItem, IBaseOrderGuest guest, IDeliveryOrder order, ICustomer customer)
            {
                this.orderItem = orderItem;
                // The customer's name replaces the guest name only when the delivery is not split
                // between persons and the guest carries the default name for guest 1, as built
                // from GuestNumFormat. Every other guest keeps its own name.
                if (!order.Delivery.SplitBetweenPersons && guest.Name == string.Format(ChequeLocalResources.GuestNumFormat, 1))
                {
                    // Candidates are tried in turn: the surname (with the name's initial), then
                    // the customer's name, then the delivery's CustomerName, then an empty string.
                    // A null customer falls through to the delivery's name.
                    if (!string.IsNullOrWhiteSpace(customer?.Surname))
                    {
                        // A customer with a surname and a null or empty name gets the surname
                        // alone; "Ivanova" and "Anna" give "Ivanova A.".
                        guestName = string.IsNullOrEmpty(customer.Name) ? customer.Surname : $"{customer.Surname} {customer.Name[0]}.";
                    }
                    else if (!string.IsNullOrWhiteSpace(customer?.Name))
                    {
                        guestName = customer.Name;
                    }
                    else if (!string.IsNullOrWhiteSpace(order.Delivery.CustomerName))
                    {
                        guestName = order.Delivery.CustomerName;
                    }
                    else
                    {
                        guestName = string.Empty;
                    }
                }
                else
                {
                    guestName = guest.Name;
                }
            }
            #endregion

            #region IDeliveryStickerOrderItemInfo members
            public string GuestName => guestName;

            /// <summary>
            /// Builds a new list on each access and leaves out modifier entries that IsDeleted
            /// reports as deleted.
            /// </summary>
            public IEnumerable<IDeliveryStickerOrderEntryInfo> Modifiers => orderItem.ChoiceBindingEntries.Where(m => !m.IsDeleted()).Select(x => new DeliveryStickerOrderEntryInfo(x)).ToList();

            /// <summary>
            /// An item with no print time yields DateTime.MinValue.
            /// </summary>
            public DateTime PrintTime => orderItem.PrintTime.GetValueOrDefault();

            public string Name => orderItem.Dish.Name;

            public decimal Amount => orderItem.Amount;

            public string CategoryName => orderItem.Category == null ? string.Empty : orderItem.Category.Name;

            public bool UseBalanceForSell => orderItem.Dish.UseBalanceForSell;

            public decimal Price => orderItem.Dish.SalePrice;

            public string Composition => orderItem.Dish.Description;

            /// <summary>
            /// Makes a new wrapper on each read, and its constructor throws if the dish has no
            /// default food value.
            /// </summary>
            public IFoodValue FoodValue => new FoodValue(orderItem.Dish.DefaultFoodValue);

            /// <summary>
            /// A zero or negative expiration time counts as not set.
            /// </summary>
            public bool IsExpirationPeriodSet => orderItem.Dish.ExpirationTime.Ticks > 0;

            /// <summary>
            /// Formatted with the current culture, so 36 hours gives "36" and 90 minutes gives
            /// "1.5" or "1,5", depending on the culture.
            /// </summary>
            public string ExpirationPeriodHours => orderItem.Dish.ExpirationTime.TotalHours.ToString();
            #endregion

            #region Fields
            private readonly IProductOrderItem orderItem;
            private readonly string guestName;
            #endregion

            #region Nested Types
            private sealed class DeliveryStickerOrderEntryInfo : IDeliveryStickerOrderEntryInfo
            {
                #region Constructors
                internal DeliveryStickerOrderEntryInfo(IChoiceBindingEntry modifierEntry)
                {
                    this.modifierEntry = modifierEntry;
                }
                #endregion

                #region IDeliveryStickerOrderEntryInfo members
                public string Name => modifierEntry.Dish.Name;

                public decimal Amount => modifierEntry.Amount;
                #endregion

                #region Fields
                private readonly IChoiceBindingEntry modifierEntry;
                #endregion
            }
            #endregion
        }
        #endregion

        #region Fields
        private readonly IDeliveryOrder order;
        private readonly IDeliveryStickerOrderItemInfo orderItem;
        #endregion
    }
}
