/*
 * Runs a discounts popup for one order. It connects the popup's UI events, card-reader input and
 * server notifications to operations that add or remove discounts, price categories, customers and
 * loyalty manual conditions on that order. Nearly every handler follows the same path: change the
 * order's builder through a service or sub-controller, call Save with the held lock token, then
 * refresh discountsEditModel so the popup redraws. Card input comes from a rolled card or from a
 * manual number popup, and both paths end in TryApplyDiscountOrPriceCategoryAndLinkCustomerByCard
 * or TryAddCustomerToOrder. A shared flag records whether the manual number popup is open, so a
 * successful application can close it. Several customer paths also cancel processed loyalty-card
 * payment items before saving.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive;
using System.Reactive.Linq;
using System.Windows;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.CardParsers;
using Brarovo.CashServer.Services.Data.Discounts;
using Brarovo.CashServer.Services.Data.BraratroCard51;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.PriceList;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Exceptions;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Data;
using IxteMex.Common.Core.CardParser;
using IxteMex.Common.Logging;
using IxteMex.Common.Ui;
using IxteMex.Common.Ui.Core.Collections;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Discount;
using IxteMex.Controllers.Core;
using IxteMex.Controllers.Core.Interfaces;
using IxteMex.Controllers.Interfaces;
using IxteMex.Localization.Resources;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.CardProcessor;

namespace IxteMex.Controllers
{
    /// <summary>
    /// Popup controller that holds locks on the edited objects through its base class. The token is
    /// passed to every Save, so the order is written under those same locks. Subscriptions
    /// registered with AddDisposable stay active until the controller is disposed.
    /// </summary>
    internal sealed class DiscountsPopupController : PopupControllerWithLocks
    {
        /// <summary>
        /// Model behind the popup. It exposes the order, an optional delivery, loyalty data, the
        /// selected row and the order, guest and selective mode flags. Update re-reads it after
        /// each change.
        /// </summary>
        private readonly IDiscountsEditModel discountsEditModel;

        /// <summary>
        /// True only while the manual card-number popup is open. The apply paths read it to close
        /// that popup after a customer or discount has been applied.
        /// </summary>
        private bool manualCardNumberInputProcessing;

        /// <summary>
        /// Discount operations sub-controller, fetched once in the constructor. The add, remove,
        /// price-category and new-customer handlers all reuse it.
        /// </summary>
        private readonly IDiscountOperationsController discountsOperations;

        internal DiscountsPopupController(IDiscountsEditModel discountsEditModel, IInputObservable inputEvents, IPopup popup, ILockedObjectsToken token)
            : base(popup, token)
        {
            if (discountsEditModel == null)
            {
                throw new ArgumentNullException("discountsEditModel");
            }
            if (inputEvents == null)
            {
                throw new ArgumentNullException("inputEvents");
            }
            discountsOperations = Controller.Controllers.GetDiscountOperations();
            this.discountsEditModel = discountsEditModel;
            // The model is filled once before any handler is attached, so the popup shows current
            // data even if no event ever fires.
            discountsEditModel.Update();

            Events.AvailableDiscountItemClick += Events_AvailableDiscountItemClick;
            Events.ManualConditionClick += Events_ManualConditionClick;
            Events.DeleteDiscountClick += Events_DeleteDiscountClick;
            Events.InputDiscountCardNumber += Events_InputDiscountCardNumber;
            Events.PriceCategoryClick += Events_PriceCategoryClick;
            Events.SearchCustomerDiscountCard += Events_SearchCustomerDiscountCard;
            Events.NewCustomerDiscountCard += Events_NewCustomerDiscountCard;
            Events.AddCoupon += Events_AddCoupon;
            Events.EditCustomerReferrer += Events_EditCustomerReferrer;
            Events.ShowCustomerInfo += Events_ShowCustomerInfo;
            Events.AddDeliveryDefaultGuest += EventsOnAddDeliveryDefaultGuest;

            #region BraratroCard51
            // The loyalty-change stream is subscribed only when the loyalty service is enabled.
            // The auth-by-photo handler below is attached either way.
            if (Controller.Services.BraratroCard51.IsEnabled)
            {
                // The order id is read once here, so the stream stays bound to the order that was
                // open at construction. Changes are observed on the dispatcher scheduler, so the
                // model refresh and the total recalculation run on the UI thread.
                AddDisposable(Controller.Services.BraratroCard51DiscountsCaching.GetObservableForOrderLoyaltyChanges(discountsEditModel.Order.Id)
                    .ObserveOn(UiDispatcher.DispatcherScheduler).Subscribe(_ =>
                    {
                        UpdateModel();
                        discountsEditModel.Order.UpdateDiscountsAndTotalSum();
                    }));
            }
            Events.BraratroCard51StartAuthByPhotoDiscounts += Events_BraratroCard51StartAuthByPhoto;
            #endregion

            // The returned holder is disposed together with the controller, so whatever it sets on
            // the card processor lasts as long as the popup.
            AddDisposable(MainControllerInstance.Instance.CardProcessor.CreateProcessorPriorityThresholdHolder(10));

            // A change to discount settings or to the discount period makes the list of available
            // discounts stale, so the model is re-read.
            AddDisposable(Controller.ModelFactory.DiscountsNotifier.DiscountSettingsOrPeriodChanged.Subscribe(_ => UpdateModel()));

            // Changes to client price categories on the server also trigger a refresh.
            SubscribeOnBatchServerEntityChange<IClientPriceCategory>(UpdateModel);

            // These keys are the ones CardRolledHandler reads from CardInfos and FailInfos. A key
            // removed here must also be removed there, because the handler indexes them directly.
            AddDisposable(inputEvents.SubscribeToCardRolled(
                CardRolledHandler,
                CardRolledErrorHandler,
                new SubCardHandlerInfo.List
                {
                    {"auth", false},
                    {"general", false},
                    {"discount", false},
                    { "braratroCard5", false }
                }, 10));

            Log.Info("Discounts Controller created");
        }

        /// <summary>
        /// Notifications that arrive after the controller is disposed are ignored here. The
        /// subscription callbacks above refresh through this method.
        /// </summary>
        private void UpdateModel()
        {
            if (!Disposed)
            {
                discountsEditModel.Update();
            }
        }

        /// <summary>
        /// Adds the delivery's customer to the order. Nothing happens when there is no delivery or
        /// the delivery has no customer. The order is saved only when the binding controller
        /// reports that the customer was added.
        /// </summary>
        private void EventsOnAddDeliveryDefaultGuest(object sender, RoutedEventArgs routedEventArgs)
        {
            var delivery = discountsEditModel.Delivery;
            if (delivery?.Customer == null)
                return;

            var selectedCustomer = delivery.Customer.BaseCustomer;
            var customerIsAdded = Controller.Controllers.GetCustomerToOrderBindingController().TryAddCustomerToOrder(discountsEditModel.Order.Builder, selectedCustomer, false, false);

            if (!customerIsAdded)
                return;

            discountsEditModel.Order.Save(LockedObjectsToken);
            discountsEditModel.Update();
        }

        /// <summary>
        /// Opens the manual card-number popup and passes it CardRolledHandler, so a card rolled
        /// while the popup is open is handled as a roll. A typed number is then looked up both as a
        /// discount card and as a customer's card.
        /// </summary>
        private void Events_InputDiscountCardNumber(object sender, RoutedEventArgs e)
        {
            // The flag stays set only while the modal popup is open; handlers that succeed in that
            // window close the popup.
            manualCardNumberInputProcessing = true;
            var cardNumber = Controller.ViewManager.ShowInputDiscountCardNumberPopup(CardRolledHandler);
            manualCardNumberInputProcessing = false;
            // A null number means the popup returned no number, and nothing more is done.
            if (cardNumber == null)
                return;
            var cardInfo = Controller.Services.Discounts.GetCardInfo(cardNumber);
            var customerWithDiscountCard = Controller.Controllers.GetCustomerToOrderBindingController().TryFindCustomer(cardNumber, SearchScope.Both);
            // Neither a card nor a customer matched, so the number is reported as unknown.
            if (cardInfo == null && customerWithDiscountCard == null)
            {
                Controller.MessageBox.ShowOk(string.Format(DiscountCardLocalResources.CardWithNumberNotFound, cardNumber), CommonUILocalResources.Attention);
                return;
            }

            // не применяем дисконтные карты, которые уже применены
            cardInfo = discountsEditModel.Order.Discounts.Select(d => d.Discount).OfType<ICardDiscountItem>().Any(d => Equals(d.Card.Card, cardNumber)) ? null : cardInfo;
            // A customer already linked to the order is dropped, in the same way as a card whose
            // discount is already applied. Each source is therefore used only if it adds something
            // new. For example, a number whose card discount is applied but whose customer is not
            // yet linked leaves cardInfo null and goes to TryAddCustomerToOrder.
            customerWithDiscountCard = Controller.Services.Orders.GetOrderCustomers(discountsEditModel.Order.Builder).Any(c => c.CardNumber == cardNumber) ? null : customerWithDiscountCard;
            // Both sources were found, but both are already on the order.
            if (cardInfo == null && customerWithDiscountCard == null)
            {
                Controller.MessageBox.ShowOk(string.Format(DiscountCardLocalResources.CardWithNumberIsApplied, cardNumber), CommonUILocalResources.Attention);
                return;
            }

            // An unused card takes precedence. The matching customer, if there is one, is passed
            // along so the binding controller can link it together with the discount.
            if (cardInfo != null)
            {
                Log.Debug("cardInfo is not null. Go to TryApplyDiscountOrPriceCategoryAndLinkCustomerByCard");
                TryApplyDiscountOrPriceCategoryAndLinkCustomerByCard(cardInfo, null, customerWithDiscountCard, false);
            }
            else
            {
                Log.Debug("cardInfo is null. Go to TryAddCustomerToOrder");
                TryAddCustomerToOrder(customerWithDiscountCard, false);
            }
        }

        /// <summary>
        /// Lets the user pick a customer or a discount card from a list. A permission check comes
        /// first and returns null when it is refused or cancelled.
        /// </summary>
        private void Events_SearchCustomerDiscountCard(object sender, RoutedEventArgs e)
        {
            var searchInPermission = Permission.CAN_ACCESS_GUEST;
            var checkPermissionResult = Controller.MessageBox.ShowCheckPermission(searchInPermission);
            if (checkPermissionResult == null)
            {
                return;
            }

            // Card discounts already on the order; their cards are excluded from the list built
            // below.
            var appliedCardDiscountItems = discountsEditModel.Order.Discounts.Select(d => d.Discount).OfType<ICardDiscountItem>().ToList();
            // Only cards that are not deleted and that carry a price category, or whose type can
            // be applied by number, are offered.
            var discountCardInfos =
                Controller.Services.ServerEntities
                    .GetAllNotDeleted<IDiscountCard>(card =>
                            (card.PriceCategory != null || card.Type != null && card.Type.CanApplyByCardNumber) &&
                            appliedCardDiscountItems.All(d => !Equals(d.Card, card)))
                    .Select(card => new CustomerDiscountCard(card))
                    .ToList();
            // Customers already linked to the order are hidden from the search.
            var ignoreCustomers = discountsEditModel.Order.Builder.CustomerIds.ToArray();

            var searchResult = Controller.Controllers.GetCustomersOperations().SearchCustomerDiscountCard(discountCardInfos, ignoreCustomers);
            if (searchResult == null)
            {
                return;
            }

            var customerToOrder = Controller.Controllers.GetCustomerToOrderBindingController();
            // A chosen card goes through the discount-and-category path, using the delivery
            // variant when the order has a delivery. A bare customer is only linked to the order,
            // and also to the delivery if the delivery has no customer yet.
            if (searchResult.DiscountCard != null)
            {
                if (!(discountsEditModel.Delivery != null
                    ? customerToOrder.TryFindAndAddCustomerInDeliveryWithApplyRmsDiscountsAndCategories(discountsEditModel.Order, discountsEditModel.Delivery, searchResult.DiscountCard, searchResult.Customer, null, false)
                    : customerToOrder.TryFindAndAddCustomerWithApplyRmsDiscountsAndCategories(discountsEditModel.Order, searchResult.DiscountCard, searchResult.Customer, null, false)))
                {
                    return;
                }
            }
            else
            {
                if (!customerToOrder.TryAddCustomerToOrder(discountsEditModel.Order.Builder, searchResult.Customer, true, false))
                {
                    return;
                }

                if (discountsEditModel.Delivery != null && discountsEditModel.Delivery.Customer == null)
                {
                    customerToOrder.AddCustomerToDelivery(discountsEditModel.Delivery, searchResult.Customer);
                }
            }

            // Processed loyalty-card payment items are cancelled and removed before the order is
            // saved.
            RemoveBraratroCard5PaymentItem(discountsEditModel.Order, LockedObjectsToken);

            discountsEditModel.Order.Save(LockedObjectsToken);
            discountsEditModel.Update();
        }

        /// <summary>
        /// Creates a blank customer with a fresh id and opens it for editing. A cancelled popup or
        /// a blacklisted customer ends here with nothing saved. If the entered data yields a
        /// discount card, the card path applies it and links the customer; otherwise the customer
        /// is only linked.
        /// </summary>
        private void Events_NewCustomerDiscountCard(object sender, RoutedEventArgs e)
        {
            var data = Controller.ViewManager.ShowCustomerEditPopup(Controller.Services.DataFactory.CreateCustomer(Guid.NewGuid()).ToCustomer());
            if (data == null || data.Customer.InBlackList)
            {
                return;
            }

            var customer = data.Customer;
            var discountCardInfo = discountsOperations.TryGetDiscountCard(data);
            if (discountCardInfo != null)
            {
                TryApplyDiscountOrPriceCategoryAndLinkCustomerByCard(discountCardInfo, null, customer, false);
            }
            else
            {
                TryAddCustomerToOrder(customer, false);
            }
        }

        /// <summary>
        /// Shows the first linked customer; with no customers linked, this throws instead of
        /// showing an empty popup. The popup allows editing only when the order is editable and is
        /// not a delivery order. The order is saved only when the popup reports a change.
        /// </summary>
        private void Events_ShowCustomerInfo(object sender, RoutedEventArgs routedEventArgs)
        {
            if (discountsEditModel.Order.Builder.CustomerIds.IsEmpty())
            {
                throw new InvalidOperationException("Order must contains customers.");
            }
            var customerId = discountsEditModel.Order.Builder.CustomerIds.FirstOrDefault();
            var customer = ServiceFactory.Instance.CommonEntities.Get<ICustomerEntity>(customerId);
            var needSave = Controller.ViewManager.ShowCustomerReadOnlyInfoPopup(customer, Permission.CAN_ACCESS_GUEST,
                                                                                 discountsEditModel.Order.Builder,
                                                                                 discountsEditModel.Order.IsEditable &&
                                                                                 !discountsEditModel.Order.Builder.IsDeliveryOrder());
            if (needSave)
            {
                discountsEditModel.Order.Save(LockedObjectsToken);
                discountsEditModel.Update();
            }
        }

        /// <summary>
        /// Handles a rolled card in priority order. A discount card is applied, with any auth card
        /// passed along. Otherwise, a successfully authorised user card with a price category
        /// applies that category. Otherwise, a loyalty-card number and then a general card's track
        /// data are used to find a customer. If none of these apply, a warning describes the
        /// reason.
        /// </summary>
        private void CardRolledHandler(object sender, MultiCardRolledEventArgs e)
        {
            var discountCardInfo = e.CardInfos["discount"];
            var generalCard = e.CardInfos["general"] as GeneralCard;
            var braratroCard5Card = e.CardInfos["braratroCard5"] as BraratroCard5Card;
            var authCard = e.CardInfos["auth"] as AuthCard;
            // A non-null value here blocks the price-category branch. It also chooses which
            // warning is shown when no card number is found.
            var authFailInfo = e.FailInfos["auth"];

            var isDeliveryOrder = discountsEditModel.Order.IsDeliveryOrder;
            // Stays empty unless this is a delivery order whose delivery already has a customer.
            // The value lets the binding controller and the branch below recognise that customer's
            // own card.
            var deliveryCustomerCardNumber = "";
            if (isDeliveryOrder)
            {
                if (discountsEditModel.Delivery?.Customer != null)
                    deliveryCustomerCardNumber = discountsEditModel.Delivery.Customer.CardNumber;
            }

            if (discountCardInfo != null)
            {
                //дисконтная, накладываем скидку
                TryApplyDiscountOrPriceCategoryAndLinkCustomerByCard(discountCardInfo, authCard, null, true, deliveryCustomerCardNumber);
            }
            else if (authCard != null && authFailInfo == null && authCard.User.PriceCategory != null)
            {
                //не дисконтная, юзер с ценовой категорией, начинаем накладывать ценовую категорию
                TryApplyDiscountOrPriceCategoryAndLinkCustomerByCard(null, authCard, null, true, deliveryCustomerCardNumber);
            }
            else
            {
                // When both are present, the loyalty-card number wins over the general card's
                // track data.
                var cardNumber = braratroCard5Card?.CardNumber ?? generalCard?.Track2;
                // When the number equals the delivery customer's card, that customer is reused
                // without a lookup. Otherwise TryFindCustomer searches and posts its own warning
                // if nothing is found.
                if (!string.IsNullOrEmpty(cardNumber))
                {
                    //не дисконтная, не юзер
                    var customer = deliveryCustomerCardNumber == cardNumber
                        ? discountsEditModel.Delivery?.Customer?.BaseCustomer
                        : TryFindCustomer(cardNumber, SearchScope.Both);
                    if (customer != null)
                    {
                        // byCardRolling is true here, so TryAddCustomerToOrder passes false as the
                        // binding controller's third argument.
                        TryAddCustomerToOrder(customer, true);
                    }
                }
                else if (authFailInfo is UserAuthorizationFailReason)
                {
                    // Only these two reasons have messages; any other enum value throws
                    // ArgumentOutOfRangeException out of the card handler.
                    var reason = (UserAuthorizationFailReason)authFailInfo;
                    switch (reason)
                    {
                        case UserAuthorizationFailReason.CardNotFound:
                            Controller.Services.Messages.AddWarningMessage(OrderScreenLocalResources.UnknownCard, "velvoBex", CommonConstants.RemoveWarningMessagesInterval);
                            break;
                        case UserAuthorizationFailReason.AmbiguousCardNumber:
                            Controller.Services.Messages.AddWarningMessage(DiscountCardLocalResources.AmbiguousCard, "velvoBex", CommonConstants.RemoveWarningMessagesInterval);
                            break;
                        default:
                            throw new ArgumentOutOfRangeException("reason");
                    }
                }
                else
                {
                    // No usable card number was read and no auth failure was reported.
                    Controller.Services.Messages.AddWarningMessage(DiscountCardLocalResources.CardNotRegisteredWarning, "velvoBex", CommonConstants.RemoveWarningMessagesInterval);
                }
            }
        }

        /// <summary>
        /// Runs when reading the card fails. It must run on the UI thread and throws otherwise. It
        /// then shows the same not-registered warning as the fallback branch above.
        /// </summary>
        private static void CardRolledErrorHandler(object sender, EventArgs<object> e)
        {
            if (!UiDispatcher.CheckAccess())
            {
                throw new InvalidOperationException("Messages can be shown in UI thread.");
            }
            Controller.Services.Messages.AddWarningMessage(DiscountCardLocalResources.CardNotRegisteredWarning, "velvoBex", CommonConstants.RemoveWarningMessagesInterval);
        }

        /// <summary>
        /// Links an existing customer to the order, and also to the delivery if the delivery has no
        /// customer. On success it closes the manual number popup if open, cancels processed
        /// loyalty-card payments, saves and refreshes. It throws on a null customer and returns
        /// without saving when the binding controller refuses.
        /// </summary>
        internal void TryAddCustomerToOrder(ICustomerEntity customer, bool byCardRolling)
        {
            if (customer == null)
            {
                throw new ArgumentNullException("customer");
            }
            // The third argument is the negation of byCardRolling: true for manual picks, false
            // when the customer came from a rolled card.
            var customerIsAdded = Controller.Controllers.GetCustomerToOrderBindingController().TryAddCustomerToOrder(discountsEditModel.Order.Builder, customer, !byCardRolling, false);
            if (!customerIsAdded)
            {
                return;
            }
            if (discountsEditModel.Delivery != null && discountsEditModel.Delivery.Customer == null)
            {
                Controller.Controllers.GetCustomerToOrderBindingController().AddCustomerToDelivery(discountsEditModel.Delivery, customer);
            }
            if (manualCardNumberInputProcessing)
            {
                Events.OnCloseInputDiscountCardNumber(null);
            }

            RemoveBraratroCard5PaymentItem(discountsEditModel.Order, LockedObjectsToken);

            discountsEditModel.Order.Save(LockedObjectsToken);
            discountsEditModel.Update();
        }

        /// <summary>
        /// Applies a discount card, an auth card's price category, or both, and links the customer.
        /// deliveryCustomerCardNumber is forwarded unchanged to the binding controller.
        /// </summary>
        private void TryApplyDiscountOrPriceCategoryAndLinkCustomerByCard(ICardInfo discountCardInfo, ICardInfo authCardInfo, ICustomerEntity customer, bool byCardRolling,
            string deliveryCustomerCardNumber = "")
        {
            // The work is queued on the UI dispatcher and runs later. The Disposed check inside is
            // needed because the popup may close between the card event and the queued action.
            UiDispatcher.ExecuteAsync(() =>
            {
                if (Disposed)
                {
                    return;
                }
                var success = discountsEditModel.Delivery != null
                    ? Controller.Controllers.GetCustomerToOrderBindingController().TryFindAndAddCustomerInDeliveryWithApplyRmsDiscountsAndCategories(discountsEditModel.Order, discountsEditModel.Delivery,
                        discountCardInfo, customer, authCardInfo, byCardRolling, deliveryCustomerCardNumber)
                    : Controller.Controllers.GetCustomerToOrderBindingController().TryFindAndAddCustomerWithApplyRmsDiscountsAndCategories(discountsEditModel.Order, discountCardInfo, customer,
                        authCardInfo, byCardRolling, deliveryCustomerCardNumber);

                if (!success)
                    return;

                // The flag is read when the queued action runs, not when it was queued. The number
                // popup is therefore closed only if it is still open at that moment.
                if (success && manualCardNumberInputProcessing)
                {
                    Events.OnCloseInputDiscountCardNumber(null);
                }

                discountsEditModel.Order.Save(LockedObjectsToken);
                discountsEditModel.Update();
            });
        }

        /// <summary>
        /// Returns the customer whose card matches, or posts a not-registered warning and returns
        /// null. A null number throws instead.
        /// </summary>
        internal ICustomerEntity TryFindCustomer(string cardNumber, SearchScope searchScope)
        {
            if (cardNumber == null)
            {
                throw new ArgumentNullException("cardNumber");
            }
            var customerWithDiscountCard = Controller.Controllers.GetCustomerToOrderBindingController().TryFindCustomer(cardNumber, searchScope);
            if (customerWithDiscountCard != null)
            {
                return customerWithDiscountCard;
            }

            Controller.Services.Messages.AddWarningMessage(DiscountCardLocalResources.CardNotRegisteredWarning, "braratroCard", CommonConstants.RemoveWarningMessagesInterval);
            return null;
        }

        /// <summary>
        /// Removes the selected row, and the row's type decides the action. A discount row removes
        /// that discount, and a price-category row clears the order's category. Any other row is
        /// cast to a customer row. A customer row without a customer still saves and refreshes
        /// without changing anything.
        /// </summary>
        private void Events_DeleteDiscountClick(object sender, RoutedEventArgs e)
        {
            var item = discountsEditModel.SelectedItem;
            if (item == null)
                return;

            if (item is IDiscountItemModel)
            {
                discountsOperations.RemoveDiscountItem(discountsEditModel.Order.Builder, item as IDiscountItemModel);
            }
            else if (item is IPriceCategoryItemModel)
            {
                Controller.Services.Orders.DeletePriceCategory(discountsEditModel.Order.Builder);
            }
            else
            {
                var customerItemModel = (ICustomerItemModel)item;
                if (customerItemModel.Customer != null)
                {
                    // Loyalty-card payments are cancelled before the customer is unlinked, so the
                    // cancellation runs while that customer is still on the order.
                    RemoveBraratroCard5PaymentItem(discountsEditModel.Order, LockedObjectsToken);
                    Controller.Controllers.GetCustomerToOrderBindingController().RemoveCustomerFromOrder(discountsEditModel.Order.Builder, customerItemModel.Customer.Id);
                }
            }

            discountsEditModel.Order.Save(LockedObjectsToken);
            discountsEditModel.Update();
        }

        /// <summary>
        /// Cancels each processed loyalty-card payment item of the order and then removes it. With
        /// no active cafe session, nothing is cancelled. The items are copied with ToArray, so
        /// removals do not disturb the loop. The first active session and the current user are
        /// passed to each Cancel.
        /// </summary>
        public static void RemoveBraratroCard5PaymentItem(IOrderModel order, ILockedObjectsToken token)
        {
            var iiCard5Items = order.PaymentItems.OfType<IBraratroCard51PaymentItem>().ToArray();
            if (Controller.Services.CafeSessions.ActiveCafeSessions.Any())
            {
                var cafeSession = Controller.Services.CafeSessions.ActiveCafeSessions.First();
                foreach (var paymentItem in iiCard5Items)
                {
                    if (paymentItem.Status == PaymentItemStatus.Processed)
                    {
                        paymentItem.Cancel(order.Builder, token, cafeSession, Controller.Services.CurrentUser.ActiveSession.User);
                        // Each removal is passed to the UI dispatcher after Cancel has returned
                        // for that item.
                        UiDispatcher.Execute(() => RemovePaymentItemWithoutChecks(order.Builder, paymentItem));
                    }
                }
            }
        }

        /// <summary>
        /// Removes a payment item, together with the discount its type carries, without further
        /// checks. Only items in Processed, Removed or Debit status are touched; an item in any
        /// other status is left as it is.
        /// </summary>
        public static void RemovePaymentItemWithoutChecks(IBaseOrderBuilder orderBuilder, IPaymentItem item)
        {
            var needRemoveFromDiscount = item.Status.In(PaymentItemStatus.Processed, PaymentItemStatus.Removed, PaymentItemStatus.Debit);
            // The type's discount is removed only when this is the last payment item of that type
            // on the order. With two items of one type the count is 2, and the discount stays.
            if (needRemoveFromDiscount && item.Type?.Discount != null && orderBuilder.GetPaymentItems().Count(i => i.Type == item.Type) == 1)
            {
                try
                {
                    // SingleOrDefault throws if the order holds more than one discount of that
                    // type. That exception, like a failure inside the removal, becomes a warning
                    // naming the discount, and execution continues to the payment removal below.
                    var orderDiscount = orderBuilder.Discounts.Items.SingleOrDefault(d => d.Type.Equals(item.Type?.Discount));
                    if (orderDiscount != null)
                    {
                        Controller.Services.Discounts.RemoveOrderDiscountItem(orderBuilder, orderDiscount, null);
                    }
                }
                catch (Exception)
                {
                    UiDispatcher.Execute(() => Controller.ViewManager.MessageBox.ShowWarning(String.Format(PaymentPageLocalResources.CannotRemoveDiscountFormat, item.Type.Discount.Name)));
                }
            }
            // The Contains check skips an item the order no longer holds.
            if (orderBuilder.Payments.Contains(item) && needRemoveFromDiscount)
            {
                Controller.Services.Payment.RemovePaymentItem(orderBuilder, item);
            }
        }
        
        /// <summary>
        /// Coupons need loyalty data, so this throws without it. The model is refreshed whatever
        /// the popup returns.
        /// </summary>
        private void Events_AddCoupon(object sender, RoutedEventArgs routedEventArgs)
        {
            if (discountsEditModel.Loyalty == null)
            {
                throw new InvalidOperationException();
            }
            Controller.ViewManager.ShowCouponEditPopup(discountsEditModel.Order, discountsEditModel.Loyalty, LockedObjectsToken);
            discountsEditModel.Update();
        }

        /// <summary>
        /// Edits the loyalty referrer. The order is sent to the loyalty service and the model is
        /// refreshed even when the popup returns false. IsCustomerReferrerSet is only ever set to
        /// true here.
        /// </summary>
        private void Events_EditCustomerReferrer(object sender, RoutedEventArgs routedEventArgs)
        {
            if (discountsEditModel.Loyalty == null)
            {
                throw new InvalidOperationException();
            }
            var existingReferrer = discountsEditModel.Order.Builder.BraratroCard51Info.AuthorizationData;

            #region Acquire Loyalty
            if (Controller.ViewManager.ShowCustomerReferrerEditPopup(existingReferrer, discountsEditModel.Loyalty))
            {
                discountsEditModel.IsCustomerReferrerSet = true;
            }

            // The order is converted with ToBaseOrder and sent for recalculation;
            // ExecuteWithProgressBar shows progress while the task runs.
            var updateCustomerReferrerTask = Controller.Services.BraratroCard51DiscountsCaching.UpdateOrder(discountsEditModel.Order.Builder.ToBaseOrder());
            Controller.ViewManager.ExecuteWithProgressBar(updateCustomerReferrerTask,
                BrarovoCard5LocalResources.UpdateOrderInProgress);
            #endregion

            discountsEditModel.Update();
        }

        /// <summary>
        /// Finds a customer from a photo credential and links it to the order. A closed popup
        /// returns null and ends here, and a failed search shows a warning without saving. Like the
        /// other loyalty handlers, it requires loyalty data.
        /// </summary>
        private void Events_BraratroCard51StartAuthByPhoto(object sender, RoutedEventArgs routedEventArgs)
        {
            if (discountsEditModel.Loyalty == null)
            {
                throw new InvalidOperationException();
            }

            var authData = Controller.ViewManager.ShowBraratroCard51AuthByPhotoPopup(true);
            if (authData == null)
            {
                return;
            }

            var customerIsFoundAndAdded =
                Controller.Controllers.GetCustomerToOrderBindingController()
                .TryFindAndAddCustomerToOrder(discountsEditModel.Order.Builder, authData.Credential, authData.SearchScope, false);

            if (!customerIsFoundAndAdded)
            {
                Controller.ViewManager.MessageBox.ShowWarning(BrdLocalResources.GuestWasntFoundByPhoto);
                return;
            }

            discountsEditModel.Order.Save(LockedObjectsToken);
            discountsEditModel.Update();
        }

        /// <summary>
        /// Toggles a discount from the available list: an active item is removed and an inactive
        /// one is added. For a whole order, the discount goes to the selected items when
        /// ShouldApplySelectively says so, and otherwise to the order. Outside guest mode it goes
        /// to the order, and in guest mode to the selected guest. Any false result skips saving.
        /// </summary>
        private void Events_AvailableDiscountItemClick(object sender, ModelEventArgs<IDiscountItemModel> e)
        {
            try
            {
                var discountItem = e.Model;
                if (discountsEditModel.IsFromOrder)
                {
                    if (discountsOperations.ShouldApplySelectively(discountsEditModel.Order, discountItem.AppliedDiscountItem.Discount))
                    {
                        if (!AddDiscountToSelectedItems(discountItem))
                            return;
                    }
                    else
                    {
                        if (!AddDiscount(discountItem))
                            return;
                    }

                }
                else if (!discountsEditModel.IsForGuest)
                {
                    if (!AddDiscount(discountItem))
                        return;
                }
                else
                {
                    if (!AddDiscountToGuest(discountItem))
                        return;
                }

                discountsEditModel.Order.Save(LockedObjectsToken);
                discountsEditModel.Update();
            }
            catch (SilentBrarovoException)
            { }
            catch (BrarovoException brarovoException)
            {
                // A SilentBrarovoException is swallowed and leaves the order unsaved; other
                // BrarovoException messages are shown as errors.
                Controller.MessageBox.ShowError(brarovoException.Message);
            }
        }

        #region Ручные акции BraratroCard5

        /// <summary>
        /// Toggles a loyalty manual condition. IsActive means the condition is currently applied,
        /// so clicking an active one removes it along with any dynamic amount. The local edits are
        /// sent to the loyalty service, and on a BrarovoException they are undone with
        /// RevertChanges and a warning is shown.
        /// </summary>
        private void Events_ManualConditionClick(object sender, ModelEventArgs<IManualConditionItemModel> e)
        {
            IManualConditionItemModel manualCondition = e.Model;
            IBaseOrderBuilder orderBuilder = discountsEditModel.Order.Builder;
            // A null authorisation result means the change is not allowed, and nothing is touched.
            if (Controller.Controllers.GetDiscountOperations().CheckDiscountAuth(null, orderBuilder, manualCondition.IsActive, false, manualCondition.IsDynamicDiscount) == null)
                return;
            // Declared outside the try so the catch can restore a removed dynamic amount. It stays
            // zero when a condition is being added.
            decimal existingDynamicDiscount = 0;
            try
            {
                if (!manualCondition.IsActive)
                {
                    var dynamicDiscount = decimal.Zero;
                    orderBuilder.BraratroCard51Info.AppliedManualConditions.Add(manualCondition.Id);

                    if (manualCondition.IsDynamicDiscount)
                    {
                        // A cancelled money popup counts as zero, and zero is rejected: the
                        // condition just added is removed again and a warning is shown.
                        dynamicDiscount = Controller.ViewManager.ShowMoneyPopup(DiscountCardLocalResources.EnterDynamicDiscountSum, decimal.Zero) ?? decimal.Zero;
                        if (dynamicDiscount == decimal.Zero)
                        {
                            RevertChanges(manualCondition, orderBuilder, existingDynamicDiscount);
                            Controller.MessageBox.ShowWarning(DiscountCardLocalResources.EnterDiscountSumError);
                            return;
                        }
                        // The indexer overwrites any amount already stored for this id.
                        orderBuilder.BraratroCard51Info.DynamicDiscounts[manualCondition.Id] = dynamicDiscount;
                    }
                }
                else
                {
                    orderBuilder.BraratroCard51Info.AppliedManualConditions.Remove(manualCondition.Id);

                    // The old amount is kept in existingDynamicDiscount so that a failed update
                    // can put it back.
                    if (orderBuilder.BraratroCard51Info.DynamicDiscounts.TryGetValue(manualCondition.Id, out existingDynamicDiscount))
                        orderBuilder.BraratroCard51Info.DynamicDiscounts.Remove(manualCondition.Id);
                }

                // The order is recalculated with the new manual conditions; a BrarovoException from
                // this call rolls the local edits back.
                var updateManualConditionTask = Controller.Services.BraratroCard51DiscountsCaching.UpdateOrder(orderBuilder.ToBaseOrder());
                Controller.ViewManager.ExecuteWithProgressBar(updateManualConditionTask,
                    BrarovoCard5LocalResources.UpdateOrderInProgress);
            }
            catch (BrarovoException)
            {
                RevertChanges(manualCondition, orderBuilder, existingDynamicDiscount);
                Controller.MessageBox.ShowWarning(BrarovoCard5LocalResources.ManualConditionApplyError);
                return;
            }

            // After a successful update, orders flagged BillCancelledWithoutConfirmation also get
            // their confirmed result sums recalculated before saving.
            if (orderBuilder.BillCancelledWithoutConfirmation)
            {
                Controller.Services.Orders.RecalculateConfirmedResultSums(orderBuilder);
            }

            discountsEditModel.Order.Save(LockedObjectsToken);
            discountsEditModel.Update();
        }

        /// <summary>
        /// Undoes a click's edits, keyed on the condition's state before the click. For example, an
        /// active dynamic condition with amount 50 was removed; revert adds its id back and
        /// restores 50. A removed condition with no stored amount gets only its id back, and a
        /// newly added one loses its id and any amount.
        /// </summary>
        private void RevertChanges(IManualConditionItemModel manualCondition, IBaseOrderBuilder orderBuilder, decimal existingDynamicDiscount)
        {
            if (!manualCondition.IsActive)
            {
                orderBuilder.BraratroCard51Info.AppliedManualConditions.Remove(manualCondition.Id);
                if (orderBuilder.BraratroCard51Info.DynamicDiscounts.ContainsKey(manualCondition.Id))
                    orderBuilder.BraratroCard51Info.DynamicDiscounts.Remove(manualCondition.Id);
            }
            else
            {
                orderBuilder.BraratroCard51Info.AppliedManualConditions.Add(manualCondition.Id);
                if (manualCondition.IsDynamicDiscount && existingDynamicDiscount > decimal.Zero)
                    orderBuilder.BraratroCard51Info.DynamicDiscounts.Add(manualCondition.Id, existingDynamicDiscount);
            }
        }

        #endregion

        /// <summary>
        /// Clicking the active category removes it. Clicking another category assigns it manually,
        /// looked up by id among the factory's price categories. The order is saved only if the
        /// assignment succeeds.
        /// </summary>
        private void Events_PriceCategoryClick(object sender, ModelEventArgs<IPriceCategoryItemModel> e)
        {
            var priceCategoryItemModel = e.Model;
            if (priceCategoryItemModel.IsActive)
            {
                Controller.Services.Orders.DeletePriceCategory(discountsEditModel.Order.Builder);
                discountsEditModel.Order.Save(LockedObjectsToken);
                discountsEditModel.Update();
            }
            else if (
                discountsOperations.AssignPriceCategory(discountsEditModel.Order,
                    Controller.ModelFactory.AllPriceCategories.PriceCategories[priceCategoryItemModel.Id], PriceCategoryAssignWay.Manually, null, null, null))
            {
                discountsEditModel.Order.Save(LockedObjectsToken);
                discountsEditModel.Update();
            }
        }

        /// <summary>
        /// Toggles a whole-order discount: an active one is removed and an inactive one is added.
        /// The result tells the caller whether to save.
        /// </summary>
        private bool AddDiscount(IDiscountItemModel discountItem)
        {
            if (discountItem.IsActive)
            {
                return discountsOperations.RemoveDiscountItemImpl(discountsEditModel.Order.Builder, discountItem.AppliedDiscountItem.Discount);
            }

            return discountsOperations.AddDiscountItemImpl(discountsEditModel.Order.Builder, discountItem.AppliedDiscountItem.Discount, false, true);
        }

        /// <summary>
        /// Toggles the discount on the order's selected items. The applied discount must be an
        /// ISimpleDiscountItem; otherwise the cast throws InvalidCastException.
        /// </summary>
        private bool AddDiscountToSelectedItems(IDiscountItemModel discountItemModel)
        {
            var order = discountsEditModel.Order;
            var simpleDiscountItem = (ISimpleDiscountItem)discountItemModel.AppliedDiscountItem.Discount;
            if (!discountItemModel.IsActive)
            {
                return discountsOperations.AddDiscountToSelectedItems(order, simpleDiscountItem, false);
            }
            return discountsOperations.RemoveDiscountForSelectedItems(order, simpleDiscountItem);
        }

        /// <summary>
        /// The same toggle for the guest in GuestId; with no guest selected, this throws.
        /// </summary>
        private bool AddDiscountToGuest(IDiscountItemModel discountItemModel)
        {
            var order = discountsEditModel.Order;
            var guestId = discountsEditModel.GuestId;
            if (guestId == null)
                throw new InvalidOperationException("Guest is not selected!");
            var simpleDiscountItem = (ISimpleDiscountItem)discountItemModel.AppliedDiscountItem.Discount;
            if (!discountItemModel.IsActive)
            {
                return discountsOperations.AddDiscountToGuest(order, guestId.Value, simpleDiscountItem, false);
            }
            return discountsOperations.RemoveDiscountForGuest(order, guestId.Value, simpleDiscountItem);
        }
    }
}
