/*
 * Implements part of the V10 plugin operation service, where each explicit
 * IOperationServiceInternal member is a thin wrapper around a same-named overload on this class
 * that works with cash-server types. Each wrapper records a usage metric tagged with the API
 * version and the calling plugin, and writes optional Start and End trace lines. It rejects null
 * for some of its reference arguments and then forwards the call inside a PreventDisposing scope.
 * API objects coming in are turned into cash-server entities by the Get...Source helpers, and
 * credentials become a user through GetUser. Most results going out are turned back into API
 * objects with Projector, and registration handles go both to the plugin's resource list and,
 * wrapped, to the caller. Three operations refuse to run unless extensionPoint is
 * ExtensionPoints.None.
 */
namespace IxteMex.Api.V10
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using log4net;

    using Extensions;
    using Helpers;
    using RemotingHelpers;

    using Data;
    using Data.Assortment;
    using Data.Brd;
    using IxteMex.Api.Data.Brd.WebDeliveryRestrictions;
    using IxteMex.Api.Data.DataTransferObjects;
    using Data.Orders;
    using Data.Payments;
    using Data.PreliminaryOrders;
    using Data.Security;

    using Brarovo.CashServer.Services.Data;
    using Brarovo.CashServer.Services.Data.Orders;
    using Brarovo.CashServer.Services.Data.PreliminaryOrders;

    using Brarovo.Framework.Common;
    using Brarovo.Framework.Common.Log;

    using Brarovo.Telemetry;

    internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal
    {
        /// <summary>
        ///     Регистрирует обработчик поиска информации о предприятии во внешнем источнике, например, по ИНН.
        /// </summary>
        IDisposable IOperationServiceInternal.RegisterExternalCompanyInfoSearchProvider(IRemotableFunc<string, ExternalCompanyInfo> getCompanyInfoCallback)
        {
            // The Trace level is read once per call, so the Guid and the trace strings are built
            // only when Trace output is enabled; when it is off, guid stays empty and no Trace
            // line is written. Every method below follows this pattern.
            bool tracing = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            // The same guid ends both the Start and End trace lines, so the two entries of one
            // call can be paired when calls from several plugins interleave in the log.
            string guid = tracing ? Guid.NewGuid().ToString() : string.Empty;
            // The metric is recorded before any argument check, so calls that then throw
            // ArgumentNullException are still counted. The tags identify the API version and the
            // calling plugin by name and version.
            BrarovoMetrics.RecordWithTags(
                "brarovo.api.register_external_company_info_search_provider",
                new Dictionary<string, object>
                {
                    {"brarovo.api_version", "V10"},
                    {"brarovo.plugin.name", this.plugin.Name},
                    {"brarovo.plugin.version", this.plugin.Version}
                });
            
            // This trace runs before the null check and prints the callback through string
            // interpolation, so a null argument shows as empty quotes in the Start line.
            if (tracing) Log.Trace($"Start method RegisterExternalCompanyInfoSearchProvider from plugin “{this.plugin.Name}” with argument(s) getCompanyInfoCallback=\"{getCompanyInfoCallback}\" ({guid})");
            if (getCompanyInfoCallback == null)
            {
                throw new ArgumentNullException(nameof(getCompanyInfoCallback));
            }
            // Registration and resource bookkeeping run inside the PreventDisposing scope, and the
            // using releases that scope when the block exits, including when the inner call
            // throws.
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling RegisterExternalCompanyInfoSearchProvider operation", this.plugin.Name);
                // The remote callback is wrapped by RemotableCallbackHelper.InvokeRemotable before
                // it reaches the registering overload, so that overload receives the wrapped form
                // and not the remote object itself.
                IDisposable resourceValue = RegisterExternalCompanyInfoSearchProvider(RemotableCallbackHelper.InvokeRemotable(getCompanyInfoCallback));
                // The same handle is added to the plugin's resources, so the plugin holds a
                // reference to the registration besides the one the caller receives.
                this.plugin.AddResource(resourceValue);
                // The caller gets a RemotableDisposable wrapping the handle, not the handle
                // itself.
                var value = new RemotableDisposable(resourceValue);
                if (tracing) Log.Trace($"End method RegisterExternalCompanyInfoSearchProvider from plugin “{this.plugin.Name}” with {value} ({guid})");
                return value;
            }
        }

        /// <summary>
        ///     Регистрирует обработчик проверки ограничения веб-заказа доставки.
        /// </summary>
        IDisposable IOperationServiceInternal.RegisterWebDeliveryRestrictionsProvider(IRemotableFunc<IDeliveryOrder, CheckConditionResult> handler)
        {
            bool tracing = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string guid = tracing ? Guid.NewGuid().ToString() : string.Empty;
            BrarovoMetrics.RecordWithTags(
                "brarovo.api.register_web_delivery_restrictions_provider",
                new Dictionary<string, object>
                {
                    {"brarovo.api_version", "V10"},
                    {"brarovo.plugin.name", this.plugin.Name},
                    {"brarovo.plugin.version", this.plugin.Version}
                });
            
            if (tracing) Log.Trace($"Start method RegisterWebDeliveryRestrictionsProvider from plugin “{this.plugin.Name}” with argument(s) handler=\"{handler}\" ({guid})");
            if (handler == null)
            {
                throw new ArgumentNullException(nameof(handler));
            }
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling RegisterWebDeliveryRestrictionsProvider operation", this.plugin.Name);
                // This follows the same steps as the company info registration: the handler is
                // wrapped, registered, added to the plugin's resources, and returned wrapped in
                // RemotableDisposable.
                IDisposable resourceValue = RegisterWebDeliveryRestrictionsProvider(RemotableCallbackHelper.InvokeRemotable(handler));
                this.plugin.AddResource(resourceValue);
                var value = new RemotableDisposable(resourceValue);
                if (tracing) Log.Trace($"End method RegisterWebDeliveryRestrictionsProvider from plugin “{this.plugin.Name}” with {value} ({guid})");
                return value;
            }
        }

        /// <summary>
        ///     Регистрирует обработчика перехвата кодов в кассовой программе.
        /// </summary>        
        IDisposable IOperationServiceInternal.RegisterIdentifierCodeHandler(IRemotableIdentifierCodeHandler handler)
        {
            bool tracing = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string guid = tracing ? Guid.NewGuid().ToString() : string.Empty;
            BrarovoMetrics.RecordWithTags(
                "brarovo.api.register_identifier_code_handler",
                new Dictionary<string, object>
                {
                    {"brarovo.api_version", "V10"},
                    {"brarovo.plugin.name", this.plugin.Name},
                    {"brarovo.plugin.version", this.plugin.Version}
                });
            
            if (tracing) Log.Trace($"Start method RegisterIdentifierCodeHandler from plugin “{this.plugin.Name}” with argument(s) handler=\"{handler}\" ({guid})");
            if (handler == null)
            {
                throw new ArgumentNullException(nameof(handler));
            }
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling RegisterIdentifierCodeHandler operation", this.plugin.Name);
                // Unlike the two registrations above, the handler goes to the overload as is,
                // without RemotableCallbackHelper.InvokeRemotable; its type is a remotable handler
                // interface rather than an IRemotableFunc.
                IDisposable resourceValue = RegisterIdentifierCodeHandler(handler);
                this.plugin.AddResource(resourceValue);
                var value = new RemotableDisposable(resourceValue);
                if (tracing) Log.Trace($"End method RegisterIdentifierCodeHandler from plugin “{this.plugin.Name}” with {value} ({guid})");
                return value;
            }
        }

        
        /// <summary>
        ///     Определяет, может ли позиция заказа быть оплачена данным типом оплаты.
        /// </summary>
        /// <param name="product">
        ///     Продукт.
        /// </param>
        /// <param name="paymentType">
        ///     Тип оплаты.
        /// </param>
        /// <returns>
        ///     Возвращает <b>true</b>, если позиция заказа может быть оплачена данным типом оплаты, иначе - <b>false</b>.
        /// </returns>
        /// <exception cref="ArgumentNullException">
        ///     <b>product</b> или <b>paymentType</b> является пустой ссылкой
        /// </exception>
        bool IOperationServiceInternal.CanProductBePaidWithPaymentType(IxteMex.Api.Data.Assortment.IProduct product, IxteMex.Api.Data.Payments.IPaymentType paymentType)
        {
            bool tracing = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string guid = tracing ? Guid.NewGuid().ToString() : string.Empty;
            BrarovoMetrics.RecordWithTags(
                "brarovo.api.can_product_be_paid_with_payment_type",
                new Dictionary<string, object>
                {
                    {"brarovo.api_version", "V10"},
                    {"brarovo.plugin.name", this.plugin.Name},
                    {"brarovo.plugin.version", this.plugin.Version}
                });
            
            // Only the ids are logged, and the ?. operator lets this line run with null arguments
            // instead of failing before the explicit checks below.
            if (tracing) Log.Trace($"Start method CanProductBePaidWithPaymentType from plugin “{this.plugin.Name}” with argument(s) product=\"{product?.Id}\" paymentType=\"{paymentType?.Id}\" ({guid})");
            // The product is checked first, so when both arguments are null the exception names
            // product.
            if (product == null)
            {
                throw new ArgumentNullException(nameof(product));
            }
            if (paymentType == null)
            {
                throw new ArgumentNullException(nameof(paymentType));
            }
            // Both conversions to cash-server types happen before the PreventDisposing scope is
            // entered, so an exception from either one is raised outside that scope.
            Brarovo.CashServer.Services.Data.IProduct productSource = GetProductSource(product);
            Brarovo.CashServer.Services.Data.IPaymentType paymentTypeSource = GetPaymentTypeSource(paymentType);
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling CanProductBePaidWithPaymentType operation", this.plugin.Name);
                // The answer comes entirely from the overload; this wrapper only logs it and
                // passes it back.
                bool value = CanProductBePaidWithPaymentType(productSource, paymentTypeSource);
                if (tracing) Log.Trace($"End method CanProductBePaidWithPaymentType from plugin “{this.plugin.Name}” with {value} ({guid})");
                return value;
            }
        }

        /// <summary>
        ///     Удалить заказ.
        /// </summary>
        /// <param name="order">
        ///     Удаляемый заказ.
        /// </param>
        /// <param name="credentials">
        ///     Учетные данные пользователя, который удаляет заказ.
        /// </param>
        /// <exception cref="ArgumentNullException">
        ///     <b>credentials</b> или <b>order</b> является пустой ссылкой
        /// </exception>
        /// <exception cref="System.InvalidOperationException">
        ///     Метод не может быть вызван в обработчике нотификации событий.
        /// </exception>
        void IOperationServiceInternal.DeleteOrder(IOrder order, ICredentials credentials)
        {
            bool tracing = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string guid = tracing ? Guid.NewGuid().ToString() : string.Empty;
            BrarovoMetrics.RecordWithTags(
                "brarovo.api.delete_order",
                new Dictionary<string, object>
                {
                    {"brarovo.api_version", "V10"},
                    {"brarovo.plugin.name", this.plugin.Name},
                    {"brarovo.plugin.version", this.plugin.Version}
                });
            
            // The credentials never reach the trace; only the order id is written.
            if (tracing) Log.Trace($"Start method DeleteOrder from plugin “{this.plugin.Name}” with argument(s) order=\"{order?.Id}\" ({guid})");
            // Checks run in a fixed order: credentials, then order, then the extension point. For
            // example, a null order passed to a notification-handler service gets
            // ArgumentNullException, not InvalidOperationException.
            if (credentials == null)
            {
                throw new ArgumentNullException(nameof(credentials));
            }
            if (order == null)
            {
                throw new ArgumentNullException(nameof(order));
            }
            // Only the default operation service, whose extensionPoint is ExtensionPoints.None,
            // may delete. A service given to a notification handler carries another value and is
            // rejected here, before the order is looked up.
            if (this.extensionPoint != ExtensionPoints.None)
            {
                throw new InvalidOperationException("Method “DeleteOrder” cannot be called using operation service of notification event handler, use default operation service.");
            }
            // The order is resolved outside the scope, while the user is resolved from credentials
            // inside it, right before the delete.
            IBaseOrderEntity orderSource = GetOrderSource(order);
            using (PreventDisposing())
            {
                Brarovo.CashServer.Services.Data.IUser userSource = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling DeleteOrder operation", this.plugin.Name);
                // The overload takes the user first and the order second, the reverse of the
                // public method's parameter order.
                DeleteOrder(userSource, orderSource);
                // Nothing is returned, so the End line carries no value and is built by
                // concatenation rather than interpolation.
                if (tracing) Log.Trace("End method DeleteOrder from plugin “" + this.plugin.Name + "” (" + guid + ")");
            }
        }
        
        /// <summary>
        ///     Отменяет бронь.
        /// </summary>
        /// <param name="reserve">
        ///     Бронь для отмены.
        /// </param>
        /// <param name="reason">
        ///     Причина отмены.
        /// </param>
        /// <param name="credentials">
        ///     Учетные данные пользователя, отменяющего бронь.
        /// </param>
        /// <exception cref="System.ArgumentNullException">
        ///     <b>credentials</b> или <b>reserve</b> является пустой ссылкой
        /// </exception>
        /// <exception cref="System.InvalidOperationException">
        ///     Метод не может быть вызван в обработчике нотификации событий.
        /// </exception>
        void IOperationServiceInternal.CancelReserve(IReserve reserve, ReserveCancelReason reason, ICredentials credentials)
        {
            bool tracing = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string guid = tracing ? Guid.NewGuid().ToString() : string.Empty;
            BrarovoMetrics.RecordWithTags(
                "brarovo.api.cancel_reserve",
                new Dictionary<string, object>
                {
                    {"brarovo.api_version", "V10"},
                    {"brarovo.plugin.name", this.plugin.Name},
                    {"brarovo.plugin.version", this.plugin.Version}
                });
            
            // The reason is logged but never checked; any ReserveCancelReason value, including an
            // integer with no named member, is passed on to the overload.
            if (tracing) Log.Trace($"Start method CancelReserve from plugin “{this.plugin.Name}” with argument(s) reserve=\"{reserve?.Id}\" reason=\"{reason}\" ({guid})");
            if (credentials == null)
            {
                throw new ArgumentNullException(nameof(credentials));
            }
            if (reserve == null)
            {
                throw new ArgumentNullException(nameof(reserve));
            }
            // This is the same default-service rule as DeleteOrder, and it is checked after both
            // null checks.
            if (this.extensionPoint != ExtensionPoints.None)
            {
                throw new InvalidOperationException("Method “CancelReserve” cannot be called using operation service of notification event handler, use default operation service.");
            }
            // The reserve is resolved before the scope and the user inside it, matching
            // DeleteOrder.
            IReserveEntity reserveSource = GetReserveSource(reserve);
            using (PreventDisposing())
            {
                Brarovo.CashServer.Services.Data.IUser userSource = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling CancelReserve operation", this.plugin.Name);
                // The arguments are reordered as user, reserve and reason.
                CancelReserve(userSource, reserveSource, reason);
                if (tracing) Log.Trace("End method CancelReserve from plugin “" + this.plugin.Name + "” (" + guid + ")");
            }
        }

        
        /// <summary>
        ///     Попытаться получить бронь по внешнему идентификатору.
        /// </summary>
        /// <param name="externalId">
        ///     Внешний идентификатор.
        /// </param>
        /// <returns>
        ///     Искомая бронь, если удалось ее найти, иначе - пустая ссылка.
        /// </returns>
        /// <exception cref="InvalidOperationException">
        ///     Метод не может быть вызван в обработчике нотификации событий.
        /// </exception>
        IReserve IOperationServiceInternal.TryGetReserveByExternalId(Guid externalId)
        {
            bool tracing = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string guid = tracing ? Guid.NewGuid().ToString() : string.Empty;
            BrarovoMetrics.RecordWithTags(
                "brarovo.api.try_get_reserve_by_external_id",
                new Dictionary<string, object>
                {
                    {"brarovo.api_version", "V10"},
                    {"brarovo.plugin.name", this.plugin.Name},
                    {"brarovo.plugin.version", this.plugin.Version}
                });
            
            if (tracing) Log.Trace($"Start method TryGetReserveByExternalId from plugin “{this.plugin.Name}” with argument(s) externalId=\"{externalId}\" ({guid})");
            // A Guid cannot be null, so the extension point is the only guard here. It is the same
            // one DeleteOrder and CancelReserve apply, even though this call only reads.
            if (this.extensionPoint != ExtensionPoints.None)
            {
                throw new InvalidOperationException("Method “TryGetReserveByExternalId” cannot be called using operation service of notification event handler, use default operation service.");
            }
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling TryGetReserveByExternalId operation", this.plugin.Name);
                // The cash-server reserve is converted to the API type by a fresh Projector. When
                // no reserve is found, the caller gets whatever CreateFrom returns for the
                // overload's result.
                var value = new Projector().CreateFrom(TryGetReserveByExternalId(externalId));
                if (tracing) Log.Trace($"End method TryGetReserveByExternalId from plugin “{this.plugin.Name}” with {value} ({guid})");
                return value;
            }
        }


        /// <summary>
        ///     Все ли кассовые смены открыты?
        /// </summary>
        bool IOperationServiceInternal.IsAllCafeSessionsOpen()
        {
            bool tracing = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string guid = tracing ? Guid.NewGuid().ToString() : string.Empty;
            BrarovoMetrics.RecordWithTags(
                "brarovo.api.is_all_cafe_sessions_open",
                new Dictionary<string, object>
                {
                    {"brarovo.api_version", "V10"},
                    {"brarovo.plugin.name", this.plugin.Name},
                    {"brarovo.plugin.version", this.plugin.Version}
                });
            
            // There are no arguments, so the Start line carries only the plugin name and guid.
            if (tracing) Log.Trace("Start method IsAllCafeSessionsOpen from plugin “" + this.plugin.Name + "” (" + guid + ")");
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling IsAllCafeSessionsOpen operation", this.plugin.Name);
                // Open and closed states are answered by separate overloads; this wrapper adds
                // only metrics, logging and the scope.
                bool value = IsAllCafeSessionsOpen();
                if (tracing) Log.Trace($"End method IsAllCafeSessionsOpen from plugin “{this.plugin.Name}” with {value} ({guid})");
                return value;
            }
        }

        /// <summary>
        ///     Все ли кассовые смены закрыты?
        /// </summary>
        bool IOperationServiceInternal.IsAllCafeSessionsClosed()
        {
            bool tracing = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string guid = tracing ? Guid.NewGuid().ToString() : string.Empty;
            BrarovoMetrics.RecordWithTags(
                "brarovo.api.is_all_cafe_sessions_closed",
                new Dictionary<string, object>
                {
                    {"brarovo.api_version", "V10"},
                    {"brarovo.plugin.name", this.plugin.Name},
                    {"brarovo.plugin.version", this.plugin.Version}
                });
            
            if (tracing) Log.Trace("Start method IsAllCafeSessionsClosed from plugin “" + this.plugin.Name + "” (" + guid + ")");
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling IsAllCafeSessionsClosed operation", this.plugin.Name);
                // This is a separate query from IsAllCafeSessionsOpen, and it is not derived from
                // it here.
                bool value = IsAllCafeSessionsClosed();
                if (tracing) Log.Trace($"End method IsAllCafeSessionsClosed from plugin “{this.plugin.Name}” with {value} ({guid})");
                return value;
            }
        }

        /// <summary> Определяет является ли конфигурация с мультикассой</summary>
        bool IOperationServiceInternal.IsMultiCashRegisterConfiguration()
        {
            bool tracing = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string guid = tracing ? Guid.NewGuid().ToString() : string.Empty;
            BrarovoMetrics.RecordWithTags(
                "brarovo.api.is_multi_cash_register_configuration",
                new Dictionary<string, object>
                {
                    {"brarovo.api_version", "V10"},
                    {"brarovo.plugin.name", this.plugin.Name},
                    {"brarovo.plugin.version", this.plugin.Version}
                });
            
            if (tracing) Log.Trace("Start method IsMultiCashRegisterConfiguration from plugin “" + this.plugin.Name + "” (" + guid + ")");
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling IsMultiCashRegisterConfiguration operation", this.plugin.Name);
                // The flag comes straight from the overload with no conversion.
                bool value = IsMultiCashRegisterConfiguration();
                if (tracing) Log.Trace($"End method IsMultiCashRegisterConfiguration from plugin “{this.plugin.Name}” with {value} ({guid})");
                return value;
            }
        }

        /// <summary>
        ///     Получить список всех групп блюд в заказе.
        /// </summary>
        /// <param name="order">
        ///     Заказ.
        /// </param>
        IReadOnlyList<IReadOnlyList<IOrderCookingItem>> IOperationServiceInternal.GetOrderItemProductGroups(IOrder order)
        {
            bool tracing = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string guid = tracing ? Guid.NewGuid().ToString() : string.Empty;
            BrarovoMetrics.RecordWithTags(
                "brarovo.api.get_order_item_product_groups",
                new Dictionary<string, object>
                {
                    {"brarovo.api_version", "V10"},
                    {"brarovo.plugin.name", this.plugin.Name},
                    {"brarovo.plugin.version", this.plugin.Version}
                });
            
            if (tracing) Log.Trace($"Start method GetOrderItemProductGroups from plugin “{this.plugin.Name}” with argument(s) order=\"{order?.Id}\" ({guid})");
            if (order == null)
            {
                // A null order is rejected before any lookup or scope.
                throw new ArgumentNullException(nameof(order));
            }
            // The order is converted before the scope, as in DeleteOrder. There is no extension
            // point check, so a notification-handler service may call this method.
            IBaseOrderEntity orderSource = GetOrderSource(order);
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling GetOrderItemProductGroups operation", this.plugin.Name);
                // The nested lists come straight from the overload with no Projector step, and the
                // End trace prints the outer list through its ToString.
                var value = GetOrderItemProductGroups(orderSource);
                if (tracing) Log.Trace($"End method GetOrderItemProductGroups from plugin “{this.plugin.Name}” with {value} ({guid})");
                return value;
            }
        }

        /// <summary>
        ///     Получить все предварительные заказы.
        /// </summary>
        IReadOnlyList<IxteMex.Api.Data.PreliminaryOrders.IPreliminaryOrder> IOperationServiceInternal.GetPreliminaryOrders()
        {
            bool tracing = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string guid = tracing ? Guid.NewGuid().ToString() : string.Empty;
            BrarovoMetrics.RecordWithTags(
                "brarovo.api.get_preliminary_orders",
                new Dictionary<string, object>
                {
                    {"brarovo.api_version", "V10"},
                    {"brarovo.plugin.name", this.plugin.Name},
                    {"brarovo.plugin.version", this.plugin.Version}
                });
            
            if (tracing) Log.Trace("Start method GetPreliminaryOrders from plugin “" + this.plugin.Name + "” (" + guid + ")");
            // Unlike most methods here, the three preliminary-order readers write no Debug line.
            using (PreventDisposing())
            {
                // One Projector is shared by every element converted in this call.
                var projector = new Projector();
                // ToList forces every CreateFrom call to run while the scope is still held. A lazy
                // Select would run them only when the caller enumerates, after the scope has been
                // released.
                var value = GetPreliminaryOrders().Select(e => projector.CreateFrom(e)).ToList();
                // Only the count is logged. For example, with four preliminary orders the End line
                // reads "with 4 items".
                if (tracing) Log.Trace($"End method GetPreliminaryOrders from plugin “{this.plugin.Name}” with {value.Count} items ({guid})");
                return value;
            }
        }

        /// <summary>
        ///     Получить предварительный заказ по идентификатору.
        /// </summary>
        /// <param name="id">
        ///     Идентификатор предварительного заказа.
        /// </param>
        IxteMex.Api.Data.PreliminaryOrders.IPreliminaryOrder IOperationServiceInternal.GetPreliminaryOrderById(Guid id)
        {
            bool tracing = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string guid = tracing ? Guid.NewGuid().ToString() : string.Empty;
            BrarovoMetrics.RecordWithTags(
                "brarovo.api.get_preliminary_order_by_id",
                new Dictionary<string, object>
                {
                    {"brarovo.api_version", "V10"},
                    {"brarovo.plugin.name", this.plugin.Name},
                    {"brarovo.plugin.version", this.plugin.Version}
                });
            
            if (tracing) Log.Trace($"Start method GetPreliminaryOrderById from plugin “{this.plugin.Name}” with argument(s) id=\"{id}\" ({guid})");
            using (PreventDisposing())
            {
                // This has the same shape as TryGetPreliminaryOrderById below; the two differ only
                // in which overload supplies the order before Projector converts it.
                var value = new Projector().CreateFrom(GetPreliminaryOrderById(id));
                if (tracing) Log.Trace($"End method GetPreliminaryOrderById from plugin “{this.plugin.Name}” with {value} ({guid})");
                return value;
            }
        }

        /// <summary>
        ///     Попытаться получить предварительный заказ по идентификатору.
        /// </summary>
        /// <param name="id">
        ///     Идентификатор предварительного заказа.
        /// </param>
        IxteMex.Api.Data.PreliminaryOrders.IPreliminaryOrder IOperationServiceInternal.TryGetPreliminaryOrderById(Guid id)
        {
            bool tracing = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string guid = tracing ? Guid.NewGuid().ToString() : string.Empty;
            BrarovoMetrics.RecordWithTags(
                "brarovo.api.try_get_preliminary_order_by_id",
                new Dictionary<string, object>
                {
                    {"brarovo.api_version", "V10"},
                    {"brarovo.plugin.name", this.plugin.Name},
                    {"brarovo.plugin.version", this.plugin.Version}
                });
            
            if (tracing) Log.Trace($"Start method TryGetPreliminaryOrderById from plugin “{this.plugin.Name}” with argument(s) id=\"{id}\" ({guid})");
            using (PreventDisposing())
            {
                // Whatever the Try overload returns, including when no order is found, is passed
                // through Projector.CreateFrom and returned.
                var value = new Projector().CreateFrom(TryGetPreliminaryOrderById(id));
                if (tracing) Log.Trace($"End method TryGetPreliminaryOrderById from plugin “{this.plugin.Name}” with {value} ({guid})");
                return value;
            }
        }

        /// <summary>
        ///     Создаёт предварительный заказ.
        /// </summary>
        /// <param name="number">
        ///     Текстовый номер предварительного заказа.
        /// </param>
        /// <param name="originName">
        ///     Текстовое представление источника предварительного заказа.
        /// </param>
        /// <param name="products">
        ///     Список продуктов, которые будут содержаться в предварительном заказе.
        /// </param>
        IxteMex.Api.Data.PreliminaryOrders.IPreliminaryOrder IOperationServiceInternal.CreatePreliminaryOrder(string number, string originName, IReadOnlyList<PreliminaryOrderItemProduct> products)
        {
            bool tracing = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string guid = tracing ? Guid.NewGuid().ToString() : string.Empty;
            BrarovoMetrics.RecordWithTags(
                "brarovo.api.create_preliminary_order",
                new Dictionary<string, object>
                {
                    {"brarovo.api_version", "V10"},
                    {"brarovo.plugin.name", this.plugin.Name},
                    {"brarovo.plugin.version", this.plugin.Version}
                });
            
            // Count() on a null list would throw, so the ternary prints "null" instead. For
            // example, three products give "products within 3 items". This line runs before the
            // null check.
            if (tracing) Log.Trace($"Start method CreatePreliminaryOrder from plugin “{this.plugin.Name}” with argument(s) number=\"{number}\" originName=\"{originName}\" products within {(products == null ? "null" : products.Count().ToString())} items ({guid})");
            // Only products is checked; number and originName reach the overload unchecked, null
            // included.
            if (products == null)
            {
                throw new ArgumentNullException(nameof(products));
            }
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling CreatePreliminaryOrder operation", this.plugin.Name);
                // The new cash-server order is converted to the API type by a fresh Projector
                // before being returned.
                var value = new Projector().CreateFrom(CreatePreliminaryOrder(number, originName, products));
                if (tracing) Log.Trace($"End method CreatePreliminaryOrder from plugin “{this.plugin.Name}” with {value} ({guid})");
                return value;
            }
        }
    }
}
