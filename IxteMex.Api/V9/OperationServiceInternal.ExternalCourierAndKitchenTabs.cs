/*
 * Carries out plugin requests on delivery rides, kitchen orders and their items, terminal groups
 * and users, turning API arguments into calls on the cash-server services. Ride changes find the
 * delivery order by ride id, take its lock silently and verify it, change a builder, then save
 * under the locked objects. Kitchen external-data and tab changes check their arguments here, then
 * call the kitchen service and rewrap any failure as ExternalOperationFailedException carrying
 * only the original message. The read methods work on the entities directly and return API models,
 * strings or fresh dictionaries.
 */
extern alias IxteMexApiV9;
using System;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using IxteMexApiV9::IxteMex.Api.Data.Brd;
using IxteMexApiV9::IxteMex.Api.Data.Common;
using IxteMex.Api.Data.Deliveries;
using IxteMexApiV9::IxteMex.Api.Data.Kitchen;
using IxteMexApiV9::IxteMex.Api.Data.Orders;
using IxteMexApiV9::IxteMex.Api.Data.Payments;
using IxteMexApiV9::IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using IxteMex.Api.V10;
using IxteMex.Api.V9.Editors;
using IxteMex.Api.V9.Extensions;
using Brarovo.Framework.Common;
using Brarovo.Framework.Data;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.CashServer.Services.Data.Kitchen;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.Data.Payments;
using Brarovo.CashServer.Services.EntityBuilders;
using Brarovo.CashServer.Services.EntityBuilders.Deliveries;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.EntityBuilders.Payments;
using Brarovo.CashServer.Services.Extensions;
using ExternalCourier = Brarovo.CashServer.Services.Data.Deliveries.ExternalCourier;
using ExternalCourierService = Brarovo.CashServer.Services.Data.Deliveries.ExternalCourierService;
using ExternalCourierServiceData = Brarovo.CashServer.Services.Data.Deliveries.ExternalCourierServiceData;
using ExternalDataItem = IxteMexApiV9::IxteMex.Api.Data.Common.ExternalDataItem;
using IDeliveryOrder = Brarovo.CashServer.Services.Data.Deliveries.IDeliveryOrder;
using IDeliveryOrderEntity = Brarovo.CashServer.Services.Data.Deliveries.IDeliveryOrderEntity;
using IExternalCourierService = Brarovo.CashServer.Services.Data.IExternalCourierService;
using IGroup = Brarovo.CashServer.Services.Data.IGroup;
using IKitchenOrder = Brarovo.CashServer.Services.Data.Kitchen.IKitchenOrder;
using IKitchenOrderCookingItem = Brarovo.CashServer.Services.Data.Kitchen.IKitchenOrderCookingItem;
using IKitchenOrderItem = Brarovo.CashServer.Services.Data.Kitchen.IKitchenOrderItem;
using IRestaurantSection = Brarovo.CashServer.Services.Data.IRestaurantSection;
using ITerminal = Brarovo.CashServer.Services.Data.ITerminal;
using IUser = Brarovo.CashServer.Services.Data.IUser;
using IWaiterTeam = Brarovo.CashServer.Services.Data.IWaiterTeam;
using Ride = IxteMexApiV9::IxteMex.Api.Data.Brd.Ride;
using RoutePointVisitInfo = IxteMexApiV9::IxteMex.Api.Data.Brd.RoutePointVisitInfo;
using IxteMexApiV9::IxteMex.Api.V9;

