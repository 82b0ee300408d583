/*
 * Turns the entity stubs named by edit-session actions into the builders those actions edit. A
 * stub for an entity created earlier in the same session is taken from the entityStubs dictionary
 * by the creating action's number. A stub for an existing entity goes through a Convert helper,
 * which searches an order's items, payments or nested children by id, or through a loader that
 * fetches the entity from the entity services. Loaders keep the resulting builder in a
 * CachedEntities instance, so later lookups of the same id return that same builder. Ids that
 * cannot be matched are reported as EntityNotFoundException, either at once or by the Get
 * wrappers.
 */
extern alias IxteMexApiV9;
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.EntityBuilders.Common;
using Brarovo.CashServer.Services.EntityBuilders.Deliveries;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.EntityBuilders.Reserves;
using Brarovo.CashServer.Services.Extensions;
using IxteMexApiV9::IxteMex.Api.Data.Common;
using IxteMexApiV9::IxteMex.Api.Editors;
using IxteMexApiV9::IxteMex.Api.Editors.Stubs;
using IxteMexApiV9::IxteMex.Api.Exceptions;
using Brarovo.Framework.Common;
using ApiData = IxteMexApiV9::IxteMex.Api.Data;
using ApiStubs = IxteMexApiV9::IxteMex.Api.Editors.Stubs;

// ReSharper disable ArrangeThisQualifier

namespace IxteMex.Api.V9.Editors
{
	internal sealed partial class EditSessionWriter : IDisposable
	{
		/// <summary>
		/// Searches the entries that Services.Orders.GetIncludedEntries reports for the order, not
		/// just its top-level items. The id comes from casting the stub to the data interface.
		/// Returns null when nothing matches, which GetOrderModifierItem turns into
		/// EntityNotFoundException. SingleOrDefault throws InvalidOperationException if two entries
		/// share the id.
		/// </summary>
		internal static IChoiceBindingEntryBuilder ConvertOrderModifierItem(
			ApiStubs.IOrderModifierItemStub entityStub,
			IBaseOrderBuilder order
		) => Services.Orders.GetIncludedEntries(order)
			.OfType<IChoiceBindingEntryBuilder>()
			.SingleOrDefault(c => c.Id == ((ApiData.Orders.IOrderModifierItem)entityStub).Id);

		/// <summary>
		/// Payments are matched on the stub's own Id, with no cast. Returns null when no payment
		/// matches.
		/// </summary>
		internal static IPaymentItem ConvertPaymentItem(
			ApiStubs.IPaymentItemStub entityStub,
			IBaseOrderBuilder order
		) => order.Payments.SingleOrDefault(c => c.Id == entityStub.Id);

		/// <summary>
		/// This is an iterator, so nothing is looked up and nothing is thrown until the caller
		/// enumerates the result.
		/// </summary>
		internal static IEnumerable<ICookingOrderItemBuilder> ConvertOrderCookingItems(
			IEnumerable<ApiData.Orders.IOrderCookingItem> products,
			IBaseOrderBuilder order
		)
		{
			// Joins each requested product to the order's top-level cooking item with the same id.
			// A product with no such item still produces a pair, with an empty second side.
			var pairs = products.LeftOuterJoin(
				order.Items.OfType<ICookingOrderItemBuilder>(),
				item => item.Id,
				item => item.Id
			);

			foreach (var pair in pairs)
			{
				// The exception is raised only when enumeration reaches the unmatched pair. For
				// products A and B where only A exists, A's builder has already been yielded
				// before B throws.
				if (pair.Second.IsEmpty)
					throw new EntityNotFoundException(pair.First.Id, typeof(ApiData.Orders.IOrderCookingItem));

				yield return pair.Second.Value;
			}
		}

		/// <summary>
		/// Overload for plain data objects. It throws as soon as the id is missing, unlike the stub
		/// overload below, which returns null.
		/// </summary>
		internal static ITimePayServiceOrderItemBuilder ConvertOrderServiceItem(
			ApiData.Orders.IOrderServiceItem service,
			IBaseOrderBuilder order
		) => order.Items
			.OfType<ITimePayServiceOrderItemBuilder>()
			.SingleOrDefault(item => item.Id == service.Id)
			?? throw new EntityNotFoundException(service.Id, typeof(ApiData.Orders.IOrderServiceItem));

