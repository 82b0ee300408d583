/*
 * Builds the controller that edits one order and wires it to the rest of the application. It
 * checks the menu and order, stores them, and creates a barcode product search controller, which
 * it then passes to a new order operations controller. It then fills the active price list
 * documents and attaches handlers to the shared Events hub. It also subscribes to reactive
 * streams: barcode input, discount settings, loyalty changes for this order, price list changes,
 * card changes for non-bill orders, and plugin button calls. Disposables registered through
 * AddDisposable end with the controller; the Events and ScreenChanged handlers are attached with
 * += instead.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Cards;
using Brarovo.CashServer.Services.Data.CashRegisters;
using Brarovo.CashServer.Services.Data.Complaints;
using Brarovo.CashServer.Services.Data.DiscountsAndRestrictions.DinamicDiscounts;
using Brarovo.CashServer.Services.Data.DiscountsAndRestrictions.Modifiers;
using Brarovo.CashServer.Services.Data.Entities;
using Brarovo.CashServer.Services.Data.BraratroCard51.Contracts;
using Brarovo.CashServer.Services.Data.InternetOrders;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.Orders.PayParams;
using Brarovo.CashServer.Services.Data.PluginButtons;
using Brarovo.CashServer.Services.Data.PriceList;
using Brarovo.CashServer.Services.Data.QuickPayment;
using Brarovo.CashServer.Services.Data.Results;
using Brarovo.CashServer.Services.Data.Users;
using Brarovo.CashServer.Services.ExternalServices;
using Brarovo.Data;
using Brarovo.Deployment;
using IxteMex.Api.UI;
using IxteMex.Controllers.Core;
using IxteMex.Controllers.Core.Interfaces;
using IxteMex.Controllers.Interfaces;
using IxteMex.Localization;
using IxteMex.Common.Messaging;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.ChangeCourse;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.DeliveryOperations;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.DynamicRegion;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.FastInputButtons;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.BraratroCard51;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.LoyaltyActionsMenu;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Products.Menus;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Orders;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.OrdersHistory;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.PreliminaryOrders;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.PrepayOrder;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Products;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Products.ProductItems;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Products.ProductItems.Attributes;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Products.ProductItems.Menu.Items;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.QuickPayment;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Refreshing;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.UserInputSteps;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.UserInputSteps.Data.Lists;
using IxteMex.Common.Views.Controllers.Core;
using Brarovo.Framework.Attributes.JetBrains;
using Brarovo.Framework.Common;
using System.Reactive;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using Brarovo.CashServer.Services.Api;
using IxteMex.Common.Ui.Dialogs;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.ConsistencyCheck;
using IxteMex.PrintTemplates;

namespace IxteMex.Controllers
{
    /// <summary>
    /// Контроллер формы редактирования заказа.
    /// </summary>
    internal partial class OrderEditController : ControllerWithLocks, IOrderEditController
    {
        /// <summary>
        /// A HashSet holds each item at most once, so adding the same item again has no effect. The
        /// field is readonly and initialized here, so it is never null.
        /// </summary>
        [NotNull]
        private readonly HashSet<IOrderItemModel> lastDecreasedItems = new HashSet<IOrderItemModel>();

        /// <summary>
        /// Starts as true for every new controller; the constructor does not change it.
        /// </summary>
        private bool checkLimitExceedingPermission = true;

        /// <summary>
        /// Private, so only code inside OrderEditController can create instances. The token goes to
        /// the ControllerWithLocks base. Only menu and order are null-checked; productSearch is
        /// dereferenced only when the search view is configured to show, and inputEvents is
        /// subscribed to further down.
        /// </summary>
        private OrderEditController(
            [NotNull] IMenuModel menu,
            [NotNull] ILockedObjectsToken token,
            [NotNull] IOrderModel order,
            IProductSearchModel productSearch,
            IInputObservable inputEvents)
            : base(token)
        {
            // These checks run after the base constructor has received the token but before any
            // use of menu or order, so a null argument fails with an ArgumentNullException that
            // names the parameter.
            if (menu == null) throw new ArgumentNullException(nameof(menu));
            if (order == null) throw new ArgumentNullException(nameof(order));

            // The reference is stored whether or not search is shown. The config flag can only
            // turn visibility on: when it is false, IsProductSearchVisible keeps whatever value
            // the model already had.
            ProductSearch = productSearch;
            if (Services.Config.ShowProductSearchView)
                productSearch.IsProductSearchVisible = Services.Config.ShowProductSearchView;

            // Menu and order are assigned before any handler is attached, so both are already set
            // whenever a handler below is invoked.
            Menu = menu;
            this.order = order;

            // The search is filtered by the menu's dynamic region filter and accepts EAN-13,
            // DataMatrix, EAN-8 and arbitrary codes as one combined flag value. AddDisposable ties
            // its lifetime to this controller. It has to exist before the next step, which
            // receives it.
            BarcodeProductSearchController = AddDisposable(Controllers.GetBarcodeProductSearch(
                menu.DynamicRegion.Filter,
                BarcodeProductSearchScope.Ean13 | BarcodeProductSearchScope.DataMatrix | BarcodeProductSearchScope.Arbitrary | BarcodeProductSearchScope.Ean8));

            // The field is kept for later use, but the subscriptions below read the constructor
            // parameter directly.
            this.inputEvents = inputEvents;

            // Order operations share the same barcode search instance rather than creating their
            // own.
            OrderOperationsController = Controllers.GetOrderOperations(BarcodeProductSearchController);

            // Runs once here so the documents are ready before the first event. It runs again on
            // every price list change through the subscription further down.
            UpdateActivePriceListDocuments();

            // These handlers are attached with += and are not registered through AddDisposable in
            // this constructor.
            Events.AddOrder += Events_AddOrder;
            Events.SelectAnotherOrderOnSameTable += Events_SelectAnotherOrderOnSameTable;
            Events.OrderItemPlus += Events_OrderItemPlus;
            Events.OrderItemCopy += Events_OrderItemCopy;
            Events.OrderItemMinus += Events_OrderItemMinus;
            Events.OrderItemDelete += Events_OrderItemDelete;
            Events.OrderItemDeleteByCode += Events_OrderItemDeleteByCode;
            Events.SetOrderAsTab += Events_SetOrderAsTab;
            Events.AddGuest += Events_AddGuest;
            Events.GuestSelected += Events_GuestSelected;
            Events.ProductSelected += Events_ProductSelected;
            Events.ProductMouseHold += Events_ProductMouseHold;
            Events.ProductTouchHold += Events_ProductTouchHold;
            Events.FreeProductSelected += Events_FreeProductSelected;
            Events.ModifierSelected += Events_ModifierSelected;
            Events.ModifierSelectedMouseHold += Events_OnModifierSelectedMouseHold;
            Events.ModifierSelectedTouchHold += Events_OnModifierSelectedTouchHold;
            Events.OrderItemSelectCourse += Events_OrderItemSelectCourse;
            Events.OrderItemPrintCourse += Events_OrderItemPrintCourse;
            Events.OrderItemQuantityChange += Events_OrderItemQuantityChange;
            Events.GoBackFromOrder += Events_GoBackFromOrder;
            Events.SwitchToAdditionalOperationsFromOrder += Events_SwitchToAdditionalOperations;
            Events.LockUIFromOrder += Events_LockUI;
            Events.OpenDeliveryFromOrder += Events_OpenDelivery;
            Events.OrderBill += Events_OrderBill;
            Events.OrderCancelBill += Events_OrderCancelBill;
            Events.OrderPrint += Events_OrderPrint;
            Events.ScanMark += Events_ScanMark;
            Events.OrderPayment += Events_OrderPayment;
            Events.OrderItemClick += Events_OrderItemClick;
            Events.OrderItemMouseHold += Events_OrderItemMouseHold;
            Events.OrderItemTouchHold += Events_OrderItemTouchHold;
            Events.OrderItemPacked += Events_OrderItemPacked;
            Events.OrderItemUnPacked += Events_OrderItemUnPacked;
            Events.OrderItemServed += Events_OrderItemServed;
            Events.OrderItemUnServed += Events_UnOrderItemServed;
            Events.OrderItemMultipleSelectionAreaClick += Events_OrderItemMultipleSelectionAreaClick;
            Events.ResetMultipleSelection += Events_ResetMultipleSelection;
            Events.SetMultipleSelection += Events_SetMultipleSelection;
            Events.CreateNewOrder += Events_CreateNewOrder;
            Events.FastChequeClick += Events_FastChequeClick;
            Events.SetOrderDiscount += Events_SetOrderDiscount;
            Events.OrderShowCustomerInfo += Events_ShowCustomerInfo;
            Events.ShowOrderMoveOperationSelector += Events_ShowOrderMoveOperationSelector;
            Events.EnterToStopListEditMode += Events_EnterToStopListEditMode;
            Events.ExitFromStopListEditMode += Events_ExitFromStopListEditMode;
            Events.DeleteOrder += Events_DeleteOrder;
            Events.GoToLastClosedOrder += Events_GoToLastClosedOrder;
            Events.GoToCurrentOrders += Events_GoToCurrentOrders;
            Events.SplitItem += Events_SplitItem;
            Events.OrderPrepay += Events_OrderPrepay;
            Events.OrderEmergencyPrepay += Events_OrderEmergencyPrepay;
            Events.OrderGoToBanquet += Events_OrderGoToBanquet;
            Events.OrderSwitchTopCookingPriority += Events_SwitchTopCookingPriority;
            Events.QuickPayment += Events_QuickPayment;
            Events.ShowDishPrices += Events_ShowDishPrices;
            Events.ShowHideDishPricesAndStopListButton += Events_ShowHideDishPricesAndStopListButton;
            Events.HideDishPricesAndStopListButton += Events_HideDishPricesAndStopListButton;
            Events.EditProductComment += Events_EditProductComment;
            Events.EditProductOpenPrice += Events_EditProductOpenPrice;
            Events.EditCompoundItem += Events_EditCompoundItem;
            Events.EditComboItem += Events_EditComboItem;
            Events.MixClick += Events_MixClick;
            Events.ChangeProductSize += Events_ChangeProductSize;
            Events.FindProductPopup += OnFindProductPopup;
            Events.ProductSearchProductClick += OnProductSearchProductClick;
            Events.OpenAdvancedProductFind += OnOpenAdvancedProductFind;
            Events.FastFindProduct += OnFastFindProduct;
            // Four navigation events share one handler, so drilling up, going to the menu home,
            // showing combos and opening the loyalty actions menu all close the product search in
            // the same way.
            Events.DrillUp += CloseProductSearchAndGoNext;
            Events.MenuHome += CloseProductSearchAndGoNext;
            Events.ShowCombos += CloseProductSearchAndGoNext;
            Events.ShowLoyaltyActionsMenu += CloseProductSearchAndGoNext;
            Events.FindProduct += OnFindProduct;
            Events.StartTimePayService += Events_StartTimePayService;
            Events.StopTimePayService += Events_StopTimePayService;
            Events.TimePayServiceTimeLimitChange += Events_TimePayServiceTimeLimitChange;
            Events.OrderTableChanged += Events_OrderTableChanged;
            Events.SelectOrderWaiter += Events_SelectOrderWaiter;
            Events.SelectOrderType += Events_SelectOrderType;
            Events.SelectOrderGuestCount += Events_SelectOrderGuestCount;
            Events.SelectOrderTable += Events_SelectOrderTable;
            Events.SelectAdditionalInactivePriceListDocument += Events_SelectAdditionalInactivePriceListDocument;
            Events.SetPriceListDocument += Events_SetPriceListDocument;
            Events.ShowPreliminaryOrders += Events_ShowPreliminaryOrders;
            Events.ShowPreliminaryOrderPopup += Events_ShowPreliminaryOrderPopup;
            Events.UnsealTare += Events_UnsealTare;
            Events.ComboSelected += Events_ComboSelected;
            Events.AvailableComboSelected += Events_AvailableComboSelected;
            Events.ChangeCourseView += Events_ChangeCourseView;
            Events.EInvoiceOrganizationDetailsEdit += Events_EInvoiceOrganizationDetailsEdit;
            Events.ExitNoPrintClick += Events_ExitNoPrintClick;

            // Barcode scans are dropped while the stop list is edited. The mode is checked on each
            // scan rather than once, so switching the mode later takes effect at once.
            AddDisposable(inputEvents.ProductBarcodeScanned.Where(_ => order.Mode != OrderEditMode.StopListEdit)
                        .Subscribe(ProductBarcodeScanned));

            // Each scan kind has its own stream and handler, but all three apply the same
            // stop-list check.
            AddDisposable(inputEvents.ProductDataMatrixBarcodeScanned.Where(_ => order.Mode != OrderEditMode.StopListEdit)
                        .Subscribe(ProductDataMatrixBarcodeScanned));

            AddDisposable(inputEvents.ProductWithAmountBarcodeScanned.Where(_ => order.Mode != OrderEditMode.StopListEdit)
                        .Subscribe(ProductWithAmountBarcodeScanned));

            // The discounts notifier is not tied to this order, so the !Disposed filter stops a
            // disposed controller from recalculating. No ObserveOn is applied, so the callback
            // runs on whichever thread the notifier raises it.
            AddDisposable(ModelFactory.DiscountsNotifier.DiscountSettingsOrPeriodChanged
                        .Where(_ => !Disposed)
                        .Subscribe(_ =>
                        {
                            // Обновляю стейт кэша в соответствии со всей информацией.
                            Services.BraratroCard51DiscountsCaching.UpdateOrderSilent(order.Builder);

                            // This runs only after the cache update above, so the recalculated
                            // discounts and total use the refreshed cache state.
                            order.UpdateDiscountsAndTotalSum();
                        }));

            // Only loyalty changes for this order's Id arrive here. The stream is moved to the UI
            // dispatcher first, so the Disposed check runs on that thread at delivery time. Unlike
            // the silent cache update above, UpdateDiscountsAndShowTotalSum also shows the total.
            AddDisposable(Services.BraratroCard51DiscountsCaching.GetObservableForOrderLoyaltyChanges(order.Id)
                        .ObserveOn(UiDispatcher.DispatcherScheduler)
                        .Where(_ => !Disposed)
                        .Subscribe(_ => UpdateDiscountsAndShowTotalSum()));

            // No ObserveOn is applied here; each change refills the active price list documents
            // unless the controller has been disposed.
            AddDisposable(Services.PriceList.ChangesOnDispatcherThread
                        .Where(_ => !Disposed)
                        .Subscribe(_ => UpdateActivePriceListDocuments()));

            // Card changes are subscribed only when the order is not a bill; for a bill,
            // SubscribeToCard is never called from here.
            if (!this.order.IsBill)
                SubscribeToCard();

            // The registration returns a disposable, so the plugin call handler is removed when
            // the controller is disposed.
            AddDisposable(this.order.PluginButtons.RegisterCallContextHandler(PluginButtonClickHandler));

            // Subscribed last, with += on the view manager, after the controller's state and all
            // other subscriptions are in place.
            Controller.ViewManager.ScreenChanged += ViewManager_ScreenChanged;
        }
    }
}
