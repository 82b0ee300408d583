extern alias IxteMexApiV8;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using IxteMexApiV8::IxteMex.Api.Data.Assortment;
using IxteMexApiV8::IxteMex.Api.Data.Brd;
using IxteMexApiV8::IxteMex.Api.Data.Common;
using IxteMexApiV8::IxteMex.Api.Data.Orders;
using IxteMexApiV8::IxteMex.Api.Data.Organization;
using IxteMexApiV8::IxteMex.Api.Data.Organization.Sections;
using IxteMexApiV8::IxteMex.Api.Data.Payments;
using IxteMexApiV8::IxteMex.Api.Data.Security;
using IxteMexApiV8::IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using IxteMexApiV8::IxteMex.Api.Extensions;
using Brarovo.Telemetry;
using Brarovo.Framework.Common;


namespace IxteMex.Api.V8
{
    using IxteMexApiV8::IxteMex.Api;
    /// <summary>
    /// Операционный сервис фронта. Осуществляет операции, инициированные плагином.
    /// </summary>
    internal sealed partial class OperationServiceInternal
        : IxteMex.Api.Extensions.DisconnectableMarshalByRefObject,
        IOperationServiceInternal
    {
#if REPEAT_OF_OperationServiceInternal_CancelNewDelivery // a repeat: OperationServiceInternal.CancelNewDelivery is built in OperationServiceInternal.Deliveries.cs
        /// <summary>
        /// Rejects null arguments before any other work, so a bad call fails without recording
        /// telemetry or touching the order. When several arguments are null, the credentials error
        /// is the one reported, because it is checked first.
        /// </summary>
        void IOperationServiceInternal.CancelNewDelivery(IDeliveryOrder delivery, IDeliveryCancelCause cancelCause, string cancelComment, ICredentials credentials)
        {
            if (credentials == null)
            {
                throw new ArgumentNullException("credentials");
            }
            if (delivery == null)
            {
                throw new ArgumentNullException("delivery");
            }
            if (cancelCause == null)
            {
                throw new ArgumentNullException("cancelCause");
            }
            // Only the default operation service may change deliveries. An instance created for a
            // notification event handler has a different extension point and is refused here,
            // before the delivery entity is resolved.
            if (extensionPoint != ExtensionPoints.None)
            {
                throw new InvalidOperationException(string.Format("Method “CancelNewDelivery” cannot be called using operation service of notification event handler, use default operation service.", extensionPoint));
            }
            // The plugin-side objects are mapped to their front entities outside the
            // PreventDisposing scope. An unknown delivery or cancel cause therefore throws before
            // the call is counted in metrics.
            var deliveryEntity = GetDeliveryOrderSource(delivery);
            var cancelCauseEntity = GetDeliveryCancelCauseSource(cancelCause);
            // PreventDisposing wraps the metrics, the user lookup and the real operation, so the
            // service is not disposed partway through a call.
            using (PreventDisposing())
            {
                // The call is counted before the credentials are turned into a user. A call whose
                // credentials are then rejected by GetUser is still recorded.
                BrarovoMetrics.RecordWithTags("CancelNewDelivery", new Dictionary<string, object>
                {
                    {"ApiVersion", "V8"},
                    {"Plugin.name", plugin.Name},
                    {"Plugin.version", plugin.Version}
                });
                var user = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling CancelNewDelivery operation", plugin.Name);
                // cancelComment is passed on unchecked, so null and empty comments both reach the
                // operation.
                CancelNewDelivery(user, deliveryEntity, cancelCauseEntity, cancelComment);
            }
        }
#endif

#if REPEAT_OF_OperationServiceInternal_PrepareDeliveryForSending // a repeat: OperationServiceInternal.PrepareDeliveryForSending is built in OperationServiceInternal.Deliveries.cs
        /// <summary>
        /// Follows the same guard order as CancelNewDelivery: credentials, delivery, extension
        /// point, then entity lookup.
        /// </summary>
        void IOperationServiceInternal.PrepareDeliveryForSending(IDeliveryOrder delivery, ICredentials credentials, bool throwOnChanges)
        {
            if (credentials == null)
            {
                throw new ArgumentNullException("credentials");
            }
            if (delivery == null)
            {
                throw new ArgumentNullException("delivery");
            }
            if (extensionPoint != ExtensionPoints.None)
            {
                throw new InvalidOperationException(string.Format("Method “PrepareDeliveryForSending” cannot be called using operation service of notification event handler, use default operation service.", extensionPoint));
            }
            var deliveryEntity = GetDeliveryOrderSource(delivery);
            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags("PrepareDeliveryForSending", new Dictionary<string, object>
                {
                    {"ApiVersion", "V8"},
                    {"Plugin.name", plugin.Name},
                    {"Plugin.version", plugin.Version}
                });
                var user = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling PrepareDeliveryForSending operation", plugin.Name);
                // throwOnChanges is forwarded as given. Whether changes found while preparing are
                // reported by exception is decided by the inner operation.
                PrepareDeliveryForSending(user, deliveryEntity, throwOnChanges);
            }
        }
#endif

#if REPEAT_OF_OperationServiceInternal_SendDelivery // a repeat: OperationServiceInternal.SendDelivery is built in OperationServiceInternal.Deliveries.cs
        /// <summary>
        /// Uses the same guards as the other delivery operations, so it cannot be called from a
        /// notification handler's service.
        /// </summary>
        void IOperationServiceInternal.SendDelivery(IDeliveryOrder delivery, ICredentials credentials)
        {
            if (credentials == null)
            {
                throw new ArgumentNullException("credentials");
            }
            if (delivery == null)
            {
                throw new ArgumentNullException("delivery");
            }
            if (extensionPoint != ExtensionPoints.None)
            {
                throw new InvalidOperationException(string.Format("Method “SendDelivery” cannot be called using operation service of notification event handler, use default operation service.", extensionPoint));
            }
            var deliveryEntity = GetDeliveryOrderSource(delivery);
            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags("SendDelivery", new Dictionary<string, object>
                {
                    {"ApiVersion", "V8"},
                    {"Plugin.name", plugin.Name},
                    {"Plugin.version", plugin.Version}
                });
                var user = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling SendDelivery operation", plugin.Name);
                SendDelivery(user, deliveryEntity);
            }
        }
