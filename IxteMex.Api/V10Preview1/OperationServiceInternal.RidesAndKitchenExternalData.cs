/*
 * Private helpers that let plugin-facing API operations change delivery rides and kitchen orders
 * and read related terminal-group data. Ride edits find the delivery order by ride id, take the
 * order's lock through GetLockSilent and CheckLock, change it through a builder, and save with the
 * locked objects. Kitchen order and item edits validate their arguments in the API layer, delegate
 * to ServiceFactory.Instance.Kitchen, and turn any failure into ExternalOperationFailedException
 * carrying the inner message. Reads go straight to the entities' ExternalData dictionaries and
 * return null or empty results rather than throwing for missing keys. The remaining helpers handle
 * tabs, switching the group main terminal, and listing restaurant sections and tables.
 */
extern alias IxteMexApiV10Preview1;
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.CashServer.Services.Data.Kitchen;
using Brarovo.CashServer.Services.Extensions;
using IxteMex.Api.V10Preview1.Editors;
using IxteMex.Api.V10Preview1.Extensions;
using DictionaryHelper = Brarovo.Framework.Common.DictionaryHelper;
using IxteMexApiV10Preview1::IxteMex.Api.Exceptions;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.EntityBuilders.Deliveries;
using Brarovo.CashServer.Services.Data.LockInfo;
using IxteMex.Api.Extensions;
using Brarovo.Framework.Common;
using Brarovo.CashServer.Services;
using ExternalDataItem = IxteMexApiV10Preview1::IxteMex.Api.Data.Common.ExternalDataItem;
using RoutePointVisitInfo = IxteMexApiV10Preview1::IxteMex.Api.Data.Brd.RoutePointVisitInfo;

