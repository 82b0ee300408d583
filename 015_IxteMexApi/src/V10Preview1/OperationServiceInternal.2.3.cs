/*
 * Resolves objects passed in through the preview API (categories, scales, measuring units, sizes,
 * tags, tag groups, compound item templates, removal types, orders, delivery orders and cooking
 * place types) to the backing entities the cash server holds, matching them only by their Id. Each
 * Get method throws EntityNotFoundException when the lookup yields null, while its TryGet twin
 * hands the null back to the caller. Reference data is read from
 * ServiceFactory.Instance.ServerEntities and orders from ServiceFactory.Instance.FrontEntities.
 * The extern alias keeps the preview API assembly apart, so that same-named interfaces from both
 * sides can be written fully qualified.
 */
extern alias IxteMexApiV10Preview1;
using System;

using log4net;

using Brarovo.CashServer.Services;
using IxteMexApiV10Preview1::IxteMex.Api;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Assortment;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Orders;
using IxteMexApiV10Preview1::IxteMex.Api.Exceptions;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.Framework.Common.Log;
using IxteMex.Api.Extensions;

namespace IxteMex.Api.V10Preview1
{
	using IxteMexApiV10Preview1::IxteMex.Api;
	using IxteMexApiV10Preview1::IxteMex.Api.V10Preview1;
    internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal
    {
        /// <summary>
        /// Maps an API product category to the server's category entity with the same Id; use this
        /// where a caller must get a real entity, because a lookup that yields null is turned into
        /// EntityNotFoundException rather than returned.
        /// </summary>
        internal Brarovo.CashServer.Services.Data.IProductItemCategory GetProductItemCategorySource(IxteMex.Api.Data.Assortment.IProductItemCategory productItemCategory)
        {
            // The null-conditional ?.Id lets the trace run before the argument check, so a null
            // argument still logs a start line (ending in an empty Id) and only then throws.
            Log.Trace("Start method GetProductItemCategory with " + productItemCategory?.Id);
            // The argument check comes before the lookup, because productItemCategory.Id would
            // otherwise throw NullReferenceException instead of the clearer ArgumentNullException.
            if ( productItemCategory == null )
                throw new ArgumentNullException(nameof(productItemCategory));
            // Only the Id links the two sides: the API object's own fields are never read, so a
            // stale or foreign wrapper whose Id matches still resolves to the current server
            // entity.
            var source = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IProductItemCategory>(productItemCategory.Id);
            // The exception names the API interface type rather than the server type, so the error
            // is reported in the caller's terms.
            if ( source == null )
                throw new EntityNotFoundException(productItemCategory.Id, typeof(IxteMex.Api.Data.Assortment.IProductItemCategory));
            Log.Trace("End method GetProductItemCategory with " + source);
            return source;
        }

        /// <summary>
        /// Same lookup as GetProductItemCategorySource but without the not-found check, so a null
        /// from ServerEntities.TryGet reaches the caller; a null argument still throws, so only a
        /// missing entity is allowed to pass through as null.
        /// </summary>
        internal Brarovo.CashServer.Services.Data.IProductItemCategory TryGetProductItemCategorySource(IxteMex.Api.Data.Assortment.IProductItemCategory productItemCategory)
        {
            Log.Trace("Start method TryGetProductItemCategory with " + productItemCategory?.Id);
            if ( productItemCategory == null )
                throw new ArgumentNullException(nameof(productItemCategory));
            // When nothing matches, source is whatever TryGet yields (null as treated by the Get
            // twin), and the end trace then logs the text with nothing appended.
            var source = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IProductItemCategory>(productItemCategory.Id);
            Log.Trace("End method TryGetProductItemCategory with " + source);
            return source;
        }

        /// <summary>
        /// Same Id-based lookup for scales, with the strict not-found rule; pair it with
        /// TryGetProductScaleSource where absence is an expected outcome.
        /// </summary>
        internal Brarovo.CashServer.Services.Data.IProductScale GetProductScaleSource(IxteMex.Api.Data.Assortment.IProductScale productScale)
        {
            Log.Trace("Start method GetProductScale with " + productScale?.Id);
            if ( productScale == null )
                throw new ArgumentNullException(nameof(productScale));
            var source = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IProductScale>(productScale.Id);
            if ( source == null )
                throw new EntityNotFoundException(productScale.Id, typeof(IxteMex.Api.Data.Assortment.IProductScale));
            Log.Trace("End method GetProductScale with " + source);
            return source;
        }

        internal Brarovo.CashServer.Services.Data.IProductScale TryGetProductScaleSource(IxteMex.Api.Data.Assortment.IProductScale productScale)
        {
            Log.Trace("Start method TryGetProductScale with " + productScale?.Id);
            if ( productScale == null )
                throw new ArgumentNullException(nameof(productScale));
            var source = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IProductScale>(productScale.Id);
            Log.Trace("End method TryGetProductScale with " + source);
            return source;
        }

        /// <summary>
        /// Resolves a measuring unit by Id against ServerEntities; the trace names say
        /// GetMeasuringUnit without the Source suffix, so search logs by that shorter name.
        /// </summary>
        internal Brarovo.CashServer.Services.Data.IMeasuringUnit GetMeasuringUnitSource(IxteMex.Api.Data.Assortment.IMeasuringUnit measuringUnit)
        {
            Log.Trace("Start method GetMeasuringUnit with " + measuringUnit?.Id);
            if ( measuringUnit == null )
                throw new ArgumentNullException(nameof(measuringUnit));
            var source = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IMeasuringUnit>(measuringUnit.Id);
            if ( source == null )
                throw new EntityNotFoundException(measuringUnit.Id, typeof(IxteMex.Api.Data.Assortment.IMeasuringUnit));
            Log.Trace("End method GetMeasuringUnit with " + source);
            return source;
        }

        internal Brarovo.CashServer.Services.Data.IMeasuringUnit TryGetMeasuringUnitSource(IxteMex.Api.Data.Assortment.IMeasuringUnit measuringUnit)
        {
            Log.Trace("Start method TryGetMeasuringUnit with " + measuringUnit?.Id);
            if ( measuringUnit == null )
                throw new ArgumentNullException(nameof(measuringUnit));
            var source = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IMeasuringUnit>(measuringUnit.Id);
            Log.Trace("End method TryGetMeasuringUnit with " + source);
            return source;
        }

        /// <summary>
        /// Strict lookup for product sizes; like the other Get methods it never returns null, so
        /// callers need no null check on its result.
        /// </summary>
        internal Brarovo.CashServer.Services.Data.IProductSize GetProductSizeSource(IxteMex.Api.Data.Assortment.IProductSize productSize)
        {
            Log.Trace("Start method GetProductSize with " + productSize?.Id);
            if ( productSize == null )
                throw new ArgumentNullException(nameof(productSize));
            var source = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IProductSize>(productSize.Id);
            if ( source == null )
                throw new EntityNotFoundException(productSize.Id, typeof(IxteMex.Api.Data.Assortment.IProductSize));
            Log.Trace("End method GetProductSize with " + source);
            return source;
        }

        internal Brarovo.CashServer.Services.Data.IProductSize TryGetProductSizeSource(IxteMex.Api.Data.Assortment.IProductSize productSize)
        {
            Log.Trace("Start method TryGetProductSize with " + productSize?.Id);
            if ( productSize == null )
                throw new ArgumentNullException(nameof(productSize));
            var source = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IProductSize>(productSize.Id);
            Log.Trace("End method TryGetProductSize with " + source);
            return source;
        }

        /// <summary>
        /// Strict lookup for product tags, using the same ServerEntities store and the same Id
        /// matching as the category and scale methods above.
        /// </summary>
        internal Brarovo.CashServer.Services.Data.IProductTag GetProductTagSource(IxteMex.Api.Data.Assortment.IProductTag productTag)
        {
            Log.Trace("Start method GetProductTag with " + productTag?.Id);
            if ( productTag == null )
                throw new ArgumentNullException(nameof(productTag));
            var source = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IProductTag>(productTag.Id);
            if ( source == null )
                throw new EntityNotFoundException(productTag.Id, typeof(IxteMex.Api.Data.Assortment.IProductTag));
            Log.Trace("End method GetProductTag with " + source);
            return source;
        }

        internal Brarovo.CashServer.Services.Data.IProductTag TryGetProductTagSource(IxteMex.Api.Data.Assortment.IProductTag productTag)
        {
            Log.Trace("Start method TryGetProductTag with " + productTag?.Id);
            if ( productTag == null )
                throw new ArgumentNullException(nameof(productTag));
            var source = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IProductTag>(productTag.Id);
            Log.Trace("End method TryGetProductTag with " + source);
            return source;
        }

        /// <summary>
        /// Strict lookup for tag groups; a group and its tags are resolved separately, so finding
        /// one says nothing about whether the other exists.
        /// </summary>
        internal Brarovo.CashServer.Services.Data.IProductTagGroup GetProductTagGroupSource(IxteMex.Api.Data.Assortment.IProductTagGroup productTagGroup)
        {
            Log.Trace("Start method GetProductTagGroup with " + productTagGroup?.Id);
            if ( productTagGroup == null )
                throw new ArgumentNullException(nameof(productTagGroup));
            var source = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IProductTagGroup>(productTagGroup.Id);
            if ( source == null )
                throw new EntityNotFoundException(productTagGroup.Id, typeof(IxteMex.Api.Data.Assortment.IProductTagGroup));
            Log.Trace("End method GetProductTagGroup with " + source);
            return source;
        }

        internal Brarovo.CashServer.Services.Data.IProductTagGroup TryGetProductTagGroupSource(IxteMex.Api.Data.Assortment.IProductTagGroup productTagGroup)
        {
            Log.Trace("Start method TryGetProductTagGroup with " + productTagGroup?.Id);
            if ( productTagGroup == null )
                throw new ArgumentNullException(nameof(productTagGroup));
            var source = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IProductTagGroup>(productTagGroup.Id);
            Log.Trace("End method TryGetProductTagGroup with " + source);
            return source;
        }

        /// <summary>
        /// Here the API and server types do not share a name: a compound item template is resolved
        /// to the server's IModifierSchema with the same Id.
        /// </summary>
        internal IModifierSchema GetCompoundItemTemplateSource(ICompoundItemTemplate compoundItemTemplate)
        {
            Log.Trace("Start method GetCompoundItemTemplate with " + compoundItemTemplate?.Id);
            if ( compoundItemTemplate == null )
                throw new ArgumentNullException(nameof(compoundItemTemplate));
            // TryGet is asked for IModifierSchema, so an entity stored under that Id but of
            // another type is not returned and ends in the not-found path below.
            var source = ServiceFactory.Instance.ServerEntities.TryGet<IModifierSchema>(compoundItemTemplate.Id);
            // The error reports ICompoundItemTemplate, the API-side name, even though the lookup
            // was for IModifierSchema.
            if ( source == null )
                throw new EntityNotFoundException(compoundItemTemplate.Id, typeof(ICompoundItemTemplate));
            Log.Trace("End method GetCompoundItemTemplate with " + source);
            return source;
        }

        internal IModifierSchema TryGetCompoundItemTemplateSource(ICompoundItemTemplate compoundItemTemplate)
        {
            Log.Trace("Start method TryGetCompoundItemTemplate with " + compoundItemTemplate?.Id);
            if ( compoundItemTemplate == null )
                throw new ArgumentNullException(nameof(compoundItemTemplate));
            var source = ServiceFactory.Instance.ServerEntities.TryGet<IModifierSchema>(compoundItemTemplate.Id);
            Log.Trace("End method TryGetCompoundItemTemplate with " + source);
            return source;
        }

        /// <summary>
        /// Removal types come from the Orders part of the API but are still read from
        /// ServerEntities, like the assortment entities above.
        /// </summary>
        internal Brarovo.CashServer.Services.Data.IRemovalType GetRemovalTypeSource(IxteMex.Api.Data.Orders.IRemovalType removalType)
        {
            Log.Trace("Start method GetRemovalType with " + removalType?.Id);
            if ( removalType == null )
                throw new ArgumentNullException(nameof(removalType));
            var source = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IRemovalType>(removalType.Id);
            if ( source == null )
                throw new EntityNotFoundException(removalType.Id, typeof(IxteMex.Api.Data.Orders.IRemovalType));
            Log.Trace("End method GetRemovalType with " + source);
            return source;
        }

        internal Brarovo.CashServer.Services.Data.IRemovalType TryGetRemovalTypeSource(IxteMex.Api.Data.Orders.IRemovalType removalType)
        {
            Log.Trace("Start method TryGetRemovalType with " + removalType?.Id);
            if ( removalType == null )
                throw new ArgumentNullException(nameof(removalType));
            var source = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IRemovalType>(removalType.Id);
            Log.Trace("End method TryGetRemovalType with " + source);
            return source;
        }

        /// <summary>
        /// Orders are resolved from FrontEntities, not ServerEntities, so an order Id is never
        /// looked up in the store that holds the reference data above.
        /// </summary>
        internal IBaseOrderEntity GetOrderSource(IOrder order)
        {
            Log.Trace("Start method GetOrder with " + order?.Id);
            if ( order == null )
                throw new ArgumentNullException(nameof(order));
            // The requested type is IBaseOrderEntity, the general order type, so any order entity
            // stored under this Id is accepted, delivery orders included where they share that
            // type.
            var source = ServiceFactory.Instance.FrontEntities.TryGet<IBaseOrderEntity>(order.Id);
            if ( source == null )
                throw new EntityNotFoundException(order.Id, typeof(IOrder));
            Log.Trace("End method GetOrder with " + source);
            return source;
        }

        /// <summary>
        /// Lenient twin of GetOrderSource; it gives back null for an unknown order Id but still
        /// throws on a null argument.
        /// </summary>
        internal IBaseOrderEntity TryGetOrderSource(IOrder order)
        {
            Log.Trace("Start method TryGetOrder with " + order?.Id);
            if ( order == null )
                throw new ArgumentNullException(nameof(order));
            var source = ServiceFactory.Instance.FrontEntities.TryGet<IBaseOrderEntity>(order.Id);
            Log.Trace("End method TryGetOrder with " + source);
            return source;
        }

        /// <summary>
        /// Delivery orders are also read from FrontEntities but typed as IDeliveryOrderEntity, so
        /// an order Id that belongs to an entity of another type is reported as not found here even
        /// if GetOrderSource would find it.
        /// </summary>
        internal IDeliveryOrderEntity GetDeliveryOrderSource(IDeliveryOrder deliveryOrder)
        {
            Log.Trace("Start method GetDeliveryOrder with " + deliveryOrder?.Id);
            if ( deliveryOrder == null )
                throw new ArgumentNullException(nameof(deliveryOrder));
            // The requested type narrows the match, so the same Id can succeed in GetOrderSource
            // and fail here.
            var source = ServiceFactory.Instance.FrontEntities.TryGet<IDeliveryOrderEntity>(deliveryOrder.Id);
            if ( source == null )
                throw new EntityNotFoundException(deliveryOrder.Id, typeof(IDeliveryOrder));
            Log.Trace("End method GetDeliveryOrder with " + source);
            return source;
        }

        internal IDeliveryOrderEntity TryGetDeliveryOrderSource(IDeliveryOrder deliveryOrder)
        {
            Log.Trace("Start method TryGetDeliveryOrder with " + deliveryOrder?.Id);
            if ( deliveryOrder == null )
                throw new ArgumentNullException(nameof(deliveryOrder));
            var source = ServiceFactory.Instance.FrontEntities.TryGet<IDeliveryOrderEntity>(deliveryOrder.Id);
            Log.Trace("End method TryGetDeliveryOrder with " + source);
            return source;
        }

        /// <summary>
        /// Resolves a cooking place type by Id against ServerEntities with the strict not-found
        /// rule.
        /// </summary>
        internal Brarovo.CashServer.Services.Data.ICookingPlaceType GetCookingPlaceTypeSource(IxteMex.Api.Data.Orders.ICookingPlaceType cookingPlaceType)
        {
            Log.Trace("Start method GetCookingPlaceType with " + cookingPlaceType?.Id);
            if ( cookingPlaceType == null )
                throw new ArgumentNullException(nameof(cookingPlaceType));
            // As in the other reference-data lookups, the store is ServerEntities, not
            // FrontEntities, even though the API type sits with the Orders types.
            var source = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.ICookingPlaceType>(cookingPlaceType.Id);
            if ( source == null )
                throw new EntityNotFoundException(cookingPlaceType.Id, typeof(IxteMex.Api.Data.Orders.ICookingPlaceType));
            // The end trace is written only on success, so a start line with no end line in the
            // log marks a call that threw.
            Log.Trace("End method GetCookingPlaceType with " + source);
            return source;
        }
    }
}
