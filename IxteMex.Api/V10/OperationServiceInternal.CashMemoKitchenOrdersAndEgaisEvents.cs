/*
 * Exposes a set of plugin-callable V10 operations as explicit interface implementations, each
 * delegating to a same-named internal method elsewhere in the partial class: cash memo printing
 * and markup, order counter reset, loyalty discounts, kitchen orders, external notifications,
 * alcohol marking events and tables. Every wrapper reads the trace level once, records a telemetry
 * metric tagged with the API version and the plugin's name and version, and logs a start trace.
 * The wrappers that take input then validate arguments, and those that change state refuse to run
 * from a notification handler's service. Plugin-supplied objects are turned into internal sources,
 * the internal call runs inside a PreventDisposing scope, and an end trace sharing the start's
 * command id is logged. State shared across the methods is the plugin, extensionPoint and Log
 * members of the class.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reactive;
using System.Reactive.Linq;
using Brarovo.Common;
using Brarovo.Data;
using IxteMex.Api.Data.Common;
using IxteMex.Api.Data.DataTransferObjects;
using IxteMex.Api.Data.Device;
using IxteMex.Api.Data.Kitchen;
using IxteMex.Api.Data.Organization;
using IxteMex.Api.Data.Organization.Sections;
using IxteMex.Api.Data.Orders;
using IxteMex.Api.Data.Print;
using IxteMex.Api.Data.Security;
using IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Log;
using Telemetry = Brarovo.Telemetry;
using Document = IxteMex.Api.Data.Print.Document;
using PastOrder = IxteMex.Api.Data.Orders.PastOrder;

namespace IxteMex.Api.V10
{
	internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal
	{
		/// <summary>
		/// Credentials and pastOrder are required, while printer may be null and is then passed on
		/// as a null source. The checks run after the metric and the start trace, so a rejected
		/// call is still counted and logged.
		/// </summary>
		void IOperationServiceInternal.PrintCashMemoCheque(PastOrder pastOrder, IPrintingDeviceInfo printer, ICredentials credentials)
		{
			// The level is read once so that the Guid and the interpolated trace strings are only
			// built when Trace is on. When it is off, commandId stays empty and no trace lines are
			// written.
			var tracingEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			var commandId = tracingEnabled ? Guid.NewGuid().ToString() : string.Empty;
			// The metric is recorded on every call, before any validation, with a new tag
			// dictionary built each time.
			Telemetry.BrarovoMetrics.RecordWithTags("brarovo.api.print_cash_memo_cheque", new Dictionary<string, object>{{ "brarovo.api_version", "V10" }, { "brarovo.plugin.name", plugin.Name }, { "brarovo.plugin.version", plugin.Version }});
			if (tracingEnabled) Log.Trace($"Start method PrintCashMemoCheque from plugin “{plugin.Name}” with argument(s) pastOrder=\"{pastOrder}\" printer=\"{printer?.Id}\" ({commandId})");
			if (credentials == null) throw new ArgumentNullException(nameof(credentials));
			if (pastOrder == null) throw new ArgumentNullException(nameof(pastOrder));
			// A service whose extensionPoint is anything but None is the one handed to a
			// notification event handler. This operation throws there, and callers must use the
			// default operation service instead.
			if (extensionPoint != ExtensionPoints.None) throw new InvalidOperationException("Method “PrintCashMemoCheque” cannot be called using operation service of notification event handler, use default operation service.");
			// The printer is resolved before entering the PreventDisposing scope, so a failure to
			// resolve it throws outside that scope.
			var printerSource = printer != null ? GetPrintingDeviceInfoSource(printer) : null;
			// The using block guarantees the scope object from PreventDisposing is disposed when
			// the call finishes or throws.
			using (PreventDisposing())
			{
				// Unlike the EGAIS methods, which take an IUser and call GetUserSource, this
				// method resolves the user from the credentials, and does so inside the scope.
				var userSource = GetUser(credentials);
				Log.DebugFormat("Plugin “{0}” is calling PrintCashMemoCheque operation", plugin.Name);
				PrintCashMemoCheque(userSource, pastOrder, printerSource);
				if (tracingEnabled) Log.Trace($"End method PrintCashMemoCheque from plugin “{plugin.Name}” ({commandId})");
			}
		}

		/// <summary>
		/// Only pastOrder is required. There is no extensionPoint check, so notification handlers
		/// may call this too. A null printingDeviceInfo is passed on as a null source.
		/// </summary>
		Document IOperationServiceInternal.GetCashMemoMarkup(PastOrder pastOrder, IPrintingDeviceInfo printingDeviceInfo)
		{
			var tracingEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			var commandId = tracingEnabled ? Guid.NewGuid().ToString() : string.Empty;
			Telemetry.BrarovoMetrics.RecordWithTags("brarovo.api.get_cash_memo_markup", new Dictionary<string, object>{{ "brarovo.api_version", "V10" }, { "brarovo.plugin.name", plugin.Name }, { "brarovo.plugin.version", plugin.Version }});
			if (tracingEnabled) Log.Trace($"Start method GetCashMemoMarkup from plugin “{plugin.Name}” with argument(s) pastOrder=\"{pastOrder}\" printingDeviceInfo=\"{printingDeviceInfo?.Id}\" ({commandId})");
			if (pastOrder == null) throw new ArgumentNullException(nameof(pastOrder));
			var printingDeviceInfoSource = printingDeviceInfo == null ? null : GetPrintingDeviceInfoSource(printingDeviceInfo);
			using (PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling GetCashMemoMarkup operation", plugin.Name);
				var result = GetCashMemoMarkup(pastOrder, printingDeviceInfoSource);
				// The end trace writes the returned Document through its string form.
				if (tracingEnabled) Log.Trace($"End method GetCashMemoMarkup from plugin “{plugin.Name}” with {result} ({commandId})");
				return result;
			}
		}

		/// <summary>
		/// Takes no arguments, so the only guard is the extensionPoint check, which rejects calls
		/// made through a notification handler's service.
		/// </summary>
		void IOperationServiceInternal.ResetOrderCounter()
		{
			var tracingEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			var commandId = tracingEnabled ? Guid.NewGuid().ToString() : string.Empty;
			Telemetry.BrarovoMetrics.RecordWithTags("brarovo.api.reset_order_counter", new Dictionary<string, object>{{ "brarovo.api_version", "V10" }, { "brarovo.plugin.name", plugin.Name }, { "brarovo.plugin.version", plugin.Version }});
			if (tracingEnabled) Log.Trace($"Start method ResetOrderCounter from plugin “{plugin.Name}” ({commandId})");
			if (extensionPoint != ExtensionPoints.None) throw new InvalidOperationException("Method “ResetOrderCounter” cannot be called using operation service of notification event handler, use default operation service.");
			using (PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling ResetOrderCounter operation", plugin.Name);
				ResetOrderCounter();
				if (tracingEnabled) Log.Trace($"End method ResetOrderCounter from plugin “{plugin.Name}” ({commandId})");
			}
		}

		/// <summary>
		/// No argument or extensionPoint check is made and no debug line is logged. The orderId,
		/// including Guid.Empty, goes straight to the internal method.
		/// </summary>
		IReadOnlyList<CardLoyaltyDiscount> IOperationServiceInternal.GetCardLoyaltyDiscounts(Guid orderId)
		{
			var tracingEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			var commandId = tracingEnabled ? Guid.NewGuid().ToString() : string.Empty;
			Telemetry.BrarovoMetrics.RecordWithTags("brarovo.api.get_card_loyalty_discounts", new Dictionary<string, object>{{ "brarovo.api_version", "V10" }, { "brarovo.plugin.name", plugin.Name }, { "brarovo.plugin.version", plugin.Version }});
			if (tracingEnabled) Log.Trace($"Start method GetCardLoyaltyDiscounts from plugin “{plugin.Name}” with argument(s) orderId=\"{orderId}\" ({commandId})");
			using (PreventDisposing())
			{
				var result = GetCardLoyaltyDiscounts(orderId);
				if (tracingEnabled) Log.Trace($"End method GetCardLoyaltyDiscounts from plugin “{plugin.Name}” with {result} ({commandId})");
				return result;
			}
		}

		/// <summary>
		/// The includeExternalData flag is passed through unchanged. This method has no
		/// extensionPoint check and no debug log line.
		/// </summary>
		IReadOnlyCollection<IKitchenOrder> IOperationServiceInternal.GetKitchenOrders(bool includeExternalData)
		{
			var tracingEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			var commandId = tracingEnabled ? Guid.NewGuid().ToString() : string.Empty;
			Telemetry.BrarovoMetrics.RecordWithTags("brarovo.api.get_kitchen_orders", new Dictionary<string, object>{{ "brarovo.api_version", "V10" }, { "brarovo.plugin.name", plugin.Name }, { "brarovo.plugin.version", plugin.Version }});
			if (tracingEnabled) Log.Trace($"Start method GetKitchenOrders from plugin “{plugin.Name}” with argument(s) includeExternalData=\"{includeExternalData}\" ({commandId})");
			using (PreventDisposing())
			{
				var result = GetKitchenOrders(includeExternalData);
				if (tracingEnabled) Log.Trace($"End method GetKitchenOrders from plugin “{plugin.Name}” with {result} ({commandId})");
				return result;
			}
		}

		/// <summary>
		/// baseOrder is not null-checked here; the start trace uses a null-conditional Id, so a
		/// null order logs as an empty value and is handed on to the internal lookup.
		/// </summary>
		IKitchenOrder IOperationServiceInternal.TryGetKitchenOrderByOrder(IOrder baseOrder)
		{
			var tracingEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			var commandId = tracingEnabled ? Guid.NewGuid().ToString() : string.Empty;
			Telemetry.BrarovoMetrics.RecordWithTags("brarovo.api.try_get_kitchen_order_by_order", new Dictionary<string, object>{{ "brarovo.api_version", "V10" }, { "brarovo.plugin.name", plugin.Name }, { "brarovo.plugin.version", plugin.Version }});
			if (tracingEnabled) Log.Trace($"Start method TryGetKitchenOrderByOrder from plugin “{plugin.Name}” with argument(s) baseOrder=\"{baseOrder?.Id}\" ({commandId})");
			using (PreventDisposing())
			{
				// A new Projector converts the internal kitchen order into the IKitchenOrder
				// handed back to the plugin. The projection happens inside the scope, before it is
				// disposed.
				var result = new Data.Projector().CreateFrom(TryGetKitchenOrderByOrder(baseOrder));
				if (tracingEnabled) Log.Trace($"End method TryGetKitchenOrderByOrder from plugin “{plugin.Name}” with {result} ({commandId})");
				return result;
			}
		}

		/// <summary>
		/// subscriptionName is not validated here. The end trace logs the observable object itself,
		/// not any values it later emits.
		/// </summary>
		IObservable<string> IOperationServiceInternal.GetExternalNotificationSubscription(string subscriptionName)
		{
			var tracingEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			var commandId = tracingEnabled ? Guid.NewGuid().ToString() : string.Empty;
			Telemetry.BrarovoMetrics.RecordWithTags("brarovo.api.get_external_notification_subscription", new Dictionary<string, object>{{ "brarovo.api_version", "V10" }, { "brarovo.plugin.name", plugin.Name }, { "brarovo.plugin.version", plugin.Version }});
			if (tracingEnabled) Log.Trace($"Start method GetExternalNotificationSubscription from plugin “{plugin.Name}” with argument(s) subscriptionName=\"{subscriptionName}\" ({commandId})");
			using (PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling GetExternalNotificationSubscription operation", plugin.Name);
				var result = GetExternalNotificationSubscription(subscriptionName);
				if (tracingEnabled) Log.Trace($"End method GetExternalNotificationSubscription from plugin “{plugin.Name}” with {result} ({commandId})");
				return result;
			}
		}

		/// <summary>
		/// The only argument is the subscription name and payload, with no validation or
		/// extensionPoint check. The full notificationData is written into the start trace when
		/// tracing is on.
		/// </summary>
		void IOperationServiceInternal.InvokeExternalNotification(string subscriptionName, string notificationData)
		{
			var tracingEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			// Unlike the other wrappers, the Guid is created whether or not tracing is enabled,
			// because commandId is passed into the internal InvokeExternalNotification as well as
			// used in the traces.
			var commandId = Guid.NewGuid().ToString();
			Telemetry.BrarovoMetrics.RecordWithTags("brarovo.api.invoke_external_notification", new Dictionary<string, object>{{ "brarovo.api_version", "V10" }, { "brarovo.plugin.name", plugin.Name }, { "brarovo.plugin.version", plugin.Version }});
			if (tracingEnabled) Log.Trace($"Start method InvokeExternalNotification from plugin “{plugin.Name}” with argument(s) subscriptionName=\"{subscriptionName}\" notificationData=\"{notificationData}\" ({commandId})");
			using (PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling InvokeExternalNotification operation", plugin.Name);
				InvokeExternalNotification(subscriptionName, notificationData, commandId);
				if (tracingEnabled) Log.Trace($"End method InvokeExternalNotification from plugin “{plugin.Name}” ({commandId})");
			}
		}

		/// <summary>
		/// user is required and section is optional. egaisUnsealProductData and fsRarId are passed
		/// through without null checks. The start trace writes the collection through its ToString,
		/// not item by item.
		/// </summary>
		void IOperationServiceInternal.AddEgaisMarkEventForCocktailsVolume(IReadOnlyCollection<(string alcCode, int? fortress)> egaisUnsealProductData, string fsRarId, DateTime chequeDate, IUser user, IRestaurantSection section)
		{
			var tracingEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			var commandId = tracingEnabled ? Guid.NewGuid().ToString() : string.Empty;
			Telemetry.BrarovoMetrics.RecordWithTags("brarovo.api.add_egais_mark_event_for_cocktails_volume", new Dictionary<string, object>{{ "brarovo.api_version", "V10" }, { "brarovo.plugin.name", plugin.Name }, { "brarovo.plugin.version", plugin.Version }});
			if (tracingEnabled) Log.Trace($"Start method AddEgaisMarkEventForCocktailsVolume from plugin “{plugin.Name}” with argument(s) egaisUnsealProductData=\"{egaisUnsealProductData}\" fsRarId=\"{fsRarId}\" chequeDate=\"{chequeDate}\" user=\"{user?.Id}\" section=\"{section?.Id}\" ({commandId})");
			if (user == null) throw new ArgumentNullException(nameof(user));
			if (extensionPoint != ExtensionPoints.None) throw new InvalidOperationException("Method “AddEgaisMarkEventForCocktailsVolume” cannot be called using operation service of notification event handler, use default operation service.");
			// The user and the optional section are resolved to their sources before entering the
			// scope, so resolution failures throw outside it.
			var userSource = GetUserSource(user);
			var sectionSource = section != null ? GetRestaurantSectionSource(section) : null;
			using (PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling AddEgaisMarkEventForCocktailsVolume operation", plugin.Name);
				AddEgaisMarkEventForCocktailsVolume(egaisUnsealProductData, fsRarId, chequeDate, userSource, sectionSource);
				if (tracingEnabled) Log.Trace($"End method AddEgaisMarkEventForCocktailsVolume from plugin “{plugin.Name}” ({commandId})");
			}
		}

		/// <summary>
		/// Same guards and flow as the cocktail variant. Here each tuple carries an alcohol code
		/// Guid and a nullable decimal volume, and the timestamp is named openTime rather than
		/// chequeDate.
		/// </summary>
		void IOperationServiceInternal.AddEgaisMarkEventForBeer(IReadOnlyCollection<(Guid alcCodeGuid, decimal? volume)> egaisUnsealProductData, string fsRarId, DateTime openTime, IUser user, IRestaurantSection section)
		{
			var tracingEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			var commandId = tracingEnabled ? Guid.NewGuid().ToString() : string.Empty;
			Telemetry.BrarovoMetrics.RecordWithTags("brarovo.api.add_egais_mark_event_for_beer", new Dictionary<string, object>{{ "brarovo.api_version", "V10" }, { "brarovo.plugin.name", plugin.Name }, { "brarovo.plugin.version", plugin.Version }});
			if (tracingEnabled) Log.Trace($"Start method AddEgaisMarkEventForBeer from plugin “{plugin.Name}” with argument(s) egaisUnsealProductData=\"{egaisUnsealProductData}\" fsRarId=\"{fsRarId}\" openTime=\"{openTime}\" user=\"{user?.Id}\" section=\"{section?.Id}\" ({commandId})");
			if (user == null) throw new ArgumentNullException(nameof(user));
			if (extensionPoint != ExtensionPoints.None) throw new InvalidOperationException("Method “AddEgaisMarkEventForBeer” cannot be called using operation service of notification event handler, use default operation service.");
			var userSource = GetUserSource(user);
			var sectionSource = section != null ? GetRestaurantSectionSource(section) : null;
			using (PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling AddEgaisMarkEventForBeer operation", plugin.Name);
				AddEgaisMarkEventForBeer(egaisUnsealProductData, fsRarId, openTime, userSource, sectionSource);
				if (tracingEnabled) Log.Trace($"End method AddEgaisMarkEventForBeer from plugin “{plugin.Name}” ({commandId})");
			}
		}

		/// <summary>
		/// Takes no arguments and returns the internal collection as is. It is rejected when called
		/// through a notification handler's service.
		/// </summary>
		IReadOnlyCollection<AlcoholMarkingProduct> IOperationServiceInternal.GetAlcoholMarkingPluginNomenclature()
		{
			var tracingEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			var commandId = tracingEnabled ? Guid.NewGuid().ToString() : string.Empty;
			Telemetry.BrarovoMetrics.RecordWithTags("brarovo.api.get_alcohol_marking_plugin_nomenclature", new Dictionary<string, object>{{ "brarovo.api_version", "V10" }, { "brarovo.plugin.name", plugin.Name }, { "brarovo.plugin.version", plugin.Version }});
			if (tracingEnabled) Log.Trace($"Start method GetAlcoholMarkingPluginNomenclature from plugin “{plugin.Name}” ({commandId})");
			if (extensionPoint != ExtensionPoints.None) throw new InvalidOperationException("Method “GetAlcoholMarkingPluginNomenclature” cannot be called using operation service of notification event handler, use default operation service.");
			using (PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling GetAlcoholMarkingPluginNomenclature operation", plugin.Name);
				var result = GetAlcoholMarkingPluginNomenclature();
				if (tracingEnabled) Log.Trace($"End method GetAlcoholMarkingPluginNomenclature from plugin “{plugin.Name}” with {result} ({commandId})");
				return result;
			}
		}

		/// <summary>
		/// This is the strictest wrapper: every reference argument is null-checked, and date, a
		/// value type, is the only one that cannot be null. The shift and chequeNumber arguments
		/// exist both here and inside each tuple, and both are forwarded unchanged.
		/// </summary>
		void IOperationServiceInternal.AddEventToProcessProductDatasIntoClosed(IReadOnlyList<(Guid alcCodeWithFortress, int? volume, string chequeNumber, string shift, decimal amount)> productDatas, string fsRarId, DateTime date, IUser user, string cashRegisterNumber, string shift, string chequeNumber)
		{
			var tracingEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			var commandId = tracingEnabled ? Guid.NewGuid().ToString() : string.Empty;
			Telemetry.BrarovoMetrics.RecordWithTags("brarovo.api.add_event_to_process_product_datas_into_closed", new Dictionary<string, object>{{ "brarovo.api_version", "V10" }, { "brarovo.plugin.name", plugin.Name }, { "brarovo.plugin.version", plugin.Version }});
			// The trace logs only the item count. Because tracing happens before the null check, a
			// null list is traced as "null" and then rejected. For example, three tuples log
			// "within 3 items".
			if (tracingEnabled) Log.Trace($"Start method AddEventToProcessProductDatasIntoClosed from plugin “{plugin.Name}” with argument(s) productDatas within {(productDatas == null ? "null" : productDatas.Count().ToString())} items fsRarId=\"{fsRarId}\" date=\"{date}\" user=\"{user?.Id}\" cashRegisterNumber=\"{cashRegisterNumber}\" shift=\"{shift}\" chequeNumber=\"{chequeNumber}\" ({commandId})");
			// The checks run in parameter order, so the first null argument decides which
			// ArgumentNullException is thrown.
			if (productDatas == null) throw new ArgumentNullException(nameof(productDatas));
			if (fsRarId == null) throw new ArgumentNullException(nameof(fsRarId));
			if (user == null) throw new ArgumentNullException(nameof(user));
			if (cashRegisterNumber == null) throw new ArgumentNullException(nameof(cashRegisterNumber));
			if (shift == null) throw new ArgumentNullException(nameof(shift));
			if (chequeNumber == null) throw new ArgumentNullException(nameof(chequeNumber));
			if (extensionPoint != ExtensionPoints.None) throw new InvalidOperationException("Method “AddEventToProcessProductDatasIntoClosed” cannot be called using operation service of notification event handler, use default operation service.");
			// Only the user needs resolving; the strings and the list are forwarded as given.
			var userSource = GetUserSource(user);
			using (PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling AddEventToProcessProductDatasIntoClosed operation", plugin.Name);
				AddEventToProcessProductDatasIntoClosed(productDatas, fsRarId, date, userSource, cashRegisterNumber, shift, chequeNumber);
				if (tracingEnabled) Log.Trace($"End method AddEventToProcessProductDatasIntoClosed from plugin “{plugin.Name}” ({commandId})");
			}
		}

		/// <summary>
		/// currentGroupMode is passed straight to the internal GetTables. The result is a projected
		/// list, and the end trace reports only its size.
		/// </summary>
		IReadOnlyList<ITable> IOperationServiceInternal.GetTables(bool currentGroupMode)
		{
			var tracingEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			var commandId = tracingEnabled ? Guid.NewGuid().ToString() : string.Empty;
			Telemetry.BrarovoMetrics.RecordWithTags("brarovo.api.get_tables", new Dictionary<string, object>{{ "brarovo.api_version", "V10" }, { "brarovo.plugin.name", plugin.Name }, { "brarovo.plugin.version", plugin.Version }});
			if (tracingEnabled) Log.Trace($"Start method GetTables from plugin “{plugin.Name}” with argument(s) currentGroupMode=\"{currentGroupMode}\" ({commandId})");
			using (PreventDisposing())
			{
				// One Projector is shared across all tables in the list rather than created per
				// element.
				var projector = new Data.Projector();
				// ToList forces the lazy Select to run inside the PreventDisposing scope. Without
				// it, projection would happen later, when the plugin enumerates the result after
				// the scope has been disposed.
				var tables = GetTables(currentGroupMode).Select(e => projector.CreateFrom(e)).ToList();
				if (tracingEnabled) Log.Trace($"End method GetTables from plugin “{plugin.Name}” with {tables.Count} items ({commandId})");
				return tables;
			}
		}
	}
}
