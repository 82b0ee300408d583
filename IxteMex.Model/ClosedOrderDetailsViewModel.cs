/*
 * Provides the details screen for a closed or past order, deciding which actions the screen may
 * offer. Most flags are fixed in the constructor from license checks, VAT invoice settings, the
 * cash register and the state of cafe sessions, so they do not change while the screen is shown.
 * Navigation lets the user step through a list of orders when one is supplied and is disposed with
 * this model. Plugin button models are built from the API extensions for closed order and past
 * order screens, and the order's concrete type picks which set is shown. The change-payment-type
 * button's visibility is computed on each read from the order's service type and the active
 * sessions.
 */
using System;
using System.Linq;
using System.Windows;
using Brarovo.CashServer.Services.Api;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Data;
using IxteMex.Common.Ui.Core.Collections;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Plugins;

namespace IxteMex.Model
{
    internal sealed class ClosedOrderDetailsViewModel : DisposableModelBase<ClosedOrderDetailsViewModel>, IModelWithNavigation<IClosedOrderBaseModel>, IClosedOrderDetailsViewModel
    {
        public OrganizationDetailsInfo OrganizationDetailsInfo
        {
            get { return (OrganizationDetailsInfo)GetValue(OrganizationDetailsInfoProperty); }
            set { SetValue(OrganizationDetailsInfoProperty, value); }
        }

        public static readonly DependencyProperty OrganizationDetailsInfoProperty =
            Register((ClosedOrderDetailsViewModel o) => o.OrganizationDetailsInfo);

        private static readonly DependencyPropertyKey OrderPropertyKey =
            RegisterReadOnly((ClosedOrderDetailsViewModel o) => o.Order);

        public static readonly DependencyProperty OrderProperty = OrderPropertyKey.DependencyProperty;

        public IClosedOrderBaseModel Order
        {
            get { return (IClosedOrderBaseModel)GetValue(OrderProperty); }
            private set { SetValue(OrderPropertyKey, value); }
        }

        public INavigationModel<IClosedOrderBaseModel> Navigation { get; }

        public IPluginButtonsModel<(IBaseOrderEntity, ICashRegister), IScreenToNavigate> PluginButtons { get; }

        public IPluginButtonsModel<(PastOrder, OrganizationDetailsInfo), IScreenToNavigate> PastOrderPluginButtons { get; }

        /// <summary>
        /// Возвращает значение, определяющее, доступна ли функция сторнирования чека.
        /// </summary>
        public bool CanStornoOrder { get; }

        /// <summary>
        /// Property initializers run before the constructor body, so this value is already set when
        /// CanPrintVatInvoice and IsOrganizationDetailsVisible read it.
        /// </summary>
        public bool IsEInvoiceEnabled { get; } = 
            Services.License.IsItalianEInvoiceActive() ||
            Services.License.IsPolishEInvoiceActive() ||
            Services.License.IsSpanishEInvoiceActive();

        private static readonly DependencyPropertyKey CanChangePaymentTypePropertyKey
           = RegisterReadOnly((ClosedOrderDetailsViewModel o) => o.CanChangePaymentType, false);

        public static readonly DependencyProperty CanChangePaymentTypeProperty = CanChangePaymentTypePropertyKey.DependencyProperty;

        public bool CanChangePaymentType
        {
            get { return (bool)GetValue(CanChangePaymentTypeProperty); }
            private set { SetValue(CanChangePaymentTypePropertyKey, value); }
        }

        /// <summary>
        /// Возвращает значение, определяющее, доступна ли печать счёта-фактуры для чека.
        /// </summary>
        public bool CanPrintVatInvoice { get; }

        /// <summary>
        /// Возвращает значение, определяющее, нужно ли показывать плагинные кнопки в закрытом чеке.
        /// </summary>
        public bool ShowPluginButtons { get; }

        public bool CanPrintMemo { get; } = !Services.License.IsPortugalInvoiceActive();

        /// <summary>
        /// Возвращает значение, определяющее, нужно ли показывать плагинные кнопки в старом закрытом чеке.
        /// </summary>
        public bool ShowPastOrderPluginButtons { get; set; }

        /// <summary>
        /// Возвращает значение, определяющее, нужно ли показывать реквизиты организации.
        /// </summary>
        public bool IsOrganizationDetailsVisible { get; }

        /// <summary>
        /// Возвращает значение, определяющее, можно ли печатать счёт-фактуру для чека из закрытой кассовой смены.
        /// </summary>
        public bool CanPrintClosedSessionOrderVatInvoice { get; }

        /// <summary>
        /// Возвращает значение, определяющее, доступны ли пожертвования для чека.
        /// </summary>
        public bool CanOpenDonations { get; }

