/*
 * Turns the stubs and references in an edit session into the server builders and entities that the
 * session's actions change. A stub for an entity created earlier in the same session is looked up
 * by the number of the action that created it. A stub for an existing entity is converted or
 * loaded, and EntityNotFoundException is thrown when nothing is found. Builders for orders,
 * delivery orders, reserves, streets and clients are stored in a shared CachedEntities, so later
 * requests for the same id get the same builder and see earlier edits. Plain references are
 * fetched by id without caching.
 */
extern alias IxteMexApiV7;
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.EntityBuilders.Deliveries;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.EntityBuilders.Reserves;
using Brarovo.CashServer.Services.EntityBuilders.Common;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.Payments;
using Brarovo.CashServer.Services.Data.Deliveries;
using IxteMexApiV7::IxteMex.Api.Data.Common;
using IxteMexApiV7::IxteMex.Api.Editors.Stubs;
using IxteMexApiV7::IxteMex.Api.Exceptions;

namespace IxteMex.Api.V7.Editors {
    internal sealed partial class EditSessionWriter : IDisposable {

        #region Get entities

        #region Orders

        /// <summary>
        /// Every item getter follows this pattern. A new-entity stub is resolved from entityStubs
        /// by its action number; for example, a stub with ActionNumber 3 returns entityStubs[3]
        /// cast to IOrderCombo. Any other stub goes to convert, which runs only in that case. If
        /// the action number is not in the map, the indexer throws KeyNotFoundException. If the
        /// stored object has another type, the cast throws InvalidCastException.
        /// </summary>
        internal static IOrderCombo GetOrderCombo(IDictionary<int, object> entityStubs, IOrderComboStub entityStub, Func<IOrderCombo> convert) {
            if (entityStub is INewOrderComboStub) {
                // The cast to NewEntityStub needs the new stub to derive from that class. A stub
                // that only implements INewOrderComboStub fails here.
                return (IOrderCombo)entityStubs[((NewEntityStub)entityStub).ActionNumber];
            }
            IOrderCombo entity = convert();
            // A null from convert means the existing entity was not found. The exception carries
            // the stub's Id and the public API interface, not the server type returned here.
            if (entity == null) {
                throw new EntityNotFoundException(entityStub.Id, typeof(IxteMexApiV7::IxteMex.Api.Data.Orders.IOrderCombo));
            }
            return entity;
        }
        
        /// <summary>
        /// Uses the same stub-or-convert resolution as GetOrderCombo and returns a root item
        /// builder.
        /// </summary>
        internal static IRootOrderItemBuilder GetOrderRootItem(IDictionary<int, object> entityStubs, IOrderRootItemStub entityStub, Func<IRootOrderItemBuilder> convert) {
            if (entityStub is INewOrderRootItemStub) {
                return (IRootOrderItemBuilder)entityStubs[((NewEntityStub)entityStub).ActionNumber];
            }
            IRootOrderItemBuilder entity = convert();
            if (entity == null) {
                throw new EntityNotFoundException(entityStub.Id, typeof(IxteMexApiV7::IxteMex.Api.Data.Orders.IOrderRootItem));
            }
            return entity;
        }
        
        /// <summary>
        /// Cooking items resolve to cooking item builders in the same way.
        /// </summary>
        internal static ICookingOrderItemBuilder GetOrderCookingItem(IDictionary<int, object> entityStubs, IOrderCookingItemStub entityStub, Func<ICookingOrderItemBuilder> convert) {
            if (entityStub is INewOrderCookingItemStub) {
                return (ICookingOrderItemBuilder)entityStubs[((NewEntityStub)entityStub).ActionNumber];
            }
            ICookingOrderItemBuilder entity = convert();
            if (entity == null) {
                throw new EntityNotFoundException(entityStub.Id, typeof(IxteMexApiV7::IxteMex.Api.Data.Orders.IOrderCookingItem));
            }
            return entity;
        }
        
