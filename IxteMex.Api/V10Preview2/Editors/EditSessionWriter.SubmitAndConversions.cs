/*
 * Commits an edit session and converts API data into service-layer objects. WriteChanges runs each
 * session action in index order against the shared context, which fills the context's entity
 * cache, the user events and the action-number-to-result map. ApplyAutoChanges binds loyalty-card
 * clients to the changed orders. Submit saves the changed entities and reports per-action results
 * and new revisions. GenerateUserEvents and SaveUserEvents build and persist journal events, and
 * Dispose releases the session and its locks. The static Convert methods map DTOs and stubs onto
 * objects found in order builders.
 */
extern alias IxteMexApiV10;
using System;
using System.Collections.Generic;
using System.Linq;

using Brarovo.CashServer.Services.Extensions;
using IxteMexApiV10::IxteMex.Api.Data.Brd;
using IxteMexApiV10::IxteMex.Api.Data.Orders;
using IxteMexApiV10::IxteMex.Api.Editors;
using IxteMexApiV10::IxteMex.Api.Editors.Stubs;
using Brarovo.Framework.Common;
using Brarovo.Framework.Security;

using Address = Brarovo.CashServer.Services.Data.Address;
using IBaseOrder = Brarovo.CashServer.Services.Data.Orders.IBaseOrder;
using IBaseOrderEntity = Brarovo.CashServer.Services.Data.Orders.IBaseOrderEntity;
using ICommonEntity = Brarovo.CashServer.Services.Data.ICommonEntity;
using ICompoundOrderItemBuilder = Brarovo.CashServer.Services.EntityBuilders.Orders.ICompoundOrderItemBuilder;
using ICustomer = Brarovo.CashServer.Services.Data.ICustomer;
using ICustomerEntity = Brarovo.CashServer.Services.Data.ICustomerEntity;
using IDishOrderEntry = Brarovo.CashServer.Services.Data.Orders.IDishOrderEntry;
using IFrontEntity = Brarovo.CashServer.Services.Data.IFrontEntity;
using IRegion = Brarovo.CashServer.Services.Data.IRegion;
using IRootOrderItem = Brarovo.CashServer.Services.Data.Orders.IRootOrderItem;
using IRootOrderItemBuilder = Brarovo.CashServer.Services.EntityBuilders.Orders.IRootOrderItemBuilder;

namespace IxteMex.Api.V10Preview2.Editors
{
    using IxteMexApiV10::IxteMex.Api;
	sealed partial class EditSessionWriter: IDisposable
	{
		/// <summary>
		/// Saves changed common entities before changed front entities, and skips either save when
		/// its collection is empty.
		/// </summary>
		public ISubmittedEntities Submit()
		{
			var savedCommonEntities = context.CachedEntities.GetChangedCommonEntities();
			if (savedCommonEntities.Count > 0)
				Services.CommonEntities.Save(savedCommonEntities);

			var savedFrontEntities = context.CachedEntities.GetChangedFrontEntities();
			if (savedFrontEntities.Count > 0)
			{
#pragma warning disable CS0618
				Services.FrontEntities.Save(true, context.LocksOnEntities.Select(l => l.LockedObjects).Concat(), savedFrontEntities);
#pragma warning restore CS0618
			}

			// Revisions are read from the same entity objects after they were saved.
			return GetSubmittedEntities(savedFrontEntities, savedCommonEntities);
		}

		/// <summary>
		/// Adds one delivery-edited event per changed delivery order, passing the context user in
		/// two argument positions. Then, for each compound item builder among the created entities,
		/// it looks for the first changed order or delivery order whose items contain it. A null
		/// dictionary yields only the delivery events. A compound item found in no changed order
		/// gets no event.
		/// </summary>
		public void GenerateUserEvents(IDictionary<int, object> createdEntities)
		{
			foreach (var deliveryOrderEdited in context.CachedEntities.ChangedDeliveryOrders)
			{
				var customer = deliveryOrderEdited.Delivery.GetCustomer();
				context.UserEvents.Add(Services.FrontEvents.CreateDeliveryEdited(deliveryOrderEdited, context.User, customer, context.User));
			}

			if (createdEntities != null)
			{
				// The concatenation is lazy, so it is enumerated again for each compound item.
				var allOrders = context.CachedEntities.ChangedOrders.Concat(context.CachedEntities.ChangedDeliveryOrders);
				createdEntities.Values.OfType<ICompoundOrderItemBuilder>().ForEach(compoundItem =>
				{
					var order = allOrders.FirstOrDefault(o => o.Items.Contains(compoundItem));
					if (order == null)
						return;

					AddCompoundItemJournalEvent(order, compoundItem);
				});
			}
		}

