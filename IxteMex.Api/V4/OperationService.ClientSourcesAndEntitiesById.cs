/*
 * Maps V4 API objects back to the server entities they mirror, and serves by-id lookups that
 * return API projections. Most lookups come in pairs: the Get form throws EntityNotFoundException
 * when nothing matches, and the TryGet form returns null. Top-level entities are fetched by Id
 * from one of the ServiceFactory.Instance registries. Order-scoped items (guests, product items,
 * modifiers, payments) first resolve their owning order through GetOrderSource or
 * TryGetOrderSource, then search that order's collections. They return an EntitySource that pairs
 * the found child with the order. The public ById methods wrap the fetched entity with
 * Projector.CreateFrom, and each Get variant is built on its Try variant.
 */
extern alias IxteMexApiV4;
using IxteMexApiV4::IxteMex.Api.V4;
#region Using Directives

using System;
using System.Linq;

using IxteMex.Api.Data;
using IxteMex.Api.Extensions;
using IxteMex.Api.V4.Data;
using IxteMexApiV4::IxteMex.Api.V4.Exceptions;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.Survey;
using IxteMex.Api.Attributes.JetBrains;
using IxteMexApiV4::IxteMex.Api.Attributes.JetBrains;
using IxteMex.Api.V4.Extensions;

#endregion

namespace IxteMex.Api.V4
{
    using IOperationService = IxteMexApiV4::IxteMex.Api.V4.IOperationService;
    internal sealed partial class OperationService : MarshalByRefObject, IOperationService, IDisposable
    {
        internal ICity GetCitySource([NotNull] IxteMexApiV4::IxteMex.Api.V4.Data.Brd.ICity city)
        {
            // A null argument fails fast with ArgumentNullException before any lookup, and the
            // TryGet variants below keep this rule too, so "try" covers only a missing entity,
            // never a missing argument.
            if (city == null) throw new ArgumentNullException("city");

            // Only the Id of the API object takes part in the lookup; its other properties are
            // ignored, so the result is whatever the server registry holds under that id.
            var source = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.ICity>(city.Id);
            // The exception names the requested id and the API interface type rather than the
            // server type, so callers see the failure in terms of the object they passed in.
            if (source == null) throw new EntityNotFoundException(city.Id, typeof(IxteMexApiV4::IxteMex.Api.V4.Data.Brd.ICity));
            return source;
        }

        /// <summary>
        /// Same lookup as GetCitySource, but an unknown id yields null instead of an exception.
        /// </summary>
        [CanBeNull]
        internal ICity TryGetCitySource([NotNull] IxteMexApiV4::IxteMex.Api.V4.Data.Brd.ICity city)
        {
            if (city == null) throw new ArgumentNullException("city");

            return ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.ICity>(city.Id);
        }

        /// <summary>
        /// Streets are looked up in CommonEntities, not ServerEntities as cities are; a street id
        /// registered only in ServerEntities would not be found here.
        /// </summary>
        internal IStreetEntity GetStreetSource([NotNull] IxteMexApiV4::IxteMex.Api.V4.Data.Brd.IStreet street)
        {
            if (street == null) throw new ArgumentNullException("street");

            // Registry lookup by the street's Id; a null result is turned into
            // EntityNotFoundException on the next line.
            var source = ServiceFactory.Instance.CommonEntities.TryGet<IStreetEntity>(street.Id);
            if (source == null) throw new EntityNotFoundException(street.Id, typeof(IxteMexApiV4::IxteMex.Api.V4.Data.Brd.IStreet));
            return source;
        }

        /// <summary>
        /// Returns null for an unknown street id, using the same CommonEntities registry as
        /// GetStreetSource.
        /// </summary>
        [CanBeNull]
        internal IStreetEntity TryGetStreetSource([NotNull] IxteMexApiV4::IxteMex.Api.V4.Data.Brd.IStreet street)
        {
            if (street == null) throw new ArgumentNullException("street");

            return ServiceFactory.Instance.CommonEntities.TryGet<IStreetEntity>(street.Id);
        }