		/// <summary>
		/// Returns null when no service item matches, leaving the not-found error to
		/// GetOrderServiceItem.
		/// </summary>
		internal static ITimePayServiceOrderItemBuilder ConvertOrderServiceItem(
			ApiStubs.IOrderServiceItemStub entityStub,
			IBaseOrderBuilder order
		) => order.Items
			.OfType<ITimePayServiceOrderItemBuilder>()
			.SingleOrDefault(i => i.Id == ((ApiData.Orders.IOrderServiceItem)entityStub).Id);

		/// <summary>
		/// Searches only the given service item's rate schedule entries, so the caller must resolve
		/// the owning item first.
		/// </summary>
		internal static IRateScheduleEntryBuilder ConvertOrderServiceItemPeriod(
			ApiStubs.IOrderServiceItemPeriodStub entityStub,
			ITimePayServiceOrderItemBuilder orderItem
		) => orderItem.RateScheduleEntries
			.SingleOrDefault(c => c.Id == ((ApiData.Orders.IOrderServiceItemPeriod)entityStub).Id);

		internal static ICompoundItemComponentBuilder ConvertOrderCompoundItemComponent(
			ApiStubs.IOrderCompoundItemComponentStub entityStub,
			IBaseOrderBuilder order
		)
		{
			// Components sit below their compound items, so all descendants are searched. SingleOrDefault
			// returns null when the id is absent, leaving the not-found error to the caller.
			var componentId = ((ApiData.Orders.IOrderCompoundItemComponent)entityStub).Id;
			return order.Items
				.WithAllChildren()
				.OfType<ICompoundItemComponentBuilder>()
				.SingleOrDefault(i => i.Id == componentId);
		}

		/// <summary>
		/// Only top-level items are scanned. The secondary component may be null, so it is checked
		/// for null before its Id is read. Single throws if no compound item, or more than one,
		/// holds the component.
		/// </summary>
		internal static ICompoundOrderItemBuilder GetOrderCompoundItemByComponent(
			ICompoundItemComponentBuilder component,
			IBaseOrderBuilder order
		) => order.Items
			.OfType<ICompoundOrderItemBuilder>()
			.Single(i => i.PrimaryComponent.Id == component.Id || (i.SecondaryComponent != null && i.SecondaryComponent.Id == component.Id));

		private IEnumerable<Guid> GetCreateOrUpdateEntitiesImpl()
		{
			return Array.Empty<Guid>();
		}

		/// <summary>
		/// A counted loop is used because each action's position in the session list is passed
		/// along with the session number.
		/// </summary>
		private void CheckEntitiesStubs()
		{
			for (var i = 0; i < session.Actions.Count; i++)
				session.Actions[i].CheckEntityStubs(session.Number, i);
		}

		/// <summary>
		/// Every action checks its arguments against the shared writer context.
		/// </summary>
		private void PreCheckActions()
		{
			foreach (var action in session.Actions)
				action.PreCheckArguments(context);
		}

		/// <summary>
		/// Journal event stubs are resolved only through the creating action's number. The
		/// dictionary indexer throws KeyNotFoundException if that action stored nothing, and the
		/// cast fails if it stored a different type.
		/// </summary>
		internal static IUserEventBuilder GetJournalEvent(
			IDictionary<int, object> entityStubs,
			INewJournalEventStub entityStub
		) => (IUserEventBuilder)entityStubs[((NewEntityStub)entityStub).ActionNumber];

		/// <summary>
		/// Every Get helper that takes a convert delegate follows the same pattern. A "new" stub
		/// reads the builder stored under its action number. Any other stub runs the delegate, and
		/// a null result becomes EntityNotFoundException carrying the stub's id and data type.
		/// </summary>
		internal static IBaseOrderGuest GetOrderGuestItem(IDictionary<int, object> entityStubs, ApiStubs.IOrderGuestItemStub entityStub, Func<IBaseOrderGuest> convert)
		{
			if (entityStub is ApiStubs.INewOrderGuestItemStub)
				return (IBaseOrderGuest)entityStubs[((NewEntityStub)entityStub).ActionNumber];

			return convert() ?? throw new EntityNotFoundException(((ApiData.Orders.IOrderGuestItem)entityStub).Id, typeof(ApiData.Orders.IOrderGuestItem));
		}

