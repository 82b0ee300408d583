/*
 * Looks up single entities by Guid for the V10Preview1 plugin API: organization data (points of
 * sale, order types), assortment (products, groups, categories, scales, units, sizes, tags,
 * templates), order-related types, orders, delivery and kitchen orders, and product stock lists.
 * Each TryGet method optionally writes a paired Start/End trace, fetches the server-side entity
 * from either the ServerEntities or the FrontEntities store of ServiceFactory.Instance, and
 * converts it with a new Data.Projector into the API interface it returns. Each Get method calls
 * its TryGet partner and throws EntityNotFoundException when that returns null. The methods read
 * the plugin field only for log text and require no particular call order.
 */
extern alias IxteMexApiV10Preview1;
using System;
using Brarovo.Framework.Common.Log;

namespace IxteMex.Api.V10Preview1
{
	using IxteMexApiV10Preview1::IxteMex.Api;
	using IxteMexApiV10Preview1::IxteMex.Api.V10Preview1;
    /// <summary>
    /// Внутренние операции API с сервером.
    /// </summary>
    internal sealed partial class OperationServiceInternal : IxteMex.Api.Extensions.DisconnectableMarshalByRefObject, IOperationServiceInternal
    {
        /// <inheritdoc/>
        public IxteMexApiV10Preview1::IxteMex.Api.Data.Organization.IPointOfSale TryGetPointOfSaleById(Guid id)
        {
            // The trace level is read once and kept in a local, so the Start and End lines are
            // both written or both skipped even if the logging level changes while the lookup
            // runs.
            bool isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            // A fresh Guid is generated only when tracing is on and is put into both the Start and
            // End messages, so the two lines of one call can be paired when several calls
            // interleave in the log; without tracing the id is never used.
            string operationId = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            
            if (isTraceEnabled)
            {
                // The string.Format call sits inside the guard, so the message is not built at all
                // when trace logging is off; the plugin field's Name tells which plugin made the
                // call.
                Log.Trace(string.Format("Start method TryGetPointOfSaleById from plugin “{0}” with id=\"{1}\" ({2})", plugin.Name, id, operationId));
            }

            // The id is looked up in the ServerEntities store and typed as the server-side
            // IPointOfSale, which is a different interface from the API IPointOfSale this method
            // returns.
            var serverPointOfSale = Brarovo.CashServer.Services.ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IPointOfSale>(id);
            // A new Projector is created on each call, so no projector state is carried from one
            // lookup to the next; whatever CreateFrom returns, including null, is passed on
            // unchanged.
            var res = new Data.Projector().CreateFrom(serverPointOfSale);
            
            if (isTraceEnabled)
            {
                // string.Format renders a null argument as an empty string, so an End line with
                // nothing after "with" shows that the lookup produced null; if the lookup or
                // projection throws, the exception propagates and no End line is written, leaving
                // a Start line without its partner.
                Log.Trace(string.Format("End method TryGetPointOfSaleById from plugin “{0}” with {1} ({2})", plugin.Name, res, operationId));
            }

            // The result can be null; callers that need a value use GetPointOfSaleById instead.
            return res;
        }

        /// <inheritdoc/>
        public IxteMexApiV10Preview1::IxteMex.Api.Data.Organization.IPointOfSale GetPointOfSaleById(Guid id)
        {
            // The throw expression on the right of ?? runs only when TryGetPointOfSaleById returns
            // null; the exception carries the requested id and the API interface type, so an
            // unknown id fails with EntityNotFoundException naming IPointOfSale rather than with a
            // null returned to the plugin.
            return TryGetPointOfSaleById(id) ?? throw new Exceptions.EntityNotFoundException(id, typeof(IxteMexApiV10Preview1::IxteMex.Api.Data.Organization.IPointOfSale));
        }

