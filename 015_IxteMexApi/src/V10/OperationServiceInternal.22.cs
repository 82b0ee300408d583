using System;
using log4net.Core;
using Brarovo.CashServer.Services;
using Brarovo.Framework.Common.Log;
using IxteMex.Api.Extensions;

namespace IxteMex.Api.V10
{
    /// <summary>
    /// Внутренний сервис, обеспечивающий API операций.
    /// </summary>
    internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal
    {
        /// <summary>
        /// Возвращает внутренний объект ресторана, связанный с указанным объектом плагина API.
        /// </summary>
        /// <param name="productScale">Объект плагина API, для которого требуется получить внутренний связанный объект.</param>
        /// <returns>Внутренний объект, связанный с исходным объектом плагина API.</returns>
        /// <exception cref="ArgumentNullException">Если указанный объект равен <see langword="null"/>.</exception>
        internal Brarovo.CashServer.Services.Data.IProductScale TryGetProductScaleSource(IxteMex.Api.Data.Assortment.IProductScale productScale)
        {
            // The trace level is read once, so the start and end entries of one call are either
            // both written or both skipped, even if the logging level changes while the lookup
            // runs.
            var logTrace = Log.Logger.IsEnabledFor(Level.Trace);
            // A new identifier is created only when tracing is on. It pairs the start and end
            // entries of one call when several plugins call at once. Without tracing, no Guid is
            // made, which keeps the untraced path cheap.
            var operationId = logTrace ? Guid.NewGuid().ToString() : string.Empty;

            // The start entry is written before the null check, so a call with a null argument
            // still leaves a start trace. The "?." prints an empty id instead of throwing from
            // inside the logging code.
            if (logTrace)
            {
                Log.Trace(
                    $"Start method {nameof(TryGetProductScaleSource)} from plugin “{plugin.Name}” with {nameof(productScale)}=\"{productScale?.Id}\" ({operationId})");
            }

            // The argument is checked after the start trace and before any lookup. A null argument
            // raises ArgumentNullException, and no end entry is written for that call.
            if (productScale == null) throw new ArgumentNullException(nameof(productScale));
            // This is the "try" form. A missing record comes back as null and is not an error, so
            // callers must check for null themselves.
            var result = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IProductScale>(productScale.Id);

            // The end entry is reached only when the lookup returns. If the store lookup throws,
            // the start entry has no matching end entry under the same operation id.
            if (logTrace)
            {
                // A null result is shown as an empty value in the interpolated text, so a missing
                // record looks like "with  (id)" in the trace.
                Log.Trace($"End method {nameof(TryGetProductScaleSource)} from plugin “{plugin.Name}” with {result} ({operationId})");
            }

            return result;
        }

        /// <summary>
        /// Возвращает внутренний объект ресторана, связанный с указанным объектом плагина API.
        /// </summary>
        /// <param name="measuringUnit">Объект плагина API, для которого требуется получить внутренний связанный объект.</param>
        /// <returns>Внутренний объект, связанный с исходным объектом плагина API.</returns>
        /// <exception cref="ArgumentNullException">Если указанный объект равен <see langword="null"/>.</exception>
        /// <exception cref="Exceptions.EntityNotFoundException">Если для указанного объекта не удается найти внутренний связанный объект.</exception>
        internal Brarovo.CashServer.Services.Data.IMeasuringUnit GetMeasuringUnitSource(IxteMex.Api.Data.Assortment.IMeasuringUnit measuringUnit)
        {
            // This is the same tracing pattern as the other lookups: one level check per call, and
            // one identifier shared by the start and end entries.
            var logTrace = Log.Logger.IsEnabledFor(Level.Trace);
            var operationId = logTrace ? Guid.NewGuid().ToString() : string.Empty;

            if (logTrace)
            {
                Log.Trace(
                    $"Start method {nameof(GetMeasuringUnitSource)} from plugin “{plugin.Name}” with {nameof(measuringUnit)}=\"{measuringUnit?.Id}\" ({operationId})");
            }

            // The argument is checked after the start trace, so a null call is still traced before
            // it is rejected.
            if (measuringUnit == null) throw new ArgumentNullException(nameof(measuringUnit));
            // This is the "get" form. A missing record becomes an EntityNotFoundException instead
            // of a null result. The exception names the plugin API interface type, not the
            // internal record type, so the plugin sees its own type in the error.
            var result = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IMeasuringUnit>(measuringUnit.Id)
                         ?? throw new Exceptions.EntityNotFoundException(measuringUnit.Id, typeof(IxteMex.Api.Data.Assortment.IMeasuringUnit));

            // When the exception above is thrown, this end entry is skipped. The trace then shows
            // a start with no end for that operation id.
            if (logTrace)
            {
                Log.Trace($"End method {nameof(GetMeasuringUnitSource)} from plugin “{plugin.Name}” with {result} ({operationId})");
            }

            return result;
        }

        /// <summary>
        /// Возвращает внутренний объект ресторана, связанный с указанным объектом плагина API.
        /// </summary>
        /// <param name="measuringUnit">Объект плагина API, для которого требуется получить внутренний связанный объект.</param>
        /// <returns>Внутренний объект, связанный с исходным объектом плагина API.</returns>
        /// <exception cref="ArgumentNullException">Если указанный объект равен <see langword="null"/>.</exception>
        internal Brarovo.CashServer.Services.Data.IMeasuringUnit TryGetMeasuringUnitSource(IxteMex.Api.Data.Assortment.IMeasuringUnit measuringUnit)
        {
            var logTrace = Log.Logger.IsEnabledFor(Level.Trace);
            var operationId = logTrace ? Guid.NewGuid().ToString() : string.Empty;

            if (logTrace)
            {
                Log.Trace(
                    $"Start method {nameof(TryGetMeasuringUnitSource)} from plugin “{plugin.Name}” with {nameof(measuringUnit)}=\"{measuringUnit?.Id}\" ({operationId})");
            }

            if (measuringUnit == null) throw new ArgumentNullException(nameof(measuringUnit));
            // The lookup is done by the plugin object's Id in the server entity store. A missing
            // unit returns null to the caller.
            var result = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IMeasuringUnit>(measuringUnit.Id);

            if (logTrace)
            {
                Log.Trace($"End method {nameof(TryGetMeasuringUnitSource)} from plugin “{plugin.Name}” with {result} ({operationId})");
            }

            return result;
        }

        /// <summary>
        /// Возвращает внутренний объект ресторана, связанный с указанным объектом плагина API.
        /// </summary>
        /// <param name="productSize">Объект плагина API, для которого требуется получить внутренний связанный объект.</param>
        /// <returns>Внутренний объект, связанный с исходным объектом плагина API.</returns>
        /// <exception cref="ArgumentNullException">Если указанный объект равен <see langword="null"/>.</exception>
        /// <exception cref="Exceptions.EntityNotFoundException">Если для указанного объекта не удается найти внутренний связанный объект.</exception>
        internal Brarovo.CashServer.Services.Data.IProductSize GetProductSizeSource(IxteMex.Api.Data.Assortment.IProductSize productSize)
        {
            // One trace level check per call keeps the start and end entries paired.
            var logTrace = Log.Logger.IsEnabledFor(Level.Trace);
            var operationId = logTrace ? Guid.NewGuid().ToString() : string.Empty;

            if (logTrace)
            {
                Log.Trace(
                    $"Start method {nameof(GetProductSizeSource)} from plugin “{plugin.Name}” with {nameof(productSize)}=\"{productSize?.Id}\" ({operationId})");
            }

            // A null size is rejected after it has been traced with an empty id.
            if (productSize == null) throw new ArgumentNullException(nameof(productSize));
            // If no record is found, the exception carries the Id and the plugin-side size
            // interface type, not the internal type.
            var result = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IProductSize>(productSize.Id)
                         ?? throw new Exceptions.EntityNotFoundException(productSize.Id, typeof(IxteMex.Api.Data.Assortment.IProductSize));

            if (logTrace)
            {
                Log.Trace($"End method {nameof(GetProductSizeSource)} from plugin “{plugin.Name}” with {result} ({operationId})");
            }

            return result;
        }

        /// <summary>
        /// Возвращает внутренний объект ресторана, связанный с указанным объектом плагина API.
        /// </summary>
        /// <param name="productSize">Объект плагина API, для которого требуется получить внутренний связанный объект.</param>
        /// <returns>Внутренний объект, связанный с исходным объектом плагина API.</returns>
        /// <exception cref="ArgumentNullException">Если указанный объект равен <see langword="null"/>.</exception>
        internal Brarovo.CashServer.Services.Data.IProductSize TryGetProductSizeSource(IxteMex.Api.Data.Assortment.IProductSize productSize)
        {
            var logTrace = Log.Logger.IsEnabledFor(Level.Trace);
            var operationId = logTrace ? Guid.NewGuid().ToString() : string.Empty;

            if (logTrace)
            {
                Log.Trace(
                    $"Start method {nameof(TryGetProductSizeSource)} from plugin “{plugin.Name}” with {nameof(productSize)}=\"{productSize?.Id}\" ({operationId})");
            }

            if (productSize == null) throw new ArgumentNullException(nameof(productSize));
            // This "try" lookup returns null for an unknown size. Callers must handle that case.
            var result = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IProductSize>(productSize.Id);

            if (logTrace)
            {
                Log.Trace($"End method {nameof(TryGetProductSizeSource)} from plugin “{plugin.Name}” with {result} ({operationId})");
            }

            return result;
        }

        /// <summary>
        /// Возвращает внутренний объект ресторана, связанный с указанным объектом плагина API.
        /// </summary>
        /// <param name="productTag">Объект плагина API, для которого требуется получить внутренний связанный объект.</param>
        /// <returns>Внутренний объект, связанный с исходным объектом плагина API.</returns>
        /// <exception cref="ArgumentNullException">Если указанный объект равен <see langword="null"/>.</exception>
        /// <exception cref="Exceptions.EntityNotFoundException">Если для указанного объекта не удается найти внутренний связанный объект.</exception>
        internal Brarovo.CashServer.Services.Data.IProductTag GetProductTagSource(IxteMex.Api.Data.Assortment.IProductTag productTag)
        {
            // This follows the same tracing pattern: the level is read once, and the identifier is
            // created only while tracing.
            var logTrace = Log.Logger.IsEnabledFor(Level.Trace);
            var operationId = logTrace ? Guid.NewGuid().ToString() : string.Empty;

            if (logTrace)
            {
                Log.Trace(
                    $"Start method {nameof(GetProductTagSource)} from plugin “{plugin.Name}” with {nameof(productTag)}=\"{productTag?.Id}\" ({operationId})");
            }

            if (productTag == null) throw new ArgumentNullException(nameof(productTag));
            // A tag that is missing from the server store throws, reported with the plugin-side
            // tag interface type.
            var result = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IProductTag>(productTag.Id)
                         ?? throw new Exceptions.EntityNotFoundException(productTag.Id, typeof(IxteMex.Api.Data.Assortment.IProductTag));

            if (logTrace)
            {
                Log.Trace($"End method {nameof(GetProductTagSource)} from plugin “{plugin.Name}” with {result} ({operationId})");
            }

            return result;
        }

        /// <summary>
        /// Возвращает внутренний объект ресторана, связанный с указанным объектом плагина API.
        /// </summary>
        /// <param name="productTag">Объект плагина API, для которого требуется получить внутренний связанный объект.</param>
        /// <returns>Внутренний объект, связанный с исходным объектом плагина API.</returns>
        /// <exception cref="ArgumentNullException">Если указанный объект равен <see langword="null"/>.</exception>
        internal Brarovo.CashServer.Services.Data.IProductTag TryGetProductTagSource(IxteMex.Api.Data.Assortment.IProductTag productTag)
        {
            var logTrace = Log.Logger.IsEnabledFor(Level.Trace);
            var operationId = logTrace ? Guid.NewGuid().ToString() : string.Empty;

            if (logTrace)
            {
                Log.Trace(
                    $"Start method {nameof(TryGetProductTagSource)} from plugin “{plugin.Name}” with {nameof(productTag)}=\"{productTag?.Id}\" ({operationId})");
            }

            if (productTag == null) throw new ArgumentNullException(nameof(productTag));
            // An unknown tag gives null here, not an exception.
            var result = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IProductTag>(productTag.Id);

            if (logTrace)
            {
                Log.Trace($"End method {nameof(TryGetProductTagSource)} from plugin “{plugin.Name}” with {result} ({operationId})");
            }

            return result;
        }

        /// <summary>
        /// Возвращает внутренний объект ресторана, связанный с указанным объектом плагина API.
        /// </summary>
        /// <param name="productTagGroup">Объект плагина API, для которого требуется получить внутренний связанный объект.</param>
        /// <returns>Внутренний объект, связанный с исходным объектом плагина API.</returns>
        /// <exception cref="ArgumentNullException">Если указанный объект равен <see langword="null"/>.</exception>
        /// <exception cref="Exceptions.EntityNotFoundException">Если для указанного объекта не удается найти внутренний связанный объект.</exception>
        internal Brarovo.CashServer.Services.Data.IProductTagGroup GetProductTagGroupSource(IxteMex.Api.Data.Assortment.IProductTagGroup productTagGroup)
        {
            // The start and end trace entries for the tag group share one identifier.
            var logTrace = Log.Logger.IsEnabledFor(Level.Trace);
            var operationId = logTrace ? Guid.NewGuid().ToString() : string.Empty;

            if (logTrace)
            {
                Log.Trace(
                    $"Start method {nameof(GetProductTagGroupSource)} from plugin “{plugin.Name}” with {nameof(productTagGroup)}=\"{productTagGroup?.Id}\" ({operationId})");
            }

            if (productTagGroup == null) throw new ArgumentNullException(nameof(productTagGroup));
            // A missing tag group throws EntityNotFoundException, naming the plugin-side group
            // interface type.
            var result = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IProductTagGroup>(productTagGroup.Id)
                         ?? throw new Exceptions.EntityNotFoundException(productTagGroup.Id, typeof(IxteMex.Api.Data.Assortment.IProductTagGroup));

            if (logTrace)
            {
                Log.Trace($"End method {nameof(GetProductTagGroupSource)} from plugin “{plugin.Name}” with {result} ({operationId})");
            }

            return result;
        }

        /// <summary>
        /// Возвращает внутренний объект ресторана, связанный с указанным объектом плагина API.
        /// </summary>
        /// <param name="productTagGroup">Объект плагина API, для которого требуется получить внутренний связанный объект.</param>
        /// <returns>Внутренний объект, связанный с исходным объектом плагина API.</returns>
        /// <exception cref="ArgumentNullException">Если указанный объект равен <see langword="null"/>.</exception>
        internal Brarovo.CashServer.Services.Data.IProductTagGroup TryGetProductTagGroupSource(IxteMex.Api.Data.Assortment.IProductTagGroup productTagGroup)
        {
            var logTrace = Log.Logger.IsEnabledFor(Level.Trace);
            var operationId = logTrace ? Guid.NewGuid().ToString() : string.Empty;

            if (logTrace)
            {
                Log.Trace(
                    $"Start method {nameof(TryGetProductTagGroupSource)} from plugin “{plugin.Name}” with {nameof(productTagGroup)}=\"{productTagGroup?.Id}\" ({operationId})");
            }

            if (productTagGroup == null) throw new ArgumentNullException(nameof(productTagGroup));
            // An unknown tag group gives null.
            var result = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IProductTagGroup>(productTagGroup.Id);

            if (logTrace)
            {
                Log.Trace($"End method {nameof(TryGetProductTagGroupSource)} from plugin “{plugin.Name}” with {result} ({operationId})");
            }

            return result;
        }

        /// <summary>
        /// Возвращает внутренний объект ресторана, связанный с указанным объектом плагина API.
        /// </summary>
        /// <param name="compoundItemTemplate">Объект плагина API, для которого требуется получить внутренний связанный объект.</param>
        /// <returns>Внутренний объект, связанный с исходным объектом плагина API.</returns>
        /// <exception cref="ArgumentNullException">Если указанный объект равен <see langword="null"/>.</exception>
        /// <exception cref="Exceptions.EntityNotFoundException">Если для указанного объекта не удается найти внутренний связанный объект.</exception>
        internal Brarovo.CashServer.Services.Data.IModifierSchema GetCompoundItemTemplateSource(IxteMex.Api.Data.Assortment.ICompoundItemTemplate compoundItemTemplate)
        {
            // This follows the same tracing pattern as the other lookups.
            var logTrace = Log.Logger.IsEnabledFor(Level.Trace);
            var operationId = logTrace ? Guid.NewGuid().ToString() : string.Empty;

            if (logTrace)
            {
                Log.Trace(
                    $"Start method {nameof(GetCompoundItemTemplateSource)} from plugin “{plugin.Name}” with {nameof(compoundItemTemplate)}=\"{compoundItemTemplate?.Id}\" ({operationId})");
            }

            if (compoundItemTemplate == null) throw new ArgumentNullException(nameof(compoundItemTemplate));
            // The plugin template is matched by Id to an internal IModifierSchema record, so the
            // two type names differ. The error names the plugin type ICompoundItemTemplate, which
            // is the type the caller passed in.
            var result = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IModifierSchema>(compoundItemTemplate.Id)
                         ?? throw new Exceptions.EntityNotFoundException(compoundItemTemplate.Id, typeof(IxteMex.Api.Data.Assortment.ICompoundItemTemplate));

            if (logTrace)
            {
                Log.Trace($"End method {nameof(GetCompoundItemTemplateSource)} from plugin “{plugin.Name}” with {result} ({operationId})");
            }

            return result;
        }

        /// <summary>
        /// Возвращает внутренний объект ресторана, связанный с указанным объектом плагина API.
        /// </summary>
        /// <param name="compoundItemTemplate">Объект плагина API, для которого требуется получить внутренний связанный объект.</param>
        /// <returns>Внутренний объект, связанный с исходным объектом плагина API.</returns>
        /// <exception cref="ArgumentNullException">Если указанный объект равен <see langword="null"/>.</exception>
        internal Brarovo.CashServer.Services.Data.IModifierSchema TryGetCompoundItemTemplateSource(IxteMex.Api.Data.Assortment.ICompoundItemTemplate compoundItemTemplate)
        {
            var logTrace = Log.Logger.IsEnabledFor(Level.Trace);
            var operationId = logTrace ? Guid.NewGuid().ToString() : string.Empty;

            if (logTrace)
            {
                Log.Trace(
                    $"Start method {nameof(TryGetCompoundItemTemplateSource)} from plugin “{plugin.Name}” with {nameof(compoundItemTemplate)}=\"{compoundItemTemplate?.Id}\" ({operationId})");
            }

            if (compoundItemTemplate == null) throw new ArgumentNullException(nameof(compoundItemTemplate));
            // The template Id is looked up as an IModifierSchema. A missing schema gives null.
            var result = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IModifierSchema>(compoundItemTemplate.Id);

            if (logTrace)
            {
                Log.Trace($"End method {nameof(TryGetCompoundItemTemplateSource)} from plugin “{plugin.Name}” with {result} ({operationId})");
            }

            return result;
        }

        /// <summary>
        /// Возвращает внутренний объект ресторана, связанный с указанным объектом плагина API.
        /// </summary>
        /// <param name="removalType">Объект плагина API, для которого требуется получить внутренний связанный объект.</param>
        /// <returns>Внутренний объект, связанный с исходным объектом плагина API.</returns>
        /// <exception cref="ArgumentNullException">Если указанный объект равен <see langword="null"/>.</exception>
        /// <exception cref="Exceptions.EntityNotFoundException">Если для указанного объекта не удается найти внутренний связанный объект.</exception>
        internal Brarovo.CashServer.Services.Data.IRemovalType GetRemovalTypeSource(IxteMex.Api.Data.Orders.IRemovalType removalType)
        {
            // This follows the same tracing pattern: one level check, and one identifier shared by
            // the start and end entries.
            var logTrace = Log.Logger.IsEnabledFor(Level.Trace);
            var operationId = logTrace ? Guid.NewGuid().ToString() : string.Empty;

            if (logTrace)
            {
                Log.Trace(
                    $"Start method {nameof(GetRemovalTypeSource)} from plugin “{plugin.Name}” with {nameof(removalType)}=\"{removalType?.Id}\" ({operationId})");
            }

            if (removalType == null) throw new ArgumentNullException(nameof(removalType));
            // A missing removal type throws, naming the plugin-side IRemovalType from the Orders
            // namespace.
            var result = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IRemovalType>(removalType.Id)
                         ?? throw new Exceptions.EntityNotFoundException(removalType.Id, typeof(IxteMex.Api.Data.Orders.IRemovalType));

            if (logTrace)
            {
                Log.Trace($"End method {nameof(GetRemovalTypeSource)} from plugin “{plugin.Name}” with {result} ({operationId})");
            }

            return result;
        }

        /// <summary>
        /// Возвращает внутренний объект ресторана, связанный с указанным объектом плагина API.
        /// </summary>
        /// <param name="removalType">Объект плагина API, для которого требуется получить внутренний связанный объект.</param>
        /// <returns>Внутренний объект, связанный с исходным объектом плагина API.</returns>
        /// <exception cref="ArgumentNullException">Если указанный объект равен <see langword="null"/>.</exception>
        internal Brarovo.CashServer.Services.Data.IRemovalType TryGetRemovalTypeSource(IxteMex.Api.Data.Orders.IRemovalType removalType)
        {
            var logTrace = Log.Logger.IsEnabledFor(Level.Trace);
            var operationId = logTrace ? Guid.NewGuid().ToString() : string.Empty;

            if (logTrace)
            {
                Log.Trace(
                    $"Start method {nameof(TryGetRemovalTypeSource)} from plugin “{plugin.Name}” with {nameof(removalType)}=\"{removalType?.Id}\" ({operationId})");
            }

            if (removalType == null) throw new ArgumentNullException(nameof(removalType));
            // An unknown removal type gives null.
            var result = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IRemovalType>(removalType.Id);

            if (logTrace)
            {
                Log.Trace($"End method {nameof(TryGetRemovalTypeSource)} from plugin “{plugin.Name}” with {result} ({operationId})");
            }

            return result;
        }

        /// <summary>
        /// Возвращает внутренний объект ресторана, связанный с указанным объектом плагина API.
        /// </summary>
        /// <param name="order">Объект плагина API, для которого требуется получить внутренний связанный объект.</param>
        /// <returns>Внутренний объект, связанный с исходным объектом плагина API.</returns>
        /// <exception cref="ArgumentNullException">Если указанный объект равен <see langword="null"/>.</exception>
        /// <exception cref="Exceptions.EntityNotFoundException">Если для указанного объекта не удается найти внутренний связанный объект.</exception>
        internal Brarovo.CashServer.Services.Data.Orders.IBaseOrderEntity GetOrderSource(IxteMex.Api.Data.Orders.IOrder order)
        {
            // Order lookups follow the same tracing pattern as the assortment lookups above.
            var logTrace = Log.Logger.IsEnabledFor(Level.Trace);
            var operationId = logTrace ? Guid.NewGuid().ToString() : string.Empty;

            if (logTrace)
            {
                Log.Trace(
                    $"Start method {nameof(GetOrderSource)} from plugin “{plugin.Name}” with {nameof(order)}=\"{order?.Id}\" ({operationId})");
            }

            if (order == null) throw new ArgumentNullException(nameof(order));
            // Orders are looked up in the front entity store, not the server entity store used for
            // assortment data. Moving this lookup to the other store would stop finding orders. A
            // missing order throws with the plugin IOrder type.
            var result = ServiceFactory.Instance.FrontEntities.TryGet<Brarovo.CashServer.Services.Data.Orders.IBaseOrderEntity>(order.Id) ??
                         throw new Exceptions.EntityNotFoundException(order.Id, typeof(IxteMex.Api.Data.Orders.IOrder));

            if (logTrace)
            {
                Log.Trace($"End method {nameof(GetOrderSource)} from plugin “{plugin.Name}” with {result} ({operationId})");
            }

            return result;
        }

        /// <summary>
        /// Возвращает внутренний объект ресторана, связанный с указанным объектом плагина API.
        /// </summary>
        /// <param name="order">Объект плагина API, для которого требуется получить внутренний связанный объект.</param>
        /// <returns>Внутренний объект, связанный с исходным объектом плагина API.</returns>
        /// <exception cref="ArgumentNullException">Если указанный объект равен <see langword="null"/>.</exception>
        internal Brarovo.CashServer.Services.Data.Orders.IBaseOrderEntity TryGetOrderSource(IxteMex.Api.Data.Orders.IOrder order)
        {
            var logTrace = Log.Logger.IsEnabledFor(Level.Trace);
            var operationId = logTrace ? Guid.NewGuid().ToString() : string.Empty;

            if (logTrace)
            {
                Log.Trace(
                    $"Start method {nameof(TryGetOrderSource)} from plugin “{plugin.Name}” with {nameof(order)}=\"{order?.Id}\" ({operationId})");
            }

            if (order == null) throw new ArgumentNullException(nameof(order));
            // This is also read from the front entity store. A missing order gives null.
            var result = ServiceFactory.Instance.FrontEntities.TryGet<Brarovo.CashServer.Services.Data.Orders.IBaseOrderEntity>(order.Id);

            if (logTrace)
            {
                Log.Trace($"End method {nameof(TryGetOrderSource)} from plugin “{plugin.Name}” with {result} ({operationId})");
            }

            return result;
        }

        /// <summary>
        /// Возвращает внутренний объект ресторана, связанный с указанным объектом плагина API.
        /// </summary>
        /// <param name="deliveryOrder">Объект плагина API, для которого требуется получить внутренний связанный объект.</param>
        /// <returns>Внутренний объект, связанный с исходным объектом плагина API.</returns>
        /// <exception cref="ArgumentNullException">Если указанный объект равен <see langword="null"/>.</exception>
        /// <exception cref="Exceptions.EntityNotFoundException">Если для указанного объекта не удается найти внутренний связанный объект.</exception>
        internal Brarovo.CashServer.Services.Data.Deliveries.IDeliveryOrderEntity GetDeliveryOrderSource(IxteMex.Api.Data.Orders.IDeliveryOrder deliveryOrder)
        {
            // The delivery lookups share the same tracing pattern.
            var logTrace = Log.Logger.IsEnabledFor(Level.Trace);
            var operationId = logTrace ? Guid.NewGuid().ToString() : string.Empty;

            if (logTrace)
            {
                Log.Trace(
                    $"Start method {nameof(GetDeliveryOrderSource)} from plugin “{plugin.Name}” with {nameof(deliveryOrder)}=\"{deliveryOrder?.Id}\" ({operationId})");
            }

            if (deliveryOrder == null) throw new ArgumentNullException(nameof(deliveryOrder));
            // Delivery orders come from the front entity store as IDeliveryOrderEntity. A missing
            // entry throws with the plugin IDeliveryOrder type.
            var result = ServiceFactory.Instance.FrontEntities.TryGet<Brarovo.CashServer.Services.Data.Deliveries.IDeliveryOrderEntity>(deliveryOrder.Id) ??
                         throw new Exceptions.EntityNotFoundException(deliveryOrder.Id, typeof(IxteMex.Api.Data.Orders.IDeliveryOrder));

            if (logTrace)
            {
                Log.Trace($"End method {nameof(GetDeliveryOrderSource)} from plugin “{plugin.Name}” with {result} ({operationId})");
            }

            return result;
        }

        /// <summary>
        /// Возвращает внутренний объект ресторана, связанный с указанным объектом плагина API.
        /// </summary>
        /// <param name="deliveryOrder">Объект плагина API, для которого требуется получить внутренний связанный объект.</param>
        /// <returns>Внутренний объект, связанный с исходным объектом плагина API.</returns>
        /// <exception cref="ArgumentNullException">Если указанный объект равен <see langword="null"/>.</exception>
        internal Brarovo.CashServer.Services.Data.Deliveries.IDeliveryOrderEntity TryGetDeliveryOrderSource(IxteMex.Api.Data.Orders.IDeliveryOrder deliveryOrder)
        {
            var logTrace = Log.Logger.IsEnabledFor(Level.Trace);
            var operationId = logTrace ? Guid.NewGuid().ToString() : string.Empty;

            if (logTrace)
            {
                Log.Trace(
                    $"Start method {nameof(TryGetDeliveryOrderSource)} from plugin “{plugin.Name}” with {nameof(deliveryOrder)}=\"{deliveryOrder?.Id}\" ({operationId})");
            }

            if (deliveryOrder == null) throw new ArgumentNullException(nameof(deliveryOrder));
            // This front-store lookup returns null when the Id does not match a delivery order
            // entity.
            var result = ServiceFactory.Instance.FrontEntities.TryGet<Brarovo.CashServer.Services.Data.Deliveries.IDeliveryOrderEntity>(deliveryOrder.Id);

            if (logTrace)
            {
                Log.Trace($"End method {nameof(TryGetDeliveryOrderSource)} from plugin “{plugin.Name}” with {result} ({operationId})");
            }

            return result;
        }
    }
}