		internal static IOrderCombo GetOrderCombo(IDictionary<int, object> entityStubs, ApiStubs.IOrderComboStub entityStub, Func<IOrderCombo> convert)
		{
			if (entityStub is ApiStubs.INewOrderComboStub)
				return (IOrderCombo)entityStubs[((NewEntityStub)entityStub).ActionNumber];

			return convert() ?? throw new EntityNotFoundException(((ApiData.Orders.IOrderCombo)entityStub).Id, typeof(ApiData.Orders.IOrderCombo));
		}

		internal static IRootOrderItemBuilder GetOrderRootItem(IDictionary<int, object> entityStubs, ApiStubs.IOrderRootItemStub entityStub, Func<IRootOrderItemBuilder> convert)
		{
			if (entityStub is ApiStubs.INewOrderRootItemStub)
				return (IRootOrderItemBuilder)entityStubs[((NewEntityStub)entityStub).ActionNumber];

			return convert() ?? throw new EntityNotFoundException(((ApiData.Orders.IOrderRootItem)entityStub).Id, typeof(ApiData.Orders.IOrderRootItem));
		}

		internal static ICookingOrderItemBuilder GetOrderCookingItem(IDictionary<int, object> entityStubs, ApiStubs.IOrderCookingItemStub entityStub, Func<ICookingOrderItemBuilder> convert)
		{
			if (entityStub is ApiStubs.INewOrderCookingItemStub)
				return (ICookingOrderItemBuilder)entityStubs[((NewEntityStub)entityStub).ActionNumber];

			return convert() ?? throw new EntityNotFoundException(((ApiData.Orders.IOrderCookingItem)entityStub).Id, typeof(ApiData.Orders.IOrderCookingItem));
		}

		internal static IProductOrderItemBuilder GetOrderProductItem(IDictionary<int, object> entityStubs, ApiStubs.IOrderProductItemStub entityStub, Func<IProductOrderItemBuilder> convert)
		{
			if (entityStub is ApiStubs.INewOrderProductItemStub)
				return (IProductOrderItemBuilder)entityStubs[((NewEntityStub)entityStub).ActionNumber];

			return convert() ?? throw new EntityNotFoundException(((ApiData.Orders.IOrderProductItem)entityStub).Id, typeof(ApiData.Orders.IOrderProductItem));
		}

		/// <summary>
		/// The delegate is typically the stub overload of ConvertOrderServiceItem, which returns
		/// null on a miss.
		/// </summary>
		internal static ITimePayServiceOrderItemBuilder GetOrderServiceItem(IDictionary<int, object> entityStubs, ApiStubs.IOrderServiceItemStub entityStub, Func<ITimePayServiceOrderItemBuilder> convert)
		{
			if (entityStub is ApiStubs.INewOrderServiceItemStub)
				return (ITimePayServiceOrderItemBuilder)entityStubs[((NewEntityStub)entityStub).ActionNumber];

			return convert() ?? throw new EntityNotFoundException(((ApiData.Orders.IOrderServiceItem)entityStub).Id, typeof(ApiData.Orders.IOrderServiceItem));
		}

		/// <summary>
		/// A new period is read from the dictionary. An existing one depends on a delegate that
		/// already knows the owning service item.
		/// </summary>
		internal static IRateScheduleEntryBuilder GetOrderServiceItemPeriod(IDictionary<int, object> entityStubs, ApiStubs.IOrderServiceItemPeriodStub entityStub, Func<IRateScheduleEntryBuilder> convert)
		{
			if (entityStub is ApiStubs.INewOrderServiceItemPeriodStub)
				return (IRateScheduleEntryBuilder)entityStubs[((NewEntityStub)entityStub).ActionNumber];

			return convert() ?? throw new EntityNotFoundException(((ApiData.Orders.IOrderServiceItemPeriod)entityStub).Id, typeof(ApiData.Orders.IOrderServiceItemPeriod));
		}

