extern alias IxteMexApiV10;
extern alias IxteMexApiV10Preview2;
using System;
using System.Diagnostics.CodeAnalysis;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Kitchen;
using Brarovo.CashServer.Services.Data.ProductStocks;
using IxteMexApiV10::IxteMex.Api.Data.Common;
using IxteMexApiV10::IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using Brarovo.Framework.Common.Log;

namespace IxteMex.Api.V10Preview2
{
    using IxteMexApiV10::IxteMex.Api;
    using IxteMexApiV10Preview2::IxteMex.Api.V10Preview2;

    /// <summary>
    /// Внутренний сервис для работы с заказами
    /// </summary>
    internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal
    {
        /// <summary>
        /// Возвращает сущность с id объекта передачи данных <paramref name="cookingPlaceType"/>.
        /// </summary>
        /// <param name="cookingPlaceType">
        /// Объект, для которого требуется вернуть сущность.
        /// </param>
        /// <returns>
        /// Сущность с id объекта <paramref name="cookingPlaceType"/>.
        /// </returns>
        /// <exception cref="ArgumentNullException"><paramref name="cookingPlaceType" /> равен <see langword="null" />.</exception>
        /// <exception cref="EntityNotFoundException">Не найдена сущность по id данному объекту передачи данных <paramref name="cookingPlaceType"/>.</exception>
        internal ICookingPlaceType GetCookingPlaceTypeSource(IxteMexApiV10::IxteMex.Api.Data.Orders.ICookingPlaceType cookingPlaceType)
        {
            // The trace level is read once per call, so the Start and End lines agree even if the
            // log level changes while the lookup runs.
            var enableTrace = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            // A fresh marker per call ties the Start and End lines together when several plugins
            // call at once. The Guid is only made when tracing is on, so normal calls skip its
            // cost.
            var traceIdMarker = enableTrace ? Guid.NewGuid().ToString() : string.Empty;
            // This runs before the null check and uses ?. on purpose. A null argument still leaves
            // a Start line, with an empty id, before the exception. No End line follows a throw,
            // so an unmatched marker in the log means the call failed.
            if (enableTrace) Log.Trace($"Start method GetCookingPlaceTypeSource from plugin “{plugin.Name}” with cookingPlaceType=\"{cookingPlaceType?.Id}\" ({traceIdMarker})");
            // Null is rejected before the store lookup, because reading .Id on null would raise
            // NullReferenceException instead of the documented ArgumentNullException.
            if (cookingPlaceType == null)
            {
                throw new ArgumentNullException(nameof(cookingPlaceType));
            }
            // Cooking place types are looked up in ServerEntities. A miss throws
            // EntityNotFoundException naming the plugin-facing interface type, not the internal
            // one, so the plugin sees the type it passed in.
            var frontEntitySource = ServiceFactory.Instance.ServerEntities.TryGet<ICookingPlaceType>(cookingPlaceType.Id) ?? throw new EntityNotFoundException(cookingPlaceType.Id, typeof(IxteMexApiV10::IxteMex.Api.Data.Orders.ICookingPlaceType));
            // Null is never logged here, because a missing entity has already thrown.
            if (enableTrace) Log.Trace($"End method GetCookingPlaceTypeSource from plugin “{plugin.Name}” with {frontEntitySource} ({traceIdMarker})");
            return frontEntitySource;
        }

        /// <summary>
        /// Возвращает сущность с id объекта передачи данных <paramref name="cookingPlaceType"/> или null, если такая сущность не найдена.
        /// </summary>
        /// <param name="cookingPlaceType">
        /// Объект, для которого требуется вернуть сущность.
        /// </param>
        /// <returns>
        /// Сущность с id объекта <paramref name="cookingPlaceType"/>.
        /// </returns>
        /// <exception cref="ArgumentNullException"><paramref name="cookingPlaceType" /> равен <see langword="null" />.</exception>
        internal ICookingPlaceType TryGetCookingPlaceTypeSource(IxteMexApiV10::IxteMex.Api.Data.Orders.ICookingPlaceType cookingPlaceType)
        {
            // Same trace pairing as the throwing variant. Keep both methods' log formats in step.
            var enableTrace = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var traceIdMarker = enableTrace ? Guid.NewGuid().ToString() : string.Empty;
            if (enableTrace) Log.Trace($"Start method TryGetCookingPlaceTypeSource from plugin “{plugin.Name}” with cookingPlaceType=\"{cookingPlaceType?.Id}\" ({traceIdMarker})");
            // This variant still throws on a null argument. Only a missing entity gives null.
            if (cookingPlaceType == null)
            {
                throw new ArgumentNullException(nameof(cookingPlaceType));
            }
            // It uses the same ServerEntities store as GetCookingPlaceTypeSource but has no throw,
            // so the caller must handle a null result.
            var frontEntitySource = ServiceFactory.Instance.ServerEntities.TryGet<ICookingPlaceType>(cookingPlaceType.Id);
            // When nothing is found, the interpolated entity is empty, so the End line shows
            // nothing after "with".
            if (enableTrace) Log.Trace($"End method TryGetCookingPlaceTypeSource from plugin “{plugin.Name}” with {frontEntitySource} ({traceIdMarker})");
            return frontEntitySource;
        }

        /// <summary>
        /// Возвращает сущность с id объекта передачи данных <paramref name="priceCategory"/>.
        /// </summary>
        /// <param name="priceCategory">
        /// Объект, для которого требуется вернуть сущность.
        /// </param>
        /// <returns>
        /// Сущность с id объекта <paramref name="priceCategory"/>.
        /// </returns>
        /// <exception cref="ArgumentNullException"><paramref name="priceCategory" /> равен <see langword="null" />.</exception>
        /// <exception cref="EntityNotFoundException">Не найдена сущность по id данному объекту передачи данных <paramref name="priceCategory"/>.</exception>
        internal IClientPriceCategory GetPriceCategorySource(IxteMexApiV10::IxteMex.Api.Data.Orders.IPriceCategory priceCategory)
        {
            var enableTrace = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var traceIdMarker = enableTrace ? Guid.NewGuid().ToString() : string.Empty;
            if (enableTrace) Log.Trace($"Start method GetPriceCategorySource from plugin “{plugin.Name}” with priceCategory=\"{priceCategory?.Id}\" ({traceIdMarker})");
            if (priceCategory == null)
            {
                throw new ArgumentNullException(nameof(priceCategory));
            }
            // Price categories resolve to IClientPriceCategory from ServerEntities. The exception
            // is reported against IPriceCategory.
            var frontEntitySource = ServiceFactory.Instance.ServerEntities.TryGet<IClientPriceCategory>(priceCategory.Id) ?? throw new EntityNotFoundException(priceCategory.Id, typeof(IxteMexApiV10::IxteMex.Api.Data.Orders.IPriceCategory));
            if (enableTrace) Log.Trace($"End method GetPriceCategorySource from plugin “{plugin.Name}” with {frontEntitySource} ({traceIdMarker})");
            return frontEntitySource;
        }

        /// <summary>
        /// Возвращает сущность с id объекта передачи данных <paramref name="priceCategory"/> или null, если такая сущность не найдена.
        /// </summary>
        /// <param name="priceCategory">
        /// Объект, для которого требуется вернуть сущность.
        /// </param>
        /// <returns>
        /// Сущность с id объекта <paramref name="priceCategory"/>.
        /// </returns>
        /// <exception cref="ArgumentNullException"><paramref name="priceCategory" /> равен <see langword="null" />.</exception>
        internal IClientPriceCategory TryGetPriceCategorySource(IxteMexApiV10::IxteMex.Api.Data.Orders.IPriceCategory priceCategory)
        {
            var enableTrace = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var traceIdMarker = enableTrace ? Guid.NewGuid().ToString() : string.Empty;
            if (enableTrace) Log.Trace($"Start method TryGetPriceCategorySource from plugin “{plugin.Name}” with priceCategory=\"{priceCategory?.Id}\" ({traceIdMarker})");
            if (priceCategory == null)
            {
                throw new ArgumentNullException(nameof(priceCategory));
            }
            // It returns null for an unknown id, and the End line then shows an empty entity.
            var frontEntitySource = ServiceFactory.Instance.ServerEntities.TryGet<IClientPriceCategory>(priceCategory.Id);
            if (enableTrace) Log.Trace($"End method TryGetPriceCategorySource from plugin “{plugin.Name}” with {frontEntitySource} ({traceIdMarker})");
            return frontEntitySource;
        }

        /// <summary>
        /// Возвращает сущность с id объекта передачи данных <paramref name="discountType"/>.
        /// </summary>
        /// <param name="discountType">
        /// Объект, для которого требуется вернуть сущность.
        /// </param>
        /// <returns>
        /// Сущность с id объекта <paramref name="discountType"/>.
        /// </returns>
        /// <exception cref="ArgumentNullException"><paramref name="discountType" /> равен <see langword="null" />.</exception>
        /// <exception cref="EntityNotFoundException">Не найдена сущность по id данному объекту передачи данных <paramref name="discountType"/>.</exception>
        internal IBaseDiscountType GetDiscountTypeSource(IxteMexApiV10::IxteMex.Api.Data.Orders.IDiscountType discountType)
        {
            var enableTrace = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var traceIdMarker = enableTrace ? Guid.NewGuid().ToString() : string.Empty;
            if (enableTrace) Log.Trace($"Start method GetDiscountTypeSource from plugin “{plugin.Name}” with discountType=\"{discountType?.Id}\" ({traceIdMarker})");
            if (discountType == null)
            {
                throw new ArgumentNullException(nameof(discountType));
            }
            // Discount types resolve to the base type IBaseDiscountType, so callers that need a
            // specific discount kind must cast the result themselves.
            var frontEntitySource = ServiceFactory.Instance.ServerEntities.TryGet<IBaseDiscountType>(discountType.Id) ?? throw new EntityNotFoundException(discountType.Id, typeof(IxteMexApiV10::IxteMex.Api.Data.Orders.IDiscountType));
            if (enableTrace) Log.Trace($"End method GetDiscountTypeSource from plugin “{plugin.Name}” with {frontEntitySource} ({traceIdMarker})");
            return frontEntitySource;
        }

        /// <summary>
        /// Возвращает сущность с id объекта передачи данных <paramref name="discountType"/> или null, если такая сущность не найдена.
        /// </summary>
        /// <param name="discountType">
        /// Объект, для которого требуется вернуть сущность.
        /// </param>
        /// <returns>
        /// Сущность с id объекта <paramref name="discountType"/>.
        /// </returns>
        /// <exception cref="ArgumentNullException"><paramref name="discountType" /> равен <see langword="null" />.</exception>
        internal IBaseDiscountType TryGetDiscountTypeSource(IxteMexApiV10::IxteMex.Api.Data.Orders.IDiscountType discountType)
        {
            var enableTrace = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var traceIdMarker = enableTrace ? Guid.NewGuid().ToString() : string.Empty;
            if (enableTrace) Log.Trace($"Start method TryGetDiscountTypeSource from plugin “{plugin.Name}” with discountType=\"{discountType?.Id}\" ({traceIdMarker})");
            if (discountType == null)
            {
                throw new ArgumentNullException(nameof(discountType));
            }
            // It returns null when no discount type has this id.
            var frontEntitySource = ServiceFactory.Instance.ServerEntities.TryGet<IBaseDiscountType>(discountType.Id);
            if (enableTrace) Log.Trace($"End method TryGetDiscountTypeSource from plugin “{plugin.Name}” with {frontEntitySource} ({traceIdMarker})");
            return frontEntitySource;
        }

        /// <summary>
        /// Возвращает сущность с id объекта передачи данных <paramref name="discountCard"/>.
        /// </summary>
        /// <param name="discountCard">
        /// Объект, для которого требуется вернуть сущность.
        /// </param>
        /// <returns>
        /// Сущность с id объекта <paramref name="discountCard"/>.
        /// </returns>
        /// <exception cref="ArgumentNullException"><paramref name="discountCard" /> равен <see langword="null" />.</exception>
        /// <exception cref="EntityNotFoundException">Не найдена сущность по id данному объекту передачи данных <paramref name="discountCard"/>.</exception>
        internal IDiscountCard GetDiscountCardSource(IxteMexApiV10::IxteMex.Api.Data.Orders.IDiscountCard discountCard)
        {
            var enableTrace = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var traceIdMarker = enableTrace ? Guid.NewGuid().ToString() : string.Empty;
            if (enableTrace) Log.Trace($"Start method GetDiscountCardSource from plugin “{plugin.Name}” with discountCard=\"{discountCard?.Id}\" ({traceIdMarker})");
            if (discountCard == null)
            {
                throw new ArgumentNullException(nameof(discountCard));
            }
            // Discount cards come from ServerEntities. A miss is reported against the plugin's
            // IDiscountCard type.
            var frontEntitySource = ServiceFactory.Instance.ServerEntities.TryGet<IDiscountCard>(discountCard.Id) ?? throw new EntityNotFoundException(discountCard.Id, typeof(IxteMexApiV10::IxteMex.Api.Data.Orders.IDiscountCard));
            if (enableTrace) Log.Trace($"End method GetDiscountCardSource from plugin “{plugin.Name}” with {frontEntitySource} ({traceIdMarker})");
            return frontEntitySource;
        }

        /// <summary>
        /// Возвращает сущность с id объекта передачи данных <paramref name="discountCard"/> или null, если такая сущность не найдена.
        /// </summary>
        /// <param name="discountCard">
        /// Объект, для которого требуется вернуть сущность.
        /// </param>
        /// <returns>
        /// Сущность с id объекта <paramref name="discountCard"/>.
        /// </returns>
        /// <exception cref="ArgumentNullException"><paramref name="discountCard" /> равен <see langword="null" />.</exception>
        internal IDiscountCard TryGetDiscountCardSource(IxteMexApiV10::IxteMex.Api.Data.Orders.IDiscountCard discountCard)
        {
            var enableTrace = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var traceIdMarker = enableTrace ? Guid.NewGuid().ToString() : string.Empty;
            if (enableTrace) Log.Trace($"Start method TryGetDiscountCardSource from plugin “{plugin.Name}” with discountCard=\"{discountCard?.Id}\" ({traceIdMarker})");
            if (discountCard == null)
            {
                throw new ArgumentNullException(nameof(discountCard));
            }
            // It returns null when the card id is unknown.
            var frontEntitySource = ServiceFactory.Instance.ServerEntities.TryGet<IDiscountCard>(discountCard.Id);
            if (enableTrace) Log.Trace($"End method TryGetDiscountCardSource from plugin “{plugin.Name}” with {frontEntitySource} ({traceIdMarker})");
            return frontEntitySource;
        }

        /// <summary>
        /// Возвращает сущность с id объекта передачи данных <paramref name="kitchenOrder"/>.
        /// </summary>
        /// <param name="kitchenOrder">
        /// Объект, для которого требуется вернуть сущность.
        /// </param>
        /// <returns>
        /// Сущность с id объекта <paramref name="kitchenOrder"/>.
        /// </returns>
        /// <exception cref="ArgumentNullException"><paramref name="kitchenOrder" /> равен <see langword="null" />.</exception>
        /// <exception cref="EntityNotFoundException">Не найдена сущность по id данному объекту передачи данных <paramref name="kitchenOrder"/>.</exception>
        internal IKitchenOrder GetKitchenOrderSource(IxteMexApiV10::IxteMex.Api.Data.Kitchen.IKitchenOrder kitchenOrder)
        {
            var enableTrace = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var traceIdMarker = enableTrace ? Guid.NewGuid().ToString() : string.Empty;
            if (enableTrace) Log.Trace($"Start method GetKitchenOrderSource from plugin “{plugin.Name}” with kitchenOrder=\"{kitchenOrder?.Id}\" ({traceIdMarker})");
            if (kitchenOrder == null)
            {
                throw new ArgumentNullException(nameof(kitchenOrder));
            }
            // Kitchen orders are read from FrontEntities, not ServerEntities. Looking in the other
            // store would not find them by this id.
            var frontEntitySource = ServiceFactory.Instance.FrontEntities.TryGet<IKitchenOrder>(kitchenOrder.Id) ?? throw new EntityNotFoundException(kitchenOrder.Id, typeof(IxteMexApiV10::IxteMex.Api.Data.Kitchen.IKitchenOrder));
            if (enableTrace) Log.Trace($"End method GetKitchenOrderSource from plugin “{plugin.Name}” with {frontEntitySource} ({traceIdMarker})");
            return frontEntitySource;
        }

        /// <summary>
        /// Возвращает сущность с id объекта передачи данных <paramref name="kitchenOrder"/> или null, если такая сущность не найдена.
        /// </summary>
        /// <param name="kitchenOrder">
        /// Объект, для которого требуется вернуть сущность.
        /// </param>
        /// <returns>
        /// Сущность с id объекта <paramref name="kitchenOrder"/>.
        /// </returns>
        /// <exception cref="ArgumentNullException"><paramref name="kitchenOrder" /> равен <see langword="null" />.</exception>
        internal IKitchenOrder TryGetKitchenOrderSource(IxteMexApiV10::IxteMex.Api.Data.Kitchen.IKitchenOrder kitchenOrder)
        {
            var enableTrace = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var traceIdMarker = enableTrace ? Guid.NewGuid().ToString() : string.Empty;
            if (enableTrace) Log.Trace($"Start method TryGetKitchenOrderSource from plugin “{plugin.Name}” with kitchenOrder=\"{kitchenOrder?.Id}\" ({traceIdMarker})");
            if (kitchenOrder == null)
            {
                throw new ArgumentNullException(nameof(kitchenOrder));
            }
            // This uses FrontEntities like the throwing variant and returns null when the order is
            // absent.
            var frontEntitySource = ServiceFactory.Instance.FrontEntities.TryGet<IKitchenOrder>(kitchenOrder.Id);
            if (enableTrace) Log.Trace($"End method TryGetKitchenOrderSource from plugin “{plugin.Name}” with {frontEntitySource} ({traceIdMarker})");
            return frontEntitySource;
        }

        /// <summary>
        /// Возвращает сущность с id объекта передачи данных <paramref name="productStocksList"/>.
        /// </summary>
        /// <param name="productStocksList">
        /// Объект, для которого требуется вернуть сущность.
        /// </param>
        /// <returns>
        /// Сущность с id объекта <paramref name="productStocksList"/>.
        /// </returns>
        /// <exception cref="ArgumentNullException"><paramref name="productStocksList" /> равен <see langword="null" />.</exception>
        /// <exception cref="EntityNotFoundException">Не найдена сущность по id данному объекту передачи данных <paramref name="productStocksList"/>.</exception>
        internal IProductStocksContainer GetProductStocksListSource(IxteMexApiV10::IxteMex.Api.Data.ProductStocks.IProductStocksList productStocksList)
        {
            var enableTrace = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var traceIdMarker = enableTrace ? Guid.NewGuid().ToString() : string.Empty;
            if (enableTrace) Log.Trace($"Start method GetProductStocksListSource from plugin “{plugin.Name}” with productStocksList=\"{productStocksList?.Id}\" ({traceIdMarker})");
            if (productStocksList == null)
            {
                throw new ArgumentNullException(nameof(productStocksList));
            }
            // A stock list is stored as IProductStocksContainer in FrontEntities. The returned
            // type differs from the plugin-facing IProductStocksList named in the exception.
            var frontEntitySource = ServiceFactory.Instance.FrontEntities.TryGet<IProductStocksContainer>(productStocksList.Id) ?? throw new EntityNotFoundException(productStocksList.Id, typeof(IxteMexApiV10::IxteMex.Api.Data.ProductStocks.IProductStocksList));
            if (enableTrace) Log.Trace($"End method GetProductStocksListSource from plugin “{plugin.Name}” with {frontEntitySource} ({traceIdMarker})");
            return frontEntitySource;
        }

        /// <summary>
        /// Возвращает сущность с id объекта передачи данных <paramref name="productStocksList"/> или null, если такая сущность не найдена.
        /// </summary>
        /// <param name="productStocksList">
        /// Объект, для которого требуется вернуть сущность.
        /// </param>
        /// <returns>
        /// Сущность с id объекта <paramref name="productStocksList"/>.
        /// </returns>
        /// <exception cref="ArgumentNullException"><paramref name="productStocksList" /> равен <see langword="null" />.</exception>
        internal IProductStocksContainer TryGetProductStocksListSource(IxteMexApiV10::IxteMex.Api.Data.ProductStocks.IProductStocksList productStocksList)
        {
            var enableTrace = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var traceIdMarker = enableTrace ? Guid.NewGuid().ToString() : string.Empty;
            if (enableTrace) Log.Trace($"Start method TryGetProductStocksListSource from plugin “{plugin.Name}” with productStocksList=\"{productStocksList?.Id}\" ({traceIdMarker})");
            if (productStocksList == null)
            {
                throw new ArgumentNullException(nameof(productStocksList));
            }
            // It uses the same FrontEntities store and returns null when no container has this id.
            var frontEntitySource = ServiceFactory.Instance.FrontEntities.TryGet<IProductStocksContainer>(productStocksList.Id);
            if (enableTrace) Log.Trace($"End method TryGetProductStocksListSource from plugin “{plugin.Name}” with {frontEntitySource} ({traceIdMarker})");
            return frontEntitySource;
        }

        /// <summary>
        /// Возвращает сущность с id объекта передачи данных <paramref name="deliveryCancelCause"/>.
        /// </summary>
        /// <param name="deliveryCancelCause">
        /// Объект, для которого требуется вернуть сущность.
        /// </param>
        /// <returns>
        /// Сущность с id объекта <paramref name="deliveryCancelCause"/>.
        /// </returns>
        /// <exception cref="ArgumentNullException"><paramref name="deliveryCancelCause" /> равен <see langword="null" />.</exception>
        /// <exception cref="EntityNotFoundException">Не найдена сущность по id данному объекту передачи данных <paramref name="deliveryCancelCause"/>.</exception>
        internal IDeliveryCancelCause GetDeliveryCancelCauseSource(IxteMexApiV10::IxteMex.Api.Data.Brd.IDeliveryCancelCause deliveryCancelCause)
        {
            var enableTrace = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var traceIdMarker = enableTrace ? Guid.NewGuid().ToString() : string.Empty;
            if (enableTrace) Log.Trace($"Start method GetDeliveryCancelCauseSource from plugin “{plugin.Name}” with deliveryCancelCause=\"{deliveryCancelCause?.Id}\" ({traceIdMarker})");
            if (deliveryCancelCause == null)
            {
                throw new ArgumentNullException(nameof(deliveryCancelCause));
            }
            // Delivery cancel causes come from ServerEntities.
            var frontEntitySource = ServiceFactory.Instance.ServerEntities.TryGet<IDeliveryCancelCause>(deliveryCancelCause.Id) ?? throw new EntityNotFoundException(deliveryCancelCause.Id, typeof(IxteMexApiV10::IxteMex.Api.Data.Brd.IDeliveryCancelCause));
            if (enableTrace) Log.Trace($"End method GetDeliveryCancelCauseSource from plugin “{plugin.Name}” with {frontEntitySource} ({traceIdMarker})");
            return frontEntitySource;
        }

        /// <summary>
        /// Возвращает сущность с id объекта передачи данных <paramref name="deliveryCancelCause"/> или null, если такая сущность не найдена.
        /// </summary>
        /// <param name="deliveryCancelCause">
        /// Объект, для которого требуется вернуть сущность.
        /// </param>
        /// <returns>
        /// Сущность с id объекта <paramref name="deliveryCancelCause"/>.
        /// </returns>
        /// <exception cref="ArgumentNullException"><paramref name="deliveryCancelCause" /> равен <see langword="null" />.</exception>
        internal IDeliveryCancelCause TryGetDeliveryCancelCauseSource(IxteMexApiV10::IxteMex.Api.Data.Brd.IDeliveryCancelCause deliveryCancelCause)
        {
            var enableTrace = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var traceIdMarker = enableTrace ? Guid.NewGuid().ToString() : string.Empty;
            if (enableTrace) Log.Trace($"Start method TryGetDeliveryCancelCauseSource from plugin “{plugin.Name}” with deliveryCancelCause=\"{deliveryCancelCause?.Id}\" ({traceIdMarker})");
            if (deliveryCancelCause == null)
            {
                throw new ArgumentNullException(nameof(deliveryCancelCause));
            }
            // It returns null when the cause is unknown.
            var frontEntitySource = ServiceFactory.Instance.ServerEntities.TryGet<IDeliveryCancelCause>(deliveryCancelCause.Id);
            if (enableTrace) Log.Trace($"End method TryGetDeliveryCancelCauseSource from plugin “{plugin.Name}” with {frontEntitySource} ({traceIdMarker})");
            return frontEntitySource;
        }

        /// <summary>
        /// Возвращает сущность с id объекта передачи данных <paramref name="reserve"/>.
        /// </summary>
        /// <param name="reserve">
        /// Объект, для которого требуется вернуть сущность.
        /// </param>
        /// <returns>
        /// Сущность с id объекта <paramref name="reserve"/>.
        /// </returns>
        /// <exception cref="ArgumentNullException"><paramref name="reserve" /> равен <see langword="null" />.</exception>
        /// <exception cref="EntityNotFoundException">Не найдена сущность по id данному объекту передачи данных <paramref name="reserve"/>.</exception>
        internal IReserveEntity GetReserveSource(IxteMexApiV10::IxteMex.Api.Data.Brd.IReserve reserve)
        {
            var enableTrace = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var traceIdMarker = enableTrace ? Guid.NewGuid().ToString() : string.Empty;
            if (enableTrace) Log.Trace($"Start method GetReserveSource from plugin “{plugin.Name}” with reserve=\"{reserve?.Id}\" ({traceIdMarker})");
            if (reserve == null)
            {
                throw new ArgumentNullException(nameof(reserve));
            }
            // Reserves are read from FrontEntities as IReserveEntity. A miss is reported against
            // IReserve.
            var frontEntitySource = ServiceFactory.Instance.FrontEntities.TryGet<IReserveEntity>(reserve.Id) ?? throw new EntityNotFoundException(reserve.Id, typeof(IxteMexApiV10::IxteMex.Api.Data.Brd.IReserve));
            if (enableTrace) Log.Trace($"End method GetReserveSource from plugin “{plugin.Name}” with {frontEntitySource} ({traceIdMarker})");
            return frontEntitySource;
        }

        /// <summary>
        /// Возвращает сущность с id объекта передачи данных <paramref name="reserve"/> или null, если такая сущность не найдена.
        /// </summary>
        /// <param name="reserve">
        /// Объект, для которого требуется вернуть сущность.
        /// </param>
        /// <returns>
        /// Сущность с id объекта <paramref name="reserve"/>.
        /// </returns>
        /// <exception cref="ArgumentNullException"><paramref name="reserve" /> равен <see langword="null" />.</exception>
        internal IReserveEntity TryGetReserveSource(IxteMexApiV10::IxteMex.Api.Data.Brd.IReserve reserve)
        {
            var enableTrace = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var traceIdMarker = enableTrace ? Guid.NewGuid().ToString() : string.Empty;
            if (enableTrace) Log.Trace($"Start method TryGetReserveSource from plugin “{plugin.Name}” with reserve=\"{reserve?.Id}\" ({traceIdMarker})");
            if (reserve == null)
            {
                throw new ArgumentNullException(nameof(reserve));
            }
            // It returns null when the reserve is not in FrontEntities.
            var frontEntitySource = ServiceFactory.Instance.FrontEntities.TryGet<IReserveEntity>(reserve.Id);
            if (enableTrace) Log.Trace($"End method TryGetReserveSource from plugin “{plugin.Name}” with {frontEntitySource} ({traceIdMarker})");
            return frontEntitySource;
        }

        /// <summary>
        /// Возвращает сущность с id объекта передачи данных <paramref name="region"/>.
        /// </summary>
        /// <param name="region">
        /// Объект, для которого требуется вернуть сущность.
        /// </param>
        /// <returns>
        /// Сущность с id объекта <paramref name="region"/>.
        /// </returns>
        /// <exception cref="ArgumentNullException"><paramref name="region" /> равен <see langword="null" />.</exception>
        /// <exception cref="EntityNotFoundException">Не найдена сущность по id данному объекту передачи данных <paramref name="region"/>.</exception>
        internal IRegion GetRegionSource(IxteMexApiV10::IxteMex.Api.Data.Brd.IRegion region)
        {
            var enableTrace = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var traceIdMarker = enableTrace ? Guid.NewGuid().ToString() : string.Empty;
            if (enableTrace) Log.Trace($"Start method GetRegionSource from plugin “{plugin.Name}” with region=\"{region?.Id}\" ({traceIdMarker})");
            if (region == null)
            {
                throw new ArgumentNullException(nameof(region));
            }
            // Regions come from ServerEntities. A miss throws, so the End line below only ever
            // logs a found region.
            var frontEntitySource = ServiceFactory.Instance.ServerEntities.TryGet<IRegion>(region.Id) ?? throw new EntityNotFoundException(region.Id, typeof(IxteMexApiV10::IxteMex.Api.Data.Brd.IRegion));
            if (enableTrace) Log.Trace($"End method GetRegionSource from plugin “{plugin.Name}” with {frontEntitySource} ({traceIdMarker})");
            return frontEntitySource;
        }
    }
}