        /// <inheritdoc/>
        public IxteMexApiV10Preview1::IxteMex.Api.Data.Organization.IOrderType TryGetOrderTypeById(Guid id)
        {
            // Same trace pattern as the point-of-sale lookup: level read once, operation id made
            // only when tracing.
            bool isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string operationId = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            
            if (isTraceEnabled)
            {
                Log.Trace(string.Format("Start method TryGetOrderTypeById from plugin “{0}” with id=\"{1}\" ({2})", plugin.Name, id, operationId));
            }

            // Order types come from the ServerEntities store, like the other reference data in
            // this file.
            var serverOrderType = Brarovo.CashServer.Services.ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IOrderType>(id);
            // The overload of CreateFrom chosen here depends on the static type IOrderType of the
            // fetched value, so the element type passed to TryGet decides which projection runs.
            var res = new Data.Projector().CreateFrom(serverOrderType);
            
            if (isTraceEnabled)
            {
                Log.Trace(string.Format("End method TryGetOrderTypeById from plugin “{0}” with {1} ({2})", plugin.Name, res, operationId));
            }

            return res;
        }

        /// <inheritdoc/>
        public IxteMexApiV10Preview1::IxteMex.Api.Data.Organization.IOrderType GetOrderTypeById(Guid id)
        {
            // Throws EntityNotFoundException with the id and the API IOrderType type when the
            // TryGet call returns null.
            return TryGetOrderTypeById(id) ?? throw new Exceptions.EntityNotFoundException(id, typeof(IxteMexApiV10Preview1::IxteMex.Api.Data.Organization.IOrderType));
        }

        /// <inheritdoc/>
        public IxteMexApiV10Preview1::IxteMex.Api.Data.Assortment.IProduct TryGetProductById(Guid id)
        {
            bool isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string operationId = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            
            if (isTraceEnabled)
            {
                Log.Trace(string.Format("Start method TryGetProductById from plugin “{0}” with id=\"{1}\" ({2})", plugin.Name, id, operationId));
            }

            // Products are fetched from ServerEntities by the same id the plugin passed, with no
            // conversion of the Guid.
            var serverProduct = Brarovo.CashServer.Services.ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IProduct>(id);
            var res = new Data.Projector().CreateFrom(serverProduct);

            if (isTraceEnabled)
            {
                Log.Trace(string.Format("End method TryGetProductById from plugin “{0}” with {1} ({2})", plugin.Name, res, operationId));
            }

            return res;
        }

        /// <inheritdoc/>
        public IxteMexApiV10Preview1::IxteMex.Api.Data.Assortment.IProduct GetProductById(Guid id)
        {
            // Non-null wrapper over TryGetProductById; a null result becomes
            // EntityNotFoundException for IProduct.
            return TryGetProductById(id) ?? throw new Exceptions.EntityNotFoundException(id, typeof(IxteMexApiV10Preview1::IxteMex.Api.Data.Assortment.IProduct));
        }

        /// <inheritdoc/>
        public IxteMexApiV10Preview1::IxteMex.Api.Data.Assortment.IProductGroup TryGetProductGroupById(Guid id)
        {
            bool isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string operationId = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            
            if (isTraceEnabled)
            {
                Log.Trace(string.Format("Start method TryGetProductGroupById from plugin “{0}” with id=\"{1}\" ({2})", plugin.Name, id, operationId));
            }

            // Product groups are a separate server entity type, so an id that belongs to a product
            // and not a group yields no group from this lookup.
            var serverProductGroup = Brarovo.CashServer.Services.ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IProductGroup>(id);
            var res = new Data.Projector().CreateFrom(serverProductGroup);

            if (isTraceEnabled)
            {
                Log.Trace(string.Format("End method TryGetProductGroupById from plugin “{0}” with {1} ({2})", plugin.Name, res, operationId));
            }

            return res;
        }

        /// <inheritdoc/>
        public IxteMexApiV10Preview1::IxteMex.Api.Data.Assortment.IProductGroup GetProductGroupById(Guid id)
        {
            // Same contract as the other Get methods: either a projected IProductGroup or an
            // EntityNotFoundException with the id.
            return TryGetProductGroupById(id) ?? throw new Exceptions.EntityNotFoundException(id, typeof(IxteMexApiV10Preview1::IxteMex.Api.Data.Assortment.IProductGroup));
        }