        /// <summary>
        /// API clients map to ICustomerEntity records, which are held in CommonEntities.
        /// </summary>
        internal ICustomerEntity GetClientSource([NotNull] IxteMexApiV4::IxteMex.Api.V4.Data.Brd.IClient client)
        {
            if (client == null) throw new ArgumentNullException("client");

            var source = ServiceFactory.Instance.CommonEntities.TryGet<ICustomerEntity>(client.Id);
            if (source == null) throw new EntityNotFoundException(client.Id, typeof(IxteMexApiV4::IxteMex.Api.V4.Data.Brd.IClient));
            return source;
        }

        /// <summary>
        /// Null-returning counterpart of GetClientSource, also reading CommonEntities.
        /// </summary>
        [CanBeNull]
        internal ICustomerEntity TryGetClientSource([NotNull] IxteMexApiV4::IxteMex.Api.V4.Data.Brd.IClient client)
        {
            if (client == null) throw new ArgumentNullException("client");

            return ServiceFactory.Instance.CommonEntities.TryGet<ICustomerEntity>(client.Id);
        }

        /// <summary>
        /// The doubled "Source" in the name is the usual Get…Source pattern applied to the
        /// marketing-source entity type; the lookup is in ServerEntities.
        /// </summary>
        internal IMarketingSource GetMarketingSourceSource([NotNull] IxteMexApiV4::IxteMex.Api.V4.Data.Brd.IMarketingSource marketingSource)
        {
            if (marketingSource == null) throw new ArgumentNullException("marketingSource");

            var source = ServiceFactory.Instance.ServerEntities.TryGet<IMarketingSource>(marketingSource.Id);
            if (source == null) throw new EntityNotFoundException(marketingSource.Id, typeof(IxteMexApiV4::IxteMex.Api.V4.Data.Brd.IMarketingSource));
            return source;
        }

        [CanBeNull]
        internal IMarketingSource TryGetMarketingSourceSource([NotNull] IxteMexApiV4::IxteMex.Api.V4.Data.Brd.IMarketingSource marketingSource)
        {
            if (marketingSource == null) throw new ArgumentNullException("marketingSource");

            return ServiceFactory.Instance.ServerEntities.TryGet<IMarketingSource>(marketingSource.Id);
        }

        /// <summary>
        /// Survey items are resolved directly from ServerEntities by id, with no parent survey
        /// involved.
        /// </summary>
        internal ISurveyItem GetSurveyItemSource([NotNull] IxteMexApiV4::IxteMex.Api.V4.Data.Brd.ISurveyItem surveyItem)
        {
            if (surveyItem == null) throw new ArgumentNullException("surveyItem");

            var source = ServiceFactory.Instance.ServerEntities.TryGet<ISurveyItem>(surveyItem.Id);
            if (source == null) throw new EntityNotFoundException(surveyItem.Id, typeof(IxteMexApiV4::IxteMex.Api.V4.Data.Brd.ISurveyItem));
            return source;
        }

        [CanBeNull]
        internal ISurveyItem TryGetSurveyItemSource([NotNull] IxteMexApiV4::IxteMex.Api.V4.Data.Brd.ISurveyItem surveyItem)
        {
            if (surveyItem == null) throw new ArgumentNullException("surveyItem");

            return ServiceFactory.Instance.ServerEntities.TryGet<ISurveyItem>(surveyItem.Id);
        }

        /// <summary>
        /// Payment types are resolved by id in ServerEntities, unlike payment items further down,
        /// which are found inside their order.
        /// </summary>
        internal IPaymentType GetPaymentTypeSource([NotNull] IxteMexApiV4::IxteMex.Api.V4.Data.Payments.IPaymentType paymentType)
        {
            if (paymentType == null) throw new ArgumentNullException("paymentType");

            var source = ServiceFactory.Instance.ServerEntities.TryGet<IPaymentType>(paymentType.Id);
            if (source == null) throw new EntityNotFoundException(paymentType.Id, typeof(IxteMexApiV4::IxteMex.Api.V4.Data.Payments.IPaymentType));
            return source;
        }

        [CanBeNull]
        internal IPaymentType TryGetPaymentTypeSource([NotNull] IxteMexApiV4::IxteMex.Api.V4.Data.Payments.IPaymentType paymentType)
        {
            if (paymentType == null) throw new ArgumentNullException("paymentType");

            return ServiceFactory.Instance.ServerEntities.TryGet<IPaymentType>(paymentType.Id);
        }

