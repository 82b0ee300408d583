/*
 * Explicit V8 implementations of IOperationServiceInternal that adapt plugin calls to same-named
 * internal methods of OperationServiceInternal. Each call follows the same path. It writes a start
 * trace, validates its arguments and converts API objects to internal sources. It then enters a
 * PreventDisposing scope, records a metric tagged with the API version and the plugin's name and
 * version, calls the internal method and converts or wraps the result. Registration calls give the
 * returned disposable to the plugin through AddResource and also return it to the caller wrapped
 * in a RemotableDisposable. Several calls that act on orders or reserves consult the shared
 * extensionPoint field and run only on the default operation service.
 */
extern alias IxteMexApiV8;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Permissions;
using log4net;
using Brarovo.CashServer.Services.Data;
using Brarovo.CrossPlatformUtils;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Log;
using Brarovo.Framework.Security;
using IxteMexApiV8::IxteMex.Api.Data.Assortment;
using IxteMexApiV8::IxteMex.Api.Data.Brd;
using IxteMexApiV8::IxteMex.Api.Data.Common;
using IxteMexApiV8::IxteMex.Api.Data.Orders;
using IxteMexApiV8::IxteMex.Api.Data.Payments;
using IxteMexApiV8::IxteMex.Api.Data.Security;
using IxteMexApiV8::IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using IxteMexApiV8::IxteMex.Api.Extensions;
using IxteMexApiV8::IxteMex.Api.RemotingHelpers;
using Brarovo.Telemetry;
using IxteMex.Api.V8.Data;
using IxteMexApiV8::IxteMex.Api.Data.PreliminaryOrders;