        /// <inheritdoc/>
        public IxteMexApiV10Preview1::IxteMex.Api.Data.Assortment.IProductCategory TryGetProductCategoryById(Guid id)
        {
            bool isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string operationId = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            
            if (isTraceEnabled)
            {
                Log.Trace(string.Format("Start method TryGetProductCategoryById from plugin “{0}” with id=\"{1}\" ({2})", plugin.Name, id, operationId));
            }

            // Fetches the server IProductCategory; the API result type lives in the Assortment
            // namespace like products and groups.
            var serverProductCategory = Brarovo.CashServer.Services.ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IProductCategory>(id);
            var res = new Data.Projector().CreateFrom(serverProductCategory);
            
            if (isTraceEnabled)
            {
                Log.Trace(string.Format("End method TryGetProductCategoryById from plugin “{0}” with {1} ({2})", plugin.Name, res, operationId));
            }

            return res;
        }

        /// <inheritdoc/>
        public IxteMexApiV10Preview1::IxteMex.Api.Data.Assortment.IProductCategory GetProductCategoryById(Guid id)
        {
            // Null from TryGetProductCategoryById is turned into EntityNotFoundException for
            // IProductCategory.
            return TryGetProductCategoryById(id) ?? throw new Exceptions.EntityNotFoundException(id, typeof(IxteMexApiV10Preview1::IxteMex.Api.Data.Assortment.IProductCategory));
        }

        /// <inheritdoc/>
        public IxteMexApiV10Preview1::IxteMex.Api.Data.Assortment.IProductItemCategory TryGetProductItemCategoryById(Guid id)
        {
            bool isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string operationId = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            
            if (isTraceEnabled)
            {
                Log.Trace(string.Format("Start method TryGetProductItemCategoryById from plugin “{0}” with id=\"{1}\" ({2})", plugin.Name, id, operationId));
            }

            // Product item categories use their own server interface, distinct from
            // IProductCategory above, so the two lookups cannot stand in for each other.
            var serverProductItemCategory = Brarovo.CashServer.Services.ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IProductItemCategory>(id);
            var res = new Data.Projector().CreateFrom(serverProductItemCategory);
            
            if (isTraceEnabled)
            {
                Log.Trace(string.Format("End method TryGetProductItemCategoryById from plugin “{0}” with {1} ({2})", plugin.Name, res, operationId));
            }

            return res;
        }

        /// <inheritdoc/>
        public IxteMexApiV10Preview1::IxteMex.Api.Data.Assortment.IProductItemCategory GetProductItemCategoryById(Guid id)
        {
            // Throws with the API IProductItemCategory type when nothing is found for the id.
            return TryGetProductItemCategoryById(id) ?? throw new Exceptions.EntityNotFoundException(id, typeof(IxteMexApiV10Preview1::IxteMex.Api.Data.Assortment.IProductItemCategory));
        }

        /// <inheritdoc/>
        public IxteMexApiV10Preview1::IxteMex.Api.Data.Assortment.IProductScale TryGetProductScaleById(Guid id)
        {
            bool isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string operationId = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            
            if (isTraceEnabled)
            {
                Log.Trace(string.Format("Start method TryGetProductScaleById from plugin “{0}” with id=\"{1}\" ({2})", plugin.Name, id, operationId));
            }

            // Fetches the server IProductScale from ServerEntities and projects it to the API
            // scale interface.
            var serverProductScale = Brarovo.CashServer.Services.ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IProductScale>(id);
            var res = new Data.Projector().CreateFrom(serverProductScale);
            
            if (isTraceEnabled)
            {
                Log.Trace(string.Format("End method TryGetProductScaleById from plugin “{0}” with {1} ({2})", plugin.Name, res, operationId));
            }

            return res;
        }

        /// <inheritdoc/>
        public IxteMexApiV10Preview1::IxteMex.Api.Data.Assortment.IProductScale GetProductScaleById(Guid id)
        {
            // Wraps TryGetProductScaleById and throws EntityNotFoundException for IProductScale on
            // null.
            return TryGetProductScaleById(id) ?? throw new Exceptions.EntityNotFoundException(id, typeof(IxteMexApiV10Preview1::IxteMex.Api.Data.Assortment.IProductScale));
        }