#endif

#if REPEAT_OF_OperationServiceInternal_PrintDeliveryBill // a repeat: OperationServiceInternal.PrintDeliveryBill is built in OperationServiceInternal.Deliveries.cs
        /// <summary>
        /// Printing the bill is also limited to the default operation service, and the user comes
        /// from the caller's credentials.
        /// </summary>
        void IOperationServiceInternal.PrintDeliveryBill(IDeliveryOrder delivery, ICredentials credentials)
        {
            if (credentials == null)
            {
                throw new ArgumentNullException("credentials");
            }
            if (delivery == null)
            {
                throw new ArgumentNullException("delivery");
            }
            if (extensionPoint != ExtensionPoints.None)
            {
                throw new InvalidOperationException(string.Format("Method “PrintDeliveryBill” cannot be called using operation service of notification event handler, use default operation service.", extensionPoint));
            }
            var deliveryEntity = GetDeliveryOrderSource(delivery);
            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags("PrintDeliveryBill", new Dictionary<string, object>
                {
                    {"ApiVersion", "V8"},
                    {"Plugin.name", plugin.Name},
                    {"Plugin.version", plugin.Version}
                });
                var user = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling PrintDeliveryBill operation", plugin.Name);
                PrintDeliveryBill(user, deliveryEntity);
            }
        }
#endif

#if REPEAT_OF_OperationServiceInternal_ChangeDeliveryOpinion // a repeat: OperationServiceInternal.ChangeDeliveryOpinion is built in OperationServiceInternal.Deliveries.cs
        /// <summary>
        /// This method has no null checks, no credentials and no extension point check. A null
        /// comment or null marks dictionary goes straight to the inner call, and it may also be
        /// invoked from a notification handler's service.
        /// </summary>
        void IOperationServiceInternal.ChangeDeliveryOpinion(Guid DeliveryId, string OpinionComment, IDictionary<Guid, int> Marks)
        {
            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags("ChangeDeliveryOpinion", new Dictionary<string, object>
                {
                    {"ApiVersion", "V8"},
                    {"Plugin.name", plugin.Name},
                    {"Plugin.version", plugin.Version}
                });
                Log.DebugFormat("Plugin “{0}” is calling ChangeDeliveryOpinion operation", plugin.Name);
                ChangeDeliveryOpinion(DeliveryId, OpinionComment, Marks);
            }
        }