		/// <summary>
		/// Saves events in the order they were added to the context.
		/// </summary>
		public void SaveUserEvents()
		{
			foreach (var userEvent in context.UserEvents)
				userEvent.SaveEvent();
		}

		public void Dispose()
		{
			// The session is disposed before the locks it worked under are released.
			session.Dispose();
			context.LocksOnEntities.DisposeItems();
		}

		/// <summary>
		/// Each created API entity is asked for its result through one shared projector; null
		/// results are dropped, so an action number can be absent from the results. Ids map to
		/// local revisions. ToDictionary and Add both throw if an id repeats, including an id
		/// present in both the front and common collections.
		/// </summary>
		ISubmittedEntities GetSubmittedEntities(IReadOnlyCollection<IFrontEntity> changedFrontEntities, IReadOnlyCollection<ICommonEntity> changedCommonEntities)
		{
			var projector = new Data.Projector();
			var actionResults = actionNumbersToCreatedApiEntities
				.Select(kvp => new {ActionNumber = kvp.Key, Entity = kvp.Value.GetResult(projector, changedFrontEntities, changedCommonEntities)})
				.Where(kvp => kvp.Entity != null)
				.ToDictionary(kvp => kvp.ActionNumber, kvp => kvp.Entity);
			var changedEntityRevisions = changedFrontEntities
				.ToDictionary(entity => entity.Id, entity => entity.LocalRevision);
			changedCommonEntities.ForEach(entity =>
			{
				changedEntityRevisions.Add(entity.Id, entity.LocalRevision);
			});

			return new SubmittedEntities(actionResults, session.Number, changedEntityRevisions);
		}

		static Brarovo.CashServer.Services.IServiceFactory Services => Brarovo.CashServer.Services.ServiceFactory.Instance;

		/// <summary>
		/// Pairs every action with each permission it requires and groups the pairs by permission,
		/// so CheckPermission runs once per distinct permission. For example, if A needs P1 and P2
		/// and B needs P1, the checks are (P1, [A, B]) and (P2, [A]).
		/// </summary>
		void PreCheckActionsPermissions()
		{
			session.Actions
				.SelectMany(action => action.GetRequiredPermissions(), (action, permission) => new { action = action, permission = permission })
				.GroupBy(a => a.permission, a => a.action)
				.Select(actionsByPermission => actionsByPermission)
				.ForEach(permissionActions => CheckPermission(context.User, permissionActions.Key, permissionActions));
		}

		/// <summary>
		/// A new dictionary is created per call. The loop index is the action number each action
		/// receives, and it is the key used in actionNumbersToCreatedApiEntities.
		/// </summary>
		public IDictionary<int, object> WriteChanges()
		{
			var createdEntities = new Dictionary<int, object>();
			for (var i = 0; i < session.Actions.Count; i++)
				session.Actions[i].WriteChanges(context, createdEntities, actionNumbersToCreatedApiEntities, i);
			return createdEntities;
		}

		/// <summary>
		/// Применяет изменения, которые были автоматически сделаны в рамках сессии.
		/// </summary>
		public void ApplyAutoChanges()
		{
			// Delegates to ApplyBraratroCardDiscounts, which returns early when the feature is off
			// or nothing is queued.
			ApplyBraratroCardDiscounts();
		}