        /// <inheritdoc/>
        public IxteMexApiV10Preview1::IxteMex.Api.Data.Assortment.IMeasuringUnit TryGetMeasuringUnitById(Guid id)
        {
            bool isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string operationId = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            
            if (isTraceEnabled)
            {
                Log.Trace(string.Format("Start method TryGetMeasuringUnitById from plugin “{0}” with id=\"{1}\" ({2})", plugin.Name, id, operationId));
            }

            // Measuring units come from ServerEntities like the rest of the assortment data.
            var serverMeasuringUnit = Brarovo.CashServer.Services.ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IMeasuringUnit>(id);
            var res = new Data.Projector().CreateFrom(serverMeasuringUnit);
            
            if (isTraceEnabled)
            {
                Log.Trace(string.Format("End method TryGetMeasuringUnitById from plugin “{0}” with {1} ({2})", plugin.Name, res, operationId));
            }

            return res;
        }

        /// <inheritdoc/>
        public IxteMexApiV10Preview1::IxteMex.Api.Data.Assortment.IMeasuringUnit GetMeasuringUnitById(Guid id)
        {
            // A null result from TryGetMeasuringUnitById raises EntityNotFoundException naming
            // IMeasuringUnit.
            return TryGetMeasuringUnitById(id) ?? throw new Exceptions.EntityNotFoundException(id, typeof(IxteMexApiV10Preview1::IxteMex.Api.Data.Assortment.IMeasuringUnit));
        }

        /// <inheritdoc/>
        public IxteMexApiV10Preview1::IxteMex.Api.Data.Assortment.IProductSize TryGetProductSizeById(Guid id)
        {
            bool isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string operationId = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            
            if (isTraceEnabled)
            {
                Log.Trace(string.Format("Start method TryGetProductSizeById from plugin “{0}” with id=\"{1}\" ({2})", plugin.Name, id, operationId));
            }

            // The local serverProduct holds the server IProductSize here, not a product; the type
            // argument of TryGet is what determines what is fetched.
            var serverProduct = Brarovo.CashServer.Services.ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IProductSize>(id);
            var res = new Data.Projector().CreateFrom(serverProduct);

            if (isTraceEnabled)
            {
                Log.Trace(string.Format("End method TryGetProductSizeById from plugin “{0}” with {1} ({2})", plugin.Name, res, operationId));
            }

            return res;
        }

        /// <inheritdoc/>
        public IxteMexApiV10Preview1::IxteMex.Api.Data.Assortment.IProductSize GetProductSizeById(Guid id)
        {
            // Throws EntityNotFoundException for IProductSize when the size lookup yields null.
            return TryGetProductSizeById(id) ?? throw new Exceptions.EntityNotFoundException(id, typeof(IxteMexApiV10Preview1::IxteMex.Api.Data.Assortment.IProductSize));
        }

        /// <summary>
        /// Returns the projected product tag for the id, or whatever the projector yields for a
        /// missing entity, with the same paired Start/End tracing as the other lookups.
        /// </summary>
        public IxteMexApiV10Preview1::IxteMex.Api.Data.Assortment.IProductTag TryGetProductTagById(Guid id)
        {
            bool isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string operationId = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            
            if (isTraceEnabled)
            {
                Log.Trace(string.Format("Start method TryGetProductTagById from plugin “{0}” with id=\"{1}\" ({2})", plugin.Name, id, operationId));
            }

            // Tags are fetched from ServerEntities as the server IProductTag.
            var serverProductTag = Brarovo.CashServer.Services.ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IProductTag>(id);
            var res = new Data.Projector().CreateFrom(serverProductTag);
            
            if (isTraceEnabled)
            {
                Log.Trace(string.Format("End method TryGetProductTagById from plugin “{0}” with {1} ({2})", plugin.Name, res, operationId));
            }

            return res;
        }

        public IxteMexApiV10Preview1::IxteMex.Api.Data.Assortment.IProductTag GetProductTagById(Guid id)
        {
            // Non-null variant: throws EntityNotFoundException with the id and the API IProductTag
            // type instead of returning null.
            return TryGetProductTagById(id) ?? throw new Exceptions.EntityNotFoundException(id, typeof(IxteMexApiV10Preview1::IxteMex.Api.Data.Assortment.IProductTag));
        }

