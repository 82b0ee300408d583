/*
 * Resolves the entity references ("stubs") that edit-session actions carry into server-side
 * builders and entities, and holds the pre-checks run over the session's actions. A stub for an
 * entity created earlier in the same session is looked up by its action number in a dictionary of
 * objects those actions produced. A stub for an existing entity is resolved by Id, either through
 * a caller-supplied conversion delegate or through a CachedEntities cache filled from the front or
 * common entity stores, so repeated references to one Id within a session share one builder.
 * Reference data such as products, users or payment types is read straight from the server entity
 * store. Helpers for adding discounts, unbinding customers, setting client phones and stamping
 * reserve changes are shared by the actions.
 */
#region

using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using Unity;
using Brarovo.Common;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.CashServer.Services.Data.Discounts;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.EntityBuilders.Common;
using Brarovo.CashServer.Services.EntityBuilders.Deliveries;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.EntityBuilders.Reserves;
using Brarovo.CashServer.Services.EntityCreationTemplates.Common;
using Brarovo.CashServer.Services.EntityCreationTemplates.Deliveries;
using Brarovo.CashServer.Services.EntityCreationTemplates.Orders;
using Brarovo.CashServer.Services.EntityCreationTemplates.Reserves;
using Brarovo.CashServer.Services.ExternalData;
using Brarovo.CashServer.Services.OrderProcess;
using Brarovo.CashServer.Services.OrderProcess.DiscountCards;
using Brarovo.Framework;
using Brarovo.Framework.Attributes.JetBrains;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.TimeServices;
using Brarovo.Framework.Data;
using Brarovo.Framework.Licensing;
using IxteMex.Api.Attributes;
using IxteMex.Api.Data.Common;
using IxteMex.Api.Exceptions;
using IxteMex.Api.Synchronization;
using IxteMex.Api.V8Preview1;
using IxteMex.Api.V8Preview1.Editors;
using IxteMex.Api.V8Preview1.Editors.Stubs;
using IxteMex.Controllers.CashServices;
using IxteMex.Controllers.CashServices.InputMonitoring;
using IxteMex.Controllers.CashServices.ModeMonitoring;
using IxteMex.Controllers.Core;
using IxteMex.Controllers.Core.Configuration;
using IxteMex.Controllers.Core.Enums;
using IxteMex.Controllers.Core.Interfaces;
using IxteMex.Controllers.Core.Localization;
using IxteMex.Controllers.Core.Threads;
using log4net;
using IxteMex.Api.Editors;
using IxteMex.Api.Editors.Stubs;
using IxteMex.Api.Ext;
using IxteMex.Api.V7Preview7.Editors;

#endregion

namespace IxteMex.Api.V8Preview1.Editors
{
    internal sealed partial class EditSessionWriter : IDisposable
    {
        /// <summary>
        /// Shared session context handed to every action when its arguments are pre-checked.
        /// </summary>
        private readonly SessionContext context;
        private readonly Dictionary<int, IActionResult> actionNumbersToCreatedApiEntities;

        private IEnumerable<Guid> GetCreateOrUpdateEntitiesImpl()
        {
            return Enumerable.Empty<Guid>();
        }

        /// <summary>
        /// Asks each action to validate its entity stubs, passing the session number and the
        /// action's zero-based index so a failure can name its position; the indexed loop exists
        /// only to supply that index.
        /// </summary>
        private void CheckEntitiesStubs()
        {
            for (var actionIndex = 0; actionIndex < session.Actions.Count; ++actionIndex)
            {
                var action = session.Actions[actionIndex];
                action.CheckEntityStubs(session.Number, actionIndex);
            }
        }

        /// <summary>
        /// Runs each action's argument pre-check against the shared context in session order; the
        /// first action that throws stops the loop, so later actions are not checked.
        /// </summary>
        private void PreCheckActions()
        {
            foreach (var action in session.Actions)
            {
                action.PreCheckArguments(context);
            }
        }

