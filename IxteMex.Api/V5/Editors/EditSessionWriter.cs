/*
 * Turns references from an edit session's actions into server-side builders and entities. A stub
 * for an entity created earlier in the same session is looked up by its ActionNumber in the
 * entityStubs dictionary. A stub for an existing entity is resolved through a convert delegate, or
 * through a CachedEntities cache that loads the entity once and keeps one builder per id. The
 * remaining static helpers look up reference data by id, add or strip discounts with error
 * translation, stamp reserve modification data and map cancel reasons. The instance members walk
 * session.Actions in list order, checking stubs and pre-checking arguments against the shared
 * context.
 */
extern alias IxteMexApiV5;
using IxteMexApiV5::IxteMex.Api.V5;
using IxteMexApiV5::IxteMex.Api.V5.Editors;
using System;
using System.Collections.Generic;
using System.Linq;
using Unity;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.CashServer.Services.Data.Discounts;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.EntityBuilders.Common;
using Brarovo.CashServer.Services.EntityBuilders.Deliveries;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.EntityBuilders.Reserves;
using Brarovo.CashServer.Services.Exceptions;
using Brarovo.Framework.Aspects.Attributes;
using Brarovo.Framework.Common;
using Brarovo.Framework.Data;
using Brarovo.Framework.ExceptionHandling;
using IxteMexApiV5::IxteMex.Api.V5.Data.Common;
using IxteMexApiV5::IxteMex.Api.V5.Editors.Stubs;
using IxteMexApiV5::IxteMex.Api.V5.Exceptions;
using IxteMex.Controllers.Core.Interfaces;
using Brarovo.Framework.Attributes.JetBrains;
using ReserveCancelCause = Brarovo.CashServer.Services.Data.ReserveCancelCause;
using ReserveCancelReason = IxteMexApiV5::IxteMex.Api.V5.Data.Brd.ReserveCancelReason;
using CachedEntities = IxteMex.Api.V4.Editors.CachedEntities;

namespace IxteMex.Api.V5.Editors
{
	internal sealed partial class EditSessionWriter : IDisposable
	{
		/// <summary>
		/// Shared context that every action receives in PreCheckArguments.
		/// </summary>
		private readonly SessionContext context;
		/// <summary>
		/// Source of the action list and the session Number used by the stub and argument checks.
		/// </summary>
		private readonly EditSession session;
		private readonly ILockedObjectsToken lockedObjectsToken;

		[NotNull, NoLocalization]
		private IEnumerable<Guid> GetCreateOrUpdateEntitiesImpl()
		{
			// Yields an empty sequence, so callers get no ids from this method.
			return Enumerable.Empty<Guid>();
		}

		/// <summary>
		/// Walks the actions by index so each check gets both the session number and its zero-based
		/// position; with three actions the calls receive 0, 1 and 2.
		/// </summary>
		private void CheckEntitiesStubs()
		{
			for (int i = 0; i < session.Actions.Count; i++)
			{
				session.Actions[i].CheckEntityStubs(session.Number, i);
			}
		}

		/// <summary>
		/// Checks run in list order, and an exception from one action ends the loop, so later
		/// actions are left unchecked.
		/// </summary>
		private void PreCheckActions()
		{
			foreach (IEditActionBase action in session.Actions)
			{
				action.PreCheckArguments(context);
			}
		}

		/// <summary>
		/// Returns the guest for a stub: a new-entity stub reads the object the creating action
		/// stored under its ActionNumber, and any other stub is produced by convert.
		/// </summary>
		internal static IBaseOrderGuest GetOrderGuestItem(
			[NotNull, NoLocalization] IDictionary<int, object> entityStubs,
			[NotNull, NoLocalization] IOrderGuestItemStub entityStub,
			[NotNull, NoLocalization, InstantHandle] Func<IBaseOrderGuest> convert)
		{
			IBaseOrderGuest result;
			// For a new stub with ActionNumber 3, the result is entityStubs[3] cast to
			// IBaseOrderGuest; a missing key makes the dictionary indexer throw, and an object of
			// another type fails the cast.
			if (entityStub is INewOrderGuestItemStub)
			{
				result = (IBaseOrderGuest)entityStubs[((NewEntityStub)entityStub).ActionNumber];
			}
			else
			{
				result = convert();
				// A null from convert means the id no longer resolves, which is reported with the
				// stub id and the API guest item type.
				if (result == null)
				{
					throw new EntityNotFoundException(entityStub.Id, typeof(IxteMexApiV5::IxteMex.Api.V5.Data.Orders.IOrderGuestItem));
				}
			}
			return result;
		}

