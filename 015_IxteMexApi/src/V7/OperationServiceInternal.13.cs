/*
 * Resolves V7 plugin-facing organization and assortment objects (terminals, conceptions, points of
 * sale, order types, products, product groups, categories, scales and sizes) to the server-side
 * entities with the same Id, looked up in ServiceFactory.Instance.ServerEntities. Each kind has a
 * pair of methods: the Get form throws EntityNotFoundException when the lookup yields null, and
 * the TryGet form hands the lookup result back unchanged. Every method shares one shape: decide
 * once whether Trace logging is on, log a Start line, reject a null argument, look up by Id, log
 * an End line with the result, and return. The extern alias keeps the V7 assembly's IxteMex.Api
 * types apart from the unaliased IxteMex.Api namespace imported alongside it.
 */
extern alias IxteMexApiV7;
using System;
using System.Linq;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.Framework.Common.Log;
using IxteMexApiV7::IxteMex.Api.Data.Common;
using IxteMexApiV7::IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using IxteMexApiV7::IxteMex.Api.Extensions;
#pragma warning disable 1591

namespace IxteMex.Api.V7
{
    using IxteMexApiV7::IxteMex.Api;
    internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal
    {
        /// <summary>
        /// Strict resolve of a V7 terminal: returns the stored entity for terminal.Id or throws.
        /// For example, a terminal whose Id is absent from ServerEntities ends in
        /// EntityNotFoundException carrying that Id and the V7 interface type. Neither an unknown
        /// Id nor a null argument produces an End trace line.
        /// </summary>
        internal ITerminal GetTerminalSource(IxteMexApiV7::IxteMex.Api.Data.Organization.ITerminal terminal)
        {
            // The level is read once and reused, so the GUID, the Start line and the End line all
            // follow one decision within the call, and nothing is built when Trace is off.
            var isEnabledLevel = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            // The event id pairs this call's Start and End lines in the log; when tracing is off
            // it stays empty because it is never written.
            var eventId = isEnabledLevel ? Guid.NewGuid().ToString() : String.Empty;
            if (isEnabledLevel)
                Log.Trace($"Start method GetTerminalSource from plugin “{plugin.Name}” with {nameof(terminal)}=\"{terminal?.Id}\" ({eventId})");
            // This check runs after the Start line, which is why that line reads terminal?.Id; a
            // null argument is logged with an empty Id and then throws, with no End line.
            if (terminal == null) throw new ArgumentNullException(nameof(terminal));

            // Lookup is by Id alone, so any object exposing a matching Id resolves to the stored
            // entity, whatever its other property values are.
            var entity = ServiceFactory.Instance.ServerEntities.TryGet<ITerminal>(terminal.Id);
            // A null lookup result is the only not-found signal this method checks for; the
            // exception names the V7 interface type the caller passed in, not the server entity
            // type.
            if (entity == null)
                throw new EntityNotFoundException(terminal.Id, typeof (IxteMexApiV7::IxteMex.Api.Data.Organization.ITerminal));

            // Written only on success, so in the log a Start line without a matching End line
            // under the same event id marks a call that threw.
            if (isEnabledLevel) Log.Trace($"End method GetTerminalSource from plugin “{plugin.Name}” with {entity} ({eventId})"); 
            return entity;
        }

        /// <summary>
        /// Lenient counterpart of GetTerminalSource: same logging and null-argument check, but
        /// whatever the lookup yields, null included, is returned to the caller, who must handle
        /// the missing case.
        /// </summary>
        internal ITerminal TryGetTerminalSource(IxteMexApiV7::IxteMex.Api.Data.Organization.ITerminal terminal)
        {
            var isEnabledLevel = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var eventId = isEnabledLevel ? Guid.NewGuid().ToString() : String.Empty;
            if (isEnabledLevel)
                Log.Trace($"Start method TryGetTerminalSource from plugin “{plugin.Name}” with {nameof(terminal)}=\"{terminal?.Id}\" ({eventId})");
            if (terminal == null) throw new ArgumentNullException(nameof(terminal));

            // No null test follows, so the End line may show an empty entity and the caller
            // receives the lookup result unchanged.
            var entity = ServiceFactory.Instance.ServerEntities.TryGet<ITerminal>(terminal.Id);
            if (isEnabledLevel) Log.Trace($"End method TryGetTerminalSource from plugin “{plugin.Name}” with {entity} ({eventId})"); 
            return entity;
        }

        /// <summary>
        /// Strict resolve of a V7 conception by its Id; it throws ArgumentNullException for a null
        /// argument and EntityNotFoundException when ServerEntities has no conception with that Id.
        /// </summary>
        internal IConception GetConceptionSource(IxteMexApiV7::IxteMex.Api.Data.Organization.IConception conception)
        {
            var isEnabledLevel = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var eventId = isEnabledLevel ? Guid.NewGuid().ToString() : String.Empty;
            if (isEnabledLevel)
                Log.Trace($"Start method GetConceptionSource from plugin “{plugin.Name}” with {nameof(conception)}=\"{conception?.Id}\" ({eventId})");
            // Null is rejected only after the Start trace, hence the null-conditional in that
            // message.
            if (conception == null) throw new ArgumentNullException(nameof(conception));

            var entity = ServiceFactory.Instance.ServerEntities.TryGet<IConception>(conception.Id);
            // Turns a null lookup result into EntityNotFoundException tagged with the V7
            // conception interface type.
            if (entity == null)
                throw new EntityNotFoundException(conception.Id, typeof (IxteMexApiV7::IxteMex.Api.Data.Organization.IConception));

            if (isEnabledLevel) Log.Trace($"End method GetConceptionSource from plugin “{plugin.Name}” with {entity} ({eventId})"); 
            return entity;
        }

        /// <summary>
        /// Same as GetConceptionSource except that a missing conception comes back as the lookup
        /// result instead of an exception; a null argument still throws.
        /// </summary>
        internal IConception TryGetConceptionSource(IxteMexApiV7::IxteMex.Api.Data.Organization.IConception conception)
        {
            var isEnabledLevel = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var eventId = isEnabledLevel ? Guid.NewGuid().ToString() : String.Empty;
            if (isEnabledLevel)
                Log.Trace($"Start method TryGetConceptionSource from plugin “{plugin.Name}” with {nameof(conception)}=\"{conception?.Id}\" ({eventId})");
            if (conception == null) throw new ArgumentNullException(nameof(conception));

            // The result, null included, is traced and returned as is.
            var entity = ServiceFactory.Instance.ServerEntities.TryGet<IConception>(conception.Id);
            if (isEnabledLevel) Log.Trace($"End method TryGetConceptionSource from plugin “{plugin.Name}” with {entity} ({eventId})"); 
            return entity;
        }

        /// <summary>
        /// Strict resolve of a V7 point of sale to the server entity with the same Id; an unknown
        /// Id throws EntityNotFoundException before any End trace is written.
        /// </summary>
        internal IPointOfSale GetPointOfSaleSource(IxteMexApiV7::IxteMex.Api.Data.Organization.IPointOfSale pointOfSale)
        {
            var isEnabledLevel = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var eventId = isEnabledLevel ? Guid.NewGuid().ToString() : String.Empty;
            if (isEnabledLevel)
                Log.Trace($"Start method GetPointOfSaleSource from plugin “{plugin.Name}” with {nameof(pointOfSale)}=\"{pointOfSale?.Id}\" ({eventId})");
            // Ordering matters: moving this check above the Start trace would leave null-argument
            // calls unlogged.
            if (pointOfSale == null) throw new ArgumentNullException(nameof(pointOfSale));

            var entity = ServiceFactory.Instance.ServerEntities.TryGet<IPointOfSale>(pointOfSale.Id);
            // For example, a pointOfSale whose Id is not stored gives a null entity here and the
            // call ends in the exception below.
            if (entity == null)
                throw new EntityNotFoundException(pointOfSale.Id, typeof (IxteMexApiV7::IxteMex.Api.Data.Organization.IPointOfSale));

            if (isEnabledLevel) Log.Trace($"End method GetPointOfSaleSource from plugin “{plugin.Name}” with {entity} ({eventId})"); 
            return entity;
        }

        /// <summary>
        /// Lenient point-of-sale resolve: throws only for a null argument and otherwise returns the
        /// lookup result, so callers must handle a null.
        /// </summary>
        internal IPointOfSale TryGetPointOfSaleSource(IxteMexApiV7::IxteMex.Api.Data.Organization.IPointOfSale pointOfSale)
        {
            var isEnabledLevel = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var eventId = isEnabledLevel ? Guid.NewGuid().ToString() : String.Empty;
            if (isEnabledLevel)
                Log.Trace($"Start method TryGetPointOfSaleSource from plugin “{plugin.Name}” with {nameof(pointOfSale)}=\"{pointOfSale?.Id}\" ({eventId})");
            if (pointOfSale == null) throw new ArgumentNullException(nameof(pointOfSale));

            var entity = ServiceFactory.Instance.ServerEntities.TryGet<IPointOfSale>(pointOfSale.Id);
            if (isEnabledLevel) Log.Trace($"End method TryGetPointOfSaleSource from plugin “{plugin.Name}” with {entity} ({eventId})"); 
            return entity;
        }

        /// <summary>
        /// Strict resolve of a V7 order type by Id; the shape matches the other Get methods, so a
        /// change to the logging or error pattern here should be mirrored across every pair.
        /// </summary>
        internal IOrderType GetOrderTypeSource(IxteMexApiV7::IxteMex.Api.Data.Organization.IOrderType orderType)
        {
            var isEnabledLevel = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var eventId = isEnabledLevel ? Guid.NewGuid().ToString() : String.Empty;
            if (isEnabledLevel)
                Log.Trace($"Start method GetOrderTypeSource from plugin “{plugin.Name}” with {nameof(orderType)}=\"{orderType?.Id}\" ({eventId})");
            if (orderType == null) throw new ArgumentNullException(nameof(orderType));

            var entity = ServiceFactory.Instance.ServerEntities.TryGet<IOrderType>(orderType.Id);
            // The exception carries orderType.Id and the V7 interface type so the caller can tell
            // which kind of object was missing.
            if (entity == null)
                throw new EntityNotFoundException(orderType.Id, typeof (IxteMexApiV7::IxteMex.Api.Data.Organization.IOrderType));

            if (isEnabledLevel) Log.Trace($"End method GetOrderTypeSource from plugin “{plugin.Name}” with {entity} ({eventId})"); 
            return entity;
        }

        /// <summary>
        /// Lenient order-type resolve; a missing order type reaches the caller through the return
        /// value.
        /// </summary>
        internal IOrderType TryGetOrderTypeSource(IxteMexApiV7::IxteMex.Api.Data.Organization.IOrderType orderType)
        {
            var isEnabledLevel = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var eventId = isEnabledLevel ? Guid.NewGuid().ToString() : String.Empty;
            if (isEnabledLevel)
                Log.Trace($"Start method TryGetOrderTypeSource from plugin “{plugin.Name}” with {nameof(orderType)}=\"{orderType?.Id}\" ({eventId})");
            if (orderType == null) throw new ArgumentNullException(nameof(orderType));

            var entity = ServiceFactory.Instance.ServerEntities.TryGet<IOrderType>(orderType.Id);
            if (isEnabledLevel) Log.Trace($"End method TryGetOrderTypeSource from plugin “{plugin.Name}” with {entity} ({eventId})"); 
            return entity;
        }

        /// <summary>
        /// Strict resolve of a V7 assortment product to the server product with the same Id,
        /// throwing EntityNotFoundException when none is stored.
        /// </summary>
        internal IProduct GetProductSource(IxteMexApiV7::IxteMex.Api.Data.Assortment.IProduct product)
        {
            var isEnabledLevel = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var eventId = isEnabledLevel ? Guid.NewGuid().ToString() : String.Empty;
            if (isEnabledLevel)
                Log.Trace($"Start method GetProductSource from plugin “{plugin.Name}” with {nameof(product)}=\"{product?.Id}\" ({eventId})");
            // The argument is dereferenced for its Id on the next step, so this check keeps that
            // lookup from failing with a NullReferenceException.
            if (product == null) throw new ArgumentNullException(nameof(product));

            var entity = ServiceFactory.Instance.ServerEntities.TryGet<IProduct>(product.Id);
            // Unlike TryGetProductSource, a null lookup result is not passed on but turned into
            // EntityNotFoundException.
            if (entity == null)
                throw new EntityNotFoundException(product.Id, typeof (IxteMexApiV7::IxteMex.Api.Data.Assortment.IProduct));

            if (isEnabledLevel) Log.Trace($"End method GetProductSource from plugin “{plugin.Name}” with {entity} ({eventId})"); 
            return entity;
        }

        /// <summary>
        /// Lenient product resolve: one Start and one End trace line, then the lookup result is
        /// returned even when it is null.
        /// </summary>
        internal IProduct TryGetProductSource(IxteMexApiV7::IxteMex.Api.Data.Assortment.IProduct product)
        {
            var isEnabledLevel = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var eventId = isEnabledLevel ? Guid.NewGuid().ToString() : String.Empty;
            if (isEnabledLevel)
                Log.Trace($"Start method TryGetProductSource from plugin “{plugin.Name}” with {nameof(product)}=\"{product?.Id}\" ({eventId})");
            if (product == null) throw new ArgumentNullException(nameof(product));

            var entity = ServiceFactory.Instance.ServerEntities.TryGet<IProduct>(product.Id);
            if (isEnabledLevel) Log.Trace($"End method TryGetProductSource from plugin “{plugin.Name}” with {entity} ({eventId})"); 
            return entity;
        }

        /// <summary>
        /// Strict resolve of a V7 product group by Id; throws when the group is absent from
        /// ServerEntities.
        /// </summary>
        internal IProductGroup GetProductGroupSource(IxteMexApiV7::IxteMex.Api.Data.Assortment.IProductGroup productGroup)
        {
            var isEnabledLevel = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var eventId = isEnabledLevel ? Guid.NewGuid().ToString() : String.Empty;
            if (isEnabledLevel)
                Log.Trace($"Start method GetProductGroupSource from plugin “{plugin.Name}” with {nameof(productGroup)}=\"{productGroup?.Id}\" ({eventId})");
            if (productGroup == null) throw new ArgumentNullException(nameof(productGroup));

            // The generic argument decides which server entity type is requested; the V7 interface
            // is used only for its Id and for the exception's type argument.
            var entity = ServiceFactory.Instance.ServerEntities.TryGet<IProductGroup>(productGroup.Id);
            if (entity == null)
                throw new EntityNotFoundException(productGroup.Id, typeof (IxteMexApiV7::IxteMex.Api.Data.Assortment.IProductGroup));

            if (isEnabledLevel) Log.Trace($"End method GetProductGroupSource from plugin “{plugin.Name}” with {entity} ({eventId})"); 
            return entity;
        }

        /// <summary>
        /// Lenient product-group resolve; a null argument still throws, but an unknown Id does not.
        /// </summary>
        internal IProductGroup TryGetProductGroupSource(IxteMexApiV7::IxteMex.Api.Data.Assortment.IProductGroup productGroup)
        {
            var isEnabledLevel = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var eventId = isEnabledLevel ? Guid.NewGuid().ToString() : String.Empty;
            if (isEnabledLevel)
                Log.Trace($"Start method TryGetProductGroupSource from plugin “{plugin.Name}” with {nameof(productGroup)}=\"{productGroup?.Id}\" ({eventId})");
            if (productGroup == null) throw new ArgumentNullException(nameof(productGroup));

            var entity = ServiceFactory.Instance.ServerEntities.TryGet<IProductGroup>(productGroup.Id);
            if (isEnabledLevel) Log.Trace($"End method TryGetProductGroupSource from plugin “{plugin.Name}” with {entity} ({eventId})"); 
            return entity;
        }

        /// <summary>
        /// Strict resolve of a V7 product category to its server entity, failing with
        /// EntityNotFoundException on an unknown Id.
        /// </summary>
        internal IProductCategory GetProductCategorySource(IxteMexApiV7::IxteMex.Api.Data.Assortment.IProductCategory productCategory)
        {
            var isEnabledLevel = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var eventId = isEnabledLevel ? Guid.NewGuid().ToString() : String.Empty;
            if (isEnabledLevel)
                Log.Trace($"Start method GetProductCategorySource from plugin “{plugin.Name}” with {nameof(productCategory)}=\"{productCategory?.Id}\" ({eventId})");
            if (productCategory == null) throw new ArgumentNullException(nameof(productCategory));

            // Same ServerEntities lookup as the other methods, keyed by productCategory.Id.
            var entity = ServiceFactory.Instance.ServerEntities.TryGet<IProductCategory>(productCategory.Id);
            if (entity == null)
                throw new EntityNotFoundException(productCategory.Id, typeof (IxteMexApiV7::IxteMex.Api.Data.Assortment.IProductCategory));

            if (isEnabledLevel) Log.Trace($"End method GetProductCategorySource from plugin “{plugin.Name}” with {entity} ({eventId})"); 
            return entity;
        }

        /// <summary>
        /// Lenient product-category resolve, returning the lookup result without checking it.
        /// </summary>
        internal IProductCategory TryGetProductCategorySource(IxteMexApiV7::IxteMex.Api.Data.Assortment.IProductCategory productCategory)
        {
            var isEnabledLevel = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var eventId = isEnabledLevel ? Guid.NewGuid().ToString() : String.Empty;
            if (isEnabledLevel)
                Log.Trace($"Start method TryGetProductCategorySource from plugin “{plugin.Name}” with {nameof(productCategory)}=\"{productCategory?.Id}\" ({eventId})");
            if (productCategory == null) throw new ArgumentNullException(nameof(productCategory));

            var entity = ServiceFactory.Instance.ServerEntities.TryGet<IProductCategory>(productCategory.Id);
            if (isEnabledLevel) Log.Trace($"End method TryGetProductCategorySource from plugin “{plugin.Name}” with {entity} ({eventId})"); 
            return entity;
        }

        /// <summary>
        /// Strict resolve of a V7 product scale by Id; an unknown scale raises
        /// EntityNotFoundException naming the V7 IProductScale type.
        /// </summary>
        internal IProductScale GetProductScaleSource(IxteMexApiV7::IxteMex.Api.Data.Assortment.IProductScale productScale)
        {
            var isEnabledLevel = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var eventId = isEnabledLevel ? Guid.NewGuid().ToString() : String.Empty;
            if (isEnabledLevel)
                Log.Trace($"Start method GetProductScaleSource from plugin “{plugin.Name}” with {nameof(productScale)}=\"{productScale?.Id}\" ({eventId})");
            if (productScale == null) throw new ArgumentNullException(nameof(productScale));

            var entity = ServiceFactory.Instance.ServerEntities.TryGet<IProductScale>(productScale.Id);
            // The null test is the only difference from TryGetProductScaleSource apart from the
            // method name in the trace lines.
            if (entity == null)
                throw new EntityNotFoundException(productScale.Id, typeof (IxteMexApiV7::IxteMex.Api.Data.Assortment.IProductScale));

            if (isEnabledLevel) Log.Trace($"End method GetProductScaleSource from plugin “{plugin.Name}” with {entity} ({eventId})"); 
            return entity;
        }

        /// <summary>
        /// Lenient product-scale resolve; callers receive the lookup result and must check it for
        /// null.
        /// </summary>
        internal IProductScale TryGetProductScaleSource(IxteMexApiV7::IxteMex.Api.Data.Assortment.IProductScale productScale)
        {
            var isEnabledLevel = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var eventId = isEnabledLevel ? Guid.NewGuid().ToString() : String.Empty;
            if (isEnabledLevel)
                Log.Trace($"Start method TryGetProductScaleSource from plugin “{plugin.Name}” with {nameof(productScale)}=\"{productScale?.Id}\" ({eventId})");
            if (productScale == null) throw new ArgumentNullException(nameof(productScale));

            var entity = ServiceFactory.Instance.ServerEntities.TryGet<IProductScale>(productScale.Id);
            if (isEnabledLevel) Log.Trace($"End method TryGetProductScaleSource from plugin “{plugin.Name}” with {entity} ({eventId})"); 
            return entity;
        }

        /// <summary>
        /// Strict resolve of a V7 product size to the server entity with the same Id, throwing when
        /// it is missing.
        /// </summary>
        internal IProductSize GetProductSizeSource(IxteMexApiV7::IxteMex.Api.Data.Assortment.IProductSize productSize)
        {
            var isEnabledLevel = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var eventId = isEnabledLevel ? Guid.NewGuid().ToString() : String.Empty;
            if (isEnabledLevel)
                Log.Trace($"Start method GetProductSizeSource from plugin “{plugin.Name}” with {nameof(productSize)}=\"{productSize?.Id}\" ({eventId})");
            if (productSize == null) throw new ArgumentNullException(nameof(productSize));

            var entity = ServiceFactory.Instance.ServerEntities.TryGet<IProductSize>(productSize.Id);
            // A missing size throws here, so the End trace line below is skipped for that call.
            if (entity == null)
                throw new EntityNotFoundException(productSize.Id, typeof (IxteMexApiV7::IxteMex.Api.Data.Assortment.IProductSize));

            if (isEnabledLevel) Log.Trace($"End method GetProductSizeSource from plugin “{plugin.Name}” with {entity} ({eventId})"); 
            return entity;
        }

        /// <summary>
        /// Lenient product-size resolve: throws only on a null argument and otherwise returns the
        /// lookup result as is.
        /// </summary>
        internal IProductSize TryGetProductSizeSource(IxteMexApiV7::IxteMex.Api.Data.Assortment.IProductSize productSize)
        {
            var isEnabledLevel = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var eventId = isEnabledLevel ? Guid.NewGuid().ToString() : String.Empty;
            if (isEnabledLevel)
                Log.Trace($"Start method TryGetProductSizeSource from plugin “{plugin.Name}” with {nameof(productSize)}=\"{productSize?.Id}\" ({eventId})");
            if (productSize == null) throw new ArgumentNullException(nameof(productSize));

            var entity = ServiceFactory.Instance.ServerEntities.TryGet<IProductSize>(productSize.Id);
            // The End line records the result, which may be empty, under the same event id as the
            // Start line.
            if (isEnabledLevel) Log.Trace($"End method TryGetProductSizeSource from plugin “{plugin.Name}” with {entity} ({eventId})"); 
            return entity;
        }
    }
}
