extern alias IxteMexApiV9;
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services.Data.Dto;
using Brarovo.Framework.Common.Log;
using IxteMexApiV9::IxteMex.Api.Data.Common;
using IxteMex.Api.Extensions;
using IxteMexApiV9::IxteMex.Api.Data.DataTransferObjects;
using IxteMexApiV9::IxteMex.Api.Data.Kitchen;
using IxteMexApiV9::IxteMex.Api.Data.Orders;
using IxteMexApiV9::IxteMex.Api.Data.Organization.Sections;
using IxteMexApiV9::IxteMex.Api.Data.Security;
using IxteMexApiV9::IxteMex.Api.Data.View;
using IxteMex.Api.V9.Data;
#if !STANDALONE
using Brarovo.Framework.Localization;
using Brarovo.Telemetry;
#endif
using CashServerTable = Brarovo.CashServer.Services.Data.ITable;
using FrontTable = IxteMexApiV9::IxteMex.Api.Data.Organization.Sections.ITable;
using IxteMexApiV9::IxteMex.Api.V9;

namespace IxteMex.Api.V9
{
    internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal
    {
#if REPEAT_OF_OperationServiceInternal_GetCardLoyaltyDiscounts // a repeat: OperationServiceInternal.GetCardLoyaltyDiscounts is built in OperationServiceInternal.GetCardLoyaltyDiscounts.cs
        IReadOnlyList<CardLoyaltyDiscount> IOperationServiceInternal.GetCardLoyaltyDiscounts(Guid orderId)
        {
            var traceEnable = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var callGuid = traceEnable ? Guid.NewGuid().ToString() : String.Empty;
#if !STANDALONE
            BrarovoMetrics.RecordWithTags("brarovo.api.get_card_loyalty_discounts", new Dictionary<string, object> { { "brarovo.api_version", "V9" }, { "brarovo.plugin.name", plugin.Name }, { "brarovo.plugin.version", plugin.Version } });
#endif
            if (traceEnable) Log.Trace($"Start method GetCardLoyaltyDiscounts from plugin “{plugin.Name}” with argument(s) orderId=\"{orderId}\" ({callGuid})");
            using (PreventDisposing())
            {
                var result = this.GetCardLoyaltyDiscounts(orderId);
                if (traceEnable) Log.Trace($"End method GetCardLoyaltyDiscounts from plugin “{plugin.Name}” with {result} ({callGuid})");
                return result;
            }
        }
#endif

#if REPEAT_OF_OperationServiceInternal_GetKitchenOrders // a repeat: OperationServiceInternal.GetKitchenOrders is built in OperationServiceInternal.EgaisAndExternalNotifications.cs
        IReadOnlyCollection<IKitchenOrder> IOperationServiceInternal.GetKitchenOrders(bool includeExternalData)
        {
            var traceEnable = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var callGuid = traceEnable ? Guid.NewGuid().ToString() : String.Empty;
#if !STANDALONE
            BrarovoMetrics.RecordWithTags("brarovo.api.get_kitchen_orders", new Dictionary<string, object> { { "brarovo.api_version", "V9" }, { "brarovo.plugin.name", plugin.Name }, { "brarovo.plugin.version", plugin.Version } });
#endif
            if (traceEnable) Log.Trace($"Start method GetKitchenOrders from plugin “{plugin.Name}” with argument(s) includeExternalData=\"{includeExternalData}\" ({callGuid})");
            using (PreventDisposing())
            {
                var result = this.GetKitchenOrders(includeExternalData);
                if (traceEnable) Log.Trace($"End method GetKitchenOrders from plugin “{plugin.Name}” with {result} ({callGuid})");
                return result;
            }
        }
#endif

#if REPEAT_OF_OperationServiceInternal_TryGetKitchenOrderByOrder // a repeat: OperationServiceInternal.TryGetKitchenOrderByOrder is built in OperationServiceInternal.EgaisAndExternalNotifications.cs
        IKitchenOrder IOperationServiceInternal.TryGetKitchenOrderByOrder(IOrder baseOrder)
        {
            var traceEnable = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var callGuid = traceEnable ? Guid.NewGuid().ToString() : String.Empty;
#if !STANDALONE
            BrarovoMetrics.RecordWithTags("brarovo.api.try_get_kitchen_order_by_order", new Dictionary<string, object> { { "brarovo.api_version", "V9" }, { "brarovo.plugin.name", plugin.Name }, { "brarovo.plugin.version", plugin.Version } });
#endif
            if (traceEnable) Log.Trace($"Start method TryGetKitchenOrderByOrder from plugin “{plugin.Name}” with argument(s) baseOrder=\"{baseOrder?.Id}\" ({callGuid})");
            using (PreventDisposing())
            {
                var result = new Projector().CreateFrom(this.TryGetKitchenOrderByOrder(baseOrder));
                if (traceEnable) Log.Trace($"End method TryGetKitchenOrderByOrder from plugin “{plugin.Name}” with {result} ({callGuid})");
                return result;
            }
        }
#endif

#if REPEAT_OF_OperationServiceInternal_GetExternalNotificationSubscription // a repeat: OperationServiceInternal.GetExternalNotificationSubscription is built in OperationServiceInternal.EgaisAndExternalNotifications.cs
        IObservable<string> IOperationServiceInternal.GetExternalNotificationSubscription(string subscriptionName)
        {
            var traceEnable = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var callGuid = traceEnable ? Guid.NewGuid().ToString() : String.Empty;
#if !STANDALONE
            BrarovoMetrics.RecordWithTags("brarovo.api.get_external_notification_subscription", new Dictionary<string, object> { { "brarovo.api_version", "V9" }, { "brarovo.plugin.name", plugin.Name }, { "brarovo.plugin.version", plugin.Version } });
#endif
            if (traceEnable) Log.Trace($"Start method GetExternalNotificationSubscription from plugin “{plugin.Name}” with argument(s) subscriptionName=\"{subscriptionName}\" ({callGuid})");
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling GetExternalNotificationSubscription operation", plugin.Name);
                var result = this.GetExternalNotificationSubscription(subscriptionName);
                if (traceEnable) Log.Trace($"End method GetExternalNotificationSubscription from plugin “{plugin.Name}” with {result} ({callGuid})");
                return result;
            }
        }
#endif

#if REPEAT_OF_OperationServiceInternal_InvokeExternalNotification // a repeat: OperationServiceInternal.InvokeExternalNotification is built in OperationServiceInternal.EgaisAndExternalNotifications.cs
        void IOperationServiceInternal.InvokeExternalNotification(string subscriptionName, string notificationData)
        {
            var traceEnable = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var callGuid = Guid.NewGuid().ToString();
#if !STANDALONE
            BrarovoMetrics.RecordWithTags("brarovo.api.invoke_external_notification", new Dictionary<string, object> { { "brarovo.api_version", "V9" }, { "brarovo.plugin.name", plugin.Name }, { "brarovo.plugin.version", plugin.Version } });
#endif
            if (traceEnable) Log.Trace($"Start method InvokeExternalNotification from plugin “{plugin.Name}” with argument(s) subscriptionName=\"{subscriptionName}\" notificationData=\"{notificationData}\" ({callGuid})");
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling InvokeExternalNotification operation", plugin.Name);
                this.InvokeExternalNotification(subscriptionName, notificationData, callGuid);
                if (traceEnable) Log.Trace($"End method InvokeExternalNotification from plugin “{plugin.Name}” ({callGuid})");
            }
        }