		/// <summary>
		/// Same resolution pattern as GetOrderGuestItem, for combos; a null from convert is
		/// reported against the API combo type.
		/// </summary>
		internal static IOrderCombo GetOrderCombo(
			[NotNull, NoLocalization] IDictionary<int, object> entityStubs,
			[NotNull, NoLocalization] IOrderComboStub entityStub,
			[NotNull, NoLocalization, InstantHandle] Func<IOrderCombo> convert)
		{
			IOrderCombo result;
			if (entityStub is INewOrderComboStub)
			{
				result = (IOrderCombo)entityStubs[((NewEntityStub)entityStub).ActionNumber];
			}
			else
			{
				result = convert();
				if (result == null)
				{
					throw new EntityNotFoundException(entityStub.Id, typeof(IxteMexApiV5::IxteMex.Api.V5.Data.Orders.IOrderCombo));
				}
			}
			return result;
		}

		/// <summary>
		/// Same pattern for root order items; the stored object for a new stub must be an
		/// IRootOrderItemBuilder, or the cast fails.
		/// </summary>
		internal static IRootOrderItemBuilder GetOrderRootItem(
			[NotNull, NoLocalization] IDictionary<int, object> entityStubs,
			[NotNull, NoLocalization] IOrderRootItemStub entityStub,
			[NotNull, NoLocalization, InstantHandle] Func<IRootOrderItemBuilder> convert)
		{
			IRootOrderItemBuilder result;
			if (entityStub is INewOrderRootItemStub)
			{
				result = (IRootOrderItemBuilder)entityStubs[((NewEntityStub)entityStub).ActionNumber];
			}
			else
			{
				result = convert();
				if (result == null)
				{
					throw new EntityNotFoundException(entityStub.Id, typeof(IxteMexApiV5::IxteMex.Api.V5.Data.Orders.IOrderRootItem));
				}
			}
			return result;
		}

		/// <summary>
		/// Same pattern for cooking items, reported against the API cooking item type when convert
		/// yields null.
		/// </summary>
		internal static ICookingOrderItemBuilder GetOrderCookingItem(
			[NotNull, NoLocalization] IDictionary<int, object> entityStubs,
			[NotNull, NoLocalization] IOrderCookingItemStub entityStub,
			[NotNull, NoLocalization, InstantHandle] Func<ICookingOrderItemBuilder> convert)
		{
			ICookingOrderItemBuilder result;
			if (entityStub is INewOrderCookingItemStub)
			{
				result = (ICookingOrderItemBuilder)entityStubs[((NewEntityStub)entityStub).ActionNumber];
			}
			else
			{
				result = convert();
				if (result == null)
				{
					throw new EntityNotFoundException(entityStub.Id, typeof(IxteMexApiV5::IxteMex.Api.V5.Data.Orders.IOrderCookingItem));
				}
			}
			return result;
		}

		/// <summary>
		/// Same pattern for product items, reported against the API product item type.
		/// </summary>
		internal static IProductOrderItemBuilder GetOrderProductItem(
			[NotNull, NoLocalization] IDictionary<int, object> entityStubs,
			[NotNull, NoLocalization] IOrderProductItemStub entityStub,
			[NotNull, NoLocalization, InstantHandle] Func<IProductOrderItemBuilder> convert)
		{
			IProductOrderItemBuilder result;
			if (entityStub is INewOrderProductItemStub)
			{
				result = (IProductOrderItemBuilder)entityStubs[((NewEntityStub)entityStub).ActionNumber];
			}
			else
			{
				result = convert();
				if (result == null)
				{
					throw new EntityNotFoundException(entityStub.Id, typeof(IxteMexApiV5::IxteMex.Api.V5.Data.Orders.IOrderProductItem));
				}
			}
			return result;
		}

