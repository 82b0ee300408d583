/*
 * Builds incremental change sets for orders, delivery orders, kitchen orders and reserves, and
 * adds helpers for order external data, donation types, products and modifiers. Each change-set
 * method reads live entities whose LocalRevision is above revisionFrom and a map of deleted
 * entities from Services.FrontEntities. It drops live entities that also appear as deleted,
 * projects the rest through a new Data.Projector, and appends the deletions with a null payload.
 * The returned revision is the highest one in the set, or revisionFrom when nothing changed. The
 * helpers share no state besides the static Services accessor, and no call order is needed.
 */
extern alias IxteMexApiV10;
extern alias IxteMexApiV10Preview2;
namespace IxteMex.Api.V10Preview2
{
    using IxteMexApiV10::IxteMex.Api;
    using IxteMexApiV10Preview2::IxteMex.Api.V10Preview2;

    using System;
    using System.Collections.Generic;
    using System.Linq;
    using AdvancedRpcLib;
    using Brarovo.CashServer.Services;
    using Brarovo.CashServer.Services.Data;
    using Brarovo.CashServer.Services.Data.Deliveries;
    using Brarovo.CashServer.Services.Data.Orders;
    using Brarovo.CashServer.Services.Data.PriceList;
    using Brarovo.CashServer.Services.Data.Settings;
    using Brarovo.CashServer.Services.Extensions;
    using Brarovo.Data;
    using Brarovo.Framework.Common;
    using Brarovo.Framework.Data;
    using IxteMex.Api;
    using IxteMexApiV10::IxteMex.Api.Data.Brd;
    using IxteMexApiV10::IxteMex.Api.Data.Common;
    using IxteMexApiV10::IxteMex.Api.Data.Kitchen;
    using IxteMexApiV10::IxteMex.Api.Data.Orders;
    using IxteMex.Api.Extensions;
    using IxteMex.Api.V10Preview2;
    using IxteMex.Api.V10Preview2.Data;
    using IDeliveryOrder = IxteMexApiV10::IxteMex.Api.Data.Orders.IDeliveryOrder;
    using IReserve = IxteMexApiV10::IxteMex.Api.Data.Brd.IReserve;

    internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal
    {
        /// <summary>
        /// With excludeDeliveryOrders set, both the live query and the deleted lookup use
        /// ICommonOrderEntity instead of IBaseOrderEntity. Live orders must also pass
        /// IsOrderStatusValid(true) to be included.
        /// </summary>
        private static ChangedEntities<IOrder> GetChangedOrders(int revisionFrom, bool excludeDeliveryOrders = false)
        {
            var result = new List<ChangedEntity<IOrder>>();

            IReadOnlyList<IBaseOrderEntity> orders;
            // The flag picks the same entity type for both queries, so the live list and the
            // deleted map cover the same set of orders.
            if (excludeDeliveryOrders)
            {
                orders = Services.FrontEntities.GetAll<ICommonOrderEntity>(order => order.LocalRevision > revisionFrom && order.IsOrderStatusValid(true));
            }
            else
            {
                orders = Services.FrontEntities.GetAll<IBaseOrderEntity>(order => order.LocalRevision > revisionFrom && order.IsOrderStatusValid(true));
            }
            // The deleted map is keyed by entity id, and its value is used below as the revision
            // of the deletion.
            var deletedOrders = excludeDeliveryOrders
                ? Services.FrontEntities.GetDeletedFrontEntities<ICommonOrderEntity>(revisionFrom)
                : Services.FrontEntities.GetDeletedFrontEntities<IBaseOrderEntity>(revisionFrom);

            var projector = new Data.Projector();
            // Live entries come first and deletions follow. An id that is both live and deleted is
            // reported only once, as a deletion with a null payload.
            result.AddRange(orders
                .Where(o => !deletedOrders.ContainsKey(o.Id))
                .Select(o => new ChangedEntity<IOrder>(
                    o.Id,
                    projector.CreateFrom(o),
                    o.LocalRevision))
                .Concat(deletedOrders
                    .Select(o => new ChangedEntity<IOrder>(
                        o.Key,
                        null,
                        o.Value))));

            // Max runs over live and deleted entries together. For example, with revisionFrom 10,
            // live revisions 12 and 15 and a deletion at 14, the set reports 15. Enumerable.Max
            // would throw on an empty sequence, so the empty case is handled separately.
            if (result.Count != 0)
            {
                return new ChangedEntities<IOrder>(result, result.Max(e => e.Revision));
            }

            // An empty set returns revisionFrom unchanged, so the caller can pass the result back
            // as the next starting point.
            return new ChangedEntities<IOrder>(Array.Empty<ChangedEntity<IOrder>>(), revisionFrom);
        }
        /// <summary>
        /// Uses the same steps as GetChangedOrders, limited to delivery order entities and filtered
        /// by the same status check.
        /// </summary>
        private static ChangedEntities<IDeliveryOrder> GetChangedDeliveryOrders(int revisionFrom)
        {
            var result = new List<ChangedEntity<IDeliveryOrder>>();

            // Deleted delivery orders are not status-filtered, so a deletion is reported whatever
            // the order's last status was.
            var orders = Services.FrontEntities.GetAll<IDeliveryOrderEntity>(
                order => order.LocalRevision > revisionFrom && order.IsOrderStatusValid(true));
            var deletedOrders = Services.FrontEntities.GetDeletedFrontEntities<IDeliveryOrderEntity>(revisionFrom);
            var projector = new Data.Projector();
            result.AddRange(orders
                .Where(o => !deletedOrders.ContainsKey(o.Id))
                .Select(o => new ChangedEntity<IDeliveryOrder>(
                    o.Id,
                    projector.CreateFrom(o),
                    o.LocalRevision))
                .Concat(deletedOrders
                    .Select(o => new ChangedEntity<IDeliveryOrder>(
                        o.Key,
                        null,
                        o.Value))));

            if (result.Count != 0)
            {
                return new ChangedEntities<IDeliveryOrder>(result, result.Max(e => e.Revision));
            }

            return new ChangedEntities<IDeliveryOrder>(Array.Empty<ChangedEntity<IDeliveryOrder>>(), revisionFrom);
        }
        /// <summary>
        /// Unlike the order methods, there is no status filter here, so every kitchen order with a
        /// newer revision is included.
        /// </summary>
        private static ChangedEntities<IKitchenOrder> GetChangedKitchenOrders(int revisionFrom)
        {
            var result = new List<ChangedEntity<IKitchenOrder>>();

            // The entity type is written out in full because the short name IKitchenOrder refers
            // to the API type used in the result.
            var orders = Services.FrontEntities.GetAll<Brarovo.CashServer.Services.Data.Kitchen.IKitchenOrder>(order => order.LocalRevision > revisionFrom);
            var deletedOrders = Services.FrontEntities.GetDeletedFrontEntities<Brarovo.CashServer.Services.Data.Kitchen.IKitchenOrder>(revisionFrom);
            var projector = new Data.Projector();
            result.AddRange(orders
                .Where(o => !deletedOrders.ContainsKey(o.Id))
                .Select(o => new ChangedEntity<IKitchenOrder>(
                    o.Id,
                    projector.CreateFrom(o),
                    o.LocalRevision))
                .Concat(deletedOrders
                    .Select(o => new ChangedEntity<IKitchenOrder>(
                        o.Key,
                        null,
                        o.Value))));

            if (result.Count != 0)
            {
                return new ChangedEntities<IKitchenOrder>(result, result.Max(e => e.Revision));
            }

            return new ChangedEntities<IKitchenOrder>(Array.Empty<ChangedEntity<IKitchenOrder>>(), revisionFrom);
        }
        /// <summary>
        /// Reserves follow the same steps, also without a status filter.
        /// </summary>
        private static ChangedEntities<IReserve> GetChangedReserves(int revisionFrom)
        {
            var result = new List<ChangedEntity<IReserve>>();

            var reserves = Services.FrontEntities.GetAll<IReserveEntity>(reserve => reserve.LocalRevision > revisionFrom);
            var deletedReserves = Services.FrontEntities.GetDeletedFrontEntities<IReserveEntity>(revisionFrom);
            var projector = new Data.Projector();
            result.AddRange(reserves
                .Where(o => !deletedReserves.ContainsKey(o.Id))
                .Select(o => new ChangedEntity<IReserve>(
                    o.Id,
                    projector.CreateFrom(o),
                    o.LocalRevision))
                .Concat(deletedReserves
                    .Select(o => new ChangedEntity<IReserve>(
                        o.Key,
                        null,
                        o.Value))));

            if (result.Count != 0)
            {
                return new ChangedEntities<IReserve>(result, result.Max(e => e.Revision));
            }

            return new ChangedEntities<IReserve>(Array.Empty<ChangedEntity<IReserve>>(), revisionFrom);
        }
        /// <summary>
        /// Returns the Data of the external-data entry stored under key.
        /// </summary>
        private static string TryGetOrderExternalDataByKey(IBaseOrder order, string key)
        {
            // A null, empty or whitespace-only key is treated as a caller error, unlike a key that
            // is simply missing.
            if (string.IsNullOrWhiteSpace(key))
            {
                throw new ArgumentException("key must be non-empty string.");
            }

            // если данного ключа нет, то это не ошибка. Возвращаем null
            return order.ExternalData.GetOrDefault(key)?.Data;
        }

        /// <summary>
        /// Creates a new dictionary on each call, mapping each external-data key to its Data. When
        /// isPublicOnly is true, only entries whose IsPublic flag is set are copied.
        /// </summary>
        private static IReadOnlyDictionary<string, string> GetOrderAllExternalData(
            IBaseOrder order,
            bool isPublicOnly)
        {
            if (!isPublicOnly)
            {
                return order.ExternalData.ToDictionary(k => k.Key, v => v.Value.Data);
            }
            return order.ExternalData.Where(i => i.Value.IsPublic).ToDictionary(k => k.Key, v => v.Value.Data);
        }

        /// <summary>
        /// Checks the order for null, then returns the order's available donation types, queried
        /// with the argument true.
        /// </summary>
        private static IReadOnlyList<IDonationType> GetDonationTypesCompatibleWith(IBaseOrderEntity order)
        {
            if (order == null)
            {
                throw new ArgumentNullException(nameof(order));
            }
            return order.GetAvailableDonationTypes(true);
        }
        /// <summary>
        /// Keeps products that are not deleted, leaving out the two predefined rounding products by
        /// id. It then keeps those visible in the current department. The result is lazy, so
        /// visibility is checked each time it is enumerated.
        /// </summary>
        private static IEnumerable<IProduct> GetActiveProducts()
        {
            return Services.ServerEntities.GetAllNotDeleted<IProduct>(
                        product => product.Id != PredefinedGuids.PRODUCT_ROUNDING_DOWN_GUID.Id &&
                            product.Id != PredefinedGuids.PRODUCT_ROUNDING_PRICE_PER_UNIT_GUID.Id
                    ).Where(product => Services.Products.IsVisibleInCurrentDepartment(product));
        }
        /// <summary>
        /// Unlike GetActiveProducts, this includes deleted products and the rounding products, and
        /// filters only by department visibility.
        /// </summary>
        private static IEnumerable<IProduct> GetAllProducts()
        {
            return Services.ServerEntities.GetAll<IProduct>()
                .Where(product => Services.Products.IsVisibleInCurrentDepartment(product));
        }
        /// <summary>
        /// Keeps the product's simple modifiers that pass Services.Products.IsValid for the given
        /// price category. The other checks are passed as null or false.
        /// </summary>
        private static IEnumerable<ISimpleChoiceBinding> GetSimpleModifiers(
            IProduct product,
            IClientPriceCategory priceCategory)
        {
            if (product == null)
            {
                throw new ArgumentNullException(nameof(product));
            }

            return product.SimpleModifiers
                .Where(m => Services.Products.IsValid(m, null, priceCategory, null, false));
        }
        /// <summary>
        /// Applies the same IsValid filter as GetSimpleModifiers, to group modifiers instead.
        /// </summary>
        private static IEnumerable<IGroupChoiceBinding> GetGroupModifiers(
            IProduct product,
            IClientPriceCategory priceCategory)
        {
            if (product == null)
            {
                throw new ArgumentNullException(nameof(product));
            }

            return product.GroupModifiers
                .Where(m => Services.Products.IsValid(m, null, priceCategory, null, false));
        }
        /// <summary>
        /// Filters a modifier schema rather than a product. Splittable modifiers are dropped before
        /// the validity check runs.
        /// </summary>
        private static IEnumerable<ISimpleChoiceBinding> GetCommonSimpleModifiers(
            IModifierSchema modifierSchema,
            IClientPriceCategory priceCategory)
        {
            if (modifierSchema == null)
            {
                throw new ArgumentNullException(nameof(modifierSchema));
            }

            return modifierSchema.SimpleModifiers
                .Where(m => !m.IsSplittable && Services.Products.IsValid(m, null, priceCategory, null, false));
        }
        /// <summary>
        /// Group-modifier counterpart of GetCommonSimpleModifiers: it also drops splittable
        /// bindings and applies the same IsValid check.
        /// </summary>
        private static IEnumerable<IGroupChoiceBinding> GetCommonGroupModifiers(
            IModifierSchema modifierSchema,
            IClientPriceCategory priceCategory)
        {
            if (modifierSchema == null)
            {
                throw new ArgumentNullException(nameof(modifierSchema));
            }

            return modifierSchema.GroupModifiers
                .Where(m => !m.IsSplittable && Services.Products.IsValid(m, null, priceCategory, null, false));
        }
    }
}
