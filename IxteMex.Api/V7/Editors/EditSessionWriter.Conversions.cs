/*
 * Applies the side effects of an edit session that reach past the order builders, and resolves API
 * stubs to the server-side objects the session edits. Changed orders queued for braratroCard are
 * pushed there and their queued clients are bound to them. Compound items get journal events.
 * Stubs and DTOs are resolved by id inside a given order builder, or through a map of objects
 * keyed by action number for entities that earlier actions in the session created. Before any of
 * this, the session's actions have their stubs checked and their arguments pre-checked.
 */
extern alias IxteMexApiV7;
using System;
using System.Collections.Generic;
using System.Linq;
using log4net;
using Brarovo.Framework.Common;
using IxteMexApiV7::IxteMex.Api.Data.Brd;
using IxteMexApiV7::IxteMex.Api.Editors.Stubs;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Extensions;
using EntityNotFoundException = IxteMexApiV7::IxteMex.Api.Exceptions.EntityNotFoundException;
using IBaseOrderGuest = Brarovo.CashServer.Services.Data.IBaseOrderGuest;
using IOrderCombo = Brarovo.CashServer.Services.Data.Orders.IOrderCombo;
using IOrderCookingItem = IxteMexApiV7::IxteMex.Api.Data.Orders.IOrderCookingItem;
using IOrderServiceItem = IxteMexApiV7::IxteMex.Api.Data.Orders.IOrderServiceItem;
using IOrderGuestItem = IxteMexApiV7::IxteMex.Api.Data.Orders.IOrderGuestItem;
using IPaymentItem = Brarovo.CashServer.Services.Data.IPaymentItem;
using IPaymentItemStub = IxteMexApiV7::IxteMex.Api.Editors.Stubs.IPaymentItemStub;
using IRegion = Brarovo.CashServer.Services.Data.IRegion;
using IBaseOrderBuilder = Brarovo.CashServer.Services.EntityBuilders.Orders.IBaseOrderBuilder;

namespace IxteMex.Api.V7.Editors
{
	#pragma warning disable 612 // note: public [TO DELETE] methods and interface implementations are marked as obsolete [TO DELETE]
	internal sealed partial class EditSessionWriter : IDisposable
	{
		/// <summary>
		/// Pushes the changed orders and their queued clients to braratroCard. It does nothing when
		/// the service is disabled or nothing is queued.
		/// </summary>
		private void ApplyBraratroCardDiscounts()
		{
			if (!Services.BraratroCard51.IsEnabled)
			{
				return;
			}

			if (context.CachedEntities.OrderWithClientsToUpdateInBraratroCard.Count == 0)
			{
				return;
			}

			// Delivery and regular changed orders are joined into one list and filtered to those
			// queued for braratroCard, so each queued order is processed once whatever its kind.
			var orders = context.CachedEntities.ChangedDeliveryOrders.Concat<IBaseOrderBuilder>(context.CachedEntities.ChangedOrders)
				.Where(o => context.CachedEntities.OrderWithClientsToUpdateInBraratroCard.ContainsKey(o.Id)).ToList();

			// The filtered list holds only changed orders, so it comes out shorter when a queued
			// id has no changed order, and longer when one id appears in both changed lists. For
			// example, 3 queued ids with only 2 matching changed orders gives 2 != 3, and the
			// whole push is refused before anything is sent.
			if (orders.Count != context.CachedEntities.OrderWithClientsToUpdateInBraratroCard.Count)
			{
				throw new InvalidOperationException(
					"Changed orders don't match orders that need to be updated in braratroCard.");
			}

			// Holds the ids of the queued orders that the front entity store already returns. The
			// loop below tests each order's id against this set.
			var existingOrderIds = Services.FrontEntities.TryGetByIds<IBaseOrderEntity>(context.CachedEntities.OrderWithClientsToUpdateInBraratroCard.Keys.ToList())
				.Select(o => o.Id).ToHashSetImplicit();

			var logger = LogFactory.Instance.GetLogger<EditSessionWriter>();

			logger.Debug("Updating orders: " +
			             orders.Select(o => o.ToLogString()).Join(", ") +
			             " in braratroCard.");

			// Orders whose update in braratroCard returns null are logged and skipped, so none of
			// their clients are bound and no success message is logged for them.
			foreach (var (order, ordeExists) in orders.Select(o => (o, !existingOrderIds.Contains(o.Id))))
			{
				// The flag is true when the order's id was not returned by the lookup above. Only
				// those orders go through UpdateOrderSilent; orders the store already has skip
				// straight to client binding.
				if (ordeExists)
				{
					// The call is asynchronous, and reading Result blocks this thread until
					// braratroCard answers.
					if (ServiceFactory.Instance.BraratroCard51DiscountsCaching.UpdateOrderSilent(order).Result == null)
					{
						logger.Warn($"Couldn't update order {order.ToLogString()} in braratroCard.");
						continue;
					}
				}

				foreach (var clientId in context.CachedEntities.OrderWithClientsToUpdateInBraratroCard[order.Id])
				{
					// A client edited in this session is taken from the session cache and
					// converted with ToCustomer. Otherwise it is loaded from common entities. If
					// neither has it, the throw ends the whole push, and clients already bound for
					// earlier orders stay bound.
					var client = context.CachedEntities.Clients.ContainsKey(clientId)
						             ? context.CachedEntities.Clients[clientId].ToCustomer() :
						             Services.CommonEntities.TryGet<ICustomerEntity>(clientId) ??
						             throw new InvalidOperationException(
							             $"Client with id {clientId} not found.");

					// Wait blocks, so bindings run one at a time in client order.
					ServiceFactory.Instance.CustomerToOrderBinding.AddCustomerToOrder(order, client, false).Wait();
				}

				logger.Debug($"Updated order {order.ToLogString()} in braratroCard.");
			}
		}