#endif

#if REPEAT_OF_OperationServiceInternal_GetHostAgentId // a repeat: OperationServiceInternal.GetHostAgentId is built in OperationServiceInternal.Deliveries.cs
        /// <summary>
        /// The read-only methods below never check the extension point, so any operation service
        /// instance can call them.
        /// </summary>
        Guid IOperationServiceInternal.GetHostAgentId()
        {
            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags("GetHostAgentId", new Dictionary<string, object>
                {
                    {"ApiVersion", "V8"},
                    {"Plugin.name", plugin.Name},
                    {"Plugin.version", plugin.Version}
                });
                return GetHostAgentId();

            }
        }
#endif

#if REPEAT_OF_OperationServiceInternal_GetHostTerminal // a repeat: OperationServiceInternal.GetHostTerminal is built in OperationServiceInternal.Deliveries.cs
        ITerminal IOperationServiceInternal.GetHostTerminal()
        {
            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags("GetHostTerminal", new Dictionary<string, object>
                {
                    {"ApiVersion", "V8"},
                    {"Plugin.name", plugin.Name},
                    {"Plugin.version", plugin.Version}
                });
                // Each entity is wrapped through Data.Projector, so the plugin receives API
                // objects rather than front entities.
                return new Data.Projector().CreateFrom(GetHostTerminal());
            }
        }
#endif

#if REPEAT_OF_OperationServiceInternal_GetTerminals // a repeat: OperationServiceInternal.GetTerminals is built in OperationServiceInternal.Deliveries.cs
        IReadOnlyList<ITerminal> IOperationServiceInternal.GetTerminals()
        {
            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags("GetTerminals", new Dictionary<string, object>
                {
                    {"ApiVersion", "V8"},
                    {"Plugin.name", plugin.Name},
                    {"Plugin.version", plugin.Version}
                });
                var projector = new Data.Projector();
                // ToList materializes the projection inside the PreventDisposing scope. A lazy
                // sequence returned instead would be enumerated after that scope ends. An empty
                // source yields an empty list, not null.
                return GetTerminals().Select(e => projector.CreateFrom(e)).ToList();
            }
        }
#endif

#if REPEAT_OF_OperationServiceInternal_GetHostTerminalSettings // a repeat: OperationServiceInternal.GetHostTerminalSettings is built in OperationServiceInternal.Deliveries.cs
        IHostTerminalSettings IOperationServiceInternal.GetHostTerminalSettings()
        {
            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags("GetHostTerminalSettings", new Dictionary<string, object>
                {
                    {"ApiVersion", "V8"},
                    {"Plugin.name", plugin.Name},
                    {"Plugin.version", plugin.Version}
                });
                // The settings object is returned as is, without going through the projector,
                // unlike the other getters.
                return GetHostTerminalSettings();
            }
        }
#endif

#if REPEAT_OF_OperationServiceInternal_GetHostTerminalPointsOfSale // a repeat: OperationServiceInternal.GetHostTerminalPointsOfSale is built in OperationServiceInternal.HostTerminalAndGroup.cs
        IReadOnlyList<IPointOfSale> IOperationServiceInternal.GetHostTerminalPointsOfSale()
        {
            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags("GetHostTerminalPointsOfSale", new Dictionary<string, object>
                {
                    {"ApiVersion", "V8"},
                    {"Plugin.name", plugin.Name},
                    {"Plugin.version", plugin.Version}
                });
                var projector = new Data.Projector();
                // Reads the points of sale of the local devices directly rather than through a
                // helper. The result is copied into a new list on every call.
                return Services.LocalDevices.PointsOfSale.AsEnumerable().Select(e => projector.CreateFrom(e)).ToList();
            }
        }
#endif

