/*
 * Handles the delivery editor's address, region and date selection events, and changes the edited
 * delivery in place. Changing the address or the date first looks for an external courier ride
 * through TryGetRide, and the user must confirm cancelling it. The courier is then removed. For an
 * unpaid ride the delivery is saved without a courier, and a new courier built from the same
 * service data is attached. When there is no saved address to pick, or the search placeholder is
 * chosen, SearchNewStreet picks a street by free search or by delivery zone, depending on the
 * restrictions mode.
 */
using System;
using System.Linq;
using System.Windows;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Clients;
using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.CashServer.Services.Data.Entities;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Data;
using Brarovo.Common.Services.DeliveryServices.Restrictions;
using Brarovo.Framework.Helpers;
using Brarovo.Framework.Localization;
using IxteMex.Common.Ui.Interfaces.MvcFramework.ViewInterfaces.Deliveries;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Clients;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Deliveries;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Orders;
using IxteMex.Controllers.Core;
using IxteMex.Controllers.Interfaces;
using IxteMex.Localization.Resources;
using IxteMex.Common.Ui.Interfaces.MvcFramework.Models;
using PermissionsCheckMode = Brarovo.CashServer.Services.PermissionsCheckMode;

namespace IxteMex.Controllers {
	internal sealed partial class DeliveryEditController : ControllerWithLocks, IDeliveryEditController {
        /// <summary>
        /// Replaces the delivery address with one chosen from the customer's saved addresses or
        /// found by a new search.
        /// </summary>
        void Events_SelectCustomerAddress(object sender, RoutedEventArgs e) {
            Log.Info($"Selecting custimer address of delivery order {delivery.Builder.ToLogString()}.");
            
            bool isNewAddress;
            {
                var ride = TryGetRide();
                if (ride != null) {
                    // The flag is set before the user answers, so it stays set even if the warning
                    // is cancelled.
                    delivery.CancelEcsCourierAndRideWarningShown = true;
                    var warning = deliveryOperationsController.GetRideCancelationMessage(ride, true);
                    if (!MessageBox.ShowOkCancel(warning, CommonUILocalResources.Attention)) {
                        return;
                    }
                }
                //Если у клиента нет сохраненных адресов, искать новый (не сохраненный) адрес нужно сразу
                           if (delivery.Customer == null || delivery.Customer.Addresses.IsEmpty()) {
                    // This returns before any courier change, so on this path the ride confirmed
                    // above keeps its courier.
                    SearchNewStreet();
                    return;
                }

                // A null result leaves the delivery untouched.
                var newAddress = Controllers.GetAddressesAndStreetsOperations().SearchOrGetNewAddress(delivery.Customer.Addresses);
                if (newAddress == null) {
                    return;
                }
                
                // Compared by reference with the shared placeholder instance that stands for the
                // custom search button, which sends the user to a street search instead.
                if (newAddress == AddressModelSearchCustomButtonController.MokeAddress) { 
                    SearchNewStreet();
                    newAddress.Dispose();
                    return;
                }

                if (ride != null) {
                    // The service is read before ChangeCourier(null) clears the courier, because
                    // it is needed to rebuild the courier afterwards.
                    var externalCourier = delivery.Courier.ExternalCourier.Service;
                    delivery.ChangeCourier(null);
                    if (!ride.IsPaidStatus) { //Сохраняем заказ только если мы отменяем активный маршрут
                        Log.Info($"Saving delivery #{delivery.Number} {delivery.Id} to send ride cancelation to ECS.");
                        delivery.SaveChanges(LockedObjectsToken);
                        // A new courier is built from the captured service fields, so the chosen
                        // external service remains set after the ride has been cancelled and
                        // saved.
                        var clearedCourier = new Courier(new ExternalCourierServiceData(new ExternalCourierService(
                            externalCourier.Id, externalCourier.Name, externalCourier.DeliveryOfferId,
                            externalCourier.ProviderId, externalCourier.IsActive, externalCourier.Image,
                            externalCourier.AdditionalInfo)));
                        delivery.ChangeCourier(clearedCourier);
                    }
                }
                
                Log.Info($"Replacing delivery address. Old = {delivery.Address}. New = {newAddress}.");
                delivery.Address.Assign(newAddress);
                // For example, picking one of the customer's saved entries makes
                // CustomerOriginalAddress that entry, found by field comparison. An address from
                // outside the list sets it to null.
                isNewAddress = !delivery.Customer.Addresses.Contains(newAddress);
                delivery.CustomerOriginalAddress = isNewAddress
                    ? null
                    : delivery.Customer.Addresses.FirstOrDefault(a => a.FieldsEqualsTo(newAddress));
                Log.DebugFormat("CustomerOriginalAddress updated for delivery #{0}.", delivery?.Number);
                // Disposed only after its values have been assigned to the delivery address.
                newAddress.Dispose();
			}
	
        }