		internal static ICompoundOrderItemBuilder GetOrderCompoundItem(IDictionary<int, object> entityStubs, ApiStubs.IOrderCompoundItemStub entityStub, Func<ICompoundOrderItemBuilder> convert)
		{
			if (entityStub is ApiStubs.INewOrderCompoundItemStub)
				return (ICompoundOrderItemBuilder)entityStubs[((NewEntityStub)entityStub).ActionNumber];

			return convert() ?? throw new EntityNotFoundException(((ApiData.Orders.IOrderCompoundItem)entityStub).Id, typeof(ApiData.Orders.IOrderCompoundItem));
		}

		/// <summary>
		/// Pairs with ConvertOrderCompoundItemComponent, whose search over all nested children can
		/// return null.
		/// </summary>
		internal static ICompoundItemComponentBuilder GetOrderCompoundItemComponent(IDictionary<int, object> entityStubs, ApiStubs.IOrderCompoundItemComponentStub entityStub, Func<ICompoundItemComponentBuilder> convert)
		{
			if (entityStub is ApiStubs.INewOrderCompoundItemComponentStub)
				return (ICompoundItemComponentBuilder)entityStubs[((NewEntityStub)entityStub).ActionNumber];

			return convert() ?? throw new EntityNotFoundException(((ApiData.Orders.IOrderCompoundItemComponent)entityStub).Id, typeof(ApiData.Orders.IOrderCompoundItemComponent));
		}

		/// <summary>
		/// Pairs with ConvertOrderModifierItem, which returns null when no included entry has the
		/// id.
		/// </summary>
		internal static IChoiceBindingEntryBuilder GetOrderModifierItem(IDictionary<int, object> entityStubs, ApiStubs.IOrderModifierItemStub entityStub, Func<IChoiceBindingEntryBuilder> convert)
		{
			if (entityStub is ApiStubs.INewOrderModifierItemStub)
				return (IChoiceBindingEntryBuilder)entityStubs[((NewEntityStub)entityStub).ActionNumber];

			return convert() ?? throw new EntityNotFoundException(((ApiData.Orders.IOrderModifierItem)entityStub).Id, typeof(ApiData.Orders.IOrderModifierItem));
		}

		internal static IBaseOrderBuilder GetOrder(
			IDictionary<int, object> entityStubs,
			CachedEntities cache,
			IOrderStub entityStub
		)
		{
			if (entityStub is ApiStubs.INewOrderStub)
				return (IBaseOrderBuilder)entityStubs[((NewEntityStub)entityStub).ActionNumber];

			// Existing orders go through the cache-backed overload, so repeated references share
			// one builder.
			return GetOrder(cache, ((ApiData.Orders.IOrder)entityStub).Id);
		}

		internal static IBaseOrderBuilder GetOrder(CachedEntities cache, Guid entityId)
		{
			// Delivery orders are checked first because GetOrder and GetDeliveryOrder both store
			// delivery builders in DeliveryOrders.
			if (cache.DeliveryOrders.ContainsKey(entityId))
				return cache.DeliveryOrders[entityId];
			if (cache.Orders.ContainsKey(entityId))
				return cache.Orders[entityId];

			// Loaded as the base order type, so both plain and delivery orders are found here.
			var order = Services.FrontEntities.Get<IBaseOrderEntity>(entityId);
			if (order == null)
				throw new EntityNotFoundException(entityId, typeof(ApiData.Orders.IOrder));

			// A delivery order's builder goes into DeliveryOrders. A later GetDeliveryOrder call
			// for the same id then returns this same instance instead of creating a second
			// builder.
			if (order is IDeliveryOrderEntity deliveryOrder)
			{
				var builder = deliveryOrder.CreateBuilder();
				// Add throws on a duplicate key. The ContainsKey checks above rule that out for
				// the calls shown here.
				cache.DeliveryOrders.Add(entityId, builder);

				return builder;
			}
			else
			{
				var builder = order.CreateBuilder();
				cache.Orders.Add(entityId, builder);

				return builder;
			}
		}

		internal static IDeliveryOrderBuilder GetDeliveryOrder(
			IDictionary<int, object> entityStubs,
			CachedEntities cache,
			ApiStubs.IDeliveryOrderStub entityStub
		)
		{
			if (entityStub is ApiStubs.INewDeliveryOrderStub)
				return (IDeliveryOrderBuilder)entityStubs[((NewEntityStub)entityStub).ActionNumber];

			// Existing delivery orders go through the cache-backed overload below.
			return GetDeliveryOrder(cache, ((ApiData.Orders.IDeliveryOrder)entityStub).Id);
		}