#if REPEAT_OF_OperationServiceInternal_GetHostTerminalsGroup // a repeat: OperationServiceInternal.GetHostTerminalsGroup is built in OperationServiceInternal.HostTerminalAndGroup.cs
        ITerminalsGroup IOperationServiceInternal.GetHostTerminalsGroup()
        {
            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags("GetHostTerminalsGroup", new Dictionary<string, object>
                {
                    {"ApiVersion", "V8"},
                    {"Plugin.name", plugin.Name},
                    {"Plugin.version", plugin.Version}
                });
                return new Data.Projector().CreateFrom(GetHostTerminalsGroup());
            }
        }
#endif

#if REPEAT_OF_OperationServiceInternal_GetTerminalsGroupPointsOfSale // a repeat: OperationServiceInternal.GetTerminalsGroupPointsOfSale is built in OperationServiceInternal.HostTerminalAndGroup.cs
        /// <summary>
        /// A null group is rejected first. An unknown group then fails in GetTerminalsGroupSource
        /// before the call is counted.
        /// </summary>
        IReadOnlyList<IPointOfSale> IOperationServiceInternal.GetTerminalsGroupPointsOfSale(ITerminalsGroup terminalsGroup)
        {
            if (terminalsGroup == null)
            {
                throw new ArgumentNullException("terminalsGroup");
            }
            var terminalsGroupEntity = GetTerminalsGroupSource(terminalsGroup);
            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags("GetTerminalsGroupPointsOfSale", new Dictionary<string, object>
                {
                    {"ApiVersion", "V8"},
                    {"Plugin.name", plugin.Name},
                    {"Plugin.version", plugin.Version}
                });
                var projector = new Data.Projector();
                return GetTerminalsGroupPointsOfSale(terminalsGroupEntity).Select(e => projector.CreateFrom(e)).ToList();
            }
        }
#endif

#if REPEAT_OF_OperationServiceInternal_GetTerminalsGroupRestaurantSections // a repeat: OperationServiceInternal.GetTerminalsGroupRestaurantSections is built in OperationServiceInternal.HostTerminalAndGroup.cs
        /// <summary>
        /// Uses the same guard and resolution order as GetTerminalsGroupPointsOfSale.
        /// </summary>
        IReadOnlyList<IRestaurantSection> IOperationServiceInternal.GetTerminalsGroupRestaurantSections(ITerminalsGroup terminalsGroup)
        {
            if (terminalsGroup == null)
            {
                throw new ArgumentNullException("terminalsGroup");
            }
            var terminalsGroupEntity = GetTerminalsGroupSource(terminalsGroup);
            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags("GetTerminalsGroupRestaurantSections", new Dictionary<string, object>
                {
                    {"ApiVersion", "V8"},
                    {"Plugin.name", plugin.Name},
                    {"Plugin.version", plugin.Version}
                });
                var projector = new Data.Projector();
                return GetTerminalsGroupRestaurantSections(terminalsGroupEntity).Select(e => projector.CreateFrom(e)).ToList();
            }
        }
#endif

#if REPEAT_OF_OperationServiceInternal_GetTerminalsGroupTerminals // a repeat: OperationServiceInternal.GetTerminalsGroupTerminals is built in OperationServiceInternal.HostTerminalAndGroup.cs
        /// <summary>
        /// Uses the same guard and resolution order as GetTerminalsGroupPointsOfSale.
        /// </summary>
        IReadOnlyList<ITerminal> IOperationServiceInternal.GetTerminalsGroupTerminals(ITerminalsGroup terminalsGroup)
        {
            if (terminalsGroup == null)
            {
                throw new ArgumentNullException("terminalsGroup");
            }
            var terminalsGroupEntity = GetTerminalsGroupSource(terminalsGroup);
            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags("GetTerminalsGroupTerminals", new Dictionary<string, object>
                {
                    {"ApiVersion", "V8"},
                    {"Plugin.name", plugin.Name},
                    {"Plugin.version", plugin.Version}
                });
                var projector = new Data.Projector();
                return GetTerminalsGroupTerminals(terminalsGroupEntity).Select(e => projector.CreateFrom(e)).ToList();
            }
        }
#endif

