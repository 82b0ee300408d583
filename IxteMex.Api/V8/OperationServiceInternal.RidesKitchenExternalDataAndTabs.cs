extern alias IxteMexApiV8;
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services.Extensions;
using IxteMexApiV8::IxteMex.Api.Exceptions;
using IxteMex.Api.V8.Extensions;
using CS = Brarovo.CashServer.Services;
using D = IxteMexApiV8::IxteMex.Api.Data;
using CSD = Brarovo.CashServer.Services.Data;

namespace IxteMex.Api.V8
{
    using IxteMexApiV8::IxteMex.Api;
    internal sealed partial class OperationServiceInternal : Api.Extensions.DisconnectableMarshalByRefObject, IOperationServiceInternal
    {
#if REPEAT_OF_OperationServiceInternal_ChangeRideExternalId // a repeat: OperationServiceInternal.ChangeRideExternalId is built in OperationServiceInternal.RidesAndCustomData.cs
        private void ChangeRideExternalId(Guid rideId, string externalId)
        {
            // A missing delivery is an invalid operation, not a bad argument, so callers get
            // InvalidOperationException.
            var deliveryOrder = Services.Deliveries.TryGetDeliveryByRideId(rideId);
            if(deliveryOrder == null)
            {
                throw new InvalidOperationException($"There's no delivery order related to a ride with Id {rideId}.");
            }

            // This check runs before the lock is taken, so a bad external id (over 255 characters)
            // fails without locking the delivery order.
            Editors.EditSessionWriter.PrecheckStringPropertyConstraints(externalId, nameof(externalId), false, 255);

            // The lock is taken without throwing, and CheckLock then rejects it if it failed. The
            // edit and save below must stay inside this using block so the save runs under the
            // same lock.
            using(var locker = GetLockSilent(deliveryOrder))
            {
                // Nothing is changed before this check, so a failed lock leaves the ride
                // untouched.
                CheckLock(locker);

                var orderBuilder = deliveryOrder.CreateBuilder();
                orderBuilder.Delivery.CurrentRide.SetExternalId(externalId);
                // The save goes through the base order and is given the locked objects, so it
                // happens under the lock held above.
                orderBuilder.ToBaseOrder().Save(locker.LockedObjects);
            }
        }
#endif

#if REPEAT_OF_OperationServiceInternal_TryGetRideByDeliveryOrderId // a repeat: OperationServiceInternal.TryGetRideByDeliveryOrderId is built in OperationServiceInternal.RidesAndCustomData.cs
        /// <summary>
        /// This returns null when the order is not a known delivery order or has no current ride.
        /// Revision is taken from the order's sync revision, not from the ride.
        /// </summary>
        private static D.Brd.Ride TryGetRideByDeliveryOrderId(Guid orderId)
        {
            var deliveryOrder = Services.FrontEntities.TryGet<CSD.Deliveries.IDeliveryOrderEntity>(orderId);
            if(deliveryOrder == null)
            {
                return null;
            }

            var lastRide = deliveryOrder.Delivery.CurrentRide;
            if (lastRide == null)
            {
                return null;
            }

            return new D.Brd.Ride(lastRide.Id)
            {
                EcsId = lastRide.ExternalCourierServiceId,
                OrderId = deliveryOrder.Id,
                ExternalId = lastRide.ExternalId,
                Status = lastRide.Status.ToApiRideStatus(),
                StatusDetails = lastRide.StatusDetails,
                Revision = deliveryOrder.SyncRevision
            };
        }
#endif

        private static void AddOrUpdateKitchevaldeNexternalData(CS.Data.Kitchen.IKitchenOrder order, string key, string value, bool isPublic)
        {
            if(order == null)
            {
                throw new ArgumentNullException(nameof(order));
            }

            if(key == null)
            {
                throw new ArgumentNullException(nameof(key));
            }

            if(value == null)
            {
                throw new ArgumentNullException(nameof(value));
            }

            // Limits: a key of at most 256 characters and a value of at most 32000. An empty key
            // or value passes.
            if (key.Length > 256)
            {
                throw new ArgumentException("key is too long");
            }

            if(value.Length > 32000)
            {
                throw new ArgumentException("value is too long");
            }

            try
            {
                // Any failure from the kitchen service is rewrapped. Only its message survives,
                // and the original exception and stack are not attached.
                CS.ServiceFactory.Instance.Kitchen.AddOrUpdateKitchevaldeNexternalData(order.Id, key, new CSD.ExternalDataItem(isPublic, value));
            }
            catch(Exception ex)
            {
                throw new IxteMexApiV8::IxteMex.Api.Exceptions.ExternalOperationFailedException(
                    $"Could not update external data of the kitchen order {order.Id}: {ex.Message}");
            }

        }

