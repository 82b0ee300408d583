/*
 * Lets a plugin change delivery rides and kitchen orders through the cash server services. It sets
 * or clears the ECS courier on a delivery's current ride, changes a ride's external id and route
 * point visit info, and reads a ride back as an API object. It also adds, reads or deletes keyed
 * external data on kitchen orders and their nested items. Ride edits find the delivery, take a
 * lock on it, check that lock, change a builder and save it with the locked objects. Kitchen edits
 * validate input and then call the kitchen service, rethrowing any failure as
 * ExternalOperationFailedException. The rest marks kitchen orders with a tab, switches the group's
 * main terminal among standby terminals and lists the local terminal's restaurant sections.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Data;
using Brarovo.Framework.Common;
using IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using CsData = Brarovo.CashServer.Services.Data.Deliveries;
using FrontApiData = IxteMex.Api.Data;
using IxteMex.Api.Data.Brd;
using IxteMex.Api.Data.Common;
using IxteMex.Api.V10.Editors;
using IxteMex.Api.V10.Data.Payments;
using Brarovo.Framework.Common.Localization;
using IxteMex.Api.V10.Extensions;

namespace IxteMex.Api.V10
{
    /// <summary>
    /// Класс сервиса для работы с заказами.
    /// </summary>
    internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal
    {
        /// <summary>
        /// Turns three loose courier fields into a courier object and hands it to the overload
        /// below, returning whether the ECS data was actually changed.
        /// </summary>
        private bool SetExternalCourierServiceData(
            Brarovo.CashServer.Services.EntityBuilders.Deliveries.IDeliveryOrderBuilder orderBuilder,
            string courierName, string courierPhone, string courierComment, Brarovo.CashServer.Services.Data.IUser authUser)
        {
            Brarovo.CashServer.Services.Data.Deliveries.ExternalCourier newEcsCourier;
            // When name, phone and comment are all null, empty or whitespace, the courier becomes
            // null, which the overload stores as "no courier". One non-blank field is enough to
            // build a courier, for example a phone with no name.
            if (courierName.IsNullOrWhiteSpace() && courierPhone.IsNullOrWhiteSpace() && courierComment.IsNullOrWhiteSpace())
            {
                newEcsCourier = null;
            }
            else
            {
                newEcsCourier = new Brarovo.CashServer.Services.Data.Deliveries.ExternalCourier(courierName, courierPhone, courierComment);
            }

            return SetExternalCourierServiceData(orderBuilder, newEcsCourier, authUser);
        }

        /// <summary>
        /// Replaces the courier inside the delivery's ECS data and returns true, or returns false
        /// without saving when the new courier equals the current one by ==. The delivery must
        /// already have a current ride.
        /// </summary>
        private bool SetExternalCourierServiceData(
            Brarovo.CashServer.Services.EntityBuilders.Deliveries.IDeliveryOrderBuilder orderBuilder,
            Brarovo.CashServer.Services.Data.Deliveries.ExternalCourier newCourier, Brarovo.CashServer.Services.Data.IUser authUser)
        {
            // Получаем рейс доставки и данные ECS.
            var ride = orderBuilder.Delivery.CurrentRide;
            // A delivery without a current ride cannot carry ECS courier data, so this is treated
            // as an invalid state rather than a no-op.
            if (ride == null)
            {
                throw new InvalidOperationException("Delivery ride can't be null when ECS courier is assigned to the delivery.");
            }

            // Null-conditional access yields null both when there is no ECS data and when it has
            // no courier, so both cases compare as "no current courier".
            var currentEcsCourier = orderBuilder.Delivery.ExternalCourierServiceData?.Courier;

            // Если ничего не поменялось, не обновляем ECS.
            if (newCourier == currentEcsCourier)
            {
                // The log names the plugin, the ride and the order number with id, so a rejected
                // no-op call can still be traced.
                Log.Debug($"Plugin '{plugin.Name}' passed new ECS courier data of a ride with id = '{ride.Id}' of a delivery order " +
                    $"#'{orderBuilder.Number} {orderBuilder.Id}', which matched current ECS courier. Changes were not applied.");
                return false;
            }

            // Получаем исходные данные и меняем данные курьера.
            var currentEcsData = orderBuilder.Delivery.ExternalCourierServiceData;
            // Only the Id and Name of the existing service are carried into the new ECS data; the
            // other constructor arguments are passed as the literal null and true values below.
            var ecsService = currentEcsData.Service;
            // A new ECS data object is built instead of editing the current one, pairing the
            // copied service with the new courier, which may be null.
            var newEcsData = new Brarovo.CashServer.Services.Data.Deliveries.ExternalCourierServiceData(
                new Brarovo.CashServer.Services.Data.Deliveries.ExternalCourierService(ecsService.Id, ecsService.Name, null, null, true, null, null),
                newCourier);

            // Если всё в порядке, то сохраняем обновлённые данные курьера в ECS.
            Services.Deliveries.SetExternalCourierServiceData(orderBuilder, newEcsData, authUser);

            // Уведомляем о смене данных в Log.
            Log.Debug($"ECS courier data of a ride with id = '{ride.Id}' of a delivery order #'{orderBuilder.Number} {orderBuilder.Id}' " +
                $"changed by plugin '{plugin.Name}'. Name: from '{currentEcsCourier?.Name}' to '{newCourier?.Name}', " +
                $"phone: from '{currentEcsCourier?.Phone}' to '{newCourier?.Phone}', comment: from '{currentEcsCourier?.Comment}' to '{newCourier?.Comment}'.");

            // True tells the caller the order builder now holds changed ECS data.
            return true;
        }

        /// <summary>
        /// Sets the external id on the current ride of the delivery that owns the given ride.
        /// </summary>
        private void ChangeRideExternalId(Guid rideId, string externalId)
        {
            // The ride is reached through its delivery; a missing delivery is reported as an
            // invalid operation.
            var delivery = Services.Deliveries.TryGetDeliveryByRideId(rideId);
            if (delivery == null)
            {
                throw new InvalidOperationException($"There's no delivery order related to a ride with Id {rideId}.");
            }

            // Checking length constraints and throwing ApiExceptions if necessary
            EditSessionWriter.PrecheckStringPropertyConstraints(externalId, nameof(externalId), false, 255);

            // The lock is taken before the builder is created and saved, so the save uses the same
            // locked objects that CheckLock just verified.
            using (var @lock = GetLockSilent(delivery))
            {
                // Проверить, что нет проблем с блокировками изменяемых объектов
                CheckLock(@lock);

                // The builder is created from the delivery inside the lock, after the lock check.
                var builder = delivery.CreateBuilder();
                builder.Delivery.CurrentRide.SetExternalId(externalId);

                // The order is saved through its base order form, passing the locked objects so
                // the save runs under this lock.
                builder.ToBaseOrder().Save(@lock.LockedObjects);
            }
        }

        /// <summary>
        /// Replaces the source and destination visit info of the delivery's current ride and logs
        /// old and new values. Both infos are required.
        /// </summary>
        private void ChangeRideRoutePointVisitInfo(Guid rideId,
            FrontApiData.Brd.RoutePointVisitInfo sourceInfo, FrontApiData.Brd.RoutePointVisitInfo destinationInfo)
        {
            // Both arguments are checked before any lookup, so a null info fails fast with the
            // parameter name.
            if (sourceInfo == null)
            {
                throw new ArgumentNullException(nameof(sourceInfo));
            }

            if (destinationInfo == null)
            {
                throw new ArgumentNullException(nameof(destinationInfo));
            }

            // Unlike ChangeRideExternalId, a missing delivery here raises EntityNotFoundException
            // for the ride id and Ride type.
            var delivery = Services.Deliveries.TryGetDeliveryByRideId(rideId);
            if (delivery == null)
            {
                throw new EntityNotFoundException(rideId, typeof(Ride));
            }

            var builder = delivery.CreateBuilder();
            // Old values are read from the builder before the update so the log can show both
            // states; with no current ride they are null.
            var visitInfoSource = builder.Delivery.CurrentRide?.SourcePointVisitInfo;
            var visitInfoDestination = builder.Delivery.CurrentRide?.DestinationPointVisitInfo;
            // The API visit info is converted to the cash server form before the lock is taken.
            var newSourceInfo = RideVisitInfoExtensions.ConvertToCashServer(sourceInfo);
            var newDestinationInfo = RideVisitInfoExtensions.ConvertToCashServer(destinationInfo);

            using (var @lock = GetLockSilent(delivery))
            {
                // Проверить, что нет проблем с блокировками изменяемых объектов
                CheckLock(@lock);

                // The ?. means that with no current ride nothing is set, yet the order is still
                // saved and the change is logged.
                builder.Delivery.CurrentRide?.SetRoutPointInfo(newSourceInfo, newDestinationInfo);
                builder.ToBaseOrder().Save(@lock.LockedObjects);
            }

            Log.Debug($"Route points visit info of a ride with id = '{rideId}' of a delivery order #'{delivery.Number} {delivery.Id}' " +
                $"changed by plugin '{plugin.Name}'" +
                $" from 'Source = {visitInfoSource}, Destination = {visitInfoDestination}'" +
                Environment.NewLine +
                $" to 'NewSource = {newSourceInfo}, NewDestination = {newDestinationInfo}'.");
        }

        /// <summary>
        /// Builds an API Ride snapshot for a delivery order id, returning null when the order or
        /// its current ride is not found, so callers must handle null.
        /// </summary>
        private static Ride TryGetRideByDeliveryOrderId(Guid orderId)
        {
            // TryGet yields null for an unknown id, which is passed on as a null ride rather than
            // an exception.
            var order = Services.FrontEntities.TryGet<CsData.IDeliveryOrderEntity>(orderId);
            if (order == null)
            {
                return null;
            }

            var serviceRide = order.Delivery.CurrentRide;
            if (serviceRide == null)
            {
                return null;
            }

            var ride = new Ride(serviceRide.Id);
            ride.EcsId = serviceRide.ExternalCourierServiceId;
            ride.DeliveryOfferId = serviceRide.DeliveryOfferId;
            ride.OrderId = order.Id;
            ride.ExternalId = serviceRide.ExternalId;
            // The service ride status is mapped to the API status enum by ToApiRideStatus.
            ride.Status = serviceRide.Status.ToApiRideStatus();
            ride.StatusDetails = serviceRide.StatusDetails;
            // The revision comes from the order's LocalRevision, not from the ride.
            ride.Revision = order.LocalRevision;
            return ride;
        }

        /// <summary>
        /// Adds or overwrites one external data entry on a kitchen order by key, keeping the
        /// entry's public flag.
        /// </summary>
        private static void AddOrUpdateKitchevaldeNexternalData(Brarovo.CashServer.Services.Data.Kitchen.IKitchenOrder order, string key, ExternalDataItem externalDataItem)
        {
            if (order == null)
            {
                throw new ArgumentNullException(nameof(order));
            }

            // The key is checked against a limit of 256 characters; the order null check runs
            // first, the item null check after.
            EditSessionWriter.PrecheckStringPropertyConstraints(key, nameof(key), true, 256);
            if (externalDataItem == null)
            {
                throw new ArgumentNullException(nameof(externalDataItem));
            }

            try
            {
                // The API item is copied field by field into the service's ExternalDataItem:
                // IsPublic and Value.
                Services.Kitchen.AddOrUpdateKitchevaldeNexternalData(order.Id, key,
                    new Brarovo.CashServer.Services.Data.ExternalDataItem(externalDataItem.IsPublic, externalDataItem.Value));
            }
            catch (Exception e)
            {
                // Any service failure becomes ExternalOperationFailedException whose text carries
                // the order id and the original message.
                throw new ExternalOperationFailedException($"Could not update external data of the kitchen order {order.Id}: {e.Message}");
            }
        }

        /// <summary>
        /// Resolves the kitchen order by id with Get, not TryGet, then reuses the overload above
        /// with all its checks.
        /// </summary>
        private static void AddOrUpdateKitchevaldeNexternalData(Guid kitchenOrderId, string key, ExternalDataItem externalDataItem)
        {
            AddOrUpdateKitchevaldeNexternalData(Services.FrontEntities.Get<Brarovo.CashServer.Services.Data.Kitchen.IKitchenOrder>(kitchenOrderId), key, externalDataItem);
        }

        /// <summary>
        /// Removes one external data entry from a kitchen order. Only a null key is rejected; no
        /// length check is done here.
        /// </summary>
        private static void DeleteKitchevaldeNexternalData(Brarovo.CashServer.Services.Data.Kitchen.IKitchenOrder order, string key)
        {
            if (order == null)
            {
                throw new ArgumentNullException(nameof(order));
            }

            if (key == null)
            {
                throw new ArgumentNullException(nameof(key));
            }

            try
            {
                Services.Kitchen.DeleteKitchevaldeNexternalData(order.Id, key);
            }
            catch (Exception e)
            {
                // Failures are rethrown the same way as in the add method, with the order id and
                // original message in the text.
                throw new ExternalOperationFailedException($"Could not delete external data of the kitchen order {order.Id}: {e.Message}");
            }
        }

        /// <summary>
        /// Returns the data stored under the key, or null when the order has no entry for that key.
        /// A null key throws.
        /// </summary>
        private static string TryGetKitchevaldeNexternalDataByKey(Brarovo.CashServer.Services.Data.Kitchen.IKitchenOrder order, string key)
        {
            if (key == null)
            {
                throw new ArgumentNullException(nameof(key));
            }

            // GetOrDefault gives null for an absent key, which becomes a null result below.
            var orderReference = order.ExternalData.GetOrDefault(key);

            return orderReference == null ? null : orderReference.Data;
        }

        private static string TryGetKitchevaldeNexternalDataByKey(Guid kitchenOrderId, string key)
        {
            return TryGetKitchevaldeNexternalDataByKey(Services.FrontEntities.Get<Brarovo.CashServer.Services.Data.Kitchen.IKitchenOrder>(kitchenOrderId), key);
        }

        /// <summary>
        /// Adds or overwrites external data on one kitchen order item, found by its base order item
        /// id anywhere in the item tree.
        /// </summary>
        private static void AddOrUpdateKitchenOrderItemExternalData(Brarovo.CashServer.Services.Data.Kitchen.IKitchenOrder order, Guid baseOrderItemId, string key, ExternalDataItem externalDataItem)
        {
            if (order == null)
            {
                throw new ArgumentNullException(nameof(order));
            }

            // An empty Guid is rejected with ArgumentNullException, the same type used for null
            // references.
            if (baseOrderItemId == Guid.Empty)
            {
                throw new ArgumentNullException(nameof(baseOrderItemId));
            }

            if (externalDataItem == null)
            {
                throw new ArgumentNullException(nameof(externalDataItem));
            }
            EditSessionWriter.PrecheckStringPropertyConstraints(key, nameof(key), true, 256);

            // Items are flattened with all their children, so nested items can be matched.
            // SingleOrDefault throws if two items share the id and gives null if none do.
            var item = order.Items
                .SelectMany(i => i.WithAllChildren())
                .SingleOrDefault(i => i.BaseOrderItemId == baseOrderItemId);
            if (item == null)
            {
                throw new ArgumentException(
                    $"Kitchen order {order.Id} does not have item with baseOrderItemId {baseOrderItemId}.");
            }

            // Items marked Deleted are refused after the lookup, so a deleted item gives a
            // different error than a missing one.
            if (item.Deleted)
            {
                throw new InvalidOperationException("Cannot change external data of deleted item.");
            }

            try
            {
                Services.Kitchen.AddOrUpdateKitchenOrderItemExternalData(order.Id, baseOrderItemId, key,
                    new Brarovo.CashServer.Services.Data.ExternalDataItem(externalDataItem.IsPublic, externalDataItem.Value));
            }
            catch (Exception e)
            {
                throw new ExternalOperationFailedException($"Could not update external data of the kitchen order item {baseOrderItemId}: {e.Message}");
            }
        }

        /// <summary>
        /// Removes one external data entry from a kitchen order item, with the same lookup and
        /// deleted-item checks as the add method.
        /// </summary>
        private static void DeleteKitchenOrderItemExternalData(Brarovo.CashServer.Services.Data.Kitchen.IKitchenOrder order, Guid baseOrderItemId,
            string key)
        {
            if (order == null)
            {
                throw new ArgumentNullException(nameof(order));
            }

            if (baseOrderItemId == Guid.Empty)
            {
                throw new ArgumentNullException(nameof(baseOrderItemId));
            }

            if (key == null)
            {
                throw new ArgumentNullException(nameof(key));
            }

            var item = order.Items
                .SelectMany(i => i.WithAllChildren())
                .SingleOrDefault(i => i.BaseOrderItemId == baseOrderItemId);
            if (item == null)
            {
                throw new ArgumentException(
                    $"Kitchen order {order.Id} does not have item with baseOrderItemId {baseOrderItemId}.");
            }

            if (item.Deleted)
            {
                throw new InvalidOperationException("Cannot change external data of deleted item.");
            }

            try
            {
                Services.Kitchen.DeleteKitchenOrderItemExternalData(order.Id, baseOrderItemId, key);
            }
            catch (Exception e)
            {
                throw new ExternalOperationFailedException($"Could not delete external data of the kitchen item {baseOrderItemId}: {e.Message}");
            }
        }

        /// <summary>
        /// Reads one item's value by key. Only a missing key returns null; a missing item throws
        /// ArgumentException. Deleted items are not excluded here.
        /// </summary>
        private static string TryGetKitchenOrderItemExternalDataByKey(Brarovo.CashServer.Services.Data.Kitchen.IKitchenOrder order, Guid baseOrderItemId, string key)
        {
            if (key == null)
            {
                throw new ArgumentNullException(nameof(key));
            }

            var item = order.Items
                .SelectMany(x => x.WithAllChildren())
                .SingleOrDefault(i => i.BaseOrderItemId == baseOrderItemId);
            if (item == null)
            {
                throw new ArgumentException(
                    $"Kitchen order {order.Id} does not have item with baseOrderItemId {baseOrderItemId}.");
            }

            var itemReference = item.ExternalData.GetOrDefault(key);

            return itemReference == null ? null : itemReference.Data;
        }

        /// <summary>
        /// Copies an item's external data into a key-to-data dictionary, optionally only public
        /// entries. For example, entries a (public) and b (not public) give {a} when isPublicOnly
        /// is true and {a, b} when false.
        /// </summary>
        private static IReadOnlyDictionary<string, string> GetKitchenOrderItemAllExternalData(
            Brarovo.CashServer.Services.Data.Kitchen.IKitchenOrder order, Guid baseOrderItemId, bool isPublicOnly)
        {
            var item = order.Items
                .SelectMany(i => i.WithAllChildren())
                .SingleOrDefault(i => i.BaseOrderItemId == baseOrderItemId);
            if (item == null)
            {
                throw new ArgumentException(
                    $"Kitchen order {order.Id} does not have item with baseOrderItemId {baseOrderItemId}.");
            }

            if (!isPublicOnly)
            {
                // The dictionary holds only the Data strings; the public flags are dropped from
                // the result.
                return item.ExternalData.ToDictionary(k => k.Key, v => v.Value.Data);
            }

            return item.ExternalData.Where(i => i.Value.IsPublic).ToDictionary(k => k.Key, v => v.Value.Data);
        }

        /// <summary>
        /// Same projection as for items, applied to the kitchen order's own external data.
        /// </summary>
        private static IReadOnlyDictionary<string, string> GetKitchenOrderAllExternalData(
            Brarovo.CashServer.Services.Data.Kitchen.IKitchenOrder order, bool isPublicOnly)
        {
            if (!isPublicOnly)
            {
                return order.ExternalData.ToDictionary(k => k.Key, v => v.Value.Data);
            }

            return order.ExternalData.Where(i => i.Value.IsPublic).ToDictionary(k => k.Key, v => v.Value.Data);
        }

        /// <summary>
        /// Returns whatever the user's TryGetWaiterTeam extension yields.
        /// </summary>
        private static Brarovo.CashServer.Services.Data.IWaiterTeam TryGetWaiterTeamForUser(Brarovo.CashServer.Services.Data.IUser user)
        {
            return user.TryGetWaiterTeam();
        }

        /// <summary>
        /// Sets the tab name on an external kitchen order that has at least one item; allowed only
        /// when the current terminal group is in tab mode.
        /// </summary>
        private static void AddOrUpdateKitchenOrderTab(Brarovo.CashServer.Services.Data.Kitchen.IKitchenOrder order, string tabName)
        {
            if (order == null)
            {
                throw new ArgumentNullException(nameof(order));
            }

            // The tab mode check comes before the name check, so a group not in tab mode fails
            // here regardless of the name; the group name goes into the message.
            if (!Services.Config.Group.Current.IsTabMode)
            {
                throw new ConstraintViolationException("Marking order as a tab supported only in tab mode. Check tab mode for terminals group \"{0}\".",
                    Services.Config.Group.Current.Name);
            }
            // The tab name is limited by the maximum guest name length.
            EditSessionWriter.PrecheckStringPropertyConstraints(tabName, nameof(tabName), true, CommonConstants.MaxGuestNameLength);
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
                Services.Kitchen.ChangeTabOfKitchenOrder(order.Id, tabName);
            }
            catch (Exception e)
            {
                throw new ExternalOperationFailedException($"Could not add or update kitchen order {order.Id} tab: {e.Message}");
            }
        }

        /// <summary>
        /// Clears the tab by passing null as the new tab name. Unlike setting a tab, this does not
        /// check tab mode.
        /// </summary>
        private static void DeleteKitchenOrderTab(Brarovo.CashServer.Services.Data.Kitchen.IKitchenOrder order)
        {
            if (order == null)
            {
                throw new ArgumentNullException(nameof(order));
            }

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
                Services.Kitchen.ChangeTabOfKitchenOrder(order.Id, null);
            }
            catch (Exception e)
            {
                throw new ExternalOperationFailedException($"Could not delete tab from the kitchen order {order.Id}: {e.Message}");
            }
        }

        /// <summary>
        /// Moves the group's main terminal role to a standby terminal, under the standby terminals
        /// license, and logs the switch as a warning with the user's name.
        /// </summary>
        private static void ChangeGroupMainTerminal(Brarovo.CashServer.Services.Data.IUser user, Brarovo.CashServer.Services.Data.ITerminal newMainTerminal)
        {
            if (!Services.MainCash.HasStandbyTerminals)
            {
                throw new LicenseRestrictionException("You need license module 'StandbyTerminals' to use this operation");
            }
            var group = Services.Config.Group.Current;
            // The target must already be one of the current group's standby terminals.
            if (!group.StandbyTerminals.Contains(newMainTerminal))
            {
                throw new ArgumentException("New main terminal must be in list of standby terminals.");
            }

            var newMainAgentId = newMainTerminal.AgentId;
            // With no current main cash agent this is null, so any new agent id compares as
            // different.
            var oldMainAgentId = Services.MainCash.MainCashAgent?.Id;

            if (newMainAgentId == oldMainAgentId)
            {
                throw new ArgumentException("New main terminal must be different from the current one.");
            }

            Log.Warn($"User {user.Name} changing group {group.Name} main terminal to {newMainTerminal.ComputerName}.");

            // The current main terminal and the new one are both passed together with the
            // converted group and the acting user.
            Services.MainCash.ChangeMainTerminal(group.ConvertTo(), group.MainTerminal, newMainTerminal, user);
        }

        /// <summary>
        /// Returns the sections of the local terminal as a list, taken once from the local devices
        /// service.
        /// </summary>
        private static IReadOnlyList<Brarovo.CashServer.Services.Data.IRestaurantSection> GetHostTerminalRestaurantSections()
        {
            return
                Services.LocalDevices.GetSectionsForLocalTerminal().ToList();
        }
    }
}
