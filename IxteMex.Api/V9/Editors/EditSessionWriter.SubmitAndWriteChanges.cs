/*
 * Turns an edit session's queued actions into saved changes: WriteChanges runs each action against
 * the shared context and collects created entities, ApplyAutoChanges adds card discount updates,
 * Submit saves changed common and front entities and returns the created API entities with their
 * revisions, and GenerateUserEvents and SaveUserEvents record journal events. These methods share
 * the context, session and action-number map fields; GenerateUserEvents takes a dictionary of the
 * kind WriteChanges returns. The static converters find the order builder, guest, combo, item or
 * modifier whose Id matches an API stub, returning null when none matches. Dispose releases the
 * session and the entity locks.
 */
extern alias IxteMexApiV9;
namespace IxteMex.Api.V9.Editors
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using global::Brarovo.CashServer.Services;
	using global::Brarovo.CashServer.Services.Data;
	using global::Brarovo.CashServer.Services.Data.LockInfo;
	using global::Brarovo.CashServer.Services.Data.Orders;
	using global::Brarovo.CashServer.Services.EntityBuilders;
	using global::Brarovo.CashServer.Services.EntityBuilders.Orders;
	using global::Brarovo.CashServer.Services.Extensions;
	using global::Brarovo.Data;
	using global::Brarovo.Framework.Data;
	using global::Brarovo.Framework.Modules;
	using Brarovo.Framework.Common;
	using IxteMexApiV9::IxteMex.Api.Data.Brd;
	using IxteMexApiV9::IxteMex.Api.Data.Common;
	using IxteMexApiV9::IxteMex.Api.Data.Orders;
	using IxteMexApiV9::IxteMex.Api.Editors;
	using IxteMexApiV9::IxteMex.Api.Editors.Stubs;
	using Api.V9.Data;


	internal sealed partial class EditSessionWriter : IDisposable
	{
		public ISubmittedEntities Submit()
		{
			// Common entities are saved before front entities, and each save runs only when its
			// change list is non-empty.
			var changedCommonEntitiesReadOnly = context.CachedEntities.GetChangedCommonEntities();
			if (changedCommonEntitiesReadOnly.Count > 0)
				Services.CommonEntities.Save(changedCommonEntitiesReadOnly);

			var changedFrontEntitiesReadOnly = context.CachedEntities.GetChangedFrontEntities();
			if (changedFrontEntitiesReadOnly.Count > 0)
			{
				// Flattens the tokens of every lock the context holds into one sequence, so the
				// front save receives all locked objects at once.
				var locksOnEntitiesTokens = context.LocksOnEntities
					.Select(l => l.LockedObjects)
					.Concat();

				Services.FrontEntities.Save(true, locksOnEntitiesTokens, changedFrontEntitiesReadOnly);
			}

			// The same read-only change lists used for saving are passed on, so the results
			// reflect exactly what was written.
			return GetSubmittedEntities(changedFrontEntitiesReadOnly, changedCommonEntitiesReadOnly);
		}

		public void GenerateUserEvents(IDictionary<int, object> createdEntities)
		{
			// Every changed delivery order gets an edited event, whether or not anything was
			// created in this session.
			foreach (var deliveryOrderBuilder in context.CachedEntities.ChangedDeliveryOrders)
			{
				var customer = deliveryOrderBuilder.Delivery.GetCustomer();
				context.UserEvents.Add(Services.FrontEvents.CreateDeliveryEdited(deliveryOrderBuilder, context.User, customer, context.User));
			}

			if (createdEntities != null)
			{
				// Concat is lazy, so this sequence is enumerated again for each compound item
				// looked up below.
				var allOrders = context.CachedEntities.ChangedOrders.Concat(context.CachedEntities.ChangedDeliveryOrders);

				createdEntities.Values
					.OfType<ICompoundOrderItemBuilder>()
					.ForEach(compoundItem =>
					{
						// Takes the first changed order whose items contain this compound item;
						// items found in no changed order get no journal event.
						var order = allOrders.FirstOrDefault(o => o.Items.Contains(compoundItem));
						if (order == null)
							return;

						AddCompoundItemJournalEvent(order, compoundItem);
					});
			}
		}

		public void SaveUserEvents()
		{
			// Saves events in the order they were added, so delivery edits come before compound
			// item events.
			foreach (IUserEventBuilder userEvent in context.UserEvents)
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

		private ISubmittedEntities GetSubmittedEntities(IReadOnlyCollection<IFrontEntity> changedFrontEntities, IReadOnlyCollection<ICommonEntity> changedCommonEntities)
		{
			var projector = new Projector();
			// Each action number maps to the entity its result projects from the saved changes;
			// entries whose result is null are left out.
			var actionNumbersToLoadedApiEntities = actionNumbersToCreatedApiEntities
				.Select(kvp => new
				{
					kvp.Key,
					Entity = kvp.Value.GetResult(projector, changedFrontEntities, changedCommonEntities)
				})
				.Where(kvp => kvp.Entity != null)
				.ToDictionary(kvp => kvp.Key, kvp => kvp.Entity);

			// Maps each saved entity Id to its local revision so the caller can see the new
			// revision of everything written.
			var changedEntityRevisions = changedFrontEntities.ToDictionary(entity => entity.Id, entity => entity.LocalRevision);

            // Add throws if a common entity shares an Id with a front entity already in the map.
            changedCommonEntities.ForEach(entity => changedEntityRevisions.Add(entity.Id, entity.LocalRevision));

			return
				new SubmittedEntities(
					actionNumbersToLoadedApiEntities, 
					session.Number, 
					changedEntityRevisions);
		}

		private static IServiceFactory Services => ServiceFactory.Instance;

		private void PreCheckActionsPermissions()
		{
			// Pairs each action with each permission it requires, groups the actions by
			// permission, and checks the user once per permission against all actions that need
			// it.
			session.Actions
				.SelectMany(action => action.GetRequiredPermissions(), (action, permission) => new { action, permission })
				.GroupBy(a => a.permission, a => a.action)
				.Select(actionsByPermission => actionsByPermission)
				.ForEach(permissionActions =>
				{
					CheckPermission(context.User, permissionActions.Key, permissionActions);
				});
		}

		public IDictionary<int, object> WriteChanges()
		{
			var createdEntities = new Dictionary<int, object>();

			// Actions run in list order, and each receives its index, which keys its entry in the
			// action-number map.
			for (var actionIndex = 0; actionIndex < session.Actions.Count; actionIndex++)
			{
				session.Actions[actionIndex].WriteChanges(context, createdEntities, actionNumbersToCreatedApiEntities, actionIndex);
			}

			return createdEntities;
		}

		public void ApplyAutoChanges()
		{
			ApplyBraratroCardDiscounts();
		}

		private void ApplyBraratroCardDiscounts()
		{
			// Returns early when the card service is off or no order is waiting for a client
			// update.
			if (!Services.BraratroCard51.IsEnabled)
			{
				return;
			}

			if (context.CachedEntities.OrderWithClientsToUpdateInBraratroCard.Count == 0)
			{
				return;
			}

			// Picks the changed orders, delivery orders first, whose Id is a key of the
			// pending-update map.
			var orders =
				context.CachedEntities.ChangedDeliveryOrders
					.Concat(context.CachedEntities.ChangedOrders)
					.Where(o => context.CachedEntities.OrderWithClientsToUpdateInBraratroCard.ContainsKey(o.Id))
					.ToList();

			// Every pending order must be among the changed orders; if any is missing the counts
			// differ and the whole update is refused.
			if (orders.Count != context.CachedEntities.OrderWithClientsToUpdateInBraratroCard.Count)
			{
				throw new InvalidOperationException("Changed orders don't match orders that need to be updated in braratroCard.");
			}

			// Orders already stored are found by Id; any pending order not found here is treated
			// as new.
			var existingOrderIds = Services.FrontEntities.TryGetByIds<IBaseOrderEntity>(context.CachedEntities.OrderWithClientsToUpdateInBraratroCard.Keys.ToList()).Select(o => o.Id).ToHashSetImplicit();
			var logger = LogFactory.Instance.GetLogger<EditSessionWriter>();
			logger.Debug("Updating orders: " + orders.Select(o => o.ToLogString()).Join(", ") + " in braratroCard.");
			foreach (var (order, newEntity) in orders.Select(o => (o, !existingOrderIds.Contains(o.Id))))
			{
				// New orders are first pushed to the card caching service, waiting on the result;
				// a null result skips client binding for that order with a warning.
				if (newEntity && ServiceFactory.Instance.BraratroCard51DiscountsCaching.UpdateOrderSilent(order).Result == null)
				{
					logger.Warn("Couldn't update order " + order.ToLogString() + " in braratroCard.");
					continue;
				}

				foreach (var clientId in context.CachedEntities.OrderWithClientsToUpdateInBraratroCard[order.Id])
				{
					ICustomerEntity client;
					// Clients cached in this session are used first; otherwise the client is
					// loaded, and a missing client throws.
					if (context.CachedEntities.Clients.ContainsKey(clientId))
					{
						client = context.CachedEntities.Clients[clientId].ToCustomer();
					}
					else
					{
						client = Services.CommonEntities.TryGet<ICustomerEntity>(clientId) ?? throw new InvalidOperationException($"Client with id {clientId} not found.");
					}

					// Each client is bound to the order in turn, waiting for each call to finish
					// before the next.
					ServiceFactory.Instance.CustomerToOrderBinding.AddCustomerToOrder(order, client, false).Wait();
				}

				logger.Debug("Updated order " + order.ToLogString() + " in braratroCard.");
			}
		}

		private void AddCompoundItemJournalEvent(IBaseOrder order, ICompoundOrderItemBuilder compoundItem)
		{
			if (order == null)
				throw new ArgumentNullException(nameof(order));
			if (compoundItem == null)
				throw new ArgumentNullException(nameof(compoundItem));
			if (compoundItem.PrimaryComponent == null)
				throw new ArgumentNullException(nameof(compoundItem.PrimaryComponent));

			// The event carries both the item's own amount and the order's full sum at the time
			// the event is built.
			var compoundItemAmount = compoundItem.GetAmount();
			var orderTotalAmount = ServiceFactory.Instance.Orders.GetFullSum(order);
			var userEvent = ServiceFactory.Instance.FrontEvents.CreateNewItemAddedToOrder(order, Either<IRootOrderItem, IDishOrderEntry>.CreateLeft(compoundItem), compoundItemAmount, orderTotalAmount);
			context.UserEvents.Add(userEvent);

			// An extra course-changed event is added only when the item's course is other than 1.
			if (compoundItem.Course != 1)
			{
				var userEvent2 = ServiceFactory.Instance.FrontEvents.CreateChangedItemCourse(order, Either<IRootOrderItem, IDishOrderEntry>.CreateLeft(compoundItem), compoundItem.Course, context.User);
				context.UserEvents.Add(userEvent2);
			}
		}

		internal static Brarovo.CashServer.Services.Data.Address ConvertAddress(IxteMexApiV9::IxteMex.Api.Data.Brd.AddressDto address)
		{
			if (address == null)
				throw new ArgumentNullException(nameof(address));

			Brarovo.CashServer.Services.Data.IRegion region = null;
			// An empty RegionId means no region, so region stays null rather than being looked up.
			if (address.RegionId != Guid.Empty)
			{
				region = Services.ServerEntities.Get<Brarovo.CashServer.Services.Data.IRegion>(address.RegionId);
			}

			// isMain is always false here, and Distance is cast to a nullable int.
			var convertedAddress = new Brarovo.CashServer.Services.Data.Address(
				line1: address.Line1, 
				line2: address.Line2,
				house: address.House, 
				building: address.Building, 
				flat: address.Flat, 
				entrance: address.Entrance, 
				floor: address.Floor, 
				doorphone: address.Doorphone, 
				index: address.Index, 
				externalCartographyId: address.ExternalCartographyId, 
				additionalInfo: address.AdditionalInfo,
				streetId: address.StreetId, 
				region: region, 
				isMain: false, 
				title: address.Title,
				subtitle: address.Subtitle,
				distance: (int?)address.Distance);

			LogAddress(convertedAddress);

			return convertedAddress;
		}

		private static void LogAddress(Brarovo.CashServer.Services.Data.Address address)
		{
			// Writes every address field at Info level, one per line, each time an address is
			// converted.
			LogFactory.Instance.GetLogger<EditSessionWriter>().Info(
				"Sending following address data to Front:\r\n" +
				"line1: " + address.Line1 + ",\r\n" +
				"line2: " + address.Line2 + ",\r\n" +
				"house: " + address.House + ",\r\n" +
				"building: " + address.Building + ",\r\n" +
				"flat: " + address.Flat + ",\r\n" +
				"entrance: " + address.Entrance + ",\r\n" +
				"floor: " + address.Floor + ",\r\n" +
				"doorphone: " + address.Doorphone + ",\r\n" +
				"index: " + address.Index + ",\r\n" +
				"externalCartographyId: " + address.ExternalCartographyId + ",\r\n" +
				"additionalInfo: " + address.AdditionalInfo + ",\r\n" +
				$"streetId: {address.StreetId},\r\nregion: {address.Region},\r\nisMain: {false}," +
				"\r\ntitle: " + address.Title + ",\r\n" +
				$"subtitle: {address.Subtitle},\r\ndistance: {address.Distance}");
		}

		internal static IBaseOrderGuest ConvertOrderGuestItem(IOrderGuestItemStub guestStub, IBaseOrderBuilder order)
		{
			// SingleOrDefault returns null when no guest has the stub's Id and throws when more
			// than one does; the stub must implement the API guest interface or the cast throws.
			return order.Guests.SingleOrDefault(g => g.Id == ((IOrderGuestItem)guestStub).Id);
		}

		internal static global::Brarovo.CashServer.Services.Data.Orders.IOrderCombo ConvertOrderCombo(IOrderComboStub comboStub, IBaseOrderBuilder order)
		{
			return order.Combos.SingleOrDefault(c => c.Id == ((IxteMexApiV9::IxteMex.Api.Data.Orders.IOrderCombo)comboStub).Id);
		}

		internal static IRootOrderItemBuilder ConvertOrderRootItem(IOrderRootItemStub entityStub, IBaseOrderBuilder order)
		{
			return order.Items.SingleOrDefault(i => i.Id == ((IOrderRootItem)entityStub).Id);
		}

		internal static IProductOrderItemBuilder ConvertOrderProductItem(IOrderProductItemStub entityStub, IBaseOrderBuilder order)
		{
			// Only items of the product builder type are searched, so a matching Id on another
			// kind of item yields null.
			return order.Items.OfType<IProductOrderItemBuilder>().SingleOrDefault(i => i.Id == ((IOrderProductItem)entityStub).Id);
		}

		internal static ICompoundOrderItemBuilder ConvertOrderCompoundItem(IOrderCompoundItemStub entityStub, IBaseOrderBuilder order)
		{
			return order.Items.OfType<ICompoundOrderItemBuilder>().SingleOrDefault(i => i.Id == ((IOrderCompoundItem)entityStub).Id);
		}

		internal static ICookingOrderItemBuilder ConvertOrderCookingItem(IOrderCookingItemStub entityStub, IBaseOrderBuilder order)
		{
			return order.Items.OfType<ICookingOrderItemBuilder>().SingleOrDefault(i => i.Id == ((IOrderCookingItem)entityStub).Id);
		}

		internal static IChoiceBindingEntryBuilder ConvertOrderModifierItem(IOrderModifierItemStub entityStub, IProductOrderItemBuilder orderItem)
		{
			// Three overloads look up a modifier by Id: this one in a product item's choice
			// bindings, the next in a compound item's common modifiers, the last in one
			// component's modifiers.
			return orderItem.ChoiceBindingEntries.SingleOrDefault(c => c.Id == ((IOrderModifierItem)entityStub).Id);
		}

		internal static IChoiceBindingEntryBuilder ConvertOrderModifierItem(IOrderModifierItemStub entityStub, ICompoundOrderItemBuilder orderItem)
		{
			return orderItem.CommonModifiers.SingleOrDefault(c => c.Id == ((IOrderModifierItem)entityStub).Id);
		}

		internal static IChoiceBindingEntryBuilder ConvertOrderModifierItem(IOrderModifierItemStub entityStub, ICompoundItemComponentBuilder component)
		{
			return component.Modifiers.SingleOrDefault(c => c.Id == ((IOrderModifierItem)entityStub).Id);
		}
	}
}