		/// <summary>
		/// Same pattern for service items, whose builders are ITimePayServiceOrderItemBuilder.
		/// </summary>
		internal static ITimePayServiceOrderItemBuilder GetOrderServiceItem(
			[NotNull, NoLocalization] IDictionary<int, object> entityStubs,
			[NotNull, NoLocalization] IOrderServiceItemStub entityStub,
			[NotNull, NoLocalization, InstantHandle] Func<ITimePayServiceOrderItemBuilder> convert)
		{
			ITimePayServiceOrderItemBuilder result;
			if (entityStub is INewOrderServiceItemStub)
			{
				result = (ITimePayServiceOrderItemBuilder)entityStubs[((NewEntityStub)entityStub).ActionNumber];
			}
			else
			{
				result = convert();
				if (result == null)
				{
					throw new EntityNotFoundException(entityStub.Id, typeof(IxteMexApiV5::IxteMex.Api.V5.Data.Orders.IOrderServiceItem));
				}
			}
			return result;
		}

		/// <summary>
		/// Same pattern for compound items.
		/// </summary>
		internal static ICompoundOrderItemBuilder GetOrderCompoundItem(
			[NotNull, NoLocalization] IDictionary<int, object> entityStubs,
			[NotNull, NoLocalization] IOrderCompoundItemStub entityStub,
			[NotNull, NoLocalization, InstantHandle] Func<ICompoundOrderItemBuilder> convert)
		{
			ICompoundOrderItemBuilder result;
			if (entityStub is INewOrderCompoundItemStub)
			{
				result = (ICompoundOrderItemBuilder)entityStubs[((NewEntityStub)entityStub).ActionNumber];
			}
			else
			{
				result = convert();
				if (result == null)
				{
					throw new EntityNotFoundException(entityStub.Id, typeof(IxteMexApiV5::IxteMex.Api.V5.Data.Orders.IOrderCompoundItem));
				}
			}
			return result;
		}

		/// <summary>
		/// Same pattern for compound item components.
		/// </summary>
		internal static ICompoundItemComponentBuilder GetOrderCompoundItemComponent(
			[NotNull, NoLocalization] IDictionary<int, object> entityStubs,
			[NotNull, NoLocalization] IOrderCompoundItemComponentStub entityStub,
			[NotNull, NoLocalization, InstantHandle] Func<ICompoundItemComponentBuilder> convert)
		{
			ICompoundItemComponentBuilder result;
			if (entityStub is INewOrderCompoundItemComponentStub)
			{
				result = (ICompoundItemComponentBuilder)entityStubs[((NewEntityStub)entityStub).ActionNumber];
			}
			else
			{
				result = convert();
				if (result == null)
				{
					throw new EntityNotFoundException(entityStub.Id, typeof(IxteMexApiV5::IxteMex.Api.V5.Data.Orders.IOrderCompoundItemComponent));
				}
			}
			return result;
		}

		/// <summary>
		/// Same pattern for modifier items, which resolve to choice binding entry builders.
		/// </summary>
		internal static IChoiceBindingEntryBuilder GetOrderModifierItem(
			[NotNull, NoLocalization] IDictionary<int, object> entityStubs,
			[NotNull, NoLocalization] IOrderModifierItemStub entityStub,
			[NotNull, NoLocalization, InstantHandle] Func<IChoiceBindingEntryBuilder> convert)
		{
			IChoiceBindingEntryBuilder result;
			if (entityStub is INewOrderModifierItemStub)
			{
				result = (IChoiceBindingEntryBuilder)entityStubs[((NewEntityStub)entityStub).ActionNumber];
			}
			else
			{
				result = convert();
				if (result == null)
				{
					throw new EntityNotFoundException(entityStub.Id, typeof(IxteMexApiV5::IxteMex.Api.V5.Data.Orders.IOrderModifierItem));
				}
			}
			return result;
		}