        /// <summary>
        /// Resolves the owning order first with GetOrderSource, so an EntityNotFoundException
        /// naming IOrderItemGuest means the guest id is missing from its order.
        /// </summary>
        internal EntitySource<IBaseOrderGuest, IBaseOrderEntity> GetOrderItemGuestSource([NotNull] IxteMexApiV4::IxteMex.Api.V4.Data.Orders.IOrderItemGuest orderItemGuest)
        {
            if (orderItemGuest == null) throw new ArgumentNullException("orderItemGuest");

            var parent = GetOrderSource(orderItemGuest.Order);
            // SingleOrDefault gives null when no guest has this id, and throws
            // InvalidOperationException rather than choosing one if two guests share it.
            var source = parent.Guests.SingleOrDefault(i => i.Id == orderItemGuest.Id);
            if (source == null) throw new EntityNotFoundException(orderItemGuest.Id, typeof(IxteMexApiV4::IxteMex.Api.V4.Data.Orders.IOrderItemGuest));
            // The guest is returned together with its order, so callers can act on either one
            // without a second lookup.
            return new EntitySource<IBaseOrderGuest, IBaseOrderEntity>(source, parent);
        }

        /// <summary>
        /// Returns a nullable EntitySource; null means either the order or the guest inside it was
        /// not found, and the two cases cannot be told apart.
        /// </summary>
        [ItemCanBeNull]
        internal EntitySource<IBaseOrderGuest, IBaseOrderEntity>? TryGetOrderItemGuestSource([NotNull] IxteMexApiV4::IxteMex.Api.V4.Data.Orders.IOrderItemGuest orderItemGuest)
        {
            if (orderItemGuest == null) throw new ArgumentNullException("orderItemGuest");

            var parent = TryGetOrderSource(orderItemGuest.Order);
            // Stops at a missing order before touching Guests, which would otherwise dereference
            // null.
            if (parent == null) return null;
            var source = parent.Guests.SingleOrDefault(i => i.Id == orderItemGuest.Id);
            if (source == null) return null;
            return new EntitySource<IBaseOrderGuest, IBaseOrderEntity>(source, parent);
        }

        /// <summary>
        /// Product items are searched among the order's GetLegacyItems, so only items that
        /// collection yields can be resolved here.
        /// </summary>
        internal EntitySource<IRootOrderItem, IBaseOrderEntity> GetOrderItemProductSource([NotNull] IxteMexApiV4::IxteMex.Api.V4.Data.Orders.IOrderItemProduct orderItemProduct)
        {
            if (orderItemProduct == null) throw new ArgumentNullException("orderItemProduct");

            var parent = GetOrderSource(orderItemProduct.Order);
            // Matching is by Id within this one order only; the same id under a different order is
            // never considered.
            var source = parent.GetLegacyItems().SingleOrDefault(i => i.Id == orderItemProduct.Id);
            if (source == null) throw new EntityNotFoundException(orderItemProduct.Id, typeof(IxteMexApiV4::IxteMex.Api.V4.Data.Orders.IOrderItemProduct));
            return new EntitySource<IRootOrderItem, IBaseOrderEntity>(source, parent);
        }

        /// <summary>
        /// Null-returning form of GetOrderItemProductSource; a missing order or a missing item both
        /// yield null.
        /// </summary>
        [ItemCanBeNull]
        internal EntitySource<IRootOrderItem, IBaseOrderEntity>? TryGetOrderItemProductSource([NotNull] IxteMexApiV4::IxteMex.Api.V4.Data.Orders.IOrderItemProduct orderItemProduct)
        {
            if (orderItemProduct == null) throw new ArgumentNullException("orderItemProduct");

            var parent = TryGetOrderSource(orderItemProduct.Order);
            if (parent == null) return null;
            var source = parent.GetLegacyItems().SingleOrDefault(i => i.Id == orderItemProduct.Id);
            if (source == null) return null;
            return new EntitySource<IRootOrderItem, IBaseOrderEntity>(source, parent);
        }