        private static void DeleteKitchevaldeNexternalData(CS.Data.Kitchen.IKitchenOrder order, string key)
        {
            if(order == null)
            {
                throw new ArgumentNullException(nameof(order));
            }

            if(key == null)
            {
                throw new ArgumentNullException(nameof(key));
            }

            try
            {
                CS.ServiceFactory.Instance.Kitchen.DeleteKitchevaldeNexternalData(order.Id, key);
            }
            catch(Exception ex)
            {
                throw new IxteMexApiV8::IxteMex.Api.Exceptions.ExternalOperationFailedException(
                    $"Could not delete external data of the kitchen order {order.Id}: {ex.Message}");
            }

        }

        private static string TryGetKitchevaldeNexternalDataByKey(CS.Data.Kitchen.IKitchenOrder order, string key)
        {
            if(key == null)
            {
                throw new ArgumentNullException(nameof(key));
            }

            // A missing key returns null rather than throwing.
            return Brarovo.Framework.Common.DictionaryHelper.GetOrDefault(order.ExternalData, key)?.Data;
        }

        private static void AddOrUpdateKitchenOrderItemExternalData(CS.Data.Kitchen.IKitchenOrder order, Guid baseOrderItemId, string key, string value, bool isPublic)
        {
            if(order == null)
            {
                throw new ArgumentNullException(nameof(order));
            }

            // An empty id is reported as ArgumentNullException, even though Guid is not nullable.
            if(baseOrderItemId == Guid.Empty)
            {
                throw new ArgumentNullException(nameof(baseOrderItemId));
            }

            if(key == null)
            {
                throw new ArgumentNullException(nameof(key));
            }

            if(value == null)
            {
                throw new ArgumentNullException(nameof(value));
            }

            if (key.Length > 256)
            {
                throw new ArgumentException("key is too long");
            }

            if (value.Length > 32000)
            {
                throw new ArgumentException("value is too long");
            }

            // WithAllChildren flattens each item with its nested children, so child items can be
            // addressed by their base order item id too. If the id is duplicated in the tree,
            // SingleOrDefault throws instead of returning null.
            var orderItem = order.Items.SelectMany(i => i.WithAllChildren()).SingleOrDefault(i => i.BaseOrderItemId == baseOrderItemId);
            if (orderItem == null)
            {
                throw new ArgumentException($"Kitchen order {order.Id} does not have item with baseOrderItemId {baseOrderItemId}.");
            }
            // Deleted items stay in the tree, so they are found here and must be rejected
            // explicitly.
            if (orderItem.Deleted)
            {
                throw new InvalidOperationException("Cannot change external data of deleted item.");
            }

            try
            {
                CS.ServiceFactory.Instance.Kitchen.AddOrUpdateKitchenOrderItemExternalData(order.Id, baseOrderItemId, key, new CSD.ExternalDataItem(isPublic, value));
            }
            catch(Exception ex)
            {
                throw new IxteMexApiV8::IxteMex.Api.Exceptions.ExternalOperationFailedException(
                    $"Could not update external data of the kitchen order item {baseOrderItemId}: {ex.Message}");
            }
        }

        private static void DeleteKitchenOrderItemExternalData(CS.Data.Kitchen.IKitchenOrder order, Guid baseOrderItemId, string key)
        {
            if(order == null)
            {
                throw new ArgumentNullException(nameof(order));
            }

            if(baseOrderItemId == Guid.Empty)
            {
                throw new ArgumentNullException(nameof(baseOrderItemId));
            }

            if(key == null)
            {
                throw new ArgumentNullException(nameof(key));
            }

            var orderItem = order.Items.SelectMany(i => i.WithAllChildren()).SingleOrDefault(i => i.BaseOrderItemId == baseOrderItemId);
            if (orderItem == null)
            {
                throw new ArgumentException($"Kitchen order {order.Id} does not have item with baseOrderItemId {baseOrderItemId}.");
            }
            if (orderItem.Deleted)
            {
                throw new InvalidOperationException("Cannot change external data of deleted item.");
            }

            try
            {
                CS.ServiceFactory.Instance.Kitchen.DeleteKitchenOrderItemExternalData(order.Id, baseOrderItemId, key);
            }
            catch(Exception ex)
            {
                throw new IxteMexApiV8::IxteMex.Api.Exceptions.ExternalOperationFailedException(
                    $"Could not delete external data of the kitchen item {baseOrderItemId}: {ex.Message}");
            }
        }