        /// <summary>
        /// A new-item stub is cast to NewEntityStub and its ActionNumber indexes entityStubs, which
        /// must already hold the object that action produced; a missing key throws
        /// KeyNotFoundException and an object of another type throws InvalidCastException. For
        /// example, a stub created by action 3 returns entityStubs[3]. Otherwise convert looks up
        /// the existing item, and a null result becomes an EntityNotFoundException carrying the Id
        /// read by casting the stub to the data interface. The delegate is only invoked on this
        /// branch, so no lookup happens for new stubs.
        /// </summary>
        internal static IBaseOrderGuest GetOrderGuestItem(
            IDictionary<int, object> entityStubs,
            IOrderGuestItemStub entityStub,
            Func<IBaseOrderGuest> convert)
        {
            return entityStub is INewOrderGuestItemStub
                ? (IBaseOrderGuest)entityStubs[((NewEntityStub)entityStub).ActionNumber]
                : (convert() ?? throw new EntityNotFoundException(((Data.Orders.IOrderGuestItem)entityStub).Id, typeof(Data.Orders.IOrderGuestItem)));
        }

        /// <summary>
        /// Same resolution rule as GetOrderGuestItem, applied to combos; the not-found exception
        /// names the combo data type.
        /// </summary>
        internal static IOrderCombo GetOrderCombo(
            IDictionary<int, object> entityStubs,
            IOrderComboStub entityStub,
            Func<IOrderCombo> convert)
        {
            return entityStub is INewOrderComboStub
                ? (IOrderCombo)entityStubs[((NewEntityStub)entityStub).ActionNumber]
                : (convert() ?? throw new EntityNotFoundException(((Data.Orders.IOrderCombo)entityStub).Id, typeof(Data.Orders.IOrderCombo)));
        }

        /// <summary>
        /// Same rule for root order items; a new stub must map to an IRootOrderItemBuilder in
        /// entityStubs.
        /// </summary>
        internal static IRootOrderItemBuilder GetOrderRootItem(
            IDictionary<int, object> entityStubs,
            IOrderRootItemStub entityStub,
            Func<IRootOrderItemBuilder> convert)
        {
            return entityStub is INewOrderRootItemStub
                ? (IRootOrderItemBuilder)entityStubs[((NewEntityStub)entityStub).ActionNumber]
                : (convert() ?? throw new EntityNotFoundException(((Data.Orders.IOrderRootItem)entityStub).Id, typeof(Data.Orders.IOrderRootItem)));
        }
        /// <summary>
        /// Same rule for cooking items; the caller's delegate decides where an existing item is
        /// found.
        /// </summary>
        internal static ICookingOrderItemBuilder GetOrderCookingItem(
            IDictionary<int, object> entityStubs,
            IOrderCookingItemStub entityStub,
            Func<ICookingOrderItemBuilder> convert)
        {
            return entityStub is INewOrderCookingItemStub
                ? (ICookingOrderItemBuilder)entityStubs[((NewEntityStub)entityStub).ActionNumber]
                : (convert() ?? throw new EntityNotFoundException(((Data.Orders.IOrderCookingItem)entityStub).Id, typeof(Data.Orders.IOrderCookingItem)));
        }

        /// <summary>
        /// Same rule for product items, returning the product item builder.
        /// </summary>
        internal static IProductOrderItemBuilder GetOrderProductItem(
            IDictionary<int, object> entityStubs,
            IOrderProductItemStub entityStub,
            Func<IProductOrderItemBuilder> convert)
        {
            return entityStub is INewOrderProductItemStub
                ? (IProductOrderItemBuilder)entityStubs[((NewEntityStub)entityStub).ActionNumber]
                : (convert() ?? throw new EntityNotFoundException(((Data.Orders.IOrderProductItem)entityStub).Id, typeof(Data.Orders.IOrderProductItem)));
        }

        /// <summary>
        /// Same rule for service items, which resolve to time-pay service item builders.
        /// </summary>
        internal static ITimePayServiceOrderItemBuilder GetOrderServiceItem(
            IDictionary<int, object> entityStubs,
            IOrderServiceItemStub entityStub,
            Func<ITimePayServiceOrderItemBuilder> convert)
        {
            return entityStub is INewOrderServiceItemStub
                ? (ITimePayServiceOrderItemBuilder)entityStubs[((NewEntityStub)entityStub).ActionNumber]
                : (convert() ?? throw new EntityNotFoundException(((Data.Orders.IOrderServiceItem)entityStub).Id, typeof(Data.Orders.IOrderServiceItem)));
        }