using IxteMex.Api.V8.Helpers;
namespace IxteMex.Api.V8
{
	using IxteMexApiV8::IxteMex.Api;
	// NOTE this class should only consists of adapting antilayer code (converting and copying transfer objects to and from front-end classes)
	// and calls to front-end and other services
	internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal
	{
		#region IOperationServiceInternal Members

		/// <summary>
		/// Registers a payment processor. This is the only registration here gated by licensing.
		/// The null check runs before the license check, so a null processor raises
		/// ArgumentNullException even for an unlicensed plugin. Both checks run before the
		/// PreventDisposing scope, so a rejected call records no metric.
		/// </summary>
		IDisposable IOperationServiceInternal.RegisterPaymentSystem(
				RemotablePaymentProcessor paymentProcessor,
				bool canProcessPaymentReturnWithoutOrder,
				FiscalPaymentTypeGroup fiscalPaymentTypeGroup)
		{
			// A fresh Guid tags both the start and end trace lines so they can be matched in the
			// log. A call that throws leaves only its start line.
			var tookId = Guid.NewGuid();
			Log.Trace($"Start method RegisterPaymentSystem from plugin “{plugin.Name}” with argument(s) paymentProcessor=\"{paymentProcessor}\" canProcessPaymentReturnWithoutOrder=\"{canProcessPaymentReturnWithoutOrder}\" fiscalPaymentTypeGroup=\"{fiscalPaymentTypeGroup}\" ({tookId})");

			if (paymentProcessor == null)
			{
				throw new ArgumentNullException("paymentProcessor");
			}

			// AllowedOperations is a flag set. The AND keeps only the PaymentProcessing bit, so a
			// result of 0 means that bit is absent and the call is refused, whatever other bits
			// are set.
			if ((plugin.AllowedOperations & IxteMex.Api.Licensing.LicensableOperations.PaymentProcessing) == 0)
			{
				throw new LicenseRestrictionException("Method “RegisterPaymentSystem” isn't licensed.");
			}

			using (PreventDisposing())
			{
				// The metric is recorded only after validation has passed, so counts reflect
				// accepted calls, including any that later fail inside the internal method.
				BrarovoMetrics.RecordWithTags("RegisterPaymentSystem",
                    new Dictionary<string, object>{
                        {"ApiVersion", "V8"},
						{"Plugin.name", plugin.Name},
						{"Plugin.version", plugin.Version}});

				Log.DebugFormat("Plugin “{0}” is calling RegisterPaymentSystem operation", plugin.Name);

				var disposeProcessor = RegisterPaymentSystem(paymentProcessor, canProcessPaymentReturnWithoutOrder, fiscalPaymentTypeGroup);
				// The same disposable is kept by the plugin as a resource and returned to the
				// caller, so the registration is tied to the plugin's lifetime as well as to the
				// caller's handle.
				plugin.AddResource(disposeProcessor);

				// The internal disposable is wrapped in RemotableDisposable rather than returned
				// directly, so the caller receives it through this remotable wrapper.
				var remotableDisposable = new RemotableDisposable(disposeProcessor);
				Log.Trace($"End method RegisterPaymentSystem from plugin “{plugin.Name}” with {remotableDisposable} ({tookId})");
				return remotableDisposable;
			}
		}

		/// <summary>
		/// Registers a cash register factory following the same path as payment registration, with
		/// no licensing check.
		/// </summary>
		IDisposable IOperationServiceInternal.RegisterCashRegisterFactory(RemotableCashRegisterFactory cashRegisterFactory)
		{
			var tookId = Guid.NewGuid();
			Log.Trace($"Start method RegisterCashRegisterFactory from plugin “{plugin.Name}” with argument(s) cashRegisterFactory=\"{cashRegisterFactory}\" ({tookId})");

			if (cashRegisterFactory == null)
			{
				throw new ArgumentNullException("cashRegisterFactory");
			}

			using (PreventDisposing())
			{
				BrarovoMetrics.RecordWithTags("RegisterCashRegisterFactory",
                    new Dictionary<string, object>{
                        {"ApiVersion", "V8"},
						{"Plugin.name", plugin.Name},
						{"Plugin.version", plugin.Version}});

				Log.DebugFormat("Plugin “{0}” is calling RegisterCashRegisterFactory operation", plugin.Name);

				// The internal registration's disposable is stored on the plugin and also wrapped
				// for the caller, as with payment processors.
				var disposeFactory = RegisterCashRegisterFactory(cashRegisterFactory);
				plugin.AddResource(disposeFactory);

				var remotableDisposable = new RemotableDisposable(disposeFactory);
				Log.Trace($"End method RegisterCashRegisterFactory from plugin “{plugin.Name}” with {remotableDisposable} ({tookId})");
				return remotableDisposable;
			}
		}

		/// <summary>
		/// Registers a scale factory. Only null is rejected, and there is no licensing or extension
		/// point check.
		/// </summary>
		IDisposable IOperationServiceInternal.RegisterScaleFactory(RemotableScaleFactory scaleFactory)
		{
			var tookId = Guid.NewGuid();
			Log.Trace($"Start method RegisterScaleFactory from plugin “{plugin.Name}” with argument(s) scaleFactory=\"{scaleFactory}\" ({tookId})");

			if (scaleFactory == null)
			{
				throw new ArgumentNullException("scaleFactory");
			}

			using (PreventDisposing())
			{
				BrarovoMetrics.RecordWithTags("RegisterScaleFactory",
                    new Dictionary<string, object>{
                        {"ApiVersion", "V8"},
						{"Plugin.name", plugin.Name},
						{"Plugin.version", plugin.Version}});
				Log.DebugFormat("Plugin “{0}” is calling RegisterScaleFactory operation", plugin.Name);

				var disposeFactory = RegisterScaleFactory(scaleFactory);
				plugin.AddResource(disposeFactory);

				var remotableDisposable = new RemotableDisposable(disposeFactory);
				Log.Trace($"End method RegisterScaleFactory from plugin “{plugin.Name}” with {remotableDisposable} ({tookId})");
				return remotableDisposable;
			}
		}

		/// <summary>
		/// Registers a cheque task processor with the same null check, resource tracking and
		/// remotable wrapping as the other registrations.
		/// </summary>
		IDisposable IOperationServiceInternal.RegisterChequeTaskProcessor(RemotableChequeTaskProcessor chequeTaskProcessor)
		{
			var tookId = Guid.NewGuid();
			Log.Trace($"Start method RegisterChequeTaskProcessor from plugin “{plugin.Name}” with argument(s) chequeTaskProcessor=\"{chequeTaskProcessor}\" ({tookId})");

			if (chequeTaskProcessor == null)
			{
				throw new ArgumentNullException("chequeTaskProcessor");
			}

			using (PreventDisposing())
			{
				BrarovoMetrics.RecordWithTags("RegisterChequeTaskProcessor",
                    new Dictionary<string, object>{
                        {"ApiVersion", "V8"},
						{"Plugin.name", plugin.Name},
						{"Plugin.version", plugin.Version}});
				Log.DebugFormat("Plugin “{0}” is calling RegisterChequeTaskProcessor operation", plugin.Name);

				var disposeProcessor = RegisterChequeTaskProcessor(chequeTaskProcessor);
				plugin.AddResource(disposeProcessor);

				var remotableDisposable = new RemotableDisposable(disposeProcessor);
				Log.Trace($"End method RegisterChequeTaskProcessor from plugin “{plugin.Name}” with {remotableDisposable} ({tookId})");
				return remotableDisposable;
			}
		}

		/// <summary>
		/// Registers a courier services provider under a plugin-supplied id. Both arguments must be
		/// non-null. An empty providerId passes this method unchecked.
		/// </summary>
		IDisposable IOperationServiceInternal.RegisterExternalCourierServicesProvider(
			string providerId,
			RemotableFunc<(Guid serviceId, string serviceName)[]> getServicesCallback)
		{
			var tookId = Guid.NewGuid();
			Log.Trace($"Start method RegisterExternalCourierServicesProvider from plugin “{plugin.Name}” with argument(s) providerId=\"{providerId}\" " +
				$"getServicesCallback=\"{getServicesCallback}\" ({tookId})");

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
				BrarovoMetrics.RecordWithTags("RegisterExternalCourierServicesProvider",
					new Dictionary<string, object>{
						{"ApiVersion", "V8"},
						{"Plugin.name", plugin.Name},
						{"Plugin.version", plugin.Version}});
				Log.DebugFormat("Plugin “{0}” is calling RegisterExternalCourierServicesProvider operation", plugin.Name);

				// The internal method receives the callback passed through InvokeRemotable, not
				// the RemotableFunc itself. The services array is produced by the plugin's
				// callback, not by this method.
				var disposeProvider = RegisterExternalCourierServicesProvider(providerId, getServicesCallback.InvokeRemotable());
				plugin.AddResource(disposeProvider);

				var remotableDisposable = new RemotableDisposable(disposeProvider);
				Log.Trace($"End method RegisterExternalCourierServicesProvider from plugin “{plugin.Name}” with {remotableDisposable} ({tookId})");
				return remotableDisposable;
			}
		}

