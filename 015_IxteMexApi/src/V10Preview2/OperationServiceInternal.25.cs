/*
 * Implements by-id lookups for organization, assortment, order and discount entities, turning
 * cash-server entities into the API's own interfaces. Each TryGet method reads the entity from a
 * ServiceFactory entity store, projects it with a fresh Data.Projector, and brackets the work with
 * paired trace lines. Order and delivery-order lookups read from FrontEntities, and every other
 * lookup reads from ServerEntities. Each Get method calls its TryGet partner and turns a null
 * result into an EntityNotFoundException naming the id and the requested API interface. The only
 * shared state read is the plugin field and the static logger and service factory.
 */
using System;
using log4net.Core;
using Brarovo.CashServer.Services;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Log;
using IxteMex.Api.Data.Assortment;
using IxteMex.Api.Data.Orders;
using IxteMex.Api.Data.Organization;
using IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using CashServerData = Brarovo.CashServer.Services.Data;

namespace IxteMex.Api.V10Preview2
{
    internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal
    {
        #region Implementation of IOperationServiceInternal

        /// <summary>
        /// Looks up a terminal by id without failing on a miss. It serves as the template for every
        /// TryGet method below: trace start, store lookup, projection, trace end, return. The
        /// result is whatever the projector yields, so a caller can see null and must check it.
        /// </summary>
        public ITerminal TryGetTerminalById(Guid id)
        {
            // The level check is made once and cached, so both trace lines agree even if the level
            // changes mid-call. Logging costs nothing beyond this check when tracing is off.
            var isLoggerTraceEnabled = Log.Logger.IsEnabledFor(Level.Trace);
            // A new Guid is made only when tracing is on. It tags the Start and End lines so a
            // pair can be matched among interleaved calls from several plugins. When tracing is
            // off, the id stays empty and is never used.
            var logOperationId = isLoggerTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            // The plugin name in the message tells which plugin made the call. The id is quoted,
            // so an empty Guid appears as all zeros and not as a blank.
            if (isLoggerTraceEnabled)
                Log.Trace($"Start method TryGetTerminalById from plugin “{plugin.Name}” with id=\"{id}\" ({logOperationId})");

            // The lookup goes to the server-side entity store, typed by the cash-server terminal
            // interface. If it throws, the exception propagates and no End trace line is written
            // for this operation id.
            CashServerData.ITerminal entity = ServiceFactory.Instance.ServerEntities.TryGet<CashServerData.ITerminal>(id);
            // A new Projector is built on every call, so no projection state carries over between
            // lookups. The overload is chosen by the static type of entity, here the cash-server
            // terminal.
            ITerminal result = new Data.Projector().CreateFrom(entity);

            // The result is rendered by its ToString. A null result interpolates as an empty
            // string, so a miss logs as "with  (id)".
            if (isLoggerTraceEnabled)
                Log.Trace($"End method TryGetTerminalById from plugin “{plugin.Name}” with {result} ({logOperationId})");

            // The value returned is the projection itself, with no extra wrapping or copying in
            // this method.
            return result;
        }

        /// <summary>
        /// Strict variant: it delegates to TryGetTerminalById, so the same trace pair is written,
        /// and it adds a not-found check.
        /// </summary>
        public ITerminal GetTerminalById(Guid id)
        {
            var entity = TryGetTerminalById(id);
            // The null-coalescing throw makes a null projection raise EntityNotFoundException. The
            // exception carries the id and the API interface type ITerminal, not the cash-server
            // type, so callers see the public contract name.
            return entity ?? throw new EntityNotFoundException(id, typeof(ITerminal));
        }

        /// <summary>
        /// Conception lookup, following the same trace, lookup and projection pattern as the
        /// terminal lookup.
        /// </summary>
        public IConception TryGetConceptionById(Guid id)
        {
            var isLoggerTraceEnabled = Log.Logger.IsEnabledFor(Level.Trace);
            var logOperationId = isLoggerTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            if (isLoggerTraceEnabled)
                Log.Trace($"Start method TryGetConceptionById from plugin “{plugin.Name}” with id=\"{id}\" ({logOperationId})");

            // Reads from ServerEntities using the cash-server conception interface, so the
            // projector overload for conceptions is selected.
            CashServerData.IConception entity = ServiceFactory.Instance.ServerEntities.TryGet<CashServerData.IConception>(id);
            IConception result = new Data.Projector().CreateFrom(entity);

            if (isLoggerTraceEnabled)
                Log.Trace($"End method TryGetConceptionById from plugin “{plugin.Name}” with {result} ({logOperationId})");

            return result;
        }

        /// <summary>
        /// Fails with EntityNotFoundException for IConception when the projected conception is
        /// null.
        /// </summary>
        public IConception GetConceptionById(Guid id)
        {
            var entity = TryGetConceptionById(id);
            return entity ?? throw new EntityNotFoundException(id, typeof(IConception));
        }

        /// <summary>
        /// Point-of-sale lookup with the same optional tracing and nullable result.
        /// </summary>
        public IPointOfSale TryGetPointOfSaleById(Guid id)
        {
            var isLoggerTraceEnabled = Log.Logger.IsEnabledFor(Level.Trace);
            var logOperationId = isLoggerTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            if (isLoggerTraceEnabled)
                Log.Trace($"Start method TryGetPointOfSaleById from plugin “{plugin.Name}” with id=\"{id}\" ({logOperationId})");

            // The server store is queried for the cash-server point-of-sale type, and that type
            // decides which CreateFrom overload runs.
            CashServerData.IPointOfSale entity = ServiceFactory.Instance.ServerEntities.TryGet<CashServerData.IPointOfSale>(id);
            IPointOfSale result = new Data.Projector().CreateFrom(entity);

            if (isLoggerTraceEnabled)
                Log.Trace($"End method TryGetPointOfSaleById from plugin “{plugin.Name}” with {result} ({logOperationId})");

            return result;
        }

        /// <summary>
        /// Wraps TryGetPointOfSaleById and throws when it yields null, so a call writes one trace
        /// pair before any exception.
        /// </summary>
        public IPointOfSale GetPointOfSaleById(Guid id)
        {
            var entity = TryGetPointOfSaleById(id);
            return entity ?? throw new EntityNotFoundException(id, typeof(IPointOfSale));
        }

        /// <summary>
        /// Order-type lookup. Order types are reference data, so this lookup reads from
        /// ServerEntities, not from the front store used for orders.
        /// </summary>
        public IOrderType TryGetOrderTypeById(Guid id)
        {
            var isLoggerTraceEnabled = Log.Logger.IsEnabledFor(Level.Trace);
            var logOperationId = isLoggerTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            if (isLoggerTraceEnabled)
                Log.Trace($"Start method TryGetOrderTypeById from plugin “{plugin.Name}” with id=\"{id}\" ({logOperationId})");

            // Typed lookup of the cash-server order type in the server store.
            CashServerData.IOrderType entity = ServiceFactory.Instance.ServerEntities.TryGet<CashServerData.IOrderType>(id);
            IOrderType result = new Data.Projector().CreateFrom(entity);

            if (isLoggerTraceEnabled)
                Log.Trace($"End method TryGetOrderTypeById from plugin “{plugin.Name}” with {result} ({logOperationId})");

            return result;
        }

        /// <summary>
        /// Throws EntityNotFoundException tagged with IOrderType on a null projection.
        /// </summary>
        public IOrderType GetOrderTypeById(Guid id)
        {
            var entity = TryGetOrderTypeById(id);
            return entity ?? throw new EntityNotFoundException(id, typeof(IOrderType));
        }

        /// <summary>
        /// Product lookup, the first of the assortment group that all read from ServerEntities.
        /// </summary>
        public IProduct TryGetProductById(Guid id)
        {
            var isLoggerTraceEnabled = Log.Logger.IsEnabledFor(Level.Trace);
            var logOperationId = isLoggerTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            if (isLoggerTraceEnabled)
                Log.Trace($"Start method TryGetProductById from plugin “{plugin.Name}” with id=\"{id}\" ({logOperationId})");

            // The cash-server product type picks the matching projector overload on the next line.
            CashServerData.IProduct entity = ServiceFactory.Instance.ServerEntities.TryGet<CashServerData.IProduct>(id);
            IProduct result = new Data.Projector().CreateFrom(entity);

            if (isLoggerTraceEnabled)
                Log.Trace($"End method TryGetProductById from plugin “{plugin.Name}” with {result} ({logOperationId})");

            return result;
        }

        /// <summary>
        /// Strict product access. A missing product surfaces as EntityNotFoundException with
        /// typeof(IProduct).
        /// </summary>
        public IProduct GetProductById(Guid id)
        {
            var entity = TryGetProductById(id);
            return entity ?? throw new EntityNotFoundException(id, typeof(IProduct));
        }

        /// <summary>
        /// Product-group lookup with the shared tracing pattern.
        /// </summary>
        public IProductGroup TryGetProductGroupById(Guid id)
        {
            var isLoggerTraceEnabled = Log.Logger.IsEnabledFor(Level.Trace);
            var logOperationId = isLoggerTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            if (isLoggerTraceEnabled)
                Log.Trace($"Start method TryGetProductGroupById from plugin “{plugin.Name}” with id=\"{id}\" ({logOperationId})");

            // Server-store lookup of the cash-server product group.
            CashServerData.IProductGroup entity = ServiceFactory.Instance.ServerEntities.TryGet<CashServerData.IProductGroup>(id);
            IProductGroup result = new Data.Projector().CreateFrom(entity);

            if (isLoggerTraceEnabled)
                Log.Trace($"End method TryGetProductGroupById from plugin “{plugin.Name}” with {result} ({logOperationId})");

            return result;
        }

        /// <summary>
        /// Raises not-found for IProductGroup when TryGetProductGroupById yields null.
        /// </summary>
        public IProductGroup GetProductGroupById(Guid id)
        {
            var entity = TryGetProductGroupById(id);
            return entity ?? throw new EntityNotFoundException(id, typeof(IProductGroup));
        }

        /// <summary>
        /// Product-category lookup with optional trace logging around the fetch.
        /// </summary>
        public IProductCategory TryGetProductCategoryById(Guid id)
        {
            var isLoggerTraceEnabled = Log.Logger.IsEnabledFor(Level.Trace);
            var logOperationId = isLoggerTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            if (isLoggerTraceEnabled)
                Log.Trace($"Start method TryGetProductCategoryById from plugin “{plugin.Name}” with id=\"{id}\" ({logOperationId})");

            // Reads the cash-server product category from ServerEntities.
            CashServerData.IProductCategory entity = ServiceFactory.Instance.ServerEntities.TryGet<CashServerData.IProductCategory>(id);
            IProductCategory result = new Data.Projector().CreateFrom(entity);

            if (isLoggerTraceEnabled)
                Log.Trace($"End method TryGetProductCategoryById from plugin “{plugin.Name}” with {result} ({logOperationId})");

            return result;
        }

        /// <summary>
        /// A null category projection becomes EntityNotFoundException for IProductCategory.
        /// </summary>
        public IProductCategory GetProductCategoryById(Guid id)
        {
            var entity = TryGetProductCategoryById(id);
            return entity ?? throw new EntityNotFoundException(id, typeof(IProductCategory));
        }

        /// <summary>
        /// Item-category lookup, kept apart from the product-category lookup above because it uses
        /// its own cash-server and API types.
        /// </summary>
        public IProductItemCategory TryGetProductItemCategoryById(Guid id)
        {
            var isLoggerTraceEnabled = Log.Logger.IsEnabledFor(Level.Trace);
            var logOperationId = isLoggerTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            if (isLoggerTraceEnabled)
                Log.Trace($"Start method TryGetProductItemCategoryById from plugin “{plugin.Name}” with id=\"{id}\" ({logOperationId})");

            // Server-store lookup of the cash-server product item category.
            CashServerData.IProductItemCategory entity = ServiceFactory.Instance.ServerEntities.TryGet<CashServerData.IProductItemCategory>(id);
            IProductItemCategory result = new Data.Projector().CreateFrom(entity);

            if (isLoggerTraceEnabled)
                Log.Trace($"End method TryGetProductItemCategoryById from plugin “{plugin.Name}” with {result} ({logOperationId})");

            return result;
        }

        /// <summary>
        /// Throws not-found carrying IProductItemCategory when the item category is absent.
        /// </summary>
        public IProductItemCategory GetProductItemCategoryById(Guid id)
        {
            var entity = TryGetProductItemCategoryById(id);
            return entity ?? throw new EntityNotFoundException(id, typeof(IProductItemCategory));
        }

        /// <summary>
        /// Product-scale lookup with the usual trace bracketing.
        /// </summary>
        public IProductScale TryGetProductScaleById(Guid id)
        {
            var isLoggerTraceEnabled = Log.Logger.IsEnabledFor(Level.Trace);
            var logOperationId = isLoggerTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            if (isLoggerTraceEnabled)
                Log.Trace($"Start method TryGetProductScaleById from plugin “{plugin.Name}” with id=\"{id}\" ({logOperationId})");

            // Cash-server scale fetched from ServerEntities and passed to its projector overload.
            CashServerData.IProductScale entity = ServiceFactory.Instance.ServerEntities.TryGet<CashServerData.IProductScale>(id);
            IProductScale result = new Data.Projector().CreateFrom(entity);

            if (isLoggerTraceEnabled)
                Log.Trace($"End method TryGetProductScaleById from plugin “{plugin.Name}” with {result} ({logOperationId})");

            return result;
        }

        /// <summary>
        /// Strict scale access built on TryGetProductScaleById.
        /// </summary>
        public IProductScale GetProductScaleById(Guid id)
        {
            var entity = TryGetProductScaleById(id);
            return entity ?? throw new EntityNotFoundException(id, typeof(IProductScale));
        }

        /// <summary>
        /// Measuring-unit lookup, same pattern.
        /// </summary>
        public IMeasuringUnit TryGetMeasuringUnitById(Guid id)
        {
            var isLoggerTraceEnabled = Log.Logger.IsEnabledFor(Level.Trace);
            var logOperationId = isLoggerTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            if (isLoggerTraceEnabled)
                Log.Trace($"Start method TryGetMeasuringUnitById from plugin “{plugin.Name}” with id=\"{id}\" ({logOperationId})");

            // Reads the cash-server measuring unit from the server store.
            CashServerData.IMeasuringUnit entity = ServiceFactory.Instance.ServerEntities.TryGet<CashServerData.IMeasuringUnit>(id);
            IMeasuringUnit result = new Data.Projector().CreateFrom(entity);

            if (isLoggerTraceEnabled)
                Log.Trace($"End method TryGetMeasuringUnitById from plugin “{plugin.Name}” with {result} ({logOperationId})");

            return result;
        }

        /// <summary>
        /// Throws EntityNotFoundException for IMeasuringUnit on a null result.
        /// </summary>
        public IMeasuringUnit GetMeasuringUnitById(Guid id)
        {
            var entity = TryGetMeasuringUnitById(id);
            return entity ?? throw new EntityNotFoundException(id, typeof(IMeasuringUnit));
        }

        /// <summary>
        /// Product-size lookup with optional tracing.
        /// </summary>
        public IProductSize TryGetProductSizeById(Guid id)
        {
            var isLoggerTraceEnabled = Log.Logger.IsEnabledFor(Level.Trace);
            var logOperationId = isLoggerTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            if (isLoggerTraceEnabled)
                Log.Trace($"Start method TryGetProductSizeById from plugin “{plugin.Name}” with id=\"{id}\" ({logOperationId})");

            // Server-store lookup of the cash-server product size.
            CashServerData.IProductSize entity = ServiceFactory.Instance.ServerEntities.TryGet<CashServerData.IProductSize>(id);
            IProductSize result = new Data.Projector().CreateFrom(entity);

            if (isLoggerTraceEnabled)
                Log.Trace($"End method TryGetProductSizeById from plugin “{plugin.Name}” with {result} ({logOperationId})");

            return result;
        }

        /// <summary>
        /// A null size projection is reported as not found for IProductSize.
        /// </summary>
        public IProductSize GetProductSizeById(Guid id)
        {
            var entity = TryGetProductSizeById(id);
            return entity ?? throw new EntityNotFoundException(id, typeof(IProductSize));
        }

        /// <summary>
        /// Product-tag lookup, same pattern as the other assortment reads.
        /// </summary>
        public IProductTag TryGetProductTagById(Guid id)
        {
            var isLoggerTraceEnabled = Log.Logger.IsEnabledFor(Level.Trace);
            var logOperationId = isLoggerTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            if (isLoggerTraceEnabled)
                Log.Trace($"Start method TryGetProductTagById from plugin “{plugin.Name}” with id=\"{id}\" ({logOperationId})");

            // Cash-server tag fetched from ServerEntities.
            CashServerData.IProductTag entity = ServiceFactory.Instance.ServerEntities.TryGet<CashServerData.IProductTag>(id);
            IProductTag result = new Data.Projector().CreateFrom(entity);

            if (isLoggerTraceEnabled)
                Log.Trace($"End method TryGetProductTagById from plugin “{plugin.Name}” with {result} ({logOperationId})");

            return result;
        }

        /// <summary>
        /// Strict tag access. Null becomes EntityNotFoundException for IProductTag.
        /// </summary>
        public IProductTag GetProductTagById(Guid id)
        {
            var entity = TryGetProductTagById(id);
            return entity ?? throw new EntityNotFoundException(id, typeof(IProductTag));
        }

        /// <summary>
        /// Tag-group lookup with the shared trace pattern.
        /// </summary>
        public IProductTagGroup TryGetProductTagGroupById(Guid id)
        {
            var isLoggerTraceEnabled = Log.Logger.IsEnabledFor(Level.Trace);
            var logOperationId = isLoggerTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            if (isLoggerTraceEnabled)
                Log.Trace($"Start method TryGetProductTagGroupById from plugin “{plugin.Name}” with id=\"{id}\" ({logOperationId})");

            // Reads the cash-server tag group from the server store.
            CashServerData.IProductTagGroup entity = ServiceFactory.Instance.ServerEntities.TryGet<CashServerData.IProductTagGroup>(id);
            IProductTagGroup result = new Data.Projector().CreateFrom(entity);

            if (isLoggerTraceEnabled)
                Log.Trace($"End method TryGetProductTagGroupById from plugin “{plugin.Name}” with {result} ({logOperationId})");

            return result;
        }

        /// <summary>
        /// Throws not-found for IProductTagGroup when the tag group cannot be produced.
        /// </summary>
        public IProductTagGroup GetProductTagGroupById(Guid id)
        {
            var entity = TryGetProductTagGroupById(id);
            return entity ?? throw new EntityNotFoundException(id, typeof(IProductTagGroup));
        }

        /// <summary>
        /// Compound-item-template lookup. Unlike most lookups here, the API type and the stored
        /// cash-server type have different names.
        /// </summary>
        public ICompoundItemTemplate TryGetCompoundItemTemplateById(Guid id)
        {
            var isLoggerTraceEnabled = Log.Logger.IsEnabledFor(Level.Trace);
            var logOperationId = isLoggerTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            if (isLoggerTraceEnabled)
                Log.Trace($"Start method TryGetCompoundItemTemplateById from plugin “{plugin.Name}” with id=\"{id}\" ({logOperationId})");

            // The store is queried for the cash-server modifier schema, not a type named after
            // compound item templates. A change to the stored type must keep this mapping.
            CashServerData.IModifierSchema entity = ServiceFactory.Instance.ServerEntities.TryGet<CashServerData.IModifierSchema>(id);
            // The modifier-schema overload of CreateFrom produces the API compound item template.
            ICompoundItemTemplate result = new Data.Projector().CreateFrom(entity);

            if (isLoggerTraceEnabled)
                Log.Trace($"End method TryGetCompoundItemTemplateById from plugin “{plugin.Name}” with {result} ({logOperationId})");

            return result;
        }

        /// <summary>
        /// Reports a miss as EntityNotFoundException for ICompoundItemTemplate, the API name, not
        /// the stored modifier-schema type.
        /// </summary>
        public ICompoundItemTemplate GetCompoundItemTemplateById(Guid id)
        {
            var entity = TryGetCompoundItemTemplateById(id);
            return entity ?? throw new EntityNotFoundException(id, typeof(ICompoundItemTemplate));
        }

        /// <summary>
        /// Removal-type lookup with optional tracing.
        /// </summary>
        public IRemovalType TryGetRemovalTypeById(Guid id)
        {
            var isLoggerTraceEnabled = Log.Logger.IsEnabledFor(Level.Trace);
            var logOperationId = isLoggerTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            if (isLoggerTraceEnabled)
                Log.Trace($"Start method TryGetRemovalTypeById from plugin “{plugin.Name}” with id=\"{id}\" ({logOperationId})");

            // Server-store lookup of the cash-server removal type.
            CashServerData.IRemovalType entity = ServiceFactory.Instance.ServerEntities.TryGet<CashServerData.IRemovalType>(id);
            IRemovalType result = new Data.Projector().CreateFrom(entity);

            if (isLoggerTraceEnabled)
                Log.Trace($"End method TryGetRemovalTypeById from plugin “{plugin.Name}” with {result} ({logOperationId})");

            return result;
        }

        /// <summary>
        /// Throws not-found for IRemovalType on a null projection.
        /// </summary>
        public IRemovalType GetRemovalTypeById(Guid id)
        {
            var entity = TryGetRemovalTypeById(id);
            return entity ?? throw new EntityNotFoundException(id, typeof(IRemovalType));
        }

        /// <summary>
        /// Order lookup. It reads from FrontEntities instead of ServerEntities, so orders come from
        /// a different store than the reference data above.
        /// </summary>
        public IOrder TryGetOrderById(Guid id)
        {
            var isLoggerTraceEnabled = Log.Logger.IsEnabledFor(Level.Trace);
            var logOperationId = isLoggerTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            if (isLoggerTraceEnabled)
                Log.Trace($"Start method TryGetOrderById from plugin “{plugin.Name}” with id=\"{id}\" ({logOperationId})");

            // The lookup is typed by the base order entity interface, so the projector overload
            // for that base type is chosen.
            CashServerData.Orders.IBaseOrderEntity entity = ServiceFactory.Instance.FrontEntities.TryGet<CashServerData.Orders.IBaseOrderEntity>(id);
            // The projection yields the general IOrder interface for the entity fetched from
            // FrontEntities.
            IOrder result = new Data.Projector().CreateFrom(entity);

            if (isLoggerTraceEnabled)
                Log.Trace($"End method TryGetOrderById from plugin “{plugin.Name}” with {result} ({logOperationId})");

            return result;
        }

        /// <summary>
        /// Throws EntityNotFoundException for IOrder when no order projection is produced.
        /// </summary>
        public IOrder GetOrderById(Guid id)
        {
            var entity = TryGetOrderById(id);
            return entity ?? throw new EntityNotFoundException(id, typeof(IOrder));
        }

        /// <summary>
        /// Delivery-order lookup, read like orders from FrontEntities.
        /// </summary>
        public IDeliveryOrder TryGetDeliveryOrderById(Guid id)
        {
            var isLoggerTraceEnabled = Log.Logger.IsEnabledFor(Level.Trace);
            var logOperationId = isLoggerTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            if (isLoggerTraceEnabled)
                Log.Trace($"Start method TryGetDeliveryOrderById from plugin “{plugin.Name}” with id=\"{id}\" ({logOperationId})");

            // Typed by the delivery-order entity interface from the deliveries namespace, distinct
            // from the base order type used above.
            CashServerData.Deliveries.IDeliveryOrderEntity entity = ServiceFactory.Instance.FrontEntities.TryGet<CashServerData.Deliveries.IDeliveryOrderEntity>(id);
            // This CreateFrom overload takes a second argument, an optional customer entity.
            // Passing default(Maybe<...>) supplies no customer, so the projection works from the
            // delivery entity alone.
            IDeliveryOrder result = new Data.Projector().CreateFrom(entity, default(Maybe<CashServerData.ICustomerEntity>));

            if (isLoggerTraceEnabled)
                Log.Trace($"End method TryGetDeliveryOrderById from plugin “{plugin.Name}” with {result} ({logOperationId})");

            return result;
        }

        /// <summary>
        /// A null delivery projection surfaces as EntityNotFoundException for IDeliveryOrder.
        /// </summary>
        public IDeliveryOrder GetDeliveryOrderById(Guid id)
        {
            var entity = TryGetDeliveryOrderById(id);
            return entity ?? throw new EntityNotFoundException(id, typeof(IDeliveryOrder));
        }

        /// <summary>
        /// Cooking-place-type lookup, back on ServerEntities.
        /// </summary>
        public ICookingPlaceType TryGetCookingPlaceTypeById(Guid id)
        {
            var isLoggerTraceEnabled = Log.Logger.IsEnabledFor(Level.Trace);
            var logOperationId = isLoggerTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            if (isLoggerTraceEnabled)
                Log.Trace($"Start method TryGetCookingPlaceTypeById from plugin “{plugin.Name}” with id=\"{id}\" ({logOperationId})");

            // Cash-server cooking place type fetched and handed to its projector overload.
            CashServerData.ICookingPlaceType entity = ServiceFactory.Instance.ServerEntities.TryGet<CashServerData.ICookingPlaceType>(id);
            ICookingPlaceType result = new Data.Projector().CreateFrom(entity);

            if (isLoggerTraceEnabled)
                Log.Trace($"End method TryGetCookingPlaceTypeById from plugin “{plugin.Name}” with {result} ({logOperationId})");

            return result;
        }

        /// <summary>
        /// Strict variant that throws not-found for ICookingPlaceType.
        /// </summary>
        public ICookingPlaceType GetCookingPlaceTypeById(Guid id)
        {
            var entity = TryGetCookingPlaceTypeById(id);
            return entity ?? throw new EntityNotFoundException(id, typeof(ICookingPlaceType));
        }

        /// <summary>
        /// Price-category lookup. The stored type is a client price category, not a type with the
        /// API's name.
        /// </summary>
        public IPriceCategory TryGetPriceCategoryById(Guid id)
        {
            var isLoggerTraceEnabled = Log.Logger.IsEnabledFor(Level.Trace);
            var logOperationId = isLoggerTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            if (isLoggerTraceEnabled)
                Log.Trace($"Start method TryGetPriceCategoryById from plugin “{plugin.Name}” with id=\"{id}\" ({logOperationId})");

            // Queries ServerEntities for the cash-server client price category. This is the
            // mapping that backs IPriceCategory.
            CashServerData.IClientPriceCategory entity = ServiceFactory.Instance.ServerEntities.TryGet<CashServerData.IClientPriceCategory>(id);
            // The client-price-category overload of CreateFrom produces the API price category.
            IPriceCategory result = new Data.Projector().CreateFrom(entity);

            if (isLoggerTraceEnabled)
                Log.Trace($"End method TryGetPriceCategoryById from plugin “{plugin.Name}” with {result} ({logOperationId})");

            return result;
        }

        /// <summary>
        /// Reports a miss under IPriceCategory, the API interface, not the stored client price
        /// category type.
        /// </summary>
        public IPriceCategory GetPriceCategoryById(Guid id)
        {
            var entity = TryGetPriceCategoryById(id);
            return entity ?? throw new EntityNotFoundException(id, typeof(IPriceCategory));
        }

        /// <summary>
        /// Discount-type lookup, typed in the store by a base discount type.
        /// </summary>
        public IDiscountType TryGetDiscountTypeById(Guid id)
        {
            var isLoggerTraceEnabled = Log.Logger.IsEnabledFor(Level.Trace);
            var logOperationId = isLoggerTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            if (isLoggerTraceEnabled)
                Log.Trace($"Start method TryGetDiscountTypeById from plugin “{plugin.Name}” with id=\"{id}\" ({logOperationId})");

            // Fetching by the base discount-type interface lets one lookup return any discount
            // type that implements it.
            CashServerData.IBaseDiscountType entity = ServiceFactory.Instance.ServerEntities.TryGet<CashServerData.IBaseDiscountType>(id);
            // The projection from the base discount type yields the API IDiscountType.
            IDiscountType result = new Data.Projector().CreateFrom(entity);

            if (isLoggerTraceEnabled)
                Log.Trace($"End method TryGetDiscountTypeById from plugin “{plugin.Name}” with {result} ({logOperationId})");

            return result;
        }

        /// <summary>
        /// Throws EntityNotFoundException for IDiscountType when nothing is projected.
        /// </summary>
        public IDiscountType GetDiscountTypeById(Guid id)
        {
            var entity = TryGetDiscountTypeById(id);
            return entity ?? throw new EntityNotFoundException(id, typeof(IDiscountType));
        }

        /// <summary>
        /// Discount-card lookup, the last of the server-store reads, with the same tracing and
        /// nullable result.
        /// </summary>
        public IDiscountCard TryGetDiscountCardById(Guid id)
        {
            var isLoggerTraceEnabled = Log.Logger.IsEnabledFor(Level.Trace);
            var logOperationId = isLoggerTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            if (isLoggerTraceEnabled)
                Log.Trace($"Start method TryGetDiscountCardById from plugin “{plugin.Name}” with id=\"{id}\" ({logOperationId})");

            // Server-store lookup of the cash-server discount card.
            CashServerData.IDiscountCard entity = ServiceFactory.Instance.ServerEntities.TryGet<CashServerData.IDiscountCard>(id);
            IDiscountCard result = new Data.Projector().CreateFrom(entity);

            if (isLoggerTraceEnabled)
                Log.Trace($"End method TryGetDiscountCardById from plugin “{plugin.Name}” with {result} ({logOperationId})");

            return result;
        }

        /// <summary>
        /// Strict card access. Like every Get method here, it writes one trace pair through its
        /// TryGet partner before any not-found exception.
        /// </summary>
        public IDiscountCard GetDiscountCardById(Guid id)
        {
            var entity = TryGetDiscountCardById(id);
            return entity ?? throw new EntityNotFoundException(id, typeof(IDiscountCard));
        }
        #endregion
    }
}