        /// <summary>
        /// Product items resolve to product item builders in the same way.
        /// </summary>
        internal static IProductOrderItemBuilder GetOrderProductItem(IDictionary<int, object> entityStubs, IOrderProductItemStub entityStub, Func<IProductOrderItemBuilder> convert) {
            if (entityStub is INewOrderProductItemStub) {
                return (IProductOrderItemBuilder)entityStubs[((NewEntityStub)entityStub).ActionNumber];
            }
            IProductOrderItemBuilder entity = convert();
            if (entity == null) {
                throw new EntityNotFoundException(entityStub.Id, typeof(IxteMexApiV7::IxteMex.Api.Data.Orders.IOrderProductItem));
            }
            return entity;
        }
        
        /// <summary>
        /// Service items resolve to time-pay service item builders. The not-found error names
        /// IOrderServiceItem.
        /// </summary>
        internal static ITimePayServiceOrderItemBuilder GetOrderServiceItem(IDictionary<int, object> entityStubs, IOrderServiceItemStub entityStub, Func<ITimePayServiceOrderItemBuilder> convert) {
            if (entityStub is INewOrderServiceItemStub) {
                return (ITimePayServiceOrderItemBuilder)entityStubs[((NewEntityStub)entityStub).ActionNumber];
            }
            ITimePayServiceOrderItemBuilder entity = convert();
            if (entity == null) {
                throw new EntityNotFoundException(entityStub.Id, typeof(IxteMexApiV7::IxteMex.Api.Data.Orders.IOrderServiceItem));
            }
            return entity;
        }
        
        /// <summary>
        /// Service item periods resolve to rate schedule entry builders. The not-found error names
        /// IOrderServiceItemPeriod.
        /// </summary>
        internal static IRateScheduleEntryBuilder GetOrderServiceItemPeriod(IDictionary<int, object> entityStubs, IOrderServiceItemPeriodStub entityStub, Func<IRateScheduleEntryBuilder> convert) {
            if (entityStub is INewOrderServiceItemPeriodStub) {
                return (IRateScheduleEntryBuilder)entityStubs[((NewEntityStub)entityStub).ActionNumber];
            }
            IRateScheduleEntryBuilder entity = convert();
            if (entity == null) {
                throw new EntityNotFoundException(entityStub.Id, typeof(IxteMexApiV7::IxteMex.Api.Data.Orders.IOrderServiceItemPeriod));
            }
            return entity;
        }
        
        /// <summary>
        /// Compound items and their components (next method) use the same pattern, each with its
        /// own builder type.
        /// </summary>
        internal static ICompoundOrderItemBuilder GetOrderCompoundItem(IDictionary<int, object> entityStubs, IOrderCompoundItemStub entityStub, Func<ICompoundOrderItemBuilder> convert) {
            if (entityStub is INewOrderCompoundItemStub) {
                return (ICompoundOrderItemBuilder)entityStubs[((NewEntityStub)entityStub).ActionNumber];
            }
            ICompoundOrderItemBuilder entity = convert();
            if (entity == null) {
                throw new EntityNotFoundException(entityStub.Id, typeof(IxteMexApiV7::IxteMex.Api.Data.Orders.IOrderCompoundItem));
            }
            return entity;
        }
        
        internal static ICompoundItemComponentBuilder GetOrderCompoundItemComponent(IDictionary<int, object> entityStubs, IOrderCompoundItemComponentStub entityStub, Func<ICompoundItemComponentBuilder> convert) {
            if (entityStub is INewOrderCompoundItemComponentStub) {
                return (ICompoundItemComponentBuilder)entityStubs[((NewEntityStub)entityStub).ActionNumber];
            }
            ICompoundItemComponentBuilder entity = convert();
            if (entity == null) {
                throw new EntityNotFoundException(entityStub.Id, typeof(IxteMexApiV7::IxteMex.Api.Data.Orders.IOrderCompoundItemComponent));
            }
            return entity;
        }
        
        /// <summary>
        /// Modifier items resolve to choice binding entry builders. The not-found error names
        /// IOrderModifierItem.
        /// </summary>
        internal static IChoiceBindingEntryBuilder GetOrderModifierItem(IDictionary<int, object> entityStubs, IOrderModifierItemStub entityStub, Func<IChoiceBindingEntryBuilder> convert) {
            if (entityStub is INewOrderModifierItemStub) {
                return (IChoiceBindingEntryBuilder)entityStubs[((NewEntityStub)entityStub).ActionNumber];
            }
            IChoiceBindingEntryBuilder entity = convert();
            if (entity == null) {
                throw new EntityNotFoundException(entityStub.Id, typeof(IxteMexApiV7::IxteMex.Api.Data.Orders.IOrderModifierItem));
            }
            return entity;
        }
        