		/// <summary>
		/// Registers an address search callback that maps a query string to an array of address
		/// tuples. The null check is the only validation here.
		/// </summary>
		IDisposable IOperationServiceInternal.RegisterExternalAddressSearchProvider(
			RemotableFunc<string, (string countryId, string cityId, string streetId, string houseNumber, decimal latitude, decimal longitude, string entityName,
				  (string entityId, string entityType, string houseId, string levelId))[]> getAddressesCallback)
		{
			var tookId = Guid.NewGuid();
			Log.Trace($"Start method RegisterExternalAddressSearchProvider from plugin “{plugin.Name}” with argument(s) getAddressesCallback=\"{getAddressesCallback}\" ({tookId})");

			if (getAddressesCallback == null)
			{
				throw new ArgumentNullException("getAddressesCallback");
			}

			using (PreventDisposing())
			{
				BrarovoMetrics.RecordWithTags("RegisterExternalAddressSearchProvider",
					new Dictionary<string, object>{
						{"ApiVersion", "V8"},
						{"Plugin.name", plugin.Name},
						{"Plugin.version", plugin.Version}});
				Log.DebugFormat("Plugin “{0}” is calling RegisterExternalAddressSearchProvider operation", plugin.Name);

				// As with the courier provider, the callback is passed through InvokeRemotable
				// before registration, and the resulting disposable is tracked on the plugin.
				var disposeProvider = RegisterExternalAddressSearchProvider(getAddressesCallback.InvokeRemotable());
				plugin.AddResource(disposeProvider);

				var remotableDisposable = new RemotableDisposable(disposeProvider);
				Log.Trace($"End method RegisterExternalAddressSearchProvider from plugin “{plugin.Name}” with {remotableDisposable} ({tookId})");
				return remotableDisposable;
			}
		}

