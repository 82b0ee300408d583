extern alias IxteMexApiV9;
using System;
using AdvancedRpcLib;
using IxteMexApiV9::IxteMex.Api.Data.Assortment;
using IxteMexApiV9::IxteMex.Api.Data.Orders;
using IxteMexApiV9::IxteMex.Api.Data.Security;
using IxteMexApiV9::IxteMex.Api.Exceptions;
using Brarovo.Framework.Common.Log;
using IDiscountCard = IxteMexApiV9::IxteMex.Api.Data.Orders.IDiscountCard;
using IxteMexApiV9::IxteMex.Api.V9;

namespace IxteMex.Api.V9 {
    internal sealed partial class OperationServiceInternal : IxteMex.Api.Extensions.DisconnectableMarshalByRefObject,
        IOperationServiceInternal {
#if REPEAT_OF_OperationServiceInternal_GetMeasuringUnitSource // a repeat: OperationServiceInternal.GetMeasuringUnitSource is built in OperationServiceInternal.MeasuringUnitAndProductSizeSources.cs
        /// <summary>
        /// Strict lookup: maps the plugin-side unit to the cash server entity with the same Id and
        /// throws EntityNotFoundException when none is registered, so callers never get null back.
        /// </summary>
        internal Brarovo.CashServer.Services.Data.IMeasuringUnit GetMeasuringUnitSource(IMeasuringUnit measuringUnit) {
            Log.Trace("Start method GetMeasuringUnit with " + measuringUnit);

            // A null reference is a caller error in both the strict and the Try variants; only a
            // missing entity yields null, and only in the Try variants.
            if (ReferenceEquals(measuringUnit, null)) {
                throw new ArgumentNullException("measuringUnit");
            }

            // The exception carries the plugin-side interface type, not the server type, so the
            // error names the type the plugin caller passed in.
            var result = Brarovo.CashServer.Services.ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IMeasuringUnit>(measuringUnit.Id)
                ?? throw new EntityNotFoundException(measuringUnit.Id, typeof(IMeasuringUnit));

            // Trace lines use the "Get..." name without the "Source" suffix; log filters built on
            // those names must match that spelling.
            Log.Trace("End method GetMeasuringUnit with " + result);
            return result;
        }
#endif

#if REPEAT_OF_OperationServiceInternal_TryGetMeasuringUnitSource // a repeat: OperationServiceInternal.TryGetMeasuringUnitSource is built in OperationServiceInternal.MeasuringUnitAndProductSizeSources.cs
        /// <summary>
        /// Lenient lookup: same Id-based resolution as the strict variant, but a missing entity
        /// comes back as null and is logged as an empty value in the end trace.
        /// </summary>
        internal Brarovo.CashServer.Services.Data.IMeasuringUnit TryGetMeasuringUnitSource(IMeasuringUnit measuringUnit) {
            Log.Trace("Start method TryGetMeasuringUnit with " + measuringUnit);

            if (ReferenceEquals(measuringUnit, null)) {
                throw new ArgumentNullException("measuringUnit");
            }

            // Callers must null-check the result; this is the only difference from
            // GetMeasuringUnitSource.
            var result = Brarovo.CashServer.Services.ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IMeasuringUnit>(measuringUnit.Id);

            Log.Trace("End method TryGetMeasuringUnit with " + result);

            return result;
        }
#endif

#if REPEAT_OF_OperationServiceInternal_GetProductSizeSource // a repeat: OperationServiceInternal.GetProductSizeSource is built in OperationServiceInternal.StornoPastOrderItemsAndKitchenStatus.cs
        /// <summary>
        /// Resolves a product size by Id from the server entity store; throws when the Id is
        /// unknown.
        /// </summary>
        internal Brarovo.CashServer.Services.Data.IProductSize GetProductSizeSource(IProductSize productSize) {
            Log.Trace("Start method GetProductSize with " + productSize);

            if (ReferenceEquals(productSize, null)) {
                throw new ArgumentNullException("productSize");
            }

            var result = Brarovo.CashServer.Services.ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IProductSize>(productSize.Id)
                ?? throw new EntityNotFoundException(productSize.Id, typeof(IProductSize));

            Log.Trace("End method GetProductSize with " + result);
            return result;
        }
#endif

#if REPEAT_OF_OperationServiceInternal_TryGetProductSizeSource // a repeat: OperationServiceInternal.TryGetProductSizeSource is built in OperationServiceInternal.MeasuringUnitAndProductSizeSources.cs
        /// <summary>
        /// Returns null instead of throwing when the size Id is not in the server entity store.
        /// </summary>
        internal Brarovo.CashServer.Services.Data.IProductSize TryGetProductSizeSource(IProductSize productSize) {
            Log.Trace("Start method TryGetProductSize with " + productSize);

            if (ReferenceEquals(productSize, null)) {
                throw new ArgumentNullException("productSize");
            }

            var result = Brarovo.CashServer.Services.ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IProductSize>(productSize.Id);

            Log.Trace("End method TryGetProductSize with " + result);

            return result;
        }
#endif

#if REPEAT_OF_OperationServiceInternal_GetProductTagSource // a repeat: OperationServiceInternal.GetProductTagSource is built in OperationServiceInternal.MeasuringUnitAndProductSizeSources.cs
        /// <summary>
        /// Resolves a product tag by Id; the strict variant fails with the plugin-side IProductTag
        /// type in the exception.
        /// </summary>
        internal Brarovo.CashServer.Services.Data.IProductTag GetProductTagSource(IProductTag productTag) {
            Log.Trace("Start method GetProductTag with " + productTag);

            if (ReferenceEquals(productTag, null)) {
                throw new ArgumentNullException("productTag");
            }

            var result = Brarovo.CashServer.Services.ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IProductTag>(productTag.Id)
                ?? throw new EntityNotFoundException(productTag.Id, typeof(IProductTag));

            Log.Trace("End method GetProductTag with " + result);
            return result;
        }
#endif

        internal Brarovo.CashServer.Services.Data.IProductTag TryGetProductTagSource(IProductTag productTag) {
            Log.Trace("Start method TryGetProductTag with " + productTag);

            if (ReferenceEquals(productTag, null)) {
                throw new ArgumentNullException("productTag");
            }

            var result = Brarovo.CashServer.Services.ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IProductTag>(productTag.Id);

            Log.Trace("End method TryGetProductTag with " + result);

            return result;
        }

        /// <summary>
        /// Tag groups are resolved separately from tags; a tag's Id must not be passed here, since
        /// the typed lookup asks for IProductTagGroup.
        /// </summary>
        internal Brarovo.CashServer.Services.Data.IProductTagGroup GetProductTagGroupSource(IProductTagGroup productTagGroup) {
            Log.Trace("Start method GetProductTagGroup with " + productTagGroup);

            if (ReferenceEquals(productTagGroup, null)) {
                throw new ArgumentNullException("productTagGroup");
            }

            var result = Brarovo.CashServer.Services.ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IProductTagGroup>(productTagGroup.Id)
                ?? throw new EntityNotFoundException(productTagGroup.Id, typeof(IProductTagGroup));

            Log.Trace("End method GetProductTagGroup with " + result);
            return result;
        }

        internal Brarovo.CashServer.Services.Data.IProductTagGroup TryGetProductTagGroupSource(IProductTagGroup productTagGroup) {
            Log.Trace("Start method TryGetProductTagGroup with " + productTagGroup);

            if (ReferenceEquals(productTagGroup, null)) {
                throw new ArgumentNullException("productTagGroup");
            }

            var result = Brarovo.CashServer.Services.ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IProductTagGroup>(productTagGroup.Id);

            Log.Trace("End method TryGetProductTagGroup with " + result);

            return result;
        }

        /// <summary>
        /// The plugin-side compound item template maps to the server's IModifierSchema, so the
        /// requested type differs from the parameter's type while the exception still reports
        /// ICompoundItemTemplate.
        /// </summary>
        internal Brarovo.CashServer.Services.Data.IModifierSchema GetCompoundItemTemplateSource(ICompoundItemTemplate compoundItemTemplate) {
            Log.Trace("Start method GetCompoundItemTemplate with " + compoundItemTemplate);

            if (ReferenceEquals(compoundItemTemplate, null)) {
                throw new ArgumentNullException("compoundItemTemplate");
            }

            var result = Brarovo.CashServer.Services.ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IModifierSchema>(compoundItemTemplate.Id)
                ?? throw new EntityNotFoundException(compoundItemTemplate.Id, typeof(ICompoundItemTemplate));

            Log.Trace("End method GetCompoundItemTemplate with " + result);
            return result;
        }

        /// <summary>
        /// Lenient form of the template lookup; null means no IModifierSchema with that Id is known
        /// to the server.
        /// </summary>
        internal Brarovo.CashServer.Services.Data.IModifierSchema TryGetCompoundItemTemplateSource(ICompoundItemTemplate compoundItemTemplate) {
            Log.Trace("Start method TryGetCompoundItemTemplate with " + compoundItemTemplate);

            if (ReferenceEquals(compoundItemTemplate, null)) {
                throw new ArgumentNullException("compoundItemTemplate");
            }

            var result = Brarovo.CashServer.Services.ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IModifierSchema>(compoundItemTemplate.Id);

            Log.Trace("End method TryGetCompoundItemTemplate with " + result);

            return result;
        }

        /// <summary>
        /// Resolves a removal type by Id from the server entity store, throwing when it is absent.
        /// </summary>
        internal Brarovo.CashServer.Services.Data.IRemovalType GetRemovalTypeSource(IRemovalType removalType) {
            Log.Trace("Start method GetRemovalType with " + removalType);

            if (ReferenceEquals(removalType, null)) {
                throw new ArgumentNullException("removalType");
            }

            var result = Brarovo.CashServer.Services.ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IRemovalType>(removalType.Id)
                ?? throw new EntityNotFoundException(removalType.Id, typeof(IRemovalType));

            Log.Trace("End method GetRemovalType with " + result);
            return result;
        }

        internal Brarovo.CashServer.Services.Data.IRemovalType TryGetRemovalTypeSource(IRemovalType removalType) {
            Log.Trace("Start method TryGetRemovalType with " + removalType);

            if (ReferenceEquals(removalType, null)) {
                throw new ArgumentNullException("removalType");
            }

            var result = Brarovo.CashServer.Services.ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IRemovalType>(removalType.Id);

            Log.Trace("End method TryGetRemovalType with " + result);

            return result;
        }

        /// <summary>
        /// Orders are looked up in FrontEntities, not ServerEntities like the catalogue types
        /// above; moving this call to the other store would change which entities can be found.
        /// </summary>
        internal Brarovo.CashServer.Services.Data.Orders.IBaseOrderEntity GetOrderSource(IOrder order) {
            Log.Trace("Start method GetOrder with " + order);

            if (ReferenceEquals(order, null)) {
                throw new ArgumentNullException("order");
            }

            // The result is the base order entity type, so any order kind stored under this Id can
            // be returned; callers that need a more specific type must check it themselves.
            var result = Brarovo.CashServer.Services.ServiceFactory.Instance.FrontEntities.TryGet<Brarovo.CashServer.Services.Data.Orders.IBaseOrderEntity>(order.Id)
                ?? throw new EntityNotFoundException(order.Id, typeof(IOrder));

            Log.Trace("End method GetOrder with " + result);
            return result;
        }

        /// <summary>
        /// Lenient order lookup in FrontEntities; returns null for an Id the front store does not
        /// hold.
        /// </summary>
        internal Brarovo.CashServer.Services.Data.Orders.IBaseOrderEntity TryGetOrderSource(IOrder order) {
            Log.Trace("Start method TryGetOrder with " + order);

            if (ReferenceEquals(order, null)) {
                throw new ArgumentNullException("order");
            }

            var result = Brarovo.CashServer.Services.ServiceFactory.Instance.FrontEntities.TryGet<Brarovo.CashServer.Services.Data.Orders.IBaseOrderEntity>(order.Id);

            Log.Trace("End method TryGetOrder with " + result);
            return result;
        }

        /// <summary>
        /// Delivery orders also live in FrontEntities and are requested as IDeliveryOrderEntity;
        /// the strict variant throws with IDeliveryOrder as the reported type.
        /// </summary>
        internal Brarovo.CashServer.Services.Data.Deliveries.IDeliveryOrderEntity GetDeliveryOrderSource(IDeliveryOrder deliveryOrder) {
            Log.Trace("Start method GetDeliveryOrder with " + deliveryOrder);

            if (ReferenceEquals(deliveryOrder, null)) {
                throw new ArgumentNullException("deliveryOrder");
            }

            var result = Brarovo.CashServer.Services.ServiceFactory.Instance.FrontEntities.TryGet<Brarovo.CashServer.Services.Data.Deliveries.IDeliveryOrderEntity>(deliveryOrder.Id)
                ?? throw new EntityNotFoundException(deliveryOrder.Id, typeof(IDeliveryOrder));

            Log.Trace("End method GetDeliveryOrder with " + result);
            return result;
        }

        /// <summary>
        /// Returns null rather than throwing when no delivery order with this Id is in
        /// FrontEntities.
        /// </summary>
        internal Brarovo.CashServer.Services.Data.Deliveries.IDeliveryOrderEntity TryGetDeliveryOrderSource(IDeliveryOrder deliveryOrder) {
            Log.Trace("Start method TryGetDeliveryOrder with " + deliveryOrder);

            if (ReferenceEquals(deliveryOrder, null)) {
                throw new ArgumentNullException("deliveryOrder");
            }

            var result = Brarovo.CashServer.Services.ServiceFactory.Instance.FrontEntities.TryGet<Brarovo.CashServer.Services.Data.Deliveries.IDeliveryOrderEntity>(deliveryOrder.Id);

            Log.Trace("End method TryGetDeliveryOrder with " + result);
            return result;
        }

        /// <summary>
        /// Resolves a cooking place type by Id from the server entity store.
        /// </summary>
        internal Brarovo.CashServer.Services.Data.ICookingPlaceType GetCookingPlaceTypeSource(ICookingPlaceType cookingPlaceType) {
            Log.Trace("Start method GetCookingPlaceType with " + cookingPlaceType);

            if (ReferenceEquals(cookingPlaceType, null)) {
                throw new ArgumentNullException("cookingPlaceType");
            }

            var result = Brarovo.CashServer.Services.ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.ICookingPlaceType>(cookingPlaceType.Id)
                ?? throw new EntityNotFoundException(cookingPlaceType.Id, typeof(ICookingPlaceType));

            Log.Trace("End method GetCookingPlaceType with " + result);
            return result;
        }

        internal Brarovo.CashServer.Services.Data.ICookingPlaceType TryGetCookingPlaceTypeSource(ICookingPlaceType cookingPlaceType) {
            Log.Trace("Start method TryGetCookingPlaceType with " + cookingPlaceType);

            if (ReferenceEquals(cookingPlaceType, null)) {
                throw new ArgumentNullException("cookingPlaceType");
            }

            var result = Brarovo.CashServer.Services.ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.ICookingPlaceType>(cookingPlaceType.Id);

            Log.Trace("End method TryGetCookingPlaceType with " + result);

            return result;
        }

        /// <summary>
        /// The plugin-side price category maps to the server's IClientPriceCategory; the exception
        /// still names IPriceCategory.
        /// </summary>
        internal Brarovo.CashServer.Services.Data.IClientPriceCategory GetPriceCategorySource(IPriceCategory priceCategory) {
            Log.Trace("Start method GetPriceCategory with " + priceCategory);

            if (ReferenceEquals(priceCategory, null)) {
                throw new ArgumentNullException("priceCategory");
            }

            var result = Brarovo.CashServer.Services.ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IClientPriceCategory>(priceCategory.Id)
                ?? throw new EntityNotFoundException(priceCategory.Id, typeof(IPriceCategory));

            Log.Trace("End method GetPriceCategory with " + result);
            return result;
        }

        /// <summary>
        /// Lenient price category lookup; null when the Id is unknown to the server store.
        /// </summary>
        internal Brarovo.CashServer.Services.Data.IClientPriceCategory TryGetPriceCategorySource(IPriceCategory priceCategory) {
            Log.Trace("Start method TryGetPriceCategory with " + priceCategory);

            if (ReferenceEquals(priceCategory, null)) {
                throw new ArgumentNullException("priceCategory");
            }

            var result = Brarovo.CashServer.Services.ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IClientPriceCategory>(priceCategory.Id);

            Log.Trace("End method TryGetPriceCategory with " + result);

            return result;
        }

        /// <summary>
        /// Discount types resolve to the server's IBaseDiscountType, so any discount type stored
        /// under this Id can be returned.
        /// </summary>
        internal Brarovo.CashServer.Services.Data.IBaseDiscountType GetDiscountTypeSource(IDiscountType discountType) {
            Log.Trace("Start method GetDiscountType with " + discountType);

            if (ReferenceEquals(discountType, null)) {
                throw new ArgumentNullException("discountType");
            }

            var result = Brarovo.CashServer.Services.ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IBaseDiscountType>(discountType.Id)
                ?? throw new EntityNotFoundException(discountType.Id, typeof(IDiscountType));

            Log.Trace("End method GetDiscountType with " + result);
            return result;
        }

        /// <summary>
        /// Lenient discount type lookup; null when no such entity exists.
        /// </summary>
        internal Brarovo.CashServer.Services.Data.IBaseDiscountType TryGetDiscountTypeSource(IDiscountType discountType) {
            Log.Trace("Start method TryGetDiscountType with " + discountType);

            if (ReferenceEquals(discountType, null)) {
                throw new ArgumentNullException("discountType");
            }

            var result = Brarovo.CashServer.Services.ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IBaseDiscountType>(discountType.Id);

            Log.Trace("End method TryGetDiscountType with " + result);

            return result;
        }

#if REPEAT_OF_OperationServiceInternal_GetDiscountCardSource // a repeat: OperationServiceInternal.GetDiscountCardSource is built in OperationServiceInternal.DeliveryAndClientSources.cs
        /// <summary>
        /// IDiscountCard here is the alias for the Orders namespace interface declared in the
        /// usings; the returned type is the cash server's own IDiscountCard. This strict lookup has
        /// no Try counterpart in this class.
        /// </summary>
        internal Brarovo.CashServer.Services.Data.IDiscountCard GetDiscountCardSource(IDiscountCard discountCard) {
            Log.Trace("Start method GetDiscountCard with " + discountCard);

            if (ReferenceEquals(discountCard, null)) {
                throw new ArgumentNullException("discountCard");
            }

            var result = Brarovo.CashServer.Services.ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IDiscountCard>(discountCard.Id)
                ?? throw new EntityNotFoundException(discountCard.Id, typeof(IDiscountCard));

            Log.Trace("End method GetDiscountCard with " + result);
            return result;
        }
#endif
    }
}