#endif

#if REPEAT_OF_OperationServiceInternal_AddEgaisMarkEventForCocktailsVolume // a repeat: OperationServiceInternal.AddEgaisMarkEventForCocktailsVolume is built in OperationServiceInternal.EgaisAndExternalNotifications.cs
        void IOperationServiceInternal.AddEgaisMarkEventForCocktailsVolume(IReadOnlyCollection<(string code, int? volume)> egaisUnsealProductData, string fsRarId, DateTime chequeDate, IUser user, IRestaurantSection section)
        {
            var traceEnable = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var callGuid = traceEnable ? Guid.NewGuid().ToString() : String.Empty;
#if !STANDALONE
            BrarovoMetrics.RecordWithTags("brarovo.api.add_egais_mark_event_for_cocktails_volume", new Dictionary<string, object> { { "brarovo.api_version", "V9" }, { "brarovo.plugin.name", plugin.Name }, { "brarovo.plugin.version", plugin.Version } });
#endif
            if (traceEnable) Log.Trace($"Start method AddEgaisMarkEventForCocktailsVolume from plugin “{plugin.Name}” with argument(s) egaisUnsealProductData=\"{egaisUnsealProductData}\" fsRarId=\"{fsRarId}\" chequeDate=\"{chequeDate}\" user=\"{user?.Id}\" section=\"{section?.Id}\" ({callGuid})");
            if (user == null)
                throw new ArgumentNullException(nameof(user));
            if (extensionPoint != ExtensionPoints.None)
                throw new InvalidOperationException("Method “AddEgaisMarkEventForCocktailsVolume” cannot be called using operation service of notification event handler, use default operation service.");
            var userLcl = this.GetUserSource(user);
            var sectionLcl = section != null
                ? this.GetRestaurantSectionSource(section)
                : null;
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling AddEgaisMarkEventForCocktailsVolume operation", plugin.Name);
                this.AddEgaisMarkEventForCocktailsVolume(egaisUnsealProductData, fsRarId, chequeDate, userLcl, sectionLcl);
                if (traceEnable) Log.Trace($"End method AddEgaisMarkEventForCocktailsVolume from plugin “{plugin.Name}” ({callGuid})");
            }
        }