        /// <summary>
        /// Resolves through two levels: order, then product item, then the item's choice binding
        /// entries. For modifier M on product P of order O, GetOrderSource(O) finds the order,
        /// GetLegacyItems finds P, and GetChoiceBindingEntries finds M. The result is
        /// EntitySource(M, order).
        /// </summary>
        internal EntitySource<IChoiceBindingEntry, IBaseOrderEntity> GetOrderItemModifierSource([NotNull] IxteMexApiV4::IxteMex.Api.V4.Data.Orders.IOrderItemModifier orderItemModifier)
        {
            if (orderItemModifier == null) throw new ArgumentNullException("orderItemModifier");

            // A missing product item throws from GetOrderItemProductSource, naming
            // IOrderItemProduct rather than IOrderItemModifier.
            var parent = GetOrderItemProductSource(orderItemModifier.OrderItemProduct);
            var source = parent.Entity.GetChoiceBindingEntries().SingleOrDefault(i => i.Id == orderItemModifier.Id);
            if (source == null) throw new EntityNotFoundException(orderItemModifier.Id, typeof(IxteMexApiV4::IxteMex.Api.V4.Data.Orders.IOrderItemModifier));
            // The parent passed on is RootParent, the order, not the product item, so the
            // modifier's EntitySource points straight at the order like every other source here.
            return new EntitySource<IChoiceBindingEntry, IBaseOrderEntity>(source, parent.RootParent);
        }

        [ItemCanBeNull]
        internal EntitySource<IChoiceBindingEntry, IBaseOrderEntity>? TryGetOrderItemModifierSource([NotNull] IxteMexApiV4::IxteMex.Api.V4.Data.Orders.IOrderItemModifier orderItemModifier)
        {
            if (orderItemModifier == null) throw new ArgumentNullException("orderItemModifier");

            // Relies on the product-level try lookup, which itself returns null for a missing
            // order, so any missing link yields null.
            var parent = TryGetOrderItemProductSource(orderItemModifier.OrderItemProduct);
            if (parent == null) return null;
            // parent is a nullable struct here, hence the .Value access after the null check
            // above.
            var source = parent.Value.Entity.GetChoiceBindingEntries().SingleOrDefault(i => i.Id == orderItemModifier.Id);
            if (source == null) return null;
            return new EntitySource<IChoiceBindingEntry, IBaseOrderEntity>(source, parent.Value.RootParent);
        }

        /// <summary>
        /// Payment items are found in the owning order's Payments collection, not in a global
        /// registry.
        /// </summary>
        internal EntitySource<IPaymentItem, IBaseOrderEntity> GetPaymentItemSource([NotNull] IxteMexApiV4::IxteMex.Api.V4.Data.Payments.IPaymentItem paymentItem)
        {
            if (paymentItem == null) throw new ArgumentNullException("paymentItem");

            var parent = GetOrderSource(paymentItem.Order);
            // Duplicate payment ids within one order make SingleOrDefault throw
            // InvalidOperationException.
            var source = parent.Payments.SingleOrDefault(i => i.Id == paymentItem.Id);
            if (source == null) throw new EntityNotFoundException(paymentItem.Id, typeof(IxteMexApiV4::IxteMex.Api.V4.Data.Payments.IPaymentItem));
            return new EntitySource<IPaymentItem, IBaseOrderEntity>(source, parent);
        }

        /// <summary>
        /// Returns null when the order cannot be resolved or holds no payment with this id.
        /// </summary>
        [ItemCanBeNull]
        internal EntitySource<IPaymentItem, IBaseOrderEntity>? TryGetPaymentItemSource([NotNull] IxteMexApiV4::IxteMex.Api.V4.Data.Payments.IPaymentItem paymentItem)
        {
            if (paymentItem == null) throw new ArgumentNullException("paymentItem");

            var parent = TryGetOrderSource(paymentItem.Order);
            if (parent == null) return null;
            var source = parent.Payments.SingleOrDefault(i => i.Id == paymentItem.Id);
            if (source == null) return null;
            return new EntitySource<IPaymentItem, IBaseOrderEntity>(source, parent);
        }

        /// <summary>
        /// Looks up the server user by Guid and projects it to the API type with
        /// Projector.CreateFrom; GetUserById treats a null from here as not found.
        /// </summary>
        public IxteMexApiV4::IxteMex.Api.V4.Data.Security.IUser TryGetUserById(Guid id)
        {
            return Projector.CreateFrom(ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IUser>(id));
        }