        /// <summary>
        /// Returns the projected product tag group for the id, traced like the other lookups.
        /// </summary>
        public IxteMexApiV10Preview1::IxteMex.Api.Data.Assortment.IProductTagGroup TryGetProductTagGroupById(Guid id)
        {
            bool isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string operationId = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;

            if (isTraceEnabled)
            {
                Log.Trace(string.Format("Start method TryGetProductTagGroupById from plugin “{0}” with id=\"{1}\" ({2})", plugin.Name, id, operationId));
            }

            // Tag groups are a separate server type from tags, so the id must be that of a group.
            var serverProductTagGroup = Brarovo.CashServer.Services.ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IProductTagGroup>(id);
            var res = new Data.Projector().CreateFrom(serverProductTagGroup);
            
            if (isTraceEnabled)
            {
                Log.Trace(string.Format("End method TryGetProductTagGroupById from plugin “{0}” with {1} ({2})", plugin.Name, res, operationId));
            }

            return res;
        }

        public IxteMexApiV10Preview1::IxteMex.Api.Data.Assortment.IProductTagGroup GetProductTagGroupById(Guid id)
        {
            // Throws EntityNotFoundException for IProductTagGroup when TryGetProductTagGroupById
            // returns null.
            return TryGetProductTagGroupById(id) ?? throw new Exceptions.EntityNotFoundException(id, typeof(IxteMexApiV10Preview1::IxteMex.Api.Data.Assortment.IProductTagGroup));
        }

        /// <summary>
        /// Returns the API ICompoundItemTemplate for the id, built from a server entity of a
        /// differently named type.
        /// </summary>
        public IxteMexApiV10Preview1::IxteMex.Api.Data.Assortment.ICompoundItemTemplate TryGetCompoundItemTemplateById(Guid id)
        {
            bool isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string operationId = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            
            if (isTraceEnabled)
            {
                Log.Trace(string.Format("Start method TryGetCompoundItemTemplateById from plugin “{0}” with id=\"{1}\" ({2})", plugin.Name, id, operationId));
            }

            // The template is looked up as the server IModifierSchema, held in
            // serverCusomizationSchema, and the projector turns it into the API
            // ICompoundItemTemplate, so the id passed in must be that of a modifier schema in
            // ServerEntities.
            var serverCusomizationSchema = Brarovo.CashServer.Services.ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IModifierSchema>(id);
            var res = new Data.Projector().CreateFrom(serverCusomizationSchema);

            if (isTraceEnabled)
            {
                Log.Trace(string.Format("End method TryGetCompoundItemTemplateById from plugin “{0}” with {1} ({2})", plugin.Name, res, operationId));
            }

            return res;
        }

        public IxteMexApiV10Preview1::IxteMex.Api.Data.Assortment.ICompoundItemTemplate GetCompoundItemTemplateById(Guid id)
        {
            // Throws EntityNotFoundException with the API ICompoundItemTemplate type, not the
            // server IModifierSchema type, when nothing is found.
            return TryGetCompoundItemTemplateById(id) ?? throw new Exceptions.EntityNotFoundException(id, typeof(IxteMexApiV10Preview1::IxteMex.Api.Data.Assortment.ICompoundItemTemplate));
        }

        /// <inheritdoc/>
        public IxteMexApiV10Preview1::IxteMex.Api.Data.Orders.IRemovalType TryGetRemovalTypeById(Guid id)
        {
            bool isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string operationId = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            
            if (isTraceEnabled)
            {
                Log.Trace(string.Format("Start method TryGetRemovalTypeById from plugin “{0}” with id=\"{1}\" ({2})", plugin.Name, id, operationId));
            }

            // Removal types are fetched from ServerEntities and projected into the Orders
            // namespace of the API.
            var serverRemovalType = Brarovo.CashServer.Services.ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IRemovalType>(id);
            var res = new Data.Projector().CreateFrom(serverRemovalType);
            
            if (isTraceEnabled)
            {
                Log.Trace(string.Format("End method TryGetRemovalTypeById from plugin “{0}” with {1} ({2})", plugin.Name, res, operationId));
            }

            return res;
        }

        /// <inheritdoc/>
        public IxteMexApiV10Preview1::IxteMex.Api.Data.Orders.IRemovalType GetRemovalTypeById(Guid id)
        {
            // Null from TryGetRemovalTypeById becomes EntityNotFoundException for IRemovalType.
            return TryGetRemovalTypeById(id) ?? throw new Exceptions.EntityNotFoundException(id, typeof(IxteMexApiV10Preview1::IxteMex.Api.Data.Orders.IRemovalType));
        }

