/*
 * Resolves objects that a plugin holds from the V7 API back to the server-side entities they
 * mirror, matching them only by Id. Each entity kind has a strict Get method that throws
 * EntityNotFoundException when the lookup finds nothing, and every kind except product stocks
 * lists also has a TryGet partner that returns null instead. Compound item templates, removal
 * types, price categories, discount types and discount cards are looked up in
 * ServiceFactory.Instance.ServerEntities, while orders, delivery orders, kitchen orders and
 * product stocks lists come from FrontEntities. Every method runs the same steps in the same
 * order: decide once whether trace logging is on, log a start entry, reject a null argument, look
 * up, check the result in the strict form, log an end entry, and return. The IxteMexApiV7 extern
 * alias lets parameter types be named from the V7 API assembly, while the short aliases refer to
 * the server's own data types, several of which share a name with the API type.
 */
extern alias IxteMexApiV7;
using System;
using log4net;
using Brarovo.CashServer.Services;
using IxteMex.Api.Extensions;
using IxteMexApiV7::IxteMex.Api.Extensions;
using Brarovo.Framework.Common.Log;
using IBaseDiscountType = Brarovo.CashServer.Services.Data.IBaseDiscountType;
using IBaseOrderEntity = Brarovo.CashServer.Services.Data.Orders.IBaseOrderEntity;
using IClientPriceCategory = Brarovo.CashServer.Services.Data.IClientPriceCategory;
using IDeliveryOrderEntity = Brarovo.CashServer.Services.Data.Deliveries.IDeliveryOrderEntity;
using IDiscountCard = Brarovo.CashServer.Services.Data.IDiscountCard;
using IKitchenOrder = Brarovo.CashServer.Services.Data.Kitchen.IKitchenOrder;
using IModifierSchema = Brarovo.CashServer.Services.Data.IModifierSchema;
using IProductStocksContainer = Brarovo.CashServer.Services.Data.ProductStocks.IProductStocksContainer;
using IRemovalType = Brarovo.CashServer.Services.Data.IRemovalType;

