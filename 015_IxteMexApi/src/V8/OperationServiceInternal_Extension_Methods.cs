/*
 * Maps entity objects that a plugin passes in to their server-side counterparts by looking each
 * one up by its Id in ServiceFactory.Instance.ServerEntities. Every method runs the same steps: an
 * optional Trace start entry, a null-argument check, a lookup typed by the server interface, and
 * an optional Trace end entry that shows the result. Get-prefixed methods treat a null lookup
 * result as an error and throw EntityNotFoundException with the Id and the API interface type.
 * TryGet-prefixed methods pass the null back to the caller. The extern alias keeps the V8 API
 * types apart from the server's own interfaces, which are reached through ServerServices.
 */
extern alias IxteMexApiV8;
using System;
using log4net.Core;
using Brarovo.Framework.Common.Log;
using IxteMexApiV8::IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using IxteMexApiV8::IxteMex.Api.Extensions;
using IxteMexApiV8::IxteMex.Api.Data.Common;
using IxteMexApiV8::IxteMex.Api.Data.Organization;
using IxteMexApiV8::IxteMex.Api.Data.Assortment;
using ServerServices = Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services;

namespace IxteMex.Api.V8 {
    using IxteMexApiV8::IxteMex.Api;
    internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal {

        internal ServerServices.IConception TryGetConceptionSource(IConception conception) {
            // The Trace check runs once and its result is kept, so the GUID and both log strings
            // are built only when Trace output is on. With Trace off, requestId stays empty and
            // the method does no logging work.
            var loggingEnabled = Log.Logger.IsEnabledFor(Level.Trace);
            // Each call gets a new GUID, which is written into both its start and end entries.
            // This lets the two lines of one call be matched in the log when calls from several
            // plugins interleave.
            var requestId = loggingEnabled ? Guid.NewGuid().ToString() : String.Empty;
            if(loggingEnabled) {
                // This entry is written before the null check. The null-conditional Id read stops
                // a null argument from failing here, so such a call logs an empty Id and then
                // throws on the next step.
                Log.Trace(string.Format("Start method TryGetConceptionSource from plugin “{0}” with conception=\"{1}\" ({2})", plugin.Name, conception?.Id, requestId));
            }
            if(conception == null) {
                throw new ArgumentNullException(nameof(conception));
            }
            // The lookup uses only the Id of the API object, and the server interface picks the
            // entity kind. A null result is returned as it is rather than turned into an
            // exception.
            var result = ServiceFactory.Instance.ServerEntities.TryGet<ServerServices.IConception>(conception.Id);
            if (loggingEnabled) {
                // Interpolating a null result gives empty text, so a missed lookup shows as a
                // blank value in this entry.
                Log.Trace($"End method TryGetConceptionSource from plugin “{plugin.Name}” with {result} ({requestId})");
            }
            return result;
        }

        /// <summary>
        /// Strict point-of-sale lookup: callers can rely on a non-null return, because a missed
        /// lookup becomes an exception instead of a null.
        /// </summary>
        internal ServerServices.IPointOfSale GetPointOfSaleSource(IPointOfSale pointOfSale) {
            var loggingEnabled = Log.Logger.IsEnabledFor(Level.Trace);
            var requestId = loggingEnabled ? Guid.NewGuid().ToString() : String.Empty;
            if(loggingEnabled) {
                Log.Trace(string.Format("Start method GetPointOfSaleSource from plugin “{0}” with pointOfSale=\"{1}\" ({2})", plugin.Name, pointOfSale?.Id, requestId));
            }
            // The exception comes after the start entry, so with Trace on a null call leaves a
            // start line that has no matching end line.
            if(pointOfSale == null) {
                throw new ArgumentNullException(nameof(pointOfSale));
            }
            var result = ServiceFactory.Instance.ServerEntities.TryGet<ServerServices.IPointOfSale>(pointOfSale.Id);
            // A null result means the server has no point of sale with this Id. The exception
            // reports that Id with the API interface type, not the server type.
            if(result == null) {
                throw new EntityNotFoundException(pointOfSale.Id, typeof(IPointOfSale));
            }
            // This line is reached only on success. When either exception is thrown, no end entry
            // is written for this requestId.
            if (loggingEnabled) {
                Log.Trace($"End method GetPointOfSaleSource from plugin “{plugin.Name}” with {result} ({requestId})");
            }
            return result;
        }

        /// <summary>
        /// Lenient point-of-sale lookup. It takes the same steps as GetPointOfSaleSource but has no
        /// not-found check, so callers must handle a null return.
        /// </summary>
        internal ServerServices.IPointOfSale TryGetPointOfSaleSource(IPointOfSale pointOfSale) {
            var loggingEnabled = Log.Logger.IsEnabledFor(Level.Trace);
            var requestId = loggingEnabled ? Guid.NewGuid().ToString() : String.Empty;
            if(loggingEnabled) {
                Log.Trace(string.Format("Start method TryGetPointOfSaleSource from plugin “{0}” with pointOfSale=\"{1}\" ({2})", plugin.Name, pointOfSale?.Id, requestId));
            }
            // A null argument still throws here; only a missing server entity is tolerated.
            if(pointOfSale == null) {
                throw new ArgumentNullException(nameof(pointOfSale));
            }
            var result = ServiceFactory.Instance.ServerEntities.TryGet<ServerServices.IPointOfSale>(pointOfSale.Id);
            if (loggingEnabled) {
                Log.Trace($"End method TryGetPointOfSaleSource from plugin “{plugin.Name}” with {result} ({requestId})");
            }
            return result;
        }

        /// <summary>
        /// Strict order-type lookup. For example, an order type whose Id is unknown to
        /// ServerEntities passes the null check, the lookup yields null, and the call ends with
        /// EntityNotFoundException naming that Id and IOrderType.
        /// </summary>
        internal ServerServices.IOrderType GetOrderTypeSource(IOrderType orderType) {
            var loggingEnabled = Log.Logger.IsEnabledFor(Level.Trace);
            var requestId = loggingEnabled ? Guid.NewGuid().ToString() : String.Empty;
            if(loggingEnabled) {
                Log.Trace(string.Format("Start method GetOrderTypeSource from plugin “{0}” with orderType=\"{1}\" ({2})", plugin.Name, orderType?.Id, requestId));
            }
            if(orderType == null) {
                throw new ArgumentNullException(nameof(orderType));
            }
            var result = ServiceFactory.Instance.ServerEntities.TryGet<ServerServices.IOrderType>(orderType.Id);
            if(result == null) {
                // typeof(IOrderType) refers to the API interface from the aliased V8 assembly,
                // because the using directive inside the namespace resolves it there.
                throw new EntityNotFoundException(orderType.Id, typeof(IOrderType));
            }
            if (loggingEnabled) {
                Log.Trace($"End method GetOrderTypeSource from plugin “{plugin.Name}” with {result} ({requestId})");
            }
            return result;
        }

        /// <summary>
        /// Lenient counterpart of GetOrderTypeSource. The same unknown Id here returns null, and
        /// the end entry shows an empty result.
        /// </summary>
        internal ServerServices.IOrderType TryGetOrderTypeSource(IOrderType orderType) {
            var loggingEnabled = Log.Logger.IsEnabledFor(Level.Trace);
            var requestId = loggingEnabled ? Guid.NewGuid().ToString() : String.Empty;
            if(loggingEnabled) {
                Log.Trace(string.Format("Start method TryGetOrderTypeSource from plugin “{0}” with orderType=\"{1}\" ({2})", plugin.Name, orderType?.Id, requestId));
            }
            if(orderType == null) {
                throw new ArgumentNullException(nameof(orderType));
            }
            var result = ServiceFactory.Instance.ServerEntities.TryGet<ServerServices.IOrderType>(orderType.Id);
            if (loggingEnabled) {
                Log.Trace($"End method TryGetOrderTypeSource from plugin “{plugin.Name}” with {result} ({requestId})");
            }
            return result;
        }

        /// <summary>
        /// Strict product lookup: the server product it returns is never null.
        /// </summary>
        internal ServerServices.IProduct GetProductSource(IProduct product) {
            var loggingEnabled = Log.Logger.IsEnabledFor(Level.Trace);
            var requestId = loggingEnabled ? Guid.NewGuid().ToString() : String.Empty;
            if(loggingEnabled) {
                Log.Trace(string.Format("Start method GetProductSource from plugin “{0}” with product=\"{1}\" ({2})", plugin.Name, product?.Id, requestId));
            }
            if(product == null) {
                throw new ArgumentNullException(nameof(product));
            }
            // The generic argument selects the server-side product interface; the API IProduct
            // supplies only the key.
            var result = ServiceFactory.Instance.ServerEntities.TryGet<ServerServices.IProduct>(product.Id);
            // Without this check a missing product would reach the caller as null. Callers of the
            // Get form skip their own null test.
            if(result == null) {
                throw new EntityNotFoundException(product.Id, typeof(IProduct));
            }
            if (loggingEnabled) {
                Log.Trace($"End method GetProductSource from plugin “{plugin.Name}” with {result} ({requestId})");
            }
            return result;
        }

        /// <summary>
        /// Lenient product lookup. It returns null when ServerEntities has no product with that Id,
        /// and throws only for a null argument.
        /// </summary>
        internal ServerServices.IProduct TryGetProductSource(IProduct product) {
            var loggingEnabled = Log.Logger.IsEnabledFor(Level.Trace);
            var requestId = loggingEnabled ? Guid.NewGuid().ToString() : String.Empty;
            if(loggingEnabled) {
                Log.Trace(string.Format("Start method TryGetProductSource from plugin “{0}” with product=\"{1}\" ({2})", plugin.Name, product?.Id, requestId));
            }
            if(product == null) {
                throw new ArgumentNullException(nameof(product));
            }
            var result = ServiceFactory.Instance.ServerEntities.TryGet<ServerServices.IProduct>(product.Id);
            if (loggingEnabled) {
                Log.Trace($"End method TryGetProductSource from plugin “{plugin.Name}” with {result} ({requestId})");
            }
            return result;
        }

        /// <summary>
        /// Strict product-group lookup, built with the same log, check, lookup and throw steps as
        /// the other Get methods.
        /// </summary>
        internal ServerServices.IProductGroup GetProductGroupSource(IProductGroup productGroup) {
            var loggingEnabled = Log.Logger.IsEnabledFor(Level.Trace);
            var requestId = loggingEnabled ? Guid.NewGuid().ToString() : String.Empty;
            if(loggingEnabled) {
                Log.Trace(string.Format("Start method GetProductGroupSource from plugin “{0}” with productGroup=\"{1}\" ({2})", plugin.Name, productGroup?.Id, requestId));
            }
            if(productGroup == null) {
                throw new ArgumentNullException(nameof(productGroup));
            }
            var result = ServiceFactory.Instance.ServerEntities.TryGet<ServerServices.IProductGroup>(productGroup.Id);
            // A group Id that has no server entity ends here. The requestId's end entry is never
            // written in that case.
            if(result == null) {
                throw new EntityNotFoundException(productGroup.Id, typeof(IProductGroup));
            }
            if (loggingEnabled) {
                Log.Trace($"End method GetProductGroupSource from plugin “{plugin.Name}” with {result} ({requestId})");
            }
            return result;
        }

        /// <summary>
        /// Lenient product-group lookup. Use it where a group that the server does not know is a
        /// normal case rather than an error.
        /// </summary>
        internal ServerServices.IProductGroup TryGetProductGroupSource(IProductGroup productGroup) {
            var loggingEnabled = Log.Logger.IsEnabledFor(Level.Trace);
            var requestId = loggingEnabled ? Guid.NewGuid().ToString() : String.Empty;
            if(loggingEnabled) {
                Log.Trace(string.Format("Start method TryGetProductGroupSource from plugin “{0}” with productGroup=\"{1}\" ({2})", plugin.Name, productGroup?.Id, requestId));
            }
            if(productGroup == null) {
                throw new ArgumentNullException(nameof(productGroup));
            }
            // The result of this lookup goes straight to the caller with no further check.
            var result = ServiceFactory.Instance.ServerEntities.TryGet<ServerServices.IProductGroup>(productGroup.Id);
            if (loggingEnabled) {
                Log.Trace($"End method TryGetProductGroupSource from plugin “{plugin.Name}” with {result} ({requestId})");
            }
            return result;
        }

        /// <summary>
        /// Strict product-category lookup, keyed on productCategory.Id and typed by the server
        /// category interface.
        /// </summary>
        internal ServerServices.IProductCategory GetProductCategorySource(IProductCategory productCategory) {
            var loggingEnabled = Log.Logger.IsEnabledFor(Level.Trace);
            var requestId = loggingEnabled ? Guid.NewGuid().ToString() : String.Empty;
            if(loggingEnabled) {
                Log.Trace(string.Format("Start method GetProductCategorySource from plugin “{0}” with productCategory=\"{1}\" ({2})", plugin.Name, productCategory?.Id, requestId));
            }
            if(productCategory == null) {
                throw new ArgumentNullException(nameof(productCategory));
            }
            var result = ServiceFactory.Instance.ServerEntities.TryGet<ServerServices.IProductCategory>(productCategory.Id);
            // The not-found case is checked before the end log, so a Trace end line always shows a
            // non-null category.
            if(result == null) {
                throw new EntityNotFoundException(productCategory.Id, typeof(IProductCategory));
            }
            if (loggingEnabled) {
                Log.Trace($"End method GetProductCategorySource from plugin “{plugin.Name}” with {result} ({requestId})");
            }
            return result;
        }

        /// <summary>
        /// Lenient product-category lookup. A category missing from ServerEntities gives null
        /// instead of EntityNotFoundException.
        /// </summary>
        internal ServerServices.IProductCategory TryGetProductCategorySource(IProductCategory productCategory) {
            var loggingEnabled = Log.Logger.IsEnabledFor(Level.Trace);
            var requestId = loggingEnabled ? Guid.NewGuid().ToString() : String.Empty;
            if(loggingEnabled) {
                Log.Trace(string.Format("Start method TryGetProductCategorySource from plugin “{0}” with productCategory=\"{1}\" ({2})", plugin.Name, productCategory?.Id, requestId));
            }
            if(productCategory == null) {
                throw new ArgumentNullException(nameof(productCategory));
            }
            var result = ServiceFactory.Instance.ServerEntities.TryGet<ServerServices.IProductCategory>(productCategory.Id);
            if (loggingEnabled) {
                Log.Trace($"End method TryGetProductCategorySource from plugin “{plugin.Name}” with {result} ({requestId})");
            }
            return result;
        }

        /// <summary>
        /// Strict lookup of a product item category. Its Id becomes the key into ServerEntities.
        /// </summary>
        internal ServerServices.IProductItemCategory GetProductItemCategorySource(IProductItemCategory productItemCategory) {
            var loggingEnabled = Log.Logger.IsEnabledFor(Level.Trace);
            var requestId = loggingEnabled ? Guid.NewGuid().ToString() : String.Empty;
            if(loggingEnabled) {
                Log.Trace(string.Format("Start method GetProductItemCategorySource from plugin “{0}” with productItemCategory=\"{1}\" ({2})", plugin.Name, productItemCategory?.Id, requestId));
            }
            if(productItemCategory == null) {
                throw new ArgumentNullException(nameof(productItemCategory));
            }
            var result = ServiceFactory.Instance.ServerEntities.TryGet<ServerServices.IProductItemCategory>(productItemCategory.Id);
            // The exception carries the API type IProductItemCategory, so a failure message names
            // the plugin-facing type rather than the server one.
            if(result == null) {
                throw new EntityNotFoundException(productItemCategory.Id, typeof(IProductItemCategory));
            }
            if (loggingEnabled) {
                Log.Trace($"End method GetProductItemCategorySource from plugin “{plugin.Name}” with {result} ({requestId})");
            }
            return result;
        }

        /// <summary>
        /// Lenient item-category lookup. It differs from GetProductItemCategorySource only by
        /// lacking the null-result check.
        /// </summary>
        internal ServerServices.IProductItemCategory TryGetProductItemCategorySource(IProductItemCategory productItemCategory) {
            var loggingEnabled = Log.Logger.IsEnabledFor(Level.Trace);
            var requestId = loggingEnabled ? Guid.NewGuid().ToString() : String.Empty;
            if(loggingEnabled) {
                Log.Trace(string.Format("Start method TryGetProductItemCategorySource from plugin “{0}” with productItemCategory=\"{1}\" ({2})", plugin.Name, productItemCategory?.Id, requestId));
            }
            if(productItemCategory == null) {
                throw new ArgumentNullException(nameof(productItemCategory));
            }
            var result = ServiceFactory.Instance.ServerEntities.TryGet<ServerServices.IProductItemCategory>(productItemCategory.Id);
            if (loggingEnabled) {
                Log.Trace($"End method TryGetProductItemCategorySource from plugin “{plugin.Name}” with {result} ({requestId})");
            }
            return result;
        }

        /// <summary>
        /// Strict product-scale lookup. It returns the server scale object or throws, and never
        /// returns null.
        /// </summary>
        internal ServerServices.IProductScale GetProductScaleSource(IProductScale productScale) {
            var loggingEnabled = Log.Logger.IsEnabledFor(Level.Trace);
            var requestId = loggingEnabled ? Guid.NewGuid().ToString() : String.Empty;
            if(loggingEnabled) {
                Log.Trace(string.Format("Start method GetProductScaleSource from plugin “{0}” with productScale=\"{1}\" ({2})", plugin.Name, productScale?.Id, requestId));
            }
            if(productScale == null) {
                throw new ArgumentNullException(nameof(productScale));
            }
            var result = ServiceFactory.Instance.ServerEntities.TryGet<ServerServices.IProductScale>(productScale.Id);
            // A scale Id with no server entity is reported through EntityNotFoundException with
            // that Id.
            if(result == null) {
                throw new EntityNotFoundException(productScale.Id, typeof(IProductScale));
            }
            if (loggingEnabled) {
                Log.Trace($"End method GetProductScaleSource from plugin “{plugin.Name}” with {result} ({requestId})");
            }
            return result;
        }

        /// <summary>
        /// Lenient product-scale lookup. A null return means ServerEntities found no scale for the
        /// given Id.
        /// </summary>
        internal ServerServices.IProductScale TryGetProductScaleSource(IProductScale productScale) {
            var loggingEnabled = Log.Logger.IsEnabledFor(Level.Trace);
            var requestId = loggingEnabled ? Guid.NewGuid().ToString() : String.Empty;
            if(loggingEnabled) {
                Log.Trace(string.Format("Start method TryGetProductScaleSource from plugin “{0}” with productScale=\"{1}\" ({2})", plugin.Name, productScale?.Id, requestId));
            }
            // The argument itself must not be null, even in this lenient form, because its Id is
            // read right after.
            if(productScale == null) {
                throw new ArgumentNullException(nameof(productScale));
            }
            var result = ServiceFactory.Instance.ServerEntities.TryGet<ServerServices.IProductScale>(productScale.Id);
            if (loggingEnabled) {
                Log.Trace($"End method TryGetProductScaleSource from plugin “{plugin.Name}” with {result} ({requestId})");
            }
            return result;
        }

        /// <summary>
        /// Strict product-size lookup that follows the shared Get pattern.
        /// </summary>
        internal ServerServices.IProductSize GetProductSizeSource(IProductSize productSize) {
            var loggingEnabled = Log.Logger.IsEnabledFor(Level.Trace);
            var requestId = loggingEnabled ? Guid.NewGuid().ToString() : String.Empty;
            if(loggingEnabled) {
                Log.Trace(string.Format("Start method GetProductSizeSource from plugin “{0}” with productSize=\"{1}\" ({2})", plugin.Name, productSize?.Id, requestId));
            }
            if(productSize == null) {
                throw new ArgumentNullException(nameof(productSize));
            }
            var result = ServiceFactory.Instance.ServerEntities.TryGet<ServerServices.IProductSize>(productSize.Id);
            // A null lookup result stops the call before the end log entry.
            if(result == null) {
                throw new EntityNotFoundException(productSize.Id, typeof(IProductSize));
            }
            if (loggingEnabled) {
                Log.Trace($"End method GetProductSizeSource from plugin “{plugin.Name}” with {result} ({requestId})");
            }
            return result;
        }

        /// <summary>
        /// Lenient product-size lookup. A missing size is returned as null, and the end entry still
        /// shows the call as finished.
        /// </summary>
        internal ServerServices.IProductSize TryGetProductSizeSource(IProductSize productSize) {
            var loggingEnabled = Log.Logger.IsEnabledFor(Level.Trace);
            var requestId = loggingEnabled ? Guid.NewGuid().ToString() : String.Empty;
            if(loggingEnabled) {
                Log.Trace(string.Format("Start method TryGetProductSizeSource from plugin “{0}” with productSize=\"{1}\" ({2})", plugin.Name, productSize?.Id, requestId));
            }
            if(productSize == null) {
                throw new ArgumentNullException(nameof(productSize));
            }
            var result = ServiceFactory.Instance.ServerEntities.TryGet<ServerServices.IProductSize>(productSize.Id);
            if (loggingEnabled) {
                Log.Trace($"End method TryGetProductSizeSource from plugin “{plugin.Name}” with {result} ({requestId})");
            }
            return result;
        }

        /// <summary>
        /// Strict product-tag lookup. It throws ArgumentNullException for a null tag and
        /// EntityNotFoundException when no server tag has its Id.
        /// </summary>
        internal ServerServices.IProductTag GetProductTagSource(IProductTag productTag) {
            var loggingEnabled = Log.Logger.IsEnabledFor(Level.Trace);
            var requestId = loggingEnabled ? Guid.NewGuid().ToString() : String.Empty;
            if(loggingEnabled) {
                Log.Trace(string.Format("Start method GetProductTagSource from plugin “{0}” with productTag=\"{1}\" ({2})", plugin.Name, productTag?.Id, requestId));
            }
            if(productTag == null) {
                throw new ArgumentNullException(nameof(productTag));
            }
            // The lookup is typed by the server tag interface, and the API tag passes only its Id.
            var result = ServiceFactory.Instance.ServerEntities.TryGet<ServerServices.IProductTag>(productTag.Id);
            if(result == null) {
                throw new EntityNotFoundException(productTag.Id, typeof(IProductTag));
            }
            // With Trace on, this end entry shares the requestId of the start entry written
            // earlier in the same call.
            if (loggingEnabled) {
                Log.Trace($"End method GetProductTagSource from plugin “{plugin.Name}” with {result} ({requestId})");
            }
            return result;
        }

    }
}
