/*
 * Implements the plugin-facing IOperationServiceInternal members for API V9 as thin wrappers
 * around class members of the same name. Every wrapper runs the same sequence: record a usage
 * metric tagged with the API version and the calling plugin's name and version, trace the start
 * when trace logging is on, reject null arguments, then do the real work inside a PreventDisposing
 * scope and trace the end. The registration methods hand the resulting registration to
 * plugin.AddResource and return it wrapped in a RemotableDisposable. The order and reserve
 * operations also refuse to run unless extensionPoint is ExtensionPoints.None. All members share
 * the plugin, Log and extensionPoint fields.
 */
extern alias IxteMexApiV9;
using System;
using System.Collections.Generic;
using System.Linq;
using log4net.Core;
using Brarovo.Framework.Common.Log;
using IxteMex.Api.Extensions;
using IxteMex.Api.V9.Helpers;
using IxteMexApiV9::IxteMex.Api.Data.Assortment;
using IxteMexApiV9::IxteMex.Api.Data.Common;
using IxteMexApiV9::IxteMex.Api.Data.Orders;
using IxteMexApiV9::IxteMex.Api.Data.Payments;
using IxteMexApiV9::IxteMex.Api.Data.Security;
using Telemetry = Brarovo.Telemetry;
using CashServerData = Brarovo.CashServer.Services.Data;