#endif

#if REPEAT_OF_OperationServiceInternal_AddEgaisMarkEventForBeer // a repeat: OperationServiceInternal.AddEgaisMarkEventForBeer is built in OperationServiceInternal.EgaisAndExternalNotifications.cs
        void IOperationServiceInternal.AddEgaisMarkEventForBeer(IReadOnlyCollection<(Guid productId, decimal? volume)> egaisUnsealProductData, string fsRarId, DateTime openTime, IUser user, IRestaurantSection section)
        {
            var traceEnable = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var callGuid = traceEnable ? Guid.NewGuid().ToString() : String.Empty;
#if !STANDALONE
            BrarovoMetrics.RecordWithTags("brarovo.api.add_egais_mark_event_for_beer", new Dictionary<string, object> { { "brarovo.api_version", "V9" }, { "brarovo.plugin.name", plugin.Name }, { "brarovo.plugin.version", plugin.Version } });
#endif
            if (traceEnable) Log.Trace($"Start method AddEgaisMarkEventForBeer from plugin “{plugin.Name}” with argument(s) egaisUnsealProductData=\"{egaisUnsealProductData}\" fsRarId=\"{fsRarId}\" openTime=\"{openTime}\" user=\"{user?.Id}\" section=\"{section?.Id}\" ({callGuid})");
            if (user == null)
                throw new ArgumentNullException(nameof(user));
            if (extensionPoint != ExtensionPoints.None)
                throw new InvalidOperationException("Method “AddEgaisMarkEventForBeer” cannot be called using operation service of notification event handler, use default operation service.");
            var userLcl = this.GetUserSource(user);
            var sectionLcl = section != null
                ? this.GetRestaurantSectionSource(section)
                : null;
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling AddEgaisMarkEventForBeer operation", plugin.Name);
                this.AddEgaisMarkEventForBeer(egaisUnsealProductData, fsRarId, openTime, userLcl, sectionLcl);
                if (traceEnable) Log.Trace($"End method AddEgaisMarkEventForBeer from plugin “{plugin.Name}” ({callGuid})");
            }
        }
#endif