namespace IxteMex.Api.V9
{
	// ReSharper disable once InconsistentNaming
	internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IxteMexApiV9::IxteMex.Api.V9.IOperationServiceInternal
	{
		/// <summary>
		/// Returns false with no change when the new courier equals the current one under the ==
		/// operator, and true once the new data has been handed to the deliveries service. A
		/// current ride must exist, and that is checked before the comparison.
		/// </summary>
		private bool SetExternalCourierServiceData(IDeliveryOrderBuilder orderBuilder, ExternalCourier newCourier, IUser authUser)
		{
			Brarovo.CashServer.Services.Data.Ride ride = orderBuilder.Delivery.CurrentRide;
			if(ride == null)
			{
				throw new InvalidOperationException("Delivery ride can't be null when ECS courier is assigned to the delivery.");
			}

			// The null-conditional gives a null old courier when the delivery has no courier
			// service data, so a null new courier then counts as unchanged.
			ExternalCourier oldCourier = orderBuilder.Delivery.ExternalCourierServiceData?.Courier;

			//We should not change anything if passed data and current data are the same
			if(newCourier == oldCourier)
			{
				Log.Debug($"Plugin '{plugin.Name}' passed new ECS courier data of a ride with id = '{ride.Id}' of a delivery order " +
					$"#'{orderBuilder.Number} {orderBuilder.Id}', which matched current ECS courier. Changes were not applied.");
				return false;
			}

			// The existing service's id and name are copied into the new data, so only the courier
			// part differs from what the delivery already holds.
			IExternalCourierService service = orderBuilder.Delivery.ExternalCourierServiceData.Service;
			ExternalCourierServiceData serviceData = new ExternalCourierServiceData(
				new ExternalCourierService(service.Id, service.Name),
				newCourier);
			ServiceFactory.Instance.Deliveries.SetExternalCourierServiceData(orderBuilder, serviceData, authUser);

			// Null-conditionals make a missing old or new courier print as empty text, so clearing
			// a courier still logs a full line.
			Log.Debug("ECS courier data of a ride with id = '" + ride.Id + "' of a delivery order #'" +
									orderBuilder.Number + " " + orderBuilder.Id + "' " +
									"changed by plugin '" + plugin.Name + "'. Name: from '" +
									oldCourier?.Name + "' to '" + newCourier?.Name + "', phone: from '" +
									oldCourier?.Phone + "' to '" + newCourier?.Phone + "', comment: from '" +
									oldCourier?.Comment + "' to '" + newCourier?.Comment + "'.");
			return true;
		}

		/// <summary>
		/// The ride is located through its delivery order, so a missing order throws before
		/// externalId is validated. The id may be null, empty or whitespace but no longer than 255
		/// characters.
		/// </summary>
		private void ChangeRideExternalId(Guid rideId, string externalId)
		{
			IDeliveryOrderEntity orderEntity = Services.Deliveries.TryGetDeliveryByRideId(rideId);
			if(orderEntity == null)
			{
				throw new InvalidOperationException($"There's no delivery order related to a ride with Id {rideId}.");
			}

			EditSessionWriter.PrecheckStringPropertyConstraints(externalId, "externalId", checkForNullEmptyAndWhitespaces: false, maxLength: 255);

			// The lock is taken silently and checked by CheckLock before any change; the using
			// block frees it even when the save throws.
			using(ILockHolder lockHolder = GetLockSilent(orderEntity))
			{
				CheckLock(lockHolder);
				IDeliveryOrderBuilder orderBuilder = orderEntity.CreateBuilder();
				orderBuilder.Delivery.CurrentRide.SetExternalId(externalId);

				// The save is given the objects locked here, so it works under this method's lock.
				orderBuilder.ToBaseOrder().Save(lockHolder.LockedObjects);
			}
		}

		/// <summary>
		/// Both visit infos are required. A missing order gives EntityNotFoundException typed as
		/// the API Ride rather than InvalidOperationException.
		/// </summary>
		private void ChangeRideRoutePointVisitInfo(Guid rideId, RoutePointVisitInfo sourceInfo, RoutePointVisitInfo destinationInfo)
		{
			if (sourceInfo == null)
			{
				throw new ArgumentNullException(nameof(sourceInfo));
			}

			if (destinationInfo == null)
			{
				throw new ArgumentNullException(nameof(destinationInfo));
			}

			IDeliveryOrderEntity orderEntity = Services.Deliveries.TryGetDeliveryByRideId(rideId);
			if (orderEntity == null)
			{
				throw new EntityNotFoundException(rideId, typeof(Ride));
			}

			IDeliveryOrderBuilder orderBuilder = orderEntity.CreateBuilder();
			// The old values are read from the builder before the change so the log can show them
			// next to the new ones.
			Brarovo.CashServer.Services.Data.Deliveries.RoutePointVisitInfo oldSource = orderBuilder.Delivery.CurrentRide?.SourcePointVisitInfo;
			Brarovo.CashServer.Services.Data.Deliveries.RoutePointVisitInfo oldDestination = orderBuilder.Delivery.CurrentRide?.DestinationPointVisitInfo;

			// Both values are converted before the lock is taken, so a conversion failure never
			// holds the lock.
			Brarovo.CashServer.Services.Data.Deliveries.RoutePointVisitInfo newSource = sourceInfo.ConvertToCashServer();
			Brarovo.CashServer.Services.Data.Deliveries.RoutePointVisitInfo newDestination = destinationInfo.ConvertToCashServer();

			using (ILockHolder lockHolder = GetLockSilent(orderEntity))
			{
				CheckLock(lockHolder);

				// With no current ride the set is skipped, yet the order is still saved and the
				// change logged.
				orderBuilder.Delivery.CurrentRide?.SetRoutPointInfo(newSource, newDestination);

				orderBuilder.ToBaseOrder().Save(lockHolder.LockedObjects);
			}

			// Runs after the using block, so it logs only after the save has returned without
			// throwing.
			Log.Debug($"Route points visit info of a ride with id = '{rideId}' of a delivery order #'{orderEntity.Number} {orderEntity.Id}' changed by plugin '{plugin.Name}'" +
				$" from 'Source = {oldSource}, Destination = {oldDestination}'" +
				$"{Environment.NewLine} to 'NewSource = {newSource}, NewDestination = {newDestination}'.");
		}

		/// <summary>
		/// Returns null when no delivery order has this id or the order has no current ride.
		/// Otherwise the ride is copied into the API model, and Revision comes from the order's
		/// local revision.
		/// </summary>
		[CanBeNull]
		private static Ride TryGetRideByDeliveryOrderId(Guid orderId)
		{
			IDeliveryOrderEntity orderEntity = Services.FrontEntities.TryGet<IDeliveryOrderEntity>(orderId);
			if (orderEntity == null)
			{
				return null;
			}

			Brarovo.CashServer.Services.Data.Ride ride = orderEntity.Delivery.CurrentRide;
			if (ride == null)
			{
				return null;
			}

			return new Ride(ride.Id)
			{
				EcsId = ride.ExternalCourierServiceId,
				DeliveryOfferId = ride.DeliveryOfferId,
				OrderId = orderEntity.Id,
				ExternalId = ride.ExternalId,
				Status = ride.Status.ToApiRideStatus(),
				StatusDetails = ride.StatusDetails,
				Revision = orderEntity.LocalRevision
			};
		}

		/// <summary>
		/// Resolves the kitchen order by id through FrontEntities.Get and hands it to the overload
		/// that does the checks.
		/// </summary>
		private static void AddOrUpdateKitchevaldeNexternalData(Guid kitchenOrderId, string key, ExternalDataItem externalDataItem)
		{
			AddOrUpdateKitchevaldeNexternalData(Services.FrontEntities.Get<IKitchenOrder>(kitchenOrderId), key, externalDataItem);
		}

		/// <summary>
		/// Checks run in order: order, then key (not null, empty or whitespace, at most 256
		/// characters), then the item. The item's IsPublic and Value are copied into a cash-server
		/// item before the call.
		/// </summary>
		private static void AddOrUpdateKitchevaldeNexternalData(IKitchenOrder order, string key, ExternalDataItem externalDataItem)
		{
			if (order == null)
				throw new ArgumentNullException(nameof(order));

			EditSessionWriter.PrecheckStringPropertyConstraints(key, nameof(key), checkForNullEmptyAndWhitespaces: true, maxLength: 256);

			if (externalDataItem == null)
				throw new ArgumentNullException(nameof(externalDataItem));

			try
			{
				ServiceFactory.Instance.Kitchen.AddOrUpdateKitchevaldeNexternalData(order.Id, key, new Brarovo.CashServer.Services.Data.ExternalDataItem(
					externalDataItem.IsPublic, externalDataItem.Value));
			}
			catch (Exception exception)
			{
				throw new ExternalOperationFailedException($"Could not update external data of the kitchen order {order.Id}: {exception.Message}");
			}
		}

		/// <summary>
		/// Unlike the add method, the key is only null-checked, so an empty or whitespace key goes
		/// on to the kitchen service.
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
			catch (Exception exception)
			{
				throw new ExternalOperationFailedException($"Could not delete external data of the kitchen order {order.Id}: {exception.Message}");
			}
		}