		/// <summary>
		/// New-order stubs come from entityStubs; existing ones go through the cache so that all
		/// actions share one builder per order id.
		/// </summary>
		internal static IBaseOrderBuilder GetOrder(
			[NotNull] IDictionary<int, object> entityStubs,
			[NotNull] CachedEntities cache,
			[NotNull] IOrderStub entityStub)
		{
			IBaseOrderBuilder result;
			if (entityStub is INewOrderStub)
			{
				result = (IBaseOrderBuilder)entityStubs[((NewEntityStub)entityStub).ActionNumber];
			}
			else
			{
				result = EditSessionWriter.GetOrder(cache, entityStub.Id);
			}
			return result;
		}

		/// <summary>
		/// DeliveryOrders is searched before Orders, and a cache miss loads the entity from
		/// FrontEntities and stores its new builder. Later calls with the same id therefore return
		/// the same instance, and every change made by the session accumulates on it.
		/// </summary>
		internal static IBaseOrderBuilder GetOrder([NotNull] CachedEntities cache, Guid entityId)
		{
			IBaseOrderBuilder order;
			if (cache.DeliveryOrders.ContainsKey(entityId))
			{
				order = cache.DeliveryOrders[entityId];
			}
			else if (cache.Orders.ContainsKey(entityId))
			{
				order = cache.Orders[entityId];
			}
			else
			{
				IBaseOrderEntity entity = Services.FrontEntities.Get<IBaseOrderEntity>(entityId);
				if (entity == null)
				{
					throw new EntityNotFoundException(entityId, typeof(IxteMexApiV5::IxteMex.Api.V5.Data.Orders.IOrder));
				}
				// Delivery orders are cached in DeliveryOrders rather than Orders, so a later
				// GetDeliveryOrder for the same id finds this builder instead of creating a second
				// one.
				if (entity is IDeliveryOrderEntity deliveryEntity)
				{
					IDeliveryOrderBuilder builder = deliveryEntity.CreateBuilder();
					cache.DeliveryOrders.Add(entityId, builder);
					order = builder;
				}
				else
				{
					IBaseOrderBuilder builder = entity.CreateBuilder();
					cache.Orders.Add(entityId, builder);
					order = builder;
				}
			}
			return order;
		}

		/// <summary>
		/// Same split as the order stub overload, but the result must be a delivery order builder.
		/// </summary>
		internal static IDeliveryOrderBuilder GetDeliveryOrder(
			[NotNull] IDictionary<int, object> entityStubs,
			[NotNull] CachedEntities cache,
			[NotNull] IDeliveryOrderStub entityStub)
		{
			IDeliveryOrderBuilder result;
			if (entityStub is INewDeliveryOrderStub)
			{
				result = (IDeliveryOrderBuilder)entityStubs[((NewEntityStub)entityStub).ActionNumber];
			}
			else
			{
				result = EditSessionWriter.GetDeliveryOrder(cache, entityStub.Id);
			}
			return result;
		}

		/// <summary>
		/// Only DeliveryOrders is consulted, and a miss loads the id as an IDeliveryOrderEntity. An
		/// id that is not a delivery order yields an EntityNotFoundException for the API delivery
		/// order type.
		/// </summary>
		internal static IDeliveryOrderBuilder GetDeliveryOrder([NotNull] CachedEntities cache, Guid entityId)
		{
			IDeliveryOrderBuilder order;
			if (cache.DeliveryOrders.ContainsKey(entityId))
			{
				order = cache.DeliveryOrders[entityId];
			}
			else
			{
				IDeliveryOrderEntity entity = Services.FrontEntities.Get<IDeliveryOrderEntity>(entityId);
				if (entity == null)
				{
					throw new EntityNotFoundException(entityId, typeof(IxteMexApiV5::IxteMex.Api.V5.Data.Orders.IDeliveryOrder));
				}
				IDeliveryOrderBuilder builder = entity.CreateBuilder();
				cache.DeliveryOrders.Add(entityId, builder);
				order = builder;
			}
			return order;
		}