#if REPEAT_OF_OperationServiceInternal_GetAlcoholMarkingPluginNomenclature // a repeat: OperationServiceInternal.GetAlcoholMarkingPluginNomenclature is built in OperationServiceInternal.EgaisAndExternalNotifications.cs
        IReadOnlyCollection<AlcoholMarkingProduct> IOperationServiceInternal.GetAlcoholMarkingPluginNomenclature()
        {
            var traceEnable = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var callGuid = traceEnable ? Guid.NewGuid().ToString() : String.Empty;
#if !STANDALONE
            BrarovoMetrics.RecordWithTags("brarovo.api.get_alcohol_marking_plugin_nomenclature", new Dictionary<string, object> { { "brarovo.api_version", "V9" }, { "brarovo.plugin.name", plugin.Name }, { "brarovo.plugin.version", plugin.Version } });
#endif
            if (traceEnable) Log.Trace($"Start method GetAlcoholMarkingPluginNomenclature from plugin “{plugin.Name}” ({callGuid})");
            if (extensionPoint != ExtensionPoints.None)
                throw new InvalidOperationException("Method “GetAlcoholMarkingPluginNomenclature” cannot be called using operation service of notification event handler, use default operation service.");
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling GetAlcoholMarkingPluginNomenclature operation", plugin.Name);
                var result = this.GetAlcoholMarkingPluginNomenclature();
                if (traceEnable) Log.Trace($"End method GetAlcoholMarkingPluginNomenclature from plugin “{plugin.Name}” with {result} ({callGuid})");
                return result;
            }
        }
#endif

#if REPEAT_OF_OperationServiceInternal_AddEventToProcessProductDatasIntoClosed // a repeat: OperationServiceInternal.AddEventToProcessProductDatasIntoClosed is built in OperationServiceInternal.EgaisAndExternalNotifications.cs
        void IOperationServiceInternal.AddEventToProcessProductDatasIntoClosed(IReadOnlyList<(Guid productId, int? barcode, string excise, string productGroupMarking, decimal volume)> productDatas, string fsRarId, DateTime date, IUser user, string cashRegisterNumber, string shift, string chequeNumber)
        {
            var traceEnable = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var callGuid = traceEnable ? Guid.NewGuid().ToString() : String.Empty;
#if !STANDALONE
            BrarovoMetrics.RecordWithTags("brarovo.api.add_event_to_process_product_datas_into_closed", new Dictionary<string, object> { { "brarovo.api_version", "V9" }, { "brarovo.plugin.name", plugin.Name }, { "brarovo.plugin.version", plugin.Version } });
#endif
            if (traceEnable) Log.Trace($"Start method AddEventToProcessProductDatasIntoClosed from plugin “{plugin.Name}” with argument(s) productDatas within {(productDatas == null ? "null" : (object)productDatas.Count())} items fsRarId=\"{fsRarId}\" date=\"{date}\" user=\"{user?.Id}\" cashRegisterNumber=\"{cashRegisterNumber}\" shift=\"{shift}\" chequeNumber=\"{chequeNumber}\" ({callGuid})");
            if (productDatas == null)
                throw new ArgumentNullException(nameof(productDatas));
            if (fsRarId == null)
                throw new ArgumentNullException(nameof(fsRarId));
            if (user == null)
                throw new ArgumentNullException(nameof(user));
            if (cashRegisterNumber == null)
                throw new ArgumentNullException(nameof(cashRegisterNumber));
            if (shift == null)
                throw new ArgumentNullException(nameof(shift));
            if (chequeNumber == null)
                throw new ArgumentNullException(nameof(chequeNumber));
            if (extensionPoint != ExtensionPoints.None)
                throw new InvalidOperationException("Method “AddEventToProcessProductDatasIntoClosed” cannot be called using operation service of notification event handler, use default operation service.");
            var userLcl = this.GetUserSource(user);
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling AddEventToProcessProductDatasIntoClosed operation", plugin.Name);
                this.AddEventToProcessProductDatasIntoClosed(productDatas, fsRarId, date, userLcl, cashRegisterNumber, shift, chequeNumber);
                if (traceEnable) Log.Trace($"End method AddEventToProcessProductDatasIntoClosed from plugin “{plugin.Name}” ({callGuid})");
            }
        }
#endif