        /// <summary>
        /// Works like SearchNewStreet, except that outside manually defined zones it fills every
        /// address field from the search result.
        /// </summary>
        void SearchNewAddressRuDaData()
        {
            var deliveryrestrictions = Services.DeliveryRestrictions.TryGetDeliveryRestrictions();
            if (deliveryrestrictions == null)
            {
                return;
            }

            if (deliveryrestrictions.ZonesMode != DeliveryRestrictionsMode.MANUALLY_DEFINED)
            {
                // A null state means nothing was chosen, and the address is kept.
                var state = Controllers.GetAddressesAndStreetsOperations().GetNewAddressNewRuDaData(null);
                if (state == null) return;
                delivery.CustomerOriginalAddress = null;
                delivery.Address.Line1 = state.Line1;
                delivery.Address.Line2 = state.Line2;
                // The street is not taken from the result. It is reset to the predefined
                // empty-street entity, while the other fields come from the state.
                delivery.Address.Street = ServiceFactory.Instance.CommonEntities.TryGet<IStreetEntity>(PredefinedGuids.EMPTY_STREET_ID.Id);
                delivery.Address.House = state.House;
                delivery.Address.Building = state.Building;
                delivery.Address.Index = state.Index;
                delivery.Address.Flat = state.Flat;
                delivery.Address.Floor = state.Floor;
                delivery.Address.Entrance = state.Entrance;
                delivery.Address.Doorphone = state.Doorphone;
                return;
            }

            // With manually defined zones the user picks a delivery zone. Its street is applied,
            // and the address is bound to that zone.
            var zone = Controllers.GetAddressesAndStreetsOperations().SearchDeliveryZone(deliveryrestrictions, string.Empty);
            if (zone == null) return;
            delivery.CustomerOriginalAddress = null;
            delivery.Address.Street = zone.Street;
            delivery.SetAddressZoneBinding(zone);
            return;
        }
        
        /// <summary>
        /// Returns the current ride only for a courier-delivery order with an external courier and
        /// a known ride status. The ride is read from the front entity store by the builder id, and
        /// an order that is missing there yields null.
        /// </summary>
        Ride TryGetRide() {
            var isYandexDeliveryDelivery =
                delivery.Order?.OrderType.OrderServiceType == OrderServiceTypes.DeliveryByCourier &&
                delivery.Courier != null && delivery.Courier.IsExternalCourier &&
                delivery.RideStatus != null;
            var order = Services.FrontEntities.TryGet<IDeliveryOrderEntity>(delivery.Builder.Id);
            var ride = order?.Delivery.CurrentRide;
            return isYandexDeliveryDelivery && ride != null ? ride : null;
        }

        /// <summary>
        /// Chooses only the street of the delivery address. CustomerOriginalAddress is cleared,
        /// because the address no longer matches a saved one.
        /// </summary>
        void SearchNewStreet() {
            var deliveryRestrictions = Services.DeliveryRestrictions.TryGetDeliveryRestrictions();
            if (deliveryRestrictions == null) {
                return;
            }
            
            if (deliveryRestrictions.ZonesMode != DeliveryRestrictionsMode.MANUALLY_DEFINED) {
                // Outside manually defined zones the user searches for a street or creates one. A
                // null result keeps the current street.
                var newStreet = Controllers.GetAddressesAndStreetsOperations().SearchOrGetNewStreet(string.Empty);
                if (newStreet == null) return;
                delivery.CustomerOriginalAddress = null;
                delivery.Address.Street = newStreet;
                return;
            }
            var street = Controllers.GetAddressesAndStreetsOperations().SearchDeliveryZone(deliveryRestrictions, string.Empty);
            if (street == null) return;
            delivery.CustomerOriginalAddress = null;
            delivery.Address.Street = street.Street;
            delivery.SetAddressZoneBinding(street);
        }