        /// <summary>
        /// Same rule for service item periods, which resolve to rate schedule entry builders.
        /// </summary>
        internal static IRateScheduleEntryBuilder GetOrderServiceItemPeriod(
            IDictionary<int, object> entityStubs,
            IOrderServiceItemPeriodStub entityStub,
            Func<IRateScheduleEntryBuilder> convert)
        {
            return entityStub is INewOrderServiceItemPeriodStub
                ? (IRateScheduleEntryBuilder)entityStubs[((NewEntityStub)entityStub).ActionNumber]
                : (convert() ?? throw new EntityNotFoundException(((Data.Orders.IOrderServiceItemPeriod)entityStub).Id, typeof(Data.Orders.IOrderServiceItemPeriod)));
        }

        /// <summary>
        /// Same rule for compound items.
        /// </summary>
        internal static ICompoundOrderItemBuilder GetOrderCompoundItem(
            IDictionary<int, object> entityStubs,
            IOrderCompoundItemStub entityStub,
            Func<ICompoundOrderItemBuilder> convert)
        {
            return entityStub is INewOrderCompoundItemStub
                ? (ICompoundOrderItemBuilder)entityStubs[((NewEntityStub)entityStub).ActionNumber]
                : (convert() ?? throw new EntityNotFoundException(((Data.Orders.IOrderCompoundItem)entityStub).Id, typeof(Data.Orders.IOrderCompoundItem)));
        }

        /// <summary>
        /// Same rule for components of a compound item.
        /// </summary>
        internal static ICompoundItemComponentBuilder GetOrderCompoundItemComponent(
            IDictionary<int, object> entityStubs,
            IOrderCompoundItemComponentStub entityStub,
            Func<ICompoundItemComponentBuilder> convert)
        {
            return entityStub is INewOrderCompoundItemComponentStub
                ? (ICompoundItemComponentBuilder)entityStubs[((NewEntityStub)entityStub).ActionNumber]
                : (convert() ?? throw new EntityNotFoundException(((Data.Orders.IOrderCompoundItemComponent)entityStub).Id, typeof(Data.Orders.IOrderCompoundItemComponent)));
        }

        /// <summary>
        /// Same rule for modifier items, which resolve to choice binding entry builders.
        /// </summary>
        internal static IChoiceBindingEntryBuilder GetOrderModifierItem(
            IDictionary<int, object> entityStubs,
            IOrderModifierItemStub entityStub,
            Func<IChoiceBindingEntryBuilder> convert)
        {
            return entityStub is INewOrderModifierItemStub
                ? (IChoiceBindingEntryBuilder)entityStubs[((NewEntityStub)entityStub).ActionNumber]
                : (convert() ?? throw new EntityNotFoundException(((Data.Orders.IOrderModifierItem)entityStub).Id, typeof(Data.Orders.IOrderModifierItem)));
        }

        /// <summary>
        /// New orders come from entityStubs by action number; existing ones go through the
        /// cache-backed overload by Id.
        /// </summary>
        internal static IBaseOrderBuilder GetOrder(IDictionary<int, object> entityStubs, CachedEntities cache, IOrderStub entityStub)
        {
            return entityStub is INewOrderStub
                ? (IBaseOrderBuilder)entityStubs[((NewEntityStub)entityStub).ActionNumber]
                : GetOrder(cache, ((Data.Orders.IOrder)entityStub).Id);
        }

