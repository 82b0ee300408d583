/*
 * Maps entity handles passed in by a plugin back to the cash-server objects they stand for, by
 * looking each one up by its Id. Most entity kinds come in pairs: a Get method throws
 * EntityNotFoundException when the lookup yields null, and a TryGet method hands that null back to
 * the caller. Measuring units have only the TryGet form. Assortment, removal-type and
 * cooking-place-type lookups go to ServerEntities, while orders and delivery orders go to
 * FrontEntities. Every method follows the same order: an optional start trace, an argument null
 * check, the lookup, then an optional end trace.
 */
extern alias IxteMexApiV10Preview1;
using System;
using System.Diagnostics;
using System.Linq;
using System.Runtime.ExceptionServices;
using log4net;
using log4net.Core;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Cooking;
using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.Data;
using IxteMex.Api.Data;
using IxteMexApiV10Preview1::IxteMex.Api.Data;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Assortment;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Common;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Organization;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Orders;
using IxteMexApiV10Preview1::IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using IxteMex.Api.V10Preview1.Helpers;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Data;
using Brarovo.Framework.Common.Log;
using Brarovo.Framework.Messaging.Consumers;
using Brarovo.Telemetry;
using IDeliveryOrder = IxteMexApiV10Preview1::IxteMex.Api.Data.Orders.IDeliveryOrder;