namespace IxteMex.Api.V10Preview1
{
	using IxteMexApiV10Preview1::IxteMex.Api;
	using IxteMexApiV10Preview1::IxteMex.Api.V10Preview1;
    internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal
    {
        /// <summary>
        /// Присваивает заказу доставки новые данные о курьере соответствующей интегрированной службы доставки.
        /// </summary>
        /// <param name="orderBuilder">Построитель заказа доставки.</param>
        /// <param name="newCourier">Новые данные о курьере.</param>
        /// <param name="authUser">Учетная запись пользователя, вносящего изменения.</param>
        /// <returns>Был ли заказ в результате вызова этого метода изменен.</returns>
        private bool SetExternalCourierServiceData(IDeliveryOrderBuilder orderBuilder, ExternalCourier newCourier, IUser authUser)
        {
            // The ride is needed only for the log messages, but a delivery with no current ride is
            // treated as an invalid state and rejected before anything is compared or written.
            var ride = orderBuilder.Delivery.CurrentRide;
            if (ride == null)
                throw new InvalidOperationException("Delivery ride can't be null when ECS courier is assigned to the delivery.");

            var oldCourier = orderBuilder.Delivery.ExternalCourierServiceData?.Courier;
            // When the == comparison of ExternalCourier reports a match, nothing is written and
            // false tells the caller that the order was not changed. This includes the case where
            // both the old and the new courier are null.
            if (newCourier == oldCourier)
            {
                Log.Debug($"Plugin '{plugin.Name}' passed new ECS courier data of a ride with id = '{ride.Id}' of a delivery order " +
                    $"#'{orderBuilder.Number} {orderBuilder.Id}', which matched current ECS courier. Changes were not applied.");
                return false;
            }

            // The new service data keeps the current service's id and name and replaces only the
            // courier. The other fields of the service object are passed as null.
            var service = orderBuilder.Delivery.ExternalCourierServiceData.Service;
            var ecsData = new ExternalCourierServiceData(
                new ExternalCourierService(service.Id, service.Name, null, null, true, null, null),
                newCourier);
            // The change is applied to the builder the caller passed in, and true is returned so
            // the caller knows the order now differs.
            ServiceFactory.Instance.Deliveries.SetExternalCourierServiceData(orderBuilder, ecsData, authUser);

            Log.Debug($"ECS courier data of a ride with id = '{ride.Id}' of a delivery order #'" 
                + $"{orderBuilder.Number} {orderBuilder.Id}' changed by plugin '{plugin.Name}'." 
                + $" Name: from '{oldCourier?.Name}' to '{newCourier?.Name}', phone: " 
                + $"from '{oldCourier?.Phone}' to '{newCourier?.Phone}', comment: from '{oldCourier?.Comment}'" 
                + $" to '{newCourier?.Comment}'.");

            return true;
        }

        private void ChangeRideExternalId(Guid rideId, string externalId)
        {
            // The lookup runs before the externalId check, so an unknown ride id is reported even
            // when externalId would also fail validation.
            var delivery = Services.Deliveries.TryGetDeliveryByRideId(rideId);
            if (delivery == null)
                throw new InvalidOperationException($"There's no delivery order related to a ride with Id {rideId}.");

            // As V10 checks its string arguments: no null/empty check, at most 255 characters.
            EditSessionWriter.PrecheckStringPropertyConstraints(
                externalId,
                nameof(externalId),
                false,
                255);

            // The builder is created and saved only inside this block, so the save happens while
            // the delivery order's lock is held. The lock holder is disposed even if Save throws.
            using (var lockHolder = GetLockSilent(delivery))
            {
                CheckLock(lockHolder);

                var orderBuilder = delivery.CreateBuilder();
                orderBuilder.Delivery.CurrentRide.SetExternalId(externalId);

                // Passing the locked objects lets the save run under the same lock that was
                // acquired above.
                orderBuilder.ToBaseOrder().Save(lockHolder.LockedObjects);
            }
        }

        private void ChangeRideRoutePointVisitInfo(Guid rideId, RoutePointVisitInfo sourceInfo, RoutePointVisitInfo destinationInfo)
        {
            // Both visit infos are required and are checked before any lookup, so a null argument
            // never reaches the delivery order.
            if (sourceInfo == null)
                throw new ArgumentNullException(nameof(sourceInfo));
            if (destinationInfo == null)
                throw new ArgumentNullException(nameof(destinationInfo));

            var delivery = Services.Deliveries.TryGetDeliveryByRideId(rideId);
            // A missing delivery order is reported as EntityNotFoundException naming the API Ride
            // type and the ride id. ChangeRideExternalId reports the same case with
            // InvalidOperationException instead.
            if (delivery == null)
                throw new EntityNotFoundException(rideId, typeof(IxteMexApiV10Preview1::IxteMex.Api.Data.Brd.Ride));

            var orderBuilder = delivery.CreateBuilder();

            // The old values are captured before the change and used only in the log message. They
            // are null when the delivery has no current ride.
            var oldSourceInfo = orderBuilder.Delivery.CurrentRide?.SourcePointVisitInfo;
            var oldDestinationInfo = orderBuilder.Delivery.CurrentRide?.DestinationPointVisitInfo;

            // The API visit infos are converted to the cash-server form before the lock is taken,
            // so a conversion error leaves the order untouched.
            var newSourceInfo = RideVisitInfoExtensions.ConvertToCashServer(sourceInfo);
            var newDestinationInfo = RideVisitInfoExtensions.ConvertToCashServer(destinationInfo);

            using (var lockHolder = GetLockSilent(delivery))
            {
                CheckLock(lockHolder);

                // If the delivery has no current ride, the ?. skips the update, but the order is
                // still saved.
                orderBuilder.Delivery.CurrentRide?.SetRoutPointInfo(newSourceInfo, newDestinationInfo);

                orderBuilder.ToBaseOrder().Save(lockHolder.LockedObjects);
            }

            // Logging runs after the using block, so a message is written only when Save returned
            // without throwing. It mixes the old cash-server values with the converted new ones.
            Log.Debug($"Route points visit info of a ride with id = '{rideId}' of a delivery order #'"
                            + $"{delivery.Number} {delivery.Id}' changed by plugin '{plugin.Name}'"
                            + $" from 'Source = {oldSourceInfo}, Destination = {oldDestinationInfo}'"
                            + $"{Environment.NewLine}" // разрыв строки нужен для того, чтобы сообщения в логе не записывались в одну строку
                            + $" to 'NewSource = {newSourceInfo}, NewDestination = {newDestinationInfo}'.");
        }

        private static IxteMexApiV10Preview1::IxteMex.Api.Data.Brd.Ride TryGetRideByDeliveryOrderId(Guid orderId)
        {
            // Returns null instead of throwing when the id does not resolve to a delivery order
            // entity or the delivery has no current ride.
            var delivery = Services.FrontEntities.TryGet<IDeliveryOrderEntity>(orderId);
            if (delivery == null)
                return null;

            var ride = delivery.Delivery.CurrentRide;
            if (ride == null)
                return null;

            // The API ride is built from the current ride's fields, with the status mapped by
            // ToApiRideStatus. OrderId and Revision come from the delivery order itself, using its
            // LocalRevision.
            var domainRide = new IxteMexApiV10Preview1::IxteMex.Api.Data.Brd.Ride(ride.Id)
            {
                EcsId = ride.ExternalCourierServiceId,
                DeliveryOfferId = ride.DeliveryOfferId,
                OrderId = delivery.Id,
                ExternalId = ride.ExternalId,
                Status = ride.Status.ToApiRideStatus(),
                StatusDetails = ride.StatusDetails,
                Revision = delivery.LocalRevision
            };
            return domainRide;
        }

        // Kitchen order

        private static void AddOrUpdateKitchevaldeNexternalData(
            IKitchenOrder order, string key, ExternalDataItem externalDataItem)
        {
            // The key is checked for null or empty and limited to 256 characters. The API item is
            // copied into the cash-server ExternalDataItem, keeping IsPublic and Value.
            if (order == null)
                throw new ArgumentNullException(nameof(order));
            EditSessionWriter.PrecheckStringPropertyConstraints(key, nameof(key), true, 256);
            if (externalDataItem == null)
                throw new ArgumentNullException(nameof(externalDataItem));

            // Any exception from the kitchen service, including its own argument errors, is
            // rethrown as ExternalOperationFailedException built from the message alone, so
            // callers see one exception type.
            try
            {
                ServiceFactory.Instance.Kitchen.AddOrUpdateKitchevaldeNexternalData(
                    order.Id,
                    key,
                    new Brarovo.CashServer.Services.Data.ExternalDataItem(
                        externalDataItem.IsPublic,
                        externalDataItem.Value));
            }
            catch (Exception ex)
            {
                throw new ExternalOperationFailedException($"Could not update external data of the kitchen order {order.Id}: {ex.Message}");
            }
        }

        private static void AddOrUpdateKitchevaldeNexternalData(
            Guid kitchenOrderId, string key, ExternalDataItem externalDataItem)
        {
            // Resolves the kitchen order by id and then delegates, so all validation and error
            // wrapping stay in the overload that takes the order.
            var kitchenOrder = Services.FrontEntities.Get<IKitchenOrder>(kitchenOrderId);
            AddOrUpdateKitchevaldeNexternalData(kitchenOrder, key, externalDataItem);
        }

        private static void DeleteKitchevaldeNexternalData(
            IKitchenOrder order, string key)
        {
            if (order == null)
                throw new ArgumentNullException(nameof(order));
            // Only null is rejected here. An empty or over-long key is not prechecked, unlike the
            // add path.
            if (key == null)
                throw new ArgumentNullException(nameof(key));

            try
            {
                ServiceFactory.Instance.Kitchen.DeleteKitchevaldeNexternalData(order.Id, key);
            }
            catch (Exception ex)
            {
                throw new ExternalOperationFailedException($"Could not delete external data of the kitchen order {order.Id}: {ex.Message}");
            }
        }

        private static string TryGetKitchevaldeNexternalDataByKey(
            IKitchenOrder order, string key)
        {
            if (key == null)
                throw new ArgumentNullException(nameof(key));

            // The ?. turns a missing entry into null, so an absent key returns null rather than
            // throwing.
            return DictionaryHelper.GetOrDefault(order.ExternalData, key)?.Data;
        }

        private static string TryGetKitchevaldeNexternalDataByKey(
            Guid kitchenOrderId, string key)
        {
            // Resolves the order by id and reuses the overload that takes the order.
            var order = Services.FrontEntities.Get<IKitchenOrder>(kitchenOrderId);
            return TryGetKitchevaldeNexternalDataByKey(order, key);
        }

        // Kitchen order item

        private static void AddOrUpdateKitchenOrderItemExternalData(
            IKitchenOrder order,
            Guid baseOrderItemId, string key, ExternalDataItem externalDataItem)
        {
            if (order == null)
                throw new ArgumentNullException(nameof(order));
            // An empty Guid counts as a missing item id and is reported as ArgumentNullException.
            if (baseOrderItemId == Guid.Empty)
                throw new ArgumentNullException(nameof(baseOrderItemId));
            if (externalDataItem == null)
                throw new ArgumentNullException(nameof(externalDataItem));

            EditSessionWriter.PrecheckStringPropertyConstraints(key, nameof(key), true, 256);

            // Items are flattened with WithAllChildren, so nested child items are searched as well
            // as top-level ones. SingleOrDefault throws if two items in the tree share the same
            // BaseOrderItemId. For example, a top-level item with two children gives three
            // candidates.
            var orderItem = order.Items.SelectMany(i => i.WithAllChildren()).SingleOrDefault(
                i => i.BaseOrderItemId == baseOrderItemId);
            if (orderItem == null)
                throw new ArgumentException(
                    $"Kitchen order {order.Id} does not have item with baseOrderItemId {baseOrderItemId}.");

            // Deleted items stay in the tree but their external data may not be changed. The read
            // helpers below do not apply this check.
            if (orderItem.Deleted)
            {
                throw new InvalidOperationException("Cannot change external data of deleted item.");
            }

            // Failures from the kitchen service are wrapped the same way as for the whole order,
            // naming the item's base order item id.
            try
            {
                ServiceFactory.Instance.Kitchen.AddOrUpdateKitchenOrderItemExternalData(
                    order.Id,
                    baseOrderItemId,
                    key,
                    new Brarovo.CashServer.Services.Data.ExternalDataItem(
                        externalDataItem.IsPublic,
                        externalDataItem.Value));
            }
            catch (Exception ex)
            {
                throw new ExternalOperationFailedException($"Could not update external data of the kitchen order item {baseOrderItemId}: {ex.Message}");
            }
        }

        private static void DeleteKitchenOrderItemExternalData(
            IKitchenOrder order, Guid baseOrderItemId, string key)
        {
            if (order == null)
                throw new ArgumentNullException(nameof(order));
            if (baseOrderItemId == Guid.Empty)
                throw new ArgumentNullException(nameof(baseOrderItemId));
            if (key == null)
                throw new ArgumentNullException(nameof(key));

            // Uses the same tree search and the same deleted-item rule as the add path, so both
            // paths reject the same items.
            var orderItem = order.Items.SelectMany(i => i.WithAllChildren()).SingleOrDefault(
                i => i.BaseOrderItemId == baseOrderItemId);
            if (orderItem == null)
                throw new ArgumentException(
                    $"Kitchen order {order.Id} does not have item with baseOrderItemId {baseOrderItemId}.");

            if (orderItem.Deleted)
            {
                throw new InvalidOperationException("Cannot change external data of deleted item.");
            }

            try
            {
                ServiceFactory.Instance.Kitchen.DeleteKitchenOrderItemExternalData(
                    order.Id,
                    baseOrderItemId,
                    key);
            }
            catch (Exception ex)
            {
                throw new ExternalOperationFailedException($"Could not delete external data of the kitchen item {baseOrderItemId}: {ex.Message}");
            }
        }

        private static string TryGetKitchenOrderItemExternalDataByKey(
            IKitchenOrder order, Guid baseOrderItemId, string key)
        {
            if (key == null)
                throw new ArgumentNullException(nameof(key));

            // A missing item throws ArgumentException, while a missing key on an existing item
            // returns null.
            var orderItem = order.Items.SelectMany(i => i.WithAllChildren()).SingleOrDefault(
                i => i.BaseOrderItemId == baseOrderItemId);
            if (orderItem == null)
                throw new ArgumentException(
                    $"Kitchen order {order.Id} does not have item with baseOrderItemId {baseOrderItemId}.");

            return DictionaryHelper.GetOrDefault(orderItem.ExternalData, key)?.Data;
        }

        private static IReadOnlyDictionary<string, string> GetKitchenOrderItemAllExternalData(
            IKitchenOrder order, Guid baseOrderItemId, bool isPublicOnly)
        {
            // This lookup has no deleted check, so external data of deleted items can still be
            // read.
            var orderItem = order.Items.SelectMany(i => i.WithAllChildren()).SingleOrDefault(
                i => i.BaseOrderItemId == baseOrderItemId);
            if (orderItem == null)
                throw new ArgumentException(
                    $"Kitchen order {order.Id} does not have item with baseOrderItemId {baseOrderItemId}.");

            // Values are flattened to their Data strings. For example, with entries a (public,
            // "1") and b (private, "2"), true yields {a: "1"} and false yields both entries.
            return isPublicOnly ?
                orderItem.ExternalData.Where(i => i.Value.IsPublic).ToDictionary(k => k.Key, v => v.Value.Data) :
                orderItem.ExternalData.ToDictionary(k => k.Key, v => v.Value.Data);
        }

        private static IReadOnlyDictionary<string, string> GetKitchenOrderAllExternalData(
            IKitchenOrder order, bool isPublicOnly)
        {
            // Applies the same public filter as the item version, but to the order's own
            // ExternalData. Item data is not included.
            return isPublicOnly ?
                order.ExternalData.Where(i => i.Value.IsPublic).ToDictionary(k => k.Key, v => v.Value.Data) :
                order.ExternalData.ToDictionary(k => k.Key, v => v.Value.Data);
        }

        private static IWaiterTeam TryGetWaiterTeamForUser(IUser user)
        {
            // Returns whatever TryGetWaiterTeam gives for the user, with no extra handling.
            return user.TryGetWaiterTeam();
        }

        private static void AddOrUpdateKitchenOrderTab(IKitchenOrder order, string tabName)
        {
            if (order == null)
                throw new ArgumentNullException(nameof(order));
            // Tabs are only allowed when the current terminal group is in tab mode. The group name
            // is passed as the format argument of the message.
            if (!ServiceFactory.Instance.Config.Group.Current.IsTabMode)
            {
                throw new ConstraintViolationException(
                    "Marking order as a tab supported only in tab mode. Check tab mode for terminals group \"{0}\".",
                    ServiceFactory.Instance.Config.Group.Current.Name);
            }
            // The tab name must be non-empty and no longer than the maximum guest name length.
            EditSessionWriter.PrecheckStringPropertyConstraints(tabName, nameof(tabName), true, CommonConstants.MaxGuestNameLength);


            // Only external orders with at least one item can be given a tab. Deleting a tab
            // enforces the same two rules.
            if (!order.IsExternal)
                throw new ArgumentException($"order {order.Id} must be external");

            if (!order.Items.Any()) // check if order has at least one item
                throw new InvalidOperationException($"Order {order.Id} has no items.");

            try
            {
                // Adding and updating both go through ChangeTabOfKitchenOrder. The delete helper
                // calls it with null.
                ServiceFactory.Instance.Kitchen.ChangeTabOfKitchenOrder(order.Id, tabName);
            }
            catch (Exception ex)
            {
                throw new ExternalOperationFailedException($"Could not add or update kitchen order {order.Id} tab: {ex.Message}");
            }
        }

        private static void DeleteKitchenOrderTab(IKitchenOrder order)
        {
            if (order == null) throw new ArgumentNullException(nameof(order));

            if (!order.IsExternal)
                throw new ArgumentException($"order {order.Id} must be external");

            if (!order.Items.Any()) // check if order has at least one item
                throw new InvalidOperationException($"Order {order.Id} has no items.");

            try
            {
                // A null tab name clears the tab. There is no tab-mode check on this path, so a
                // tab can be cleared in any mode.
                ServiceFactory.Instance.Kitchen.ChangeTabOfKitchenOrder(order.Id, null);
            }
            catch (Exception ex)
            {
                throw new ExternalOperationFailedException($"Could not delete tab from the kitchen order {order.Id}: {ex.Message}");
            }
        }

        private static void ChangeGroupMainTerminal(IUser user, ITerminal newMainTerminal)
        {
            // The license check runs first, so none of the terminal validations run without the
            // StandbyTerminals module.
            if (!Services.MainCash.HasStandbyTerminals)
            {
                throw new LicenseRestrictionException("You need license module 'StandbyTerminals' to use this operation");
            }

            var group = Services.Config.Group.Current;

            // The target must already be one of the group's standby terminals.
            if (!group.StandbyTerminals.Contains(newMainTerminal))
            {
                throw new ArgumentException("New main terminal must be in list of standby terminals.");
            }

            // The terminals are compared by agent id against the current main cash agent, so
            // picking the current main terminal is rejected.
            var agentId = newMainTerminal.AgentId;
            if (agentId == Services.MainCash.MainCashAgent?.Id)
            {
                throw new ArgumentException("New main terminal must be different from the current one.");
            }

            // Written at warning level, before the switch is requested, so the attempt is recorded
            // even if ChangeMainTerminal fails.
            Log.Warn($"User {user.Name} changing group {group.Name} main terminal to {newMainTerminal.ComputerName}.");

            // Receives both the group's current main terminal and the new one, together with the
            // acting user.
            Services.MainCash.ChangeMainTerminal(group.ConvertTo(), group.MainTerminal, newMainTerminal, user);
        }

        private static IReadOnlyList<IRestaurantSection> GetHostTerminalRestaurantSections()
        {
            // ToList copies the sections into a list, so callers get a fixed snapshot rather than
            // a lazy sequence.
            return ServiceFactory.Instance.LocalDevices.GetSectionsForLocalTerminal().ToList();
        }

        private static IReadOnlyList<ITable> GetRestaurantSectionTables(IRestaurantSection section)
        {
            // The section's tables are copied into a new list in the same way.
            return section.Tables.ToList();
        }
    }
}