namespace IxteMex.Api.V9
{
	sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal
	{
		/// <summary>
		/// Registers a plugin's cash register factory and returns a handle for it; the factory is
		/// passed to the internal overload unchanged, with no callback adaptation.
		/// </summary>
		IDisposable IOperationServiceInternal.RegisterCashRegisterFactory(RemotingHelpers.IRemotableCashRegisterFactory cashRegisterFactory)
		{
			// Trace enablement is read once, so the start and end traces of one call agree. When
			// trace is off, no GUID is created and no trace strings are formatted.
			bool isTraceEnabled = Log.Logger.IsEnabledFor(Level.Trace);
			// The activity id ties the Start and End trace lines of a single call together. It
			// stays empty when tracing is off because it is never logged then.
			string activityId = isTraceEnabled ? Guid.NewGuid().ToString() : String.Empty;
			// The metric is recorded before any argument check, so a call that later throws
			// ArgumentNullException is still counted.
			Telemetry.BrarovoMetrics.RecordWithTags("brarovo.api.register_cash_register_factory", new Dictionary<string, object>
			{
				{ "brarovo.api_version", "V9" },
				{ "brarovo.plugin.name", plugin.Name },
				{ "brarovo.plugin.version", plugin.Version },
			});
			if (isTraceEnabled)
			{
				// This runs before the null check. String.Format renders a null argument as an
				// empty string, so a rejected call still leaves a Start trace line.
				ILogExtensions.Trace(Log, String.Format("Start method RegisterCashRegisterFactory from plugin “{0}” with argument(s) cashRegisterFactory=\"{1}\" ({2})",
					plugin.Name, cashRegisterFactory, activityId));
			}

			if (cashRegisterFactory == null)
			{
				throw new ArgumentNullException("cashRegisterFactory");
			}

			// The delegated call, resource registration and end trace all run inside the
			// PreventDisposing scope. The using block disposes that scope whether the body returns
			// or throws.
			using (PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling RegisterCashRegisterFactory operation", plugin.Name);
				// An explicit interface implementation cannot be called by its simple name, so
				// this call binds to the class's own RegisterCashRegisterFactory member, not to
				// this method.
				var disposable = RegisterCashRegisterFactory(cashRegisterFactory);
				// The registration is also kept among the plugin's resources, so the plugin holds
				// it in addition to the handle returned to the caller. If the internal
				// registration throws, nothing is added.
				plugin.AddResource(disposable);
				// The caller receives the RemotableDisposable wrapper rather than the inner
				// registration object.
				var remotableDisposable = new RemotableDisposable(disposable);
				if (isTraceEnabled)
				{
					ILogExtensions.Trace(Log, String.Format("End method RegisterCashRegisterFactory from plugin “{0}” with {1} ({2})",
						plugin.Name, remotableDisposable, activityId));
				}
				// Returning from inside the using block still disposes the PreventDisposing scope
				// after the return value is computed.
				return remotableDisposable;
			}
		}

		/// <summary>
		/// Same registration sequence as for cash register factories, applied to a scale factory;
		/// the argument reaches the internal overload unchanged.
		/// </summary>
		IDisposable IOperationServiceInternal.RegisterScaleFactory(RemotingHelpers.IRemotableScaleFactory scaleFactory)
		{
			bool isTraceEnabled = Log.Logger.IsEnabledFor(Level.Trace);
			string activityId = isTraceEnabled ? Guid.NewGuid().ToString() : String.Empty;
			Telemetry.BrarovoMetrics.RecordWithTags("brarovo.api.register_scale_factory", new Dictionary<string, object>
			{
				{ "brarovo.api_version", "V9" },
				{ "brarovo.plugin.name", plugin.Name },
				{ "brarovo.plugin.version", plugin.Version },
			});
			if (isTraceEnabled)
			{
				ILogExtensions.Trace(Log, String.Format("Start method RegisterScaleFactory from plugin “{0}” with argument(s) scaleFactory=\"{1}\" ({2})",
					plugin.Name, scaleFactory, activityId));
			}

			if (scaleFactory == null)
			{
				throw new ArgumentNullException("scaleFactory");
			}

			// The scale factory registration is created, added to the plugin's resources and
			// wrapped in the same order as the other registrations.
			using (PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling RegisterScaleFactory operation", plugin.Name);
				var disposable = RegisterScaleFactory(scaleFactory);
				plugin.AddResource(disposable);
				var remotableDisposable = new RemotableDisposable(disposable);
				if (isTraceEnabled)
				{
					ILogExtensions.Trace(Log, String.Format("End method RegisterScaleFactory from plugin “{0}” with {1} ({2})",
						plugin.Name, remotableDisposable, activityId));
				}
				return remotableDisposable;
			}
		}

		/// <summary>
		/// Registers a cheque task processor; the same metric, trace, null check, scope and
		/// resource handling wraps the internal call.
		/// </summary>
		IDisposable IOperationServiceInternal.RegisterChequeTaskProcessor(RemotingHelpers.IRemotableChequeTaskProcessor chequeTaskProcessor)
		{
			bool isTraceEnabled = Log.Logger.IsEnabledFor(Level.Trace);
			string activityId = isTraceEnabled ? Guid.NewGuid().ToString() : String.Empty;
			Telemetry.BrarovoMetrics.RecordWithTags("brarovo.api.register_cheque_task_processor", new Dictionary<string, object>
			{
				{ "brarovo.api_version", "V9" },
				{ "brarovo.plugin.name", plugin.Name },
				{ "brarovo.plugin.version", plugin.Version },
			});
			if (isTraceEnabled)
			{
				ILogExtensions.Trace(Log, String.Format("Start method RegisterChequeTaskProcessor from plugin “{0}” with argument(s) chequeTaskProcessor=\"{1}\" ({2})",
					plugin.Name, chequeTaskProcessor, activityId));
			}

			if (chequeTaskProcessor == null)
			{
				throw new ArgumentNullException("chequeTaskProcessor");
			}

			// The processor object goes to the internal RegisterChequeTaskProcessor as received,
			// with no callback adaptation.
			using (PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling RegisterChequeTaskProcessor operation", plugin.Name);
				var disposable = RegisterChequeTaskProcessor(chequeTaskProcessor);
				plugin.AddResource(disposable);
				var remotableDisposable = new RemotableDisposable(disposable);
				if (isTraceEnabled)
				{
					ILogExtensions.Trace(Log, String.Format("End method RegisterChequeTaskProcessor from plugin “{0}” with {1} ({2})",
						plugin.Name, remotableDisposable, activityId));
				}
				return remotableDisposable;
			}
		}

		/// <summary>
		/// Registers an external courier services provider that supplies only a services callback.
		/// It shares its metric name with the three-argument overload, so the metric does not tell
		/// the two apart.
		/// </summary>
		IDisposable IOperationServiceInternal.RegisterExternalCourierServicesProvider(string providerId, RemotingHelpers.IRemotableFunc<(Guid, string)[]> getServicesCallback)
		{
			bool isTraceEnabled = Log.Logger.IsEnabledFor(Level.Trace);
			string activityId = isTraceEnabled ? Guid.NewGuid().ToString() : String.Empty;
			Telemetry.BrarovoMetrics.RecordWithTags("brarovo.api.register_external_courier_services_provider", new Dictionary<string, object>
			{
				{ "brarovo.api_version", "V9" },
				{ "brarovo.plugin.name", plugin.Name },
				{ "brarovo.plugin.version", plugin.Version },
			});
			if (isTraceEnabled)
			{
				ILogExtensions.Trace(Log, String.Format("Start method RegisterExternalCourierServicesProvider from plugin “{0}” with argument(s) providerId=\"{1}\" getServicesCallback=\"{2}\" ({3})",
					plugin.Name, providerId, getServicesCallback, activityId));
			}

			// providerId is only checked for null; an empty string passes through to the internal
			// registration.
			if (providerId == null)
			{
				throw new ArgumentNullException("providerId");
			}
			if (getServicesCallback == null)
			{
				throw new ArgumentNullException("getServicesCallback");
			}

			using (PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling RegisterExternalCourierServicesProvider operation", plugin.Name);
				// Unlike the object-based registrations above, the remotable callback is passed
				// through RemotableCallbackHelper.InvokeRemotable before it is handed to the
				// internal overload. The type argument must match the callback's result type
				// exactly.
				var disposable = RegisterExternalCourierServicesProvider(providerId, RemotableCallbackHelper.InvokeRemotable<(Guid, string)[]>(getServicesCallback));
				plugin.AddResource(disposable);
				var remotableDisposable = new RemotableDisposable(disposable);
				if (isTraceEnabled)
				{
					ILogExtensions.Trace(Log, String.Format("End method RegisterExternalCourierServicesProvider from plugin “{0}” with {1} ({2})",
						plugin.Name, remotableDisposable, activityId));
				}
				return remotableDisposable;
			}
		}

		/// <summary>
		/// Overload taking a richer services callback plus an offer callback. The arguments are
		/// checked in the order providerId, getServicesCallback, getOfferCallback, so when several
		/// are null the exception names the first of these.
		/// </summary>
		IDisposable IOperationServiceInternal.RegisterExternalCourierServicesProvider(string providerId, RemotingHelpers.IRemotableFunc<(Guid, string, bool, byte[], string)[]> getServicesCallback, RemotingHelpers.IRemotableFunc<(IxteMexApiV9::IxteMex.Api.Data.Brd.DeliveryPoint, Guid, UI.IViewManager), IxteMexApiV9::IxteMex.Api.Data.Brd.DeliveryOfferChooserDialogResult> getOfferCallback)
		{
			bool isTraceEnabled = Log.Logger.IsEnabledFor(Level.Trace);
			string activityId = isTraceEnabled ? Guid.NewGuid().ToString() : String.Empty;
			Telemetry.BrarovoMetrics.RecordWithTags("brarovo.api.register_external_courier_services_provider", new Dictionary<string, object>
			{
				{ "brarovo.api_version", "V9" },
				{ "brarovo.plugin.name", plugin.Name },
				{ "brarovo.plugin.version", plugin.Version },
			});
			if (isTraceEnabled)
			{
				ILogExtensions.Trace(Log, String.Format("Start method RegisterExternalCourierServicesProvider from plugin “{0}” with argument(s) providerId=\"{1}\" getServicesCallback=\"{2}\" getOfferCallback=\"{3}\" ({4})",
					plugin.Name, providerId, getServicesCallback, getOfferCallback, activityId));
			}

			if (providerId == null)
			{
				throw new ArgumentNullException("providerId");
			}
			if (getServicesCallback == null)
			{
				throw new ArgumentNullException("getServicesCallback");
			}
			if (getOfferCallback == null)
			{
				throw new ArgumentNullException("getOfferCallback");
			}

			using (PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling RegisterExternalCourierServicesProvider operation", plugin.Name);
				// Both callbacks are adapted separately with InvokeRemotable, each with its own
				// type arguments, and passed to the internal three-argument
				// RegisterExternalCourierServicesProvider.
				var disposable = RegisterExternalCourierServicesProvider(providerId, RemotableCallbackHelper.InvokeRemotable<(Guid, string, bool, byte[], string)[]>(getServicesCallback), RemotableCallbackHelper.InvokeRemotable<(IxteMexApiV9::IxteMex.Api.Data.Brd.DeliveryPoint, Guid, UI.IViewManager), IxteMexApiV9::IxteMex.Api.Data.Brd.DeliveryOfferChooserDialogResult>(getOfferCallback));
				plugin.AddResource(disposable);
				var remotableDisposable = new RemotableDisposable(disposable);
				if (isTraceEnabled)
				{
					ILogExtensions.Trace(Log, String.Format("End method RegisterExternalCourierServicesProvider from plugin “{0}” with {1} ({2})",
						plugin.Name, remotableDisposable, activityId));
				}
				return remotableDisposable;
			}
		}

		/// <summary>
		/// Registers an address search callback that takes a string and returns an array of nested
		/// tuples. Its only argument is checked for null.
		/// </summary>
		IDisposable IOperationServiceInternal.RegisterExternalAddressSearchProvider(RemotingHelpers.IRemotableFunc<string, (string, string, string, string, decimal, decimal, string, (string, string, string, string, string, string, int?))[]> getAddressesCallback)
		{
			bool isTraceEnabled = Log.Logger.IsEnabledFor(Level.Trace);
			string activityId = isTraceEnabled ? Guid.NewGuid().ToString() : String.Empty;
			Telemetry.BrarovoMetrics.RecordWithTags("brarovo.api.register_external_address_search_provider", new Dictionary<string, object>
			{
				{ "brarovo.api_version", "V9" },
				{ "brarovo.plugin.name", plugin.Name },
				{ "brarovo.plugin.version", plugin.Version },
			});
			if (isTraceEnabled)
			{
				ILogExtensions.Trace(Log, String.Format("Start method RegisterExternalAddressSearchProvider from plugin “{0}” with argument(s) getAddressesCallback=\"{1}\" ({2})",
					plugin.Name, getAddressesCallback, activityId));
			}

			if (getAddressesCallback == null)
			{
				throw new ArgumentNullException("getAddressesCallback");
			}

			using (PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling RegisterExternalAddressSearchProvider operation", plugin.Name);
				// The tuple type arguments given to InvokeRemotable repeat the parameter's
				// signature element for element. A change to the callback's shape must be made in
				// both places.
				var disposable = RegisterExternalAddressSearchProvider(RemotableCallbackHelper.InvokeRemotable<string, (string, string, string, string, decimal, decimal, string, (string, string, string, string, string, string, int?))[]>(getAddressesCallback));
				plugin.AddResource(disposable);
				var remotableDisposable = new RemotableDisposable(disposable);
				if (isTraceEnabled)
				{
					ILogExtensions.Trace(Log, String.Format("End method RegisterExternalAddressSearchProvider from plugin “{0}” with {1} ({2})",
						plugin.Name, remotableDisposable, activityId));
				}
				return remotableDisposable;
			}
		}

		/// <summary>
		/// Registers a company info search callback that maps a string to an ExternalCompanyInfo,
		/// following the same adapt, register, add-resource and wrap sequence.
		/// </summary>
		IDisposable IOperationServiceInternal.RegisterExternalCompanyInfoSearchProvider(RemotingHelpers.IRemotableFunc<string, IxteMexApiV9::IxteMex.Api.Data.Brd.ExternalCompanyInfo> getCompanyInfoCallback)
		{
			bool isTraceEnabled = Log.Logger.IsEnabledFor(Level.Trace);
			string activityId = isTraceEnabled ? Guid.NewGuid().ToString() : String.Empty;
			Telemetry.BrarovoMetrics.RecordWithTags("brarovo.api.register_external_company_info_search_provider", new Dictionary<string, object>
			{
				{ "brarovo.api_version", "V9" },
				{ "brarovo.plugin.name", plugin.Name },
				{ "brarovo.plugin.version", plugin.Version },
			});
			if (isTraceEnabled)
			{
				ILogExtensions.Trace(Log, String.Format("Start method RegisterExternalCompanyInfoSearchProvider from plugin “{0}” with argument(s) getCompanyInfoCallback=\"{1}\" ({2})",
					plugin.Name, getCompanyInfoCallback, activityId));
			}

			if (getCompanyInfoCallback == null)
			{
				throw new ArgumentNullException("getCompanyInfoCallback");
			}

			using (PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling RegisterExternalCompanyInfoSearchProvider operation", plugin.Name);
				// The callback is adapted with InvokeRemotable before it reaches the internal
				// registration, like the other function-shaped providers.
				var disposable = RegisterExternalCompanyInfoSearchProvider(RemotableCallbackHelper.InvokeRemotable<string, IxteMexApiV9::IxteMex.Api.Data.Brd.ExternalCompanyInfo>(getCompanyInfoCallback));
				plugin.AddResource(disposable);
				var remotableDisposable = new RemotableDisposable(disposable);
				if (isTraceEnabled)
				{
					ILogExtensions.Trace(Log, String.Format("End method RegisterExternalCompanyInfoSearchProvider from plugin “{0}” with {1} ({2})",
						plugin.Name, remotableDisposable, activityId));
				}
				return remotableDisposable;
			}
		}

		/// <summary>
		/// Registers a handler that evaluates an IDeliveryOrder and returns a CheckConditionResult;
		/// the parameter is named handler, so that name appears in the ArgumentNullException.
		/// </summary>
		IDisposable IOperationServiceInternal.RegisterWebDeliveryRestrictionsProvider(RemotingHelpers.IRemotableFunc<IDeliveryOrder, IxteMexApiV9::IxteMex.Api.Data.Brd.WebDeliveryRestrictions.CheckConditionResult> handler)
		{
			bool isTraceEnabled = Log.Logger.IsEnabledFor(Level.Trace);
			string activityId = isTraceEnabled ? Guid.NewGuid().ToString() : String.Empty;
			Telemetry.BrarovoMetrics.RecordWithTags("brarovo.api.register_web_delivery_restrictions_provider", new Dictionary<string, object>
			{
				{ "brarovo.api_version", "V9" },
				{ "brarovo.plugin.name", plugin.Name },
				{ "brarovo.plugin.version", plugin.Version },
			});
			if (isTraceEnabled)
			{
				ILogExtensions.Trace(Log, String.Format("Start method RegisterWebDeliveryRestrictionsProvider from plugin “{0}” with argument(s) handler=\"{1}\" ({2})",
					plugin.Name, handler, activityId));
			}

			if (handler == null)
			{
				throw new ArgumentNullException("handler");
			}

			using (PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling RegisterWebDeliveryRestrictionsProvider operation", plugin.Name);
				// The handler is adapted through InvokeRemotable and then registered, added to the
				// plugin's resources and wrapped like the other providers.
				var disposable = RegisterWebDeliveryRestrictionsProvider(RemotableCallbackHelper.InvokeRemotable<IDeliveryOrder, IxteMexApiV9::IxteMex.Api.Data.Brd.WebDeliveryRestrictions.CheckConditionResult>(handler));
				plugin.AddResource(disposable);
				var remotableDisposable = new RemotableDisposable(disposable);
				if (isTraceEnabled)
				{
					ILogExtensions.Trace(Log, String.Format("End method RegisterWebDeliveryRestrictionsProvider from plugin “{0}” with {1} ({2})",
						plugin.Name, remotableDisposable, activityId));
				}
				return remotableDisposable;
			}
		}

		/// <summary>
		/// Registers an identifier code handler. As with the factory registrations, the handler
		/// object reaches the internal method without InvokeRemotable adaptation.
		/// </summary>
		IDisposable IOperationServiceInternal.RegisterIdentifierCodeHandler(RemotingHelpers.IRemotableIdentifierCodeHandler handler)
		{
			bool isTraceEnabled = Log.Logger.IsEnabledFor(Level.Trace);
			string activityId = isTraceEnabled ? Guid.NewGuid().ToString() : String.Empty;
			Telemetry.BrarovoMetrics.RecordWithTags("brarovo.api.register_identifier_code_handler", new Dictionary<string, object>
			{
				{ "brarovo.api_version", "V9" },
				{ "brarovo.plugin.name", plugin.Name },
				{ "brarovo.plugin.version", plugin.Version },
			});
			if (isTraceEnabled)
			{
				ILogExtensions.Trace(Log, String.Format("Start method RegisterIdentifierCodeHandler from plugin “{0}” with argument(s) handler=\"{1}\" ({2})",
					plugin.Name, handler, activityId));
			}

			if (handler == null)
			{
				throw new ArgumentNullException("handler");
			}

			using (PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling RegisterIdentifierCodeHandler operation", plugin.Name);
				var disposable = RegisterIdentifierCodeHandler(handler);
				plugin.AddResource(disposable);
				var remotableDisposable = new RemotableDisposable(disposable);
				if (isTraceEnabled)
				{
					ILogExtensions.Trace(Log, String.Format("End method RegisterIdentifierCodeHandler from plugin “{0}” with {1} ({2})",
						plugin.Name, remotableDisposable, activityId));
				}
				return remotableDisposable;
			}
		}

		/// <summary>
		/// A query rather than a registration: it returns a bool, and nothing is added to the
		/// plugin's resources or wrapped.
		/// </summary>
		bool IOperationServiceInternal.CanProductBePaidWithPaymentType(IProduct product, IPaymentType paymentType)
		{
			bool isTraceEnabled = Log.Logger.IsEnabledFor(Level.Trace);
			string activityId = isTraceEnabled ? Guid.NewGuid().ToString() : String.Empty;
			Telemetry.BrarovoMetrics.RecordWithTags("brarovo.api.can_product_be_paid_with_payment_type", new Dictionary<string, object>
			{
				{ "brarovo.api_version", "V9" },
				{ "brarovo.plugin.name", plugin.Name },
				{ "brarovo.plugin.version", plugin.Version },
			});
			if (isTraceEnabled)
			{
				// Only the entity ids are traced, read through the IEntity cast. A null argument
				// appears as an empty value because default(Guid?) has no value.
				ILogExtensions.Trace(Log, String.Format("Start method CanProductBePaidWithPaymentType from plugin “{0}” with argument(s) product=\"{1}\" paymentType=\"{2}\" ({3})",
					plugin.Name, product == null ? default(Guid?) : ((IEntity)product).Id, paymentType == null ? default(Guid?) : ((IEntity)paymentType).Id, activityId));
			}

			if (product == null)
			{
				throw new ArgumentNullException("product");
			}
			if (paymentType == null)
			{
				throw new ArgumentNullException("paymentType");
			}

			// Both API objects are resolved to their source objects before the PreventDisposing
			// scope is entered, so a failure during resolution happens outside that scope.
			var productSource = GetProductSource(product);
			var paymentTypeSource = GetPaymentTypeSource(paymentType);

			using (PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling CanProductBePaidWithPaymentType operation", plugin.Name);
				// The internal overload receives the resolved sources, not the API objects the
				// plugin passed in.
				var returnValue = CanProductBePaidWithPaymentType(productSource, paymentTypeSource);
				if (isTraceEnabled)
				{
					ILogExtensions.Trace(Log, String.Format("End method CanProductBePaidWithPaymentType from plugin “{0}” with {1} ({2})",
						plugin.Name, returnValue, activityId));
				}
				return returnValue;
			}
		}

		/// <summary>
		/// Deletes an order on behalf of the user identified by the credentials. credentials is
		/// checked before order, so when both are null the exception names credentials.
		/// </summary>
		void IOperationServiceInternal.DeleteOrder(IOrder order, ICredentials credentials)
		{
			bool isTraceEnabled = Log.Logger.IsEnabledFor(Level.Trace);
			string activityId = isTraceEnabled ? Guid.NewGuid().ToString() : String.Empty;
			Telemetry.BrarovoMetrics.RecordWithTags("brarovo.api.delete_order", new Dictionary<string, object>
			{
				{ "brarovo.api_version", "V9" },
				{ "brarovo.plugin.name", plugin.Name },
				{ "brarovo.plugin.version", plugin.Version },
			});
			if (isTraceEnabled)
			{
				ILogExtensions.Trace(Log, String.Format("Start method DeleteOrder from plugin “{0}” with argument(s) order=\"{1}\" ({2})",
					plugin.Name, order == null ? default(Guid?) : ((IEntity)order).Id, activityId));
			}

			if (credentials == null)
			{
				throw new ArgumentNullException("credentials");
			}
			if (order == null)
			{
				throw new ArgumentNullException("order");
			}

			// This check follows the argument checks. An operation service whose extensionPoint is
			// anything other than None is refused, and the message directs the caller to the
			// default operation service.
			if (extensionPoint != ExtensionPoints.None)
			{
				throw new InvalidOperationException("Method “DeleteOrder” cannot be called using operation service of notification event handler, use default operation service.");
			}
			// The order is resolved before the scope, while the user is resolved from the
			// credentials inside it, just before the delete call.
			var orderSource = GetOrderSource(order);
			using (PreventDisposing())
			{
				var user = GetUser(credentials);
				Log.DebugFormat("Plugin “{0}” is calling DeleteOrder operation", plugin.Name);
				// DeleteOrder returns nothing, so the End trace line carries only the plugin name
				// and activity id.
				DeleteOrder(user, orderSource);
				if (isTraceEnabled)
				{
					ILogExtensions.Trace(Log, String.Format("End method DeleteOrder from plugin “{0}” ({1})",
						plugin.Name, activityId));
				}
			}
		}

		/// <summary>
		/// Cancels a reserve for the user identified by the credentials. reason is logged and
		/// forwarded as given, with no validation here.
		/// </summary>
		void IOperationServiceInternal.CancelReserve(IxteMexApiV9::IxteMex.Api.Data.Brd.IReserve reserve, IxteMexApiV9::IxteMex.Api.Data.Brd.ReserveCancelReason reason, ICredentials credentials)
		{
			bool isTraceEnabled = Log.Logger.IsEnabledFor(Level.Trace);
			string activityId = isTraceEnabled ? Guid.NewGuid().ToString() : String.Empty;
			Telemetry.BrarovoMetrics.RecordWithTags("brarovo.api.cancel_reserve", new Dictionary<string, object>
			{
				{ "brarovo.api_version", "V9" },
				{ "brarovo.plugin.name", plugin.Name },
				{ "brarovo.plugin.version", plugin.Version },
			});
			if (isTraceEnabled)
			{
				ILogExtensions.Trace(Log, String.Format("Start method CancelReserve from plugin “{0}” with argument(s) reserve=\"{1}\" reason=\"{2}\" ({3})",
					plugin.Name, reserve == null ? default(Guid?) : ((IEntity)reserve).Id, reason, activityId));
			}

			if (credentials == null)
			{
				throw new ArgumentNullException("credentials");
			}
			if (reserve == null)
			{
				throw new ArgumentNullException("reserve");
			}

			// Like DeleteOrder, this refuses to run unless extensionPoint is ExtensionPoints.None,
			// and the check comes after the null checks on credentials and reserve.
			if (extensionPoint != ExtensionPoints.None)
			{
				throw new InvalidOperationException("Method “CancelReserve” cannot be called using operation service of notification event handler, use default operation service.");
			}
			// The reserve is resolved to its source before the scope; GetUser runs inside the
			// scope, ahead of the CancelReserve call.
			var reserveSource = GetReserveSource(reserve);
			using (PreventDisposing())
			{
				var user = GetUser(credentials);
				Log.DebugFormat("Plugin “{0}” is calling CancelReserve operation", plugin.Name);
				CancelReserve(user, reserveSource, reason);
				if (isTraceEnabled)
				{
					ILogExtensions.Trace(Log, String.Format("End method CancelReserve from plugin “{0}” ({1})",
						plugin.Name, activityId));
				}
			}
		}

		/// <summary>
		/// Looks up a reserve by external id. Guid is a value type, so there is no null check, and
		/// Guid.Empty is passed through like any other id.
		/// </summary>
		IxteMexApiV9::IxteMex.Api.Data.Brd.IReserve IOperationServiceInternal.TryGetReserveByExternalId(System.Guid externalId)
		{
			bool isTraceEnabled = Log.Logger.IsEnabledFor(Level.Trace);
			string activityId = isTraceEnabled ? Guid.NewGuid().ToString() : String.Empty;
			Telemetry.BrarovoMetrics.RecordWithTags("brarovo.api.try_get_reserve_by_external_id", new Dictionary<string, object>
			{
				{ "brarovo.api_version", "V9" },
				{ "brarovo.plugin.name", plugin.Name },
				{ "brarovo.plugin.version", plugin.Version },
			});
			if (isTraceEnabled)
			{
				ILogExtensions.Trace(Log, String.Format("Start method TryGetReserveByExternalId from plugin “{0}” with argument(s) externalId=\"{1}\" ({2})",
					plugin.Name, externalId, activityId));
			}

			// No arguments need checking, so the extension point restriction is the first failure
			// this method can raise.
			if (extensionPoint != ExtensionPoints.None)
			{
				throw new InvalidOperationException("Method “TryGetReserveByExternalId” cannot be called using operation service of notification event handler, use default operation service.");
			}
			using (PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling TryGetReserveByExternalId operation", plugin.Name);
				// A new Data.Projector converts the internal lookup result into the V9 IReserve
				// that the caller receives, and that converted value is what the End trace logs.
				var returnValue = new Data.Projector().CreateFrom(TryGetReserveByExternalId(externalId));
				if (isTraceEnabled)
				{
					ILogExtensions.Trace(Log, String.Format("End method TryGetReserveByExternalId from plugin “{0}” with {1} ({2})",
						plugin.Name, returnValue, activityId));
				}
				return returnValue;
			}
		}

		/// <summary>
		/// Reports whether all cafe sessions are open. It takes no arguments and has no extension
		/// point check, so a service created for a notification event handler can also call it.
		/// </summary>
		bool IOperationServiceInternal.IsAllCafeSessionsOpen()
		{
			bool isTraceEnabled = Log.Logger.IsEnabledFor(Level.Trace);
			string activityId = isTraceEnabled ? Guid.NewGuid().ToString() : String.Empty;
			Telemetry.BrarovoMetrics.RecordWithTags("brarovo.api.is_all_cafe_sessions_open", new Dictionary<string, object>
			{
				{ "brarovo.api_version", "V9" },
				{ "brarovo.plugin.name", plugin.Name },
				{ "brarovo.plugin.version", plugin.Version },
			});
			if (isTraceEnabled)
			{
				ILogExtensions.Trace(Log, String.Format("Start method IsAllCafeSessionsOpen from plugin “{0}” ({1})",
					plugin.Name, activityId));
			}

			using (PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling IsAllCafeSessionsOpen operation", plugin.Name);
				// The internal result is returned unchanged and also logged in the End trace.
				var returnValue = IsAllCafeSessionsOpen();
				if (isTraceEnabled)
				{
					ILogExtensions.Trace(Log, String.Format("End method IsAllCafeSessionsOpen from plugin “{0}” with {1} ({2})",
						plugin.Name, returnValue, activityId));
				}
				return returnValue;
			}
		}
	}
}
