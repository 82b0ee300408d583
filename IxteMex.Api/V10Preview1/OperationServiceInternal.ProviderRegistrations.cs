/*
 * Explicit implementations of IOperationServiceInternal that a V10Preview1 plugin calls to query
 * orders, payment types and stop-list restrictions, and to register its own payment, device,
 * courier, address, company-info and delivery-restriction providers. Each method shown follows the
 * same sequence: it decides whether trace logging is on, records a tagged metric with the API
 * version and the plugin's name and version, and logs a trace start line. It then validates its
 * arguments and delegates to the same-named internal overload inside the scope returned by
 * PreventDisposing. The plugin and extensionPoint fields are shared state read by every call. Each
 * Register method hands its internal handle to plugin.AddResource and returns it to the caller
 * wrapped in a RemotableDisposable.
 */
extern alias IxteMexApiV10Preview1;
using JetBrains.Annotations;
using log4net.Core;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.Framework.Common.Log;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Assortment;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Brd;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Brd.WebDeliveryRestrictions;
using IxteMexApiV10Preview1::IxteMex.Api.Data.DataTransferObjects;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Orders;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Payments;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Security;
using IxteMexApiV10Preview1::IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using IxteMexApiV10Preview1::IxteMex.Api.RemotingHelpers;
using IxteMexApiV10Preview1::IxteMex.Api.UI;
using IxteMex.Api.V10Preview1.Data;
using IxteMex.Api.V10Preview1.Helpers;
using Brarovo.Telemetry;
using System;
using System.Collections.Generic;
using System.Linq;
using ExternalCompanyInfo = IxteMexApiV10Preview1::IxteMex.Api.Data.Brd.ExternalCompanyInfo;

#pragma warning disable 1591, 0419

