/*
 * Resolves objects passed in through the V8 plugin API to the cash server's own source objects,
 * looking each one up by its Id in one of the service factory's entity stores. Most entity kinds
 * come as a pair: a Get variant throws EntityNotFoundException when the lookup yields null, and a
 * TryGet variant hands that null back to the caller; product tags have only the TryGet form.
 * Orders and delivery orders are looked up in FrontEntities, and every other kind in
 * ServerEntities. Every method runs the same steps in the same order: sample the trace level, log
 * a Start line, reject a null argument, look up, log an End line, return.
 */
extern alias IxteMexApiV8;
using System;
using System.Linq;
using System.Runtime.Remoting;
using log4net.Core;
using Brarovo.Framework.Common.Log;
using IxteMexApiV8::IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using IxteMexApiV8::IxteMex.Api.Extensions;

namespace IxteMex.Api.V8
{
    using IxteMexApiV8::IxteMex.Api;
    internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal
    {
        #region productTag

        /// <summary>
        /// Returns the server product tag stored under productTag.Id, or null when the lookup finds
        /// nothing, and raises no not-found error. A null productTag throws ArgumentNullException.
        /// </summary>
        internal Brarovo.CashServer.Services.Data.IProductTag TryGetProductTagSource(IxteMexApiV8::IxteMex.Api.Data.Assortment.IProductTag productTag)
        {
            Brarovo.CashServer.Services.Data.IProductTag productTagSource;

            // The trace level is read once per call, so the Start and End lines are both written
            // or both skipped even if the level changes while the call runs.
            var isTrace = Log.Logger.IsEnabledFor(Level.Trace);
            // A Guid is created only when tracing is on, and it pairs this call's Start and End
            // lines in an interleaved log. When tracing is off, uid stays string.Empty and no log
            // line uses it.
            var uid = isTrace ? Guid.NewGuid().ToString() : string.Empty;

            if (isTrace)
            {
                // The null-conditional Id stops this line from throwing, so a null argument still
                // writes a Start line with an empty id before the check below rejects it.
                Log.Trace(string.Format("Start method TryGetProductTagSource from plugin \x201C{0}\x201D with productTag=\"{1}\" ({2})", plugin.Name, productTag?.Id, uid));
            }

            // Throwing here skips the End line. In the log, a Start uid with no matching End uid
            // therefore marks a call that failed on its argument.
            if (productTag == null)
                throw new ArgumentNullException(nameof(productTag));

            // Only the Id is used as the lookup key and no other member of the API object is read.
            // Two API objects that carry the same Id are looked up with the same key.
            productTagSource = Brarovo.CashServer.Services.ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IProductTag>(productTag.Id);

            if (isTrace)
            {
                // string.Format writes a null result as an empty string, so a miss appears as
                // "with  (uid)". Any other result is written through its own ToString.
                Log.Trace(string.Format("End method TryGetProductTagSource from plugin \x201C{0}\x201D with {1} ({2})", plugin.Name, productTagSource, uid));
            }

            // Callers must handle a null return, because this method has no not-found check.
            return productTagSource;
        }
        #endregion

        #region productTagGroup

        /// <summary>
        /// The strict counterpart of TryGetProductTagGroupSource. It returns the server product tag
        /// group stored under productTagGroup.Id, or throws EntityNotFoundException when none is
        /// found. A null argument throws ArgumentNullException first.
        /// </summary>
        internal Brarovo.CashServer.Services.Data.IProductTagGroup GetProductTagGroupSource(IxteMexApiV8::IxteMex.Api.Data.Assortment.IProductTagGroup productTagGroup)
        {
            Brarovo.CashServer.Services.Data.IProductTagGroup productTagGroupSource;

            var isTrace = Log.Logger.IsEnabledFor(Level.Trace);
            var uid = isTrace ? Guid.NewGuid().ToString() : string.Empty;

            if (isTrace)
            {
                // As in the other methods, this line runs before the null check, so a null
                // argument is logged with an empty id before it is rejected.
                Log.Trace(string.Format("Start method GetProductTagGroupSource from plugin \x201C{0}\x201D with productTagGroup=\"{1}\" ({2})", plugin.Name, productTagGroup?.Id, uid));
            }

            if (productTagGroup == null)
                throw new ArgumentNullException(nameof(productTagGroup));

            productTagGroupSource = Brarovo.CashServer.Services.ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IProductTagGroup>(productTagGroup.Id);

            // The miss check runs before the End trace, so a missing entity leaves only a Start
            // line in the log. The exception reports the API interface type with the Id, not the
            // server type that was searched.
            if (productTagGroupSource == null)
                throw new EntityNotFoundException(productTagGroup.Id, typeof(IxteMexApiV8::IxteMex.Api.Data.Assortment.IProductTagGroup));

            if (isTrace)
            {
                Log.Trace(string.Format("End method GetProductTagGroupSource from plugin \x201C{0}\x201D with {1} ({2})", plugin.Name, productTagGroupSource, uid));
            }

            // Reaching this line means productTagGroupSource is not null.
            return productTagGroupSource;
        }
        /// <summary>
        /// Same lookup as GetProductTagGroupSource, except a miss is returned as null instead of
        /// raising EntityNotFoundException. Only a null argument throws.
        /// </summary>
        internal Brarovo.CashServer.Services.Data.IProductTagGroup TryGetProductTagGroupSource(IxteMexApiV8::IxteMex.Api.Data.Assortment.IProductTagGroup productTagGroup)
        {
            Brarovo.CashServer.Services.Data.IProductTagGroup productTagGroupSource;

            var isTrace = Log.Logger.IsEnabledFor(Level.Trace);
            var uid = isTrace ? Guid.NewGuid().ToString() : string.Empty;

            if (isTrace)
            {
                Log.Trace(string.Format("Start method TryGetProductTagGroupSource from plugin \x201C{0}\x201D with productTagGroup=\"{1}\" ({2})", plugin.Name, productTagGroup?.Id, uid));
            }

            if (productTagGroup == null)
                throw new ArgumentNullException(nameof(productTagGroup));

            // Uses the same store and type argument as the strict variant, so both methods find
            // the same entity for a given Id.
            productTagGroupSource = Brarovo.CashServer.Services.ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IProductTagGroup>(productTagGroup.Id);

            if (isTrace)
            {
                Log.Trace(string.Format("End method TryGetProductTagGroupSource from plugin \x201C{0}\x201D with {1} ({2})", plugin.Name, productTagGroupSource, uid));
            }

            return productTagGroupSource;
        }
        #endregion

        #region compoundItemTemplate

        /// <summary>
        /// Maps a compound item template from the API to the server's IModifierSchema that shares
        /// its Id. The server type has a different name from the API type, so this method is where
        /// the two names are tied together.
        /// </summary>
        internal Brarovo.CashServer.Services.Data.IModifierSchema GetCompoundItemTemplateSource(IxteMexApiV8::IxteMex.Api.Data.Assortment.ICompoundItemTemplate compoundItemTemplate)
        {
            Brarovo.CashServer.Services.Data.IModifierSchema compoundItemTemplateSource;

            var isTrace = Log.Logger.IsEnabledFor(Level.Trace);
            var uid = isTrace ? Guid.NewGuid().ToString() : string.Empty;

            if (isTrace)
            {
                Log.Trace(string.Format("Start method GetCompoundItemTemplateSource from plugin \x201C{0}\x201D with compoundItemTemplate=\"{1}\" ({2})", plugin.Name, compoundItemTemplate?.Id, uid));
            }

            if (compoundItemTemplate == null)
                throw new ArgumentNullException(nameof(compoundItemTemplate));

            // The lookup asks ServerEntities for an IModifierSchema. An entity stored under this
            // Id as some other kind is not what this call is asking for.
            compoundItemTemplateSource = Brarovo.CashServer.Services.ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IModifierSchema>(compoundItemTemplate.Id);

            // The thrown EntityNotFoundException names ICompoundItemTemplate, the type the plugin
            // knows, and not IModifierSchema. Plugin-side error handling therefore sees its own
            // vocabulary.
            if (compoundItemTemplateSource == null)
                throw new EntityNotFoundException(compoundItemTemplate.Id, typeof(IxteMexApiV8::IxteMex.Api.Data.Assortment.ICompoundItemTemplate));

            if (isTrace)
            {
                Log.Trace(string.Format("End method GetCompoundItemTemplateSource from plugin \x201C{0}\x201D with {1} ({2})", plugin.Name, compoundItemTemplateSource, uid));
            }

            return compoundItemTemplateSource;
        }
        /// <summary>
        /// Lenient form of GetCompoundItemTemplateSource. It returns the matching IModifierSchema
        /// or null, and throws only when compoundItemTemplate itself is null.
        /// </summary>
        internal Brarovo.CashServer.Services.Data.IModifierSchema TryGetCompoundItemTemplateSource(IxteMexApiV8::IxteMex.Api.Data.Assortment.ICompoundItemTemplate compoundItemTemplate)
        {
            Brarovo.CashServer.Services.Data.IModifierSchema compoundItemTemplateSource;

            var isTrace = Log.Logger.IsEnabledFor(Level.Trace);
            var uid = isTrace ? Guid.NewGuid().ToString() : string.Empty;

            if (isTrace)
            {
                Log.Trace(string.Format("Start method TryGetCompoundItemTemplateSource from plugin \x201C{0}\x201D with compoundItemTemplate=\"{1}\" ({2})", plugin.Name, compoundItemTemplate?.Id, uid));
            }

            if (compoundItemTemplate == null)
                throw new ArgumentNullException(nameof(compoundItemTemplate));

            compoundItemTemplateSource = Brarovo.CashServer.Services.ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IModifierSchema>(compoundItemTemplate.Id);

            if (isTrace)
            {
                // When the lookup missed, the End line shows an empty result in the place where
                // the strict variant would have thrown instead.
                Log.Trace(string.Format("End method TryGetCompoundItemTemplateSource from plugin \x201C{0}\x201D with {1} ({2})", plugin.Name, compoundItemTemplateSource, uid));
            }

            return compoundItemTemplateSource;
        }
        #endregion

        #region removalType

        /// <summary>
        /// Resolves an order removal type to the server IRemovalType with the same Id. It throws
        /// ArgumentNullException for a null argument and EntityNotFoundException for an Id that is
        /// not found.
        /// </summary>
        internal Brarovo.CashServer.Services.Data.IRemovalType GetRemovalTypeSource(IxteMexApiV8::IxteMex.Api.Data.Orders.IRemovalType removalType)
        {
            Brarovo.CashServer.Services.Data.IRemovalType removalTypeSource;

            var isTrace = Log.Logger.IsEnabledFor(Level.Trace);
            var uid = isTrace ? Guid.NewGuid().ToString() : string.Empty;

            if (isTrace)
            {
                Log.Trace(string.Format("Start method GetRemovalTypeSource from plugin \x201C{0}\x201D with removalType=\"{1}\" ({2})", plugin.Name, removalType?.Id, uid));
            }

            if (removalType == null)
                throw new ArgumentNullException(nameof(removalType));

            // Removal types come from ServerEntities, the same store as tags, templates, price
            // categories and discount types, not the FrontEntities store used for orders.
            removalTypeSource = Brarovo.CashServer.Services.ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IRemovalType>(removalType.Id);

            // A miss throws an exception typed to the API IRemovalType, so the caller can tell
            // which kind of reference failed to resolve.
            if (removalTypeSource == null)
                throw new EntityNotFoundException(removalType.Id, typeof(IxteMexApiV8::IxteMex.Api.Data.Orders.IRemovalType));

            if (isTrace)
            {
                Log.Trace(string.Format("End method GetRemovalTypeSource from plugin \x201C{0}\x201D with {1} ({2})", plugin.Name, removalTypeSource, uid));
            }

            return removalTypeSource;
        }
        /// <summary>
        /// Returns the server removal type for removalType.Id, or null when the lookup yields
        /// nothing. A null removalType still throws.
        /// </summary>
        internal Brarovo.CashServer.Services.Data.IRemovalType TryGetRemovalTypeSource(IxteMexApiV8::IxteMex.Api.Data.Orders.IRemovalType removalType)
        {
            Brarovo.CashServer.Services.Data.IRemovalType removalTypeSource;

            var isTrace = Log.Logger.IsEnabledFor(Level.Trace);
            var uid = isTrace ? Guid.NewGuid().ToString() : string.Empty;

            if (isTrace)
            {
                Log.Trace(string.Format("Start method TryGetRemovalTypeSource from plugin \x201C{0}\x201D with removalType=\"{1}\" ({2})", plugin.Name, removalType?.Id, uid));
            }

            if (removalType == null)
                throw new ArgumentNullException(nameof(removalType));

            removalTypeSource = Brarovo.CashServer.Services.ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IRemovalType>(removalType.Id);

            if (isTrace)
            {
                Log.Trace(string.Format("End method TryGetRemovalTypeSource from plugin \x201C{0}\x201D with {1} ({2})", plugin.Name, removalTypeSource, uid));
            }

            return removalTypeSource;
        }
        #endregion

        #region order

        /// <summary>
        /// Resolves an API order to the server IBaseOrderEntity with the same Id, throwing
        /// EntityNotFoundException when the lookup yields null. Unlike the lookups in the other
        /// regions, this one reads FrontEntities.
        /// </summary>
        internal Brarovo.CashServer.Services.Data.Orders.IBaseOrderEntity GetOrderSource(IxteMexApiV8::IxteMex.Api.Data.Orders.IOrder order)
        {
            Brarovo.CashServer.Services.Data.Orders.IBaseOrderEntity orderSource;

            var isTrace = Log.Logger.IsEnabledFor(Level.Trace);
            var uid = isTrace ? Guid.NewGuid().ToString() : string.Empty;

            if (isTrace)
            {
                Log.Trace(string.Format("Start method GetOrderSource from plugin \x201C{0}\x201D with order=\"{1}\" ({2})", plugin.Name, order?.Id, uid));
            }

            if (order == null)
                throw new ArgumentNullException(nameof(order));

            // Orders are fetched from FrontEntities rather than ServerEntities. Code that moves a
            // lookup between regions must keep the store that matches the entity kind.
            orderSource = Brarovo.CashServer.Services.ServiceFactory.Instance.FrontEntities.TryGet<Brarovo.CashServer.Services.Data.Orders.IBaseOrderEntity>(order.Id);

            // This check sits before the End trace. A missing order therefore ends with a Start
            // line, an exception, and no End line.
            if (orderSource == null)
                throw new EntityNotFoundException(order.Id, typeof(IxteMexApiV8::IxteMex.Api.Data.Orders.IOrder));

            if (isTrace)
            {
                Log.Trace(string.Format("End method GetOrderSource from plugin \x201C{0}\x201D with {1} ({2})", plugin.Name, orderSource, uid));
            }

            return orderSource;
        }
        /// <summary>
        /// Lenient counterpart of GetOrderSource. It uses the same FrontEntities lookup and returns
        /// null on a miss instead of throwing.
        /// </summary>
        internal Brarovo.CashServer.Services.Data.Orders.IBaseOrderEntity TryGetOrderSource(IxteMexApiV8::IxteMex.Api.Data.Orders.IOrder order)
        {
            Brarovo.CashServer.Services.Data.Orders.IBaseOrderEntity orderSource;

            var isTrace = Log.Logger.IsEnabledFor(Level.Trace);
            var uid = isTrace ? Guid.NewGuid().ToString() : string.Empty;

            if (isTrace)
            {
                Log.Trace(string.Format("Start method TryGetOrderSource from plugin \x201C{0}\x201D with order=\"{1}\" ({2})", plugin.Name, order?.Id, uid));
            }

            if (order == null)
                throw new ArgumentNullException(nameof(order));

            // The result is returned unchanged. Any null handling is left to the caller.
            orderSource = Brarovo.CashServer.Services.ServiceFactory.Instance.FrontEntities.TryGet<Brarovo.CashServer.Services.Data.Orders.IBaseOrderEntity>(order.Id);

            if (isTrace)
            {
                Log.Trace(string.Format("End method TryGetOrderSource from plugin \x201C{0}\x201D with {1} ({2})", plugin.Name, orderSource, uid));
            }

            return orderSource;
        }
        #endregion

        #region deliveryOrder

        /// <summary>
        /// Resolves an API delivery order to the server IDeliveryOrderEntity with the same Id,
        /// looked up in FrontEntities like plain orders. It throws when the argument is null or
        /// nothing is found.
        /// </summary>
        internal Brarovo.CashServer.Services.Data.Deliveries.IDeliveryOrderEntity GetDeliveryOrderSource(IxteMexApiV8::IxteMex.Api.Data.Orders.IDeliveryOrder deliveryOrder)
        {
            Brarovo.CashServer.Services.Data.Deliveries.IDeliveryOrderEntity deliveryOrderSource;

            var isTrace = Log.Logger.IsEnabledFor(Level.Trace);
            var uid = isTrace ? Guid.NewGuid().ToString() : string.Empty;

            if (isTrace)
            {
                Log.Trace(string.Format("Start method GetDeliveryOrderSource from plugin \x201C{0}\x201D with deliveryOrder=\"{1}\" ({2})", plugin.Name, deliveryOrder?.Id, uid));
            }

            if (deliveryOrder == null)
                throw new ArgumentNullException(nameof(deliveryOrder));

            // The type argument is IDeliveryOrderEntity and not IBaseOrderEntity, so this lookup
            // asks specifically for a delivery order entity under the given Id.
            deliveryOrderSource = Brarovo.CashServer.Services.ServiceFactory.Instance.FrontEntities.TryGet<Brarovo.CashServer.Services.Data.Deliveries.IDeliveryOrderEntity>(deliveryOrder.Id);

            // The exception names IDeliveryOrder, the API type, so an unresolved delivery order
            // can be told apart from an unresolved plain order.
            if (deliveryOrderSource == null)
                throw new EntityNotFoundException(deliveryOrder.Id, typeof(IxteMexApiV8::IxteMex.Api.Data.Orders.IDeliveryOrder));

            if (isTrace)
            {
                Log.Trace(string.Format("End method GetDeliveryOrderSource from plugin \x201C{0}\x201D with {1} ({2})", plugin.Name, deliveryOrderSource, uid));
            }

            return deliveryOrderSource;
        }
        /// <summary>
        /// Returns the server delivery order entity for deliveryOrder.Id, or null on a miss. Only a
        /// null deliveryOrder throws.
        /// </summary>
        internal Brarovo.CashServer.Services.Data.Deliveries.IDeliveryOrderEntity TryGetDeliveryOrderSource(IxteMexApiV8::IxteMex.Api.Data.Orders.IDeliveryOrder deliveryOrder)
        {
            Brarovo.CashServer.Services.Data.Deliveries.IDeliveryOrderEntity deliveryOrderSource;

            var isTrace = Log.Logger.IsEnabledFor(Level.Trace);
            var uid = isTrace ? Guid.NewGuid().ToString() : string.Empty;

            if (isTrace)
            {
                Log.Trace(string.Format("Start method TryGetDeliveryOrderSource from plugin \x201C{0}\x201D with deliveryOrder=\"{1}\" ({2})", plugin.Name, deliveryOrder?.Id, uid));
            }

            if (deliveryOrder == null)
                throw new ArgumentNullException(nameof(deliveryOrder));

            deliveryOrderSource = Brarovo.CashServer.Services.ServiceFactory.Instance.FrontEntities.TryGet<Brarovo.CashServer.Services.Data.Deliveries.IDeliveryOrderEntity>(deliveryOrder.Id);

            if (isTrace)
            {
                Log.Trace(string.Format("End method TryGetDeliveryOrderSource from plugin \x201C{0}\x201D with {1} ({2})", plugin.Name, deliveryOrderSource, uid));
            }

            return deliveryOrderSource;
        }
        #endregion

        #region cookingPlaceType

        /// <summary>
        /// Resolves an order cooking place type to the server ICookingPlaceType with the same Id. A
        /// null argument or an Id that is not found throws.
        /// </summary>
        internal Brarovo.CashServer.Services.Data.ICookingPlaceType GetCookingPlaceTypeSource(IxteMexApiV8::IxteMex.Api.Data.Orders.ICookingPlaceType cookingPlaceType)
        {
            Brarovo.CashServer.Services.Data.ICookingPlaceType cookingPlaceTypeSource;

            var isTrace = Log.Logger.IsEnabledFor(Level.Trace);
            var uid = isTrace ? Guid.NewGuid().ToString() : string.Empty;

            if (isTrace)
            {
                // The quote marks are typed here as literal characters, the same U+201C and U+201D
                // that the other methods write as escapes, so the log text has the same shape.
                Log.Trace(string.Format("Start method GetCookingPlaceTypeSource from plugin “{0}” with cookingPlaceType=\"{1}\" ({2})", plugin.Name, cookingPlaceType?.Id, uid));
            }

            if (cookingPlaceType == null)
                throw new ArgumentNullException(nameof(cookingPlaceType));

            cookingPlaceTypeSource = Brarovo.CashServer.Services.ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.ICookingPlaceType>(cookingPlaceType.Id);

            // Throws before any End line is written when no cooking place type is stored under
            // this Id.
            if (cookingPlaceTypeSource == null)
                throw new EntityNotFoundException(cookingPlaceType.Id, typeof(IxteMexApiV8::IxteMex.Api.Data.Orders.ICookingPlaceType));

            if (isTrace)
            {
                Log.Trace(string.Format("End method GetCookingPlaceTypeSource from plugin “{0}” with {1} ({2})", plugin.Name, cookingPlaceTypeSource, uid));
            }

            return cookingPlaceTypeSource;
        }
        /// <summary>
        /// Returns the server cooking place type for cookingPlaceType.Id, or null when the lookup
        /// finds none. Only a null argument throws.
        /// </summary>
        internal Brarovo.CashServer.Services.Data.ICookingPlaceType TryGetCookingPlaceTypeSource(IxteMexApiV8::IxteMex.Api.Data.Orders.ICookingPlaceType cookingPlaceType)
        {
            Brarovo.CashServer.Services.Data.ICookingPlaceType cookingPlaceTypeSource;

            var isTrace = Log.Logger.IsEnabledFor(Level.Trace);
            var uid = isTrace ? Guid.NewGuid().ToString() : string.Empty;

            if (isTrace)
            {
                Log.Trace(string.Format("Start method TryGetCookingPlaceTypeSource from plugin “{0}” with cookingPlaceType=\"{1}\" ({2})", plugin.Name, cookingPlaceType?.Id, uid));
            }

            if (cookingPlaceType == null)
                throw new ArgumentNullException(nameof(cookingPlaceType));

            cookingPlaceTypeSource = Brarovo.CashServer.Services.ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.ICookingPlaceType>(cookingPlaceType.Id);

            if (isTrace)
            {
                Log.Trace(string.Format("End method TryGetCookingPlaceTypeSource from plugin “{0}” with {1} ({2})", plugin.Name, cookingPlaceTypeSource, uid));
            }

            return cookingPlaceTypeSource;
        }
        #endregion

        #region priceCategory

        /// <summary>
        /// Resolves an API price category to the server's IClientPriceCategory with the same Id. It
        /// throws ArgumentNullException for null and EntityNotFoundException when the Id is not
        /// found.
        /// </summary>
        internal Brarovo.CashServer.Services.Data.IClientPriceCategory GetPriceCategorySource(IxteMexApiV8::IxteMex.Api.Data.Orders.IPriceCategory priceCategory)
        {
            Brarovo.CashServer.Services.Data.IClientPriceCategory priceCategorySource;

            var isTrace = Log.Logger.IsEnabledFor(Level.Trace);
            var uid = isTrace ? Guid.NewGuid().ToString() : string.Empty;

            if (isTrace)
            {
                Log.Trace(string.Format("Start method GetPriceCategorySource from plugin \x201C{0}\x201D with priceCategory=\"{1}\" ({2})", plugin.Name, priceCategory?.Id, uid));
            }

            if (priceCategory == null)
                throw new ArgumentNullException(nameof(priceCategory));

            // The server side stores price categories as IClientPriceCategory, so the type
            // argument is that name and not the API's IPriceCategory.
            priceCategorySource = Brarovo.CashServer.Services.ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IClientPriceCategory>(priceCategory.Id);

            // The exception is reported against IPriceCategory, the type the plugin passed in.
            if (priceCategorySource == null)
                throw new EntityNotFoundException(priceCategory.Id, typeof(IxteMexApiV8::IxteMex.Api.Data.Orders.IPriceCategory));

            if (isTrace)
            {
                Log.Trace(string.Format("End method GetPriceCategorySource from plugin \x201C{0}\x201D with {1} ({2})", plugin.Name, priceCategorySource, uid));
            }

            return priceCategorySource;
        }
        /// <summary>
        /// Same lookup as GetPriceCategorySource, but a miss returns null. A null priceCategory
        /// still throws ArgumentNullException.
        /// </summary>
        internal Brarovo.CashServer.Services.Data.IClientPriceCategory TryGetPriceCategorySource(IxteMexApiV8::IxteMex.Api.Data.Orders.IPriceCategory priceCategory)
        {
            Brarovo.CashServer.Services.Data.IClientPriceCategory priceCategorySource;

            var isTrace = Log.Logger.IsEnabledFor(Level.Trace);
            var uid = isTrace ? Guid.NewGuid().ToString() : string.Empty;

            if (isTrace)
            {
                Log.Trace(string.Format("Start method TryGetPriceCategorySource from plugin \x201C{0}\x201D with priceCategory=\"{1}\" ({2})", plugin.Name, priceCategory?.Id, uid));
            }

            if (priceCategory == null)
                throw new ArgumentNullException(nameof(priceCategory));

            priceCategorySource = Brarovo.CashServer.Services.ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IClientPriceCategory>(priceCategory.Id);

            if (isTrace)
            {
                Log.Trace(string.Format("End method TryGetPriceCategorySource from plugin \x201C{0}\x201D with {1} ({2})", plugin.Name, priceCategorySource, uid));
            }

            return priceCategorySource;
        }
        #endregion

        #region discountType

        /// <summary>
        /// Resolves an API discount type to the server IBaseDiscountType with the same Id, throwing
        /// when the argument is null or nothing is found.
        /// </summary>
        internal Brarovo.CashServer.Services.Data.IBaseDiscountType GetDiscountTypeSource(IxteMexApiV8::IxteMex.Api.Data.Orders.IDiscountType discountType)
        {
            Brarovo.CashServer.Services.Data.IBaseDiscountType discountTypeSource;

            var isTrace = Log.Logger.IsEnabledFor(Level.Trace);
            var uid = isTrace ? Guid.NewGuid().ToString() : string.Empty;

            if (isTrace)
            {
                Log.Trace(string.Format("Start method GetDiscountTypeSource from plugin \x201C{0}\x201D with discountType=\"{1}\" ({2})", plugin.Name, discountType?.Id, uid));
            }

            if (discountType == null)
                throw new ArgumentNullException(nameof(discountType));

            // The lookup is typed to the base interface IBaseDiscountType, so the returned
            // object's declared type is that base interface.
            discountTypeSource = Brarovo.CashServer.Services.ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IBaseDiscountType>(discountType.Id);

            // On a miss the exception carries discountType.Id and the API IDiscountType type. No
            // End trace line is written.
            if (discountTypeSource == null)
                throw new EntityNotFoundException(discountType.Id, typeof(IxteMexApiV8::IxteMex.Api.Data.Orders.IDiscountType));

            if (isTrace)
            {
                Log.Trace(string.Format("End method GetDiscountTypeSource from plugin \x201C{0}\x201D with {1} ({2})", plugin.Name, discountTypeSource, uid));
            }

            return discountTypeSource;
        }
        /// <summary>
        /// Lenient form of GetDiscountTypeSource. It returns the IBaseDiscountType for
        /// discountType.Id, or null when none is found.
        /// </summary>
        internal Brarovo.CashServer.Services.Data.IBaseDiscountType TryGetDiscountTypeSource(IxteMexApiV8::IxteMex.Api.Data.Orders.IDiscountType discountType)
        {
            Brarovo.CashServer.Services.Data.IBaseDiscountType discountTypeSource;

            var isTrace = Log.Logger.IsEnabledFor(Level.Trace);
            var uid = isTrace ? Guid.NewGuid().ToString() : string.Empty;

            if (isTrace)
            {
                Log.Trace(string.Format("Start method TryGetDiscountTypeSource from plugin \x201C{0}\x201D with discountType=\"{1}\" ({2})", plugin.Name, discountType?.Id, uid));
            }

            if (discountType == null)
                throw new ArgumentNullException(nameof(discountType));

            discountTypeSource = Brarovo.CashServer.Services.ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IBaseDiscountType>(discountType.Id);

            if (isTrace)
            {
                Log.Trace(string.Format("End method TryGetDiscountTypeSource from plugin \x201C{0}\x201D with {1} ({2})", plugin.Name, discountTypeSource, uid));
            }

            // A null result here means the lookup found nothing, because a null argument would
            // have thrown before the lookup ran.
            return discountTypeSource;
        }
        #endregion
    }
}
