/*
 * Implements, for one plugin API version, the operation-service calls that plugins use to register
 * search and courier providers, check payment rules, delete orders, cancel and look up reserves,
 * and read session and preliminary-order state. Every method records a telemetry metric tagged
 * with the API version and the plugin's name and version. It traces start and end under a shared
 * per-call id when trace logging is on, rejects null reference arguments, and converts plugin-side
 * objects to server-side ones. It then calls the same-named inner method inside a PreventDisposing
 * scope. Registration methods store the returned handle with plugin.AddResource and give the
 * plugin a RemotableDisposable wrapping it. Calls that change orders or reserves, or look reserves
 * up, refuse to run unless extensionPoint is ExtensionPoints.None.
 */
extern alias IxteMexApiV10;
extern alias IxteMexApiV10Preview2;
using System;
using System.Collections.Generic;
using System.Linq;
using log4net;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.PreliminaryOrders;
using IxteMexApiV10::IxteMex.Api.Data.Brd;
using IxteMexApiV10::IxteMex.Api.Data.Orders;
using IxteMex.Api.Extensions;
using IxteMexApiV10::IxteMex.Api.RemotingHelpers;
using IxteMexApiV10::IxteMex.Api.UI;
using IxteMex.Api.V10Preview2.Data;
using IxteMex.Api.V10Preview2.Helpers;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Log;
using Telemetry = Brarovo.Telemetry;
using ExternalCompanyInfo = IxteMexApiV10::IxteMex.Api.Data.Brd.ExternalCompanyInfo;

namespace IxteMex.Api.V10Preview2
{
    using IxteMexApiV10::IxteMex.Api;
	using IxteMexApiV10Preview2::IxteMex.Api.V10Preview2;

	internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal
	{
		/// <summary>
		/// Both callbacks are wrapped with RemotableCallbackHelper.InvokeRemotable and passed to
		/// the inner registration method in the same order. The services callback yields an array
		/// of five-field tuples. The offer callback maps a delivery point, a Guid and a view
		/// manager to a chooser dialog result. Nothing here reads those values.
		/// </summary>
		IDisposable IOperationServiceInternal.RegisterExternalCourierServicesProvider(String providerId, IRemotableFunc<ValueTuple<Guid, String, Boolean, Byte[], String>[]> getServicesCallback, IRemotableFunc<ValueTuple<DeliveryPoint, Guid, IViewManager>, DeliveryOfferChooserDialogResult> getOfferCallback)
		{
			// The trace level is read once, so the start and end traces either both appear or both
			// stay silent. A Guid id is only generated when tracing is on. Otherwise operationId
			// is an empty string that is never printed.
			Boolean isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			String operationId = isTraceEnabled ? Guid.NewGuid().ToString() : String.Empty;
			// The metric is recorded before any argument check, so calls that go on to throw
			// ArgumentNullException are still counted.
			Telemetry.BrarovoMetrics.RecordWithTags("brarovo.api.register_external_courier_services_provider", new Dictionary<string, Object>{{"brarovo.api_version", "V10Preview2"}, {"brarovo.plugin.name", plugin.Name}, {"brarovo.plugin.version", plugin.Version}});
			if (isTraceEnabled)
				Log.Trace($"Start method {nameof(IOperationServiceInternal.RegisterExternalCourierServicesProvider)} from plugin “{plugin.Name}” with argument(s) {nameof(providerId)}=\"{providerId}\" {nameof(getServicesCallback)}=\"{getServicesCallback}\" {nameof(getOfferCallback)}=\"{getOfferCallback}\" ({operationId})");
			// The null checks come after the start trace, so a rejected call still leaves a trace
			// line showing the empty argument.
			if (providerId == null)
				throw new ArgumentNullException(nameof(providerId));
			if (getServicesCallback == null)
				throw new ArgumentNullException(nameof(getServicesCallback));
			if (getOfferCallback == null)
				throw new ArgumentNullException(nameof(getOfferCallback));
			
			// Registration, resource tracking and wrapping all run inside the using block. The
			// PreventDisposing scope is therefore released whether the method returns normally or
			// an exception escapes.
			using (PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling RegisterExternalCourierServicesProvider operation", plugin.Name);
				IDisposable result = RegisterExternalCourierServicesProvider(providerId, RemotableCallbackHelper.InvokeRemotable(getServicesCallback), RemotableCallbackHelper.InvokeRemotable(getOfferCallback));
				// The raw handle is handed to plugin.AddResource before the wrapper is built. If
				// the inner registration or AddResource throws, nothing is returned to the caller.
				plugin.AddResource(result);
				// The plugin receives a RemotableDisposable wrapping the handle rather than the
				// handle itself. The end trace prints this wrapper, not the inner handle.
				var result1 = new RemotableDisposable(result);
				if (isTraceEnabled)
					Log.Trace($"End method {nameof(IOperationServiceInternal.RegisterExternalCourierServicesProvider)} from plugin “{plugin.Name}” with {result1} ({operationId})");
				return result1;
			}
		}
		/// <summary>
		/// The callback maps a query string to an array of nested tuples: four strings, two
		/// decimals, a string and a seven-element inner tuple ending in a nullable Int32. This
		/// method passes the callback on without inspecting it.
		/// </summary>
		IDisposable IOperationServiceInternal.RegisterExternalAddressSearchProvider(IRemotableFunc<String, (String, String, String, String, Decimal, Decimal, String, (String, String, String, String, String, String, Int32?))[]> getAddressesCallback)
		{
			Boolean isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			String operationId = isTraceEnabled ? Guid.NewGuid().ToString() : String.Empty;
			Telemetry.BrarovoMetrics.RecordWithTags("brarovo.api.register_external_address_search_provider", new Dictionary<string, Object>{{"brarovo.api_version", "V10Preview2"}, {"brarovo.plugin.name", plugin.Name}, {"brarovo.plugin.version", plugin.Version}});
			if (isTraceEnabled)
				Log.Trace($"Start method {nameof(IOperationServiceInternal.RegisterExternalAddressSearchProvider)} from plugin “{plugin.Name}” with argument(s) {nameof(getAddressesCallback)}=\"{getAddressesCallback}\" ({operationId})");
			if (getAddressesCallback == null)
				throw new ArgumentNullException(nameof(getAddressesCallback));
			
			using (PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling RegisterExternalAddressSearchProvider operation", plugin.Name);
				// This follows the same wrap, register, track and wrap-again sequence as the
				// courier registration, here with a single callback.
				IDisposable result = RegisterExternalAddressSearchProvider(RemotableCallbackHelper.InvokeRemotable(getAddressesCallback));
				plugin.AddResource(result);
				var result1 = new RemotableDisposable(result);
				if (isTraceEnabled)
					Log.Trace($"End method {nameof(IOperationServiceInternal.RegisterExternalAddressSearchProvider)} from plugin “{plugin.Name}” with {result1} ({operationId})");
				return result1;
			}
		}
		/// <summary>
		/// The callback maps a string to an ExternalCompanyInfo, the V10 Brd type picked by the
		/// alias at the top of the file.
		/// </summary>
		IDisposable IOperationServiceInternal.RegisterExternalCompanyInfoSearchProvider(IRemotableFunc<String, ExternalCompanyInfo> getCompanyInfoCallback)
		{
			Boolean isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			String operationId = isTraceEnabled ? Guid.NewGuid().ToString() : String.Empty;
			Telemetry.BrarovoMetrics.RecordWithTags("brarovo.api.register_external_company_info_search_provider", new Dictionary<string, Object>{{"brarovo.api_version", "V10Preview2"}, {"brarovo.plugin.name", plugin.Name}, {"brarovo.plugin.version", plugin.Version}});
			if (isTraceEnabled)
				Log.Trace($"Start method {nameof(IOperationServiceInternal.RegisterExternalCompanyInfoSearchProvider)} from plugin “{plugin.Name}” with argument(s) {nameof(getCompanyInfoCallback)}=\"{getCompanyInfoCallback}\" ({operationId})");
			if (getCompanyInfoCallback == null)
				throw new ArgumentNullException(nameof(getCompanyInfoCallback));
			
			using (PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling RegisterExternalCompanyInfoSearchProvider operation", plugin.Name);
				// The wrapped callback goes to the inner registration. The resulting handle is
				// tracked on the plugin and then returned inside a RemotableDisposable.
				IDisposable result = RegisterExternalCompanyInfoSearchProvider(RemotableCallbackHelper.InvokeRemotable(getCompanyInfoCallback));
				plugin.AddResource(result);
				var result1 = new RemotableDisposable(result);
				if (isTraceEnabled)
					Log.Trace($"End method {nameof(IOperationServiceInternal.RegisterExternalCompanyInfoSearchProvider)} from plugin “{plugin.Name}” with {result1} ({operationId})");
				return result1;
			}
		}
		/// <summary>
		/// The handler takes an IDeliveryOrder and returns a V10 CheckConditionResult. It is
		/// wrapped with InvokeRemotable like the other function callbacks.
		/// </summary>
		IDisposable IOperationServiceInternal.RegisterWebDeliveryRestrictionsProvider(IRemotableFunc<IDeliveryOrder, IxteMexApiV10::IxteMex.Api.Data.Brd.WebDeliveryRestrictions.CheckConditionResult> handler)
		{
			Boolean isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			String operationId = isTraceEnabled ? Guid.NewGuid().ToString() : String.Empty;
			Telemetry.BrarovoMetrics.RecordWithTags("brarovo.api.register_web_delivery_restrictions_provider", new Dictionary<string, Object>{{"brarovo.api_version", "V10Preview2"}, {"brarovo.plugin.name", plugin.Name}, {"brarovo.plugin.version", plugin.Version}});
			if (isTraceEnabled)
				Log.Trace($"Start method {nameof(IOperationServiceInternal.RegisterWebDeliveryRestrictionsProvider)} from plugin “{plugin.Name}” with argument(s) {nameof(handler)}=\"{handler}\" ({operationId})");
			if (handler == null)
				throw new ArgumentNullException(nameof(handler));
			
			using (PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling RegisterWebDeliveryRestrictionsProvider operation", plugin.Name);
				// The handle from the inner method is stored on the plugin before the remotable
				// wrapper is created.
				IDisposable result = RegisterWebDeliveryRestrictionsProvider(RemotableCallbackHelper.InvokeRemotable(handler));
				plugin.AddResource(result);
				var result1 = new RemotableDisposable(result);
				if (isTraceEnabled)
					Log.Trace($"End method {nameof(IOperationServiceInternal.RegisterWebDeliveryRestrictionsProvider)} from plugin “{plugin.Name}” with {result1} ({operationId})");
				return result1;
			}
		}
		/// <summary>
		/// Unlike the other registrations, the handler here is an IRemotableIdentifierCodeHandler
		/// object rather than an IRemotableFunc. It is passed to the inner method as is, without
		/// InvokeRemotable.
		/// </summary>
		IDisposable IOperationServiceInternal.RegisterIdentifierCodeHandler(IRemotableIdentifierCodeHandler handler)
		{
			Boolean isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			String operationId = isTraceEnabled ? Guid.NewGuid().ToString() : String.Empty;
			Telemetry.BrarovoMetrics.RecordWithTags("brarovo.api.register_identifier_code_handler", new Dictionary<string, Object>{{"brarovo.api_version", "V10Preview2"}, {"brarovo.plugin.name", plugin.Name}, {"brarovo.plugin.version", plugin.Version}});
			if (isTraceEnabled)
				Log.Trace($"Start method {nameof(IOperationServiceInternal.RegisterIdentifierCodeHandler)} from plugin “{plugin.Name}” with argument(s) {nameof(handler)}=\"{handler}\" ({operationId})");
			if (handler == null)
				throw new ArgumentNullException(nameof(handler));
			
			using (PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling RegisterIdentifierCodeHandler operation", plugin.Name);
				// The handler object itself is registered. Only the returned handle is tracked and
				// wrapped.
				IDisposable result = RegisterIdentifierCodeHandler(handler);
				plugin.AddResource(result);
				var result1 = new RemotableDisposable(result);
				if (isTraceEnabled)
					Log.Trace($"End method {nameof(IOperationServiceInternal.RegisterIdentifierCodeHandler)} from plugin “{plugin.Name}” with {result1} ({operationId})");
				return result1;
			}
		}

		/// <summary>
		/// The start trace logs only the Id of each argument through the null-conditional operator.
		/// A null product or payment type is logged as empty text before the ArgumentNullException
		/// is thrown.
		/// </summary>
		Boolean IOperationServiceInternal.CanProductBePaidWithPaymentType(IxteMexApiV10::IxteMex.Api.Data.Assortment.IProduct product, IxteMexApiV10::IxteMex.Api.Data.Payments.IPaymentType paymentType)
		{
			Boolean isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			String operationId = isTraceEnabled ? Guid.NewGuid().ToString() : String.Empty;
			Telemetry.BrarovoMetrics.RecordWithTags("brarovo.api.can_product_be_paid_with_payment_type", new Dictionary<string, Object>{{"brarovo.api_version", "V10Preview2"}, {"brarovo.plugin.name", plugin.Name}, {"brarovo.plugin.version", plugin.Version}});
			if (isTraceEnabled)
				Log.Trace($"Start method {nameof(IOperationServiceInternal.CanProductBePaidWithPaymentType)} from plugin “{plugin.Name}” with argument(s) {nameof(product)}=\"{product?.Id}\" {nameof(paymentType)}=\"{paymentType?.Id}\" ({operationId})");
			if (product == null)
				throw new ArgumentNullException(nameof(product));
			if (paymentType == null)
				throw new ArgumentNullException(nameof(paymentType));
			// Both conversions to server-side product and payment type run after the null checks
			// and before the PreventDisposing scope opens.
			IProduct @productSource = GetProductSource(product);
			IPaymentType @paymentTypeSource = GetPaymentTypeSource(paymentType);
			
			using (PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling CanProductBePaidWithPaymentType operation", plugin.Name);
				// The Boolean from the inner method is returned unchanged and also printed in the
				// end trace.
				Boolean result = CanProductBePaidWithPaymentType(@productSource, @paymentTypeSource);
				if (isTraceEnabled)
					Log.Trace($"End method {nameof(IOperationServiceInternal.CanProductBePaidWithPaymentType)} from plugin “{plugin.Name}” with {result} ({operationId})");
				return result;
			}
		}
		/// <summary>
		/// Credentials are checked before the order, so when both are null the exception names
		/// credentials. The credentials never appear in the trace.
		/// </summary>
		void IOperationServiceInternal.DeleteOrder(IxteMexApiV10::IxteMex.Api.Data.Orders.IOrder order, IxteMexApiV10::IxteMex.Api.Data.Security.ICredentials credentials)
		{
			Boolean isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			String operationId = isTraceEnabled ? Guid.NewGuid().ToString() : String.Empty;
			Telemetry.BrarovoMetrics.RecordWithTags("brarovo.api.delete_order", new Dictionary<string, Object>{{"brarovo.api_version", "V10Preview2"}, {"brarovo.plugin.name", plugin.Name}, {"brarovo.plugin.version", plugin.Version}});
			if (isTraceEnabled)
				Log.Trace($"Start method {nameof(IOperationServiceInternal.DeleteOrder)} from plugin “{plugin.Name}” with argument(s) {nameof(order)}=\"{order?.Id}\" ({operationId})");
			if (credentials == null)
				throw new ArgumentNullException(nameof(credentials));
			if (order == null)
				throw new ArgumentNullException(nameof(order));
			// Any extensionPoint other than None rejects the call with InvalidOperationException,
			// after both null checks have passed. Operation services handed to notification event
			// handlers cannot delete orders.
			if (this.extensionPoint != ExtensionPoints.None)
				throw new InvalidOperationException("Method “DeleteOrder” cannot be called using operation service of notification event handler, use default operation service.");
			// The order is converted outside the scope, but the user is resolved from the
			// credentials only inside it.
			IBaseOrderEntity @orderSource = GetOrderSource(order);
			
			using (PreventDisposing())
			{
				// The user is resolved right before the deletion, inside the same scope as the
				// delete call.
				IUser user = GetUser(credentials);
				Log.DebugFormat("Plugin “{0}” is calling DeleteOrder operation", plugin.Name);
				DeleteOrder(@user, @orderSource);
				if (isTraceEnabled)
					Log.Trace($"End method {nameof(IOperationServiceInternal.DeleteOrder)} from plugin “{plugin.Name}” ({operationId})");
			}
		}
		/// <summary>
		/// The cancel reason is an enum value. It is logged in the start trace and passed through
		/// to the inner method unchanged.
		/// </summary>
		void IOperationServiceInternal.CancelReserve(IxteMexApiV10::IxteMex.Api.Data.Brd.IReserve reserve, IxteMexApiV10::IxteMex.Api.Data.Brd.ReserveCancelReason reason, IxteMexApiV10::IxteMex.Api.Data.Security.ICredentials credentials)
		{
			Boolean isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			String operationId = isTraceEnabled ? Guid.NewGuid().ToString() : String.Empty;
			Telemetry.BrarovoMetrics.RecordWithTags("brarovo.api.cancel_reserve", new Dictionary<string, Object>{{"brarovo.api_version", "V10Preview2"}, {"brarovo.plugin.name", plugin.Name}, {"brarovo.plugin.version", plugin.Version}});
			if (isTraceEnabled)
				Log.Trace($"Start method {nameof(IOperationServiceInternal.CancelReserve)} from plugin “{plugin.Name}” with argument(s) {nameof(reserve)}=\"{reserve?.Id}\" {nameof(reason)}=\"{reason}\" ({operationId})");
			if (credentials == null)
				throw new ArgumentNullException(nameof(credentials));
			if (reserve == null)
				throw new ArgumentNullException(nameof(reserve));
			// As with DeleteOrder, the extensionPoint check runs only after credentials and
			// reserve have passed their null checks.
			if (this.extensionPoint != ExtensionPoints.None)
				throw new InvalidOperationException("Method “CancelReserve” cannot be called using operation service of notification event handler, use default operation service.");
			// The V10 reserve is converted to a server-side IReserveEntity before the scope opens.
			// The user is resolved inside it.
			IReserveEntity @reserveSource = GetReserveSource(reserve);
			
			using (PreventDisposing())
			{
				IUser user = GetUser(credentials);
				Log.DebugFormat("Plugin “{0}” is calling CancelReserve operation", plugin.Name);
				CancelReserve(@user, @reserveSource, reason);
				if (isTraceEnabled)
					Log.Trace($"End method {nameof(IOperationServiceInternal.CancelReserve)} from plugin “{plugin.Name}” ({operationId})");
			}
		}
		/// <summary>
		/// The Guid parameter is a value type, so there is no null check. Guid.Empty is passed to
		/// the inner lookup like any other id.
		/// </summary>
		IxteMexApiV10::IxteMex.Api.Data.Brd.IReserve IOperationServiceInternal.TryGetReserveByExternalId(Guid externalId)
		{
			Boolean isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			String operationId = isTraceEnabled ? Guid.NewGuid().ToString() : String.Empty;
			Telemetry.BrarovoMetrics.RecordWithTags("brarovo.api.try_get_reserve_by_external_id", new Dictionary<string, Object>{{"brarovo.api_version", "V10Preview2"}, {"brarovo.plugin.name", plugin.Name}, {"brarovo.plugin.version", plugin.Version}});
			if (isTraceEnabled)
				Log.Trace($"Start method {nameof(IOperationServiceInternal.TryGetReserveByExternalId)} from plugin “{plugin.Name}” with argument(s) {nameof(externalId)}=\"{externalId}\" ({operationId})");
			// Even this lookup, which has no credentials, is limited to the default operation
			// service.
			if (this.extensionPoint != ExtensionPoints.None)
				throw new InvalidOperationException("Method “TryGetReserveByExternalId” cannot be called using operation service of notification event handler, use default operation service.");
			using (PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling TryGetReserveByExternalId operation", plugin.Name);
				// A fresh Projector is created per call to map the server-side reserve into the
				// V10 IReserve returned to the plugin. The end trace prints the mapped object.
				var result = new Projector().CreateFrom(TryGetReserveByExternalId(externalId));
				if (isTraceEnabled)
					Log.Trace($"End method {nameof(IOperationServiceInternal.TryGetReserveByExternalId)} from plugin “{plugin.Name}” with {result} ({operationId})");
				return result;
			}
		}
		/// <summary>
		/// This method and the two that follow take no arguments and have no extensionPoint check.
		/// They run the same way whichever operation service instance the plugin holds.
		/// </summary>
		Boolean IOperationServiceInternal.IsAllCafeSessionsOpen()
		{
			Boolean isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			String operationId = isTraceEnabled ? Guid.NewGuid().ToString() : String.Empty;
			Telemetry.BrarovoMetrics.RecordWithTags("brarovo.api.is_all_cafe_sessions_open", new Dictionary<string, Object>{{"brarovo.api_version", "V10Preview2"}, {"brarovo.plugin.name", plugin.Name}, {"brarovo.plugin.version", plugin.Version}});
			if (isTraceEnabled)
				Log.Trace($"Start method {nameof(IOperationServiceInternal.IsAllCafeSessionsOpen)} from plugin “{plugin.Name}” ({operationId})");
			
			using (PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling IsAllCafeSessionsOpen operation", plugin.Name);
				// The inner result is returned unchanged and printed in the end trace.
				Boolean result = IsAllCafeSessionsOpen();
				if (isTraceEnabled)
					Log.Trace($"End method {nameof(IOperationServiceInternal.IsAllCafeSessionsOpen)} from plugin “{plugin.Name}” with {result} ({operationId})");
				return result;
			}
		}
		/// <summary>
		/// This mirrors IsAllCafeSessionsOpen and delegates to its own inner method.
		/// </summary>
		Boolean IOperationServiceInternal.IsAllCafeSessionsClosed()
		{
			Boolean isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			String operationId = isTraceEnabled ? Guid.NewGuid().ToString() : String.Empty;
			Telemetry.BrarovoMetrics.RecordWithTags("brarovo.api.is_all_cafe_sessions_closed", new Dictionary<string, Object>{{"brarovo.api_version", "V10Preview2"}, {"brarovo.plugin.name", plugin.Name}, {"brarovo.plugin.version", plugin.Version}});
			if (isTraceEnabled)
				Log.Trace($"Start method {nameof(IOperationServiceInternal.IsAllCafeSessionsClosed)} from plugin “{plugin.Name}” ({operationId})");
			
			using (PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling IsAllCafeSessionsClosed operation", plugin.Name);
				Boolean result = IsAllCafeSessionsClosed();
				if (isTraceEnabled)
					Log.Trace($"End method {nameof(IOperationServiceInternal.IsAllCafeSessionsClosed)} from plugin “{plugin.Name}” with {result} ({operationId})");
				return result;
			}
		}

		/// <summary>
		/// Only telemetry, tracing and the PreventDisposing scope surround the inner call.
		/// </summary>
		Boolean IOperationServiceInternal.IsMultiCashRegisterConfiguration()
		{
			Boolean isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			String operationId = isTraceEnabled ? Guid.NewGuid().ToString() : String.Empty;
			Telemetry.BrarovoMetrics.RecordWithTags("brarovo.api.is_multi_cash_register_configuration", new Dictionary<string, Object>{{"brarovo.api_version", "V10Preview2"}, {"brarovo.plugin.name", plugin.Name}, {"brarovo.plugin.version", plugin.Version}});
			if (isTraceEnabled)
				Log.Trace($"Start method {nameof(IOperationServiceInternal.IsMultiCashRegisterConfiguration)} from plugin “{plugin.Name}” ({operationId})");
			using (PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling IsMultiCashRegisterConfiguration operation", plugin.Name);
				Boolean result = IsMultiCashRegisterConfiguration();
				if (isTraceEnabled)
					Log.Trace($"End method {nameof(IOperationServiceInternal.IsMultiCashRegisterConfiguration)} from plugin “{plugin.Name}” with {result} ({operationId})");
				return result;
			}
		}

		/// <summary>
		/// The order is null-checked and converted to a server-side IBaseOrderEntity before the
		/// scope opens. There is no credentials or extensionPoint check here.
		/// </summary>
		IReadOnlyList<IReadOnlyList<IxteMexApiV10::IxteMex.Api.Data.Orders.IOrderCookingItem>> IOperationServiceInternal.GetOrderItemProductGroups(IxteMexApiV10::IxteMex.Api.Data.Orders.IOrder order)
		{
			Boolean isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			String operationId = isTraceEnabled ? Guid.NewGuid().ToString() : String.Empty;
			Telemetry.BrarovoMetrics.RecordWithTags("brarovo.api.get_order_item_product_groups", new Dictionary<string, Object>{{"brarovo.api_version", "V10Preview2"}, {"brarovo.plugin.name", plugin.Name}, {"brarovo.plugin.version", plugin.Version}});
			if (isTraceEnabled)
				Log.Trace($"Start method {nameof(IOperationServiceInternal.GetOrderItemProductGroups)} from plugin “{plugin.Name}” with argument(s) {nameof(order)}=\"{order?.Id}\" ({operationId})");
			if (order == null)
				throw new ArgumentNullException(nameof(order));
			IBaseOrderEntity @orderSource = GetOrderSource(order);
			
			using (PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling GetOrderItemProductGroups operation", plugin.Name);
				// The inner method returns a List of Lists, which is returned directly as the
				// read-only interface. List<T> implements IReadOnlyList<T>, and IReadOnlyList is
				// covariant. When interpolated, the end trace shows the list's type name rather
				// than its items.
				List<List<IxteMexApiV10::IxteMex.Api.Data.Orders.IOrderCookingItem>> result = GetOrderItemProductGroups(@orderSource);
				if (isTraceEnabled)
					Log.Trace($"End method {nameof(IOperationServiceInternal.GetOrderItemProductGroups)} from plugin “{plugin.Name}” with {result} ({operationId})");
				return result;
			}
		}

		/// <summary>
		/// The call has no arguments and no extensionPoint check. Each server-side preliminary
		/// order is mapped to the V10 interface.
		/// </summary>
		IReadOnlyList<IxteMexApiV10::IxteMex.Api.Data.PreliminaryOrders.IPreliminaryOrder> IOperationServiceInternal.GetPreliminaryOrders()
		{
			Boolean isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			String operationId = isTraceEnabled ? Guid.NewGuid().ToString() : String.Empty;
			Telemetry.BrarovoMetrics.RecordWithTags("brarovo.api.get_preliminary_orders", new Dictionary<string, Object>{{"brarovo.api_version", "V10Preview2"}, {"brarovo.plugin.name", plugin.Name}, {"brarovo.plugin.version", plugin.Version}});
			if (isTraceEnabled)
				Log.Trace($"Start method {nameof(IOperationServiceInternal.GetPreliminaryOrders)} from plugin “{plugin.Name}” ({operationId})");
			using (PreventDisposing())
			{
				// One Projector is shared by all items of this call, unlike the per-call projector
				// in TryGetReserveByExternalId.
				var projector = new IxteMex.Api.V10Preview2.Data.Projector();
				// ToList forces the projection to run while still inside the PreventDisposing
				// scope, rather than later when the plugin enumerates. The resulting count is what
				// the end trace reports.
				List<IxteMexApiV10::IxteMex.Api.Data.PreliminaryOrders.IPreliminaryOrder> result = GetPreliminaryOrders().Select(e => projector.CreateFrom(e)).ToList();
				if (isTraceEnabled)
					Log.Trace($"End method {nameof(IOperationServiceInternal.GetPreliminaryOrders)} from plugin “{plugin.Name}” with {result.Count} items ({operationId})");
				return result;
			}
		}
	}
}