		private void AddCompoundItemJournalEvent(IBaseOrder order, ICompoundOrderItemBuilder compoundItem)
		{
			if (order == null)
			{
				throw new ArgumentNullException(nameof(order));
			}

			if (compoundItem == null)
			{
				throw new ArgumentNullException(nameof(compoundItem));
			}

			if (compoundItem.PrimaryComponent == null)
			{
				throw new ArgumentNullException(nameof(compoundItem.PrimaryComponent));
			}

			// The amount and the full sum are read before the event is built, so the event records
			// the order's totals at this point.
			var amount = compoundItem.GetAmount();
			var fullSum = Services.Orders.GetFullSum(order);
			context.UserEvents.Add(Services.FrontEvents.CreateNewItemAddedToOrder(order, Either<IRootOrderItem, IDishOrderEntry>.CreateLeft(compoundItem), amount, fullSum));
			//add one more journal event
			if (compoundItem.Course != 1)
			{
				context.UserEvents.Add(Services.FrontEvents.CreateChangedItemCourse(order,
					Either<IRootOrderItem, IDishOrderEntry>.CreateLeft(compoundItem), compoundItem.Course, this.context.User));
			}
		}

		internal static Brarovo.CashServer.Services.Data.Address ConvertAddress(AddressDto address)
		{
			if (address == null)
			{
				throw new ArgumentNullException(nameof(address));
			}

			// An empty RegionId means no region, and the address is built with a null region
			// instead of looking one up.
			var region = address.RegionId == Guid.Empty ? null : Services.ServerEntities.Get<IRegion>(address.RegionId);
			return new Brarovo.CashServer.Services.Data.Address(address.House, address.Building, address.Flat,
				address.Entrance,
				address.Floor, address.Doorphone, address.Index, address.ExternalCartographyId, address.AdditionalInfo,
				address.StreetId,
				region, false);
		}

		internal static IBaseOrderGuest ConvertOrderGuestItem(IOrderGuestItemStub guestStub, IBaseOrderBuilder order)
		{
			// Like the lookups below, this uses SingleOrDefault. It returns null when no guest has
			// the stub's id, leaving the not-found error to the caller, and it throws
			// InvalidOperationException if more than one guest matches.
			return order.Guests.SingleOrDefault(g => g.Id == guestStub.Id);
		}

