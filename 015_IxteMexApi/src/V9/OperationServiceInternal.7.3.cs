/*
 * Gives plugins operations on delivery rides, on external data of kitchen orders and kitchen order
 * items, on kitchen order tabs, on switching the group's main terminal, and on per-plugin custom
 * data. Most methods check their arguments first and then hand the work to cash server services
 * reached through Services or ServiceFactory.Instance. Service failures are rethrown as
 * ExternalOperationFailedException carrying only the inner message. API types from the V9 alias
 * are converted to cash server types before storing. Instance methods use the plugin field, so
 * custom data is always scoped to plugin.ModuleId.
 */
extern alias IxteMexApiV9;
using System;
using System.Collections.Generic;
using System.Linq;
using IxteMexApiV9::IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using IxteMexApiV9::IxteMex.Api.Data.Users;
using IxteMex.Api.V9.Editors;
using IxteMex.Api.V9.Extensions;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.CashServer.Services.Data.Kitchen;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Framework.Common;
using Brarovo.Framework.Data;
using Ride = IxteMexApiV9::IxteMex.Api.Data.Brd.Ride;
using RoutePointVisitInfo = IxteMexApiV9::IxteMex.Api.Data.Brd.RoutePointVisitInfo;
using ApiDataItem = IxteMexApiV9::IxteMex.Api.Data.Common.ExternalDataItem;
using ExternalDataItem = Brarovo.CashServer.Services.Data.ExternalDataItem;