		/// <summary>
		/// The order is not null-checked here. A key with no entry gives null from GetOrDefault and
		/// so returns null.
		/// </summary>
		private static string TryGetKitchevaldeNexternalDataByKey(IKitchenOrder order, string key)
		{
			if (key == null)
				throw new ArgumentNullException(nameof(key));

			Brarovo.CashServer.Services.Data.ExternalDataItem data = order.ExternalData.GetOrDefault(key);

			return data?.Data;
		}

		private static string TryGetKitchevaldeNexternalDataByKey(Guid kitchenOrderId, string key)
		{
			return TryGetKitchevaldeNexternalDataByKey(Services.FrontEntities.Get<IKitchenOrder>(kitchenOrderId), key);
		}

		/// <summary>
		/// An empty base item id is refused with ArgumentNullException. The key rules match those
		/// for order-level data.
		/// </summary>
		private static void AddOrUpdateKitchenOrderItemExternalData(IKitchenOrder order, Guid baseOrderItemId, string key, ExternalDataItem externalDataItem)
		{
			if (order == null)
				throw new ArgumentNullException(nameof(order));

			if (baseOrderItemId == Guid.Empty)
				throw new ArgumentNullException(nameof(baseOrderItemId));

			if (externalDataItem == null)
				throw new ArgumentNullException(nameof(externalDataItem));

			EditSessionWriter.PrecheckStringPropertyConstraints(key, nameof(key), checkForNullEmptyAndWhitespaces: true, maxLength: 256);

			// Each top-level item is flattened with all its children, so nested items are found
			// too. Two matches make SingleOrDefault throw.
			IKitchenOrderItem kitchenOrderItem = order.Items.SelectMany(i => i.WithAllChildren()).SingleOrDefault(i => i.BaseOrderItemId == baseOrderItemId);
			if (kitchenOrderItem == null)
			{
				throw new ArgumentException($"Kitchen order {order.Id} does not have item with baseOrderItemId {baseOrderItemId}.");
			}

			// Items marked deleted can still be found, so they are refused explicitly.
			if (kitchenOrderItem.Deleted)
			{
				throw new InvalidOperationException("Cannot change external data of deleted item.");
			}

			try
			{
				ServiceFactory.Instance.Kitchen.AddOrUpdateKitchenOrderItemExternalData(order.Id, baseOrderItemId, key, new Brarovo.CashServer.Services.Data.ExternalDataItem(
					externalDataItem.IsPublic, externalDataItem.Value));
			}
			catch (Exception exception)
			{
				throw new ExternalOperationFailedException($"Could not update external data of the kitchen order item {baseOrderItemId}: {exception.Message}");
			}
		}