        /// <summary>
        /// Delivery orders are checked before ordinary orders, so an Id first loaded as a delivery
        /// order returns that same builder here. On a miss the order is loaded as IBaseOrderEntity
        /// from FrontEntities; null throws EntityNotFoundException typed as IOrder. The cache
        /// checks above keep the later Add calls from meeting a duplicate key.
        /// </summary>
        internal static IBaseOrderBuilder GetOrder(CachedEntities cache, Guid entityId)
        {
            if (cache.DeliveryOrders.ContainsKey(entityId))
                return cache.DeliveryOrders[entityId];
            if (cache.Orders.ContainsKey(entityId))
                return cache.Orders[entityId];

            var entity = Services.FrontEntities.Get<IBaseOrderEntity>(entityId);
            if (entity == null)
                throw new EntityNotFoundException(entityId, typeof(Data.Orders.IOrder));

            IBaseOrderBuilder order;
            // A delivery order is cached under DeliveryOrders so a later GetDeliveryOrder for the
            // same Id returns this builder rather than building a second one.
            if (entity is IDeliveryOrderEntity)
            {
                var deliveryOrder = ((IDeliveryOrderEntity)entity).CreateBuilder();
                cache.DeliveryOrders.Add(entityId, deliveryOrder);
                order = deliveryOrder;
            }
            else
            {
                order = entity.CreateBuilder();
                cache.Orders.Add(entityId, order);
            }
            return order;
        }

        /// <summary>
        /// New delivery orders come from entityStubs; existing ones are resolved by Id through the
        /// cache.
        /// </summary>
        internal static IDeliveryOrderBuilder GetDeliveryOrder(
            IDictionary<int, object> entityStubs,
            CachedEntities cache,
            IDeliveryOrderStub entityStub)
        {
            return entityStub is INewDeliveryOrderStub
                ? (IDeliveryOrderBuilder)entityStubs[((NewEntityStub)entityStub).ActionNumber]
                : GetDeliveryOrder(cache, ((Data.Orders.IDeliveryOrder)entityStub).Id);
        }

        /// <summary>
        /// Only cache.DeliveryOrders is consulted, since that is where GetOrder also stores
        /// delivery builders. On a miss the entity is requested as IDeliveryOrderEntity, and a null
        /// result throws EntityNotFoundException typed as IDeliveryOrder.
        /// </summary>
        internal static IDeliveryOrderBuilder GetDeliveryOrder(CachedEntities cache, Guid entityId)
        {
            if (cache.DeliveryOrders.ContainsKey(entityId))
                return cache.DeliveryOrders[entityId];

            var entity = Services.FrontEntities.Get<IDeliveryOrderEntity>(entityId);
            if (entity == null)
                throw new EntityNotFoundException(entityId, typeof(Data.Orders.IDeliveryOrder));

            var order = entity.CreateBuilder();
            cache.DeliveryOrders.Add(entityId, order);
            return order;
        }

        /// <summary>
        /// New reserves come from entityStubs; existing ones are resolved by Id through the cache.
        /// </summary>
        internal static IReserveBuilder GetReserve(IDictionary<int, object> entityStubs, CachedEntities cache, IReserveStub entityStub)
        {
            return entityStub is INewReserveStub
                ? (IReserveBuilder)entityStubs[((NewEntityStub)entityStub).ActionNumber]
                : GetReserve(cache, ((Data.Brd.IReserve)entityStub).Id);
        }

        /// <summary>
        /// Reserves are loaded from FrontEntities once per Id and cached; a missing reserve throws
        /// EntityNotFoundException.
        /// </summary>
        internal static IReserveBuilder GetReserve(CachedEntities cache, Guid entityId)
        {
            if (cache.Reserves.ContainsKey(entityId))
                return cache.Reserves[entityId];

            var entity = Services.FrontEntities.Get<IReserveEntity>(entityId);
            if (entity == null)
                throw new EntityNotFoundException(entityId, typeof(Data.Brd.IReserve));

            var reserve = entity.CreateBuilder();
            cache.Reserves.Add(entityId, reserve);
            return reserve;
        }

        /// <summary>
        /// New streets come from entityStubs; existing ones are resolved by Id through the cache.
        /// </summary>
        internal static IStreetBuilder GetStreet(IDictionary<int, object> entityStubs, CachedEntities cache, IStreetStub entityStub)
        {
            return entityStub is INewStreetStub
                ? (IStreetBuilder)entityStubs[((NewEntityStub)entityStub).ActionNumber]
                : GetStreet(cache, ((Data.Brd.IStreet)entityStub).Id);
        }