		/// <summary>
		/// Registers a company info lookup that maps a string to an ExternalCompanyInfo. It follows
		/// the same registration path as the address search provider.
		/// </summary>
		IDisposable IOperationServiceInternal.RegisterExternalCompanyInfoSearchProvider(RemotableFunc<string, IxteMexApiV8::IxteMex.Api.Data.Brd.ExternalCompanyInfo> getCompanyInfoCallback)
		{
			var tookId = Guid.NewGuid();
			Log.Trace($"Start method RegisterExternalCompanyInfoSearchProvider from plugin “{plugin.Name}” with argument(s) getCompanyInfoCallback=\"{getCompanyInfoCallback}\" ({tookId})");

			if (getCompanyInfoCallback == null)
			{
				throw new ArgumentNullException("getCompanyInfoCallback");
			}

			using (PreventDisposing())
			{
				BrarovoMetrics.RecordWithTags("RegisterExternalCompanyInfoSearchProvider",
					new Dictionary<string, object>{
						{"ApiVersion", "V8"},
						{"Plugin.name", plugin.Name},
						{"Plugin.version", plugin.Version}});
				Log.DebugFormat("Plugin “{0}” is calling RegisterExternalCompanyInfoSearchProvider operation", plugin.Name);

				var disposeProvider = RegisterExternalCompanyInfoSearchProvider(getCompanyInfoCallback.InvokeRemotable());
				plugin.AddResource(disposeProvider);

				var remotableDisposable = new RemotableDisposable(disposeProvider);
				Log.Trace($"End method RegisterExternalCompanyInfoSearchProvider from plugin “{plugin.Name}” with {remotableDisposable} ({tookId})");
				return remotableDisposable;
			}
		}

		/// <summary>
		/// Read-only query with no extension point guard, so it can also be called from
		/// notification handler services. It writes trace lines only, with no debug log.
		/// </summary>
		bool IOperationServiceInternal.CanProductBePaidWithPaymentType(IxteMexApiV8::IxteMex.Api.Data.Assortment.IProduct product, IxteMexApiV8::IxteMex.Api.Data.Payments.IPaymentType paymentType)
		{
			var tookId = Guid.NewGuid();
			// The start trace logs only the ids, using null-conditional access so logging cannot
			// throw before the null checks below.
			Log.Trace($"Start method CanProductBePaidWithPaymentType from plugin “{plugin.Name}” with argument(s) product=\"{product?.Id}\" paymentType=\"{paymentType?.Id}\" ({tookId})");

			if (product == null)
			{
				throw new ArgumentNullException("product");
			}

			if (paymentType == null)
			{
				throw new ArgumentNullException("paymentType");
			}

			// Both conversions run before the PreventDisposing scope, so a conversion failure
			// surfaces before any metric is recorded.
			var productSource  = GetProductSource (product);
			var paymentTypeSource = GetPaymentTypeSource(paymentType);

			using (PreventDisposing())
			{
				BrarovoMetrics.RecordWithTags("CanProductBePaidWithPaymentType",
					new Dictionary<string, object>{
						{"ApiVersion", "V8"},
						{"Plugin.name", plugin.Name},
						{"Plugin.version", plugin.Version}});
				var result = CanProductBePaidWithPaymentType(productSource, paymentTypeSource);
				Log.Trace($"End method CanProductBePaidWithPaymentType from plugin “{plugin.Name}” with {result} ({tookId})");
				return result;
			}
		}