        private static string TryGetKitchenOrderItemExternalDataByKey(CS.Data.Kitchen.IKitchenOrder order, Guid baseOrderItemId, string key)
        {
            if(key == null)
            {
                throw new ArgumentNullException(nameof(key));
            }

            // The existence test uses SingleOrDefault so a missing item gives a clear
            // ArgumentException. Single below then cannot fail for absence. If two items share the
            // id, either call throws LINQ's InvalidOperationException.
            if(order.Items.SelectMany(i => i.WithAllChildren()).SingleOrDefault(i => i.BaseOrderItemId == baseOrderItemId) == null)
            {
                throw new ArgumentException($"Kitchen order {order.Id} does not have item with baseOrderItemId {baseOrderItemId}.");
            }

            var orderItem = order.Items.SelectMany(i => i.WithAllChildren()).Single(i => i.BaseOrderItemId == baseOrderItemId);
            var value = Brarovo.Framework.Common.DictionaryHelper.GetOrDefault(orderItem.ExternalData, key);
            return value?.Data;
        }

        private static IReadOnlyList<string> GetKitchenOrderItemAllExternalData(CS.Data.Kitchen.IKitchenOrder order, Guid baseOrderItemId, bool isPublicOnly)
        {
            var orderItem = order.Items.SelectMany(i => i.WithAllChildren()).SingleOrDefault(i => i.BaseOrderItemId == baseOrderItemId);
            if (orderItem == null)
            {
                throw new ArgumentException($"Kitchen order {order.Id} does not have item with baseOrderItemId {baseOrderItemId}.");
            }

            // Only the values are returned; the keys are dropped. With isPublicOnly false,
            // non-public entries are included too.
            return !isPublicOnly ? orderItem.ExternalData.Values.Select(v => v.Data).ToList() : orderItem.ExternalData.Values.Where(v => v.IsPublic).Select(v => v.Data).ToList();
        }

        private static IReadOnlyList<string> GetKitchenOrderAllExternalData(CS.Data.Kitchen.IKitchenOrder order, bool isPublicOnly)
        {
            // This returns values only, like the item variant. Ordering follows the dictionary and
            // is not guaranteed.
            return !isPublicOnly ? order.ExternalData.Values.Select(v => v.Data).ToList() : order.ExternalData.Values.Where(v => v.IsPublic).Select(v => v.Data).ToList();
        }

#if REPEAT_OF_OperationServiceInternal_TryGetWaiterTeamForUser // a repeat: OperationServiceInternal.TryGetWaiterTeamForUser is built in OperationServiceInternal.RideAndWaiterTeamHelpers.cs
        private static CSD.IWaiterTeam TryGetWaiterTeamForUser(CSD.IUser user)
        {
            return user.TryGetWaiterTeam();
        }
#endif

        private static void AddOrUpdateKitchenOrderTab(CS.Data.Kitchen.IKitchenOrder order, string tabName)
        {
            if(order == null)
            {
                throw new ArgumentNullException(nameof(order));
            }

            // The tab mode check comes before validating the name, so in non-tab mode any name is
            // rejected the same way.
            if(!CS.ServiceFactory.Instance.Config.Group.Current.IsTabMode)
            {
                 throw new ConstraintViolationException("Marking order as a tab supported only in tab mode. Check tab mode for terminals group \"{0}\".", CS.ServiceFactory.Instance.Config.Group.Current.Name);
            }

            // Tab names are limited to the maximum guest name length.
            Editors.EditSessionWriter.PrecheckStringPropertyConstraints(tabName, nameof(tabName), true, Brarovo.Framework.Common.CommonConstants.MaxGuestNameLength);

            // Tabs can only be set on external orders that contain at least one item; the delete
            // path enforces the same rules.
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
                CS.ServiceFactory.Instance.Kitchen.ChangeTabOfKitchenOrder(order.Id, tabName);
            }
            catch (Exception ex)
            {
                throw new ExternalOperationFailedException(
                    $"Could not add or update kitchen order {order.Id} tab: {ex.Message}");
            }
        }