		void ApplyBraratroCardDiscounts()
		{
			if (!Services.BraratroCard51.IsEnabled)
				return;
			if (context.CachedEntities.OrderWithClientsToUpdateInBraratroCard.Count == 0)
				return;

			var clientlessChangedOrdersOnSubmit = context.CachedEntities.ChangedDeliveryOrders.Concat(context.CachedEntities.ChangedOrders)
				.Where(o => context.CachedEntities.OrderWithClientsToUpdateInBraratroCard.ContainsKey(o.Id))
				.ToList();

			// Every queued order id must belong to a changed order. For example, 3 queued ids with
			// only 2 matching changed orders throws.
			if (clientlessChangedOrdersOnSubmit.Count != context.CachedEntities.OrderWithClientsToUpdateInBraratroCard.Count)
				throw new InvalidOperationException("Changed orders don't match orders that need to be updated in braratroCard.");

			// Queued ids not returned by this lookup are not yet stored, so their orders are
			// treated as new below.
			var existingOrderIds = Services.FrontEntities.TryGetByIds<IBaseOrderEntity>(context.CachedEntities.OrderWithClientsToUpdateInBraratroCard.Keys.ToList()).Select(o => o.Id).ToHashSetImplicit();

			var log = Brarovo.Framework.Common.LogFactory.Instance.GetLogger<EditSessionWriter>();
			log.Debug("Updating orders: " + clientlessChangedOrdersOnSubmit.Select(o => o.ToLogString()).Join(", ")+ " in braratroCard.");

			foreach (var (order, isNewOrder) in clientlessChangedOrdersOnSubmit.Select(o => (o, !existingOrderIds.Contains(o.Id))))
			{
				// Only new orders are first updated through the discounts cache, blocking on the
				// result. A null result logs a warning and skips client binding for that order.
				if (isNewOrder && Brarovo.CashServer.Services.ServiceFactory.Instance.BraratroCard51DiscountsCaching.UpdateOrderSilent(order).Result == null)
				{
					log.Warn($"Couldn't update order {order.ToLogString()} in braratroCard.");
					continue;
				}

				// Takes a client from the session cache when present and otherwise loads it. A
				// client missing from both throws and stops processing of the remaining orders.
				foreach (var clientId in context.CachedEntities.OrderWithClientsToUpdateInBraratroCard[order.Id])
				{
					var client = !context.CachedEntities.Clients.ContainsKey(clientId) ? 
						Services.CommonEntities.TryGet<ICustomerEntity>(clientId) ?? throw new InvalidOperationException($"Client with id {clientId} not found.") :
						context.CachedEntities.Clients[clientId].ToCustomer();

					// Blocks until the binding completes.
					Brarovo.CashServer.Services.ServiceFactory.Instance.CustomerToOrderBinding.AddCustomerToOrder(order, client, false).Wait();
				}

				log.Debug($"Updated order {order.ToLogString()} in braratroCard.");
			}
		}

		/// <summary>
		/// Checks the order, the item and its primary component first, so no event is added for
		/// invalid input. It then records an item-added event with the item amount and the order's
		/// full sum.
		/// </summary>
		void AddCompoundItemJournalEvent(IBaseOrder order, ICompoundOrderItemBuilder compoundItem)
		{
			if (order is null)
				throw new ArgumentNullException(nameof(order));
			if (compoundItem is null)
				throw new ArgumentNullException(nameof(compoundItem));

			if (compoundItem.PrimaryComponent is null)
				throw new ArgumentNullException(nameof(compoundItem.PrimaryComponent));

			var amount = compoundItem.GetAmount();
			var balance = Services.Orders.GetFullSum(order);

			context.UserEvents.Add(Services.FrontEvents.CreateNewItemAddedToOrder(order, Either<IRootOrderItem, IDishOrderEntry>.CreateLeft(compoundItem), amount, balance));

			// A course other than 1 adds a second, course-changed event. For example, an item on
			// course 2 produces two events.
			if (compoundItem.Course != 1)
				context.UserEvents.Add(Services.FrontEvents.CreateChangedItemCourse(order, Either<IRootOrderItem, IDishOrderEntry>.CreateLeft(compoundItem), compoundItem.Course, context.User));
		}

		/// <summary>
		/// A region is looked up only when RegionId has a value other than Guid.Empty. A null or
		/// empty id leaves the region null. isMain is always false.
		/// </summary>
		internal static Address ConvertAddress(AddressDto address)
		{
			if (address == null)
				throw new ArgumentNullException(nameof(address));

			IRegion region = null;
			if (address.RegionId.GetValueOrDefault() != Guid.Empty)
				region = Services.ServerEntities.Get<IRegion>(address.RegionId.Value);

			var newAddress = new Address(address.Line1, address.Line2, address.House, address.Building, address.Flat, address.Entrance, 
				address.Floor, address.Doorphone, address.Index, address.ExternalCartographyId, address.AdditionalInfo, address.StreetId, region,
				isMain: false, title: address.Title, subtitle: address.Subtitle, distance: (int?)address.Distance);

			// Logged before returning, so every converted address appears in the log.
			LogAddress(newAddress);

			return newAddress;
		}

		static void LogAddress(Address address)
		{
			// isMain is printed as the literal false, which matches the value ConvertAddress
			// passes.
			Brarovo.Framework.Common.LogFactory.Instance.GetLogger<EditSessionWriter>().Info("Sending following address data to Front:\r\n" +
				$"line1: {address.Line1},\r\n" +
				$"line2: {address.Line2},\r\n" +
				$"house: {address.House},\r\n" +
				$"building: {address.Building},\r\n" +
				$"flat: {address.Flat},\r\n" +
				$"entrance: {address.Entrance},\r\n" +
				$"floor: {address.Floor},\r\n" +
				$"doorphone: {address.Doorphone},\r\n" +
				$"index: {address.Index},\r\n" +
				$"externalCartographyId: {address.ExternalCartographyId},\r\n" +
				$"additionalInfo: {address.AdditionalInfo},\r\n" +
				$"streetId: {address.StreetId},\r\n" +
				$"region: {address.Region},\r\n" +
				$"isMain: {false},\r\n" +
				$"title: {address.Title},\r\n" +
				$"subtitle: {address.Subtitle},\r\n" +
				$"distance: {address.Distance}");
		}

