/*
 * Maps API-side assortment and order objects to the matching entities held by the cash server,
 * using only each object's Id as the key. Each lookup logs a trace line on entry, rejects a null
 * argument with ArgumentNullException, then asks ServiceFactory.Instance for the entity, and logs
 * the result on exit. Most kinds come in pairs: the Get variant throws EntityNotFoundException
 * when the lookup yields null, and the TryGet variant hands the null back to the caller.
 * Assortment and removal-type entities come from ServerEntities, while orders come from
 * FrontEntities. No state is kept between calls, so the methods can be called in any order.
 */
#region

using System;

using log4net;

using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.Framework.Common.Log;
using IxteMex.Api.Data.Common;
using IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;

#endregion

namespace IxteMex.Api.V10 {
    internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal {
        /// <summary>
        /// Resolves an API product to its server product by Id. It is a Try variant, so a missing
        /// product comes back as null rather than an exception, and callers must check the result
        /// before using it.
        /// </summary>
        internal IProduct TryGetProductSource(Api.Data.Assortment.IProduct product) {
            // This trace is written before the null check. With a null product the Id expression
            // is null and the message ends empty, so the log still records the failed call before
            // the exception below.
            Log.Trace($"Start method TryGetProduct with {product?.Id}");
            if(product == null) {
                throw new ArgumentNullException(nameof(product));
            }

            // The unqualified return type here is the server-side interface from the imported
            // namespaces. The parameter is spelled Api.Data.Assortment.IProduct to keep it apart
            // from this type of the same name. The lookup is keyed only by Id, and no other field
            // of the API object is read.
            var server = ServiceFactory.Instance.ServerEntities.TryGet<IProduct>(product.Id);

            // Interpolating the result calls its ToString. A null result prints as an empty
            // string, so a not-found lookup shows as "with " followed by nothing.
            Log.Trace($"End method TryGetProduct with {server}");

            return server;
        }

        /// <summary>
        /// Strict counterpart of TryGetProductGroupSource. It makes the same lookup but never
        /// returns null.
        /// </summary>
        internal IProductGroup GetProductGroupSource(Api.Data.Assortment.IProductGroup productGroup) {
            Log.Trace($"Start method GetProductGroup with {productGroup?.Id}");
            if(productGroup == null) {
                throw new ArgumentNullException(nameof(productGroup));
            }

            // The null-coalescing throw turns a missing entity into EntityNotFoundException
            // carrying the requested Id and the API interface type, not the server type. The end
            // trace below is skipped in that case.
            var server = ServiceFactory.Instance.ServerEntities.TryGet<IProductGroup>(productGroup.Id)
                ?? throw new EntityNotFoundException(productGroup.Id, typeof(Api.Data.Assortment.IProductGroup));

            Log.Trace($"End method GetProductGroup with {server}");

            return server;
        }

        /// <summary>
        /// Same steps as GetProductGroupSource, except that a missing group is returned as null.
        /// </summary>
        internal IProductGroup TryGetProductGroupSource(Api.Data.Assortment.IProductGroup productGroup) {
            Log.Trace($"Start method TryGetProductGroup with {productGroup?.Id}");
            if(productGroup == null) {
                throw new ArgumentNullException(nameof(productGroup));
            }

            // No fallback here, so whatever TryGet yields for an unknown Id, including null, goes
            // straight to the caller.
            var server = ServiceFactory.Instance.ServerEntities.TryGet<IProductGroup>(productGroup.Id);

            Log.Trace($"End method TryGetProductGroup with {server}");

            return server;
        }

        /// <summary>
        /// Resolves an API product category to its server entity. It throws if the Id is not found.
        /// </summary>
        internal IProductCategory GetProductCategorySource(Api.Data.Assortment.IProductCategory productCategory) {
            Log.Trace($"Start method GetProductCategory with {productCategory?.Id}");
            if(productCategory == null) {
                throw new ArgumentNullException(nameof(productCategory));
            }

            // The exception reports the API category type, so error messages name the type the
            // caller passed in.
            var server = ServiceFactory.Instance.ServerEntities.TryGet<IProductCategory>(productCategory.Id)
                         ?? throw new EntityNotFoundException(productCategory.Id, typeof(Api.Data.Assortment.IProductCategory));

            Log.Trace($"End method GetProductCategory with {server}");

            return server;
        }

        /// <summary>
        /// Null-returning form of GetProductCategorySource. Its argument check is the same, so a
        /// null input still throws.
        /// </summary>
        internal IProductCategory TryGetProductCategorySource(Api.Data.Assortment.IProductCategory productCategory) {
            Log.Trace($"Start method TryGetProductCategory with {productCategory?.Id}");
            if(productCategory == null) {
                throw new ArgumentNullException(nameof(productCategory));
            }

            var server = ServiceFactory.Instance.ServerEntities.TryGet<IProductCategory>(productCategory.Id);

            Log.Trace($"End method TryGetProductCategory with {server}");

            return server;
        }

        /// <summary>
        /// Resolves an API product item category by Id. It throws EntityNotFoundException when the
        /// server has no such entity.
        /// </summary>
        internal IProductItemCategory GetProductItemCategorySource(Api.Data.Assortment.IProductItemCategory productItemCategory) {
            Log.Trace($"Start method GetProductItemCategory with {productItemCategory?.Id}");
            if(productItemCategory == null) {
                throw new ArgumentNullException(nameof(productItemCategory));
            }

            // As in the other Get variants, the exception fires before the end trace, so a failed
            // lookup leaves only the start trace in the log.
            var server = ServiceFactory.Instance.ServerEntities.TryGet<IProductItemCategory>(productItemCategory.Id)
                         ?? throw new EntityNotFoundException(productItemCategory.Id, typeof(Api.Data.Assortment.IProductItemCategory));

            Log.Trace($"End method GetProductItemCategory with {server}");

            return server;
        }

        /// <summary>
        /// Returns null for an unknown item category instead of throwing.
        /// </summary>
        internal IProductItemCategory TryGetProductItemCategorySource(Api.Data.Assortment.IProductItemCategory productItemCategory) {
            Log.Trace($"Start method TryGetProductItemCategory with {productItemCategory?.Id}");
            if(productItemCategory == null) {
                throw new ArgumentNullException(nameof(productItemCategory));
            }

            var server = ServiceFactory.Instance.ServerEntities.TryGet<IProductItemCategory>(productItemCategory.Id);

            Log.Trace($"End method TryGetProductItemCategory with {server}");

            return server;
        }

        /// <summary>
        /// Resolves an API product scale to the server scale with the same Id. A missing scale
        /// raises EntityNotFoundException.
        /// </summary>
        internal IProductScale GetProductScaleSource(Api.Data.Assortment.IProductScale productScale) {
            Log.Trace($"Start method GetProductScale with {productScale?.Id}");
            if(productScale == null) {
                throw new ArgumentNullException(nameof(productScale));
            }

            var server = ServiceFactory.Instance.ServerEntities.TryGet<IProductScale>(productScale.Id)
                         ?? throw new EntityNotFoundException(productScale.Id, typeof(Api.Data.Assortment.IProductScale));

            Log.Trace($"End method GetProductScale with {server}");

            return server;
        }

        /// <summary>
        /// Null-returning lookup for product scales. It follows the same steps as the other Try
        /// variants.
        /// </summary>
        internal IProductScale TryGetProductScaleSource(Api.Data.Assortment.IProductScale productScale) {
            Log.Trace($"Start method TryGetProductScale with {productScale?.Id}");
            if(productScale == null) {
                throw new ArgumentNullException(nameof(productScale));
            }

            var server = ServiceFactory.Instance.ServerEntities.TryGet<IProductScale>(productScale.Id);

            Log.Trace($"End method TryGetProductScale with {server}");

            return server;
        }
        /// <summary>
        /// Resolves an API measuring unit by Id. It throws if the server has no unit with that Id.
        /// </summary>
        internal IMeasuringUnit GetMeasuringUnitSource(Api.Data.Assortment.IMeasuringUnit measuringUnit) {
            Log.Trace($"Start method GetMeasuringUnit with {measuringUnit?.Id}");
            if(measuringUnit == null) {
                throw new ArgumentNullException(nameof(measuringUnit));
            }

            var server = ServiceFactory.Instance.ServerEntities.TryGet<IMeasuringUnit>(measuringUnit.Id)
                         ?? throw new EntityNotFoundException(measuringUnit.Id, typeof(Api.Data.Assortment.IMeasuringUnit));

            Log.Trace($"End method GetMeasuringUnit with {server}");

            return server;
        }

        /// <summary>
        /// Try form of the measuring-unit lookup, so the caller handles a null result.
        /// </summary>
        internal IMeasuringUnit TryGetMeasuringUnitSource(Api.Data.Assortment.IMeasuringUnit measuringUnit) {
            Log.Trace($"Start method TryGetMeasuringUnit with {measuringUnit?.Id}");
            if(measuringUnit == null) {
                throw new ArgumentNullException(nameof(measuringUnit));
            }

            var server = ServiceFactory.Instance.ServerEntities.TryGet<IMeasuringUnit>(measuringUnit.Id);

            Log.Trace($"End method TryGetMeasuringUnit with {server}");

            return server;
        }
        /// <summary>
        /// Resolves an API product size to its server entity. An unknown Id throws
        /// EntityNotFoundException.
        /// </summary>
        internal IProductSize GetProductSizeSource(Api.Data.Assortment.IProductSize productSize) {
            Log.Trace($"Start method GetProductSize with {productSize?.Id}");
            if(productSize == null) {
                throw new ArgumentNullException(nameof(productSize));
            }

            var server = ServiceFactory.Instance.ServerEntities.TryGet<IProductSize>(productSize.Id)
                         ?? throw new EntityNotFoundException(productSize.Id, typeof(Api.Data.Assortment.IProductSize));

            Log.Trace($"End method GetProductSize with {server}");

            return server;
        }

        /// <summary>
        /// Returns the server product size, or the null from TryGet when none matches.
        /// </summary>
        internal IProductSize TryGetProductSizeSource(Api.Data.Assortment.IProductSize productSize) {
            Log.Trace($"Start method TryGetProductSize with {productSize?.Id}");
            if(productSize == null) {
                throw new ArgumentNullException(nameof(productSize));
            }

            var server = ServiceFactory.Instance.ServerEntities.TryGet<IProductSize>(productSize.Id);

            Log.Trace($"End method TryGetProductSize with {server}");

            return server;
        }

        /// <summary>
        /// Resolves an API product tag by Id. It throws when the tag is not found.
        /// </summary>
        internal IProductTag GetProductTagSource(Api.Data.Assortment.IProductTag productTag) {
            Log.Trace($"Start method GetProductTag with {productTag?.Id}");
            if(productTag == null) {
                throw new ArgumentNullException(nameof(productTag));
            }

            var server = ServiceFactory.Instance.ServerEntities.TryGet<IProductTag>(productTag.Id)
                         ?? throw new EntityNotFoundException(productTag.Id, typeof(Api.Data.Assortment.IProductTag));

            Log.Trace($"End method GetProductTag with {server}");

            return server;
        }

        /// <summary>
        /// Null-returning tag lookup with the same argument check as GetProductTagSource.
        /// </summary>
        internal IProductTag TryGetProductTagSource(Api.Data.Assortment.IProductTag productTag) {
            Log.Trace($"Start method TryGetProductTag with {productTag?.Id}");
            if(productTag == null) {
                throw new ArgumentNullException(nameof(productTag));
            }

            var server = ServiceFactory.Instance.ServerEntities.TryGet<IProductTag>(productTag.Id);

            Log.Trace($"End method TryGetProductTag with {server}");

            return server;
        }

        /// <summary>
        /// Resolves an API product tag group by Id. A missing group raises EntityNotFoundException.
        /// </summary>
        internal IProductTagGroup GetProductTagGroupSource(Api.Data.Assortment.IProductTagGroup productTagGroup) {
            Log.Trace($"Start method GetProductTagGroup with {productTagGroup?.Id}");
            if(productTagGroup == null) {
                throw new ArgumentNullException(nameof(productTagGroup));
            }

            var server = ServiceFactory.Instance.ServerEntities.TryGet<IProductTagGroup>(productTagGroup.Id)
                         ?? throw new EntityNotFoundException(productTagGroup.Id, typeof(Api.Data.Assortment.IProductTagGroup));

            Log.Trace($"End method GetProductTagGroup with {server}");

            return server;
        }

        /// <summary>
        /// Try form of the tag-group lookup, so an unknown Id yields the null from TryGet.
        /// </summary>
        internal IProductTagGroup TryGetProductTagGroupSource(Api.Data.Assortment.IProductTagGroup productTagGroup) {
            Log.Trace($"Start method TryGetProductTagGroup with {productTagGroup?.Id}");
            if(productTagGroup == null) {
                throw new ArgumentNullException(nameof(productTagGroup));
            }

            var server = ServiceFactory.Instance.ServerEntities.TryGet<IProductTagGroup>(productTagGroup.Id);

            Log.Trace($"End method TryGetProductTagGroup with {server}");

            return server;
        }

        /// <summary>
        /// The API and server names differ here. An API compound item template is looked up as a
        /// server IModifierSchema under the same Id.
        /// </summary>
        internal IModifierSchema GetCompoundItemTemplateSource(Api.Data.Assortment.ICompoundItemTemplate compoundItemTemplate) {
            Log.Trace($"Start method GetCompoundItemTemplate with {compoundItemTemplate?.Id}");
            if(compoundItemTemplate == null) {
                throw new ArgumentNullException(nameof(compoundItemTemplate));
            }

            // The entity is fetched as IModifierSchema, but the exception names
            // ICompoundItemTemplate. A not-found error therefore shows the API-side type, not the
            // server type it was searched as.
            var server = ServiceFactory.Instance.ServerEntities.TryGet<IModifierSchema>(compoundItemTemplate.Id)
                         ?? throw new EntityNotFoundException(compoundItemTemplate.Id, typeof(Api.Data.Assortment.ICompoundItemTemplate));

            Log.Trace($"End method GetCompoundItemTemplate with {server}");

            return server;
        }

        /// <summary>
        /// Null-returning form of the compound item template lookup, which also resolves to
        /// IModifierSchema.
        /// </summary>
        internal IModifierSchema TryGetCompoundItemTemplateSource(Api.Data.Assortment.ICompoundItemTemplate compoundItemTemplate) {
            Log.Trace($"Start method TryGetCompoundItemTemplate with {compoundItemTemplate?.Id}");
            if(compoundItemTemplate == null) {
                throw new ArgumentNullException(nameof(compoundItemTemplate));
            }

            var server = ServiceFactory.Instance.ServerEntities.TryGet<IModifierSchema>(compoundItemTemplate.Id);

            Log.Trace($"End method TryGetCompoundItemTemplate with {server}");

            return server;
        }

        /// <summary>
        /// The argument type here comes from Api.Data.Orders, not the assortment namespace, but the
        /// lookup still goes through ServerEntities.
        /// </summary>
        internal IRemovalType GetRemovalTypeSource(Api.Data.Orders.IRemovalType removalType) {
            Log.Trace($"Start method GetRemovalType with {removalType?.Id}");
            if(removalType == null) {
                throw new ArgumentNullException(nameof(removalType));
            }

            var server = ServiceFactory.Instance.ServerEntities.TryGet<IRemovalType>(removalType.Id)
                         ?? throw new EntityNotFoundException(removalType.Id, typeof(Api.Data.Orders.IRemovalType));

            Log.Trace($"End method GetRemovalType with {server}");

            return server;
        }

        /// <summary>
        /// Try form of the removal-type lookup, so the caller handles a null result.
        /// </summary>
        internal IRemovalType TryGetRemovalTypeSource(Api.Data.Orders.IRemovalType removalType) {
            Log.Trace($"Start method TryGetRemovalType with {removalType?.Id}");
            if(removalType == null) {
                throw new ArgumentNullException(nameof(removalType));
            }

            var server = ServiceFactory.Instance.ServerEntities.TryGet<IRemovalType>(removalType.Id);

            Log.Trace($"End method TryGetRemovalType with {server}");

            return server;
        }

        /// <summary>
        /// This is the only lookup here that reads FrontEntities instead of ServerEntities. It
        /// returns the order as the broader IBaseOrderEntity type.
        /// </summary>
        internal IBaseOrderEntity GetOrderSource(Api.Data.Orders.IOrder order) {
            Log.Trace($"Start method GetOrder with {order?.Id}");
            if(order == null) {
                throw new ArgumentNullException(nameof(order));
            }

            // A missing order throws EntityNotFoundException tagged with the API IOrder type, so a
            // null order is never returned.
            var server = ServiceFactory.Instance.FrontEntities.TryGet<IBaseOrderEntity>(order.Id)
                         ?? throw new EntityNotFoundException(order.Id, typeof(Api.Data.Orders.IOrder));

            Log.Trace($"End method GetOrder with {server}");

            // Callers get the base order entity and must narrow it themselves if they need a more
            // specific order type.
            return server;
        }
    }
}
