/*
 * Holds one order as a row of bindable, read-only values for the list of current-session orders.
 * The constructor fixes Id once and then calls Update. Update copies the order's number, type,
 * status, section, open time, product text and session into dependency properties, and derives one
 * product state from the order's items. Later Update calls refresh the same row from a newer
 * snapshot of the same order, and an order with another Id is refused, so a row never changes
 * which order it stands for.
 */
using Brarovo.CashServer.Services.Data;
using JetBrains.Annotations;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Extensions;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.CurrentCafeSessionOrders;
using IxteMex.Localization.Resources;
using System;
using System.Linq;
using System.Windows;
using JetBrains.Annotations;

namespace IxteMex.Model.CurrentCafeSessionOrders
{
    internal sealed class CurrentCafeSessionOrderModel : ModelBase<CurrentCafeSessionOrderModel>,
                                                         ICurrentCafeSessionOrderModel
    {
        public CurrentCafeSessionOrderModel([NotNull] IBaseOrderEntity order)
        {
            if(order == null)
                throw new ArgumentNullException("order");

            // Id must be set before Update, because Update compares the incoming order's Id with
            // it; no other member writes Id, so it stays fixed for the row's life.
            Id = order.Id;
            Update(order);
        }

        public void Update([NotNull] IBaseOrderEntity order)
        {
            if(order == null)
                throw new ArgumentNullException("order");
            // Keeps the one-row-per-order rule: a row can only be refreshed with the order it was
            // built from.
            if(order.Id != Id)
                throw new ArgumentException(string.Format("Can't update CurrentCafeSessionOrderModel (id: {0}) with order (id: {1})", Id, order.Id));

            Number           = order.Number;
            // An order with no type shows a localized placeholder label rather than an empty cell.
            Type             = order.OrderType?.Name ?? OrderScreenLocalResources.UnspecifiedOrderTypeLabel;
            Status           = order.DeliveryOrOrderStatus();
            RestaurantSection = order.RestaurantSection.Name;
            // Only the short time is kept, formatted in the current culture, so the date part of
            // the open time is not shown.
            OpenTime         = order.OpenTime.ToShortTimeString();
            // The product text is built from the order's included items together with its guests
            // and price information, and the screen's search also matches against this string.
            ProductListStringView = Services.Orders.GetIncludedItems(order).GetLinearStringView(order.Guests, Services.PriceList.CalculateOrGetFixedPriceInfos(order));
            SessionId        = order.SessionId;
            // Deleted items are skipped so they do not count toward the row's state; each
            // remaining item's state is computed against the order's own status.
            var productStates = order.Items
                .Where(i => !i.IsDeleted())
                .Select(i => i.CalculateItemState(order.Status))
                .ToList();
            // The row takes the smallest enum value among the remaining items' states; with two
            // items in states A and B where A < B, the row shows A until both reach B. An order
            // with no remaining items counts as CookingCompleted.
            ProductState = productStates.Any() ? productStates.Min() : OrderProductState.CookingCompleted;
        }

        public int Number
        {
            get { return (int)GetValue(NumberProperty); }
            private set { SetValue(NumberPropertyKey, value); }
        }
        /// <summary>
        /// Each property is registered read-only: readers and bindings use the public
        /// DependencyProperty, while only this class, holding the private key, can set the value.
        /// </summary>
        private static readonly DependencyPropertyKey NumberPropertyKey = RegisterReadOnly((CurrentCafeSessionOrderModel o) => o.Number);
        public static readonly DependencyProperty NumberProperty = NumberPropertyKey.DependencyProperty;

        public string Type
        {
            get { return (string)GetValue(TypeProperty); }
            private set { SetValue(TypePropertyKey, value); }
        }
        private static readonly DependencyPropertyKey TypePropertyKey = RegisterReadOnly((CurrentCafeSessionOrderModel o) => o.Type);
        public static readonly DependencyProperty TypeProperty = TypePropertyKey.DependencyProperty;

        public string Status
        {
            get { return (string)GetValue(StatusProperty); }
            private set { SetValue(StatusPropertyKey, value); }
        }
        private static readonly DependencyPropertyKey StatusPropertyKey = RegisterReadOnly((CurrentCafeSessionOrderModel o) => o.Status);
        public static readonly DependencyProperty StatusProperty = StatusPropertyKey.DependencyProperty;

        public OrderProductState ProductState
        {
            get { return (OrderProductState)GetValue(ProductStateProperty); }
            private set { SetValue(ProductStatePropertyKey, value); }
        }
        private static readonly DependencyPropertyKey ProductStatePropertyKey = RegisterReadOnly((CurrentCafeSessionOrderModel o) => o.ProductState);
        public static readonly DependencyProperty ProductStateProperty = ProductStatePropertyKey.DependencyProperty;

        public string RestaurantSection
        {
            get { return (string)GetValue(RestaurantSectionProperty); }
            private set { SetValue(RestaurantSectionPropertyKey, value); }
        }
        private static readonly DependencyPropertyKey RestaurantSectionPropertyKey = RegisterReadOnly((CurrentCafeSessionOrderModel o) => o.RestaurantSection);
        public static readonly DependencyProperty RestaurantSectionProperty = RestaurantSectionPropertyKey.DependencyProperty;

        public string OpenTime
        {
            get { return (string)GetValue(OpenTimeProperty); }
            private set { SetValue(OpenTimePropertyKey, value); }
        }
        private static readonly DependencyPropertyKey OpenTimePropertyKey = RegisterReadOnly((CurrentCafeSessionOrderModel o) => o.OpenTime);
        public static readonly DependencyProperty OpenTimeProperty = OpenTimePropertyKey.DependencyProperty;

        public string ProductListStringView
        {
            get { return (string)GetValue(ProductListStringViewProperty); }
            private set { SetValue(ProductListStringViewPropertyKey, value); }
        }
        private static readonly DependencyPropertyKey ProductListStringViewPropertyKey = RegisterReadOnly((CurrentCafeSessionOrderModel o) => o.ProductListStringView);
        public static readonly DependencyProperty ProductListStringViewProperty = ProductListStringViewPropertyKey.DependencyProperty;

        public Guid Id
        {
            get{ return (Guid)GetValue(IdProperty); }
            private set { SetValue(IdPropertyKey, value); }
        }
        private static readonly DependencyPropertyKey IdPropertyKey = RegisterReadOnly((CurrentCafeSessionOrderModel o) => o.Id);
        public static readonly DependencyProperty IdProperty = IdPropertyKey.DependencyProperty;

        public Guid SessionId
        {
            get { return (Guid) GetValue(SessionIdProperty); }
            private set { SetValue(SessionIdPropertyKey, value); }
        }
        private static readonly DependencyPropertyKey SessionIdPropertyKey = RegisterReadOnly((CurrentCafeSessionOrderModel o) => o.SessionId);
        public static readonly DependencyProperty SessionIdProperty = SessionIdPropertyKey.DependencyProperty;
    }
}