        /// <summary>
        /// Streets are read from CommonEntities rather than FrontEntities, then cached by Id like
        /// the other builders.
        /// </summary>
        internal static IStreetBuilder GetStreet(CachedEntities cache, Guid entityId)
        {
            if (cache.Streets.ContainsKey(entityId))
                return cache.Streets[entityId];

            var entity = Services.CommonEntities.Get<IStreetEntity>(entityId);
            if (entity == null)
                throw new EntityNotFoundException(entityId, typeof(Data.Brd.IStreet));

            var street = entity.CreateBuilder();
            cache.Streets.Add(entityId, street);
            return street;
        }

        /// <summary>
        /// New clients come from entityStubs; existing ones are resolved by Id through the cache.
        /// </summary>
        internal static ICustomerBuilder GetClient(IDictionary<int, object> entityStubs, CachedEntities cache, IClientStub entityStub)
        {
            return entityStub is INewClientStub
                ? (ICustomerBuilder)entityStubs[((NewEntityStub)entityStub).ActionNumber]
                : GetClient(cache, ((Data.Brd.IClient)entityStub).Id);
        }

        /// <summary>
        /// Clients are loaded as customer entities from CommonEntities; the builder is cached so
        /// all actions in the session edit the same client object.
        /// </summary>
        internal static ICustomerBuilder GetClient(CachedEntities cache, Guid entityId)
        {
            if (cache.Clients.ContainsKey(entityId))
                return cache.Clients[entityId];

            var entity = Services.CommonEntities.Get<ICustomerEntity>(entityId);
            if (entity == null)
                throw new EntityNotFoundException(entityId, typeof(Data.Brd.IClient));

            var client = entity.CreateBuilder();
            cache.Clients.Add(entityId, client);
            return client;
        }

        /// <summary>
        /// Same rule as the order item resolvers, applied to payment items.
        /// </summary>
        internal static IPaymentItem GetPaymentItem(
            IDictionary<int, object> entityStubs,
            IPaymentItemStub entityStub,
            Func<IPaymentItem> convert)
        {
            return entityStub is INewPaymentItemStub
                ? (IPaymentItem)entityStubs[((NewEntityStub)entityStub).ActionNumber]
                : (convert() ?? throw new EntityNotFoundException(((Data.Payments.IPaymentItem)entityStub).Id, typeof(Data.Payments.IPaymentItem)));
        }

        /// <summary>
        /// Unlike the stub resolvers, these reference-data lookups read ServerEntities by Id with
        /// no caching and no not-found check here, so the caller receives whatever Get returns.
        /// </summary>
        internal static ITable GetTable(Data.Organization.Sections.ITable entity)
        {
            return Services.ServerEntities.Get<ITable>(entity.Id);
        }

        internal static IUser GetUser(Data.Security.IUser entity)
        {
            return Services.ServerEntities.Get<IUser>(entity.Id);
        }

        internal static IOrderType GetOrderType(Data.Organization.IOrderType entity)
        {
            return Services.ServerEntities.Get<IOrderType>(entity.Id);
        }

        internal static IProduct GetProduct(Data.Assortment.IProduct entity)
        {
            return Services.ServerEntities.Get<IProduct>(entity.Id);
        }

        internal static IProductSize GetProductSize(Data.Assortment.IProductSize entity)
        {
            return Services.ServerEntities.Get<IProductSize>(entity.Id);
        }

        internal static IProductGroup GetProductGroup(Data.Assortment.IProductGroup entity)
        {
            return Services.ServerEntities.Get<IProductGroup>(entity.Id);
        }

        /// <summary>
        /// The discount type is requested as IBaseDiscountType, the shared base for discount and
        /// increase types.
        /// </summary>
        internal static IBaseDiscountType GetDiscountType(Data.Orders.IDiscountType entity)
        {
            return Services.ServerEntities.Get<IBaseDiscountType>(entity.Id);
        }

        internal static IDiscountCard GetDiscountCard(Data.Orders.IDiscountCard entity)
        {
            return Services.ServerEntities.Get<IDiscountCard>(entity.Id);
        }