#if REPEAT_OF_OperationServiceInternal_GetTables // a repeat: OperationServiceInternal.GetTables is built in OperationServiceInternal.EgaisAndExternalNotifications.cs
        IReadOnlyList<FrontTable> IOperationServiceInternal.GetTables(bool currentGroupMode)
        {
            var traceEnable = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var callGuid = traceEnable ? Guid.NewGuid().ToString() : String.Empty;
#if !STANDALONE
            BrarovoMetrics.RecordWithTags("brarovo.api.get_tables", new Dictionary<string, object> { { "brarovo.api_version", "V9" }, { "brarovo.plugin.name", plugin.Name }, { "brarovo.plugin.version", plugin.Version } });
#endif
            if (traceEnable) Log.Trace($"Start method GetTables from plugin “{plugin.Name}” with argument(s) currentGroupMode=\"{currentGroupMode}\" ({callGuid})");
            using (PreventDisposing())
            {
                var projector = new Projector();
                var result = GetTables(currentGroupMode).Select(e => projector.CreateFrom(e)).ToList();
                if (traceEnable) Log.Trace($"End method GetTables from plugin “{plugin.Name}” with {result.Count} items ({callGuid})");
                return result;
            }
        }
#endif

#if REPEAT_OF_OperationServiceInternal_ExistsEgaisMarkInfo // a repeat: OperationServiceInternal.ExistsEgaisMarkInfo is built in OperationServiceInternal.EgaisAndExternalNotifications.cs
        void IOperationServiceInternal.ExistsEgaisMarkInfo(IReadOnlyCollection<string> exciseStamps, string fsRarId)
        {
            var traceEnable = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var callGuid = traceEnable ? Guid.NewGuid().ToString() : String.Empty;
#if !STANDALONE
            BrarovoMetrics.RecordWithTags("brarovo.api.exists_egais_mark_info", new Dictionary<string, object> { { "brarovo.api_version", "V9" }, { "brarovo.plugin.name", plugin.Name }, { "brarovo.plugin.version", plugin.Version } });
#endif
            if (traceEnable) Log.Trace($"Start method ExistsEgaisMarkInfo from plugin “{plugin.Name}” with argument(s) exciseStamps=\"{exciseStamps}\" fsRarId=\"{fsRarId}\" ({callGuid})");
            if (extensionPoint != ExtensionPoints.None)
                throw new InvalidOperationException("Method “ExistsEgaisMarkInfo” cannot be called using operation service of notification event handler, use default operation service.");
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling ExistsEgaisMarkInfo operation", plugin.Name);
                this.ExistsEgaisMarkInfo(exciseStamps, fsRarId);
                if (traceEnable) Log.Trace($"End method ExistsEgaisMarkInfo from plugin “{plugin.Name}” ({callGuid})");
            }
        }
#endif

#if REPEAT_OF_OperationServiceInternal_IsMainCashConnected // a repeat: OperationServiceInternal.IsMainCashConnected is built in OperationServiceInternal.EgaisAndExternalNotifications.cs
        bool IOperationServiceInternal.IsMainCashConnected()
        {
            var traceEnable = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var callGuid = traceEnable ? Guid.NewGuid().ToString() : String.Empty;
#if !STANDALONE
            BrarovoMetrics.RecordWithTags("brarovo.api.is_main_cash_connected", new Dictionary<string, object> { { "brarovo.api_version", "V9" }, { "brarovo.plugin.name", plugin.Name }, { "brarovo.plugin.version", plugin.Version } });
#endif
            if (traceEnable) Log.Trace($"Start method IsMainCashConnected from plugin “{plugin.Name}” ({callGuid})");
            if (extensionPoint != ExtensionPoints.None)
                throw new InvalidOperationException("Method “IsMainCashConnected” cannot be called using operation service of notification event handler, use default operation service.");
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling IsMainCashConnected operation", plugin.Name);
                var result = this.IsMainCashConnected();
                if (traceEnable) Log.Trace($"End method IsMainCashConnected from plugin “{plugin.Name}” with {result} ({callGuid})");
                return result;
            }
        }
#endif