namespace IxteMex.Api.V10Preview1
{
	using IxteMexApiV10Preview1::IxteMex.Api;
	using IxteMexApiV10Preview1::IxteMex.Api.V10Preview1;
    internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal
    {
		/// <summary>
		/// Tells the plugin whether the given order must be split before payment, computed by the
		/// internal overload on the order's source entity.
		/// </summary>
		CheckSplitResultDto IOperationServiceInternal.NeedToSplitOrderBeforePayment(IOrder order)
		{
			// Reading the trace level once lets the Guid and both trace lines be skipped entirely
			// when Trace is disabled.
			bool isLogEnabled = Log.Logger.IsEnabledFor(Level.Trace);
			// One Guid appears in both the Start and End trace lines, so the two lines of a single
			// call can be matched among interleaved calls; with tracing off it stays empty and no
			// Guid is generated.
			string logGuid = isLogEnabled ? Guid.NewGuid().ToString() : string.Empty;
			// The metric is recorded before argument validation, so calls that then throw are
			// still counted.
			BrarovoMetrics.RecordWithTags("brarovo.api.need_to_split_order_before_payment", new Dictionary<string, object> {
				{ "brarovo.api_version", "V10Preview1" },
				{ "brarovo.plugin.name", plugin.Name },
				{ "brarovo.plugin.version", plugin.Version }
			});
			// Only the order's Id is logged, via ?., so a null order produces an empty id here
			// rather than an exception before the explicit null check below.
			if (isLogEnabled)
				Log.Trace($"Start method NeedToSplitOrderBeforePayment from plugin “{plugin.Name}” with argument(s) order=\"{order?.Id}\" ({logGuid})");
			if (order == null)
				throw new ArgumentNullException("order");
			// Only a service whose extensionPoint is None may run this operation; an instance tied
			// to any other extension point throws before the order is resolved.
			if (extensionPoint != ExtensionPoints.None)
				throw new InvalidOperationException("Method “NeedToSplitOrderBeforePayment” cannot be called using operation service of notification event handler, use default operation service.");
			// The plugin-side order is resolved to the server's order entity before the
			// PreventDisposing scope is entered, so a failure here happens outside that scope.
			IBaseOrderEntity orderSource = GetOrderSource(order);
			// The delegated work runs inside the IDisposable returned by PreventDisposing, and the
			// using block disposes it on both normal return and exception.
			using (PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling NeedToSplitOrderBeforePayment operation", plugin.Name);
				var result = NeedToSplitOrderBeforePayment(orderSource);
				// If the internal call throws, no End trace line is written, so a Start line
				// without a matching End marks a failed call.
				if (isLogEnabled)
					Log.Trace($"End method NeedToSplitOrderBeforePayment from plugin “{plugin.Name}” with {result} ({logGuid})");
				return result;
			}
		}

		/// <summary>
		/// Returns the payment types found by the internal overload, each converted to the plugin
		/// API's IPaymentType by a fresh Projector.
		/// </summary>
		IReadOnlyList<IxteMexApiV10Preview1::IxteMex.Api.Data.Payments.IPaymentType> IOperationServiceInternal.GetPaymentTypesToPayOutOnUser()
		{
			bool isLogEnabled = Log.Logger.IsEnabledFor(Level.Trace);
			string logGuid = isLogEnabled ? Guid.NewGuid().ToString() : string.Empty;
			BrarovoMetrics.RecordWithTags("brarovo.api.get_payment_types_to_pay_out_on_user", new Dictionary<string, object> {
				{ "brarovo.api_version", "V10Preview1" },
				{ "brarovo.plugin.name", plugin.Name },
				{ "brarovo.plugin.version", plugin.Version }
			});
			if (isLogEnabled)
				Log.Trace($"Start method GetPaymentTypesToPayOutOnUser from plugin “{plugin.Name}” ({logGuid})");
			using (PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling GetPaymentTypesToPayOutOnUser operation", plugin.Name);
				var projector = new Projector();
				// ToList forces the Select projection to run inside the PreventDisposing scope; a
				// deferred query would otherwise be enumerated only after the scope had been
				// disposed. An empty source yields an empty list, not null.
				var result = GetPaymentTypesToPayOutOnUser().Select((e) => projector.CreateFrom(e)).ToList();
				if (isLogEnabled)
					Log.Trace($"End method GetPaymentTypesToPayOutOnUser from plugin “{plugin.Name}” with {result.Count} items ({logGuid})");
				return result;
			}
		}

		/// <summary>
		/// Answers whether the user identified by the credentials may edit the order, using the
		/// server's user and order entities.
		/// </summary>
		bool IOperationServiceInternal.CheckCanEditOrder(IOrder order, ICredentials credentials)
		{
			bool isLogEnabled = Log.Logger.IsEnabledFor(Level.Trace);
			string logGuid = isLogEnabled ? Guid.NewGuid().ToString() : string.Empty;
			BrarovoMetrics.RecordWithTags("brarovo.api.check_can_edit_order", new Dictionary<string, object> {
				{ "brarovo.api_version", "V10Preview1" },
				{ "brarovo.plugin.name", plugin.Name },
				{ "brarovo.plugin.version", plugin.Version }
			});
			if (isLogEnabled)
				Log.Trace($"Start method CheckCanEditOrder from plugin “{plugin.Name}” with argument(s) order=\"{order?.Id}\" ({logGuid})");
			// Credentials are checked before the order, so when both are null the exception names
			// "credentials".
			if (credentials == null)
				throw new ArgumentNullException("credentials");
			if (order == null)
				throw new ArgumentNullException("order");
			// As with the split check, the order is resolved before the scope and the user is
			// resolved inside it.
			IBaseOrderEntity orderSource = GetOrderSource(order);
			using (PreventDisposing())
			{
				// The server user is looked up from the plugin's credentials inside the scope,
				// immediately before the permission check that needs it.
				Brarovo.CashServer.Services.Data.IUser cashServerUserEntity = GetUser(credentials);
				Log.DebugFormat("Plugin “{0}” is calling CheckCanEditOrder operation", plugin.Name);
				bool result = CheckCanEditOrder(cashServerUserEntity, orderSource);
				if (isLogEnabled)
					Log.Trace($"End method CheckCanEditOrder from plugin “{plugin.Name}” with {result} ({logGuid})");
				return result;
			}
		}

		/// <summary>
		/// Evaluates stop-list selling restrictions for a set of products with their sizes and the
		/// requested amounts, on behalf of the user behind the credentials.
		/// </summary>
		ProductsSellingRestrictions IOperationServiceInternal.CheckStopListProductsSellingRestrictions(Dictionary<ProductAndSize, decimal> productsAndAmount, ICredentials credentials)
		{
			bool isLogEnabled = Log.Logger.IsEnabledFor(Level.Trace);
			string logGuid = isLogEnabled ? Guid.NewGuid().ToString() : string.Empty;
			BrarovoMetrics.RecordWithTags("brarovo.api.check_stop_list_products_selling_restrictions", new Dictionary<string, object> {
				{ "brarovo.api_version", "V10Preview1" },
				{ "brarovo.plugin.name", plugin.Name },
				{ "brarovo.plugin.version", plugin.Version }
			});
			if (isLogEnabled)
				Log.Trace($"Start method CheckStopListProductsSellingRestrictions from plugin “{plugin.Name}” with argument(s) productsAndAmount=\"{productsAndAmount}\" ({logGuid})");
			if (credentials == null)
				throw new ArgumentNullException("credentials");
			using (PreventDisposing())
			{
				// The credentials are resolved to a server user before the restriction check,
				// which receives that user together with the unchanged dictionary.
				Brarovo.CashServer.Services.Data.IUser cashServerUser = GetUser(credentials);
				Log.DebugFormat("Plugin “{0}” is calling CheckStopListProductsSellingRestrictions operation", plugin.Name);
				var result = CheckStopListProductsSellingRestrictions(cashServerUser, productsAndAmount);
				if (isLogEnabled)
					Log.Trace($"End method CheckStopListProductsSellingRestrictions from plugin “{plugin.Name}” with {result} ({logGuid})");
				return result;
			}
		}

		/// <summary>
		/// Registers a plugin payment processor along with its return-without-order capability and
		/// fiscal payment type group, and gives the plugin a remotable handle for the registration.
		/// </summary>
		IDisposable IOperationServiceInternal.RegisterPaymentSystem(IRemotablePaymentProcessor paymentProcessor, bool canProcessPaymentReturnWithoutOrder, FiscalPaymentTypeGroup fiscalPaymentTypeGroup)
		{
			bool isLogEnabled = Log.Logger.IsEnabledFor(Level.Trace);
			string logGuid = isLogEnabled ? Guid.NewGuid().ToString() : string.Empty;
			BrarovoMetrics.RecordWithTags("brarovo.api.register_payment_system", new Dictionary<string, object> {
				{ "brarovo.api_version", "V10Preview1" },
				{ "brarovo.plugin.name", plugin.Name },
				{ "brarovo.plugin.version", plugin.Version }
			});
			if (isLogEnabled)
				Log.Trace($"Start method RegisterPaymentSystem from plugin “{plugin.Name}” with argument(s) paymentProcessor=\"{paymentProcessor}\" canProcessPaymentReturnWithoutOrder=\"{canProcessPaymentReturnWithoutOrder}\" fiscalPaymentTypeGroup=\"{fiscalPaymentTypeGroup}\" ({logGuid})");
			// The null check runs before the licence check, so a null processor reports
			// ArgumentNullException even for an unlicensed plugin.
			if (paymentProcessor == null)
				throw new ArgumentNullException("paymentProcessor");
			// AllowedOperations is a flag set, so the bitwise test lets this call through only
			// when the PaymentProcessing bit is present.
			if ((plugin.AllowedOperations & IxteMex.Api.Licensing.LicensableOperations.PaymentProcessing) == 0)
				throw new LicenseRestrictionException("Method “RegisterPaymentSystem” isn't licensed.");
			using (PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling RegisterPaymentSystem operation", plugin.Name);
				// The internal overload receives all three arguments unchanged and returns the
				// IDisposable that represents the registration.
				IDisposable result = RegisterPaymentSystem(paymentProcessor, canProcessPaymentReturnWithoutOrder, fiscalPaymentTypeGroup);
				// The registration is recorded as a plugin resource before it is wrapped, so the
				// plugin object keeps the raw handle while the caller only sees the wrapper.
				plugin.AddResource(result);
				// The caller receives a RemotableDisposable wrapping the handle rather than the
				// handle itself, and the End trace line logs that wrapper.
				RemotableDisposable remotable = new RemotableDisposable(result);
				if (isLogEnabled)
					Log.Trace($"End method RegisterPaymentSystem from plugin “{plugin.Name}” with {remotable} ({logGuid})");
				return remotable;
			}
		}

		/// <summary>
		/// Registers a plugin cash register factory; apart from the argument name, the flow matches
		/// the other Register methods in this file.
		/// </summary>
		IDisposable IOperationServiceInternal.RegisterCashRegisterFactory(IRemotableCashRegisterFactory cashRegisterFactory)
		{
			bool isLogEnabled = Log.Logger.IsEnabledFor(Level.Trace);
			string logGuid = isLogEnabled ? Guid.NewGuid().ToString() : string.Empty;
			BrarovoMetrics.RecordWithTags("brarovo.api.register_cash_register_factory", new Dictionary<string, object> {
				{ "brarovo.api_version", "V10Preview1" },
				{ "brarovo.plugin.name", plugin.Name },
				{ "brarovo.plugin.version", plugin.Version }
			});
			if (isLogEnabled)
				Log.Trace($"Start method RegisterCashRegisterFactory from plugin “{plugin.Name}” with argument(s) cashRegisterFactory=\"{cashRegisterFactory}\" ({logGuid})");
			if (cashRegisterFactory == null)
				throw new ArgumentNullException("cashRegisterFactory");
			using (PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling RegisterCashRegisterFactory operation", plugin.Name);
				IDisposable result = RegisterCashRegisterFactory(cashRegisterFactory);
				// Like every Register method here, the returned handle is added to the plugin's
				// resources before being wrapped for the caller.
				plugin.AddResource(result);
				RemotableDisposable remotable = new RemotableDisposable(result);
				if (isLogEnabled)
					Log.Trace($"End method RegisterCashRegisterFactory from plugin “{plugin.Name}” with {remotable} ({logGuid})");
				return remotable;
			}
		}

		/// <summary>
		/// Registers a plugin scale factory and returns the registration as a remotable disposable
		/// handle.
		/// </summary>
		IDisposable IOperationServiceInternal.RegisterScaleFactory(IRemotableScaleFactory scaleFactory)
		{
			bool isLogEnabled = Log.Logger.IsEnabledFor(Level.Trace);
			string logGuid = isLogEnabled ? Guid.NewGuid().ToString() : string.Empty;
			BrarovoMetrics.RecordWithTags("brarovo.api.register_scale_factory", new Dictionary<string, object> {
				{ "brarovo.api_version", "V10Preview1" },
				{ "brarovo.plugin.name", plugin.Name },
				{ "brarovo.plugin.version", plugin.Version }
			});
			if (isLogEnabled)
				Log.Trace($"Start method RegisterScaleFactory from plugin “{plugin.Name}” with argument(s) scaleFactory=\"{scaleFactory}\" ({logGuid})");
			if (scaleFactory == null)
				throw new ArgumentNullException("scaleFactory");
			using (PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling RegisterScaleFactory operation", plugin.Name);
				IDisposable result = RegisterScaleFactory(scaleFactory);
				plugin.AddResource(result);
				RemotableDisposable remotable = new RemotableDisposable(result);
				if (isLogEnabled)
					Log.Trace($"End method RegisterScaleFactory from plugin “{plugin.Name}” with {remotable} ({logGuid})");
				return remotable;
			}
		}

		/// <summary>
		/// Registers a plugin cheque task processor, with the same null check, resource tracking
		/// and wrapping as the other Register methods.
		/// </summary>
		IDisposable IOperationServiceInternal.RegisterChequeTaskProcessor(IRemotableChequeTaskProcessor chequeTaskProcessor)
		{
			bool isLogEnabled = Log.Logger.IsEnabledFor(Level.Trace);
			string logGuid = isLogEnabled ? Guid.NewGuid().ToString() : string.Empty;
			BrarovoMetrics.RecordWithTags("brarovo.api.register_cheque_task_processor", new Dictionary<string, object> {
				{ "brarovo.api_version", "V10Preview1" },
				{ "brarovo.plugin.name", plugin.Name },
				{ "brarovo.plugin.version", plugin.Version }
			});
			if (isLogEnabled)
				Log.Trace($"Start method RegisterChequeTaskProcessor from plugin “{plugin.Name}” with argument(s) chequeTaskProcessor=\"{chequeTaskProcessor}\" ({logGuid})");
			if (chequeTaskProcessor == null)
				throw new ArgumentNullException("chequeTaskProcessor");
			using (PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling RegisterChequeTaskProcessor operation", plugin.Name);
				IDisposable result = RegisterChequeTaskProcessor(chequeTaskProcessor);
				plugin.AddResource(result);
				RemotableDisposable remotable = new RemotableDisposable(result);
				if (isLogEnabled)
					Log.Trace($"End method RegisterChequeTaskProcessor from plugin “{plugin.Name}” with {remotable} ({logGuid})");
				return remotable;
			}
		}

		/// <summary>
		/// Registers a courier services provider whose callback returns pairs of a Guid and a
		/// string; the overload below takes a richer callback together with an offer callback.
		/// </summary>
		IDisposable IOperationServiceInternal.RegisterExternalCourierServicesProvider(string providerId, IRemotableFunc<(Guid, string)[]> getServicesCallback)
		{
			bool isLogEnabled = Log.Logger.IsEnabledFor(Level.Trace);
			string logGuid = isLogEnabled ? Guid.NewGuid().ToString() : string.Empty;
			// Both overloads record the same metric name, so the metric alone cannot tell which
			// overload was called.
			BrarovoMetrics.RecordWithTags("brarovo.api.register_external_courier_services_provider", new Dictionary<string, object> {
				{ "brarovo.api_version", "V10Preview1" },
				{ "brarovo.plugin.name", plugin.Name },
				{ "brarovo.plugin.version", plugin.Version }
			});
			if (isLogEnabled)
				Log.Trace($"Start method RegisterExternalCourierServicesProvider from plugin “{plugin.Name}” with argument(s) providerId=\"{providerId}\" getServicesCallback=\"{getServicesCallback}\" ({logGuid})");
			// providerId is checked only for null, so an empty string passes through to the
			// internal registration.
			if (providerId == null)
				throw new ArgumentNullException("providerId");
			if (getServicesCallback == null)
				throw new ArgumentNullException("getServicesCallback");
			using (PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling RegisterExternalCourierServicesProvider operation", plugin.Name);
				// InvokeRemotable converts the remote callback into the form the internal overload
				// takes; the callback itself is not invoked here.
				IDisposable result = RegisterExternalCourierServicesProvider(providerId, getServicesCallback.InvokeRemotable<(Guid, string)[]>());
				plugin.AddResource(result);
				RemotableDisposable remotable = new RemotableDisposable(result);
				if (isLogEnabled)
					Log.Trace($"End method RegisterExternalCourierServicesProvider from plugin “{plugin.Name}” with {remotable} ({logGuid})");
				return remotable;
			}
		}

		/// <summary>
		/// Registers a courier services provider with two callbacks: one returns five-element
		/// service tuples, the other takes a delivery point, a Guid and a view manager and returns
		/// the offer chooser dialog result.
		/// </summary>
		IDisposable IOperationServiceInternal.RegisterExternalCourierServicesProvider(string providerId, IRemotableFunc<(Guid, string, bool, byte[], string)[]> getServicesCallback, IRemotableFunc<(DeliveryPoint, Guid, IViewManager), DeliveryOfferChooserDialogResult> getOfferCallback)
		{
			bool isLogEnabled = Log.Logger.IsEnabledFor(Level.Trace);
			string logGuid = isLogEnabled ? Guid.NewGuid().ToString() : string.Empty;
			BrarovoMetrics.RecordWithTags("brarovo.api.register_external_courier_services_provider", new Dictionary<string, object> {
				{ "brarovo.api_version", "V10Preview1" },
				{ "brarovo.plugin.name", plugin.Name },
				{ "brarovo.plugin.version", plugin.Version }
			});
			if (isLogEnabled)
				Log.Trace($"Start method RegisterExternalCourierServicesProvider from plugin “{plugin.Name}” with argument(s) providerId=\"{providerId}\" getServicesCallback=\"{getServicesCallback}\" getOfferCallback=\"{getOfferCallback}\" ({logGuid})");
			// The three arguments are checked in declaration order, so the first null one
			// determines the parameter name in the exception.
			if (providerId == null)
				throw new ArgumentNullException("providerId");
			if (getServicesCallback == null)
				throw new ArgumentNullException("getServicesCallback");
			if (getOfferCallback == null)
				throw new ArgumentNullException("getOfferCallback");
			using (PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling RegisterExternalCourierServicesProvider operation", plugin.Name);
				// Each callback is adapted separately through InvokeRemotable with its own type
				// arguments before both are passed, with the provider id, to the internal
				// overload.
				IDisposable result = RegisterExternalCourierServicesProvider(providerId, getServicesCallback.InvokeRemotable<(Guid, string, bool, byte[], string)[]>(), getOfferCallback.InvokeRemotable<(DeliveryPoint, Guid, IViewManager), DeliveryOfferChooserDialogResult>());
				plugin.AddResource(result);
				RemotableDisposable remotable = new RemotableDisposable(result);
				if (isLogEnabled)
					Log.Trace($"End method RegisterExternalCourierServicesProvider from plugin “{plugin.Name}” with {remotable} ({logGuid})");
				return remotable;
			}
		}

		/// <summary>
		/// Registers an address search provider whose callback maps a search string to an array of
		/// address tuples, each ending in a nested seven-element tuple whose last element is a
		/// nullable int.
		/// </summary>
		IDisposable IOperationServiceInternal.RegisterExternalAddressSearchProvider(IRemotableFunc<string, (string, string, string, string, decimal, decimal, string, (string, string, string, string, string, string, int?))[]> getAddressesCallback)
		{
			bool isLogEnabled = Log.Logger.IsEnabledFor(Level.Trace);
			string logGuid = isLogEnabled ? Guid.NewGuid().ToString() : string.Empty;
			BrarovoMetrics.RecordWithTags("brarovo.api.register_external_address_search_provider", new Dictionary<string, object> {
				{ "brarovo.api_version", "V10Preview1" },
				{ "brarovo.plugin.name", plugin.Name },
				{ "brarovo.plugin.version", plugin.Version }
			});
			if (isLogEnabled)
				Log.Trace($"Start method RegisterExternalAddressSearchProvider from plugin “{plugin.Name}” with argument(s) getAddressesCallback=\"{getAddressesCallback}\" ({logGuid})");
			if (getAddressesCallback == null)
				throw new ArgumentNullException("getAddressesCallback");
			using (PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling RegisterExternalAddressSearchProvider operation", plugin.Name);
				// The type arguments given to InvokeRemotable repeat the callback's full tuple
				// signature exactly, so any change to that signature must be made in both places.
				IDisposable result = RegisterExternalAddressSearchProvider(getAddressesCallback.InvokeRemotable<string, (string, string, string, string, decimal, decimal, string, (string, string, string, string, string, string, int?))[]>());
				plugin.AddResource(result);
				RemotableDisposable remotable = new RemotableDisposable(result);
				if (isLogEnabled)
					Log.Trace($"End method RegisterExternalAddressSearchProvider from plugin “{plugin.Name}” with {remotable} ({logGuid})");
				return remotable;
			}
		}

		/// <summary>
		/// Registers a company info search provider whose callback maps a string to an
		/// ExternalCompanyInfo, the type aliased at the top of the file.
		/// </summary>
		IDisposable IOperationServiceInternal.RegisterExternalCompanyInfoSearchProvider(IRemotableFunc<string, ExternalCompanyInfo> getCompanyInfoCallback)
		{
			bool isLogEnabled = Log.Logger.IsEnabledFor(Level.Trace);
			string logGuid = isLogEnabled ? Guid.NewGuid().ToString() : string.Empty;
			BrarovoMetrics.RecordWithTags("brarovo.api.register_external_company_info_search_provider", new Dictionary<string, object> {
				{ "brarovo.api_version", "V10Preview1" },
				{ "brarovo.plugin.name", plugin.Name },
				{ "brarovo.plugin.version", plugin.Version }
			});
			if (isLogEnabled)
				Log.Trace($"Start method RegisterExternalCompanyInfoSearchProvider from plugin “{plugin.Name}” with argument(s) getCompanyInfoCallback=\"{getCompanyInfoCallback}\" ({logGuid})");
			if (getCompanyInfoCallback == null)
				throw new ArgumentNullException("getCompanyInfoCallback");
			using (PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling RegisterExternalCompanyInfoSearchProvider operation", plugin.Name);
				// The adapted callback is the only argument passed to the internal overload, and
				// the resulting handle is tracked and wrapped like the others.
				IDisposable result = RegisterExternalCompanyInfoSearchProvider(getCompanyInfoCallback.InvokeRemotable<string, ExternalCompanyInfo>());
				plugin.AddResource(result);
				RemotableDisposable remotable = new RemotableDisposable(result);
				if (isLogEnabled)
					Log.Trace($"End method RegisterExternalCompanyInfoSearchProvider from plugin “{plugin.Name}” with {remotable} ({logGuid})");
				return remotable;
			}
		}

		/// <summary>
		/// Registers a web delivery restrictions provider: the plugin's handler receives a delivery
		/// order and returns a CheckConditionResult.
		/// </summary>
		IDisposable IOperationServiceInternal.RegisterWebDeliveryRestrictionsProvider(IRemotableFunc<IDeliveryOrder, CheckConditionResult> handler)
		{
			bool isLogEnabled = Log.Logger.IsEnabledFor(Level.Trace);
			string logGuid = isLogEnabled ? Guid.NewGuid().ToString() : string.Empty;
			BrarovoMetrics.RecordWithTags("brarovo.api.register_web_delivery_restrictions_provider", new Dictionary<string, object> {
				{ "brarovo.api_version", "V10Preview1" },
				{ "brarovo.plugin.name", plugin.Name },
				{ "brarovo.plugin.version", plugin.Version }
			});
			if (isLogEnabled)
				Log.Trace($"Start method RegisterWebDeliveryRestrictionsProvider from plugin “{plugin.Name}” with argument(s) handler=\"{handler}\" ({logGuid})");
			if (handler == null)
				throw new ArgumentNullException("handler");
			using (PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling RegisterWebDeliveryRestrictionsProvider operation", plugin.Name);
				// Because the handler is adapted with InvokeRemotable before registration, the
				// plugin's callback runs only when the internal provider calls it, not during this
				// method.
				IDisposable result = RegisterWebDeliveryRestrictionsProvider(handler.InvokeRemotable<IDeliveryOrder, CheckConditionResult>());
				plugin.AddResource(result);
				RemotableDisposable remotable = new RemotableDisposable(result);
				if (isLogEnabled)
					Log.Trace($"End method RegisterWebDeliveryRestrictionsProvider from plugin “{plugin.Name}” with {remotable} ({logGuid})");
				return remotable;
			}
		}
    }
}