namespace IxteMex.Api.V9 {
	internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal {
		/// <summary>
		/// Finds the delivery by ride id and throws EntityNotFoundException typed as Ride when
		/// there is none. The old source and destination are read before the change so the log can
		/// show both states. If the order has no current ride, the setter is skipped by the
		/// null-conditional call, but the builder is still saved and logged.
		/// </summary>
		private void ChangeRideRoutePointVisitInfo(Guid rideId, RoutePointVisitInfo sourceInfo, RoutePointVisitInfo destinationInfo) {
			if (sourceInfo == null) {
				throw new ArgumentNullException("sourceInfo");
			}
			if (destinationInfo == null) {
				throw new ArgumentNullException("destinationInfo");
			}

			var entity = Services.Deliveries.TryGetDeliveryByRideId(rideId);
			if (entity == null) {
				throw new EntityNotFoundException(rideId, typeof(Ride));
			}

			var builder = entity.CreateBuilder();
			var order = builder.Delivery;
			var oldSource = order.CurrentRide?.SourcePointVisitInfo;
			var oldDestination = order.CurrentRide?.DestinationPointVisitInfo;
			var newSource = sourceInfo.ConvertToCashServer();
			var newDestination = destinationInfo.ConvertToCashServer();

			// GetLockSilent obtains the lock and CheckLock validates it. The edit and the save
			// both stay inside the using block, so the entity is held for the whole write, and
			// Save is given the locked objects.
			using (var lockHolder = GetLockSilent(entity)) {
				CheckLock(lockHolder);
				order.CurrentRide?.SetRoutPointInfo(newSource, newDestination);
				builder.ToBaseOrder().Save(lockHolder.LockedObjects);
			}
			Log.Debug($"Route points visit info of a ride with id = '{rideId}' of a delivery order #'{((IBaseOrder)entity).Number} {((IWithId<Guid>)entity).Id}' changed by plugin '{plugin.Name}'" +
				$" from 'Source = {oldSource}, Destination = {oldDestination}'{Environment.NewLine}" +
				$" to 'NewSource = {newSource}, NewDestination = {newDestination}'.");
		}

		/// <summary>
		/// Returns null both for an unknown order id and for an order without a current ride.
		/// Otherwise it copies the ride's fields into a new API Ride. OrderId and Revision come
		/// from the order entity, not from the ride, with Revision taken from its LocalRevision.
		/// </summary>
		private static Ride TryGetRideByDeliveryOrderId(Guid orderId) {
			var deliveryOrder = Services.FrontEntities.TryGet<IDeliveryOrderEntity>(orderId);
			if (deliveryOrder == null) {
				return null;
			}
			var ride = ((IDeliveryOrder)deliveryOrder).Delivery.CurrentRide;
			if (ride == null) {
				return null;
			}
			var result = new Ride(ride.Id);
			result.EcsId = ride.ExternalCourierServiceId;
			result.DeliveryOfferId = ride.DeliveryOfferId;
			result.OrderId = ((IWithId<Guid>)deliveryOrder).Id;
			result.ExternalId = ride.ExternalId;
			result.Status = ride.Status.ToApiRideStatus();
			result.StatusDetails = ride.StatusDetails;
			result.Revision = ((IFrontEntity)deliveryOrder).LocalRevision;
			return result;
        }

        private static void AddOrUpdateKitchevaldeNexternalData(IKitchenOrder order, string key, ApiDataItem externalDataItem) {
			if (order == null) {
				throw new ArgumentNullException("order");
			}
			// The key is checked against a 256 character limit before the data item is checked for
			// null.
			EditSessionWriter.PrecheckStringPropertyConstraints(key, "key", true, 256);
			if (externalDataItem == null) {
				throw new ArgumentNullException("externalDataItem");
			}
			// The API item's IsPublic and Value are carried into a cash server ExternalDataItem.
			// Any exception from the kitchen service is replaced by
			// ExternalOperationFailedException, which keeps only the message.
			try {
				ServiceFactory.Instance.Kitchen.AddOrUpdateKitchevaldeNexternalData(order.Id, key, new ExternalDataItem(externalDataItem.IsPublic, externalDataItem.Value));
			} catch (Exception ex) {
				throw new ExternalOperationFailedException(
					$"Could not update external data of the kitchen order {order.Id}: {ex.Message}");
			}
        }

        /// <summary>
        /// Resolves the order with FrontEntities.Get and then runs the same checks as the order
        /// overload.
        /// </summary>
        private static void AddOrUpdateKitchevaldeNexternalData(Guid kitchenOrderId, string key, ApiDataItem externalDataItem) {
			AddOrUpdateKitchevaldeNexternalData(Services.FrontEntities.Get<IKitchenOrder>(kitchenOrderId), key, externalDataItem);
		}

        /// <summary>
        /// Only null is rejected here; the key has no length check, unlike the add path.
        /// </summary>
        private static void DeleteKitchevaldeNexternalData(IKitchenOrder order, string key) {
			if (order == null) {
				throw new ArgumentNullException("order");
			}
			if (key == null) {
				throw new ArgumentNullException("key");
			}
			try {
				ServiceFactory.Instance.Kitchen.DeleteKitchevaldeNexternalData(order.Id, key);
			} catch (Exception ex) {
				throw new ExternalOperationFailedException(
					$"Could not delete external data of the kitchen order {order.Id}: {ex.Message}");
			}
        }

        /// <summary>
        /// GetOrDefault yields null for an unknown key, and the null-conditional then returns null
        /// instead of throwing.
        /// </summary>
        private static string TryGetKitchevaldeNexternalDataByKey(IKitchenOrder order, string key) {
			if (key == null) {
				throw new ArgumentNullException("key");
			}
			return order.ExternalData.GetOrDefault(key)?.Data;
        }
        
        private static string TryGetKitchevaldeNexternalDataByKey(Guid kitchenOrderId, string key) {
			return TryGetKitchevaldeNexternalDataByKey(Services.FrontEntities.Get<IKitchenOrder>(kitchenOrderId), key);
		}

        /// <summary>
        /// Guid.Empty is rejected with ArgumentNullException, the same type used for null
        /// arguments.
        /// </summary>
        private static void AddOrUpdateKitchenOrderItemExternalData(IKitchenOrder order, Guid baseOrderItemId, string key, ApiDataItem externalDataItem) {
			if (order == null) {
				throw new ArgumentNullException("order");
			}
			if (baseOrderItemId == Guid.Empty ) {
				throw new ArgumentNullException("baseOrderItemId");
			}
			if (externalDataItem == null) {
				throw new ArgumentNullException("externalDataItem");
			}
			EditSessionWriter.PrecheckStringPropertyConstraints(key, "key", true, 256);
			// Items are flattened with WithAllChildren, so nested child items can be matched as
			// well as top-level ones. For example, a modifier with baseOrderItemId X under a dish
			// is found when X is passed. SingleOrDefault throws if two items in the tree share
			// that id.
			var kitchenOrderItem = order.Items.SelectMany(i => i.WithAllChildren()).SingleOrDefault(i => i.BaseOrderItemId == baseOrderItemId);
			if (kitchenOrderItem == null) {
				throw new ArgumentException($"Kitchen order {order.Id} does not have item with baseOrderItemId {baseOrderItemId}.");
			}
			// Deleted items are found by the lookup but refused here, so their external data
			// cannot be changed.
			if (kitchenOrderItem.Deleted) {
				throw new InvalidOperationException("Cannot change external data of deleted item.");
			}
			try {
				ServiceFactory.Instance.Kitchen.AddOrUpdateKitchenOrderItemExternalData(order.Id, baseOrderItemId, key, new ExternalDataItem(externalDataItem.IsPublic, externalDataItem.Value));
			} catch (Exception ex) {
				throw new ExternalOperationFailedException(
					$"Could not update external data of the kitchen order item {baseOrderItemId}: {ex.Message}");
			}
        }

        private static void DeleteKitchenOrderItemExternalData(IKitchenOrder order, Guid baseOrderItemId, string key) {
			if (order == null) {
				throw new ArgumentNullException("order");
			}
			if (baseOrderItemId == Guid.Empty) {
				throw new ArgumentNullException("baseOrderItemId");
			}
			if (key == null) {
				throw new ArgumentNullException("key");
			}
			// Uses the same flattened lookup and deleted-item rule as the add method above.
			var kitchenOrderItem = order.Items.SelectMany(i => i.WithAllChildren()).SingleOrDefault(i => i.BaseOrderItemId == baseOrderItemId);
			if (kitchenOrderItem == null) {
				throw new ArgumentException($"Kitchen order {order.Id} does not have item with baseOrderItemId {baseOrderItemId}.");
			}
			if (kitchenOrderItem.Deleted) {
				throw new InvalidOperationException("Cannot change external data of deleted item.");
			}
			try {
				ServiceFactory.Instance.Kitchen.DeleteKitchenOrderItemExternalData(order.Id, baseOrderItemId, key);
			} catch (Exception ex) {
				throw new ExternalOperationFailedException(
					$"Could not delete external data of the kitchen item {baseOrderItemId}: {ex.Message}");
			}
        }

        /// <summary>
        /// The order is searched twice: first to throw ArgumentException when the item is missing,
        /// then with Single to read its data. Unlike add and delete, deleted items are still
        /// readable here.
        /// </summary>
        private static string TryGetKitchenOrderItemExternalDataByKey(IKitchenOrder order, Guid baseOrderItemId, string key) {	
			if (key == null) {
				throw new ArgumentNullException("key");
			}
			if (order.Items.SelectMany(i => i.WithAllChildren()).SingleOrDefault(i => i.BaseOrderItemId == baseOrderItemId) == null) {
				throw new ArgumentException($"Kitchen order {order.Id} does not have item with baseOrderItemId {baseOrderItemId}.");
			}
			return order.Items.SelectMany(i => i.WithAllChildren()).Single(i => i.BaseOrderItemId == baseOrderItemId).ExternalData.GetOrDefault(key)?.Data;
        }

        /// <summary>
        /// Returns a new dictionary that maps each key to its Data string. When isPublicOnly is
        /// true, entries whose IsPublic flag is false are dropped. An item with no external data
        /// gives an empty dictionary.
        /// </summary>
        private static IReadOnlyDictionary<string, string> GetKitchenOrderItemAllExternalData(IKitchenOrder order, Guid baseOrderItemId, bool isPublicOnly) {
			var kitchenOrderItem = order.Items.SelectMany(i => i.WithAllChildren()).SingleOrDefault(i => i.BaseOrderItemId == baseOrderItemId);
			if (kitchenOrderItem == null) {
				throw new ArgumentException($"Kitchen order {order.Id} does not have item with baseOrderItemId {baseOrderItemId}.");
			}
			return isPublicOnly
				? kitchenOrderItem.ExternalData.Where(i => i.Value.IsPublic)
					.ToDictionary(k => k.Key, v => v.Value.Data)
				: kitchenOrderItem.ExternalData
					.ToDictionary(k => k.Key, v => v.Value.Data);
		}

		/// <summary>
		/// Same projection as the item version, applied to the order's own external data.
		/// </summary>
		private static IReadOnlyDictionary<string, string> GetKitchenOrderAllExternalData(IKitchenOrder order, bool isPublicOnly) {
			return isPublicOnly
					? order.ExternalData.Where(i => i.Value.IsPublic)
						.ToDictionary(k => k.Key, v => v.Value.Data)
					: order.ExternalData
						.ToDictionary(k => k.Key, v => v.Value.Data);
		}

        private static IWaiterTeam TryGetWaiterTeamForUser(IUser user) {
			return user.TryGetWaiterTeam();
        }

		/// <summary>
		/// Tabs need tab mode in the current terminal group. The tab name is limited by
		/// MaxGuestNameLength, and the order must be external and have at least one item before the
		/// kitchen service sets the tab.
		/// </summary>
		private static void AddOrUpdateKitchenOrderTab(IKitchenOrder order, string tabName) {
			if (order == null) {
				throw new ArgumentNullException("order");
			}
			if (!ServiceFactory.Instance.Config.Group.Current.IsTabMode) {
				throw new ConstraintViolationException("Marking order as a tab supported only in tab mode. Check tab mode for terminals group \"{0}\".", ServiceFactory.Instance.Config.Group.Current.Name);
			}
			EditSessionWriter.PrecheckStringPropertyConstraints(tabName, "tabName", true, CommonConstants.MaxGuestNameLength);
			if (!order.IsExternal) {
				throw new ArgumentException($"order {order.Id} must be external");
			}
			if (!order.Items.Any()) {
				throw new InvalidOperationException($"Order {order.Id} has no items.");
			}
			try {
				ServiceFactory.Instance.Kitchen.ChangeTabOfKitchenOrder(order.Id, tabName);
			} catch(Exception ex) {
				throw new ExternalOperationFailedException(
					$"Could not add or update kitchen order {order.Id} tab: {ex.Message}");
			}	
        }

        /// <summary>
        /// Removes the tab by passing null as the tab name. Unlike the add method, it does not
        /// check tab mode.
        /// </summary>
        private static void DeleteKitchenOrderTab(IKitchenOrder order) {
			if (order == null) {
				throw new ArgumentNullException("order");
			}
			if (!order.IsExternal) {
				throw new ArgumentException($"order {order.Id} must be external");
			}
			if (!order.Items.Any()) {
				throw new InvalidOperationException($"Order {order.Id} has no items.");
			}
			try {
				ServiceFactory.Instance.Kitchen.ChangeTabOfKitchenOrder(order.Id, null);
			} catch(Exception ex) {
				throw new ExternalOperationFailedException(
					$"Could not delete tab from the kitchen order {order.Id}: {ex.Message}");
			}	
		}

        /// <summary>
        /// Needs the StandbyTerminals license module, and the new terminal must be in the group's
        /// standby list. Terminals are compared by agent id, not by reference.
        /// </summary>
        private static void ChangeGroupMainTerminal(IUser user, ITerminal newMainTerminal) {
			if (!Services.MainCash.HasStandbyTerminals) {
				throw new Exceptions.LicenseRestrictionException("You need license module 'StandbyTerminals' to use this operation");
			}
			var group = Services.Config.Group.Current;
			if (!group.StandbyTerminals.Contains(newMainTerminal)) {
				throw new ArgumentException("New main terminal must be in list of standby terminals.");
			}
			var newMainAgentId = newMainTerminal.AgentId;
			var currentMainAgentId = Services.MainCash.MainCashAgent?.Id;
			// currentMainAgentId is a nullable Guid. With no main cash agent it is null, the
			// comparison is false, and the switch goes ahead.
			if (newMainAgentId == currentMainAgentId) {
				throw new ArgumentException("New main terminal must be different from the current one.");
			}
			Log.Warn("User " + user.Name + " changing group " + group.Name + " main terminal to " + newMainTerminal.ComputerName + ".");
			// The group is passed converted, together with its current main terminal, the new
			// terminal and the acting user.
			Services.MainCash.ChangeMainTerminal(group.ConvertTo(), group.MainTerminal, newMainTerminal, user);
		}

        private static IReadOnlyList<IRestaurantSection> GetHostTerminalRestaurantSections() {
			// ToList materializes the sections, so callers get a fixed snapshot.
			return ServiceFactory.Instance.LocalDevices.GetSectionsForLocalTerminal().ToList();
        }

        private static IEnumerable<IUser> GetUsers(bool fromAllDepartments) {
			// With fromAllDepartments true, every non-deleted user passes the filter. Otherwise
			// only users assigned to the current department are returned.
			return ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<IUser>(user => fromAllDepartments || user.AssignedToCurrentDepartment);
		}

        /// <summary>
        /// Custom data is stored per plugin module id. Keys are limited to 512 characters and
        /// values to 32768. On failure the key and value are logged before
        /// ExternalOperationFailedException is thrown.
        /// </summary>
        private void AddOrUpdateCustomData(string key, string value) {
			if (key == null) {
				throw new ArgumentNullException("key");
			}
			if (value == null) {
				throw new ArgumentNullException("value");
			}
			if (key.Length > 512) {
				throw new ArgumentException($"{"key"} is too long, maximum is {512}.");
			}
			if (value.Length > 32768) {
				throw new ArgumentException($"{"value"} is too long, maximum is {32768}.");
			}
			try {
				Services.CustomData.AddOrUpdate(plugin.ModuleId, key, value);
			} catch (Exception ex) {
				Log.Error(
					$"Could not add or update custom data for plugin “{plugin.Name}”, module id {plugin.ModuleId}, key “{key}”, value “{value}”.",
					ex);
				throw new ExternalOperationFailedException(ex.Message);
			}
		}

        /// <summary>
        /// Returns the service's result for removing the key from this plugin's module id. Errors
        /// are logged and rethrown like the other custom data methods.
        /// </summary>
        private bool TryRemoveCustomData(string key) {
			if (key == null) {
				throw new ArgumentNullException("key");
			}
			try {
				return Services.CustomData.TryRemove(plugin.ModuleId, key);
			} catch (Exception ex) {
				Log.Error(
					$"Could not remove custom data for plugin “{plugin.Name}”, module id {plugin.ModuleId}, key “{key}”.",
					ex);
				throw new ExternalOperationFailedException(ex.Message);
			}
        }

        /// <summary>
        /// Reads the value for the key within this plugin's module id only.
        /// </summary>
        private string TryGetCustomData(string key) {
			if (key == null) {
				throw new ArgumentNullException("key");
			}
			try {
				return Services.CustomData.TryGetValue(plugin.ModuleId, key);
			} catch (Exception ex) {
				Log.Error(
					$"Could not get custom data for plugin “{plugin.Name}”, module id {plugin.ModuleId}, key “{key}”.",
					ex);
				throw new ExternalOperationFailedException(ex.Message);
			}
		}

        /// <summary>
        /// Clears only the entries stored under this plugin's module id.
        /// </summary>
        private void ClearCustomData() {
			try {
				Services.CustomData.Clear(plugin.ModuleId);
			} catch (Exception ex) {
				Log.Error(
					$"Could not clear custom data for plugin “{plugin.Name}”, module id {plugin.ModuleId}.",
					ex);
				throw new ExternalOperationFailedException(ex.Message);
			}
		}

        /// <summary>
        /// Returns what the service gives for this plugin's module id, with true passed as the
        /// second argument.
        /// </summary>
        private IDictionary<string, string> GetAllCustomData() {
			try {
				return Services.CustomData.GetAll(plugin.ModuleId, true);
			} catch (Exception ex) {
				Log.Error(
					$"Could not get all custom data for plugin “{plugin.Name}”, module id {plugin.ModuleId}.",
					ex);
				throw new ExternalOperationFailedException(ex.Message);
			}
        }

        private UserFullName GetUserFullName(IUser user) {
			return user.CreateApiUserFullName();
        }

        /// <summary>
        /// When the local terminal is itself the main terminal, an InvalidOperationException is
        /// thrown instead of a result. Otherwise it reports the main cash service's IsConnected
        /// flag.
        /// </summary>
        private bool IsConnectedToMainTerminal() {
			var mainCashService = ServiceFactory.Instance.MainCash;
			if (mainCashService.IsMainCash) {
				throw new InvalidOperationException("Local terminal is main");
			}
			return mainCashService.IsConnected;
		}
    }
}