namespace IxteMex.Api.V7
{
    using IxteMexApiV7::IxteMex.Api;
    internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal
    {
        #region Area: CompoundItemTemplates

        /// <summary>
        /// Maps a plugin's compound item template to the server's modifier schema with the same Id.
        /// This is the strict form, for callers that cannot go on without the entity, so a miss
        /// becomes an exception rather than a null return.
        /// </summary>
        internal IModifierSchema GetCompoundItemTemplateSource(IxteMexApiV7::IxteMex.Api.Data.Assortment.ICompoundItemTemplate compoundItemTemplate)
        {
            // The level is read once, and both trace entries in this call follow that single
            // decision even if the logging level changes while the lookup runs.
            bool traceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            // A fresh GUID tags the start and end entries of this one call, so they can be paired
            // when calls from several plugins interleave in the log. When tracing is off, no GUID
            // is created and the empty string is never written anywhere.
            string traceId = traceEnabled ? Guid.NewGuid().ToString() : String.Empty;

            if (traceEnabled)
            {
                // The start entry is written before the null check and reads the Id through ?., so
                // a null argument still gets logged. String.Format renders the null Id as nothing,
                // giving compoundItemTemplate="" in the message.
                Log.Trace(String.Format("Start method GetCompoundItemTemplateSource from plugin “{0}” with compoundItemTemplate=\"{1}\" ({2})", plugin.Name, compoundItemTemplate?.Id, traceId));
            }

            // A null argument throws here, after the start entry was written, so in the log such a
            // call shows a start with no matching end.
            if (compoundItemTemplate == null)
            {
                throw new ArgumentNullException(nameof(compoundItemTemplate));
            }

            // TryGet reports a miss by returning null rather than by throwing, which is why the
            // null check below is needed to turn a miss into an error.
            IModifierSchema result = ServiceFactory.Instance.ServerEntities.TryGet<IModifierSchema>(compoundItemTemplate.Id);

            if (result == null)
            {
                // The exception names the API interface type the plugin passed in, not
                // IModifierSchema, so the error is reported in the plugin's terms. Because it is
                // thrown before the end entry, a failed lookup leaves only the start entry in the
                // trace.
                throw new Exceptions.EntityNotFoundException(compoundItemTemplate.Id, typeof(IxteMexApiV7::IxteMex.Api.Data.Assortment.ICompoundItemTemplate));
            }

            if (traceEnabled)
            {
                // The result is formatted through its own ToString, so what this end entry shows
                // depends on the entity type's text form.
                Log.Trace(String.Format("End method GetCompoundItemTemplateSource from plugin “{0}” with {1} ({2})", plugin.Name, result, traceId));
            }

            return result;
        }

        /// <summary>
        /// Same lookup as GetCompoundItemTemplateSource, but a missing entity yields null. A null
        /// argument still throws, so only the entity's absence is tolerated, not a missing input.
        /// </summary>
        internal IModifierSchema TryGetCompoundItemTemplateSource(IxteMexApiV7::IxteMex.Api.Data.Assortment.ICompoundItemTemplate compoundItemTemplate)
        {
            bool traceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string traceId = traceEnabled ? Guid.NewGuid().ToString() : String.Empty;

            if (traceEnabled)
            {
                Log.Trace(String.Format("Start method TryGetCompoundItemTemplateSource from plugin “{0}” with compoundItemTemplate=\"{1}\" ({2})", plugin.Name, compoundItemTemplate?.Id, traceId));
            }

            if (compoundItemTemplate == null)
            {
                throw new ArgumentNullException(nameof(compoundItemTemplate));
            }

            // No miss check follows, so every caller must handle a null result itself.
            var result = ServiceFactory.Instance.ServerEntities.TryGet<IModifierSchema>(compoundItemTemplate.Id);

            if (traceEnabled)
            {
                // On a miss, the null result formats as an empty string, so the end entry shows
                // nothing between "with" and the trace id.
                Log.Trace(String.Format("End method TryGetCompoundItemTemplateSource from plugin “{0}” with {1} ({2})", plugin.Name, result, traceId));
            }

            return result;
        }

        #endregion

        #region Area: RemovalTypes

        /// <summary>
        /// Resolves a plugin's removal type to the server's removal type by Id, using the same
        /// sequence as the other strict methods: start entry, null check, lookup, miss check, end
        /// entry.
        /// </summary>
        internal IRemovalType GetRemovalTypeSource(IxteMexApiV7::IxteMex.Api.Data.Orders.IRemovalType removalType)
        {
            bool traceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string traceId = traceEnabled ? Guid.NewGuid().ToString() : String.Empty;

            if (traceEnabled)
            {
                Log.Trace(String.Format("Start method GetRemovalTypeSource from plugin “{0}” with removalType=\"{1}\" ({2})", plugin.Name, removalType?.Id, traceId));
            }

            if (removalType == null)
            {
                throw new ArgumentNullException(nameof(removalType));
            }

            // Looked up in ServerEntities. The short IRemovalType here is the server type from the
            // using alias, while the parameter is the V7 API type of the same name.
            IRemovalType result = ServiceFactory.Instance.ServerEntities.TryGet<IRemovalType>(removalType.Id);

            if (result == null)
            {
                // The type passed to the exception is the API-side removal type, so the message
                // matches what the plugin supplied.
                throw new Exceptions.EntityNotFoundException(removalType.Id, typeof(IxteMexApiV7::IxteMex.Api.Data.Orders.IRemovalType));
            }

            if (traceEnabled)
            {
                Log.Trace(String.Format("End method GetRemovalTypeSource from plugin “{0}” with {1} ({2})", plugin.Name, result, traceId));
            }

            return result;
        }

        /// <summary>
        /// Non-throwing counterpart of GetRemovalTypeSource: a missing entity returns null, while a
        /// null argument still throws ArgumentNullException.
        /// </summary>
        internal IRemovalType TryGetRemovalTypeSource(IxteMexApiV7::IxteMex.Api.Data.Orders.IRemovalType removalType)
        {
            bool traceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string traceId = traceEnabled ? Guid.NewGuid().ToString() : String.Empty;

            if (traceEnabled)
            {
                Log.Trace(String.Format("Start method TryGetRemovalTypeSource from plugin “{0}” with removalType=\"{1}\" ({2})", plugin.Name, removalType?.Id, traceId));
            }

            if (removalType == null)
            {
                throw new ArgumentNullException(nameof(removalType));
            }

            // The result goes back unchecked, and null means no server removal type has this Id.
            var result = ServiceFactory.Instance.ServerEntities.TryGet<IRemovalType>(removalType.Id);

            if (traceEnabled)
            {
                Log.Trace(String.Format("End method TryGetRemovalTypeSource from plugin “{0}” with {1} ({2})", plugin.Name, result, traceId));
            }

            return result;
        }

        #endregion

        #region Area: Orders

        /// <summary>
        /// Resolves a plugin's order to the server's base order entity. Orders are read from
        /// FrontEntities, not from ServerEntities like the reference data above.
        /// </summary>
        internal IBaseOrderEntity GetOrderSource(IxteMexApiV7::IxteMex.Api.Data.Orders.IOrder order)
        {
            bool traceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string traceId = traceEnabled ? Guid.NewGuid().ToString() : String.Empty;

            if (traceEnabled)
            {
                // For example, with tracing on and an order whose Id prints as X, this writes:
                // Start method GetOrderSource from plugin “name” with order="X" (guid). The end
                // entry later carries the same guid.
                Log.Trace(String.Format("Start method GetOrderSource from plugin “{0}” with order=\"{1}\" ({2})", plugin.Name, order?.Id, traceId));
            }

            if (order == null)
            {
                throw new ArgumentNullException(nameof(order));
            }

            // TryGet<IBaseOrderEntity> is asked by Id alone, and a null result is the only sign of
            // a miss that this method checks.
            IBaseOrderEntity result = ServiceFactory.Instance.FrontEntities.TryGet<IBaseOrderEntity>(order.Id);

            if (result == null)
            {
                // The error names IOrder, the type the plugin holds, rather than the server-side
                // entity type.
                throw new Exceptions.EntityNotFoundException(order.Id, typeof(IxteMexApiV7::IxteMex.Api.Data.Orders.IOrder));
            }

            if (traceEnabled)
            {
                Log.Trace(String.Format("End method GetOrderSource from plugin “{0}” with {1} ({2})", plugin.Name, result, traceId));
            }

            return result;
        }

        /// <summary>
        /// Same FrontEntities lookup as GetOrderSource, but a missing order comes back as null
        /// instead of raising EntityNotFoundException.
        /// </summary>
        internal IBaseOrderEntity TryGetOrderSource(IxteMexApiV7::IxteMex.Api.Data.Orders.IOrder order)
        {
            bool traceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string traceId = traceEnabled ? Guid.NewGuid().ToString() : String.Empty;

            if (traceEnabled)
            {
                Log.Trace(String.Format("Start method TryGetOrderSource from plugin “{0}” with order=\"{1}\" ({2})", plugin.Name, order?.Id, traceId));
            }

            if (order == null)
            {
                throw new ArgumentNullException(nameof(order));
            }

            // A null here is passed straight through to the caller.
            var result = ServiceFactory.Instance.FrontEntities.TryGet<IBaseOrderEntity>(order.Id);

            if (traceEnabled)
            {
                Log.Trace(String.Format("End method TryGetOrderSource from plugin “{0}” with {1} ({2})", plugin.Name, result, traceId));
            }

            return result;
        }

        #endregion

        #region Area: DeliveryOrders

        /// <summary>
        /// Resolves a plugin's delivery order to the server's delivery order entity in
        /// FrontEntities. It throws on a null argument or when nothing is found for the Id.
        /// </summary>
        internal IDeliveryOrderEntity GetDeliveryOrderSource(IxteMexApiV7::IxteMex.Api.Data.Orders.IDeliveryOrder deliveryOrder)
        {
            bool traceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string traceId = traceEnabled ? Guid.NewGuid().ToString() : String.Empty;

            if (traceEnabled)
            {
                Log.Trace(String.Format("Start method GetDeliveryOrderSource from plugin “{0}” with deliveryOrder=\"{1}\" ({2})", plugin.Name, deliveryOrder?.Id, traceId));
            }

            if (deliveryOrder == null)
            {
                throw new ArgumentNullException(nameof(deliveryOrder));
            }

            // The lookup is typed as IDeliveryOrderEntity, which is narrower than the
            // IBaseOrderEntity requested by GetOrderSource.
            IDeliveryOrderEntity result = ServiceFactory.Instance.FrontEntities.TryGet<IDeliveryOrderEntity>(deliveryOrder.Id);

            if (result == null)
            {
                // The error reports IDeliveryOrder, so a caller can tell a failed delivery lookup
                // apart from a failed plain order lookup.
                throw new Exceptions.EntityNotFoundException(deliveryOrder.Id, typeof(IxteMexApiV7::IxteMex.Api.Data.Orders.IDeliveryOrder));
            }

            if (traceEnabled)
            {
                Log.Trace(String.Format("End method GetDeliveryOrderSource from plugin “{0}” with {1} ({2})", plugin.Name, result, traceId));
            }

            return result;
        }

        /// <summary>
        /// Lenient form of GetDeliveryOrderSource: the argument must be non-null, but an unknown Id
        /// gives null.
        /// </summary>
        internal IDeliveryOrderEntity TryGetDeliveryOrderSource(IxteMexApiV7::IxteMex.Api.Data.Orders.IDeliveryOrder deliveryOrder)
        {
            bool traceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string traceId = traceEnabled ? Guid.NewGuid().ToString() : String.Empty;

            if (traceEnabled)
            {
                Log.Trace(String.Format("Start method TryGetDeliveryOrderSource from plugin “{0}” with deliveryOrder=\"{1}\" ({2})", plugin.Name, deliveryOrder?.Id, traceId));
            }

            if (deliveryOrder == null)
            {
                throw new ArgumentNullException(nameof(deliveryOrder));
            }

            var result = ServiceFactory.Instance.FrontEntities.TryGet<IDeliveryOrderEntity>(deliveryOrder.Id);

            if (traceEnabled)
            {
                Log.Trace(String.Format("End method TryGetDeliveryOrderSource from plugin “{0}” with {1} ({2})", plugin.Name, result, traceId));
            }

            return result;
        }

        #endregion

        #region Area: PriceCategories

        /// <summary>
        /// Resolves a plugin's price category to the server's client price category, which is
        /// looked up in ServerEntities.
        /// </summary>
        internal IClientPriceCategory GetPriceCategorySource(IxteMexApiV7::IxteMex.Api.Data.Orders.IPriceCategory priceCategory)
        {
            bool traceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string traceId = traceEnabled ? Guid.NewGuid().ToString() : String.Empty;

            if (traceEnabled)
            {
                Log.Trace(String.Format("Start method GetPriceCategorySource from plugin “{0}” with priceCategory=\"{1}\" ({2})", plugin.Name, priceCategory?.Id, traceId));
            }

            if (priceCategory == null)
            {
                throw new ArgumentNullException(nameof(priceCategory));
            }

            // The server type IClientPriceCategory differs in name from the API's IPriceCategory,
            // and only the Id links the two.
            IClientPriceCategory result = ServiceFactory.Instance.ServerEntities.TryGet<IClientPriceCategory>(priceCategory.Id);

            if (result == null)
            {
                throw new Exceptions.EntityNotFoundException(priceCategory.Id, typeof(IxteMexApiV7::IxteMex.Api.Data.Orders.IPriceCategory));
            }

            if (traceEnabled)
            {
                Log.Trace(String.Format("End method GetPriceCategorySource from plugin “{0}” with {1} ({2})", plugin.Name, result, traceId));
            }

            return result;
        }

        /// <summary>
        /// Returns null instead of throwing when no client price category matches; a null argument
        /// still throws.
        /// </summary>
        internal IClientPriceCategory TryGetPriceCategorySource(IxteMexApiV7::IxteMex.Api.Data.Orders.IPriceCategory priceCategory)
        {
            bool traceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string traceId = traceEnabled ? Guid.NewGuid().ToString() : String.Empty;

            if (traceEnabled)
            {
                Log.Trace(String.Format("Start method TryGetPriceCategorySource from plugin “{0}” with priceCategory=\"{1}\" ({2})", plugin.Name, priceCategory?.Id, traceId));
            }

            if (priceCategory == null)
            {
                throw new ArgumentNullException(nameof(priceCategory));
            }

            var result = ServiceFactory.Instance.ServerEntities.TryGet<IClientPriceCategory>(priceCategory.Id);

            if (traceEnabled)
            {
                Log.Trace(String.Format("End method TryGetPriceCategorySource from plugin “{0}” with {1} ({2})", plugin.Name, result, traceId));
            }

            return result;
        }

        #endregion

        #region Area: DiscountTypes

        /// <summary>
        /// Resolves a plugin's discount type to the server's base discount type in ServerEntities,
        /// throwing when nothing matches.
        /// </summary>
        internal IBaseDiscountType GetDiscountTypeSource(IxteMexApiV7::IxteMex.Api.Data.Orders.IDiscountType discountType)
        {
            bool traceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string traceId = traceEnabled ? Guid.NewGuid().ToString() : String.Empty;

            if (traceEnabled)
            {
                Log.Trace(String.Format("Start method GetDiscountTypeSource from plugin “{0}” with discountType=\"{1}\" ({2})", plugin.Name, discountType?.Id, traceId));
            }

            if (discountType == null)
            {
                throw new ArgumentNullException(nameof(discountType));
            }

            // The lookup asks for IBaseDiscountType, the server type aliased at the top, for the
            // API's IDiscountType.
            IBaseDiscountType result = ServiceFactory.Instance.ServerEntities.TryGet<IBaseDiscountType>(discountType.Id);

            if (result == null)
            {
                throw new Exceptions.EntityNotFoundException(discountType.Id, typeof(IxteMexApiV7::IxteMex.Api.Data.Orders.IDiscountType));
            }

            if (traceEnabled)
            {
                Log.Trace(String.Format("End method GetDiscountTypeSource from plugin “{0}” with {1} ({2})", plugin.Name, result, traceId));
            }

            return result;
        }

        /// <summary>
        /// Null-returning counterpart of GetDiscountTypeSource, following the same logging and
        /// argument check.
        /// </summary>
        internal IBaseDiscountType TryGetDiscountTypeSource(IxteMexApiV7::IxteMex.Api.Data.Orders.IDiscountType discountType)
        {
            bool traceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string traceId = traceEnabled ? Guid.NewGuid().ToString() : String.Empty;

            if (traceEnabled)
            {
                Log.Trace(String.Format("Start method TryGetDiscountTypeSource from plugin “{0}” with discountType=\"{1}\" ({2})", plugin.Name, discountType?.Id, traceId));
            }

            if (discountType == null)
            {
                throw new ArgumentNullException(nameof(discountType));
            }

            var result = ServiceFactory.Instance.ServerEntities.TryGet<IBaseDiscountType>(discountType.Id);

            if (traceEnabled)
            {
                Log.Trace(String.Format("End method TryGetDiscountTypeSource from plugin “{0}” with {1} ({2})", plugin.Name, result, traceId));
            }

            return result;
        }

        #endregion

        #region Area: DiscountCards

        /// <summary>
        /// Resolves a plugin's discount card to the server's discount card with the same Id in
        /// ServerEntities. The API and server types share the name IDiscountCard and are told apart
        /// by the extern alias.
        /// </summary>
        internal IDiscountCard GetDiscountCardSource(IxteMexApiV7::IxteMex.Api.Data.Orders.IDiscountCard discountCard)
        {
            bool traceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string traceId = traceEnabled ? Guid.NewGuid().ToString() : String.Empty;

            if (traceEnabled)
            {
                Log.Trace(String.Format("Start method GetDiscountCardSource from plugin “{0}” with discountCard=\"{1}\" ({2})", plugin.Name, discountCard?.Id, traceId));
            }

            if (discountCard == null)
            {
                throw new ArgumentNullException(nameof(discountCard));
            }

            // The unqualified IDiscountCard here is the server type from the using alias, not the
            // parameter's type.
            IDiscountCard result = ServiceFactory.Instance.ServerEntities.TryGet<IDiscountCard>(discountCard.Id);

            if (result == null)
            {
                throw new Exceptions.EntityNotFoundException(discountCard.Id, typeof(IxteMexApiV7::IxteMex.Api.Data.Orders.IDiscountCard));
            }

            if (traceEnabled)
            {
                Log.Trace(String.Format("End method GetDiscountCardSource from plugin “{0}” with {1} ({2})", plugin.Name, result, traceId));
            }

            return result;
        }

        /// <summary>
        /// Like GetDiscountCardSource, but an unknown Id is returned as null rather than reported
        /// as an exception.
        /// </summary>
        internal IDiscountCard TryGetDiscountCardSource(IxteMexApiV7::IxteMex.Api.Data.Orders.IDiscountCard discountCard)
        {
            bool traceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string traceId = traceEnabled ? Guid.NewGuid().ToString() : String.Empty;

            if (traceEnabled)
            {
                Log.Trace(String.Format("Start method TryGetDiscountCardSource from plugin “{0}” with discountCard=\"{1}\" ({2})", plugin.Name, discountCard?.Id, traceId));
            }

            if (discountCard == null)
            {
                throw new ArgumentNullException(nameof(discountCard));
            }

            var result = ServiceFactory.Instance.ServerEntities.TryGet<IDiscountCard>(discountCard.Id);

            if (traceEnabled)
            {
                Log.Trace(String.Format("End method TryGetDiscountCardSource from plugin “{0}” with {1} ({2})", plugin.Name, result, traceId));
            }

            return result;
        }

        #endregion

        #region Area: KitchenOrders

        /// <summary>
        /// Resolves a plugin's kitchen order to the server's kitchen order in FrontEntities. The
        /// parameter and return types are both named IKitchenOrder, and the parameter is fully
        /// qualified through the alias to tell them apart.
        /// </summary>
        internal IKitchenOrder GetKitchenOrderSource(IxteMexApiV7::IxteMex.Api.Data.Kitchen.IKitchenOrder kitchenOrder)
        {
            bool traceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string traceId = traceEnabled ? Guid.NewGuid().ToString() : String.Empty;

            if (traceEnabled)
            {
                Log.Trace(String.Format("Start method GetKitchenOrderSource from plugin “{0}” with kitchenOrder=\"{1}\" ({2})", plugin.Name, kitchenOrder?.Id, traceId));
            }

            if (kitchenOrder == null)
            {
                throw new ArgumentNullException(nameof(kitchenOrder));
            }

            // Reads from FrontEntities, the same store used for orders and delivery orders.
            IKitchenOrder result = ServiceFactory.Instance.FrontEntities.TryGet<IKitchenOrder>(kitchenOrder.Id);

            if (result == null)
            {
                // The type recorded in the exception is the API kitchen order interface, matching
                // the argument.
                throw new Exceptions.EntityNotFoundException(kitchenOrder.Id, typeof(IxteMexApiV7::IxteMex.Api.Data.Kitchen.IKitchenOrder));
            }

            if (traceEnabled)
            {
                Log.Trace(String.Format("End method GetKitchenOrderSource from plugin “{0}” with {1} ({2})", plugin.Name, result, traceId));
            }

            return result;
        }

        /// <summary>
        /// Lenient variant of GetKitchenOrderSource: null comes back when no kitchen order has this
        /// Id.
        /// </summary>
        internal IKitchenOrder TryGetKitchenOrderSource(IxteMexApiV7::IxteMex.Api.Data.Kitchen.IKitchenOrder kitchenOrder)
        {
            bool traceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string traceId = traceEnabled ? Guid.NewGuid().ToString() : String.Empty;

            if (traceEnabled)
            {
                Log.Trace(String.Format("Start method TryGetKitchenOrderSource from plugin “{0}” with kitchenOrder=\"{1}\" ({2})", plugin.Name, kitchenOrder?.Id, traceId));
            }

            if (kitchenOrder == null)
            {
                throw new ArgumentNullException(nameof(kitchenOrder));
            }

            var result = ServiceFactory.Instance.FrontEntities.TryGet<IKitchenOrder>(kitchenOrder.Id);

            if (traceEnabled)
            {
                Log.Trace(String.Format("End method TryGetKitchenOrderSource from plugin “{0}” with {1} ({2})", plugin.Name, result, traceId));
            }

            return result;
        }

        #endregion

        #region Area: ProductStocksLists

        /// <summary>
        /// Resolves a plugin's product stocks list to the server's product stocks container in
        /// FrontEntities. Only this strict form is defined here, so callers that need a lookup that
        /// does not throw have no TryGet partner in this file.
        /// </summary>
        internal IProductStocksContainer GetProductStocksListSource(IxteMexApiV7::IxteMex.Api.Data.ProductStocks.IProductStocksList productStocksList)
        {
            bool traceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string traceId = traceEnabled ? Guid.NewGuid().ToString() : String.Empty;

            if (traceEnabled)
            {
                Log.Trace(String.Format("Start method GetProductStocksListSource from plugin “{0}” with productStocksList=\"{1}\" ({2})", plugin.Name, productStocksList?.Id, traceId));
            }

            if (productStocksList == null)
            {
                throw new ArgumentNullException(nameof(productStocksList));
            }

            // The API's list type and the server's container type are linked only through the
            // shared Id.
            IProductStocksContainer result = ServiceFactory.Instance.FrontEntities.TryGet<IProductStocksContainer>(productStocksList.Id);

            if (result == null)
            {
                // The exception names IProductStocksList, the type the plugin supplied, not
                // IProductStocksContainer.
                throw new Exceptions.EntityNotFoundException(productStocksList.Id, typeof(IxteMexApiV7::IxteMex.Api.Data.ProductStocks.IProductStocksList));
            }

            if (traceEnabled)
            {
                Log.Trace(String.Format("End method GetProductStocksListSource from plugin “{0}” with {1} ({2})", plugin.Name, result, traceId));
            }

            // The result is never null here, because the miss check above has already thrown.
            return result;
        }

        #endregion
    }
}