		/// <summary>
		/// Deletes an order on behalf of the user identified by credentials. Credentials are
		/// checked first, so if both arguments are null the exception names credentials.
		/// </summary>
		void IOperationServiceInternal.DeleteOrder(IOrder order, ICredentials credentials)
		{
			var tookId = Guid.NewGuid();
			Log.Trace($"Start method DeleteOrder from plugin “{plugin.Name}” with argument(s) order=\"{order?.Id}\" ({tookId})");

			if (credentials == null)
			{
				throw new ArgumentNullException("credentials");
			}

			if (order == null)
			{
				throw new ArgumentNullException("order");
			}

			// Only the default operation service, whose extensionPoint is None, may delete orders.
			// A service given to a notification event handler carries another value and is refused
			// here.
			if (extensionPoint != ExtensionPoints.None)
			{
				throw new InvalidOperationException(String.Format("Method “DeleteOrder” cannot be called using operation service of notification event handler, use default operation service.", extensionPoint));
			}

			// The order is converted outside the scope, while the user is resolved inside it after
			// the metric. A failing credential lookup therefore still counts in the metric.
			var orderSource = GetOrderSource(order);

			using(PreventDisposing())
			{
				BrarovoMetrics.RecordWithTags("DeleteOrder",
					new Dictionary<string, object>{
						{"ApiVersion", "V8"},
						{"Plugin.name", plugin.Name},
						{"Plugin.version", plugin.Version}});
				var userSource = GetUser(credentials);

				Log.DebugFormat("Plugin “{0}” is calling DeleteOrder operation", plugin.Name);
				DeleteOrder(userSource, orderSource);
				Log.Trace($"End method DeleteOrder from plugin “{plugin.Name}” ({tookId})");
			}
		}

		/// <summary>
		/// Cancels a reserve under the given credentials, following DeleteOrder's order of checks.
		/// The reason is passed through without validation.
		/// </summary>
		void IOperationServiceInternal.CancelReserve(
			IxteMexApiV8::IxteMex.Api.Data.Brd.IReserve reserve,
			ReserveCancelReason reason,
			ICredentials credentials)
		{
			var tookId = Guid.NewGuid();
			Log.Trace($"Start method CancelReserve from plugin “{plugin.Name}” with argument(s) reserve=\"{reserve?.Id}\" reason=\"{reason}\" ({tookId})");

			if (credentials == null)
			{
				throw new ArgumentNullException("credentials");
			}

			if (reserve == null)
			{
				throw new ArgumentNullException("reserve");
			}

			// The same restriction as DeleteOrder: cancelling a reserve is refused from any
			// service whose extensionPoint is not None.
			if (extensionPoint != ExtensionPoints.None)
			{
				throw new InvalidOperationException(String.Format("Method “CancelReserve” cannot be called using operation service of notification event handler, use default operation service.", extensionPoint));
			}

			var reserveSource = GetReserveSource(reserve);

			using (PreventDisposing())
			{
				BrarovoMetrics.RecordWithTags("CancelReserve",
					new Dictionary<string, object>{
						{"ApiVersion", "V8"},
						{"Plugin.name", plugin.Name},
						{"Plugin.version", plugin.Version}});
				var userSource = GetUser(credentials);

				Log.DebugFormat("Plugin “{0}” is calling CancelReserve operation", plugin.Name);
				CancelReserve(userSource, reserveSource, reason);
				Log.Trace($"End method CancelReserve from plugin “{plugin.Name}” ({tookId})");
			}
		}