		/// <summary>
		/// Same item lookup and deleted-item check as the add method, but the key is only
		/// null-checked.
		/// </summary>
		private static void DeleteKitchenOrderItemExternalData(IKitchenOrder order, Guid baseOrderItemId, string key)
		{
			if (order == null)
				throw new ArgumentNullException(nameof(order));

			if (baseOrderItemId == Guid.Empty)
				throw new ArgumentNullException(nameof(baseOrderItemId));

			if (key == null)
				throw new ArgumentNullException(nameof(key));

			IKitchenOrderItem kitchenOrderItem = order.Items.SelectMany(i => i.WithAllChildren()).SingleOrDefault(i => i.BaseOrderItemId == baseOrderItemId);
			if (kitchenOrderItem == null)
			{
				throw new ArgumentException($"Kitchen order {order.Id} does not have item with baseOrderItemId {baseOrderItemId}.");
			}

			if (kitchenOrderItem.Deleted)
			{
				throw new InvalidOperationException("Cannot change external data of deleted item.");
			}

			try
			{
				ServiceFactory.Instance.Kitchen.DeleteKitchenOrderItemExternalData(order.Id, baseOrderItemId, key);
			}
			catch (Exception exception)
			{
				throw new ExternalOperationFailedException($"Could not delete external data of the kitchen item {baseOrderItemId}: {exception.Message}");
			}
		}

		/// <summary>
		/// Unlike add and delete, there is no empty-id or deleted-item check, so data of a deleted
		/// item can still be read. A missing item throws, while a missing key returns null.
		/// </summary>
		private static string TryGetKitchenOrderItemExternalDataByKey(IKitchenOrder order, Guid baseOrderItemId, string key)
		{
			if (key == null)
				throw new ArgumentNullException(nameof(key));

			IKitchenOrderItem kitchenOrderItem = order.Items.SelectMany(i => i.WithAllChildren()).SingleOrDefault(i => i.BaseOrderItemId == baseOrderItemId);
			if (kitchenOrderItem == null)
			{
				throw new ArgumentException($"Kitchen order {order.Id} does not have item with baseOrderItemId {baseOrderItemId}.");
			}

			Brarovo.CashServer.Services.Data.ExternalDataItem data = kitchenOrderItem.ExternalData.GetOrDefault(key);

			return data?.Data;
		}

		/// <summary>
		/// Builds a new dictionary from key to stored value. For entries a (public) and b (not
		/// public), true gives {a} and false gives {a, b}.
		/// </summary>
		private static IReadOnlyDictionary<string, string> GetKitchenOrderItemAllExternalData(
			IKitchenOrder order,
			Guid baseOrderItemId,
			bool isPublicOnly)
		{
			IKitchenOrderItem kitchenOrderItem = order.Items.SelectMany(i => i.WithAllChildren()).SingleOrDefault(i => i.BaseOrderItemId == baseOrderItemId);
			if (kitchenOrderItem == null)
			{
				throw new ArgumentException($"Kitchen order {order.Id} does not have item with baseOrderItemId {baseOrderItemId}.");
			}

			return isPublicOnly
				? kitchenOrderItem.ExternalData.Where(i => i.Value.IsPublic).ToDictionary(k => k.Key, v => v.Value.Data)
				: kitchenOrderItem.ExternalData.ToDictionary(k => k.Key, v => v.Value.Data);
		}