		internal static IDeliveryOrderBuilder GetDeliveryOrder(
			CachedEntities cache,
			Guid entityId
		)
		{
			// Only DeliveryOrders is consulted, because a delivery builder is never stored in
			// Orders by GetOrder.
			if (cache.DeliveryOrders.ContainsKey(entityId))
				return cache.DeliveryOrders[entityId];

			// Loaded as the delivery type specifically, and a null result is reported against
			// IDeliveryOrder.
			var deliveryOrder = Services.FrontEntities.Get<IDeliveryOrderEntity>(entityId);
			if (deliveryOrder == null)
				throw new EntityNotFoundException(entityId, typeof(ApiData.Orders.IDeliveryOrder));

			var builder = deliveryOrder.CreateBuilder();
			cache.DeliveryOrders.Add(entityId, builder);

			return builder;
		}

		internal static IReserveBuilder GetReserve(
			IDictionary<int, object> entityStubs,
			CachedEntities cache,
			ApiStubs.IReserveStub entityStub
		)
		{
			if (entityStub is ApiStubs.INewReserveStub)
				return (IReserveBuilder)entityStubs[((NewEntityStub)entityStub).ActionNumber];

			// Existing reserves are resolved by id through the cache overload.
			return GetReserve(cache, ((ApiData.Brd.IReserve)entityStub).Id);
		}

		internal static IReserveBuilder GetReserve(
			CachedEntities cache,
			Guid entityId
		)
		{
			if (cache.Reserves.ContainsKey(entityId))
				return cache.Reserves[entityId];

			// Reserves are fetched from the FrontEntities service, the same service used for
			// orders.
			var reserve = Services.FrontEntities.Get<IReserveEntity>(entityId);
			if (reserve == null)
				throw new EntityNotFoundException(entityId, typeof(ApiData.Brd.IReserve));

			var builder = reserve.CreateBuilder();
			cache.Reserves.Add(entityId, builder);

			return builder;
		}

		internal static IStreetBuilder GetStreet(
			IDictionary<int, object> entityStubs,
			CachedEntities cache,
			ApiStubs.IStreetStub entityStub
		)
		{
			if (entityStub is ApiStubs.INewStreetStub)
				return (IStreetBuilder)entityStubs[((NewEntityStub)entityStub).ActionNumber];

			// Existing streets are resolved by id through the cache overload.
			return GetStreet(cache, ((ApiData.Brd.IStreet)entityStub).Id);
		}

		internal static IStreetBuilder GetStreet(
			CachedEntities cache,
			Guid entityId
		)
		{
			if (cache.Streets.ContainsKey(entityId))
				return cache.Streets[entityId];

			// Streets come from the CommonEntities service rather than FrontEntities.
			var street = Services.CommonEntities.Get<IStreetEntity>(entityId);
			if (street == null)
				throw new EntityNotFoundException(entityId, typeof(ApiData.Brd.IStreet));

			var builder = street.CreateBuilder();
			cache.Streets.Add(entityId, builder);

			return builder;
		}

		internal static ICustomerBuilder GetClient(
			IDictionary<int, object> entityStubs,
			CachedEntities cache,
			ApiStubs.IClientStub entityStub
		)
		{
			if (entityStub is ApiStubs.INewClientStub)
				return (ICustomerBuilder)entityStubs[((NewEntityStub)entityStub).ActionNumber];

			// Existing clients are resolved by id through the cache overload.
			return GetClient(cache, ((ApiData.Brd.IClient)entityStub).Id);
		}

		internal static ICustomerBuilder GetClient(
			CachedEntities cache,
			Guid entityId
		)
		{
			if (cache.Clients.ContainsKey(entityId))
				return cache.Clients[entityId];

			// Clients are loaded as customer entities from CommonEntities, but a miss is reported
			// against the IClient data type.
			var customer = Services.CommonEntities.Get<ICustomerEntity>(entityId);
			if (customer == null)
				throw new EntityNotFoundException(entityId, typeof(ApiData.Brd.IClient));

			var builder = customer.CreateBuilder();
			cache.Clients.Add(entityId, builder);

			return builder;
		}
	}
}
