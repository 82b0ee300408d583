/*
 * Builds incremental change sets for orders, delivery orders, kitchen orders and reserves, given
 * the revision a caller last saw. Each of these four methods merges two store queries: live
 * entities whose LocalRevision exceeds that revision, and deleted entities reported as entries
 * with a null payload. The result carries the highest revision found, which the caller passes back
 * next time. The remaining helpers read order external data and donation types, list products
 * visible in the current department, and filter a product's or modifier schema's modifiers by
 * price category.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Cheques;
using Brarovo.Data;
using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.Framework.Common;
using Brarovo.CashServer.Services.Data.Discounts;
using Brarovo.CashServer.Services.Data.Kitchen;
using Brarovo.CashServer.Services.Data.Operations;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.PriceList;
using Brarovo.CashServer.Services.Extensions;
using IxteMex.Api.Attributes;
using IxteMex.Api.Data.Cheques;
using IxteMex.Api.Data.Common;
using IxteMex.Api.Data.Payments;
using IxteMex.Api.Data.View;
using IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using IxteMex.Api.V10.Data;
using Brarovo.Data.Payments;
using System.Reactive.Linq;
using Brarovo.Framework;
using IxteMex.Api.Data.Brd;
using IxteMex.Api.Data.Kitchen;
using IxteMex.Api.Data.Orders;
using IxteMex.Api.Data.Terminals;
using IxteMex.Api.V10.Data.Orders;
using ExternalDataItem = IxteMex.Api.Data.Common.ExternalDataItem;
using IMenuGroup = IxteMex.Api.Data.View.IMenuGroup;
using ProductGroup = IxteMex.Api.V10.Data.Assortment.ProductGroup;
using IOrder = IxteMex.Api.Data.Orders.IOrder;
using IDeliveryOrder = IxteMex.Api.Data.Orders.IDeliveryOrder;
using IKitchenOrder = IxteMex.Api.Data.Kitchen.IKitchenOrder;
using IReserve = IxteMex.Api.Data.Brd.IReserve;
using IBaseOrder = Brarovo.CashServer.Services.Data.Orders.IBaseOrder;
using IDonationType = Brarovo.CashServer.Services.Data.IDonationType;

namespace IxteMex.Api.V10 {
	internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal {
		#region Api-методы

		/// <summary>
		/// When excludeDeliveryOrders is true, both the live query and the deletion query use
		/// ICommonOrderEntity instead of IBaseOrderEntity. Live orders must also pass
		/// IsOrderStatusValid.
		/// </summary>
		private static ChangedEntities<IOrder> GetChangedOrders(int revisionFrom, bool excludeDeliveryOrders = false) {
			IReadOnlyList<IBaseOrderEntity> ordersToResult;
			if (!excludeDeliveryOrders) {
				ordersToResult = Services.FrontEntities.GetAll<IBaseOrderEntity>(order => order.LocalRevision > revisionFrom && order.IsOrderStatusValid());
			} else {
				var changedOrders = Services.FrontEntities.GetAll<ICommonOrderEntity>(order => order.LocalRevision > revisionFrom && order.IsOrderStatusValid());
				ordersToResult = changedOrders;
			}

			// Maps each deleted order id to the revision at which it was deleted. It uses the same
			// entity type as the live query, so both halves of the result cover the same set of
			// orders.
			IReadOnlyDictionary<Guid, int> deletedOrders = excludeDeliveryOrders
			                                               	? Services.FrontEntities.GetDeletedFrontEntities<ICommonOrderEntity>(revisionFrom)
			                                               	: Services.FrontEntities.GetDeletedFrontEntities<IBaseOrderEntity>(revisionFrom);

			var projector = new V10.Data.Projector();

			// Any live order whose id is also in the deletion map is dropped. Such an id then
			// appears only once, as a deletion entry with a null payload.
			var result = ordersToResult
				.Where(o => !deletedOrders.ContainsKey(o.Id))
				.Select( o => new ChangedEntity<IOrder>(o.Id, projector.CreateFrom(o), o.LocalRevision) )
				.Concat(deletedOrders.Select(o => new ChangedEntity<IOrder>(o.Key, null, o.Value)))
				.ToList();

			// Example: revisionFrom 10, with changes at revisions 12 and 15 and a deletion at 14,
			// returns revision 15. With no changes at all, revisionFrom itself is returned, so the
			// caller's next poll repeats the same cursor instead of going back to zero.
			return result.Count == 0
				? new ChangedEntities<IOrder>(Array.Empty<ChangedEntity<IOrder>>(), revisionFrom)
				: new ChangedEntities<IOrder>(result, result.Max(e => e.Revision));
		}

		/// <summary>
		/// Follows the same merge as GetChangedOrders, but only for delivery orders; live entries
		/// are still filtered by IsOrderStatusValid.
		/// </summary>
		private static ChangedEntities<IDeliveryOrder> GetChangedDeliveryOrders(int revisionFrom) {
			IReadOnlyList<IDeliveryOrderEntity> changedOrders =
				Services.FrontEntities.GetAll<IDeliveryOrderEntity>(order => order.LocalRevision > revisionFrom && order.IsOrderStatusValid());

			IReadOnlyDictionary<Guid, int> deletedOrders = Services.FrontEntities.GetDeletedFrontEntities<IDeliveryOrderEntity>(revisionFrom);

			var projector = new V10.Data.Projector();

			List<ChangedEntity<IDeliveryOrder>> result = changedOrders
				.Where(o => !deletedOrders.ContainsKey(o.Id))
				.Select(o => new ChangedEntity<IDeliveryOrder>(o.Id, projector.CreateFrom(o), o.LocalRevision))
				.Concat(deletedOrders.Select(o => new ChangedEntity<IDeliveryOrder>(o.Key, null, o.Value)))
				.ToList();

			return result.Count == 0
				? new ChangedEntities<IDeliveryOrder>(Array.Empty<ChangedEntity<IDeliveryOrder>>(), revisionFrom)
				: new ChangedEntities<IDeliveryOrder>(result, result.Max(e => e.Revision));
		}

		/// <summary>
		/// The fully qualified services-layer kitchen order type is queried, because the
		/// IKitchenOrder alias in this file names the API interface that the projector produces.
		/// Unlike orders, there is no status filter here.
		/// </summary>
		private static ChangedEntities<IKitchenOrder> GetChangedKitchenOrders(int revisionFrom) {
			IReadOnlyList<Brarovo.CashServer.Services.Data.Kitchen.IKitchenOrder> changedOrders =
				Services.FrontEntities.GetAll<Brarovo.CashServer.Services.Data.Kitchen.IKitchenOrder>(order => order.LocalRevision > revisionFrom);

			IReadOnlyDictionary<Guid, int> deletedOrders = Services.FrontEntities.GetDeletedFrontEntities<Brarovo.CashServer.Services.Data.Kitchen.IKitchenOrder>(revisionFrom);

			var projector = new V10.Data.Projector();

			var result = changedOrders
				.Where(o => !deletedOrders.ContainsKey(o.Id))
				.Select(o => new ChangedEntity<IKitchenOrder>(o.Id, projector.CreateFrom(o), o.LocalRevision))
				.Concat(deletedOrders.Select(o => new ChangedEntity<IKitchenOrder>(o.Key, null, o.Value)))
				.ToList();

			return result.Count == 0
				? new ChangedEntities<IKitchenOrder>(Array.Empty<ChangedEntity<IKitchenOrder>>(), revisionFrom)
				: new ChangedEntities<IKitchenOrder>(result, result.Max(e => e.Revision));
		}

		/// <summary>
		/// Uses the same live-plus-deleted merge for reserves, with no status filter.
		/// </summary>
		private static ChangedEntities<IReserve> GetChangedReserves(int revisionFrom) {
			var changedReserves =
				Services.FrontEntities.GetAll<IReserveEntity>(reserve => reserve.LocalRevision > revisionFrom);

			var deletedReserves = Services.FrontEntities.GetDeletedFrontEntities<IReserveEntity>(revisionFrom);

			var projector = new V10.Data.Projector();

			var result = changedReserves
				.Where(o => !deletedReserves.ContainsKey(o.Id))
				.Select(o => new ChangedEntity<IReserve>(o.Id, projector.CreateFrom(o), o.LocalRevision))
				.Concat(deletedReserves.Select(o => new ChangedEntity<IReserve>(o.Key, null, o.Value)))
				.ToList();

			return result.Count == 0
				? new ChangedEntities<IReserve>(Array.Empty<ChangedEntity<IReserve>>(), revisionFrom)
				: new ChangedEntities<IReserve>(result, result.Max(e => e.Revision));
		}

		/// <summary>
		/// Получить ExternalData к заказу по ключу
		/// </summary>
		private static string TryGetOrderExternalDataByKey(IBaseOrder order, string key) {
			// A null, empty or whitespace-only key throws before the lookup. A key that is absent
			// yields null through the null-conditional access, as long as GetOrDefault returns
			// null for it.
			if (string.IsNullOrWhiteSpace(key)) {
				throw new ArgumentException("key must be non-empty string.");
			}

			return order.ExternalData.GetOrDefault(key)?.Data;
		}

		/// <summary>
		/// Получить все ключи у ExternalData к заказу
		/// </summary>
		private static IReadOnlyDictionary<string, string> GetOrderAllExternalData(IBaseOrder order, bool isPublicOnly) {
			// With isPublicOnly set, only entries whose IsPublic flag is true are kept. Either way
			// the result maps each key to its Data string, not to the whole item.
			return isPublicOnly
			       	? order.ExternalData.Where(i => i.Value.IsPublic).ToDictionary(k => k.Key, v => v.Value.Data)
			       	: order.ExternalData.ToDictionary(k => k.Key, v => v.Value.Data);
		}

		/// <summary>
		/// Возвращает типы пожертвований совместимые и пригодные к добавлению в заказ.
		/// </summary>
		/// <param name="order">Заказ.</param>
		private static IReadOnlyList<IDonationType> GetDonationTypesCompatibleWith(IBaseOrderEntity order) {
			// Rejects a null order and then delegates the compatibility decision entirely to
			// GetAvailableDonationTypes.
			if (order == null) {
				throw new ArgumentNullException("order");
			}
			return order.GetAvailableDonationTypes();
		}

		/// <summary>
		/// Получить не удаленные и активные (разрешенные или запрещенные) в текущем подразделении продукты
		/// </summary>
		private static IEnumerable<IProduct> GetActiveProducts() {
			// Skips deleted products and the two predefined rounding products by id, then keeps
			// only those visible in the current department. The visibility filter is deferred, so
			// it runs each time the result is enumerated.
			return
				Services.ServerEntities.GetAllNotDeleted<IProduct>(
					product =>
						product.Id != PredefinedGuids.PRODUCT_ROUNDING_DOWN_GUID.Id &&
						product.Id != PredefinedGuids.PRODUCT_ROUNDING_PRICE_PER_UNIT_GUID.Id).Where(product => Services.Products.IsVisibleInCurrentDepartment(product));
		}

		/// <summary>
		/// Получить все продукты
		/// </summary>
		private static IEnumerable<IProduct> GetAllProducts() {
			// Unlike GetActiveProducts, this keeps deleted products and the rounding products;
			// only department visibility is applied.
			return Services.ServerEntities.GetAll<IProduct>()
				.Where(product => Services.Products.IsVisibleInCurrentDepartment(product));
		}

		/// <summary>
		/// Получить простые модификаторы для определенного блюда, которые возможно применять
		/// с формированием блюд-разносов.
		/// </summary>
		/// <param name="product">Блюдо к которому привязаны модификаторы.</param>
		/// <param name="priceCategory">Ценовая категория.</param>
		private static IEnumerable<ISimpleChoiceBinding> GetSimpleModifiers(IProduct product, IClientPriceCategory priceCategory) {
			if (product == null) {
				throw new ArgumentNullException("product");
			}
			// Each simple binding is kept only if IsValid accepts it for the given price category.
			// The other arguments are passed as null and false.
			return from m in product.SimpleModifiers
			       where Services.Products.IsValid(m, null, priceCategory, null, false)
			       select m;
		}

		/// <summary>
		/// Получить групповые модификаторы для определенного блюда, которые возможно применять
		/// с формированием блюд-разносов.
		/// </summary>
		/// <param name="product">Блюдо к которому привязаны модификаторы.</param>
		/// <param name="priceCategory">Ценовая категория.</param>
		private static IEnumerable<IGroupChoiceBinding> GetGroupModifiers(IProduct product, IClientPriceCategory priceCategory) {
			if (product == null) {
				throw new ArgumentNullException("product");
			}
			// Filters group bindings the same way as GetSimpleModifiers, using the price category
			// alone.
			return from m in product.GroupModifiers
			       where Services.Products.IsValid(m, null, priceCategory, null, false)
			       select m;
		}

		/// <summary>
		/// Получить общие (существующие в каждом блюде которое использует схему модификаторов) простые модификаторы, которые возможно применять
		/// с формированием блюд-разносов. 
		/// </summary>
		/// <param name="modifierSchema">Схема модификаторов.</param>
		/// <param name="priceCategory">Ценовая категория.</param>
		private static IEnumerable<ISimpleChoiceBinding> GetCommonSimpleModifiers(IModifierSchema modifierSchema, IClientPriceCategory priceCategory) {
			if (modifierSchema == null) {
				throw new ArgumentNullException("modifierSchema");
			}
			// Besides the price-category check, splittable bindings are excluded, so only bindings
			// with IsSplittable false are returned from the schema.
			return from m in modifierSchema.SimpleModifiers
			       where !m.IsSplittable && Services.Products.IsValid(m, null, priceCategory, null, false)
			       select m;
		}

		/// <summary>
		/// Получить общие (существующие в каждом блюде которое использует схему модификаторов) групповые модификаторы, которые возможно применять
		/// с формированием блюд-разносов. 
		/// </summary>
		/// <param name="modifierSchema">Схема модификаторов.</param>
		/// <param name="priceCategory">Ценовая категория.</param>
		private static IEnumerable<IGroupChoiceBinding> GetCommonGroupModifiers(IModifierSchema modifierSchema, IClientPriceCategory priceCategory) {
			if (modifierSchema == null) {
				throw new ArgumentNullException("modifierSchema");
			}
			// Applies the same non-splittable and price-category filter as
			// GetCommonSimpleModifiers, here to the schema's group bindings.
			return from m in modifierSchema.GroupModifiers
			       where !m.IsSplittable && Services.Products.IsValid(m, null, priceCategory, null, false)
			       select m;
		}
		#endregion
	}
}