        internal static IPaymentType GetPaymentType(Data.Payments.IPaymentType entity)
        {
            return Services.ServerEntities.Get<IPaymentType>(entity.Id);
        }

        internal static ICity GetCity(Data.Brd.ICity entity)
        {
            return Services.ServerEntities.Get<ICity>(entity.Id);
        }

        internal static IMarketingSource GetMarketingSource(Data.Brd.IMarketingSource entity)
        {
            return Services.ServerEntities.Get<IMarketingSource>(entity.Id);
        }

        /// <summary>
        /// The API price category maps to the server's client price category type.
        /// </summary>
        internal static IClientPriceCategory GetPriceCategory(Data.Orders.IPriceCategory entity)
        {
            return Services.ServerEntities.Get<IClientPriceCategory>(entity.Id);
        }

        /// <summary>
        /// Adds the discount through the discount service and turns its two duplicate exceptions
        /// into EntityUsingException keyed by the discount type Id, with the order Id in the
        /// message; any other exception propagates unchanged.
        /// </summary>
        internal static void AddDiscountItem(IBaseOrderBuilder order, IDiscountItem discountItem)
        {
            try
            {
                Services.Discounts.AddOrderDiscountItem(order, discountItem, true);
            }
            catch (Brarovo.CashServer.Services.Exceptions.DiscountOrIncreaseAlreadyExistsException)
            {
                throw new EntityUsingException(discountItem.Type.Id, string.Format("Such discount or increase already in the order (Id = {0})", order.Id));
            }
            catch (Brarovo.CashServer.Services.Exceptions.ServiceFeeAlreadyExistsException)
            {
                throw new EntityUsingException(discountItem.Type.Id, string.Format("Such discount or increase belongs to service fee which is already in the order (Id = {0})", order.Id));
            }
        }

        /// <summary>
        /// Only acts when the configuration forbids binding several customers to one order. It then
        /// removes every card discount on the order on behalf of the given user, clears any applied
        /// price category and empties CustomerIds. When multiple customers are allowed, the order
        /// is left untouched.
        /// </summary>
        internal static void DeleteCustomersWithDiscountsIfRequired(IBaseOrderBuilder orderBuilder, IAuthData authData)
        {
            if (!Services.RmsConfig.CanBindMultipleCustomersToOrder.Value)
            {
                // The card discounts are copied into an array first because removing items while
                // enumerating Discounts.Items directly would change the collection during
                // iteration.
                foreach (var cardDiscountItem in orderBuilder.Discounts.Items.Select(d => d as ICardDiscountItem).Where(d => d != null).ToArray())
                {
                    Services.Discounts.RemoveOrderDiscountItem(orderBuilder, cardDiscountItem, authData.User);
                }

                // The price category is reset only when one is applied, so the service call is
                // skipped otherwise.
                if (orderBuilder.AppliedPriceCategory != null)
                {
                    Services.Orders.AssignPriceCategory(orderBuilder, null);
                }

                orderBuilder.CustomerIds.Clear();
            }
        }

        /// <summary>
        /// Resolved from the factory container on every access; the value is not kept between
        /// calls.
        /// </summary>
        internal static IPrintManager PrintManager
        {
            get { return UnityHelper.GetFactoryContainer().Resolve<IPrintManager>(); }
        }

        /// <summary>
        /// Each phone DTO becomes a Phone carrying its value and main flag; the projection is lazy,
        /// so it runs when SetPhones enumerates it.
        /// </summary>
        internal static void SetClientPhones(IEnumerable<Data.Brd.PhoneDto> phones, ICustomerBuilder client)
        {
            client.SetPhones(phones.Select(p => new Phone(p.PhoneValue, p.IsMain)));
        }

        /// <summary>
        /// When now is null the local DateTime.Now is used; passing one value lets a caller stamp
        /// several reserves with the same time, e.g. two reserves edited in one action both get
        /// 10:15:00 instead of times a few milliseconds apart.
        /// </summary>
        internal static void UpdateReserveModificationInfo(IReserveBuilder reserve, IUser user, DateTime? now = null)
        {
            reserve.Modified = now ?? DateTime.Now;
            reserve.ModifiedBy = user;
        }
    }
}