        /// <summary>
        /// Builds on TryGetUserById and turns a null result into EntityNotFoundException carrying
        /// the id and the API user type.
        /// </summary>
        public IxteMexApiV4::IxteMex.Api.V4.Data.Security.IUser GetUserById(Guid id)
        {
            var result = TryGetUserById(id);
            if (result == null) throw new EntityNotFoundException(id, typeof(IxteMexApiV4::IxteMex.Api.V4.Data.Security.IUser));
            return result;
        }

        /// <summary>
        /// Tables are read from ServerEntities and returned as the API section table projection.
        /// </summary>
        public IxteMexApiV4::IxteMex.Api.V4.Data.Organization.Sections.ITable TryGetTableById(Guid id)
        {
            return Projector.CreateFrom(ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.ITable>(id));
        }

        /// <summary>
        /// Throws EntityNotFoundException naming the API ITable type when TryGetTableById yields
        /// null.
        /// </summary>
        public IxteMexApiV4::IxteMex.Api.V4.Data.Organization.Sections.ITable GetTableById(Guid id)
        {
            var result = TryGetTableById(id);
            if (result == null) throw new EntityNotFoundException(id, typeof(IxteMexApiV4::IxteMex.Api.V4.Data.Organization.Sections.ITable));
            return result;
        }

        /// <summary>
        /// The server type IRestaurantSectionSchema is projected to the API ISectionSchema.
        /// </summary>
        public IxteMexApiV4::IxteMex.Api.V4.Data.Organization.Sections.ISectionSchema TryGetSectionSchemaById(Guid id)
        {
            return Projector.CreateFrom(ServiceFactory.Instance.ServerEntities.TryGet<IRestaurantSectionSchema>(id));
        }

        /// <summary>
        /// Throws EntityNotFoundException naming the API ISectionSchema type when
        /// TryGetSectionSchemaById yields null.
        /// </summary>
        public IxteMexApiV4::IxteMex.Api.V4.Data.Organization.Sections.ISectionSchema GetSectionSchemaById(Guid id)
        {
            var result = TryGetSectionSchemaById(id);
            if (result == null) throw new EntityNotFoundException(id, typeof(IxteMexApiV4::IxteMex.Api.V4.Data.Organization.Sections.ISectionSchema));
            return result;
        }

        /// <summary>
        /// Conceptions are read from ServerEntities by id and projected.
        /// </summary>
        public IxteMexApiV4::IxteMex.Api.V4.Data.Organization.IConception TryGetConceptionById(Guid id)
        {
            return Projector.CreateFrom(ServiceFactory.Instance.ServerEntities.TryGet<IConception>(id));
        }

        /// <summary>
        /// Throws EntityNotFoundException naming the API IConception type when TryGetConceptionById
        /// yields null.
        /// </summary>
        public IxteMexApiV4::IxteMex.Api.V4.Data.Organization.IConception GetConceptionById(Guid id)
        {
            var result = TryGetConceptionById(id);
            if (result == null) throw new EntityNotFoundException(id, typeof(IxteMexApiV4::IxteMex.Api.V4.Data.Organization.IConception));
            return result;
        }

        /// <summary>
        /// Order types are read from ServerEntities by id and projected.
        /// </summary>
        public IxteMexApiV4::IxteMex.Api.V4.Data.Organization.IOrderType TryGetOrderTypeById(Guid id)
        {
            return Projector.CreateFrom(ServiceFactory.Instance.ServerEntities.TryGet<IOrderType>(id));
        }

        /// <summary>
        /// Throws EntityNotFoundException naming the API IOrderType type when TryGetOrderTypeById
        /// yields null.
        /// </summary>
        public IxteMexApiV4::IxteMex.Api.V4.Data.Organization.IOrderType GetOrderTypeById(Guid id)
        {
            var result = TryGetOrderTypeById(id);
            if (result == null) throw new EntityNotFoundException(id, typeof(IxteMexApiV4::IxteMex.Api.V4.Data.Organization.IOrderType));
            return result;
        }

        /// <summary>
        /// Products are read from ServerEntities by id and projected to the API assortment type.
        /// </summary>
        public IxteMexApiV4::IxteMex.Api.V4.Data.Assortment.IProduct TryGetProductById(Guid id)
        {
            return Projector.CreateFrom(ServiceFactory.Instance.ServerEntities.TryGet<IProduct>(id));
        }