		/// <summary>
		/// Looks up a reserve by its external Guid and projects the internal result to the API
		/// interface. Unlike the preliminary order lookups below, it is limited to the default
		/// operation service.
		/// </summary>
		IxteMexApiV8::IxteMex.Api.Data.Brd.IReserve IOperationServiceInternal.TryGetReserveByExternalId(Guid externalId)
		{
			var tookId = Guid.NewGuid();
			Log.Trace($"Start method TryGetReserveByExternalId from plugin “{plugin.Name}” with argument(s) externalId=\"{externalId}\" ({tookId})");

			if (extensionPoint != ExtensionPoints.None)
			{
				throw new InvalidOperationException(String.Format("Method “TryGetReserveByExternalId” cannot be called using operation service of notification event handler, use default operation service.", extensionPoint));
			}

			using (PreventDisposing())
			{
				BrarovoMetrics.RecordWithTags("TryGetReserveByExternalId",
					new Dictionary<string, object>{
						{"ApiVersion", "V8"},
						{"Plugin.name", plugin.Name},
						{"Plugin.version", plugin.Version}});
				// A new Projector is created for this single conversion. The projected value is
				// both logged and returned.
				var result = new Projector().CreateFrom(TryGetReserveByExternalId(externalId));
				Log.Trace($"End method TryGetReserveByExternalId from plugin “{plugin.Name}” with {result} ({tookId})");
				return result;
			}
		}

		/// <summary>
		/// Parameterless status query that needs no conversion. It only adds tracing and a metric
		/// around the internal call.
		/// </summary>
		bool IOperationServiceInternal.IsAllCafeSessionsOpen()
		{
			var tookId = Guid.NewGuid();
			Log.Trace($"Start method IsAllCafeSessionsOpen from plugin “{plugin.Name}” ({tookId})");

			using (PreventDisposing())
			{
				BrarovoMetrics.RecordWithTags("IsAllCafeSessionsOpen",
					new Dictionary<string, object>{
						{"ApiVersion", "V8"},
						{"Plugin.name", plugin.Name},
						{"Plugin.version", plugin.Version}});
				var result = IsAllCafeSessionsOpen();
				Log.Trace($"End method IsAllCafeSessionsOpen from plugin “{plugin.Name}” with {result} ({tookId})");
				return result;

			}
		}

		/// <summary>
		/// Companion query to IsAllCafeSessionsOpen, wrapped in the same way.
		/// </summary>
		bool IOperationServiceInternal.IsAllCafeSessionsClosed()
		{
			var tookId = Guid.NewGuid();
			Log.Trace($"Start method IsAllCafeSessionsClosed from plugin “{plugin.Name}” ({tookId})");

			using (PreventDisposing())
			{
				BrarovoMetrics.RecordWithTags("IsAllCafeSessionsClosed",
					new Dictionary<string, object>{
						{"ApiVersion", "V8"},
						{"Plugin.name", plugin.Name},
						{"Plugin.version", plugin.Version}});
				var result = IsAllCafeSessionsClosed();
				Log.Trace($"End method IsAllCafeSessionsClosed from plugin “{plugin.Name}” with {result} ({tookId})");
				return result;

			}
		}

		/// <summary>
		/// Reports the internal configuration flag unchanged, wrapped in tracing and a metric.
		/// </summary>
		bool IOperationServiceInternal.IsMultiCashRegisterConfiguration()
		{
			var tookId = Guid.NewGuid();
			Log.Trace($"Start method IsMultiCashRegisterConfiguration from plugin “{plugin.Name}” ({tookId})");

			using (PreventDisposing())
			{
				BrarovoMetrics.RecordWithTags("IsMultiCashRegisterConfiguration",
					new Dictionary<string, object>{
						{"ApiVersion", "V8"},
						{"Plugin.name", plugin.Name},
						{"Plugin.version", plugin.Version}});
				var result = IsMultiCashRegisterConfiguration();
				Log.Trace($"End method IsMultiCashRegisterConfiguration from plugin “{plugin.Name}” with {result} ({tookId})");
				return result;
			}
		}