        /// <inheritdoc />
        public IxteMexApiV10Preview1::IxteMex.Api.Data.Orders.IOrder TryGetOrderById(Guid id)
        {
            bool isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string operationId = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            
            if (isTraceEnabled)
            {
                Log.Trace(string.Format("Start method TryGetOrderById from plugin “{0}” with id=\"{1}\" ({2})", plugin.Name, id, operationId));
            }

            // Orders come from FrontEntities rather than ServerEntities, and are fetched as
            // IBaseOrderEntity, so the CreateFrom overload for that base type produces the API
            // IOrder.
            var entity = Brarovo.CashServer.Services.ServiceFactory.Instance.FrontEntities.TryGet<Brarovo.CashServer.Services.Data.Orders.IBaseOrderEntity>(id);
            var res = new Data.Projector().CreateFrom(entity);

            if (isTraceEnabled)
            {
                Log.Trace(string.Format("End method TryGetOrderById from plugin “{0}” with {1} ({2})", plugin.Name, res, operationId));
            }

            return res;
        }

        /// <inheritdoc />
        public IxteMexApiV10Preview1::IxteMex.Api.Data.Orders.IOrder GetOrderById(Guid id)
        {
            // Throws EntityNotFoundException with the id and the API IOrder type when the order
            // lookup yields null.
            return TryGetOrderById(id) ?? throw new Exceptions.EntityNotFoundException(id, typeof(IxteMexApiV10Preview1::IxteMex.Api.Data.Orders.IOrder));
        }

        /// <inheritdoc />
        public IxteMexApiV10Preview1::IxteMex.Api.Data.Orders.IDeliveryOrder TryGetDeliveryOrderById(Guid id)
        {
            bool isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string operationId = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            
            if (isTraceEnabled)
            {
                Log.Trace(string.Format("Start method TryGetDeliveryOrderById from plugin “{0}” with id=\"{1}\" ({2})", plugin.Name, id, operationId));
            }

            // Delivery orders are also read from FrontEntities, typed as IDeliveryOrderEntity, a
            // separate lookup from the base order one above.
            var entity = Brarovo.CashServer.Services.ServiceFactory.Instance.FrontEntities.TryGet<Brarovo.CashServer.Services.Data.Deliveries.IDeliveryOrderEntity>(id);
            // This CreateFrom overload takes a second argument; default(Maybe<ICustomerEntity>) is
            // passed, so this method does not look up or supply a customer entity for the
            // projection.
            var res = new Data.Projector().CreateFrom(entity, default(Brarovo.Framework.Common.Maybe<Brarovo.CashServer.Services.Data.ICustomerEntity>));

            if (isTraceEnabled)
            {
                Log.Trace(string.Format("End method TryGetDeliveryOrderById from plugin “{0}” with {1} ({2})", plugin.Name, res, operationId));
            }

            return res;
        }

        /// <inheritdoc />
        public IxteMexApiV10Preview1::IxteMex.Api.Data.Orders.IDeliveryOrder GetDeliveryOrderById(Guid id)
        {
            // Throws EntityNotFoundException for IDeliveryOrder when TryGetDeliveryOrderById
            // returns null.
            return TryGetDeliveryOrderById(id) ?? throw new Exceptions.EntityNotFoundException(id, typeof(IxteMexApiV10Preview1::IxteMex.Api.Data.Orders.IDeliveryOrder));
        }

        /// <inheritdoc/>
        public IxteMexApiV10Preview1::IxteMex.Api.Data.Orders.ICookingPlaceType TryGetCookingPlaceTypeById(Guid id)
        {
            bool isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string operationId = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            
            if (isTraceEnabled)
            {
                Log.Trace(string.Format("Start method TryGetCookingPlaceTypeById from plugin “{0}” with id=\"{1}\" ({2})", plugin.Name, id, operationId));
            }

            // Cooking place types are fetched from ServerEntities as the server ICookingPlaceType.
            var serverCookingPlaceType = Brarovo.CashServer.Services.ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.ICookingPlaceType>(id);
            var res = new Data.Projector().CreateFrom(serverCookingPlaceType);
            
            if (isTraceEnabled)
            {
                Log.Trace(string.Format("End method TryGetCookingPlaceTypeById from plugin “{0}” with {1} ({2})", plugin.Name, res, operationId));
            }

            return res;
        }