        /// <summary>
        /// New orders come from entityStubs. Existing ones go through the cached overload below, so
        /// both paths share one builder per id.
        /// </summary>
        internal static IBaseOrderBuilder GetOrder(IDictionary<int, object> entityStubs, CachedEntities cache, IOrderStub entityStub) {
            if (entityStub is INewOrderStub) {
                return (IBaseOrderBuilder)entityStubs[((NewEntityStub)entityStub).ActionNumber];
            }
            return GetOrder(cache, entityStub.Id);
        }

        /// <summary>
        /// DeliveryOrders is checked before Orders because a delivery order loaded here is stored
        /// only in DeliveryOrders. For example, the first call for a delivery order id adds it
        /// there, and a later GetDeliveryOrder for that id returns the same builder instead of
        /// loading a second one.
        /// </summary>
        internal static IBaseOrderBuilder GetOrder(CachedEntities cache, Guid entityId) {
            if (cache.DeliveryOrders.ContainsKey(entityId)) return cache.DeliveryOrders[entityId];
            if (cache.Orders.ContainsKey(entityId)) return cache.Orders[entityId];

            // The order is loaded as the base order type, so one call covers plain and delivery
            // orders. Its concrete type then decides which cache receives the builder.
            IBaseOrderEntity entity = Services.FrontEntities.Get<IBaseOrderEntity>(entityId);
            if (entity == null) {
                throw new EntityNotFoundException(entityId, typeof(IxteMexApiV7::IxteMex.Api.Data.Orders.IOrder));
            }

            // A delivery order gets a delivery builder and goes into DeliveryOrders. This keeps
            // each id in only one of the two caches.
            if (entity is IDeliveryOrderEntity) {
                IDeliveryOrderBuilder deliveryEntity = ((IDeliveryOrderEntity)entity).CreateBuilder();
                cache.DeliveryOrders.Add(entityId, deliveryEntity);
                return deliveryEntity;
            }
            IBaseOrderBuilder entityBuilder = entity.CreateBuilder();
            // Add runs only after both ContainsKey checks have missed, so within one sequential
            // call it cannot meet a duplicate key.
            cache.Orders.Add(entityId, entityBuilder);
            return entityBuilder;
        }

        /// <summary>
        /// New delivery orders come from entityStubs. Existing ones go through the overload below,
        /// which shares the DeliveryOrders cache with GetOrder.
        /// </summary>
        internal static IDeliveryOrderBuilder GetDeliveryOrder(IDictionary<int, object> entityStubs, CachedEntities cache, IDeliveryOrderStub entityStub) {
            if (entityStub is INewDeliveryOrderStub) {
                return (IDeliveryOrderBuilder)entityStubs[((NewEntityStub)entityStub).ActionNumber];
            }
            return GetDeliveryOrder(cache, entityStub.Id);
        }

        /// <summary>
        /// Only DeliveryOrders is searched. An id cached in Orders as a plain order is loaded again
        /// as IDeliveryOrderEntity. If the service returns null for it, EntityNotFoundException
        /// names IDeliveryOrder.
        /// </summary>
        internal static IDeliveryOrderBuilder GetDeliveryOrder(CachedEntities cache, Guid entityId) {
            if (cache.DeliveryOrders.ContainsKey(entityId)) return cache.DeliveryOrders[entityId];

            IDeliveryOrderEntity entity = Services.FrontEntities.Get<IDeliveryOrderEntity>(entityId);

            if (entity == null) {
                throw new EntityNotFoundException(entityId, typeof(IxteMexApiV7::IxteMex.Api.Data.Orders.IDeliveryOrder));
            }

            // The builder is cached under the id before it is returned, so edits through it are
            // visible to every later lookup in the session.
            IDeliveryOrderBuilder entityBuilder = entity.CreateBuilder();
            cache.DeliveryOrders.Add(entityId, entityBuilder);
            return entityBuilder;
        }
        #endregion

        #region BRD
        