        void Events_DeliverySelectRegion(object sender, RoutedEventArgs e) {
            // First tells whether the user confirmed a choice, and Second holds the chosen region.
            var result = Controllers.GetRegionsOperationsController().SearchRegion(delivery.Address.Region);
            if(!result.First) {
                return;
            }
            delivery.Address.Region = result.Second;
        }

        /// <summary>
        /// Moves the delivery to a date and time picked in a popup. Every check runs before
        /// anything is changed, so any refusal leaves the delivery as it was.
        /// </summary>
        void Events_DeliverySelectDate(object sender, RoutedEventArgs e) {
            var popupResult = ViewManager.ShowDeliveryDateTimePopup(delivery.DateTime, BrdLocalResources.DeliveryDateTime, DateTime.Now, delivery);
            var newDateTime = popupResult;
            // A closed popup (null) or an unchanged value does nothing.
            if (!newDateTime.HasValue || newDateTime == delivery.DateTime) {
                return;
            }
            // New deliveries skip the PIN check. Only calendar dates are compared, so moving 23:00
            // to 01:00 the next day counts as 1 day and needs a PIN, while moving to an earlier
            // date does not.
            if (!delivery.IsNew) {
                //Запрашиваем PIN-код при переносе на более позднюю дату
                if ((newDateTime.Value.Date - delivery.DateTime.Date).Days >= 1 && 
                    MessageBox.ShowCheckPermissions(new[] {Permission.DANGEROUS_OPS_BY_PIN}) == null) {
                    return;
                }
            }

            var builder = delivery.Builder;
            
            var items = Services.Orders.GetIncludedItems(builder);
            // The ordered items must be on the menu of the price list for the new date. A failure
            // stops the change.
            if (!Services.Orders.CheckOrderEntriesIncludedInMenuByPriceList(items, builder.RestaurantSection,
                builder.GetPriceCategory(), newDateTime, true, ViewManager.PermissionChecker, builder)) {
                return;
            }
            
            var ride = TryGetRide();

            if (ride != null) {
                var warning = deliveryOperationsController.GetRideCancelationMessage(ride, true);
                if (!MessageBox.ShowOkCancel(warning, CommonUILocalResources.Attention)) {
                    return;
                }
            }
            
            // A null result stops the change. True means printed items were recreated, and the
            // order must be saved.
            var recreatedItems = RecreatePrintedItemsOnDeliveryTimeChangeIfNeeded(newDateTime.Value);
            if (recreatedItems == null) {
                return;
            }
            
            IExternalCourierService deliveryCourierService = null;
            if (ride != null) {
                deliveryCourierService = delivery.Courier.ExternalCourier.Service;
                delivery.ChangeCourier(null);
            }
            // Only an unpaid ride leads to a save and a rebuilt courier. A paid ride just loses
            // its courier.
            var isDeliveryOrderStateNew = ride != null && !ride.IsPaidStatus;
            
            if (recreatedItems == true || isDeliveryOrderStateNew) { //Сохраняем заказ, если требуется согласно логике выше
                Log.DebugFormat("Saving delivery #{0} {1}", delivery.Number, delivery.Id);
                delivery.SaveChanges(LockedObjectsToken);
            }
            if (isDeliveryOrderStateNew) {
                    var clearedCourier = new Courier(new ExternalCourierServiceData(new ExternalCourierService(
                        deliveryCourierService.Id, deliveryCourierService.Name, deliveryCourierService.DeliveryOfferId,
                        deliveryCourierService.ProviderId, deliveryCourierService.IsActive, deliveryCourierService.Image,
                        deliveryCourierService.AdditionalInfo)));
                delivery.ChangeCourier(clearedCourier);
            }
            // The sum is taken before the date changes, so ShowWarningIfSumChanged can compare it.
            // Without an open order it falls back to the closed order data.
            var initialSum = Services.Orders.GetFullSum(delivery.Order?.Builder.ToBaseOrder() ?? delivery.ClosedOrderInfo.BaseOrder);
            delivery.ChangeDateTime(popupResult.Value);
            // Setting an explicit time turns off the as-soon-as-possible mode and marks the date
            // as chosen by the user.
            delivery.BaseDelivery.IsAsap = false;
            delivery.DeliveryDateWasSetByUser = true;
            ShowWarningIfSumChanged(initialSum);
        }
    }
}