#if REPEAT_OF_OperationServiceInternal_IsMainCashPresent // a repeat: OperationServiceInternal.IsMainCashPresent is built in OperationServiceInternal.EgaisAndExternalNotifications.cs
        bool IOperationServiceInternal.IsMainCashPresent()
        {
            var traceEnable = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var callGuid = traceEnable ? Guid.NewGuid().ToString() : String.Empty;
#if !STANDALONE
            BrarovoMetrics.RecordWithTags("brarovo.api.is_main_cash_present", new Dictionary<string, object> { { "brarovo.api_version", "V9" }, { "brarovo.plugin.name", plugin.Name }, { "brarovo.plugin.version", plugin.Version } });
#endif
            if (traceEnable) Log.Trace($"Start method IsMainCashPresent from plugin “{plugin.Name}” ({callGuid})");
            if (extensionPoint != ExtensionPoints.None)
                throw new InvalidOperationException("Method “IsMainCashPresent” cannot be called using operation service of notification event handler, use default operation service.");
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling IsMainCashPresent operation", plugin.Name);
                var result = this.IsMainCashPresent();
                if (traceEnable) Log.Trace($"End method IsMainCashPresent from plugin “{plugin.Name}” with {result} ({callGuid})");
                return result;
            }
        }
#endif

#if REPEAT_OF_OperationServiceInternal_GetEgaisProductPackageVolumes // a repeat: OperationServiceInternal.GetEgaisProductPackageVolumes is built in OperationServiceInternal.EgaisAndExternalNotifications.cs
        IReadOnlyCollection<(Guid productId, int volume)> IOperationServiceInternal.GetEgaisProductPackageVolumes(string exciseStamp, string fsRarId)
        {
            var traceEnable = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var callGuid = traceEnable ? Guid.NewGuid().ToString() : String.Empty;
#if !STANDALONE
            BrarovoMetrics.RecordWithTags("brarovo.api.get_egais_product_package_volumes", new Dictionary<string, object> { { "brarovo.api_version", "V9" }, { "brarovo.plugin.name", plugin.Name }, { "brarovo.plugin.version", plugin.Version } });
#endif
            if (traceEnable) Log.Trace($"Start method GetEgaisProductPackageVolumes from plugin “{plugin.Name}” with argument(s) exciseStamp=\"{exciseStamp}\" fsRarId=\"{fsRarId}\" ({callGuid})");
            if (extensionPoint != ExtensionPoints.None)
                throw new InvalidOperationException("Method “GetEgaisProductPackageVolumes” cannot be called using operation service of notification event handler, use default operation service.");
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling GetEgaisProductPackageVolumes operation", plugin.Name);
                var result = this.GetEgaisProductPackageVolumes(exciseStamp, fsRarId);
                if (traceEnable) Log.Trace($"End method GetEgaisProductPackageVolumes from plugin “{plugin.Name}” with {result} ({callGuid})");
                return result;
            }
        }
#endif

#if REPEAT_OF_OperationServiceInternal_GetEgaisProductPackageVolumes // a repeat: OperationServiceInternal.GetEgaisProductPackageVolumes is built in OperationServiceInternal.EgaisAndExternalNotifications.cs
        IReadOnlyCollection<int> IOperationServiceInternal.GetEgaisProductPackageVolumes(Guid productId)
        {
            var traceEnable = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var callGuid = traceEnable ? Guid.NewGuid().ToString() : String.Empty;
#if !STANDALONE
            BrarovoMetrics.RecordWithTags("brarovo.api.get_egais_product_package_volumes", new Dictionary<string, object> { { "brarovo.api_version", "V9" }, { "brarovo.plugin.name", plugin.Name }, { "brarovo.plugin.version", plugin.Version } });
#endif
            if (traceEnable) Log.Trace($"Start method GetEgaisProductPackageVolumes from plugin “{plugin.Name}” with argument(s) productId=\"{productId}\" ({callGuid})");
            if (extensionPoint != ExtensionPoints.None)
                throw new InvalidOperationException("Method “GetEgaisProductPackageVolumes” cannot be called using operation service of notification event handler, use default operation service.");
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling GetEgaisProductPackageVolumes operation", plugin.Name);
                var result = this.GetEgaisProductPackageVolumes(productId);
                if (traceEnable) Log.Trace($"End method GetEgaisProductPackageVolumes from plugin “{plugin.Name}” with {result} ({callGuid})");
                return result;
            }
        }
#endif
    }
}
