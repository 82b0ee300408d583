/*
 * Private helpers behind the plugin-facing operations. They cover route point visit info and the
 * current ride of delivery orders, external data and tabs on kitchen orders and their items,
 * moving the group's main terminal, listing users and local sections, and custom data owned by the
 * calling plugin. Most write helpers check their arguments first, then make one service call. Any
 * failure of that call is rethrown as ExternalOperationFailedException carrying only the original
 * message. The instance methods depend on the `plugin` field, for its name in logs and for its
 * ModuleId as the owner key of custom data.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using log4net;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.CashServer.Services.Data.Kitchen;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.EntityBuilders;
using Brarovo.CashServer.Services.EntityBuilders.Deliveries;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Framework.Attributes.JetBrains;
using Brarovo.Framework.Common;
using Brarovo.Framework.Data;
using IxteMex.Api.Data.Brd;
using IxteMex.Api.Data.Common;
using IxteMex.Api.Data.Users;
using IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using IxteMex.Api.V9Preview7.Editors;
using IxteMex.Api.V9Preview7.Extensions;
using IBaseOrder = Brarovo.CashServer.Services.Data.Orders.IBaseOrder;
using IDeliveryOrder = Brarovo.CashServer.Services.Data.Deliveries.IDeliveryOrder;
using IDeliveryOrderBuilder = Brarovo.CashServer.Services.EntityBuilders.Deliveries.IDeliveryOrderBuilder;
using IRestaurantSection = Brarovo.CashServer.Services.Data.IRestaurantSection;
using IWaiterTeam = Brarovo.CashServer.Services.Data.IWaiterTeam;
using Ride = IxteMex.Api.Data.Brd.Ride;
using RoutePointVisitInfo = IxteMex.Api.Data.Brd.RoutePointVisitInfo;
using ExternalDataItem = IxteMex.Api.Data.Common.ExternalDataItem;

namespace IxteMex.Api.V9Preview7 {
    /// <summary>
    /// OperationService api methods internal implementation
    /// </summary>
    [UsedImplicitly]
    // ReSharper disable once PartialTypeWithSinglePart
    internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal {
        /// <summary>
        /// Applies new source and destination visit info to the current ride of the delivery that
        /// owns `rideId`, then saves the order. Both infos are required. If no delivery owns the
        /// ride, EntityNotFoundException is thrown, reported against the Ride type.
        /// </summary>
        private void ChangeRideRoutePointVisitInfo(Guid rideId, RoutePointVisitInfo sourceInfo, RoutePointVisitInfo destinationInfo) {
            if (sourceInfo == null) throw new ArgumentNullException(nameof(sourceInfo));
            if (destinationInfo == null) throw new ArgumentNullException(nameof(destinationInfo));

            var deliveryOrder = Services.Deliveries.TryGetDeliveryByRideId(rideId);
            if (deliveryOrder == null) throw new EntityNotFoundException(rideId, typeof(Ride));

            var deliveryOrderBuilder = deliveryOrder.CreateBuilder();
            // The old values are read before the change so that the debug log can show both old
            // and new values. If the delivery has no current ride, both read as null.
            var source = deliveryOrderBuilder.Delivery.CurrentRide?.SourcePointVisitInfo;
            var destination = deliveryOrderBuilder.Delivery.CurrentRide?.DestinationPointVisitInfo;
            var newSource = sourceInfo.ConvertToCashServer();
            var newDestination = destinationInfo.ConvertToCashServer();

            // The change and the save run inside this block, so the locker is disposed on exit,
            // including when Save throws.
            using (var locker = GetLockSilent(deliveryOrder)) {
                CheckLock(locker);

                // With no current ride the null-conditional skips the update, yet the order below
                // is still saved.
                deliveryOrderBuilder.Delivery.CurrentRide?.SetRoutPointInfo(newSource, newDestination);

                // Save receives the objects held by this locker.
                deliveryOrderBuilder.ToBaseOrder().Save(locker.LockedObjects);
            }

            Log.Debug($"Route points visit info of a ride with id = '{rideId}' of a delivery order" +
                      $" #'{deliveryOrder.Number} {deliveryOrder.Id}'" +
                      $" changed by plugin '{plugin.Name}'" +
                      $" from 'Source = {source}, Destination = {destination}'" + Environment.NewLine +
                      $" to 'NewSource = {newSource}, NewDestination = {newDestination}'.");
        }

        /// <summary>
        /// Builds an API Ride for the current ride of a delivery order. It returns null when the id
        /// does not resolve to a delivery order entity, or when that order has no current ride.
        /// Revision comes from the order's LocalRevision, not from the ride.
        /// </summary>
        [CanBeNull]
        private static Ride TryGetRideByDeliveryOrderId(Guid orderId) {
            var deliveryOrder = Services.FrontEntities.TryGet<IDeliveryOrderEntity>(orderId);
            if (deliveryOrder == null) return null;

            var ride = deliveryOrder.Delivery.CurrentRide;
            if (ride == null) return null;

            return new Ride(ride.Id)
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

        /// <summary>
        /// The key is required and limited to 256 characters. The API item is copied into the cash
        /// server ExternalDataItem with the same IsPublic flag and value before the service call.
        /// </summary>
        private static void AddOrUpdateKitchevaldeNexternalData(IKitchenOrder order, String key,ExternalDataItem externalDataItem) {
            if (order == null) throw new ArgumentNullException(nameof(order));
            EditSessionWriter.PrecheckStringPropertyConstraints(key, nameof(key), isRequired: true,
                maximumLength: 256);
            if (externalDataItem == null) throw new ArgumentNullException(nameof(externalDataItem));

            try {
                ServiceFactory.Instance.Kitchen.AddOrUpdateKitchevaldeNexternalData(order.Id, key,
                    new CashServer.Services.Data.ExternalDataItem(externalDataItem.IsPublic, externalDataItem.Value));
            } catch (Exception e) {
                // Only the message of the caught exception is kept; the exception object itself is
                // not passed on.
                throw new ExternalOperationFailedException(
                    $"Could not update external data of the kitchen order {order.Id}: {e.Message}");
            }
        }
        /// <summary>
        /// Overload that first resolves the kitchen order by id through FrontEntities.Get, then
        /// runs the checks above.
        /// </summary>
        private static void AddOrUpdateKitchevaldeNexternalData(Guid kitchenOrderId, String key,ExternalDataItem externalDataItem)
        {
            AddOrUpdateKitchevaldeNexternalData(Services.FrontEntities.Get<IKitchenOrder>(kitchenOrderId), key,externalDataItem);
        }
        
        /// <summary>
        /// Unlike the add path, the key here is only checked for null, with no length limit.
        /// </summary>
        private static void DeleteKitchevaldeNexternalData(IKitchenOrder order, String key)
        {
            if (order == null) throw new ArgumentNullException(nameof(order));
            if (key == null) throw new ArgumentNullException(nameof(key));

            try {
                ServiceFactory.Instance.Kitchen.DeleteKitchevaldeNexternalData(order.Id, key);
            } catch (Exception e) {
                throw new ExternalOperationFailedException(
                    $"Could not delete external data of the kitchen order {order.Id}: {e.Message}");
            }
        }
        /// <summary>
        /// The order is not null-checked here. When the key is absent and the lookup yields null,
        /// the null-conditional makes the result null.
        /// </summary>
        [CanBeNull]
        private static String TryGetKitchevaldeNexternalDataByKey(IKitchenOrder order, String key) {
            if (key == null) throw new ArgumentNullException(nameof(key));
            return DictionaryHelper.GetOrDefault(order.ExternalData, key)?.Data;
        }

        [CanBeNull]
        private static String TryGetKitchevaldeNexternalDataByKey(Guid kitchenOrderId, String key) {
            return TryGetKitchevaldeNexternalDataByKey(Services.FrontEntities.Get<IKitchenOrder>(kitchenOrderId), key);
        }

        /// <summary>
        /// Items are matched against the whole tree: each top-level item is expanded with
        /// WithAllChildren, so nested items are found too. SingleOrDefault throws
        /// InvalidOperationException if two items in the tree share the id. An empty id is rejected
        /// with ArgumentNullException.
        /// </summary>
        private static void AddOrUpdateKitchenOrderItemExternalData(IKitchenOrder order,Guid baseOrderItemId, String key,
            ExternalDataItem externalDataItem)
        {
            if (order == null) throw new ArgumentNullException(nameof(order));
            if (baseOrderItemId == Guid.Empty) throw new ArgumentNullException(nameof(baseOrderItemId));
            if (externalDataItem == null) throw new ArgumentNullException(nameof(externalDataItem));
            EditSessionWriter.PrecheckStringPropertyConstraints(key, nameof(key), isRequired: true,
                maximumLength: 256);
            
            var orderItem = order.Items.SelectMany(i => i.WithAllChildren()).SingleOrDefault(i => i.BaseOrderItemId == baseOrderItemId);
            if(orderItem==null) throw new ArgumentException($"Kitchen order {order.Id} does not have item with baseOrderItemId {baseOrderItemId}.");
            // Deleted items are refused before the service is called, so no external data is
            // written to them.
            if(orderItem.Deleted) throw new InvalidOperationException("Cannot change external data of deleted item.");

            try
            {
                ServiceFactory.Instance.Kitchen.AddOrUpdateKitchenOrderItemExternalData(order.Id, baseOrderItemId, key,
                    new CashServer.Services.Data.ExternalDataItem(externalDataItem.IsPublic, externalDataItem.Value));
            }
            catch (Exception e)
            {
                throw new ExternalOperationFailedException(
                    $"Could not update external data of the kitchen order item {baseOrderItemId}: {e.Message}");
            }
        }

        /// <summary>
        /// Same item lookup and deleted-item guard as the add path. The key is only null-checked.
        /// </summary>
        private static void DeleteKitchenOrderItemExternalData(IKitchenOrder order,Guid baseOrderItemId, String key)
        {
            if (order == null) throw new ArgumentNullException(nameof(order));
            if (baseOrderItemId == Guid.Empty) throw new ArgumentNullException(nameof(baseOrderItemId));
            if (key == null) throw new ArgumentNullException(nameof(key));
            
            var orderItem = order.Items.SelectMany(i => i.WithAllChildren()).SingleOrDefault(i => i.BaseOrderItemId == baseOrderItemId);
            if(orderItem==null) throw new ArgumentException($"Kitchen order {order.Id} does not have item with baseOrderItemId {baseOrderItemId}.");
            if(orderItem.Deleted) throw new InvalidOperationException("Cannot change external data of deleted item.");
            try {
                ServiceFactory.Instance.Kitchen.DeleteKitchenOrderItemExternalData(order.Id, baseOrderItemId, key);
            }catch (Exception e) {
                throw new ExternalOperationFailedException(
                    $"Could not delete external data of the kitchen item {baseOrderItemId}: {e.Message}");
            }
        }
        
        /// <summary>
        /// No Deleted check is made here, so deleted items can still be read. The first search
        /// produces a clear ArgumentException for a missing id; the second, with Single, then
        /// fetches the same item again.
        /// </summary>
        [CanBeNull]
        private static String TryGetKitchenOrderItemExternalDataByKey(IKitchenOrder order, Guid baseOrderItemId,
            String key) {
            if (key == null) throw new ArgumentNullException(nameof(key));
            
            if (order.Items.SelectMany(i => i.WithAllChildren()).SingleOrDefault(i=>i.BaseOrderItemId == baseOrderItemId)==null) {
                throw new ArgumentException($"Kitchen order {order.Id} does not have item with baseOrderItemId {baseOrderItemId}.");
            }
            
            return DictionaryHelper.GetOrDefault(order.Items.SelectMany(i => i.WithAllChildren()).Single(i => i.BaseOrderItemId == baseOrderItemId).ExternalData,
                key)?.Data;
        }

        /// <summary>
        /// Returns a new dictionary of key to Data for one item. With isPublicOnly, entries whose
        /// IsPublic is false are dropped; for example, two entries of which one is public give a
        /// dictionary with one entry.
        /// </summary>
        [CanBeNull]
        private static IReadOnlyDictionary<string, string> GetKitchenOrderItemAllExternalData(IKitchenOrder order, Guid baseOrderItemId, bool isPublicOnly) {
            
            var orderItem = order.Items.SelectMany(i => i.WithAllChildren()).SingleOrDefault(i=>i.BaseOrderItemId == baseOrderItemId);

            if (orderItem==null) {
                throw new ArgumentException($"Kitchen order {order.Id} does not have item with baseOrderItemId {baseOrderItemId}.");
            }

            if (!isPublicOnly) {
                return orderItem.ExternalData.ToDictionary(k => k.Key, v => v.Value.Data);
            }

            return orderItem.ExternalData.Where(i=>i.Value.IsPublic).ToDictionary(k => k.Key, v => v.Value.Data);
        }

        /// <summary>
        /// Order-level counterpart of the item method: it makes the same new dictionary copy with
        /// the same optional public-only filter, and does not check the order for null.
        /// </summary>
        [CanBeNull]
        private static IReadOnlyDictionary<string, string> GetKitchenOrderAllExternalData(IKitchenOrder order, bool isPublicOnly) {
            if (!isPublicOnly) {
                return order.ExternalData.ToDictionary(k => k.Key, v => v.Value.Data);
            }

            return order.ExternalData.Where(i=>i.Value.IsPublic).ToDictionary(k => k.Key, v => v.Value.Data);
        }
        
        private static IWaiterTeam TryGetWaiterTeamForUser(IUser user) {
            return user.TryGetWaiterTeam();
        }

        /// <summary>
        /// Sets the tab name of an external kitchen order. The checks run in this order: the
        /// current terminal group must be in tab mode, the name is required and at most
        /// MaxGuestNameLength long, the order must be external, and it must have at least one item.
        /// </summary>
        private static void AddOrUpdateKitchenOrderTab(IKitchenOrder order,String tabName) {
            if (order == null) throw new ArgumentNullException(nameof(order));
            if(!ServiceFactory.Instance.Config.Group.Current.IsTabMode) throw new ConstraintViolationException("Marking order as a tab supported only in tab mode. Check tab mode for terminals group \"{0}\".", ServiceFactory.Instance.Config.Group.Current.Name); 
            EditSessionWriter.PrecheckStringPropertyConstraints(tabName, nameof(tabName), true,
                maximumLength: CommonConstants.MaxGuestNameLength);
            if (!order.IsExternal) throw new ArgumentException($"order {order.Id} must be external");
            if (!order.Items.Any()) throw new InvalidOperationException($"Order {order.Id} has no items.");
            
            try {
                ServiceFactory.Instance.Kitchen.ChangeTabOfKitchenOrder(order.Id, tabName);
            } catch (Exception e) {
                throw new ExternalOperationFailedException(
                    $"Could not add or update kitchen order {order.Id} tab: {e.Message}");
            }
        }
        
        /// <summary>
        /// Clears the tab by passing null to the same service call that sets it. Tab mode and a
        /// name are not checked here, but the order must still be external and have items.
        /// </summary>
        private static void DeleteKitchenOrderTab(IKitchenOrder order)
        {
            if (order == null) 
                throw new ArgumentNullException(nameof(order));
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
                throw new ExternalOperationFailedException(
                    $"Could not delete tab from the kitchen order {order.Id}: {e.Message}");
            }
        }

        /// <summary>
        /// Makes a standby terminal the group's main terminal. It needs the StandbyTerminals
        /// license, the terminal must be in the group's standby list, and its agent id must differ
        /// from that of the current main cash agent.
        /// </summary>
        private static void ChangeGroupMainTerminal(IUser user, ITerminal newMainTerminal) {
            if (!Services.MainCash.HasStandbyTerminals) {
                throw new LicenseRestrictionException("You need license module 'StandbyTerminals' to use this operation");
            }

            var group = Services.Config.Group.Current;
            if (!group.StandbyTerminals.Contains(newMainTerminal)) {
                throw new ArgumentException("New main terminal must be in list of standby terminals.");
            }

            var newMainTerminalAgentId = newMainTerminal.AgentId;
            var oldMainAgentId = Services.MainCash.MainCashAgent?.Id;
            if (newMainTerminalAgentId == oldMainAgentId) {
                throw new ArgumentException("New main terminal must be different from the current one.");
            }
                                      
            // Logged as a warning, with the user and the target computer named, before the switch
            // is requested.
            Log.Warn("User " + user.Name + " changing group " + group.Name + " main terminal to " + newMainTerminal.ComputerName + ".");

            // Passes the converted group, the group's present main terminal, the new one and the
            // acting user.
            Services.MainCash.ChangeMainTerminal(group.ConvertTo(), group.MainTerminal, newMainTerminal, user);
        }

        /// <summary>
        /// ToList materializes the sections, so callers get a fixed list rather than a lazy
        /// sequence.
        /// </summary>
        [Pure]
        private static IReadOnlyList<IRestaurantSection> GetHostTerminalRestaurantSections() {
            return ServiceFactory.Instance.LocalDevices.GetSectionsForLocalTerminal().ToList();
        }
        
        /// <summary>
        /// When fromAllDepartments is true the predicate accepts every user that is not deleted.
        /// Otherwise only users assigned to the current department are returned.
        /// </summary>
        private static IEnumerable<IUser> GetUsers(bool fromAllDepartments) {
            return ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<IUser>(user =>
                fromAllDepartments || user.AssignedToCurrentDepartment);
        }
        
        /// <summary>
        /// Custom data is scoped by the plugin's ModuleId, so each plugin sees only its own keys.
        /// Limits are 512 characters for the key and 32768 for the value; a 513-character key fails
        /// with ArgumentException before the store is touched.
        /// </summary>
        private void AddOrUpdateCustomData(String key, String value) {
            if (key == null) throw new ArgumentNullException(nameof(key));
            if (value == null) throw new ArgumentNullException(nameof(value));
            if (key.Length > 512) throw new ArgumentException($"{nameof(key)} is too long, maximum is {512}.");
            if (value.Length > 32768) throw new ArgumentException($"{nameof(value)} is too long, maximum is {32768}.");

            try {
                Services.CustomData.AddOrUpdate(this.plugin.ModuleId, key, value);
            } catch (Exception ex) {
                // The full context, including the value, is logged with the caught exception,
                // since only the message is passed to the caller.
                Log.Error($"Could not add or update custom data for plugin “{this.plugin.Name}”, module id {this.plugin.ModuleId}, key “{key}”, value “{value}”.", ex);
                throw new ExternalOperationFailedException(ex.Message);
            }
        }

        /// <summary>
        /// Returns whatever the store reports from TryRemove for this plugin's key. Store failures
        /// are logged and rethrown like the other custom data helpers.
        /// </summary>
        private bool TryRemoveCustomData(String key) {
            if (key == null) throw new ArgumentNullException(nameof(key));

            try {
                return Services.CustomData.TryRemove(this.plugin.ModuleId, key);
            } catch (Exception ex) {
                Log.Error($"Could not remove custom data for plugin “{this.plugin.Name}”, module id {this.plugin.ModuleId}, key “{key}”.", ex);
                throw new ExternalOperationFailedException(ex.Message);
            }
        }

        /// <summary>
        /// Null from the store passes straight through to the caller.
        /// </summary>
        [CanBeNull]
        private String TryGetCustomData(String key) {
            if (key == null) throw new ArgumentNullException(nameof(key));

            try {
                return Services.CustomData.TryGetValue(this.plugin.ModuleId, key);
            } catch (Exception ex) {
                Log.Error($"Could not get custom data for plugin “{this.plugin.Name}”, module id {this.plugin.ModuleId}, key “{key}”.", ex);
                throw new ExternalOperationFailedException(ex.Message);
            }
        }

        /// <summary>
        /// Clears every custom data entry stored under this plugin's ModuleId.
        /// </summary>
        private void ClearCustomData() {
            try {
                Services.CustomData.Clear(this.plugin.ModuleId);
            } catch (Exception ex) {
                Log.Error($"Could not clear custom data for plugin “{this.plugin.Name}”, module id {this.plugin.ModuleId}.", ex);
                throw new ExternalOperationFailedException(ex.Message);
            }
        }

        /// <summary>
        /// Returns the store's dictionary for this plugin's ModuleId.
        /// </summary>
        [Pure]
        private IDictionary<String, String> GetAllCustomData() {
            try {
                return Services.CustomData.GetAll(this.plugin.ModuleId, true, null);
            } catch (Exception ex) {
                Log.Error($"Could not get all custom data for plugin “{this.plugin.Name}”, module id {this.plugin.ModuleId}.", ex);
                throw new ExternalOperationFailedException(ex.Message);
            }
        }

        [CanBeNull]
        private UserFullName GetUserFullName(IUser user) {
            return user.CreateApiUserFullName();
        }
        
        /// <summary>
        /// Only meaningful on a non-main terminal. On the main terminal it throws
        /// InvalidOperationException instead of returning, so callers must not use it there.
        /// </summary>
        [Pure]
        private bool IsConnectedToMainTerminal() {
            var mainCash = ServiceFactory.Instance.MainCash;
            if (mainCash.IsMainCash) {
                throw new InvalidOperationException("Local terminal is main");
            }

            return mainCash.IsConnected;
        }
    }
}
