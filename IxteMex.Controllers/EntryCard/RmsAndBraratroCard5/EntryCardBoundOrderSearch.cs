/*
 * Reacts to a customer authorized by entry card by finding the orders linked to that customer and
 * opening the right one. With no linked order a new order is created on the default table, one
 * linked order is opened directly, and several make the user choose in a popup. A new order is
 * created under a lock, given the discount or price category set for the customer's card if one
 * applies, bound to the customer, saved and opened with the same locked objects. Each skipped
 * discount case is only logged.
 */
#nullable enable
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Discounts;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Data;
using Brarovo.Framework.Common;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Orders;
using IxteMex.Controllers.Core;
using IxteMex.Controllers.Interfaces;
using IxteMex.Localization.Resources;
using System;
using System.Collections.Generic;
using System.Linq;

namespace IxteMex.Controllers.EntryCard.RmsAndBraratroCard5
{
    /// <summary>
    /// Контроллер для приобретения и обработки событий, связанных с прикрепленной к заказу картой клиента.
    /// Данный подход применяется при работе braratroCard5 в совокупности с RMS.
    /// </summary>
    internal sealed class EntryCardBoundOrderSearch : Controller
    {
        public EntryCardBoundOrderSearch()
        {
            Events.EntryCardGuestAuthorized += EventsEntryCardGuestAuthorized;
        }

        #region Методы обработки событий

        /// <summary>
        /// Метод обработки события окончания ввода карты гостя 
        /// </summary>
        /// <param name="sender">Источник события</param>
        /// <param name="modelEventArgs">Перечень аргументов для события</param>
        private void EventsEntryCardGuestAuthorized(object sender, ModelEventArgs<ICustomerEntity> modelEventArgs)
        {
            #region Обработка обратного вызова

            ICustomerEntity customerEntity = modelEventArgs.Model;

            IReadOnlyCollection<ICommonOrderEntity> ordersLinkedToCustomer = Services.Orders.GetLinkedOrders(customerEntity);
            // Logs the count and each order as its number followed by its id in parentheses,
            // joined with commas.
            Log.Info($"Found {ordersLinkedToCustomer.Count} orders linked with customer '{customerEntity.Id}': {ordersLinkedToCustomer
                .Select(i => $"№{i.Number}({i.Id})").Join(", ")}.");
            switch (ordersLinkedToCustomer.Count)
            {
                case 0:
                    CreateAndOpenCardBoundOrder(customerEntity);
                    break;

                case 1:
                    // The single linked order is opened with an empty locked-objects token, unlike
                    // the new-order path, which passes the locks it took at creation.
                    Controllers.GetOrderOperations().OpenCardBoundOrder(ordersLinkedToCustomer.Single().Id, LockedObjectsTokenExtensions.Empty);
                    break;

                default:
                    // Keeps only orders present both among the currently opened orders and in the
                    // linked list, matched by Id, and yields their UI models. For example, linked
                    // ids {5, 7, 9} with opened {5, 9, 11} offers 5 and 9.
                    var linkedOpenedOrders = ModelFactory.AllOrders.OpenedOrders
                        .Join(ordersLinkedToCustomer, m => m.Id, o => o.Id, (model, entity) => model);

                    IOpenedOrderInfoModel orderInfoModel = ViewManager.ShowOpenOrderSelectPopup(linkedOpenedOrders);
                    // A null result from the popup means nothing was chosen, and no order is
                    // opened.
                    if (orderInfoModel != null)
                    {
                        Controllers.GetOrderOperations().OpenCardBoundOrder(orderInfoModel.Id, LockedObjectsTokenExtensions.Empty);
                    }
                    break;
            }

            #endregion
        }