		/// <summary>
		/// Returns the internal grouping of the order's cooking items directly, without projection.
		/// The end trace therefore prints the list object rather than its contents.
		/// </summary>
		IReadOnlyList<IReadOnlyList<IOrderCookingItem>> IOperationServiceInternal.GetOrderItemProductGroups(IOrder order)
		{
			var tookId = Guid.NewGuid();
			Log.Trace($"Start method GetOrderItemProductGroups from plugin “{plugin.Name}” with argument(s) order=\"{order?.Id}\" ({tookId})");

			if (order == null)
			{
				throw new ArgumentNullException("order");
			}

			// Order conversion happens before the scope, as in the other order-based calls.
			var orderSource = GetOrderSource(order);

			using (PreventDisposing())
			{
				BrarovoMetrics.RecordWithTags("GetOrderItemProductGroups",
					new Dictionary<string, object>{
						{"ApiVersion", "V8"},
						{"Plugin.name", plugin.Name},
						{"Plugin.version", plugin.Version}});
				var result = GetOrderItemProductGroups(orderSource);
				Log.Trace($"End method GetOrderItemProductGroups from plugin “{plugin.Name}” with {result} ({tookId})");
				return result;
			}
		}

		/// <summary>
		/// Lists all preliminary orders projected to the API type. There is no extension point
		/// guard, so notification handler services may call it too.
		/// </summary>
		IReadOnlyList<IPreliminaryOrder> IOperationServiceInternal.GetPreliminaryOrders()
		{
			var tookId = Guid.NewGuid();
			Log.Trace($"Start method GetPreliminaryOrders from plugin “{plugin.Name}” ({tookId})");

			using (PreventDisposing())
			{
				BrarovoMetrics.RecordWithTags("GetPreliminaryOrders",
					new Dictionary<string, object>{
						{"ApiVersion", "V8"},
						{"Plugin.name", plugin.Name},
						{"Plugin.version", plugin.Version}});
				var projector = new Projector();
				// ToList forces every projection to run inside the PreventDisposing scope. A
				// deferred Select would run only when the caller enumerates it, after the scope
				// has ended. One Projector instance is shared across all elements.
				var result = GetPreliminaryOrders().Select(e => projector.CreateFrom(e)).ToList();
				// Only the item count is traced, not each order.
				Log.Trace($"End method GetPreliminaryOrders from plugin “{plugin.Name}” with {result.Count} items ({tookId})");
				return result;
			}
		}

		/// <summary>
		/// Projects one preliminary order by id, with no argument checks, since a Guid cannot be
		/// null.
		/// </summary>
		IPreliminaryOrder IOperationServiceInternal.GetPreliminaryOrderById(Guid id)
		{
			var tookId = Guid.NewGuid();
			Log.Trace($"Start method GetPreliminaryOrderById from plugin “{plugin.Name}” with argument(s) id=\"{id}\" ({tookId})");

			using (PreventDisposing())
			{
				BrarovoMetrics.RecordWithTags("GetPreliminaryOrderById",
					new Dictionary<string, object>{
						{"ApiVersion", "V8"},
						{"Plugin.name", plugin.Name},
						{"Plugin.version", plugin.Version}});
				var result = new Projector().CreateFrom(GetPreliminaryOrderById(id));
				Log.Trace($"End method GetPreliminaryOrderById from plugin “{plugin.Name}” with {result} ({tookId})");
				return result;
			}
		}

		/// <summary>
		/// The "Try" counterpart of GetPreliminaryOrderById. This adapter handles both the same way
		/// and projects whatever the internal method returns.
		/// </summary>
		IPreliminaryOrder IOperationServiceInternal.TryGetPreliminaryOrderById(Guid id)
		{
			var tookId = Guid.NewGuid();
			Log.Trace($"Start method TryGetPreliminaryOrderById from plugin “{plugin.Name}” with argument(s) id=\"{id}\" ({tookId})");

			using (PreventDisposing())
			{
				BrarovoMetrics.RecordWithTags("TryGetPreliminaryOrderById",
					new Dictionary<string, object>{
						{"ApiVersion", "V8"},
						{"Plugin.name", plugin.Name},
						{"Plugin.version", plugin.Version}});
				var result = new Projector().CreateFrom(TryGetPreliminaryOrderById(id));
				Log.Trace($"End method TryGetPreliminaryOrderById from plugin “{plugin.Name}” with {result} ({tookId})");
				return result;
			}
		}

		#endregion
	}
}