        /// <summary>
        /// Reserves use the same split between stub and cache as orders, with their own Reserves
        /// cache.
        /// </summary>
        internal static IReserveBuilder GetReserve(IDictionary<int, object> entityStubs, CachedEntities cache, IReserveStub entityStub) {
            if (entityStub is INewReserveStub) {
                return (IReserveBuilder)entityStubs[((NewEntityStub)entityStub).ActionNumber];
            }
            return GetReserve(cache, entityStub.Id);
        }

        internal static IReserveBuilder GetReserve(CachedEntities cache, Guid entityId) {
            if (cache.Reserves.ContainsKey(entityId)) return cache.Reserves[entityId];

            // Reserves are loaded from FrontEntities, like orders, while streets and clients are
            // loaded from CommonEntities.
            IReserveEntity entity = Services.FrontEntities.Get<IReserveEntity>(entityId);
            if (entity == null) {
                throw new EntityNotFoundException(entityId, typeof(IxteMexApiV7::IxteMex.Api.Data.Brd.IReserve));
            }

            IReserveBuilder entityBuilder = entity.CreateBuilder();
            cache.Reserves.Add(entityId, entityBuilder);
            return entityBuilder;
        }

        /// <summary>
        /// New streets come from entityStubs by action number. Existing streets go through the
        /// cached overload.
        /// </summary>
        internal static IStreetBuilder GetStreet(IDictionary<int, object> entityStubs, CachedEntities cache, IStreetStub entityStub) {
            if (entityStub is INewStreetStub) {
                return (IStreetBuilder)entityStubs[((NewEntityStub)entityStub).ActionNumber];
            }
            return GetStreet(cache, entityStub.Id);
        }

        internal static IStreetBuilder GetStreet(CachedEntities cache, Guid entityId) {
            if (cache.Streets.ContainsKey(entityId)) return cache.Streets[entityId];

            // Streets come from CommonEntities. A miss in the Streets cache triggers a load, and
            // the builder is then added under the id.
            IStreetEntity entity = Services.CommonEntities.Get<IStreetEntity>(entityId);
            if (entity == null) {
                throw new EntityNotFoundException(entityId, typeof(IxteMexApiV7::IxteMex.Api.Data.Brd.IStreet));
            }

            IStreetBuilder entityBuilder = entity.CreateBuilder();
            cache.Streets.Add(entityId, entityBuilder);
            return entityBuilder;
        }

        /// <summary>
        /// Client stubs resolve to customer builders. New clients come from entityStubs, and
        /// existing ones come from the Clients cache or a load.
        /// </summary>
        internal static ICustomerBuilder GetClient(IDictionary<int, object> entityStubs, CachedEntities cache, IClientStub entityStub) {
            if (entityStub is INewClientStub) {
                return (ICustomerBuilder)entityStubs[((NewEntityStub)entityStub).ActionNumber];
            }
            return GetClient(cache, entityStub.Id);
        }

        internal static ICustomerBuilder GetClient(CachedEntities cache, Guid entityId) {
            if (cache.Clients.ContainsKey(entityId)) return cache.Clients[entityId];

            // Customers are loaded from CommonEntities. A null result raises
            // EntityNotFoundException, which names the public IClient type.
            ICustomerEntity entity = Services.CommonEntities.Get<ICustomerEntity>(entityId);
            if (entity == null) {
                throw new EntityNotFoundException(entityId, typeof(IxteMexApiV7::IxteMex.Api.Data.Brd.IClient));
            }

            ICustomerBuilder entityBuilder = entity.CreateBuilder();
            cache.Clients.Add(entityId, entityBuilder);
            return entityBuilder;
        }

        #endregion

        #region Payment

        /// <summary>
        /// Payment items follow the convert pattern of the order items. The result is the server
        /// IPaymentItem itself, not a builder, and it is not cached.
        /// </summary>
        internal static IPaymentItem GetPaymentItem(IDictionary<int, object> entityStubs, IPaymentItemStub entityStub, Func<IPaymentItem> convert) {
            if (entityStub is INewPaymentItemStub) {
                return (IPaymentItem)entityStubs[((NewEntityStub)entityStub).ActionNumber];
            }
            IPaymentItem entity = convert();
            if (entity == null) {
                throw new EntityNotFoundException(entityStub.Id, typeof(IxteMexApiV7::IxteMex.Api.Data.Payments.IPaymentItem));
            }
            return entity;
        }

        #endregion

        #region Organization