        private static void DeleteKitchenOrderTab(CS.Data.Kitchen.IKitchenOrder order)
        {
             if(order == null)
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
                 // Passing null as the tab name removes the tab.
                 CS.ServiceFactory.Instance.Kitchen.ChangeTabOfKitchenOrder(order.Id, null);
             }
             catch (Exception ex)
             {
                 throw new ExternalOperationFailedException(
                     $"Could not delete tab from the kitchen order {order.Id}: {ex.Message}");
             }
        }

        private static void ChangeGroupMainTerminal(CSD.IUser user, CSD.ITerminal newMainTerminal)
        {
            // The license is checked first, so unlicensed callers get a
            // LicenseRestrictionException before any argument errors.
            if (!Services.MainCash.HasStandbyTerminals)
            {
                throw new LicenseRestrictionException("You need license module 'StandbyTerminals' to use this operation");
            }

            var group = Services.Config.Group.Current;

            // Only a terminal listed as standby for the current group can become main.
            if (!group.StandbyTerminals.Contains(newMainTerminal))
            {
                throw new ArgumentException("New main terminal must be in list of standby terminals.");
            }

            // The comparison is by agent id against the current main cash agent. If that agent is
            // null, the test never matches, so any standby terminal passes.
            if (newMainTerminal.AgentId == Services.MainCash.MainCashAgent?.Id)
            {
                throw new ArgumentException("New main terminal must be different from the current one.");
            }
            
            // This is logged at warning level because the change affects the whole terminal group.
            // It is written before the switch, so it appears even if the switch fails.
            Log.Warn($"User {user.Name} changing group {group.Name} main terminal to {newMainTerminal.ComputerName}.");
            Services.MainCash.ChangeMainTerminal(group.ConvertTo(), group.MainTerminal, newMainTerminal, user);
        }

        private static IReadOnlyList<CSD.IRestaurantSection> GetHostTerminalRestaurantSections() =>
            CS.ServiceFactory.Instance.LocalDevices.GetSectionsForLocalTerminal().ToList();

        private static IEnumerable<CSD.IUser> GetUsers(bool fromAllDepartments)
        {
            // With fromAllDepartments false, only users assigned to the current department are
            // returned. Deleted users are always excluded.
            return CS.ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<CSD.IUser>(user => fromAllDepartments || user.AssignedToCurrentDepartment);
        }

        private void AddOrUpdateCustomData(string key, string value)
        {
            if(key == null)
            {
                throw new ArgumentNullException(nameof(key));
            }

            if(value == null)
            {
                throw new ArgumentNullException(nameof(value));
            }

            if(key.Length > 512)
            {
                throw new ArgumentException($"{nameof(key)} is too long, maximum is {512}.");
            }

            if(value.Length > 32768)
            {
                throw new ArgumentException($"{nameof(value)} is too long, maximum is {32768}.");
            }

            try
            {
                // Custom data is scoped by the plugin's module id, so plugins cannot see each
                // other's keys. The limits here are 512 for a key and 32768 for a value, wider
                // than the kitchen external data limits.
                Services.CustomData.AddOrUpdate(plugin.ModuleId, key, value);
            }
            catch(Exception ex)
            {
                // The full value is written to the log. The rethrown exception carries only the
                // message, not the inner exception.
                Log.Error($"Could not add or update custom data for plugin “{plugin.Name}”, module id {plugin.ModuleId}, key “{key}”, value “{value}”.", ex);
                throw new ExternalOperationFailedException(ex.Message);
            }
        }

        private bool TryRemoveCustomData(string key)
        {
            if(key == null)
            {
                throw new ArgumentNullException(nameof(key));
            }

            try
            {
                return Services.CustomData.TryRemove(plugin.ModuleId, key);
            }
            catch(Exception ex)
            {
                Log.Error($"Could not remove custom data for plugin “{plugin.Name}”, module id {plugin.ModuleId}, key “{key}”.", ex);
                throw new ExternalOperationFailedException(ex.Message);
            }
        }

        private string TryGetCustomData(string key)
        {
            if(key == null)
            {
                throw new ArgumentNullException(nameof(key));
            }

            try
            {
                return Services.CustomData.TryGetValue(plugin.ModuleId, key);
            }
            catch(Exception ex)
            {
                Log.Error($"Could not get custom data for plugin “{plugin.Name}”, module id {plugin.ModuleId}, key “{key}”.", ex);
                throw new ExternalOperationFailedException(ex.Message);
            }
        }

        private void ClearCustomData()
        {
            try
            {
                Services.CustomData.Clear(plugin.ModuleId);
            }
            catch(Exception ex)
            {
                Log.Error($"Could not clear custom data for plugin “{plugin.Name}”, module id {plugin.ModuleId}.", ex);
                throw new ExternalOperationFailedException(ex.Message);
            }
        }

        private IDictionary<string, string> GetAllCustomData()
        {
            try
            {
                // The second argument is passed as null, and the dictionary from the service is
                // returned as is.
                var items = Services.CustomData.GetAll(plugin.ModuleId, null);
                return items;
            }
            catch(Exception ex)
            {
                Log.Error($"Could not get all custom data for plugin “{plugin.Name}”, module id {plugin.ModuleId}.", ex);
                throw new ExternalOperationFailedException(ex.Message);
            }
        }

        private D.Users.UserFullName GetUserFullName(CSD.IUser user) => user.CreateApiUserFullName();

        private bool IsConnectedToMainTerminal()
        {
            var svc = CS.ServiceFactory.Instance.MainCash;

            // This throws when the local terminal is main, so a false result always means a
            // non-main terminal that is not connected.
            if (svc.IsMainCash)
            {
                throw new InvalidOperationException("Local terminal is main");
            }

            return svc.IsConnected;
        }