        /// <summary>
        /// Возвращает признак того, что все кассовые смены открыты.
        /// </summary>
        public bool IsAllCafeSessionsOpen { get; }

        public ClosedOrderDetailsViewModel(IClosedOrderBaseModel order, IReadOnlyObservableCollection<IClosedOrderBaseModel> allOrders)
        {
            if (order == null) throw new ArgumentNullException("order");

            Order = order;
            // Storno needs every cafe session open and a register that supports it.
            CanStornoOrder = Services.CafeSessions.IsAllCafeSessionsOpen && Services.CashRegister.IsStornoSupported;
            // Changing the payment type is allowed only when storno is and no item has been
            // returned, since a partly returned order cannot be reissued this way here.
            CanChangePaymentType = CanStornoOrder && !HasAnyReturnedItems(order);
            // VAT invoice printing needs organization details to be shown and is ruled out by any
            // active e-invoice, by the Bulgarian module with that code, or by the Portugal invoice
            // license.
            CanPrintVatInvoice = Services.VatInvoice.IsNeedShowOrganizationDetails && !IsEInvoiceEnabled &&
                                !Services.License.IsBulgarianModuleActive(21071101) && !Services.License.IsPortugalInvoiceActive();

            CanPrintClosedSessionOrderVatInvoice = Services.License.IsBulgarianModuleActive(21071101);
            IsOrganizationDetailsVisible = Services.VatInvoice.IsNeedShowOrganizationDetailsOnly && !IsEInvoiceEnabled;

            // Donations need the closed order type; past orders and any other type get false.
            var correctOrder = order as IClosedOrderInfoModel;
            CanOpenDonations = correctOrder != null && correctOrder.BaseOrder.GetAvailableDonationTypes().Any();
            ShowPluginButtons = order is IClosedOrderInfoModel;
            // The two plugin flags test different types, so an order of neither type shows no
            // plugin buttons.
            ShowPastOrderPluginButtons = order is IPastOrderModel;

            PluginButtons = ModelFactory.GetPluginButtons(Services.ApiExtensions.ClosedOrderScreenButtons);
            PastOrderPluginButtons = ModelFactory.GetPluginButtons(Services.ApiExtensions.PastOrderScreenButtons);

            IsAllCafeSessionsOpen = Services.CafeSessions.IsAllCafeSessionsOpen;

            // Given a list, navigation starts at this order within it; without one it holds only
            // this order. AddDisposable disposes it together with this model.
            Navigation = allOrders != null
                             ? AddDisposable(new NavigationModel<IClosedOrderBaseModel>(order, allOrders))
                             : AddDisposable(new NavigationModel<IClosedOrderBaseModel>(order));

            ExternalNumber = order.ExternalNumber;
            SourceKey = order.SourceKey;
        }

        public string ExternalNumber { get; }

        public string SourceKey { get; }

        /// <summary>
        /// Collapsed only when both conditions hold: the service type ranks above DeliveryByCourier
        /// in the enum's order and the order's session is still active. A missing OrderType makes
        /// the lifted comparison false, so the button stays visible.
        /// </summary>
        public Visibility ChangePaymentTypeVisibility
        {
            get
            {
                var isDelivered = Order.OrderType?.OrderServiceType > OrderServiceTypes.DeliveryByCourier;
                return isDelivered && CurrentSessionCheck()
                    ? Visibility.Collapsed : Visibility.Visible;
            }
        }

        /// <summary>
        /// Only saleable items of a closed order are checked; past order items are all checked. Any
        /// amount returned above zero counts, so an order whose items all have AmountReturned 0
        /// gives false.
        /// </summary>
        private static bool HasAnyReturnedItems(IClosedOrderBaseModel order)
        {
            switch (order)
            {
                case IClosedOrderInfoModel closedOrder:
                    return closedOrder.Items.OfType<IClosedOrderItemSaleableModel>()
                        .Any(item => item.AmountReturned > 0);

                case IPastOrderModel pastOrder:
                    return pastOrder.Items.Any(item => item.AmountReturned > 0);
                default:
                    return false;
            }
        }

        /// <summary>
        /// Looks for the order's cafe session among the active ones; past orders take the session
        /// id from their underlying PastOrder, and an order of any other type is treated as not in
        /// an active session.
        /// </summary>
        private bool CurrentSessionCheck()
        {
            switch (Order)
            {
                case IPastOrderModel pastOrder:
                {
                    return Services.CafeSessions.ActiveCafeSessions
                        .Any(session => session.Id == pastOrder.PastOrder.CafeSessionId);
                }
                case IClosedOrderInfoModel order:
                {
                    return Services.CafeSessions.ActiveCafeSessions
                        .Any(session => session.Id == order.CafeSessionId);
                }
                default:
                {
                    return false;
                }
            }
        }
    }
}