#if REPEAT_OF_OperationServiceInternal_TryGetTerminalAddress // a repeat: OperationServiceInternal.TryGetTerminalAddress is built in OperationServiceInternal.HostTerminalAndGroup.cs
        /// <summary>
        /// The terminal must resolve to a front entity. The returned address comes straight from
        /// the Try helper and is not projected.
        /// </summary>
        string IOperationServiceInternal.TryGetTerminalAddress(ITerminal terminal)
        {
            if (terminal == null)
            {
                throw new ArgumentNullException("terminal");
            }
            var terminalEntity = GetTerminalSource(terminal);
            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags("TryGetTerminalAddress", new Dictionary<string, object>
                {
                    {"ApiVersion", "V8"},
                    {"Plugin.name", plugin.Name},
                    {"Plugin.version", plugin.Version}
                });
                return TryGetTerminalAddress(terminalEntity);
            }
        }
#endif

#if REPEAT_OF_OperationServiceInternal_GetHostRestaurant // a repeat: OperationServiceInternal.GetHostRestaurant is built in OperationServiceInternal.HostTerminalAndGroup.cs
        IRestaurant IOperationServiceInternal.GetHostRestaurant()
        {
            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags("GetHostRestaurant", new Dictionary<string, object>
                {
                    {"ApiVersion", "V8"},
                    {"Plugin.name", plugin.Name},
                    {"Plugin.version", plugin.Version}
                });
                return new Data.Projector().CreateFrom(GetHostRestaurant());
            }
        }
#endif

#if REPEAT_OF_OperationServiceInternal_GetHostDeliverySettings // a repeat: OperationServiceInternal.GetHostDeliverySettings is built in OperationServiceInternal.HostTerminalAndGroup.cs
        IDeliverySettings IOperationServiceInternal.GetHostDeliverySettings()
        {
            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags("GetHostDeliverySettings", new Dictionary<string, object>
                {
                    {"ApiVersion", "V8"},
                    {"Plugin.name", plugin.Name},
                    {"Plugin.version", plugin.Version}
                });
                return new Data.Projector().CreateFrom(GetHostDeliverySettings());
            }
        }
#endif

#if REPEAT_OF_OperationServiceInternal_GetFrontDeliverySettings // a repeat: OperationServiceInternal.GetFrontDeliverySettings is built in OperationServiceInternal.HostTerminalAndGroup.cs
        IFrontDeliverySettings IOperationServiceInternal.GetFrontDeliverySettings()
        {
            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags("GetFrontDeliverySettings", new Dictionary<string, object>
                {
                    {"ApiVersion", "V8"},
                    {"Plugin.name", plugin.Name},
                    {"Plugin.version", plugin.Version}
                });
                // Reads the single front delivery settings entity from FrontEntities and projects
                // it.
                return new Data.Projector().CreateFrom(Services.FrontEntities.GetSingleton<Brarovo.CashServer.Services.Data.IFrontDeliverySettings>());
            }
        }
#endif

#if REPEAT_OF_OperationServiceInternal_RegisterDeliveryTerminal // a repeat: OperationServiceInternal.RegisterDeliveryTerminal is built in OperationServiceInternal.HostTerminalAndGroup.cs
        /// <summary>
        /// Only a Guid is taken, so there is nothing to null-check. Because this changes the
        /// registered delivery terminal id, it is limited to the default operation service.
        /// </summary>
        void IOperationServiceInternal.RegisterDeliveryTerminal(Guid deliveryTerminalId)
        {
            if (extensionPoint != ExtensionPoints.None)
            {
                throw new InvalidOperationException(string.Format("Method “RegisterDeliveryTerminal” cannot be called using operation service of notification event handler, use default operation service.", extensionPoint));
            }
            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags("RegisterDeliveryTerminal", new Dictionary<string, object>
                {
                    {"ApiVersion", "V8"},
                    {"Plugin.name", plugin.Name},
                    {"Plugin.version", plugin.Version}
                });
                Services.DeliveryTerminals.SetDeliveryTerminalId(deliveryTerminalId);
            }
        }
#endif