		/// <summary>
		/// New-reserve stubs come from entityStubs, and existing reserves come from the cache.
		/// </summary>
		internal static IReserveBuilder GetReserve(
			[NotNull] IDictionary<int, object> entityStubs,
			[NotNull] CachedEntities cache,
			[NotNull] IReserveStub entityStub)
		{
			IReserveBuilder result;
			if (entityStub is INewReserveStub)
			{
				result = (IReserveBuilder)entityStubs[((NewEntityStub)entityStub).ActionNumber];
			}
			else
			{
				result = EditSessionWriter.GetReserve(cache, entityStub.Id);
			}
			return result;
		}

		/// <summary>
		/// Loads each reserve from FrontEntities at most once per cache and then returns the cached
		/// builder.
		/// </summary>
		internal static IReserveBuilder GetReserve([NotNull] CachedEntities cache, Guid entityId)
		{
			IReserveBuilder reserve;
			if (cache.Reserves.ContainsKey(entityId))
			{
				reserve = cache.Reserves[entityId];
			}
			else
			{
				IReserveEntity entity = Services.FrontEntities.Get<IReserveEntity>(entityId);
				if (entity == null)
				{
					throw new EntityNotFoundException(entityId, typeof(IxteMexApiV5::IxteMex.Api.V5.Data.Brd.IReserve));
				}
				IReserveBuilder builder = entity.CreateBuilder();
				cache.Reserves.Add(entityId, builder);
				reserve = builder;
			}
			return reserve;
		}

		/// <summary>
		/// New streets come from entityStubs, and existing ones come from the cache.
		/// </summary>
		[return: NotNull]
		internal static IStreetBuilder GetStreet(
			[NotNull] IDictionary<int, object> entityStubs,
			[NotNull] CachedEntities cache,
			[NotNull] IStreetStub entityStub)
		{
			IStreetBuilder result;
			if (entityStub is INewStreetStub)
			{
				result = (IStreetBuilder)entityStubs[((NewEntityStub)entityStub).ActionNumber];
			}
			else
			{
				result = EditSessionWriter.GetStreet(cache, entityStub.Id);
			}
			return result;
		}

		/// <summary>
		/// Streets come from CommonEntities rather than FrontEntities, and each builder is cached
		/// by id like orders and reserves.
		/// </summary>
		internal static IStreetBuilder GetStreet([NotNull] CachedEntities cache, Guid entityId)
		{
			IStreetBuilder street;
			if (cache.Streets.ContainsKey(entityId))
			{
				street = cache.Streets[entityId];
			}
			else
			{
				IStreetEntity entity = Services.CommonEntities.Get<IStreetEntity>(entityId);
				if (entity == null)
				{
					throw new EntityNotFoundException(entityId, typeof(IxteMexApiV5::IxteMex.Api.V5.Data.Brd.IStreet));
				}
				IStreetBuilder builder = entity.CreateBuilder();
				cache.Streets.Add(entityId, builder);
				street = builder;
			}
			return street;
		}

		/// <summary>
		/// New clients are read from entityStubs, and existing ones are resolved through GetClient;
		/// the CanBeNull annotation allows a null result.
		/// </summary>
		[CanBeNull, NoLocalization]
		internal static ICustomerBuilder GetClient(
			[NotNull] IDictionary<int, object> entityStubs,
			[NotNull] CachedEntities cache,
			[NotNull] IClientStub entityStub)
		{
			ICustomerBuilder result;
			if (entityStub is INewClientStub)
			{
				result = (ICustomerBuilder)entityStubs[((NewEntityStub)entityStub).ActionNumber];
			}
			else
			{
				result = EditSessionWriter.GetClient(cache, entityStub.Id);
			}
			return result;
		}

		/// <summary>
		/// Resolution of an existing client is handed to GetClientCustom with the same cache and
		/// id.
		/// </summary>
		internal static ICustomerBuilder GetClient([NotNull] CachedEntities cache, Guid entityId)
		{
			return EditSessionWriter.GetClientCustom(cache, entityId);
		}