		internal static IOrderCombo ConvertOrderCombo(IOrderComboStub comboStub, IBaseOrderBuilder order)
		{
			return order.Combos.SingleOrDefault(c => c.Id == comboStub.Id);
		}

		internal static IRootOrderItemBuilder ConvertOrderRootItem(IOrderRootItemStub entityStub, IBaseOrderBuilder order)
		{
			return order.Items.SingleOrDefault(i => i.Id == entityStub.Id);
		}

		internal static IProductOrderItemBuilder ConvertOrderProductItem(IOrderProductItemStub entityStub,
			IBaseOrderBuilder order)
		{
			return order.Items.OfType<IProductOrderItemBuilder>().SingleOrDefault(i => i.Id == entityStub.Id);
		}

		internal static ICompoundOrderItemBuilder ConvertOrderCompoundItem(IOrderCompoundItemStub entityStub,
			IBaseOrderBuilder order)
		{
			return order.Items.OfType<ICompoundOrderItemBuilder>().SingleOrDefault(i => i.Id == entityStub.Id);
		}

		internal static ICookingOrderItemBuilder ConvertOrderCookingItem(IOrderCookingItemStub entityStub,
			IBaseOrderBuilder order)
		{
			return order.Items.OfType<ICookingOrderItemBuilder>().SingleOrDefault(i => i.Id == entityStub.Id);
		}

		internal static IChoiceBindingEntryBuilder ConvertOrderModifierItem(IOrderModifierItemStub entityStub,
			IProductOrderItemBuilder orderItem)
		{
			// The four overloads search different modifier lists: a product item's choice
			// bindings, a compound item's common modifiers, one component's modifiers, or every
			// entry included in the order.
			return orderItem.ChoiceBindingEntries.SingleOrDefault(c => c.Id == entityStub.Id);
		}

		internal static IChoiceBindingEntryBuilder ConvertOrderModifierItem(IOrderModifierItemStub entityStub,
			ICompoundOrderItemBuilder orderItem)
		{
			return orderItem.CommonModifiers.SingleOrDefault(c => c.Id == entityStub.Id);
		}

		internal static IChoiceBindingEntryBuilder ConvertOrderModifierItem(IOrderModifierItemStub entityStub,
			ICompoundItemComponentBuilder component)
		{
			return component.Modifiers.SingleOrDefault(c => c.Id == entityStub.Id);
		}

		internal static IChoiceBindingEntryBuilder ConvertOrderModifierItem(IOrderModifierItemStub entityStub,
			IBaseOrderBuilder order)
		{
			return Services.Orders.GetIncludedEntries(order).OfType<IChoiceBindingEntryBuilder>()
				.SingleOrDefault(c => c.Id == entityStub.Id);
		}

		internal static Brarovo.CashServer.Services.Data.IPaymentItem ConvertPaymentItem(IPaymentItemStub entityStub, IBaseOrderBuilder order)
		{
			return order.Payments.SingleOrDefault(c => c.Id == entityStub.Id);
		}

		internal static IEnumerable<ICookingOrderItemBuilder> ConvertOrderCookingItems(
			IEnumerable<IOrderCookingItem> products,
			IBaseOrderBuilder order)
		{
			// Each requested cooking item is paired with the order's cooking item of the same id,
			// or with an empty Maybe when the order has none. Results are yielded lazily, so a
			// missing id throws only when enumeration reaches it, after the earlier items have
			// already been handed out.
			foreach (Pair<IOrderCookingItem, Maybe<ICookingOrderItemBuilder>> item in products.LeftOuterJoin(
				order.Items.OfType<ICookingOrderItemBuilder>(),
				item => item.Id,
				item => item.Id))
			{
				if (item.Second.IsEmpty)
				{
					throw new EntityNotFoundException(item.First.Id, typeof(IOrderCookingItem));
				}
				yield return item.Second.Value;
			}
		}