        /// <summary>
        /// Throws EntityNotFoundException naming the API IProduct type when TryGetProductById
        /// yields null.
        /// </summary>
        public IxteMexApiV4::IxteMex.Api.V4.Data.Assortment.IProduct GetProductById(Guid id)
        {
            var result = TryGetProductById(id);
            if (result == null) throw new EntityNotFoundException(id, typeof(IxteMexApiV4::IxteMex.Api.V4.Data.Assortment.IProduct));
            return result;
        }

        /// <summary>
        /// Product groups are read from ServerEntities by id and projected.
        /// </summary>
        public IxteMexApiV4::IxteMex.Api.V4.Data.Assortment.IProductGroup TryGetProductGroupById(Guid id)
        {
            return Projector.CreateFrom(ServiceFactory.Instance.ServerEntities.TryGet<IProductGroup>(id));
        }

        /// <summary>
        /// Throws EntityNotFoundException naming the API IProductGroup type when
        /// TryGetProductGroupById yields null.
        /// </summary>
        public IxteMexApiV4::IxteMex.Api.V4.Data.Assortment.IProductGroup GetProductGroupById(Guid id)
        {
            var result = TryGetProductGroupById(id);
            if (result == null) throw new EntityNotFoundException(id, typeof(IxteMexApiV4::IxteMex.Api.V4.Data.Assortment.IProductGroup));
            return result;
        }

        /// <summary>
        /// Product categories are read from ServerEntities by id and projected.
        /// </summary>
        public IxteMexApiV4::IxteMex.Api.V4.Data.Assortment.IProductCategory TryGetProductCategoryById(Guid id)
        {
            return Projector.CreateFrom(ServiceFactory.Instance.ServerEntities.TryGet<IProductCategory>(id));
        }

        /// <summary>
        /// Throws EntityNotFoundException naming the API IProductCategory type when
        /// TryGetProductCategoryById yields null.
        /// </summary>
        public IxteMexApiV4::IxteMex.Api.V4.Data.Assortment.IProductCategory GetProductCategoryById(Guid id)
        {
            var result = TryGetProductCategoryById(id);
            if (result == null) throw new EntityNotFoundException(id, typeof(IxteMexApiV4::IxteMex.Api.V4.Data.Assortment.IProductCategory));
            return result;
        }

        /// <summary>
        /// Removal types are read from ServerEntities by id and projected.
        /// </summary>
        public IxteMexApiV4::IxteMex.Api.V4.Data.Orders.IRemovalType TryGetRemovalTypeById(Guid id)
        {
            return Projector.CreateFrom(ServiceFactory.Instance.ServerEntities.TryGet<IRemovalType>(id));
        }

        /// <summary>
        /// Throws EntityNotFoundException naming the API IRemovalType type when
        /// TryGetRemovalTypeById yields null.
        /// </summary>
        public IxteMexApiV4::IxteMex.Api.V4.Data.Orders.IRemovalType GetRemovalTypeById(Guid id)
        {
            var result = TryGetRemovalTypeById(id);
            if (result == null) throw new EntityNotFoundException(id, typeof(IxteMexApiV4::IxteMex.Api.V4.Data.Orders.IRemovalType));
            return result;
        }

        /// <summary>
        /// Delivery orders are the only lookup in this class read from FrontEntities; an id held
        /// only in ServerEntities or CommonEntities is not found here.
        /// </summary>
        public IxteMexApiV4::IxteMex.Api.V4.Data.Orders.IDeliveryOrder TryGetDeliveryOrderById(Guid id)
        {
            return Projector.CreateFrom(ServiceFactory.Instance.FrontEntities.TryGet<Brarovo.CashServer.Services.Data.Deliveries.IDeliveryOrderEntity>(id));
        }

        /// <summary>
        /// Throws EntityNotFoundException naming the API IDeliveryOrder type when
        /// TryGetDeliveryOrderById yields null.
        /// </summary>
        public IxteMexApiV4::IxteMex.Api.V4.Data.Orders.IDeliveryOrder GetDeliveryOrderById(Guid id)
        {
            var result = TryGetDeliveryOrderById(id);
            if (result == null) throw new EntityNotFoundException(id, typeof(IxteMexApiV4::IxteMex.Api.V4.Data.Orders.IDeliveryOrder));
            return result;
        }
    }
}