namespace IxteMex.Api.V10Preview1
{
	using IxteMexApiV10Preview1::IxteMex.Api;
	using IxteMexApiV10Preview1::IxteMex.Api.V10Preview1;
    internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal
    {
        /// <summary>
        /// Resolves a measuring unit by Id and returns null instead of throwing when the server
        /// store yields nothing, so callers must null-check the result.
        /// </summary>
        internal Brarovo.CashServer.Services.Data.IMeasuringUnit TryGetMeasuringUnitSource(IxteMexApiV10Preview1::IxteMex.Api.Data.Assortment.IMeasuringUnit measuringUnit)
        {
            // The trace level is read once, so the start and end lines of one call are either both
            // written or both skipped, even if the level changes mid-call.
            var isTraceEnabled = Log.Logger.IsEnabledFor(Level.Trace);
            // A fresh Guid is made only when tracing, so untraced calls allocate nothing; with
            // trace off the id stays empty and is never printed. With trace on, the same id
            // appears in both the start and end lines, which lets the pair be matched among
            // interleaved calls.
            var operationId = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            if (isTraceEnabled)
            {
                // The start trace runs before the null check and uses the null-conditional Id, so
                // a null argument is still logged with an empty Id rather than failing here with a
                // NullReferenceException.
                Log.Trace($"Start method TryGetMeasuringUnitSource from plugin “{plugin.Name}” with measuringUnit=\"{measuringUnit?.Id}\" ({operationId})");
            }
            // The null check follows the start trace, so a traced call with a null argument leaves
            // a start line with no end line. The same holds for every method below when the lookup
            // throws.
            if (measuringUnit == null)
            {
                throw new ArgumentNullException(nameof(measuringUnit));
            }
            // Only the Id of the plugin-side object is passed on, so any other state it carries
            // plays no part in which server entity is found.
            var result = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IMeasuringUnit>(measuringUnit.Id);
            if (isTraceEnabled)
            {
                // String interpolation formats a null result as an empty string, so an unresolved
                // lookup shows up as "with  (" followed by the operation id.
                Log.Trace($"End method TryGetMeasuringUnitSource from plugin “{plugin.Name}” with {result} ({operationId})");
            }
            return result;
        }
        /// <summary>
        /// The strict form of the product-size lookup: it returns a non-null server entity or
        /// throws, so callers need no null check.
        /// </summary>
        internal Brarovo.CashServer.Services.Data.IProductSize GetProductSizeSource(IxteMexApiV10Preview1::IxteMex.Api.Data.Assortment.IProductSize productSize)
        {
            var isTraceEnabled = Log.Logger.IsEnabledFor(Level.Trace);
            var operationId = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            if (isTraceEnabled)
            {
                Log.Trace($"Start method GetProductSizeSource from plugin “{plugin.Name}” with productSize=\"{productSize?.Id}\" ({operationId})");
            }
            // A null argument fails before any lookup, in the same way as in the TryGet form.
            if (productSize == null) {
                throw new ArgumentNullException(nameof(productSize));
            }
            // The null-coalescing throw turns a missing entity into EntityNotFoundException. It
            // carries the requested Id and the plugin-facing interface type, not the server type,
            // so the error names what the plugin asked for.
            var result = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IProductSize>(productSize.Id) ?? throw new EntityNotFoundException(productSize.Id, typeof(IxteMexApiV10Preview1::IxteMex.Api.Data.Assortment.IProductSize));
            if (isTraceEnabled)
            {
                Log.Trace($"End method GetProductSizeSource from plugin “{plugin.Name}” with {result} ({operationId})");
            }
            return result;
        }
        /// <summary>
        /// Lenient counterpart of GetProductSizeSource: the same store and the same Id, but a
        /// missing entity comes back as null. A null argument still throws.
        /// </summary>
        internal Brarovo.CashServer.Services.Data.IProductSize TryGetProductSizeSource(IxteMexApiV10Preview1::IxteMex.Api.Data.Assortment.IProductSize productSize)
        {
            var isTraceEnabled = Log.Logger.IsEnabledFor(Level.Trace);
            var operationId = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            if (isTraceEnabled)
            {
                Log.Trace($"Start method TryGetProductSizeSource from plugin “{plugin.Name}” with productSize=\"{productSize?.Id}\" ({operationId})");
            }
            if (productSize == null)
            {
                throw new ArgumentNullException(nameof(productSize));
            }
            // No fallback here, so whatever ServerEntities.TryGet yields, null included, is
            // returned unchanged.
            var result = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IProductSize>(productSize.Id);
            if (isTraceEnabled)
            {
                Log.Trace($"End method TryGetProductSizeSource from plugin “{plugin.Name}” with {result} ({operationId})");
            }
            return result;
        }
        /// <summary>
        /// The strict lookup for product tags follows the same pattern as the product-size pair,
        /// against ServerEntities.
        /// </summary>
        internal Brarovo.CashServer.Services.Data.IProductTag GetProductTagSource(IxteMexApiV10Preview1::IxteMex.Api.Data.Assortment.IProductTag productTag)
        {
            var isTraceEnabled = Log.Logger.IsEnabledFor(Level.Trace);
            var operationId = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            if (isTraceEnabled)
            {
                Log.Trace($"Start method GetProductTagSource from plugin “{plugin.Name}” with productTag=\"{productTag?.Id}\" ({operationId})");
            }
            if (productTag == null) {
                throw new ArgumentNullException(nameof(productTag));
            }
            // When the tag cannot be resolved, the exception reports it under the plugin-side
            // IProductTag type along with the Id that was searched.
            var result = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IProductTag>(productTag.Id) ?? throw new EntityNotFoundException(productTag.Id, typeof(IxteMexApiV10Preview1::IxteMex.Api.Data.Assortment.IProductTag));
            if (isTraceEnabled)
            {
                Log.Trace($"End method GetProductTagSource from plugin “{plugin.Name}” with {result} ({operationId})");
            }
            return result;
        }
        /// <summary>
        /// Product tag lookup that tolerates absence: it returns null for an unknown Id and throws
        /// only on a null argument.
        /// </summary>
        internal Brarovo.CashServer.Services.Data.IProductTag TryGetProductTagSource(IxteMexApiV10Preview1::IxteMex.Api.Data.Assortment.IProductTag productTag)
        {
            var isTraceEnabled = Log.Logger.IsEnabledFor(Level.Trace);
            var operationId = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            if (isTraceEnabled)
            {
                Log.Trace($"Start method TryGetProductTagSource from plugin “{plugin.Name}” with productTag=\"{productTag?.Id}\" ({operationId})");
            }
            if (productTag == null)
            {
                throw new ArgumentNullException(nameof(productTag));
            }
            // The result goes back without a check, so the caller decides how to handle a missing
            // tag.
            var result = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IProductTag>(productTag.Id);
            if (isTraceEnabled)
            {
                Log.Trace($"End method TryGetProductTagSource from plugin “{plugin.Name}” with {result} ({operationId})");
            }
            return result;
        }
        /// <summary>
        /// The strict lookup for tag groups follows the same Get pattern against ServerEntities.
        /// </summary>
        internal Brarovo.CashServer.Services.Data.IProductTagGroup GetProductTagGroupSource(IxteMexApiV10Preview1::IxteMex.Api.Data.Assortment.IProductTagGroup productTagGroup)
        {
            var isTraceEnabled = Log.Logger.IsEnabledFor(Level.Trace);
            var operationId = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            if (isTraceEnabled)
            {
                Log.Trace($"Start method GetProductTagGroupSource from plugin “{plugin.Name}” with productTagGroup=\"{productTagGroup?.Id}\" ({operationId})");
            }
            if (productTagGroup == null) {
                throw new ArgumentNullException(nameof(productTagGroup));
            }
            // A missing group raises EntityNotFoundException naming the plugin-side
            // IProductTagGroup type and the Id that was requested.
            var result = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IProductTagGroup>(productTagGroup.Id) ?? throw new EntityNotFoundException(productTagGroup.Id, typeof(IxteMexApiV10Preview1::IxteMex.Api.Data.Assortment.IProductTagGroup));
            if (isTraceEnabled)
            {
                Log.Trace($"End method GetProductTagGroupSource from plugin “{plugin.Name}” with {result} ({operationId})");
            }
            return result;
        }
        /// <summary>
        /// Tag-group lookup that returns null for an unknown Id instead of throwing.
        /// </summary>
        internal Brarovo.CashServer.Services.Data.IProductTagGroup TryGetProductTagGroupSource(IxteMexApiV10Preview1::IxteMex.Api.Data.Assortment.IProductTagGroup productTagGroup)
        {
            var isTraceEnabled = Log.Logger.IsEnabledFor(Level.Trace);
            var operationId = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            if (isTraceEnabled)
            {
                Log.Trace($"Start method TryGetProductTagGroupSource from plugin “{plugin.Name}” with productTagGroup=\"{productTagGroup?.Id}\" ({operationId})");
            }
            if (productTagGroup == null)
            {
                throw new ArgumentNullException(nameof(productTagGroup));
            }
            // The lookup result, possibly null, is passed straight through to the end trace and
            // the caller.
            var result = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IProductTagGroup>(productTagGroup.Id);
            if (isTraceEnabled)
            {
                Log.Trace($"End method TryGetProductTagGroupSource from plugin “{plugin.Name}” with {result} ({operationId})");
            }
            return result;
        }
        /// <summary>
        /// A compound item template on the plugin side resolves to an IModifierSchema on the server
        /// side, so the two sides use different type names for this entity. The template's Id is
        /// used directly as the schema's key.
        /// </summary>
        internal IModifierSchema GetCompoundItemTemplateSource(ICompoundItemTemplate compoundItemTemplate)
        {
            var isTraceEnabled = Log.Logger.IsEnabledFor(Level.Trace);
            var operationId = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            if (isTraceEnabled)
            {
                Log.Trace($"Start method GetCompoundItemTemplateSource from plugin “{plugin.Name}” with compoundItemTemplate=\"{compoundItemTemplate?.Id}\" ({operationId})");
            }
            if (compoundItemTemplate == null) {
                throw new ArgumentNullException(nameof(compoundItemTemplate));
            }
            // The lookup asks for IModifierSchema, while the exception reports
            // ICompoundItemTemplate, matching the type the plugin passed in.
            var result = ServiceFactory.Instance.ServerEntities.TryGet<IModifierSchema>(compoundItemTemplate.Id) ?? throw new EntityNotFoundException(compoundItemTemplate.Id, typeof(ICompoundItemTemplate));
            if (isTraceEnabled)
            {
                Log.Trace($"End method GetCompoundItemTemplateSource from plugin “{plugin.Name}” with {result} ({operationId})");
            }
            return result;
        }
        /// <summary>
        /// Lenient form of the template lookup: it yields the matching IModifierSchema or null, and
        /// throws only for a null argument.
        /// </summary>
        internal IModifierSchema TryGetCompoundItemTemplateSource(ICompoundItemTemplate compoundItemTemplate)
        {
            var isTraceEnabled = Log.Logger.IsEnabledFor(Level.Trace);
            var operationId = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            if (isTraceEnabled)
            {
                Log.Trace($"Start method TryGetCompoundItemTemplateSource from plugin “{plugin.Name}” with compoundItemTemplate=\"{compoundItemTemplate?.Id}\" ({operationId})");
            }
            if (compoundItemTemplate == null)
            {
                throw new ArgumentNullException(nameof(compoundItemTemplate));
            }
            // Uses the same key and store as GetCompoundItemTemplateSource, so the two forms
            // differ only in how a miss is reported.
            var result = ServiceFactory.Instance.ServerEntities.TryGet<IModifierSchema>(compoundItemTemplate.Id);
            if (isTraceEnabled)
            {
                Log.Trace($"End method TryGetCompoundItemTemplateSource from plugin “{plugin.Name}” with {result} ({operationId})");
            }
            return result;
        }
        /// <summary>
        /// Resolves a removal type by Id from ServerEntities; a miss throws. The parameter type
        /// comes from the Orders namespace of the plugin API.
        /// </summary>
        internal Brarovo.CashServer.Services.Data.IRemovalType GetRemovalTypeSource(IxteMexApiV10Preview1::IxteMex.Api.Data.Orders.IRemovalType removalType)
        {
            var isTraceEnabled = Log.Logger.IsEnabledFor(Level.Trace);
            var operationId = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            if (isTraceEnabled)
            {
                Log.Trace($"Start method GetRemovalTypeSource from plugin “{plugin.Name}” with removalType=\"{removalType?.Id}\" ({operationId})");
            }
            if (removalType == null) {
                throw new ArgumentNullException(nameof(removalType));
            }
            // Example: a removal type whose Id has no server entity makes TryGet yield null, and
            // the coalescing throw raises EntityNotFoundException with that Id before the end
            // trace runs.
            var result = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IRemovalType>(removalType.Id) ?? throw new EntityNotFoundException(removalType.Id, typeof(IxteMexApiV10Preview1::IxteMex.Api.Data.Orders.IRemovalType));
            if (isTraceEnabled)
            {
                Log.Trace($"End method GetRemovalTypeSource from plugin “{plugin.Name}” with {result} ({operationId})");
            }
            return result;
        }
        /// <summary>
        /// Removal-type lookup that leaves a miss to the caller as null.
        /// </summary>
        internal Brarovo.CashServer.Services.Data.IRemovalType TryGetRemovalTypeSource(IxteMexApiV10Preview1::IxteMex.Api.Data.Orders.IRemovalType removalType)
        {
            var isTraceEnabled = Log.Logger.IsEnabledFor(Level.Trace);
            var operationId = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            if (isTraceEnabled)
            {
                Log.Trace($"Start method TryGetRemovalTypeSource from plugin “{plugin.Name}” with removalType=\"{removalType?.Id}\" ({operationId})");
            }
            if (removalType == null)
            {
                throw new ArgumentNullException(nameof(removalType));
            }
            // The raw lookup result is returned, so null here means the Id is unknown to
            // ServerEntities.
            var result = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IRemovalType>(removalType.Id);
            if (isTraceEnabled)
            {
                Log.Trace($"End method TryGetRemovalTypeSource from plugin “{plugin.Name}” with {result} ({operationId})");
            }
            return result;
        }
        /// <summary>
        /// Orders are looked up in FrontEntities rather than ServerEntities, and the result is
        /// typed as the IBaseOrderEntity base, not a more specific order type.
        /// </summary>
        internal IBaseOrderEntity GetOrderSource(IOrder order)
        {
            var isTraceEnabled = Log.Logger.IsEnabledFor(Level.Trace);
            var operationId = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            if (isTraceEnabled)
            {
                Log.Trace($"Start method GetOrderSource from plugin “{plugin.Name}” with order=\"{order?.Id}\" ({operationId})");
            }
            if (order == null) {
                throw new ArgumentNullException(nameof(order));
            }
            // A miss reports IOrder as the entity type, so a caller catching the exception sees
            // the plugin-facing type.
            var result = ServiceFactory.Instance.FrontEntities.TryGet<IBaseOrderEntity>(order.Id) ?? throw new EntityNotFoundException(order.Id, typeof(IOrder));
            if (isTraceEnabled)
            {
                Log.Trace($"End method GetOrderSource from plugin “{plugin.Name}” with {result} ({operationId})");
            }
            return result;
        }
        /// <summary>
        /// Order lookup against FrontEntities that returns null for an unknown Id. It still throws
        /// for a null argument.
        /// </summary>
        internal IBaseOrderEntity TryGetOrderSource(IOrder order)
        {
            var isTraceEnabled = Log.Logger.IsEnabledFor(Level.Trace);
            var operationId = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            if (isTraceEnabled)
            {
                Log.Trace($"Start method TryGetOrderSource from plugin “{plugin.Name}” with order=\"{order?.Id}\" ({operationId})");
            }
            if (order == null)
            {
                throw new ArgumentNullException(nameof(order));
            }
            // Same store and key as GetOrderSource; only the handling of a null result differs.
            var result = ServiceFactory.Instance.FrontEntities.TryGet<IBaseOrderEntity>(order.Id);
            if (isTraceEnabled)
            {
                Log.Trace($"End method TryGetOrderSource from plugin “{plugin.Name}” with {result} ({operationId})");
            }
            return result;
        }
        /// <summary>
        /// IDeliveryOrder here is the alias declared among the usings, which picks the plugin-API
        /// interface over any same-named type in the other imported namespaces. The lookup targets
        /// IDeliveryOrderEntity in FrontEntities.
        /// </summary>
        internal IDeliveryOrderEntity GetDeliveryOrderSource(IDeliveryOrder deliveryOrder)
        {
            var isTraceEnabled = Log.Logger.IsEnabledFor(Level.Trace);
            var operationId = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            if (isTraceEnabled)
            {
                Log.Trace($"Start method GetDeliveryOrderSource from plugin “{plugin.Name}” with deliveryOrder=\"{deliveryOrder?.Id}\" ({operationId})");
            }
            if (deliveryOrder == null) {
                throw new ArgumentNullException(nameof(deliveryOrder));
            }
            // The lookup requests IDeliveryOrderEntity specifically. A miss throws
            // EntityNotFoundException typed as IDeliveryOrder.
            var result = ServiceFactory.Instance.FrontEntities.TryGet<IDeliveryOrderEntity>(deliveryOrder.Id) ?? throw new EntityNotFoundException(deliveryOrder.Id, typeof(IDeliveryOrder));
            if (isTraceEnabled)
            {
                Log.Trace($"End method GetDeliveryOrderSource from plugin “{plugin.Name}” with {result} ({operationId})");
            }
            return result;
        }
        /// <summary>
        /// Delivery-order lookup that returns null when FrontEntities yields nothing for the Id.
        /// </summary>
        internal IDeliveryOrderEntity TryGetDeliveryOrderSource(IDeliveryOrder deliveryOrder)
        {
            var isTraceEnabled = Log.Logger.IsEnabledFor(Level.Trace);
            var operationId = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            if (isTraceEnabled)
            {
                Log.Trace($"Start method TryGetDeliveryOrderSource from plugin “{plugin.Name}” with deliveryOrder=\"{deliveryOrder?.Id}\" ({operationId})");
            }
            if (deliveryOrder == null)
            {
                throw new ArgumentNullException(nameof(deliveryOrder));
            }
            // Returned without a check; callers distinguish a missing delivery order by testing
            // for null.
            var result = ServiceFactory.Instance.FrontEntities.TryGet<IDeliveryOrderEntity>(deliveryOrder.Id);
            if (isTraceEnabled)
            {
                Log.Trace($"End method TryGetDeliveryOrderSource from plugin “{plugin.Name}” with {result} ({operationId})");
            }
            return result;
        }
        /// <summary>
        /// Resolves a cooking place type by Id from ServerEntities, the same store the assortment
        /// lookups use, and throws when nothing is found.
        /// </summary>
        internal Brarovo.CashServer.Services.Data.ICookingPlaceType GetCookingPlaceTypeSource(IxteMexApiV10Preview1::IxteMex.Api.Data.Orders.ICookingPlaceType cookingPlaceType)
        {
            var isTraceEnabled = Log.Logger.IsEnabledFor(Level.Trace);
            var operationId = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            if (isTraceEnabled)
            {
                Log.Trace($"Start method GetCookingPlaceTypeSource from plugin “{plugin.Name}” with cookingPlaceType=\"{cookingPlaceType?.Id}\" ({operationId})");
            }
            if (cookingPlaceType == null) {
                throw new ArgumentNullException(nameof(cookingPlaceType));
            }
            // A miss names the plugin-side ICookingPlaceType and the requested Id in the
            // exception. No end trace is written in that case.
            var result = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.ICookingPlaceType>(cookingPlaceType.Id) ?? throw new EntityNotFoundException(cookingPlaceType.Id, typeof(IxteMexApiV10Preview1::IxteMex.Api.Data.Orders.ICookingPlaceType));
            if (isTraceEnabled)
            {
                Log.Trace($"End method GetCookingPlaceTypeSource from plugin “{plugin.Name}” with {result} ({operationId})");
            }
            return result;
        }
        /// <summary>
        /// Cooking-place-type lookup that returns null for an unknown Id and throws only when the
        /// argument itself is null.
        /// </summary>
        internal Brarovo.CashServer.Services.Data.ICookingPlaceType TryGetCookingPlaceTypeSource(IxteMexApiV10Preview1::IxteMex.Api.Data.Orders.ICookingPlaceType cookingPlaceType)
        {
            var isTraceEnabled = Log.Logger.IsEnabledFor(Level.Trace);
            var operationId = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            if (isTraceEnabled)
            {
                Log.Trace($"Start method TryGetCookingPlaceTypeSource from plugin “{plugin.Name}” with cookingPlaceType=\"{cookingPlaceType?.Id}\" ({operationId})");
            }
            if (cookingPlaceType == null)
            {
                throw new ArgumentNullException(nameof(cookingPlaceType));
            }
            // Whatever ServerEntities yields goes to the end trace and then back to the caller,
            // with null passed through as-is.
            var result = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.ICookingPlaceType>(cookingPlaceType.Id);
            if (isTraceEnabled)
            {
                Log.Trace($"End method TryGetCookingPlaceTypeSource from plugin “{plugin.Name}” with {result} ({operationId})");
            }
            return result;
        }
    }
}