		/// <summary>
		/// Same filter as the item version, applied to the order's own external data.
		/// </summary>
		private static IReadOnlyDictionary<string, string> GetKitchenOrderAllExternalData(
			IKitchenOrder order,
			bool isPublicOnly)
		{
			return isPublicOnly
				? order.ExternalData.Where(i => i.Value.IsPublic).ToDictionary(k => k.Key, v => v.Value.Data)
				: order.ExternalData.ToDictionary(k => k.Key, v => v.Value.Data);
		}

		[CanBeNull]
		private static IWaiterTeam TryGetWaiterTeamForUser(IUser user)
		{
			return user.TryGetWaiterTeam();
		}

		/// <summary>
		/// Needs the current terminal group to be in tab mode, a non-blank tab name within the
		/// guest name limit, and an external order with at least one item.
		/// </summary>
		private static void AddOrUpdateKitchenOrderTab(IKitchenOrder order, string tabName)
		{
			if (order == null)
				throw new ArgumentNullException(nameof(order));

			if (!ServiceFactory.Instance.Config.Group.Current.IsTabMode)
				throw new ConstraintViolationException("Marking order as a tab supported only in tab mode. Check tab mode for terminals group \"{0}\".",
					ServiceFactory.Instance.Config.Group.Current.Name);
			
			EditSessionWriter.PrecheckStringPropertyConstraints(tabName, nameof(tabName), checkForNullEmptyAndWhitespaces: true, maxLength: CommonConstants.MaxGuestNameLength);

			if (!order.IsExternal)
				throw new ArgumentException($"order {order.Id} must be external");
			if (!order.Items.Any())
				throw new InvalidOperationException($"Order {order.Id} has no items.");
			try
			{
				ServiceFactory.Instance.Kitchen.ChangeTabOfKitchenOrder(order.Id, tabName);
			}
			catch (Exception exception)
			{
				throw new ExternalOperationFailedException($"Could not add or update kitchen order {order.Id} tab: {exception.Message}");
			}
		}

		/// <summary>
		/// Clears the tab by passing null to the same call used to set it. Tab mode is not checked
		/// here, so a tab can be removed outside tab mode.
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
			catch (Exception exception)
			{
				throw new ExternalOperationFailedException($"Could not delete tab from the kitchen order {order.Id}: {exception.Message}");
			}
		}

		/// <summary>
		/// Needs the StandbyTerminals license, a new terminal from the current group's standby
		/// list, and an agent other than the current main cash agent. When there is no main cash
		/// agent, the comparison is against null.
		/// </summary>
		private static void ChangeGroupMainTerminal(IUser user, ITerminal newMainTerminal)
		{
			if (!Services.MainCash.HasStandbyTerminals)
			{
				throw new LicenseRestrictionException("You need license module 'StandbyTerminals' to use this operation");
			}

			IGroup group = Services.Config.Group.Current;
			if (!group.StandbyTerminals.Contains(newMainTerminal))
			{
				throw new ArgumentException("New main terminal must be in list of standby terminals.");
			}

			if (newMainTerminal.AgentId == Services.MainCash.MainCashAgent?.Id)
			{
				throw new ArgumentException("New main terminal must be different from the current one.");
			}

			Log.Warn("User " + user.Name + " changing group " + group.Name + " main terminal to " +
								newMainTerminal.ComputerName + ".");

			// The group's current main terminal is passed as the old one, next to the new terminal
			// and the acting user.
			Services.MainCash.ChangeMainTerminal(group.ConvertTo(), group.MainTerminal, newMainTerminal, user);
		}

		private static IReadOnlyList<IRestaurantSection> GetHostTerminalRestaurantSections()
		{
			// Copied into a list, so callers get a snapshot of the sections.
			return ServiceFactory.Instance.LocalDevices.GetSectionsForLocalTerminal().ToList();
		}

		/// <summary>
		/// true returns every user that is not deleted; false keeps only users assigned to the
		/// current department.
		/// </summary>
		private static IEnumerable<IUser> GetUsers(bool fromAllDepartments)
		{
			return ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<IUser>(user =>
				fromAllDepartments || user.AssignedToCurrentDepartment);
		}
	}
}
