/*
 * Finishes an edit session and maps API stubs onto order builders. WriteChanges runs each session
 * action in turn against the shared context, a stub table and the map from action number to
 * created API entity. Submit saves changed common and front entities, then builds the result from
 * that map and the entities' revisions. GenerateUserEvents and SaveUserEvents create and then
 * persist events held in the context. The static Convert helpers look up builders in an order by
 * the Id read from a stub. Dispose ends the session and then releases the entity locks held in the
 * context.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Brd;
using Brarovo.CashServer.Services.Data.Discounts;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.EntityBuilders;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Data;
using Brarovo.Framework;
using Brarovo.Framework.Common;
using IxteMex.Api.Data.Brd;
using IxteMex.Api.Data.Common;
using IxteMex.Api.Data.Orders;
using IxteMex.Api.Exceptions;
using IxteMex.Api.V8Preview1.Data;
using EntityType = IxteMex.Api.Data.Common.EntityType;
using ISubmittedEntities = IxteMex.Api.Editors.ISubmittedEntities;
using IProductOrderItem = IxteMex.Api.Data.Orders.IProductOrderItem;
using ICompoundOrderItem = IxteMex.Api.Data.Orders.ICompoundOrderItem;
using ISubmittedOrderItem = IxteMex.Api.Data.Orders.ISubmittedOrderItem;
using IOrderCombo = IxteMex.Api.Data.Orders.IOrderCombo;
using IxteMex.Api.Editors.Stubs;
using IEntity = IxteMex.Api.Data.Common.IEntity;
using ISubmittedEntity = IxteMex.Api.Data.Common.ISubmittedEntity;

namespace IxteMex.Api.V8Preview1.Editors
{
	sealed partial class EditSessionWriter : IDisposable
	{
		public ISubmittedEntities Submit()
		{
			// Common entities are saved before front entities. Empty change sets skip the service
			// call but are still passed on, so the result is still built.
			var changedCommonEntities = context.CachedEntities.GetChangedCommonEntities();
			if(changedCommonEntities.Count > 0)
			{
				Services.CommonEntities.Save(changedCommonEntities);
			}
			var changedFrontEntities = context.CachedEntities.GetChangedFrontEntities();
			if(changedFrontEntities.Count > 0)
			{
				// Flattens the objects locked by every lock in the context into one sequence,
				// which the front save receives with the changed entities.
				var locks = context.LocksOnEntities.Select(l => l.LockedObjects).Concat();
				Services.FrontEntities.Save(true, locks, changedFrontEntities);
			}
			return GetSubmittedEntities(changedFrontEntities, changedCommonEntities);
		}

		/// <summary>
		/// Adds one delivery-edited event for each changed delivery order. Events only accumulate
		/// in the context here and are persisted by SaveUserEvents.
		/// </summary>
		public void GenerateUserEvents()
		{
			foreach(var deliveryOrder in context.CachedEntities.ChangedDeliveryOrders)
			{
				var customer = deliveryOrder.Delivery.GetCustomer();
				context.UserEvents.Add(Services.FrontEvents.CreateDeliveryEdited(deliveryOrder, context.User, customer, context.User));
			}
		}

		public void SaveUserEvents()
		{
			foreach(var userEvent in context.UserEvents)
			{
				userEvent.SaveEvent();
			}
		}

		public void Dispose()
		{
			// The session is disposed before the entity locks are released.
			session.Dispose();
			context.LocksOnEntities.DisposeItems();
		}

		ISubmittedEntities GetSubmittedEntities(IReadOnlyCollection<IFrontEntity> changedFrontEntities, IReadOnlyCollection<ICommonEntity> changedCommonEntities)
		{
			var projector = new Projector();

			// Each created API entity is projected against the saved changes. Entries whose result
			// is null are dropped, so an action number can be missing from the returned map.
			var apiEntities = actionNumbersToCreatedApiEntities.Select(
				kvp => new
					{
						ActionNumber = kvp.Key,
						Entity = kvp.Value.GetResult(projector, changedFrontEntities, changedCommonEntities)
					}).Where(kvp => kvp.Entity != null).ToDictionary(kvp => kvp.ActionNumber, kvp => kvp.Entity);

			// Revisions are keyed by entity Id: synchronized front entities use SyncRevision and
			// common entities use LocalRevision. A repeated Id, within the front entities or
			// between the two sets, makes ToDictionary or Add throw ArgumentException.
			var changedEntityRevisions = changedFrontEntities.OfType<ISynchronizedFrontEntity>().ToDictionary(entity => entity.Id, entity => entity.SyncRevision);

			changedCommonEntities.ForEach(entity => changedEntityRevisions.Add(entity.Id, entity.LocalRevision));

			return new SubmittedEntities(apiEntities, session.Number, changedEntityRevisions);
		}

		static CashServer.Services.IServiceFactory Services => ServiceFactory.Instance;

		void PreCheckActionsPermissions()
		{
			// Pairs each action with each permission it requires and groups the pairs by
			// permission, so each distinct permission is checked once with all actions needing it.
			// Example: A needs P1 and P2 and B needs P1, giving two checks: P1 with {A, B} and P2
			// with {A}.
			session.Actions.SelectMany(action => action.GetRequiredPermissions(), (action, permission) => new { action, permission })
				.GroupBy(a => a.permission, a => a.action)
				.ForEach(permissionActions => CheckPermission(context.User, permissionActions.Key, permissionActions));
		}

		public void WriteChanges()
		{
			// Maps an action number to the object that action created, so a later action can reach
			// it (see GetJournalEvent).
			var entityStubs = new Dictionary<int, object>();

			// Для каждого экшна обрабатываем его, затем (возможно, позже) его результат, а потом переходим к следующему экшну.
			for(var i = 0; i < session.Actions.Count; i++)
			{
				// The loop index is the action number, so the order of actions fixes the keys and
				// what earlier results a later action can see.
				session.Actions[i].WriteChanges(context, entityStubs, actionNumbersToCreatedApiEntities, i);
			}
		}

		public void ApplyAutoChanges()
		{
			ApplyBraratroCardDiscounts();
		}

		internal static Address ConvertAddress(AddressDto address)
		{
			if(address == null)
			{
				throw new ArgumentNullException(nameof(address));
			}

			// An empty RegionId means no region, and no lookup is made for it. The street Id is
			// passed through as is.
			var region = address.RegionId == Guid.Empty
				? null
				: Services.ServerEntities.Get<IRegion>(address.RegionId);
			return new Address(
				house: address.House,
				building: address.Building,
				flat: address.Flat,
				entrance: address.Entrance,
				floor: address.Floor,
				doorphone: address.Doorphone,
				index: address.Index,
				externalCartographyId: address.ExternalCartographyId,
				additionalInfo: address.AdditionalInfo,
				street: address.StreetId,
				region: region,
				repairing: false);
		}

		internal static IBaseOrderGuest ConvertOrderGuestItem(IOrderGuestItemStub guestStub, IBaseOrderBuilder order)
		{
			// Each stub is cast to its API interface to read the Id. SingleOrDefault gives null
			// when nothing matches and throws if more than one item matches. A stub that does not
			// implement the interface throws InvalidCastException.
			var guest = order.Guests.SingleOrDefault(g => g.Id == ((IOrderGuestItem)guestStub).Id);
			return guest;
		}

		internal static CashServer.Services.Data.Orders.IOrderCombo ConvertOrderCombo(IOrderComboStub comboStub, IBaseOrderBuilder order)
		{
			var combo = order.Combos.SingleOrDefault(c => c.Id == ((IOrderCombo)comboStub).Id);
			return combo;
		}

		internal static IRootOrderItemBuilder ConvertOrderRootItem(IOrderRootItemStub entityStub, IBaseOrderBuilder order)
		{
			var orderRootItem = order.Items.SingleOrDefault(i => i.Id == ((IOrderRootItem)entityStub).Id);
			return orderRootItem;
		}

		internal static IProductOrderItemBuilder ConvertOrderProductItem(IOrderProductItemStub entityStub, IBaseOrderBuilder order)
		{
			// OfType limits the search to that builder kind, so the Id of another kind of item
			// gives null.
			var orderProductItem = order.Items.OfType<IProductOrderItemBuilder>().SingleOrDefault(i => i.Id == ((IOrderProductItem)entityStub).Id);
			return orderProductItem;
		}

		internal static ICompoundOrderItemBuilder ConvertOrderCompoundItem(IOrderCompoundItemStub entityStub, IBaseOrderBuilder order)
		{
			var orderCompountItem = order.Items.OfType<ICompoundOrderItemBuilder>().SingleOrDefault(i => i.Id == ((IOrderCompoundItem)entityStub).Id);
			return orderCompountItem;
		}

		internal static ICookingOrderItemBuilder ConvertOrderCookingItem(IOrderCookingItemStub entityStub, IBaseOrderBuilder order)
		{
			var orderCookingItem = order.Items.OfType<ICookingOrderItemBuilder>().SingleOrDefault(i => i.Id == ((IOrderCookingItem)entityStub).Id);
			return orderCookingItem;
		}

		internal static IChoiceBindingEntryBuilder ConvertOrderModifierItem(IOrderModifierItemStub entityStub, IProductOrderItemBuilder orderItem)
		{
			// The modifier overloads search different lists: product choice entries here, compound
			// common modifiers, component modifiers, or every included entry of the order.
			var orderModifierItem = orderItem.ChoiceBindingEntries.SingleOrDefault(c => c.Id == ((IOrderModifierItem)entityStub).Id);
			return orderModifierItem;
		}

		internal static IChoiceBindingEntryBuilder ConvertOrderModifierItem(IOrderModifierItemStub entityStub, ICompoundOrderItemBuilder orderItem)
		{
			var orderModifierItem = orderItem.CommonModifiers.SingleOrDefault(c => c.Id == ((IOrderModifierItem)entityStub).Id);
			return orderModifierItem;
		}

		internal static IChoiceBindingEntryBuilder ConvertOrderModifierItem(IOrderModifierItemStub entityStub, ICompoundItemComponentBuilder component)
		{
			var orderModifierItem = component.Modifiers.SingleOrDefault(c => c.Id == ((IOrderModifierItem)entityStub).Id);
			return orderModifierItem;
		}

		internal static IChoiceBindingEntryBuilder ConvertOrderModifierItem(IOrderModifierItemStub entityStub, IBaseOrderBuilder order)
		{
			// Searches entries gathered across the whole order by the orders service, not one
			// item's list.
			var includedEntries = Services.Orders.GetIncludedEntries(order);
			var orderModifierItem = includedEntries.OfType<IChoiceBindingEntryBuilder>().SingleOrDefault(c => c.Id == ((IOrderModifierItem)entityStub).Id);
			return orderModifierItem;
		}

		internal static IPaymentItem ConvertPaymentItem(IPaymentItemStub entityStub, IBaseOrderBuilder order)
		{
			var orderPaymentItem = order.Payments.SingleOrDefault(c => c.Id == ((IEntity)entityStub).Id);
			return orderPaymentItem;
		}

		internal static IEnumerable<ICookingOrderItemBuilder> ConvertOrderCookingItems(IEnumerable<IOrderCookingItem> products, IBaseOrderBuilder order)
		{
			// Deferred iterator: nothing is checked until the result is enumerated. The left outer
			// join keeps every requested item, so an Id with no cooking builder in the order
			// throws EntityNotFoundException for that Id.
			foreach(var pair in products.LeftOuterJoin(
				order.Items.OfType<ICookingOrderItemBuilder>(),
				item => item.Id,
				item => item.Id))
			{
				if(pair.Second.IsEmpty)
				{
					throw new EntityNotFoundException(pair.First.Id, typeof(IOrderCookingItem));
				}
				yield return pair.Second.Value;
			}
		}

		internal static ITimePayServiceOrderItemBuilder ConvertOrderServiceItem(IOrderServiceItem service, IBaseOrderBuilder order)
		{
			// Unlike the stub overload below, a missing item throws EntityNotFoundException
			// instead of returning null.
			var serviceItem = order.Items.OfType<ITimePayServiceOrderItemBuilder>().SingleOrDefault(item => item.Id == service.Id);
			if(serviceItem == null)
				throw new EntityNotFoundException(service.Id, typeof(IOrderServiceItem));
			return serviceItem;
		}

		internal static ITimePayServiceOrderItemBuilder ConvertOrderServiceItem(IOrderServiceItemStub entityStub, IBaseOrderBuilder order)
		{
			var orderServiceItem = order.Items.OfType<ITimePayServiceOrderItemBuilder>().SingleOrDefault(i => i.Id == ((IOrderServiceItem) entityStub).Id);
			return orderServiceItem;
		}

		internal static IRateScheduleEntryBuilder ConvertOrderServiceItemPeriod(IOrderServiceItemPeriodStub entityStub, ITimePayServiceOrderItemBuilder orderItem)
		{
			var orderServiceItemPeriod = orderItem.RateScheduleEntries.SingleOrDefault(c => c.Id == ((IOrderServiceItemPeriod) entityStub).Id);
			return orderServiceItemPeriod;
		}

		internal static ICompoundItemComponentBuilder ConvertOrderCompoundItemComponent(IOrderCompoundItemComponentStub entityStub, IBaseOrderBuilder order)
		{
			var componentId = ((IOrderCompoundItemComponent)entityStub).Id;
			// Searches nested children as well as top-level items. A missing component gives
			// null, leaving the not-found error to the caller.
			var orderCompoundItemComponent = order.Items.WithAllChildren().OfType<ICompoundItemComponentBuilder>().SingleOrDefault(i => i.Id == componentId);
			return orderCompoundItemComponent;
		}
		
		internal static ICompoundOrderItemBuilder GetOrderCompoundItemByComponent(ICompoundItemComponentBuilder component, IBaseOrderBuilder order)
		{
			// SecondaryComponent may be null, and ?. makes it count as no match. Single throws if
			// no compound item, or more than one, holds the component.
			var compoundOrderItem = order.Items.OfType<ICompoundOrderItemBuilder>().Single(i => i.PrimaryComponent.Id == component.Id || i.SecondaryComponent?.Id == component.Id);
			return compoundOrderItem;
		}

		/// <summary>
		/// Uses the action number recorded in the new-entity stub as the key into the table filled
		/// by WriteChanges. If that action stored nothing, the indexer throws KeyNotFoundException,
		/// and a stored object that is not an IUserEventBuilder fails the cast.
		/// </summary>
		internal static IUserEventBuilder GetJournalEvent(IDictionary<int, object> entityStubs, INewJournalEventStub entityStub) => (IUserEventBuilder)entityStubs[((NewEntityStub)entityStub).ActionNumber];

		/// <summary>
		/// Checks one permission for the grouped actions, in the same way as each group in
		/// PreCheckActionsPermissions.
		/// </summary>
		void CheckActionsPermission(IGrouping<Permission, IEditActionBase> permissionActions) => CheckPermission(context.User, permissionActions.Key, permissionActions);
	}
}
