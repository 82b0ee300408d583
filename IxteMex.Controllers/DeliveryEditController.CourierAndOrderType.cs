/*
 * Handles two commands while a delivery is edited: choosing a courier, which is passed on to the
 * delivery operations controller, and choosing an order type, which is applied through
 * ChangeOrderType. ChangeOrderType refuses the change for divided or read-only orders, and for an
 * existing delivery switching to courier delivery it asks first if a ride is set. It then updates
 * the delivery and adjusts its phone, street and time, and for an existing delivery warns about
 * sum or time changes and raises a front event. Printed items can also be deleted and recreated as
 * copies when the delivery time moves, with discount and combo links moved onto the copies.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using JetBrains.Annotations;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.CashServer.Services.Data.Deliveries.DeliveryEditing;
using Brarovo.CashServer.Services.Data.Discounts;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.EntityBuilders.Common;
using Brarovo.CashServer.Services.EntityBuilders.Deliveries;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.CashServer.Services.Helpers;
using Brarovo.Data;
using IxteMex.Api.UI;
using IxteMex.Controllers.Core;
using IxteMex.Controllers.Interfaces;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Phone;
using IxteMex.Common.Api.V6.Ui.ModelInterfaces;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Deliveries;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Extensions;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.GraphView;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Orders;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.VisualStates;
using IxteMex.Common.Ui.MvcFramework.ValueAssigners;
using IxteMex.Localization.Resources;

namespace IxteMex.Controllers
{
    internal sealed partial class DeliveryEditController : ControllerWithLocks, IDeliveryEditController, IDisposable
    {
        private void Events_DeliverySelectCourier(object sender, RoutedEventArgs e)
        {
            // Hands the work to the delivery operations controller with this editor's lock token,
            // so the courier change runs under the locks already held.
            deliveryOperationsController.DeliverySelectCourier(delivery, LockedObjectsToken, true);
        }

        private void Events_DeliverySelectOrderType(object sender, RoutedEventArgs e)
        {
            Log.Info($"Selecting order type for delivery order {delivery.Builder.ToLogString()}.");

            var oldOrderType = delivery.Order.OrderType;

            // The current type is passed in as the starting choice; a null result means the dialog
            // was cancelled, and picking the same type is ignored without any change or logging.
            var orderType = orderOperations.SelectOrderType(delivery.Order.OrderType, true);
            if (!orderType.HasValue) return;

            if (orderType.Value == oldOrderType) return;

            ChangeOrderType(orderType.Value);
        }

        private void ChangeOrderType(IOrderType newOrderType)
        {
            // The old type is read from the builder; its service type is compared with the new
            // one, and that flag decides the editability check, the FixedRestrictions reset and
            // the time update below.
            var oldOrderType = delivery.Builder.OrderType;
            var oldOrderServiceType = oldOrderType.OrderServiceType;
            var orderServiceTypeChanged = oldOrderServiceType != newOrderType.OrderServiceType;
            Log.Info($"Trying to change order type of delivery order {delivery.Builder.ToLogString()}: " +
                $"Old = {oldOrderType}, Service Type = {oldOrderType.OrderServiceType}. " +
                $"New = {newOrderType}, Service Type = {newOrderType.OrderServiceType}.");

            // A SourceId means the delivery is split off a source order, so every type change is
            // refused before any state is touched.
            if (delivery.SourceId.HasValue) // Divided delivery.
            {
                Log.Info($"Order type can't be changed, because delivery is devided between several fiscal registers. Source order Id = {delivery.SourceId}.");
                Controller.MessageBox.ShowError(BrdLocalResources.CantChangeOrderTypeToDevidedDeliveries);
                return;
            }

            // Only a change of service type needs an editable order; switching between types of
            // the same service type is allowed on a read-only order.
            if (orderServiceTypeChanged
                && !delivery.Order.IsEditable)
            {
                Log.Info($"Order type can't be changed, because order is not editable.");
                Controller.MessageBox.ShowError(BrdLocalResources.CantChangeOrderTypeToReadonlyOrder);
                return;
            }

            // Only an existing delivery switching to courier delivery is checked for a ride; the
            // entity is fetched from front entities by id, and a missing entity or ride skips the
            // prompt.
            if (!delivery.IsNew && newOrderType.OrderServiceType == OrderServiceTypes.DeliveryByCourier)
            {
                var orderWithCurrentRide = Controller.Services.FrontEntities.TryGet<IDeliveryOrderEntity>(delivery.Builder.Id);
                var currentRide = orderWithCurrentRide?.Delivery.CurrentRide;

                if (currentRide != null)
                {
                    var rideCancelationMessage = deliveryOperationsController.GetRideCancelationMessage(currentRide, false);
                    // Cancel aborts the whole change; OK lets it go on with nothing else done here
                    // about the ride.
                    if (!Controller.MessageBox.ShowOkCancel(rideCancelationMessage, CommonUILocalResources.Attention))
                    {
                        Log.Info($"Order type is not changed, because delivery has a ride {currentRide.Id} and user chose not to cancel it.");
                        return;
                    }
                }
            }

            // Sum and time are taken before the change so the warnings further down can compare
            // them with the new values.
            var oldSum = Controller.Services.Orders.GetFullSum(delivery.Order.Builder);
            var oldTime = delivery.DateTime;

            delivery.ChangeOrderType(newOrderType, orderServiceTypeChanged);

            Log.Info($"Delivery order type changed from {oldOrderType} to {newOrderType}.");

            delivery.OrderIsDirty = true;
            // The flag is kept in a field for the rest of the controller; a change that keeps the
            // service type sets it back to false.
            isOrderServiceTypeChanged = orderServiceTypeChanged;

            if (orderServiceTypeChanged)
            {
                // A new service type lets duration and zone values be recalculated, and the
                // delivery time is updated to match.
                delivery.FixedRestrictions = false;
                Log.Info($"Resetting FixedRestrictions to false." +
                    $" Obtained via API delivery duration and zone values can be replaces from now on.");
                UpdateTimeAfterOrderTypeChanged();
            }

            // Runs after the change because the self-service state may have flipped, which decides
            // whether a fake phone number or an auto-filled street applies.
            SetFakePhoneNumberIfNeed();
            AutoSetStreetIfNeed();

            // A new delivery has no saved state to compare with, so it gets no warnings and no
            // order-type-changed event.
            if (delivery.IsNew) return;

            ShowWarningIfSumChanged(oldSum);
            ShowWarningIfDeliveryTimeChangedALot(oldTime);

            // The event gets the base order built from the updated builder, the current user and
            // the delivery's customer.
            var order = delivery.Builder.ToBaseOrder();
            Controller.Services.FrontEvents.FireDeliveryOrderTypeChanged(
                order,
                Controller.CurrentUser,
                order.Delivery.GetCustomer());
        }

        /// <summary>
        /// Where the street list holds a single street, a delivery address without a street gets it
        /// (ISearchService.GetSingleStreetOrNull); a self-service delivery needs no address.
        /// </summary>
        private void AutoSetStreetIfNeed()
        {
            if (delivery.IsSelfService || delivery.Address.Street != null) return;

            var street = Controller.Services.Search.GetSingleStreetOrNull();
            if (street != null)
            {
                delivery.Address.Street = street;
            }
        }

        private void SetFakePhoneNumberIfNeed()
        {
            // Only a delivery with no customer has its phone changed.
            if (delivery.Customer != null) return;

            var phoneCode = Controller.Services.Config.CafeSetup.Instance.CountryPhoneCode;
            // The bare country prefix, e.g. code "7" gives "+7"; an empty code gives an empty
            // string.
            var actualCustomerNumber = string.IsNullOrEmpty(phoneCode) ? string.Empty : $"+{phoneCode}";
            var fakeCustomerNumber = PhoneUtils.GetFakePhoneNumber(phoneCode);

            // For self-service, a missing phone or one that is only the bare prefix is swapped for
            // the fake number; for courier delivery a fake number is swapped back to the bare
            // prefix so a real one can be typed. Any other phone is left alone.
            if (delivery.IsSelfService)
            {
                if (delivery.Phone == null || delivery.Phone.Equals(actualCustomerNumber))
                {
                    delivery.Phone = fakeCustomerNumber;
                }
            }
            else if (!delivery.IsSelfService && delivery.Phone != null && delivery.Phone.Equals(fakeCustomerNumber))
            {
                delivery.Phone = actualCustomerNumber;
            }
        }

        /*
         * try delete printed items with printing the service cheque
         */
        private bool TryDeletePrintedItemsBeforeRecreating(
            IDeliveryOrderBuilder order,
            IReadOnlyCollection<ICookingOrderItemBuilder> printedItems,
            IDeletionInfo deleteOrderItemInfo,
            IAuthData authData,
            ILockedObjectsToken token)
        {
            if (order == null) throw new ArgumentNullException(nameof(order));
            if (deleteOrderItemInfo == null) throw new ArgumentNullException(nameof(deleteOrderItemInfo));
            if (token == null) throw new ArgumentNullException(nameof(token));

            string errorMessage = null;
            // Registered API extensions can block the deletion: they run in the background runner
            // behind a wait message, and any message they return is shown and stops the deletion
            // before anything is printed or removed.
            if (Controller.Services.ApiExtensions.Notifications.HasBeforeDeletePrintedItemsHandlers)
            {
                var suppressMessages = Controller.ViewManager.BackgroundRunner
                    .Run(
                        (messages, isBackground) =>
                            Controller.Services.ApiExtensions.Notifications
                                .OnBeforeDeletePrintedItems(order.ToBaseOrder(), printedItems.Select(i => i.Id).ToArray(),
                                    deleteOrderItemInfo.DeletionMethod, authData.User,
                                    isBackground
                                        ? ServiceBackgroundRunner.NullAction
                                        : messages.OnNext),
                        CommonUILocalResources.PleaseWait);
                if (suppressMessages.Count > 0)
                {
                    Controller.ViewManager.MessageBox.ShowError(string.Join(Environment.NewLine, suppressMessages));
                    return false;
                }
            }

            // The deletion reason and comment are formatted into the text printed on the
            // deleted-products service cheque.
            var reasonComment = string.Format(OrderScreenLocalResources.KitchenChequeDeletionReasonFormat,
                deleteOrderItemInfo.DeleteReason,
                deleteOrderItemInfo.Comment);
            // The service cheque is printed before the items are deleted, with a printer counter
            // made for this order.
            Controller.PrintManager.PrintProductsDeletedServiceCheque(order, printedItems, reasonComment,
                Controller.Services.Orders.CreatePrinterCounter(order));

            // Errors come back through the callback into errorMessage instead of as an exception,
            // so they are checked right after the call.
            Controller.Services.Orders.DeletePrintedRootItems(order, printedItems, deleteOrderItemInfo.DeletionMethod,
                authData.User, authData, deleteOrderItemInfo.DeleteReason, 0,
                message => errorMessage = message,
                deleteOrderItemInfo.Comment, token);

            if (!string.IsNullOrEmpty(errorMessage))
            {
                Controller.MessageBox.ShowError(string.Format(OrderScreenLocalResources.ItemDeletionErrorPattern,
                    errorMessage));
                return false;
            }

            // Combos stay in the order: the caller repoints their slots from the deleted items to
            // the copies.
            order.ToBaseOrder().Save(token);

            // After saving, any printed product still not deleted makes the method return false,
            // so the caller does not add copies beside items still standing.
            if (Controller.Services.Orders.HasPrintedNotDeletedProducts(order))
            {
                Log.WarnFormat("Cannot delete order: exist not deleted printed items.");
                return false;
            }

            return true;
        }

        /*
        * if delivery time changed to the later time, then ask question continue or delay cooking
        * if "continue", then recreate cooking items
        * return false, if no cooking items, or cooking was chosen to be delayed
        * return null, if question was canceled, or printed items could not be deleted
        * return true in all other cases
        */
        private bool? RecreatePrintedItemsOnDeliveryTimeChangeIfNeeded(DateTime newDeliveryTime)
        {
            // An earlier time returns false without asking; an equal or later time goes on.
            if (newDeliveryTime < delivery.DateTime) return false;

            var order = delivery.Order;
            if (order == null) return false;

            // Every product or compound that is no longer in the Added state counts as printed and
            // is to be recreated.
            var printedItems = order.NotDeletedProductsWithCompounds.Cast<IOrderItemCookingModel>()
                .Where(x => x.GetState() != OrderProductState.Added).ToList();
            if (printedItems.IsEmpty()) return false;

            var visibleResultQuestion = Controller.MessageBox.ShowVariant1Variant2Cancel(
                BrdLocalResources.ContinueOrDelayCookingOnDeliveryTimeChangeQuestion,
                BrdLocalResources.DeliveryMessagesCaption,
                BrdLocalResources.DelayCookingOnDeliveryTimeChange,
                BrdLocalResources.ContinueCookingOnDeliveryTimeChange);

            // Cancel gives null; an answer of false gives false and leaves the printed items as
            // they are; only true goes on to deletion.
            if (!visibleResultQuestion.HasValue) return null;
            if (visibleResultQuestion.Value == false) return false;

            var deletionInfo = orderOperations.CollectDeletionInfo(printedItems);
            // A null or unconfirmed deletion info, such as a dialog the user declined, gives null
            // with nothing deleted.
            if (deletionInfo == null || !deletionInfo.Result) return null;

            var printedCookingItems = printedItems.Select(x => x.CookingItem).ToList();
            // New cooking items are built from the printed ones before those are deleted; they are
            // added to the order only once the deletion succeeds.
            var childOfId = printedCookingItems
                .Select(cookingItem => Controller.Services.Orders.GetNewCookingOrderItem(cookingItem, true)).ToList();

            // Only discounts holding per-entry values are taken, and this happens before deletion,
            // so the values set on the original items can still be read for the copies.
            var discountItems = delivery.Builder.Discounts.Items.OfType<ISimpleDiscountItem>()
                .Where(discountItem => discountItem.ApplicableEntryIds != null).ToList();

            // If the deletion fails or is blocked, null is returned and the copies built above are
            // never added.
            if (!TryDeletePrintedItemsBeforeRecreating(delivery.Builder, printedCookingItems, deletionInfo,
                deletionInfo.AuthData, LockedObjectsToken))
            {
                return null;
            }

            childOfId.ForEach(item => Controller.Services.Orders.AddItem(delivery.Builder, item));

            // Each discount taken before deletion is paired with its match among the discounts now
            // on the order; newDiscount is null when there is no match.
            foreach (var (oldDiscount, newDiscount) in discountItems.LeftOuterJoin(
                delivery.Builder.Discounts.Items.OfType<ISimpleDiscountItem>(),
                d => d, d => d)
                .Select(x => (oldDiscount: x.First, newDiscount: x.Second.GetValueOrDefault())))
            {
                // Each copy and its children look up the old discount value by the id they were
                // copied from; e.g. an original with value 10 in ApplicableEntryIds gives its copy
                // the entry (copy id, 10), and entries with no old value are dropped.
                var copyDiscountItems = childOfId.WithAllChildren()
                    .Select(orderEntry =>
                        (copyId: orderEntry.Id,
                            oldDiscountValue: oldDiscount.ApplicableEntryIds.GetOrDefault(orderEntry.GetCopiedFromId(), null)))
                    .Where(x => x.oldDiscountValue.HasValue).Select(x => new KeyValuePair<Guid, decimal>(x.copyId, x.oldDiscountValue.Value)).ToList();
                if (copyDiscountItems.IsEmpty()) continue;
                // A discount still on the order gets the copy entries added to its own entries;
                // one that is gone is added back as a copy that applies only to the copies.
                if (newDiscount != null)
                {
                    Controller.Services.Discounts.UpdateApplicableEntries(delivery.Builder, newDiscount,
                        copyDiscountItems.Concat(newDiscount.ApplicableEntryIds ??
                                                 Enumerable.Empty<KeyValuePair<Guid, decimal>>()));
                }
                else
                {
                    Controller.Services.Discounts.AddOrderDiscountItem(delivery.Builder,
                        oldDiscount.CreateCopyApplicableFor(copyDiscountItems));
                }
            }

            // Each combo slot holding an original item's id is pointed at the id of the copy made
            // from it; this and the discount step both read the copied-from ids, so both must run
            // before those ids are reset.
            foreach (var combo in delivery.Builder.Combos)
            {
                combo.OrderRootItemsByGroups
                    .Join(childOfId, kvp => kvp.Value, cookingItem => cookingItem.CopiedFromItemId,
                        (kvp, cookingItem) => (kvp.Key, cookingItem))
                    .ForEach(x => combo.OrderRootItemsByGroups[x.Key] = x.cookingItem.Id);
            }

            // Сбрасываем привязки копий к оригиналам, иначе при повторном пилении заказа пошли неприятности
            childOfId.ForEach(item => item.ResetCopiedFromIds());

            return true;
        }
    }
}