		/// <summary>
		/// Same stub pattern as the order item getters; a null from convert is reported against the
		/// API payment item type.
		/// </summary>
		internal static IPaymentItem GetPaymentItem(
			[NotNull] IDictionary<int, object> entityStubs,
			[NotNull] IPaymentItemStub entityStub,
			[NotNull, InstantHandle] Func<IPaymentItem> convert)
		{
			IPaymentItem result;
			if (entityStub is INewPaymentItemStub)
			{
				result = (IPaymentItem)entityStubs[((NewEntityStub)entityStub).ActionNumber];
			}
			else
			{
				result = convert();
				if (result == null)
				{
					throw new EntityNotFoundException(entityStub.Id, typeof(IxteMexApiV5::IxteMex.Api.V5.Data.Payments.IPaymentItem));
				}
			}
			return result;
		}

		/// <summary>
		/// These lookups map an API entity to the server entity with the same Id. Unlike the stub
		/// getters, they do not check for null, so the caller receives the lookup result as it is.
		/// </summary>
		internal static ITable GetTable([NotNull] IxteMexApiV5::IxteMex.Api.V5.Data.Organization.Sections.ITable entity)
		{
			return Services.ServerEntities.Get<ITable>(entity.Id);
		}

		internal static IOrderType GetOrderType([NotNull] IxteMexApiV5::IxteMex.Api.V5.Data.Organization.IOrderType entity)
		{
			return Services.ServerEntities.Get<IOrderType>(entity.Id);
		}

		internal static IUser GetUser([NotNull] IxteMexApiV5::IxteMex.Api.V5.Data.Security.IUser entity)
		{
			return Services.ServerEntities.Get<IUser>(entity.Id);
		}

		internal static IProduct GetProduct([NotNull] IxteMexApiV5::IxteMex.Api.V5.Data.Assortment.IProduct entity)
		{
			return Services.ServerEntities.Get<IProduct>(entity.Id);
		}

		internal static IProductSize GetProductSize([NotNull] IxteMexApiV5::IxteMex.Api.V5.Data.Assortment.IProductSize entity)
		{
			return Services.ServerEntities.Get<IProductSize>(entity.Id);
		}

		internal static IProductGroup GetProductGroup([NotNull] IxteMexApiV5::IxteMex.Api.V5.Data.Assortment.IProductGroup entity)
		{
			return Services.ServerEntities.Get<IProductGroup>(entity.Id);
		}

		internal static IBaseDiscountType GetDiscountType([NotNull] IxteMexApiV5::IxteMex.Api.V5.Data.Orders.IDiscountType entity)
		{
			return Services.ServerEntities.Get<IBaseDiscountType>(entity.Id);
		}

		internal static IDiscountCard GetDiscountCard([NotNull] IxteMexApiV5::IxteMex.Api.V5.Data.Orders.IDiscountCard entity)
		{
			return Services.ServerEntities.Get<IDiscountCard>(entity.Id);
		}

		[NotNull]
		internal static IPaymentType GetPaymentType([NotNull] IxteMexApiV5::IxteMex.Api.V5.Data.Payments.IPaymentType entity)
		{
			return Services.ServerEntities.Get<IPaymentType>(entity.Id);
		}

		internal static ICity GetCity([NotNull] IxteMexApiV5::IxteMex.Api.V5.Data.Brd.ICity entity)
		{
			return Services.ServerEntities.Get<ICity>(entity.Id);
		}

		internal static IClientPriceCategory GetPriceCategory([NotNull] IxteMexApiV5::IxteMex.Api.V5.Data.Orders.IPriceCategory entity)
		{
			return Services.ServerEntities.Get<IClientPriceCategory>(entity.Id);
		}

		[NotNull]
		internal static IMarketingSource GetMarketingSource([NotNull] IxteMexApiV5::IxteMex.Api.V5.Data.Brd.IMarketingSource entity)
		{
			return Services.ServerEntities.Get<IMarketingSource>(entity.Id);
		}