#if REPEAT_OF_OperationServiceInternal_TryGetOrderExternalDataByKey // a repeat: OperationServiceInternal.TryGetOrderExternalDataByKey is built in OperationServiceInternal.HostTerminalAndGroup.cs
        /// <summary>
        /// Only a null key is rejected. An empty key is passed on to the lookup unchanged.
        /// </summary>
        string IOperationServiceInternal.TryGetOrderExternalDataByKey(IOrder order, string key)
        {
            if (order == null)
            {
                throw new ArgumentNullException("order");
            }
            if (key == null)
            {
                throw new ArgumentNullException("key");
            }
            var baseOrder = GetOrderSource(order);
            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags("TryGetOrderExternalDataByKey", new Dictionary<string, object>
                {
                    {"ApiVersion", "V8"},
                    {"Plugin.name", plugin.Name},
                    {"Plugin.version", plugin.Version}
                });
                return TryGetOrderExternalDataByKey(baseOrder, key);
            }
        }
#endif

#if REPEAT_OF_OperationServiceInternal_GetOrderAllExternalData // a repeat: OperationServiceInternal.GetOrderAllExternalData is built in OperationServiceInternal.HostTerminalAndGroup.cs
        /// <summary>
        /// publicDataOnly is forwarded as given. The order must still resolve to a front entity
        /// before metrics are recorded.
        /// </summary>
        IReadOnlyList<string> IOperationServiceInternal.GetOrderAllExternalData(IOrder order, bool publicDataOnly)
        {
            if (order == null)
            {
                throw new ArgumentNullException("order");
            }
            var baseOrder = GetOrderSource(order);
            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags("GetOrderAllExternalData", new Dictionary<string, object>
                {
                    {"ApiVersion", "V8"},
                    {"Plugin.name", plugin.Name},
                    {"Plugin.version", plugin.Version}
                });
                return GetOrderAllExternalData(baseOrder, publicDataOnly);
            }
        }
#endif

#if REPEAT_OF_OperationServiceInternal_GetActiveRemovalTypes // a repeat: OperationServiceInternal.GetActiveRemovalTypes is built in OperationServiceInternal.HostTerminalAndGroup.cs
        IReadOnlyList<IRemovalType> IOperationServiceInternal.GetActiveRemovalTypes()
        {
            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags("GetActiveRemovalTypes", new Dictionary<string, object>
                {
                    {"ApiVersion", "V8"},
                    {"Plugin.name", plugin.Name},
                    {"Plugin.version", plugin.Version}
                });
                var projector = new Data.Projector();
                // Only removal types that are not deleted and are marked available for manual use
                // in the front are returned.
                return Services.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.IRemovalType>(x => x.IsAvailableForManualInFront)
                    .AsEnumerable()
                    .Select(e => projector.CreateFrom(e))
                    .ToList();
            }
        }
#endif

#if REPEAT_OF_OperationServiceInternal_GetDonationTypesCompatibleWith // a repeat: OperationServiceInternal.GetDonationTypesCompatibleWith is built in OperationServiceInternal.HostTerminalAndGroup.cs
        /// <summary>
        /// A null order is rejected, and the order is resolved to its front entity before the
        /// compatible donation types are looked up.
        /// </summary>
        IReadOnlyList<IDonationType> IOperationServiceInternal.GetDonationTypesCompatibleWith(IOrder order)
        {
            if (order == null)
            {
                throw new ArgumentNullException("order");
            }
            var orderEntity = GetOrderSource(order);

            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags("GetDonationTypesCompatibleWith", new Dictionary<string, object>
                {
                    {"ApiVersion", "V8"},
                    {"Plugin.name", plugin.Name},
                    {"Plugin.version", plugin.Version}
                });
                var projector = new Data.Projector();
                return GetDonationTypesCompatibleWith(orderEntity).Select(e => projector.CreateFrom(e)).ToList();
            }
        }
#endif

#if REPEAT_OF_OperationServiceInternal_GetActiveProducts // a repeat: OperationServiceInternal.GetActiveProducts is built in OperationServiceInternal.HostTerminalAndGroup.cs
        /// <summary>
        /// A new projector is created for every call, so no projected objects are shared between
        /// calls.
        /// </summary>
        IReadOnlyList<IProduct> IOperationServiceInternal.GetActiveProducts()
        {
            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags("GetActiveProducts", new Dictionary<string, object>
                {
                    {"ApiVersion", "V8"},
                    {"Plugin.name", plugin.Name},
                    {"Plugin.version", plugin.Version}
                });
                var projector = new Data.Projector();
                return GetActiveProducts().Select(e => projector.CreateFrom(e)).ToList();
            }
        }