        /// <summary>
        /// Each reference lookup maps a public API object to the server object with the same Id.
        /// The argument must not be null, because entity.Id is read directly. Whatever
        /// ServerEntities.Get returns is passed on, null included, with no EntityNotFoundException
        /// and no caching.
        /// </summary>
        internal static ITable GetTable(IxteMexApiV7::IxteMex.Api.Data.Organization.Sections.ITable entity) {
            return Services.ServerEntities.Get<ITable>(entity.Id);
        }

        /// <summary>
        /// Users are resolved by Id alone through ServerEntities, like tables.
        /// </summary>
        internal static IUser GetUser(IxteMexApiV7::IxteMex.Api.Data.Security.IUser entity) {
            return Services.ServerEntities.Get<IUser>(entity.Id);
        }

        /// <summary>
        /// Order types are resolved by Id alone through ServerEntities.
        /// </summary>
        internal static IOrderType GetOrderType(IxteMexApiV7::IxteMex.Api.Data.Organization.IOrderType entity) {
            return Services.ServerEntities.Get<IOrderType>(entity.Id);
        }

        #endregion

        #region Assortment

        /// <summary>
        /// Products, product sizes and product groups use the same uncached lookup by Id.
        /// </summary>
        internal static IProduct GetProduct(IxteMexApiV7::IxteMex.Api.Data.Assortment.IProduct entity) {
            return Services.ServerEntities.Get<IProduct>(entity.Id);
        }
        internal static IProductSize GetProductSize(IxteMexApiV7::IxteMex.Api.Data.Assortment.IProductSize entity) {
            return Services.ServerEntities.Get<IProductSize>(entity.Id);
        }

        internal static IProductGroup GetProductGroup(IxteMexApiV7::IxteMex.Api.Data.Assortment.IProductGroup entity) {
            return Services.ServerEntities.Get<IProductGroup>(entity.Id);
        }

        #endregion

        #region Discounts

        /// <summary>
        /// A discount type resolves to the server's base discount type, so callers get
        /// IBaseDiscountType whatever its concrete kind.
        /// </summary>
        internal static IBaseDiscountType GetDiscountType(IxteMexApiV7::IxteMex.Api.Data.Orders.IDiscountType entity) {
            return Services.ServerEntities.Get<IBaseDiscountType>(entity.Id);
        }

        /// <summary>
        /// Discount cards use the same uncached lookup by Id.
        /// </summary>
        internal static IDiscountCard GetDiscountCard(IxteMexApiV7::IxteMex.Api.Data.Orders.IDiscountCard entity) {
            return Services.ServerEntities.Get<IDiscountCard>(entity.Id);
        }

        #endregion

        #region PaymentType

        /// <summary>
        /// Payment types use the same uncached lookup by Id.
        /// </summary>
        internal static IPaymentType GetPaymentType(IxteMexApiV7::IxteMex.Api.Data.Payments.IPaymentType entity) {
            return Services.ServerEntities.Get<IPaymentType>(entity.Id);
        }

        #endregion

        /// <summary>
        /// Cities, marketing sources and price categories use the same uncached lookup by Id.
        /// </summary>
        internal static ICity GetCity(IxteMexApiV7::IxteMex.Api.Data.Brd.ICity entity) {
            return Services.ServerEntities.Get<ICity>(entity.Id);
        }

        internal static IMarketingSource GetMarketingSource(IxteMexApiV7::IxteMex.Api.Data.Brd.IMarketingSource entity) {
            return Services.ServerEntities.Get<IMarketingSource>(entity.Id);
        }

        /// <summary>
        /// A price category maps to the server's client price category type.
        /// </summary>
        internal static IClientPriceCategory GetPriceCategory(IxteMexApiV7::IxteMex.Api.Data.Orders.IPriceCategory entity) {
            return Services.ServerEntities.Get<IClientPriceCategory>(entity.Id);
        }

        #endregion

        /// <summary>
        /// Checks one group of actions against a single permission for the session's current user.
        /// The group key is the permission required, and the group itself is the set of actions
        /// passed to CheckPermission.
        /// </summary>
        private void CheckPermissionForGroup(IGrouping<Brarovo.Data.Permission, IEditActionBase> permissionActions) {
            CheckPermission(context.User, permissionActions.Key, permissionActions);
        }
    }
}
