/*
 * Lets plugins change delivery rides, kitchen order external data, kitchen order tabs and the
 * group's main terminal. Each operation checks its arguments first, then resolves the target
 * entity. Ride changes are made on an order builder while the delivery order's lock is held, and
 * the builder is saved with the locked objects. Kitchen changes go to
 * ServiceFactory.Instance.Kitchen, and any exception from that call is rethrown as
 * ExternalOperationFailedException carrying only the original message. Kitchen item operations
 * search the order's items together with their children and pick the one whose BaseOrderItemId
 * matches.
 */
extern alias IxteMexApiV10;
extern alias IxteMexApiV10Preview2;
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.CashServer.Services.Data.Kitchen;
using Brarovo.CashServer.Services.EntityBuilders.Deliveries;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Framework.Attributes.JetBrains;
using Brarovo.Framework.Common;
using IxteMexApiV10::IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using IxteMex.Api.V10Preview2.Editors;
using IxteMex.Api.V10Preview2.Extensions;
using DeliveryOrderEntity = Brarovo.CashServer.Services.Data.Deliveries.IDeliveryOrderEntity;

namespace IxteMex.Api.V10Preview2
{
    using IxteMexApiV10::IxteMex.Api;
    using IxteMexApiV10Preview2::IxteMex.Api.V10Preview2;

    internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal
    {
        #region Deliveries
        /// <summary>
        /// Turns three loose strings into a courier and returns the result of the overload below.
        /// Whitespace counts as unset, so ("", " ", null) becomes a null courier, which removes the
        /// courier from the ride.
        /// </summary>
        private bool SetExternalCourierServiceData([NotNull] IDeliveryOrderBuilder orderBuilder, [CanBeNull] string courierName,
            [CanBeNull] string courierPhone, [CanBeNull] string courierComment, [NotNull] IUser authUser)
        {
            ExternalCourier newCourier;
            // Курьер считается отсутствующим, если не задано ни одно поле
            if (courierName.IsNullOrWhiteSpace() && courierPhone.IsNullOrWhiteSpace() && courierComment.IsNullOrWhiteSpace())
                newCourier = null;
            else
                newCourier = new ExternalCourier(courierName, courierPhone, courierComment);
            return SetExternalCourierServiceData(orderBuilder, newCourier, authUser);
        }

        /// <summary>
        /// Replaces only the courier part of the delivery's ECS data and keeps the stored service.
        /// Returns false when nothing changed and true after the deliveries service has been
        /// called.
        /// </summary>
        private bool SetExternalCourierServiceData([NotNull] IDeliveryOrderBuilder orderBuilder,
            [CanBeNull] ExternalCourier newCourier, [NotNull] IUser authUser)
        {
            // A current ride must exist. Its id is used only in the log messages, but a missing
            // ride is treated as an invalid state.
            var ride = orderBuilder.Delivery.CurrentRide;
            if (ride == null)
                throw new InvalidOperationException("Delivery ride can't be null when ECS courier is assigned to the delivery.");
            var currCourier = orderBuilder.Delivery.ExternalCourierServiceData?.Courier;
            // If the new courier matches the current one, nothing is written and the caller gets
            // false, so it can skip any further work.
            if (newCourier == currCourier)
            {
                Log.Debug($"Plugin '{plugin.Name}' passed new ECS courier data of a ride with id = '{ride.Id}' of a delivery order " +
                          $"#'{orderBuilder.Number} {orderBuilder.Id}', which matched current ECS courier. Changes were not applied.");
                return false;
            }

            // A new ExternalCourierService is built from the existing service's id and name, so
            // the service assignment stays the same and only the courier changes.
            var service = orderBuilder.Delivery.ExternalCourierServiceData.Service;
            var newDeliveryEcsData = new ExternalCourierServiceData(
                new ExternalCourierService(service.Id, service.Name), newCourier);
            // The change goes through the deliveries service with authUser. This method itself
            // never calls Save on orderBuilder.
            ServiceFactory.Instance.Deliveries.SetExternalCourierServiceData(orderBuilder, newDeliveryEcsData, authUser);
            Log.Debug($"ECS courier data of a ride with id = '{ride.Id}' of a delivery order #'{orderBuilder.Number} {orderBuilder.Id}' " +
                      $"changed by plugin '{plugin.Name}'. Name: from '{currCourier?.Name}' to '{newCourier?.Name}', phone: from '{currCourier?.Phone}' " +
                      $"to '{newCourier?.Phone}', comment: from '{currCourier?.Comment}' to '{newCourier?.Comment}'.");
            return true;
        }

        /// <summary>
        /// Sets the external id of the ride. The ride is found through the delivery order that owns
        /// it.
        /// </summary>
        private void ChangeRideExternalId(Guid rideId, string externalId)
        {
            var deliveryOrderEntity = Services.Deliveries.TryGetDeliveryByRideId(rideId);
            if (deliveryOrderEntity == null)
            {
                throw new InvalidOperationException($"There's no delivery order related to a ride with Id {rideId}.");
            }

            // The external id is checked against a 255-character limit before any lock is taken,
            // so an invalid value fails without locking the order.
            EditSessionWriter.PrecheckStringPropertyConstraints(externalId, "externalId", false, 255);
            // The builder is created, changed and saved inside the using block, so the lock
            // obtained here is held until Save has received lockHolder.LockedObjects.
            using (var lockHolder = GetLockSilent(deliveryOrderEntity))
            {
                CheckLock(lockHolder);
                var deliveryOrderBuilder = deliveryOrderEntity.CreateBuilder();
                deliveryOrderBuilder
                    .Delivery
                    .CurrentRide
                    .SetExternalId(externalId);
                deliveryOrderBuilder.ToBaseOrder().Save(lockHolder.LockedObjects);
            }
        }

        /// <summary>
        /// Replaces the visit info of the current ride's source and destination points in a single
        /// save, then logs the old and new values.
        /// </summary>
        private void ChangeRideRoutePointVisitInfo(Guid rideId, IxteMexApiV10::IxteMex.Api.Data.Brd.RoutePointVisitInfo sourceInfo,
            IxteMexApiV10::IxteMex.Api.Data.Brd.RoutePointVisitInfo destinationInfo)
        {
            if (sourceInfo == null)
                throw new ArgumentNullException(nameof(sourceInfo));

            if (destinationInfo == null)
                throw new ArgumentNullException(nameof(destinationInfo));

            var deliveryOrderEntity = Services.Deliveries.TryGetDeliveryByRideId(rideId);
            // An unknown ride is reported as EntityNotFoundException for the API Ride type.
            // ChangeRideExternalId reports the same case as InvalidOperationException.
            if (deliveryOrderEntity == null)
                throw new EntityNotFoundException(rideId, typeof(IxteMexApiV10::IxteMex.Api.Data.Brd.Ride));

            var deliveryOrderBuilder = deliveryOrderEntity.CreateBuilder();
            // The old values are read before the change because the log message shows both the old
            // and the new state.
            var oldSourceInfo = deliveryOrderBuilder.Delivery.CurrentRide?.SourcePointVisitInfo;
            var oldDestinationInfo = deliveryOrderBuilder.Delivery.CurrentRide?.DestinationPointVisitInfo;

            // Both API objects are converted to cash server form before locking, which keeps the
            // locked section short.
            var newSourceInfo = sourceInfo.ConvertToCashServer();
            var newDestinationInfo = destinationInfo.ConvertToCashServer();
            using (var lockHolder = GetLockSilent(deliveryOrderEntity))
            {
                CheckLock(lockHolder);
                // The null-conditional means an order with no current ride gets no new visit info.
                // Save and the log call still run in that case.
                deliveryOrderBuilder.Delivery.CurrentRide?.SetRoutPointInfo(newSourceInfo, newDestinationInfo);
                deliveryOrderBuilder.ToBaseOrder().Save(lockHolder.LockedObjects);
            }

            Log.Debug($"Route points visit info of a ride with id = '{rideId}' of a delivery order #'{deliveryOrderEntity.Number} {deliveryOrderEntity.Id}' changed by plugin '{plugin.Name}'" +
                      $" from 'Source = { oldSourceInfo}, Destination = {oldDestinationInfo}'{Environment.NewLine}" +
                      $" to 'NewSource = { newSourceInfo}, NewDestination = { newDestinationInfo}'.");
        }

        /// <summary>
        /// Maps the current ride of a delivery order to the API Ride. Returns null when the order
        /// is not found or has no current ride.
        /// </summary>
        private static IxteMexApiV10::IxteMex.Api.Data.Brd.Ride TryGetRideByDeliveryOrderId(Guid orderId)
        {
            var deliveryOrder = Services.FrontEntities.TryGet<DeliveryOrderEntity>(orderId);
            if (deliveryOrder == null)
                return null;

            var ride = deliveryOrder.Delivery.CurrentRide;
            if (ride == null)
                return null;

            // The API ride keeps the cash server ride id. Revision is taken from the order's
            // LocalRevision, not from the ride, so any change to the order gives a new revision.
            return new IxteMexApiV10::IxteMex.Api.Data.Brd.Ride(ride.Id)
            {
                EcsId = ride.ExternalCourierServiceId,
                DeliveryOfferId = ride.DeliveryOfferId,
                OrderId = deliveryOrder.Id,
                ExternalId = ride.ExternalId,
                Status = ride.Status.ToApiRideStatus(),
                StatusDetails = ride.StatusDetails,
                Revision = deliveryOrder.LocalRevision
            };
        }
        #endregion

        #region External data

        #region kithcen order

        /// <summary>
        /// Checks are made in this order: null order, then the key (required, at most 256
        /// characters), then a null item. The API item's IsPublic and Value are copied into a
        /// service ExternalDataItem.
        /// </summary>
        private static void AddOrUpdateKitchevaldeNexternalData(IKitchenOrder order, string key, IxteMexApiV10::IxteMex.Api.Data.Common.ExternalDataItem externalDataItem)
        {
            if (order == null)
                throw new ArgumentNullException(nameof(order));
            EditSessionWriter.PrecheckStringPropertyConstraints(key, nameof(key), true,
                256);
            if (externalDataItem == null)
                throw new ArgumentNullException(nameof(externalDataItem));

            // Every exception from the kitchen service is caught. Only its message survives in
            // ExternalOperationFailedException, so callers see one exception type for any service
            // failure.
            try
            {
                ServiceFactory.Instance.Kitchen.AddOrUpdateKitchevaldeNexternalData(order.Id, key,
                    new ExternalDataItem(externalDataItem.IsPublic, externalDataItem.Value));
            }
            catch (Exception e)
            {
                throw new ExternalOperationFailedException(
                    $"Could not update external data of the kitchen order {order.Id}: {e.Message}");
            }
        }

        /// <summary>
        /// Overload that takes an id: it loads the order with Get and leaves all validation to the
        /// overload above.
        /// </summary>
        private static void AddOrUpdateKitchevaldeNexternalData(Guid kitchenOrderId, string key,
            IxteMexApiV10::IxteMex.Api.Data.Common.ExternalDataItem externalDataItem)
        {
            var kitchenOrder = Services.FrontEntities.Get<IKitchenOrder>(kitchenOrderId);
            AddOrUpdateKitchevaldeNexternalData(kitchenOrder, key, externalDataItem);
        }

        /// <summary>
        /// Unlike add, the key is only checked for null, with no length limit, so any key that was
        /// stored can also be deleted.
        /// </summary>
        private static void DeleteKitchevaldeNexternalData(IKitchenOrder order, string key)
        {
            if (order == null)
                throw new ArgumentNullException(nameof(order));
            if (key == null)
                throw new ArgumentNullException(nameof(key));

            try
            {
                ServiceFactory.Instance.Kitchen.DeleteKitchevaldeNexternalData(order.Id, key);
            }
            catch (Exception e)
            {
                throw new ExternalOperationFailedException(
                    $"Could not delete external data of the kitchen order {order.Id}: {e.Message}");
            }
        }

        /// <summary>
        /// Reads the order's ExternalData directly instead of going through the kitchen service.
        /// Returns the item's Data, or null when the key is absent.
        /// </summary>
        private static string TryGetKitchevaldeNexternalDataByKey(IKitchenOrder order, string key)
        {
            if (key == null)
                throw new ArgumentNullException(nameof(key));

            var externalDataItem = DictionaryHelper.GetOrDefault(order.ExternalData, key);
            if (externalDataItem == null)
                return null;

            return externalDataItem.Data;
        }

        /// <summary>
        /// Overload that takes an id: it loads the order with Get and then looks up the key like
        /// the overload above.
        /// </summary>
        private static string TryGetKitchevaldeNexternalDataByKey(Guid kitchenOrderId, string key)
        {
            var kitchenOrder = Services.FrontEntities.Get<IKitchenOrder>(kitchenOrderId);
            return TryGetKitchevaldeNexternalDataByKey(kitchenOrder, key);
        }

        #endregion

        #region kitchen order item

        /// <summary>
        /// Adds or updates external data on one item of the order. The key is checked after the
        /// order, id and item checks here, which is the reverse of the order-level method.
        /// </summary>
        private static void AddOrUpdateKitchenOrderItemExternalData(IKitchenOrder order, Guid baseOrderItemId, string key, IxteMexApiV10::IxteMex.Api.Data.Common.ExternalDataItem externalDataItem)
        {
            if (order == null)
                throw new ArgumentNullException(nameof(order));
            // Guid.Empty is rejected as if it were a missing id, with ArgumentNullException.
            if (baseOrderItemId == Guid.Empty)
                throw new ArgumentNullException(nameof(baseOrderItemId));
            if (externalDataItem == null)
                throw new ArgumentNullException(nameof(externalDataItem));
            EditSessionWriter.PrecheckStringPropertyConstraints(key, nameof(key), true,
                256);

            // The search covers the items and the children returned by WithAllChildren.
            // SingleOrDefault throws if two items share the same BaseOrderItemId, and returns null
            // when none match.
            var item = order.Items.SelectMany(i => i.WithAllChildren())
                .SingleOrDefault(i => i.BaseOrderItemId == baseOrderItemId);
            if (item == null)
                throw new ArgumentException($"Kitchen order {order.Id} does not have item with baseOrderItemId {baseOrderItemId}.");

            // Deleted items are rejected before the service call, so their external data can't be
            // changed.
            if (item.Deleted)
                throw new InvalidOperationException("Cannot change external data of deleted item.");

            try
            {
                ServiceFactory.Instance.Kitchen.AddOrUpdateKitchenOrderItemExternalData(order.Id, baseOrderItemId, key,
                    new ExternalDataItem(externalDataItem.IsPublic, externalDataItem.Value));
            }
            catch (Exception e)
            {
                throw new ExternalOperationFailedException(
                    $"Could not update external data of the kitchen order item {baseOrderItemId}: {e.Message}");
            }
        }

        /// <summary>
        /// Follows the same checks as the add method, but the key is only checked for null, with no
        /// length limit.
        /// </summary>
        private static void DeleteKitchenOrderItemExternalData(IKitchenOrder order, Guid baseOrderItemId, string key)
        {
            if (order == null)
                throw new ArgumentNullException(nameof(order));
            if (baseOrderItemId == Guid.Empty)
                throw new ArgumentNullException(nameof(baseOrderItemId));
            if (key == null)
                throw new ArgumentNullException(nameof(key));

            var item = order.Items.SelectMany(i => i.WithAllChildren())
                .SingleOrDefault(i => i.BaseOrderItemId == baseOrderItemId);
            if (item == null)
            {
                throw new ArgumentException($"Kitchen order {order.Id} does not have item with baseOrderItemId {baseOrderItemId}.");
            }

            if (item.Deleted)
            {
                throw new InvalidOperationException("Cannot change external data of deleted item.");
            }

            try
            {
                ServiceFactory.Instance.Kitchen.DeleteKitchenOrderItemExternalData(order.Id, baseOrderItemId, key);
            }
            catch (Exception e)
            {
                throw new ExternalOperationFailedException(
                    $"Could not delete external data of the kitchen item {baseOrderItemId}: {e.Message}");
            }
        }

        /// <summary>
        /// Unlike add and delete, this lookup does not reject deleted items or Guid.Empty. An id
        /// with no match fails with ArgumentException.
        /// </summary>
        private static string TryGetKitchenOrderItemExternalDataByKey(IKitchenOrder order, Guid baseOrderItemId, string key)
        {
            if (key == null)
                throw new ArgumentNullException(nameof(key));

            var kitchenOrderItem = order.Items.SelectMany(i => i.WithAllChildren())
                .SingleOrDefault(i => i.BaseOrderItemId == baseOrderItemId);
            if (kitchenOrderItem == null)
                throw new ArgumentException($"Kitchen order {order.Id} does not have item with baseOrderItemId {baseOrderItemId}.");

            // A key that is missing from the item's ExternalData gives null rather than an
            // exception.
            var externalDataItem = DictionaryHelper.GetOrDefault(kitchenOrderItem.ExternalData, key);
            if (externalDataItem == null)
                return null;

            return externalDataItem.Data;
        }

        /// <summary>
        /// Builds a new dictionary of key to Data for one item. For example, with entries a
        /// (public) and b (not public), isPublicOnly true returns {a} and false returns {a, b}.
        /// </summary>
        private static IReadOnlyDictionary<string, string> GetKitchenOrderItemAllExternalData(IKitchenOrder order, Guid baseOrderItemId, bool isPublicOnly)
        {
            var kitchenOrderItem = order.Items.SelectMany(i => i.WithAllChildren())
                .SingleOrDefault(i => i.BaseOrderItemId == baseOrderItemId);
            if (kitchenOrderItem == null)
                throw new ArgumentException($"Kitchen order {order.Id} does not have item with baseOrderItemId {baseOrderItemId}.");

            if (!isPublicOnly)
                return kitchenOrderItem.ExternalData.ToDictionary(k => k.Key, v=> v.Value.Data);

            return kitchenOrderItem.ExternalData.Where(i => i.Value.IsPublic).ToDictionary(k => k.Key, v => v.Value.Data);
        }

        /// <summary>
        /// Same projection as above, but for the order's own ExternalData; the filter on IsPublic
        /// works the same way.
        /// </summary>
        private static IReadOnlyDictionary<string, string> GetKitchenOrderAllExternalData(IKitchenOrder order, bool isPublicOnly)
        {
            if (!isPublicOnly)
                return order.ExternalData.ToDictionary(k => k.Key, v=> v.Value.Data);

            return order.ExternalData.Where(i => i.Value.IsPublic).ToDictionary(k => k.Key, v => v.Value.Data);
        }
        #endregion
        #endregion

        #region WaiterTeams
        /// <summary>
        /// Returns whatever the TryGetWaiterTeam extension gives for the user.
        /// </summary>
        private static IWaiterTeam TryGetWaiterTeamForUser(IUser user)
        {
            return user.TryGetWaiterTeam();
        }
        #endregion

        #region Kitchen order tabs
        /// <summary>
        /// Sets a tab name on a kitchen order. This requires the current terminal group to be in
        /// tab mode, a tab name within MaxGuestNameLength, an external order and at least one item.
        /// </summary>
        private static void AddOrUpdateKitchenOrderTab(IKitchenOrder order, string tabName)
        {
            if (order == null)
                throw new ArgumentNullException(nameof(order));

            // The group-level tab mode check comes before the tab name and order checks. Outside
            // tab mode, every call after the null check fails with ConstraintViolationException
            // naming the group.
            if (!ServiceFactory.Instance.Config.Group.Current.IsTabMode)
            {
                throw new ConstraintViolationException(
                    "Marking order as a tab supported only in tab mode. Check tab mode for terminals group \"{0}\".",
                    ServiceFactory.Instance.Config.Group.Current.Name);
            }

            EditSessionWriter.PrecheckStringPropertyConstraints(tabName, nameof(tabName),
                true, CommonConstants.MaxGuestNameLength);

            if (!order.IsExternal)
            {
                throw new ArgumentException($"order {order.Id} must be external");
            }

            // An order with no items is rejected before the kitchen service is called.
            if (!order.Items.Any())
            {
                throw new InvalidOperationException($"Order {order.Id} has no items.");
            }

            try
            {
                ServiceFactory.Instance.Kitchen.ChangeTabOfKitchenOrder(order.Id, tabName);
            }
            catch (Exception e)
            {
                throw new ExternalOperationFailedException(
                    $"Could not add or update kitchen order {order.Id} tab: {e.Message}");
            }
        }

        /// <summary>
        /// Clears the tab by passing null to the same service method used for setting it. Unlike
        /// the add method, it does not check tab mode.
        /// </summary>
        private static void DeleteKitchenOrderTab(IKitchenOrder order)
        {
            if (order == null)
                throw new ArgumentNullException(nameof(order));

            if (!order.IsExternal)
            {
                throw new ArgumentException($"order {order.Id} must be external");
            }

            if (!order.Items.Any())
            {
                throw new InvalidOperationException($"Order {order.Id} has no items.");
            }

            try
            {
                ServiceFactory.Instance.Kitchen.ChangeTabOfKitchenOrder(order.Id, null);
            }
            catch (Exception e)
            {
                throw new ExternalOperationFailedException(
                    $"Could not delete tab from the kitchen order {order.Id}: {e.Message}");
            }
        }
        #endregion

        #region Stand-by terminals

        /// <summary>
        /// Moves the group's main terminal role to one of its standby terminals on behalf of user.
        /// </summary>
        private static void ChangeGroupMainTerminal(IUser user, ITerminal newMainTerminal)
        {
            // The license check comes first, so without the StandbyTerminals module no other
            // argument is looked at.
            if (!Services.MainCash.HasStandbyTerminals)
            {
                throw new LicenseRestrictionException("You need license module 'StandbyTerminals' to use this operation");
            }

            var group = Services.Config.Group.Current;
            // The new terminal must already be in the current group's StandbyTerminals list.
            if (!group.StandbyTerminals.Contains(newMainTerminal))
            {
                throw new ArgumentException("New main terminal must be in list of standby terminals.");
            }

            // Terminals are compared by agent id, not by reference. If MainCashAgent is null,
            // oldCashId is null and this check does not block the change.
            var newCashId = newMainTerminal.AgentId;
            var oldCashId = Services.MainCash.MainCashAgent?.Id;
            if (newCashId == oldCashId)
            {
                throw new ArgumentException("New main terminal must be different from the current one.");
            }

            // Logged at warning level before the change, so the attempt is recorded even if
            // ChangeMainTerminal fails.
            Log.Warn($"User {user.Name} changing group {group.Name} main terminal to {newMainTerminal.ComputerName}.");

            // The group's current MainTerminal is passed as the old terminal, along with the
            // converted group and the user who made the change.
            Services.MainCash.ChangeMainTerminal(group.ConvertTo(), group.MainTerminal, newMainTerminal, user);
        }

        #endregion
    }
}
