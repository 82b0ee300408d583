/*
 * Private helpers of the plugin-facing operation service. They validate arguments, look up
 * front-side entities (delivery and kitchen orders, users, terminals) and forward the work to
 * cash-server services reached through Services or ServiceFactory.Instance. Most failures from
 * those services are caught and rethrown as ExternalOperationFailedException carrying only the
 * original message. The ride change is the only path that takes a lock and saves an order itself.
 * Custom-data calls are scoped to the calling plugin's module id, so plugins cannot see each
 * other's entries.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.CashServer.Services.Data.Kitchen;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.EntityBuilders.Deliveries;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Data;
using Brarovo.Framework.Common;
using Brarovo.Framework.Data;
using IxteMex.Api.Data.Brd;
using IxteMex.Api.Data.Common;
using IxteMex.Api.Data.Users;
using IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using IxteMex.Api.V10.Editors;
using IxteMex.Api.V10.Extensions;
using ExternalDataItem = IxteMex.Api.Data.Common.ExternalDataItem;
using Ride = IxteMex.Api.Data.Brd.Ride;
using RoutePointVisitInfo = IxteMex.Api.Data.Brd.RoutePointVisitInfo;
using UserSessionInfo = IxteMex.Api.Data.Users.UserSessionInfo;

namespace IxteMex.Api.V10
{
    /// <summary>
    /// Представляет внутрянние методы операций
    /// </summary>
    internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal
    {
        #region ride methods

        /// <summary>
        /// Replaces the source and destination visit info of the delivery's current ride. Both
        /// arguments are required, and an unknown ride id is reported as a missing Ride rather than
        /// a missing order.
        /// </summary>
        private void ChangeRideRoutePointVisitInfo(Guid rideId, RoutePointVisitInfo sourceInfo, RoutePointVisitInfo destinationInfo)
        {
            if (sourceInfo == null)
                throw new ArgumentNullException("sourceInfo");

            if (destinationInfo == null)
                throw new ArgumentNullException("destinationInfo");

            var deliveryOrder = Services.Deliveries.TryGetDeliveryByRideId(rideId);
            if (deliveryOrder == null)
                throw new EntityNotFoundException(rideId, typeof(Ride));

            var deliveryOrderBuilder = deliveryOrder.CreateBuilder();

            // The old values are read before the change so they can be logged afterwards; both are
            // null when the delivery has no current ride.
            var oldSource = deliveryOrderBuilder.Delivery.CurrentRide?.SourcePointVisitInfo;
            var oldDestination = deliveryOrderBuilder.Delivery.CurrentRide?.DestinationPointVisitInfo;

            // Conversion runs before the lock is taken, so a conversion failure leaves nothing
            // locked or modified.
            var newSource = sourceInfo.ConvertToCashServer();
            var newDestination = destinationInfo.ConvertToCashServer();

            // GetLockSilent obtains the lock, and CheckLock then verifies it before any change is
            // made. The holder is disposed at the end of the using block, after the save.
            using (var implicitLockHolder = GetLockSilent(new ILockable[] { deliveryOrder }))
            {
                CheckLock(implicitLockHolder);

                // With no current ride the null-conditional skips the update, but the order is
                // still saved below.
                deliveryOrderBuilder.Delivery.CurrentRide?.SetRoutPointInfo(newSource, newDestination);

                // The save receives the objects held by this lock, which ties the write to the
                // lock taken above.
                deliveryOrderBuilder.ToBaseOrder().Save(implicitLockHolder.LockedObjects);
            }

            // Logged only after a successful save; an exception inside the using block skips this
            // line.
            Log.Debug(string.Format("Route points visit info of a ride with id = '{0}' of a delivery order #'{1} {2}' changed by plugin '{3}'",
                rideId, deliveryOrder.Number, deliveryOrder.Id, plugin.Name)
                    + string.Format(" from 'Source = {0}, Destination = {1}'", oldSource, oldDestination)
                    + Environment.NewLine
                    + string.Format(" to 'NewSource = {0}, NewDestination = {1}'.", newSource, newDestination));
        }

        /// <summary>
        /// Builds an API Ride snapshot from the delivery order's current ride. It returns null when
        /// the id is not a delivery order or the order has no current ride.
        /// </summary>
        private static Ride TryGetRideByDeliveryOrderId(Guid orderId)
        {
            var order = Services.FrontEntities.TryGet<IDeliveryOrderEntity>(orderId);
            if (order == null)
                return null;

            var ride = order.Delivery.CurrentRide;
            if (ride == null)
                return null;

            // Revision is the order's LocalRevision, not a ride-specific value, so any change to
            // the order changes it.
            var result = new Ride(ride.Id)
            {
                EcsId = ride.ExternalCourierServiceId,
                DeliveryOfferId = ride.DeliveryOfferId,
                OrderId = order.Id,
                ExternalId = ride.ExternalId,
                Status = ride.Status.ToApiRideStatus(),
                StatusDetails = ride.StatusDetails,
                Revision = order.LocalRevision
            };

            return result;
        }

        #endregion

        #region External data

        /// <summary>
        /// Adds a key or overwrites its value in the kitchen order's external data. The key is
        /// checked against a 256-character limit before the call.
        /// </summary>
        private static void AddOrUpdateKitchevaldeNexternalData(IKitchenOrder order, string key, ExternalDataItem externalDataItem)
        {
            if (order == null)
                throw new ArgumentNullException("order");

            EditSessionWriter.PrecheckStringPropertyConstraints(key, "key", true, 256);

            if (externalDataItem == null)
                throw new ArgumentNullException("externalDataItem");

            try
            {
                // The API item is copied into the cash-server ExternalDataItem type, carrying only
                // IsPublic and Value.
                ServiceFactory.Instance.Kitchen.AddOrUpdateKitchevaldeNexternalData(order.Id, key, new Brarovo.CashServer.Services.Data.ExternalDataItem(externalDataItem.IsPublic, externalDataItem.Value));
            }
            catch (Exception e)
            {
                // Any failure from the kitchen service is rethrown with only its message; the
                // original exception is not attached as inner.
                throw new ExternalOperationFailedException(string.Format("Could not update external data of the kitchen order {0}: {1}", order.Id, e.Message));
            }
        }

        /// <summary>
        /// Resolves the order with Get and then delegates to the overload above, which performs all
        /// validation.
        /// </summary>
        private static void AddOrUpdateKitchevaldeNexternalData(Guid kitchenOrderId, string key, ExternalDataItem externalDataItem)
        {
            AddOrUpdateKitchevaldeNexternalData(Services.FrontEntities.Get<IKitchenOrder>(kitchenOrderId), key, externalDataItem);
        }

        /// <summary>
        /// Unlike the add path, the key is only null-checked here, with no length check.
        /// </summary>
        private static void DeleteKitchevaldeNexternalData(IKitchenOrder order, string key)
        {
            if (order == null)
                throw new ArgumentNullException("order");

            if (key == null)
                throw new ArgumentNullException("key");

            try
            {
                ServiceFactory.Instance.Kitchen.DeleteKitchevaldeNexternalData(order.Id, key);
            }
            catch (Exception e)
            {
                throw new ExternalOperationFailedException(string.Format("Could not delete external data of the kitchen order {0}: {1}", order.Id, e.Message));
            }
        }

        /// <summary>
        /// A read works on the order already held in memory rather than going through the kitchen
        /// service. It returns null when the key is absent.
        /// </summary>
        private static string TryGetKitchevaldeNexternalDataByKey(IKitchenOrder order, string key)
        {
            if (key == null)
                throw new ArgumentNullException("key");

            return order.ExternalData.GetOrDefault(key)?.Data;
        }

        /// <summary>
        /// Resolves the order by id and reuses the overload above.
        /// </summary>
        private static string TryGetKitchevaldeNexternalDataByKey(Guid kitchenOrderId, string key)
        {
            return TryGetKitchevaldeNexternalDataByKey(Services.FrontEntities.Get<IKitchenOrder>(kitchenOrderId), key);
        }

        /// <summary>
        /// Same as the order-level add, but it targets one item, which may be nested at any depth
        /// among the child items.
        /// </summary>
        private static void AddOrUpdateKitchenOrderItemExternalData(IKitchenOrder order, Guid baseOrderItemId, string key, ExternalDataItem externalDataItem)
        {
            if (order == null)
                throw new ArgumentNullException("order");

            // An empty id is rejected with ArgumentNullException, the same exception type used for
            // null references.
            if(baseOrderItemId == Guid.Empty)
                throw new ArgumentNullException("baseOrderItemId");

            if (externalDataItem == null)
                throw new ArgumentNullException("externalDataItem");

            EditSessionWriter.PrecheckStringPropertyConstraints(key, "key", true, 256);

            // Items are flattened together with all their children. SingleOrDefault throws
            // InvalidOperationException if two items share the same BaseOrderItemId.
            var item = order.Items.SelectMany(i => i.WithAllChildren()).SingleOrDefault(i => i.BaseOrderItemId == baseOrderItemId);

            if (item == null)
                throw new ArgumentException(string.Format("Kitchen order {0} does not have item with baseOrderItemId {1}.", order.Id, baseOrderItemId));

            // Deleted items can still be read below, but their external data cannot be written.
            if (item.Deleted)
                throw new InvalidOperationException("Cannot change external data of deleted item.");

            try
            {
                ServiceFactory.Instance.Kitchen.AddOrUpdateKitchenOrderItemExternalData(order.Id, baseOrderItemId, key, new Brarovo.CashServer.Services.Data.ExternalDataItem(externalDataItem.IsPublic, externalDataItem.Value));
            }
            catch (Exception e)
            {
                throw new ExternalOperationFailedException(string.Format("Could not update external data of the kitchen order item {0}: {1}", baseOrderItemId, e.Message));
            }
        }

        /// <summary>
        /// Runs the same item lookup and deleted-item check as the add path; only the key is
        /// null-checked.
        /// </summary>
        private static void DeleteKitchenOrderItemExternalData(IKitchenOrder order, Guid baseOrderItemId, string key)
        {
            if (order == null)
                throw new ArgumentNullException("order");

            if (baseOrderItemId == Guid.Empty)
                throw new ArgumentNullException("baseOrderItemId");

            if (key == null)
                throw new ArgumentNullException("key");

            var item = order.Items.SelectMany(i => i.WithAllChildren()).SingleOrDefault(i => i.BaseOrderItemId == baseOrderItemId);

            if (item == null)
                throw new ArgumentException(string.Format("Kitchen order {0} does not have item with baseOrderItemId {1}.", order.Id, baseOrderItemId));

            if (item.Deleted)
                throw new InvalidOperationException("Cannot change external data of deleted item.");

            try
            {
                ServiceFactory.Instance.Kitchen.DeleteKitchenOrderItemExternalData(order.Id, baseOrderItemId, key);
            }
            catch (Exception e)
            {
                throw new ExternalOperationFailedException(string.Format("Could not delete external data of the kitchen item {0}: {1}", baseOrderItemId, e.Message));
            }
        }

        /// <summary>
        /// Unlike the write paths, the read does not check the Deleted flag or reject an empty item
        /// id. An empty id simply finds no item and ends in the ArgumentException.
        /// </summary>
        private static string TryGetKitchenOrderItemExternalDataByKey(IKitchenOrder order, Guid baseOrderItemId, string key)
        {
            if(key == null)
                throw new ArgumentNullException("key");

            var item = order.Items.SelectMany(i => i.WithAllChildren()).SingleOrDefault(i => i.BaseOrderItemId == baseOrderItemId);

            if (item == null)
                throw new ArgumentException(string.Format("Kitchen order {0} does not have item with baseOrderItemId {1}.", order.Id, baseOrderItemId));

            return item.ExternalData.GetOrDefault(key)?.Data;
        }

        /// <summary>
        /// Returns a new dictionary of key to data for one item. When isPublicOnly is true, entries
        /// whose IsPublic is false are dropped; the item must exist.
        /// </summary>
        private static IReadOnlyDictionary<string, string> GetKitchenOrderItemAllExternalData(IKitchenOrder order, Guid baseOrderItemId, bool isPublicOnly)
        {
            var item = order.Items.SelectMany(i => i.WithAllChildren()).SingleOrDefault(i => i.BaseOrderItemId == baseOrderItemId);
            if (item == null)
                throw new ArgumentException(string.Format("Kitchen order {0} does not have item with baseOrderItemId {1}.", order.Id, baseOrderItemId));

            if (!isPublicOnly)
                return item.ExternalData.ToDictionary(k => k.Key, v => v.Value.Data);

            return item.ExternalData.Where(i => i.Value.IsPublic).ToDictionary(k => k.Key, v => v.Value.Data);
        }

        /// <summary>
        /// Order-level counterpart of the item version; an order with no external data yields an
        /// empty dictionary.
        /// </summary>
        private static IReadOnlyDictionary<string, string> GetKitchenOrderAllExternalData(IKitchenOrder order, bool isPublicOnly)
        {
            if (!isPublicOnly)
                return order.ExternalData.ToDictionary(k => k.Key, v => v.Value.Data);
            return order.ExternalData.Where(i => i.Value.IsPublic).ToDictionary(k => k.Key, v => v.Value.Data);
        }

        #endregion

        #region kitchen

        /// <summary>
        /// Thin wrapper over the TryGetWaiterTeam extension for the given user.
        /// </summary>
        private static IWaiterTeam TryGetWaiterTeamForUser(IUser user)
        {
            return user.TryGetWaiterTeam();
        }

        /// <summary>
        /// Sets the tab name of an external kitchen order. It is allowed only when the current
        /// terminal group runs in tab mode.
        /// </summary>
        private static void AddOrUpdateKitchenOrderTab(IKitchenOrder order, string tabName)
        {
            if (order == null)
                throw new ArgumentNullException("order");

            if(!ServiceFactory.Instance.Config.Group.Current.IsTabMode)
                throw new ConstraintViolationException("Marking order as a tab supported only in tab mode. Check tab mode for terminals group \"{0}\".",
                    new object[] {ServiceFactory.Instance.Config.Group.Current.Name});

            // The tab name length is bounded by the guest name limit from CommonConstants.
            EditSessionWriter.PrecheckStringPropertyConstraints(tabName, nameof(tabName), true, CommonConstants.MaxGuestNameLength);

            if(!order.IsExternal)
                throw new ArgumentException($"order {order.Id} must be external");

            // An order with no items is refused before the kitchen service is called.
            if (!order.Items.Any())
                throw new InvalidOperationException($"Order {order.Id} has no items.");
            try
            {
                ServiceFactory.Instance.Kitchen.ChangeTabOfKitchenOrder(order.Id, tabName);
            }
            catch (Exception e)
            {
                throw new ExternalOperationFailedException(string.Format("Could not add or update kitchen order {0} tab: {1}", order.Id, e.Message));
            }
        }

        /// <summary>
        /// Removes a tab by passing null as the tab name to the same service call used for setting
        /// it. It applies the same external and non-empty checks but no tab-mode check.
        /// </summary>
        private static void DeleteKitchenOrderTab(IKitchenOrder order)
        {
            if (order == null)
                throw new ArgumentNullException("order");

            if (!order.IsExternal)
                throw new ArgumentException($"order {order.Id} must be external");

            if (!order.Items.Any())
                throw new InvalidOperationException($"Order {order.Id} has no items.");
            try
            {
                ServiceFactory.Instance.Kitchen.ChangeTabOfKitchenOrder(order.Id, null);
            }
            catch (Exception e)
            {
                throw new ExternalOperationFailedException(string.Format("Could not delete tab from the kitchen order {0}: {1}", order.Id, e.Message));
            }
        }

        #endregion

        #region group

        /// <summary>
        /// Moves the group's main terminal role to one of its standby terminals. The change is
        /// logged as a warning under the acting user's name.
        /// </summary>
        private static void ChangeGroupMainTerminal(IUser user, ITerminal newMainTerminal)
        {
            // The license check comes first, so an unlicensed installation fails before any
            // terminal validation.
            if (!Services.MainCash.HasStandbyTerminals)
                throw new LicenseRestrictionException("You need license module 'StandbyTerminals' to use this operation");

            var group = Services.Config.Group.Current;
            if (!group.StandbyTerminals.Contains(newMainTerminal))
                throw new ArgumentException("New main terminal must be in list of standby terminals.");

            var agentId = newMainTerminal.AgentId;
            // Terminals are compared by agent id, so picking the terminal that is already main is
            // refused.
            if (agentId == Services.MainCash.MainCashAgent?.Id)
                throw new ArgumentException("New main terminal must be different from the current one.");

            Log.Warn($"User {user.Name} changing group {group.Name} main terminal to {newMainTerminal.ComputerName}.");

            // The group is passed both converted and as its current MainTerminal, along with the
            // new terminal and the user.
            Services.MainCash.ChangeMainTerminal(group.ConvertTo(), group.MainTerminal, newMainTerminal, user);
        }

        #endregion

        /// <summary>
        /// Copies the local terminal's sections into a list, so callers get a snapshot.
        /// </summary>
        private static IReadOnlyList<IRestaurantSection> GetHostTerminalRestaurantSections()
        {
            return
                ServiceFactory.Instance.LocalDevices.GetSectionsForLocalTerminal().ToList();
        }

        /// <summary>
        /// Returns the users that are not deleted. With fromAllDepartments false, the result is
        /// limited to users assigned to the current department.
        /// </summary>
        private static IEnumerable<IUser> GetUsers(bool fromAllDepartments)
        {
            return
                ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<IUser>(
                    user => fromAllDepartments || user.AssignedToCurrentDepartment);
        }

        /// <summary>
        /// Stores a key/value pair under the calling plugin's module id. The key may be up to 512
        /// characters and the value up to 32768; null for either is rejected.
        /// </summary>
        private void AddOrUpdateCustomData(string key, string value)
        {
            if(key == null)
                throw new ArgumentNullException("key");

            if (value == null)
                throw new ArgumentNullException("value");

            if(key.Length > 512)
                throw new ArgumentException($"{"key"} is too long, maximum is {512}.");

            if (value.Length > 32768)
                throw new ArgumentException($"{"value"} is too long, maximum is {32768}.");

            try
            {
                Services.CustomData.AddOrUpdate(plugin.ModuleId, key, value);
            }
            catch (Exception ex)
            {
                // The log line includes the full key and value, and the rethrown exception keeps
                // only the message.
                Log.Error($"Could not add or update custom data for plugin “{plugin.Name}”, module id {plugin.ModuleId}, key “{key}”, value “{value}”.", ex);
                throw new ExternalOperationFailedException(ex.Message);
            }
        }

        /// <summary>
        /// Returns the storage's answer as to whether the key was removed for this plugin's module
        /// id.
        /// </summary>
        private bool TryRemoveCustomData(string key)
        {
            if (key == null)
                throw new ArgumentNullException("key");

            try
            {
                return Services.CustomData.TryRemove(plugin.ModuleId, key);
            }
            catch (Exception ex)
            {
                Log.Error($"Could not remove custom data for plugin “{plugin.Name}”, module id {plugin.ModuleId}, key “{key}”.", ex);
                throw new ExternalOperationFailedException(ex.Message);
            }
        }

        /// <summary>
        /// Returns whatever the storage yields for the key within this plugin's module id.
        /// </summary>
        private string TryGetCustomData(string key)
        {
            if (key == null)
                throw new ArgumentNullException("key");

            try
            {
                return Services.CustomData.TryGetValue(plugin.ModuleId, key);
            }
            catch (Exception ex)
            {
                Log.Error($"Could not get custom data for plugin “{plugin.Name}”, module id {plugin.ModuleId}, key “{key}”.", ex);
                throw new ExternalOperationFailedException(ex.Message);
            }
        }

        /// <summary>
        /// Clears every entry stored for this plugin's module id.
        /// </summary>
        private void ClearCustomData()
        {
            try
            {
                Services.CustomData.Clear(plugin.ModuleId);
            }
            catch (Exception ex)
            {
                Log.Error($"Could not clear custom data for plugin “{plugin.Name}”, module id {plugin.ModuleId}.", ex);
                throw new ExternalOperationFailedException(ex.Message);
            }
        }

        /// <summary>
        /// Returns all entries for the module id; the true flag is passed as is to the storage
        /// call.
        /// </summary>
        private IDictionary<string, string> GetAllCustomData()
        {
            try
            {
                return Services.CustomData.GetAll(plugin.ModuleId, true);
            }
            catch (Exception ex)
            {
                Log.Error($"Could not get all custom data for plugin “{plugin.Name}”, module id {plugin.ModuleId}.", ex);
                throw new ExternalOperationFailedException(ex.Message);
            }
        }

        /// <summary>
        /// Builds the API full-name object from the user through the CreateApiUserFullName
        /// extension.
        /// </summary>
        private UserFullName GetUserFullName(IUser user)
        {
            return user.CreateApiUserFullName();
        }

        /// <summary>
        /// Reports the connection state to the main terminal. It is valid only on a non-main
        /// terminal; calling it on the main terminal throws InvalidOperationException.
        /// </summary>
        private bool IsConnectedToMainTerminal()
        {
            var mainCash = ServiceFactory.Instance.MainCash;
            if (mainCash.IsMainCash)
                throw new InvalidOperationException("Local terminal is main");
            return mainCash.IsConnected;
        }
    }
}