		internal static ITimePayServiceOrderItemBuilder ConvertOrderServiceItem(IOrderServiceItem service,
			IBaseOrderBuilder order)
		{
			// Unlike the stub overload below, this one treats a missing service item as an error
			// and throws EntityNotFoundException instead of returning null.
			var item = order.Items.OfType<ITimePayServiceOrderItemBuilder>().SingleOrDefault(i => i.Id == service.Id);
			if (item == null)
			{
				throw new EntityNotFoundException(service.Id, typeof(IOrderServiceItem));
			}

			return item;
		}

		internal static ITimePayServiceOrderItemBuilder ConvertOrderServiceItem(IOrderServiceItemStub entityStub,
			IBaseOrderBuilder order)
		{
			return order.Items.OfType<ITimePayServiceOrderItemBuilder>().SingleOrDefault(i => i.Id == entityStub.Id);
		}

		internal static IRateScheduleEntryBuilder ConvertOrderServiceItemPeriod(IOrderServiceItemPeriodStub entityStub,
			ITimePayServiceOrderItemBuilder orderItem)
		{
			return orderItem.RateScheduleEntries.SingleOrDefault(c => c.Id == entityStub.Id);
		}

		internal static ICompoundItemComponentBuilder ConvertOrderCompoundItemComponent(
			IOrderCompoundItemComponentStub entityStub,
			IBaseOrderBuilder order)
		{
			// Components are nested under compound items, so all children are searched. A missing
			// id gives null, leaving the not-found error to the caller; a repeated one throws.
			var componentId = entityStub.Id;
			return order.Items.WithAllChildren().OfType<ICompoundItemComponentBuilder>().SingleOrDefault(i => i.Id == componentId);
		}

		internal static ICompoundOrderItemBuilder GetOrderCompoundItemByComponent(
			ICompoundItemComponentBuilder component,
			IBaseOrderBuilder order)
		{
			// The component may be either the primary or the secondary component of its compound
			// item. The && is evaluated before the ||, so a null secondary component is never
			// dereferenced. Single throws when no compound item holds the component or when
			// several do.
			return order.Items.OfType<ICompoundOrderItemBuilder>()
				.Single(i => i.PrimaryComponent.Id == component.Id || i.SecondaryComponent != null && i.SecondaryComponent.Id == component.Id);
		}

		internal static IUserEventBuilder GetJournalEvent(IDictionary<int, object> entityStubs, INewJournalEventStub entityStub)
		{
			// The indexer throws when no earlier action stored an object under this action number.
			// The cast throws when the stored object is not a user event builder.
			return (IUserEventBuilder)entityStubs[entityStub.ActionNumber];
		}
		#region CreateOrUpdateEntities

		private IEnumerable<Guid> GetCreateOrUpdateEntitiesImpl()
		{
			yield break;
		}

		#endregion

		#region Check

		private void CheckEntitiesStubs()
		{
			// The session number and the action's index are passed along with each call, so each
			// check can tell which session and which action it is checking.
			for (int i = 0; i < session.Actions.Count; i++)
			{
				//проверка полей заполненных в стабах
				session.Actions[i].CheckEntityStubs(session.Number, i);
			}
		}

		private void PreCheckActions()
		{
			// Actions are pre-checked in session order against the shared context.
			foreach (var action in session.Actions)
			{
				action.PreCheckArguments(context);
			}
		}
		#endregion

		internal static IBaseOrderGuest GetOrderGuestItem(IDictionary<int, object> entityStubs, IOrderGuestItemStub entityStub, Func<IBaseOrderGuest> convert)
		{
			// A new guest has no id in the order yet, so it is taken from the object that its
			// creating action stored under that action's number. This cast to NewEntityStub
			// assumes every new-guest stub derives from it.
			if (entityStub is INewOrderGuestItemStub)
			{
				return (IBaseOrderGuest)entityStubs[((NewEntityStub)entityStub).ActionNumber];
			}

			// The delegate runs only for stubs of existing guests. A null result is reported as
			// EntityNotFoundException with the stub's id.
			var convertedGuest = convert();

			if (convertedGuest == null)
			{
				throw new EntityNotFoundException(entityStub.Id, typeof(IOrderGuestItem));
			}

			return convertedGuest;
		}
	}
}
