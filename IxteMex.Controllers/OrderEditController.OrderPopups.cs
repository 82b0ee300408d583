/*
 * Handles the popups and input events of the order edit screen: where to go after a bill is
 * printed, editing a cooking item's comment, setting an open price, keeping the delivery bill's
 * printed state current, choosing a price list document, card swipes, and product search and
 * barcode scans. The methods share the controller's order, delivery and LockedObjectsToken, and
 * most paths that change the order end with order.Save. Card swipe handling reads the card data on
 * the event thread and then runs the rest through UiDispatcher.ExecuteAsync, so it checks again
 * that the controller is not disposed and the order is not deleted before changing anything.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Core;
using Brarovo.CashServer.Services.Data;
using BarcodeContainer = Brarovo.CashServer.Services.Data.BarcodeContainer;
using Brarovo.CashServer.Services.Data.CommodityMarks;
using Brarovo.CashServer.Services.Data.BraratroCard51;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.PriceList;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Data;
using IxteMex.Common.AppServer;
using IxteMex.Common.Core.CardParser;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Deliveries;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.DynamicRegion;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Extensions;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Products;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Barcodes;
using Brarovo.Framework.Common.CardProcessor;
using IxteMex.Localization.Resources;
using IxteMex.Controllers.Core;
using IxteMex.Controllers.Interfaces;
using ActionAfterPrintType = Brarovo.CashServer.Services.Core.ActionAfterPrintType;


namespace IxteMex.Controllers {
    internal partial class OrderEditController {

        /// <summary>
        /// Picks the screen to show from the configured ActionAfterBill; any value not listed in
        /// the switch goes to the last orders view, as PreviosPage does.
        /// </summary>
        private static void NavigateAfterBill(IOrderModel order, bool isNewOrder, ILockedObjectsToken token) {
            switch (Services.Config.ActionAfterBill) {
                case ActionAfterPrintType.BlockPage:
                    ViewManager.LockUI();
                    break;
                case ActionAfterPrintType.PreviosPage:
                    ViewManager.NavigateToOrdersLastView();
                    break;
                case ActionAfterPrintType.CashPage: {
                    // A waiter station never opens the cash page from here; it returns to the
                    // orders view instead.
                    if (Services.LocalDevices.IsWaiterStation) {
                        ViewManager.NavigateToOrdersLastView();
                        break;
                    }
                    // нужно создавать сессию кафе при переходе в оплату
                    if (Controllers.GetOrderOperations().CheckIfCafeSessionOpenAndNavigateToOpenWizardIfNot() &&
                        !ViewManager.TryNavigateToCashPageOrBackSafe(order.Builder, true, true, true, token)) {
                        // Runs only when the cafe session check passed but navigation to the cash
                        // page did not happen; the order model is then reloaded from the front
                        // entity store by its Id.
                        order.Update(Services.FrontEntities.Get<IBaseOrderEntity>(order.Id));
                    }
                    break;
                }
                case ActionAfterPrintType.OrderPage:
                    // For an existing order nothing happens here, so the current screen stays
                    // open.
                    if (isNewOrder) {
                        ViewManager.NavigateToOrderEditIfPossible(order.Builder, false, true, token);
                    }
                    break;
                default:
                    ViewManager.NavigateToOrdersLastView();
                    break;
            }
        }

        /// <summary>
        /// The item is looked up again in order.Builder.Items by Id, and Single throws if there is
        /// no match or more than one. Delayed printing of the item and external edits of the order
        /// are suspended only while the popup is open and the comment is changed; both end before
        /// the save. A null popup result means cancel, and nothing is saved.
        /// </summary>
        private void ShowProductCommentPopup(ICookingOrderItemBuilder cookingItem, IOrderItemCookingModel cookingItemModel, ILockedObjectsToken token) {
            if (cookingItem == null) {
                throw new ArgumentNullException(nameof(cookingItem));
            }

            var oldComment = cookingItem.Comment?.Comment;
            using (SuspendDelayedPrinting(cookingItem)) {
                using (SuspendExternalOrderEdit()) {
                    var result = ViewManager.ShowOrderItemProductCommentPopup(oldComment, cookingItem.Printed());
                    if (result == null) {
                        return;
                    }

                    if (!TryChangeCookingItemComment(
                            (ICookingOrderItemBuilder) order.Builder.Items.Single(item => item.Id == cookingItem.Id),
                            result)) {
                        return;
                    }
                }
            }
            // Reached only when TryChangeCookingItemComment reported a real change, so an
            // unchanged comment neither resets the print delay nor saves.
            cookingItemModel.ResetAutoServicePrintDelayStart();
            order.Save(token);
            // NB: здесь нельзя вызывать UpdatePriceCategory(token), т.к. метод делает reload модели заказа, 
            // уничтожая выбранную в представлении позицию
        }

        /// <summary>
        /// A missing comment counts as an empty string, and the result is false when there is
        /// nothing to change. There are three cases: adding a comment fires an added event,
        /// clearing one fires a deleted event, and replacing one fires a deleted event for the old
        /// text followed by an added event for the new text. Each event carries the item's amount.
        /// </summary>
        private bool TryChangeCookingItemComment(ICookingOrderItemBuilder orderItem, string newComment) {
            if (orderItem == null) {
                throw new ArgumentNullException(nameof(orderItem));
            }
            var oldComment = orderItem.Comment?.Comment ?? string.Empty;
            // A null newComment is treated as no change, not as clearing the comment.
            if (newComment == null || newComment == oldComment) {
                return false;
            }

            // Example: old comment empty, new "no onion": the item gets a new comment object and
            // one added event is fired for "no onion".
            if (oldComment == string.Empty && newComment != string.Empty) {
                orderItem.Comment = Services.Orders.GetNewProductOrderItemComment(newComment, false);
                Services.FrontEvents.FireNewItemAddedToOrder(order.Builder, new[] {
                    BaseOrderEntryForEvent.FromComment(newComment, orderItem.GetAmount())
                });
            } else if (oldComment != string.Empty && newComment == string.Empty) {
                // Example: old "no onion", new empty: the comment is set to null and a deleted
                // event for "no onion" is fired with a null third argument.
                orderItem.Comment = null;
                Services.FrontEvents.FireDeletedNewItems(order.Builder, new[] {
                    BaseOrderEntryForEvent.FromComment(oldComment, orderItem.GetAmount())
                }, null);
            } else {
                orderItem.Comment = Services.Orders.GetNewProductOrderItemComment(newComment, false);
                Services.FrontEvents.FireDeletedNewItems(order.Builder, new[] {
                    BaseOrderEntryForEvent.FromComment(oldComment, orderItem.GetAmount())
                }, null);
                Services.FrontEvents.FireNewItemAddedToOrder(order.Builder, new[] {
                    BaseOrderEntryForEvent.FromComment(newComment, orderItem.GetAmount())
                });
            }
            return true;
        }

        /// <summary>
        /// The price list price is looked up with the given price category, at the order's pricing
        /// time or, when there is none, at the item's print time. An open price equal to that price
        /// is rejected and nothing is changed. Example: list price 150 and open price 150 gives
        /// false; open price 120 sets the price, fires the open price event and gives true.
        /// </summary>
        private static bool SetProductOpenPrice(IOrderItemProductModel product, decimal openPrice, IClientPriceCategory priceCategory, DateTime? orderPricingTime) {
            if (product == null) {
                throw new ArgumentNullException(nameof(product));
            }

            // ищем изначальную цену продукта в прайс-листе
            var priceListPrice = ServiceFactory.Instance.PriceList.
                GetPriceWithCategory(
                    product.ProductOrderItem,
                    product.ProductSize,
                    priceCategory,
                    orderPricingTime ?? product.BaseOrderItem.PrintTime);
            // This is an exact decimal comparison, so 150.00 and 150 count as equal.
            if (priceListPrice == openPrice) { // Такую же цену только что поставили на продукт
                return false;
            }
            product.SetOpenPrice(openPrice);
            Services.FrontEvents.FireOpenPriceApplied(product.Order.Builder, product.ProductOrderItem, openPrice, product.Order.OrderPrices);
            return true;
        }

        /// <summary>
        /// Сбрасывает IsPrintedBillActual, если для заказа по доставке был распечатан счет и после этого заказ был изменен.
        /// </summary>
        private void ResetIsPrintedBillActualIfNeeded() {
            // Applies only to delivery orders whose bill was already printed; other orders are
            // left alone.
            if (order.IsDeliveryOrder && delivery.BillPrinted) {
                delivery.ResetIsPrintedBillActual();
            }
        }

        /// <summary>
        /// Если счет не был напечатан и он должен был быть напечатан после печати заказа, печатает его.
        /// </summary>
        private void PrintDeliveryBillAfterPrintOrderIfNeeded() {
            // Does nothing unless this is a delivery order, its printed bill is not current, and
            // bills are set to print when cooking starts.
            if (!order.IsDeliveryOrder || delivery.IsPrintedBillActual ||
                Services.Config.DeliverySettings.DeliveryBillPrintTimeOption != DeliveryBillPrintTimeOption.AT_COOKING_STARTED) {
                return;
            }

            // Счет уже был напечатан, но он неактуален
            if (delivery.BillPrinted) {
                // A bill printed earlier that is no longer current is reported to the user before
                // it is printed again.
                MessageBox.ShowOk(BrdLocalResources.DeliveryBillWasPrinted, BrdLocalResources.DeliveryBill);
            }
            // The delivery is saved first and the automatic print is requested afterwards, both
            // inside one batch update of the delivery.
            using (delivery.BatchUpdate()) {
                delivery.SaveChanges(LockedObjectsToken);
                Controllers.GetDeliveryOperations().AutomaticallyPrintDeliveryBillIfNeed(delivery, LockedObjectsToken);
            }
        }

        /// <summary>
        /// Shows today's inactive price list documents, even though the variable is named
        /// activeDocuments. The choices are the ActivePriceListDocument entry first, then the
        /// BasePriceListDocument entry if any of those documents has no intervals, then the
        /// scheduled documents sorted by name. The user's choice is stored in two order fields, and
        /// after that prices are recalculated.
        /// </summary>
        private void SelectAdditionalInactivePriceListDocument() {
            // неактивные на сегодня прайс-листы
            var activeDocuments = order.Builder.PricingTime.HasValue
                ? Services.PriceList.GetTodayInactivePriceListDocuments(order.Builder.PricingTime.Value)
                : Services.PriceList.GetTodayInactivePriceListDocuments();

            // Documents without intervals are not listed by name; they are represented only by the
            // base entry added below.
            var priceListDocuments = activeDocuments.Where(i => i.Intervals != null)
                .OrderBy(i => i.Name).Cast<IBasePriceListDocument>().ToList();
            // Example: inactive Lunch (with intervals), a document with null intervals and Brunch
            // (with intervals) give [Active, Base, Brunch, Lunch].
            priceListDocuments.Insert(0, ActivePriceListDocument);
            if (activeDocuments.Any(document => document.Intervals == null)) {
                priceListDocuments.Insert(1, BasePriceListDocument);
            }

            // When the order has neither a scheduled document nor the base flag, the Active entry
            // is preselected.
            var selectedPriceListDocument = GetSelectedPriceListDocument(
                 order.SelectedPriceListDocumentBySchedule,
                 order.UseBasePriceListDocument) ?? ActivePriceListDocument;

            var appliedPriceCategory =
                order.Builder.AppliedPriceCategory?.PriceCategory ?? order.Builder.DefaultPriceCategory;
            var priceListSelection = ViewManager.ShowPriceListDocumentChooserPopup(
                priceListDocuments, 
                selectedPriceListDocument, 
                appliedPriceCategory,
                null,
                null);
            // Cancel leaves the order untouched.
            if (priceListSelection == null) // null если пользователь нажал отмену в окне выбора
                return;

            if (priceListSelection.Value.First.Equals(BasePriceListDocument)) {
                order.SelectedPriceListDocumentBySchedule = null;
                order.UseBasePriceListDocument = true;
            } else if (priceListSelection.Value.First.Equals(ActivePriceListDocument)) {
                order.SelectedPriceListDocumentBySchedule = null;
                order.UseBasePriceListDocument = false;
            }
            else {
                // Anything other than the two entries is cast to IPriceListDocument, and the cast
                // throws for any other type.
                order.SelectedPriceListDocumentBySchedule = (IPriceListDocument)priceListSelection.Value.First;
                order.UseBasePriceListDocument = false;
            }

            // The display names are refreshed and the choice is saved before prices are
            // recalculated, and the second save stores the recalculated prices.
            UpdateActivePriceListDocuments();
            order.Save(LockedObjectsToken);
            order.UpdateOrderProductPredefinedPricesIfNeed();
            order.UpdateOrderProductPrices();
            order.Save(LockedObjectsToken);
        }

        /// <summary>
        /// Builds the comma-separated text of price lists shown on the order. It lists the
        /// scheduled choice first, then the distinct names of active documents that have intervals,
        /// then the base label if any active document has none. The text is null when nothing
        /// applies.
        /// </summary>
        private void UpdateActivePriceListDocuments() {
            var priceListDocumentsNames = new List<string>();

            // Выводим выбранный по расписанию прайс-лист в любом случае.
            if (order.SelectedPriceListDocumentBySchedule != null) {
                priceListDocumentsNames.Add(string.Format(OrderScreenLocalResources.SelectedPriceListDocumentName, order.SelectedPriceListDocumentBySchedule.Name));
            }

            // Uses the order's pricing time when there is one; when there is none, or the builder
            // is null, the overload without a time is used.
            var activePriceListDocuments = order.Builder?.PricingTime == null
                ? Services.PriceList.GetActivePriceListDocuments()
                : Services.PriceList.GetActivePriceListDocuments(order.Builder.PricingTime.Value);

            priceListDocumentsNames.AddRange(activePriceListDocuments
                .Where(document => document.Intervals != null).Select(document => document.Name).Distinct());

            if (activePriceListDocuments.Any(document => document.Intervals == null)) {
                priceListDocumentsNames.Add(CommonUILocalResources.BasePriceListDocument);
            }

            // Example: scheduled choice "Evening", active documents Lunch, Lunch and one without
            // intervals give the formatted Evening text, then "Lunch", then the base label, joined
            // by ", ".
            order.ActivePriceListDocumentsName = priceListDocumentsNames.Count > 0
                ? string.Join(", ", priceListDocumentsNames)
                : null;
            // Unlike the names above, this flag ignores the order's pricing time and looks at
            // today's active documents.
            order.HasActivePriceListDocumentsBySchedule = Services.PriceList.GetTodayActivePriceListDocuments().Any(d => d.Intervals != null);
        }

        /// <summary>
        /// A scheduled document wins over the base flag; null means the Active entry, which the
        /// caller supplies.
        /// </summary>
        private static IBasePriceListDocument GetSelectedPriceListDocument(IPriceListDocument selectedPriceListDocumentBySchedule, bool useBasePriceListDocument) {
            return selectedPriceListDocumentBySchedule ?? (useBasePriceListDocument ? BasePriceListDocument : null);
        }

        /// <summary>
        /// Subscribes to swipes for the general, discount and braratroCard5 card keys; the
        /// subscription is registered with AddDisposable.
        /// </summary>
        private void SubscribeToCard() {
            AddDisposable(inputEvents.SubscribeToCardRolled(CardRolledHandler, CardRolledErrorHandler, new SubCardHandlerInfo.List {
                { "general", false },
                { "discount", false },
                { "braratroCard5", false }
            }));
        }

        /// <summary>
        /// The priority order is: the discount card, then the braratroCard5 number, then the
        /// general card's Track2, and finally a warning. A read-only order only gets a warning.
        /// </summary>
        private void CardRolledHandler(object sender, MultiCardRolledEventArgs e) {
            var discountCardInfo = e.CardInfos["discount"];
            var generalCardInfo = e.CardInfos["general"] as GeneralCard;
            var braratroCard5CardInfo = e.CardInfos["braratroCard5"] as BraratroCard5Card;

            UiDispatcher.ExecuteAsync(() => {
                // The dispatch runs later than the event, so by then the controller may be
                // disposed or the order deleted.
                if (!IsCanApplyCardRolledHandler()) {
                    return;
                }

                if (!order.IsEditable) {
                    Services.Messages.AddWarningMessage(
                        DiscountCardLocalResources.CannotApplyDiscountsToReadonlyOrder,
                        "velvoBex", CommonConstants.RemoveWarningMessagesInterval);
                    return;
                }

                if (TryProcessDiscountCard(discountCardInfo)) {
                    return;
                }

                var cardNumber = braratroCard5CardInfo?.CardNumber ?? generalCardInfo?.Track2;
                if (cardNumber != null && TryProcessGeneralOrBraratroCard5Card(cardNumber)) {
                    return;
                }

                // If every failure carries the same value, that value is shown as a string, with a
                // fallback to the generic warning when it is null or not a string. Several
                // different values, or no failures at all, give the generic warning. Example: "X"
                // and "X" gives "X"; "X" and "Y" gives the generic warning.
                var failedKeys = e.FailInfos.Select(i => i.Value as string).Distinct().ToArray();
                var message = failedKeys.Length == 1
                    ? (failedKeys[0] ?? DiscountCardLocalResources.CardOrBarcodeNotRegisteredWarning)
                    : DiscountCardLocalResources.CardOrBarcodeNotRegisteredWarning;
                Services.Messages.AddWarningMessage(message, "velvoBex", CommonConstants.RemoveWarningMessagesInterval);
            });
        }

        /// <summary>
        /// Returns true for any non-null discount card, even when no customer was bound, so the
        /// caller stops and neither tries the other cards nor shows a warning. The order is saved
        /// only after a successful binding, and only if the controller can still apply it.
        /// </summary>
        private bool TryProcessDiscountCard(ICardInfo discountCardInfo) {
            if (discountCardInfo == null) {
                return false;
            }

            // Orders with a delivery use the delivery variant of the binding, which receives the
            // delivery too.
            if ( delivery != null 
                ? Controllers.GetCustomerToOrderBindingController().TryFindAndAddCustomerInDeliveryWithApplyRmsDiscountsAndCategories(
                    order, 
                    delivery, 
                    discountCardInfo,
                    null,
                    null,
                    true)
                : Controllers.GetCustomerToOrderBindingController().TryFindAndAddCustomerWithApplyRmsDiscountsAndCategories(
                    order, 
                    discountCardInfo,
                    null,
                    null,
                    true)) {
                if (!IsCanApplyCardRolledHandler()) {
                    return true;
                }
                order.Save(LockedObjectsToken);
            }
            return true;
        }

        /// <summary>
        /// Returns false for an empty number, when no customer is found, or when the customer
        /// cannot be added. On a delivery order that already has a customer, a different card
        /// number returns true without any change, so no warning is shown. A matching number reuses
        /// the delivery's customer.
        /// </summary>
        internal bool TryProcessGeneralOrBraratroCard5Card(string cardNumber) {
            if (cardNumber.IsNullOrEmpty()) {
                return false;
            }

            var appliedCustomer = false;
            ICustomerEntity customer;
            if (order.IsDeliveryOrder && delivery?.Customer != null) {
                if (delivery.Customer.CardNumber != cardNumber) {
                    return true;
                }
                customer = delivery.Customer.BaseCustomer;
            } else {
                customer = Controllers.GetCustomerToOrderBindingController().TryFindCustomer(cardNumber, SearchScope.CardNumber);
            }
            if (customer != null) {
                appliedCustomer = Controllers.GetCustomerToOrderBindingController().TryAddCustomerToOrder(order.Builder, customer);
            }

            if (!appliedCustomer) {
                return false;
            }

            // This checks only that delivery is not null, not IsDeliveryOrder, and it attaches the
            // customer only when the delivery has none yet.
            if (delivery != null && delivery.Customer == null)
                Controllers.GetCustomerToOrderBindingController().AddCustomerToDelivery(delivery, customer);

            if (!IsCanApplyCardRolledHandler()) {
                return true;
            }
            order.Save(LockedObjectsToken);
            return true;
        }

        /// <summary>
        /// True while the controller is not disposed and the order is not marked DELETED.
        /// </summary>
        private bool IsCanApplyCardRolledHandler() => !Disposed && order.Builder.Status != OrderStatus.DELETED;

        /// <summary>
        /// Must be called on the UI thread; on any other thread it throws instead of showing the
        /// warning.
        /// </summary>
        private static void CardRolledErrorHandler(object sender, EventArgs<object> e) {
            if (!UiDispatcher.CheckAccess()) {
                throw new InvalidOperationException("Messages can be shown in UI thread.");
            }

            Services.Messages.AddWarningMessage(DiscountCardLocalResources.CardNotRegisteredWarning, "velvoBex", CommonConstants.RemoveWarningMessagesInterval);
        }

        private void ProductWithAmountBarcodeScanned(ModelEventArgs<IProductModel, BarcodeWithProductAmount> e) {
            // Keeps the barcode only when SaveBarcodeInfo is set; ProductBarcodeScanned also keeps
            // it when SaveAndCheckBarcodeInfo is set.
            string barcode = SaveBarcodeInfo ? e.Value.Barcode : null;
            AddProduct(e.Model, e.Value.Amount, barcode, false, null, true, null);
        }

        private void OnFindProduct(object sender, ModelEventArgs<IDynamicRegionModel> e) {
            // Each call toggles the inline product search, showing it if hidden and hiding it if
            // shown.
            ProductSearch.IsProductSearchVisible = !ProductSearch.IsProductSearchVisible;
        }

        private void CloseProductSearchAndGoNext(object sender, RoutedEventArgs routedEventArgs) {
            ProductSearch.IsProductSearchVisible = false;
        }

        private void OnProductSearchProductClick(object sender, ModelEventArgs<IProductItemSearchModel> e) {
            // A result with a barcode is added directly with its amount; without a barcode the
            // product goes to the current state's fast selection.
            if (e.Model.Barcode != null) {
                AddProduct(e.Model.Product, e.Model.Amount, null, false, null, false, null);
            }
            else {
                CurrentState.FastProductSelected(e.Model.Product.BaseProduct, LockedObjectsToken);
            }
        }

        private void OnOpenAdvancedProductFind(object sender, ModelEventArgs<IDynamicRegionModel> e) {
            OpenAdvancedProductFind(e.Model);
        }

        /// <summary>
        /// ShowProductSearchView is cleared before the popup opens. If the popup returns nothing
        /// and the flag was set again while it was open, the inline search stays visible. Otherwise
        /// the inline search closes, and a selected product is added the same way as a click in the
        /// inline search.
        /// </summary>
        private void OpenAdvancedProductFind(IDynamicRegionModel dynamicRegion) {
            Services.Config.ShowProductSearchView = false;
            var selectedProduct = ViewManager.ShowProductSearchPopup(dynamicRegion.Filter, dynamicRegion.HierarchicalMenu.ProductPriceProvider);
            if (selectedProduct == null && Services.Config.ShowProductSearchView) {
                return;
            }
            ProductSearch.IsProductSearchVisible = false;
            if (selectedProduct == null) {
                return;
            }

            if (selectedProduct.Barcode != null) {
                AddProduct(selectedProduct.Product, selectedProduct.Amount, null, false, null, false, null);
            }
            else {
                CurrentState.FastProductSelected(selectedProduct.Product.BaseProduct, LockedObjectsToken);
            }
        }

        private void ProductBarcodeScanned(ModelEventArgs<IProductModel, BarcodeContainer> e) {
            string barcode = null;
            if (SaveBarcodeInfo || SaveAndCheckBarcodeInfo) {
                barcode = e.Value.Barcode;
            }
            // Passes the barcode's own amount and its GTIN to AddProduct.
            AddProduct(e.Model, e.Value.Container.Amount, barcode, true, null, false, e.Value.Gtin);
        }

        /// <summary>
        /// Builds the commodity mark info from the scanned code and checks it on the default cash
        /// register; the product is added only if the check passes. The amount is 1 unless the
        /// product is measured in kilograms or litres and Weight parses as an integer.
        /// </summary>
        private void ProductDataMatrixBarcodeScanned(ModelEventArgs<IProductModel, BarcodeDataMatrix> e) {
            var commodityMarkInfo = new CommodityMarkInfo(e.Value, null, null);

            var cashRegister = Services.LocalDevices.DefaultCashRegister;
            var amount = decimal.One;
            var hasWeight = false;
            if (e.Model.BaseProduct.MeasuringUnit?.Kind is MeasuringUnitKind.Kilogram or MeasuringUnitKind.Litre && 
                int.TryParse(e.Value.Weight, out var weGram))
            {
                // The weight is read as grams. Example: Weight "750" gives 750 / 1000 = 0.75.
                amount = weGram / 1000m;
                hasWeight = true;
            }

            if (!CheckMark(cashRegister, e.Model, e.Value, commodityMarkInfo)) return;
            AddProduct(e.Model, amount, null, true, commodityMarkInfo, hasWeight, null);
        }
    }
}