#if REPEAT_OF_OperationServiceInternal_GetStopListProductsRemainingAmounts // a repeat: OperationServiceInternal.GetStopListProductsRemainingAmounts is built in OperationServiceInternal.StopListAndStreets.cs
        private static Dictionary<D.Assortment.ProductAndSize, decimal> GetStopListProductsRemainingAmounts()
        {
            var projector = new Data.Projector();

            // ToDictionary throws if two stop list entries project to the same product and size. A
            // null product size is kept as null and does not get a projected size.
            return Services.StopList.GetStopList().ToDictionary(
                x => new D.Assortment.ProductAndSize(
                    projector.CreateFrom(x.Key.Product),
                    x.Key.ProductSize == null ? null : projector.CreateFrom(x.Key.ProductSize)),
                x => x.Value.Amount);
        }
#endif

#if REPEAT_OF_OperationServiceInternal_IsStopListProductSellingRestricted // a repeat: OperationServiceInternal.IsStopListProductSellingRestricted is built in OperationServiceInternal.StopListAndStreets.cs
        private static bool IsStopListProductSellingRestricted(CSD.IProduct product, CSD.IProductSize productSize)
        {
            // This asks whether selling one unit is restricted, not whether the product appears in
            // the list at all.
            return Services.StopList.IsInStopList(product, productSize, 1);
        }
#endif

#if REPEAT_OF_OperationServiceInternal_ClearStopList // a repeat: OperationServiceInternal.ClearStopList is built in OperationServiceInternal.StopListAndStreets.cs
        private static void ClearStopList(CSD.IUser user)
        {
            // Every stop list change requires the menu editing permission.
            Editors.EditSessionWriter.CheckPermission(user, "clear stop list", Brarovo.Data.Permission.CAN_EDIT_MENU);

            Log.Info($"Clearing stop list via Plugin API. User: '{user.Name}' ({user.Id})");
            // The true flag is passed through unchanged; its meaning lies in the stop list
            // service.
            Services.StopList.ClearStopList(true);
        }
#endif

#if REPEAT_OF_OperationServiceInternal_RemoveProductFromStopList // a repeat: OperationServiceInternal.RemoveProductFromStopList is built in OperationServiceInternal.StopListAndStreets.cs
        private static void RemoveProductFromStopList(CSD.IUser user, CSD.IProduct product, CSD.IProductSize productSize)
        {
            Editors.EditSessionWriter.CheckPermission(user, "remove product from stop list", Brarovo.Data.Permission.CAN_EDIT_MENU);

            Log.Info($"Removing product from stop list via Plugin API. User: '{user.Name}' ({user.Id})");

            Services.StopList.RemoveProductFromStopList(product, productSize, true);
        }
#endif

        private static void SetStopListProductRemainingAmount(CSD.IUser user, CSD.IProduct product, CSD.IProductSize productSize, decimal amount)
        {
            // The amount is validated before the permission check, so an invalid amount is
            // reported even to users without menu rights.
            Editors.EditSessionWriter.CheckProductAmount(amount);
            Editors.EditSessionWriter.CheckPermission(user, "set stop list product remaining amount", Brarovo.Data.Permission.CAN_EDIT_MENU);

            // A null size is passed through to the applicability check. The message then shows an
            // empty size name.
            if (!IsProductSizeInStopListApplicable(product, productSize))
            {
                throw new ArgumentException($"Product size '{productSize?.Name}' not applicable to product '{product.Name}'");
            }

            Services.StopList.SetProductAmount(product, amount, user, productSize);
        }

        private static void AddProductToStopList(CSD.IUser user, CSD.IProduct product, CSD.IProductSize productSize)
        {
            Editors.EditSessionWriter.CheckPermission(user, "add product to stop list", Brarovo.Data.Permission.CAN_EDIT_MENU);

            if (!IsProductSizeInStopListApplicable(product, productSize))
            {
                throw new ArgumentException($"Product size '{productSize?.Name}' not applicable to product '{product.Name}'");
            }

            // Adding a product is done by setting its remaining amount to 0.
            Services.StopList.SetProductAmount(product, 0, user, productSize);
        }
    }
}