        /// <inheritdoc/>
        public IxteMexApiV10Preview1::IxteMex.Api.Data.Orders.ICookingPlaceType GetCookingPlaceTypeById(Guid id)
        {
            // Non-null wrapper: a missing cooking place type raises EntityNotFoundException for
            // ICookingPlaceType.
            return TryGetCookingPlaceTypeById(id) ?? throw new Exceptions.EntityNotFoundException(id, typeof(IxteMexApiV10Preview1::IxteMex.Api.Data.Orders.ICookingPlaceType));
        }

        /// <inheritdoc/>
        public IxteMexApiV10Preview1::IxteMex.Api.Data.Orders.IPriceCategory TryGetPriceCategoryById(Guid id)
        {
            bool isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string operationId = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            
            if (isTraceEnabled)
            {
                Log.Trace(string.Format("Start method TryGetPriceCategoryById from plugin “{0}” with id=\"{1}\" ({2})", plugin.Name, id, operationId));
            }

            // The API price category is built from the server IClientPriceCategory, so the id must
            // be that of a client price category in ServerEntities.
            var serverPriceCategory = Brarovo.CashServer.Services.ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IClientPriceCategory>(id);
            var res = new Data.Projector().CreateFrom(serverPriceCategory);
            
            if (isTraceEnabled)
            {
                Log.Trace(string.Format("End method TryGetPriceCategoryById from plugin “{0}” with {1} ({2})", plugin.Name, res, operationId));
            }

            return res;
        }

        /// <inheritdoc/>
        public IxteMexApiV10Preview1::IxteMex.Api.Data.Orders.IPriceCategory GetPriceCategoryById(Guid id)
        {
            // Throws EntityNotFoundException naming the API IPriceCategory, not
            // IClientPriceCategory.
            return TryGetPriceCategoryById(id) ?? throw new Exceptions.EntityNotFoundException(id, typeof(IxteMexApiV10Preview1::IxteMex.Api.Data.Orders.IPriceCategory));
        }

        /// <inheritdoc/>
        public IxteMexApiV10Preview1::IxteMex.Api.Data.Orders.IDiscountType TryGetDiscountTypeById(Guid id)
        {
            bool isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string operationId = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            
            if (isTraceEnabled)
            {
                Log.Trace(string.Format("Start method TryGetDiscountTypeById from plugin “{0}” with id=\"{1}\" ({2})", plugin.Name, id, operationId));
            }

            // Discount types are fetched as the server IBaseDiscountType, so the CreateFrom
            // overload for that base interface produces the API IDiscountType.
            var serverDiscountType = Brarovo.CashServer.Services.ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IBaseDiscountType>(id);
            var res = new Data.Projector().CreateFrom(serverDiscountType);
            
            if (isTraceEnabled)
            {
                Log.Trace(string.Format("End method TryGetDiscountTypeById from plugin “{0}” with {1} ({2})", plugin.Name, res, operationId));
            }

            return res;
        }

        /// <inheritdoc/>
        public IxteMexApiV10Preview1::IxteMex.Api.Data.Orders.IDiscountType GetDiscountTypeById(Guid id)
        {
            // A null result from the discount type lookup becomes EntityNotFoundException for
            // IDiscountType.
            return TryGetDiscountTypeById(id) ?? throw new Exceptions.EntityNotFoundException(id, typeof(IxteMexApiV10Preview1::IxteMex.Api.Data.Orders.IDiscountType));
        }

        /// <inheritdoc/>
        public IxteMexApiV10Preview1::IxteMex.Api.Data.Orders.IDiscountCard TryGetDiscountCardById(Guid id)
        {
            bool isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string operationId = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            
            if (isTraceEnabled)
            {
                Log.Trace(string.Format("Start method TryGetDiscountCardById from plugin “{0}” with id=\"{1}\" ({2})", plugin.Name, id, operationId));
            }

            // Discount cards are fetched from ServerEntities as the server IDiscountCard.
            var serverDiscountCard = Brarovo.CashServer.Services.ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IDiscountCard>(id);
            var res = new Data.Projector().CreateFrom(serverDiscountCard);
            
            if (isTraceEnabled)
            {
                Log.Trace(string.Format("End method TryGetDiscountCardById from plugin “{0}” with {1} ({2})", plugin.Name, res, operationId));
            }

            return res;
        }