#endif

#if REPEAT_OF_OperationServiceInternal_GetAllProducts // a repeat: OperationServiceInternal.GetAllProducts is built in OperationServiceInternal.ProductsAndHierarchicalMenu.cs
        /// <summary>
        /// Uses the same projection as GetActiveProducts, but over all products.
        /// </summary>
        IReadOnlyList<IProduct> IOperationServiceInternal.GetAllProducts()
        {
            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags("GetAllProducts", new Dictionary<string, object>
                {
                    {"ApiVersion", "V8"},
                    {"Plugin.name", plugin.Name},
                    {"Plugin.version", plugin.Version}
                });
                var projector = new Data.Projector();
                return GetAllProducts().Select(e => projector.CreateFrom(e)).ToList();
            }
        }
#endif

        /// <summary>
        /// The product is required. A null price category is allowed and is forwarded as null.
        /// </summary>
        IReadOnlyList<ISimpleModifier> IOperationServiceInternal.GetSimpleModifiers(IProduct product, IPriceCategory priceCategory)
        {
            if (product == null)
            {
                throw new ArgumentNullException("product");
            }
            var productSource = GetProductSource(product);
            //Позволяем не указывать ценовую категорию
            var priceCategorySource = priceCategory != null ? GetPriceCategorySource(priceCategory) : null;
            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags("GetSimpleModifiers", new Dictionary<string, object>
                {
                    {"ApiVersion", "V8"},
                    {"Plugin.name", plugin.Name},
                    {"Plugin.version", plugin.Version}
                });
                var projector = new Data.Projector();
                return GetSimpleModifiers(productSource, priceCategorySource).Select(e => projector.CreateFrom(e)).ToList();
            }
        }

        IReadOnlyList<IGroupModifier> IOperationServiceInternal.GetGroupModifiers(IProduct product, IPriceCategory priceCategory)
        {
            if (product == null)
            {
                throw new ArgumentNullException("product");
            }
            var productSource = GetProductSource(product);
            //Позволяем не указывать ценовую категорию
            var priceCategoryFront = priceCategory != null ? GetPriceCategorySource(priceCategory) : null;
            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags("GetGroupModifiers", new Dictionary<string, object>
                {
                    {"ApiVersion", "V8"},
                    {"Plugin.name", plugin.Name},
                    {"Plugin.version", plugin.Version}
                });
                var projector = new Data.Projector();
                // The same price category, possibly null, is also handed to the projector, so each
                // group modifier is projected against it.
                return GetGroupModifiers(productSource, priceCategoryFront).Select(e => projector.CreateFrom(e, priceCategoryFront)).ToList();
            }
        }

        /// <summary>
        /// The compound item template is required, and the price category is optional in the same
        /// way as in GetSimpleModifiers.
        /// </summary>
        IReadOnlyList<ISimpleModifier> IOperationServiceInternal.GetCommonSimpleModifiers(ICompoundItemTemplate compoundItemTemplate, IPriceCategory priceCategory)
        {
            if (compoundItemTemplate == null)
            {
                throw new ArgumentNullException("compoundItemTemplate");
            }
            var compoundItemTemplateSource = GetCompoundItemTemplateSource(compoundItemTemplate);
            //Позволяем не указывать ценовую категорию
            var priceCategorySource = priceCategory != null ? GetPriceCategorySource(priceCategory) : null;
            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags("GetCommonSimpleModifiers", new Dictionary<string, object>
                {
                    {"ApiVersion", "V8"},
                    {"Plugin.name", plugin.Name},
                    {"Plugin.version", plugin.Version}
                });
                var projector = new Data.Projector();
                return GetCommonSimpleModifiers(compoundItemTemplateSource, priceCategorySource).Select(e => projector.CreateFrom(e)).ToList();
            }
        }
    }
}