		/// <summary>
		/// Each Convert method casts the stub to its API interface to read the Id and returns the
		/// single matching entry of the builder, or null when none matches. SingleOrDefault throws
		/// if the id appears more than once, and the cast throws if the stub lacks that interface.
		/// </summary>
		internal static Brarovo.CashServer.Services.Data.IBaseOrderGuest ConvertOrderGuestItem(IOrderGuestItemStub guestStub, Brarovo.CashServer.Services.EntityBuilders.Orders.IBaseOrderBuilder order)
		{
			return order.Guests.SingleOrDefault(g => g.Id == ((IOrderGuestItem)guestStub).Id);
		}

		internal static Brarovo.CashServer.Services.Data.Orders.IOrderCombo ConvertOrderCombo(IOrderComboStub comboStub, Brarovo.CashServer.Services.EntityBuilders.Orders.IBaseOrderBuilder order)
		{
			return order.Combos.SingleOrDefault(c => c.Id == ((IOrderCombo)comboStub).Id);
		}

		internal static IRootOrderItemBuilder ConvertOrderRootItem(IOrderRootItemStub entityStub, Brarovo.CashServer.Services.EntityBuilders.Orders.IBaseOrderBuilder order)
		{
			return order.Items.SingleOrDefault(i => i.Id == ((IOrderRootItem)entityStub).Id);
		}

		internal static Brarovo.CashServer.Services.EntityBuilders.Orders.IProductOrderItemBuilder ConvertOrderProductItem(IOrderProductItemStub entityStub, Brarovo.CashServer.Services.EntityBuilders.Orders.IBaseOrderBuilder order)
		{
			// OfType filters by item kind first, so an id that belongs to an item of another kind
			// yields null.
			return order.Items.OfType<Brarovo.CashServer.Services.EntityBuilders.Orders.IProductOrderItemBuilder>().SingleOrDefault(i => i.Id == ((IOrderProductItem)entityStub).Id);
		}

		internal static Brarovo.CashServer.Services.EntityBuilders.Orders.ICompoundOrderItemBuilder ConvertOrderCompoundItem(IOrderCompoundItemStub entityStub, Brarovo.CashServer.Services.EntityBuilders.Orders.IBaseOrderBuilder order)
		{
			return order.Items.OfType<Brarovo.CashServer.Services.EntityBuilders.Orders.ICompoundOrderItemBuilder>().SingleOrDefault(i => i.Id == ((IOrderCompoundItem)entityStub).Id);
		}

		internal static Brarovo.CashServer.Services.EntityBuilders.Orders.ICookingOrderItemBuilder ConvertOrderCookingItem(IOrderCookingItemStub entityStub, Brarovo.CashServer.Services.EntityBuilders.Orders.IBaseOrderBuilder order)
		{
			return order.Items.OfType<Brarovo.CashServer.Services.EntityBuilders.Orders.ICookingOrderItemBuilder>().SingleOrDefault(i => i.Id == ((IOrderCookingItem)entityStub).Id);
		}

		/// <summary>
		/// The overloads pick the collection by parent type: a product item's choice binding
		/// entries, a compound item's common modifiers, or a component's modifiers.
		/// </summary>
		internal static Brarovo.CashServer.Services.EntityBuilders.Orders.IChoiceBindingEntryBuilder ConvertOrderModifierItem(IOrderModifierItemStub entityStub, Brarovo.CashServer.Services.EntityBuilders.Orders.IProductOrderItemBuilder orderItem)
		{
			return orderItem.ChoiceBindingEntries.SingleOrDefault(c => c.Id == ((IOrderModifierItem)entityStub).Id);
		}

		internal static Brarovo.CashServer.Services.EntityBuilders.Orders.IChoiceBindingEntryBuilder ConvertOrderModifierItem(IOrderModifierItemStub entityStub, Brarovo.CashServer.Services.EntityBuilders.Orders.ICompoundOrderItemBuilder orderItem)
		{
			return orderItem.CommonModifiers.SingleOrDefault(c => c.Id == ((IOrderModifierItem)entityStub).Id);
		}

		internal static Brarovo.CashServer.Services.EntityBuilders.Orders.IChoiceBindingEntryBuilder ConvertOrderModifierItem(IOrderModifierItemStub entityStub, Brarovo.CashServer.Services.EntityBuilders.Orders.ICompoundItemComponentBuilder component)
		{
			return component.Modifiers.SingleOrDefault(c => c.Id == ((IOrderModifierItem)entityStub).Id);
		}
	}
}