        /// <inheritdoc/>
        public IxteMexApiV10Preview1::IxteMex.Api.Data.Orders.IDiscountCard GetDiscountCardById(Guid id)
        {
            // Throws EntityNotFoundException with the id and the API IDiscountCard type when no
            // card is found.
            return TryGetDiscountCardById(id) ?? throw new Exceptions.EntityNotFoundException(id, typeof(IxteMexApiV10Preview1::IxteMex.Api.Data.Orders.IDiscountCard));
        }

        /// <inheritdoc/>
        public IxteMexApiV10Preview1::IxteMex.Api.Data.Kitchen.IKitchenOrder TryGetKitchenOrderById(Guid id)
        {
            bool isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string operationId = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            
            if (isTraceEnabled)
            {
                Log.Trace(string.Format("Start method TryGetKitchenOrderById from plugin “{0}” with id=\"{1}\" ({2})", plugin.Name, id, operationId));
            }

            // Kitchen orders come from FrontEntities; the server type here is the
            // Services.Data.Kitchen IKitchenOrder, which shares its name with, but is not, the API
            // IKitchenOrder returned.
            var entity = Brarovo.CashServer.Services.ServiceFactory.Instance.FrontEntities.TryGet<Brarovo.CashServer.Services.Data.Kitchen.IKitchenOrder>(id);
            var res = new Data.Projector().CreateFrom(entity);

            if (isTraceEnabled)
            {
                Log.Trace(string.Format("End method TryGetKitchenOrderById from plugin “{0}” with {1} ({2})", plugin.Name, res, operationId));
            }

            return res;
        }

        /// <inheritdoc />
        public IxteMexApiV10Preview1::IxteMex.Api.Data.Kitchen.IKitchenOrder GetKitchenOrderById(Guid id)
        {
            // Throws EntityNotFoundException for the API IKitchenOrder when TryGetKitchenOrderById
            // returns null.
            return TryGetKitchenOrderById(id) ?? throw new Exceptions.EntityNotFoundException(id, typeof(IxteMexApiV10Preview1::IxteMex.Api.Data.Kitchen.IKitchenOrder));
        }

        /// <inheritdoc/>
        public IxteMexApiV10Preview1::IxteMex.Api.Data.ProductStocks.IProductStocksList TryGetProductStocksListById(Guid id)
        {
            bool isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string operationId = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;

            if (isTraceEnabled)
            {
                Log.Trace(string.Format("Start method TryGetProductStocksListById from plugin “{0}” with id=\"{1}\" ({2})", plugin.Name, id, operationId));
            }

            // Stock lists are read from FrontEntities as IProductStocksContainer, and the
            // projector turns that container into the API IProductStocksList.
            var serverProductStocksContainer =
                Brarovo.CashServer.Services.ServiceFactory.Instance.FrontEntities.TryGet<Brarovo.CashServer.Services.Data.ProductStocks.IProductStocksContainer>(id);
            var res = new Data.Projector().CreateFrom(serverProductStocksContainer);
            
            if (isTraceEnabled)
            {
                Log.Trace(string.Format("End method TryGetProductStocksListById from plugin “{0}” with {1} ({2})", plugin.Name, res, operationId));
            }

            return res;
        }

        /// <inheritdoc/>
        public IxteMexApiV10Preview1::IxteMex.Api.Data.ProductStocks.IProductStocksList GetProductStocksListById(Guid id)
        {
            // Non-null variant of the stock list lookup: a null result raises
            // EntityNotFoundException with the id and the API IProductStocksList type.
            return TryGetProductStocksListById(id) ?? throw new Exceptions.EntityNotFoundException(id, typeof(IxteMexApiV10Preview1::IxteMex.Api.Data.ProductStocks.IProductStocksList));
        }
    }
}