		/// <summary>
		/// Converts the discount service's duplicate errors into EntityUsingException keyed by the
		/// discount type id, with the order id in the message.
		/// </summary>
		internal static void AddDiscountItem(
			[NotNull] IBaseOrderBuilder order,
			[NotNull] IDiscountItem discountItem)
		{
			try
			{
				Services.Discounts.AddOrderDiscountItem(order, discountItem, true);
			}
			catch (DiscountOrIncreaseAlreadyExistsException)
			{
				// Raised when the same discount or increase is already on the order.
				throw new EntityUsingException(discountItem.Type.Id, string.Format(
					"Such discount or increase already in the order (Id = {0})",
					order.Id));
			}
			catch (ServiceFeeAlreadyExistsException)
			{
				// Raised when the discount belongs to a service fee that is already on the order.
				throw new EntityUsingException(discountItem.Type.Id, string.Format(
					"Such discount or increase belongs to service fee which is already in the order (Id = {0})",
					order.Id));
			}
		}

		/// <summary>
		/// When the configuration allows several customers per order, the order is left untouched.
		/// Otherwise, customer-bound state is stripped before the customer list is cleared.
		/// </summary>
		internal static void DeleteCustomersWithDiscountsIfRequired(
			[NotNull] IBaseOrderBuilder orderBuilder,
			[NotNull] IAuthData authData)
		{
			if (Services.RmsConfig.CanBindMultipleCustomersToOrder.Value)
			{
				return;
			}
			// ToArray takes a snapshot first, so removals do not change the collection being
			// enumerated. An order with two card discounts and one plain discount gets two
			// removals, and the plain discount stays.
			foreach (ICardDiscountItem cardDiscountItem in orderBuilder.Discounts.Items
				.Select(item => item as ICardDiscountItem)
				.Where(item => item != null)
				.ToArray())
			{
				Services.Discounts.RemoveOrderDiscountItem(orderBuilder, cardDiscountItem, authData.User);
			}
			// The price category is reset only when one is applied, since it is removed together
			// with the customer.
			if (orderBuilder.AppliedPriceCategory != null)
			{
				Services.Orders.AssignPriceCategory(orderBuilder, null);
			}
			// Cleared last, after the card discounts and price category are gone.
			orderBuilder.CustomerIds.Clear();
		}

		internal static IPrintManager PrintManager
		{
			// Resolved from the Unity factory container on every access; the result is not cached
			// here.
			[NotNull]
			get { return UnityHelper.GetFactoryContainer().Resolve<IPrintManager>(); }
		}

		internal static void SetClientPhones(
			[NotNull, NoLocalization] IEnumerable<IxteMexApiV5::IxteMex.Api.V5.Data.DataTransferObjects.PhoneDto> phones,
			[NotNull] ICustomerBuilder client)
		{
			// Each DTO becomes a Phone with its value and main flag, and the third Phone argument
			// is null. The whole sequence is passed to SetPhones in one call.
			client.SetPhones(phones.Select(p => new Phone(p.PhoneValue, p.IsMain, null)), null);
		}

		internal static void UpdateReserveModificationInfo(
			[NotNull] IReserveBuilder reserve,
			[NotNull] IUser user,
			DateTime? now = null)
		{
			// A supplied now lets several updates share one timestamp. When it is omitted, the
			// local clock time at the moment of the call is used.
			reserve.Modified = now ?? DateTime.Now;
			reserve.ModifiedBy = user;
		}

		/// <summary>
		/// Only three reasons are mapped: MissingCustomer maps to ReservationDeleted, NotSeated maps to
		/// NotSeated, and ServerError maps to Server.
		/// </summary>
		internal static ReserveCancelCause ConvertCancelCause(
			[UsedImplicitly] ReserveCancelReason reason)
		{
			switch (reason)
			{
				case ReserveCancelReason.MissingCustomer:
					return ReserveCancelCause.ReservationDeleted;
				case ReserveCancelReason.NotSeated:
					return ReserveCancelCause.NotSeated;
				case ReserveCancelReason.ServerError:
					return ReserveCancelCause.Server;
				// Any other reason, including values outside the enum, throws
				// ArgumentOutOfRangeException naming the reason parameter.
				default:
					throw new ArgumentOutOfRangeException("reason");
			}
		}
	}
}