        /// <summary>
        /// Создает и открывает новый заказ, привязанный к переданному клиенту, включая перенос скидок и надбавок
        /// </summary>
        /// <param name="customer">Клиент</param>
        private void CreateAndOpenCardBoundOrder(ICustomerEntity customer)
        {
            if (customer == null) throw new ArgumentNullException(nameof(customer));
            
            // The new order's waiter is the current user, and the order goes on the default table.
            IWaiterModel waiter = ModelFactory.GetWaiterById(CurrentUser.Id);
            ITable table = Services.Orders.GetDefaultTable();

            IEnumerable<Permission> requiredPermissions = Permission.CAN_HAVE_ORDERS.AsSequence();
            // A table that already has orders also needs the multiple-orders permission; All mode
            // requires every listed permission, and a null result ends the method before any order
            // exists.
            if (ModelFactory.GetTable(table).Orders.Count > 0)
                requiredPermissions = requiredPermissions.ContinueWith(Permission.OPEN_MULTIPLE_ORDERS_ON_TABLE);
            if (MessageBox.ShowCheckPermissions(requiredPermissions, false, PermissionsCheckMode.All) == null)
                return;

            IOrderOperationsController orderOperations = Controllers.GetOrderOperations();
            var orderType = orderOperations.GetOrderTypeForNewRegularOrder(Services.Orders.TryGetFastFoodSection());
            // An empty order type ends the method without creating an order.
            if (orderType.IsEmpty)
                return;
            var lockableOrder = ModelFactory.AllOrders.CreateOrder(waiter, new TablesList(new[] { table }), -1, 1, orderType.Value);
            // If the new order could not be locked, the method returns without editing, saving or
            // opening it.
            if (!lockableOrder.IsSuccessLock)
                return;

            // Everything that edits, saves and opens the order stays inside this block, so it runs
            // before lockableOrder is disposed.
            using (lockableOrder)
            {
                // All changes below go through this builder and are saved from it at the end of
                // the block.
                IBaseOrderBuilder orderBuilder = lockableOrder.Target.CreateBuilder();

                // если карта клиент есть, и для нее настроена скидка/специальная категория, пробуем их привязать к заказу
                IDiscountCard? discountCard = !String.IsNullOrWhiteSpace(customer.CardNumber)
                    ? Services.Discounts.GetCardInfo(customer.CardNumber) as IDiscountCard
                    : null;
                // discountCard is null when the card number is blank or the card info is not an
                // IDiscountCard; then only the customer binding below is done.
                if (discountCard != null)
                {
                    // A card with a discount type gets that discount, and a card without one can
                    // only carry a price category; the two branches never both run.
                    if (discountCard.Type != null)
                    {
                        // Each failed check below only logs why the discount is skipped; the order
                        // is still created and bound to the customer.
                        if (!discountCard.Type.IsCard)
                        {
                            Log.Info($"Discount (Id = {discountCard.Type.Id}, Name = {discountCard.Type.Name}) cannot be applied by card.");
                        }
                        else if (!discountCard.Type.IsActive())
                        {
                            Log.Info($"Discount (Id = {discountCard.Type.Id}, Name = {discountCard.Type.Name}) is not active.");
                        }
                        else if (!discountCard.Type.CanApplyFor(orderBuilder.RestaurantSection))
                        {
                            Log.Info($"Discount (Id = {discountCard.Type.Id}, Name = {discountCard.Type.Name}) is not active at section {orderBuilder.RestaurantSection.Name} (Id = {orderBuilder.RestaurantSection.Id}).");
                        }
                        else if (!discountCard.Type.CanApplyFor(orderBuilder.GetOrderServiceType()))
                        {
                            Log.Info($"Discount (Id = {discountCard.Type.Id}, Name = {discountCard.Type.Name}) is not active for order's service type {orderBuilder.GetOrderServiceType()}.");
                        }
                        else
                        {
                            // Applying the card's discount needs its own permission check; a null
                            // result skips the discount without a message.
                            IAuthData authData = MessageBox.ShowCheckPermission(Permission.CAN_INCREASE_AND_DISCOUNT_BY_GUEST_CARD, false);
                            if (authData != null)
                            {
                                // Duplicate-discount and duplicate-service-fee exceptions are
                                // caught and logged, so they do not stop the order being created;
                                // other exceptions are not caught here.
                                try
                                {
                                    Services.Discounts.AddOrderDiscountItem(orderBuilder, discountCard.CreateDiscountItem(DiscountSource.User, authData, customer.Id), true);
                                }
                                catch (Brarovo.CashServer.Services.Exceptions.DiscountOrIncreaseAlreadyExistsException)
                                {
                                    Log.Info($"Such discount or increase (Id = {discountCard.Type.Id}, Name = {discountCard.Type.Name}) already in the order (Id = {orderBuilder.Id})");
                                }
                                catch (Brarovo.CashServer.Services.Exceptions.ServiceFeeAlreadyExistsException)
                                {
                                    Log.Info($"Such discount or increase (Id = {discountCard.Type.Id}, Name = {discountCard.Type.Name}) belongs to service fee which is already in the order (Id = {orderBuilder.Id})");
                                }
                            }
                        }                        
                    }
                    else
                    {
                        if (discountCard.PriceCategory != null)
                        {
                            // If the order already uses this price category, it is not assigned
                            // again and only a log entry is written.
                            if (orderBuilder.AppliedPriceCategory != null && discountCard.PriceCategory == orderBuilder.AppliedPriceCategory.PriceCategory)
                            {
                                Log.Info($"Price category (Id = {discountCard.PriceCategory.Id}, Name = {discountCard.PriceCategory.Name}) already assigned the order.");
                            }
                            else
                            {
                                IAuthData authData =
                                    MessageBox.ShowCheckPermission(Permission.CAN_INCREASE_AND_DISCOUNT_BY_GUEST_CARD, false);
                                if (authData != null)
                                {
                                    Services.Orders.AssignPriceCategory(orderBuilder, Services.DataFactory.GetAppliedPriceCategory(discountCard.PriceCategory, discountCard, null, customer.Id));
                                }
                            }
                        }
                    }
                }

                // The customer binding task is waited on synchronously under a progress bar, so
                // saving below starts only after the binding has finished.
                ViewManager.ExecuteWithProgressBar(() =>
                                                   Services.CustomerToOrderBinding.AddCustomerToOrder(orderBuilder, customer, false).Wait(),
                                                   CommonUILocalResources.CheckinCustomer);

                // Save and open both pass the locked objects obtained at creation, unlike the
                // existing-order paths above, which pass an empty token.
                orderBuilder.ToBaseOrder().Save(lockableOrder.LockedObjects);
                orderOperations.OpenCardBoundOrder(lockableOrder.Target.Id, lockableOrder.LockedObjects);
            }
        }

        #endregion
    }
}
