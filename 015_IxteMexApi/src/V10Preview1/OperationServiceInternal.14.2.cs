/*
 * Exposes a fixed set of operations to plugins: starting cooking, printing banquet and reserve
 * cheques, paying, reversing and splitting orders, querying payment types and stop-list
 * restrictions, and registering a payment processor. Every method follows the same path. It
 * creates an invocation id, records a metric tagged with the API version and the plugin's name and
 * version, and traces the start. It then validates its arguments and, where required, checks the
 * plugin's AllowedOperations flags and the extensionPoint this service instance was created for.
 * Finally it converts the API objects to internal sources and, inside a PreventDisposing scope,
 * resolves the user and delegates to the same-named overload. The plugin and extensionPoint fields
 * are the only state the methods share, and none of them changes it apart from
 * RegisterPaymentSystem adding a resource to the plugin.
 */
extern alias IxteMexApiV10Preview1;
using System;
using System.Collections.Generic;
using System.Linq;
using log4net;
using log4net.Core;
using Brarovo.Framework.Attributes.JetBrains;
using Brarovo.Framework.Common.Log;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Assortment;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Brd;
using IxteMexApiV10Preview1::IxteMex.Api.Data.DataTransferObjects;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Orders;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Payments;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Security;
using IxteMexApiV10Preview1::IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using IxteMexApiV10Preview1::IxteMex.Api.RemotingHelpers;
using Brarovo.Framework.Common;
using Brarovo.Telemetry;

namespace IxteMex.Api.V10Preview1
{
	using IxteMexApiV10Preview1::IxteMex.Api;
	using IxteMexApiV10Preview1::IxteMex.Api.V10Preview1;
	/// <inheritdoc cref="IOperationServiceInternal" />
	[UsedImplicitly]
	internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal
	{
		/// <inheritdoc />
		void IOperationServiceInternal.StartProductsCooking(IxteMex.Api.Data.Orders.IOrder order,
        	IReadOnlyList<IxteMex.Api.Data.Orders.IOrderCookingItem> products,
        	IxteMex.Api.Data.Security.ICredentials credentials)
		{
			// A fresh id per call; it only ties this call's start and end trace lines together, so
			// concurrent calls from the same plugin can be told apart in the log.
			var invocationId = Guid.NewGuid();
			// The metric is recorded before any validation, so calls that later fail an argument,
			// license or extension-point check are still counted.
			BrarovoMetrics.RecordWithTags("StartProductsCooking",new Dictionary<string, object>{{"ApiVersion", "V10Preview1" },{"Plugin.name", plugin.Name },{"Plugin.version", plugin.Version } });
			// The null-conditional on order and the explicit "null" for products keep the trace
			// itself from throwing before validation runs. The count is cast to object so both
			// branches of the conditional share a type.
			Log.Trace(string.Format(
				"Start method StartProductsCooking from plugin “{0}” with argument(s) order=\"{1}\" products within {2} items ({3})",
				plugin.Name, (object)order?.Id, (products == null) ? "null" : (object)products.Count(), invocationId));
			// Credentials are checked before the other arguments, so when several are null the
			// exception always names credentials first.
			if (credentials == null) throw new ArgumentNullException(nameof(credentials));
			if (order == null) throw new ArgumentNullException(nameof(order));
			if (products == null) throw new ArgumentNullException(nameof(products));

			// Calling is allowed from the default service or from a handler whose flags include
			// OrderingProcessing. For example, a handler created with OrderingProcessing combined
			// with other flags gives a non-zero AND and passes, while a handler lacking that bit
			// gives zero and is rejected.
			if (extensionPoint != ExtensionPoints.NoEventHandler && (extensionPoint & ExtensionPoints.OrderingProcessing) == (ExtensionPoints)0)
			{
				throw new InvalidOperationException(
                   		$"Method “StartProductsCooking” cannot be called using operation service of {extensionPoint} event handler.");
			}
			// The API order is converted to the internal source before the PreventDisposing scope
			// opens; only the user lookup and the operation itself run inside it.
			var rOrder = GetOrderSource(order);

			// The scope is disposed when the block exits, whether the operation returns normally
			// or throws.
			using (PreventDisposing())
			{
				// The user is resolved from the credentials inside the scope, immediately before
				// the operation that needs it.
				var user = GetUser(credentials);
				Log.DebugFormat("Plugin “{0}” is calling StartProductsCooking operation", plugin.Name);
				StartProductsCooking(user, rOrder, products);
				// The end trace is written only after the operation returns. An exception skips
				// it, so a start line without a matching end line marks a failed call.
				Log.Trace(string.Format("End method StartProductsCooking from plugin “{0}” ({1})", plugin.Name, invocationId));
			}        
		}

		/// <inheritdoc />
		void IOperationServiceInternal.PrintBanquet(IxteMex.Api.Data.Brd.IReserve banquet,
        	IxteMex.Api.Data.Security.ICredentials credentials)
		{
			// PrintBanquet has no license or extension-point check, so any operation service
			// instance, handler-bound or not, may call it.
			var invocationId = Guid.NewGuid();
			BrarovoMetrics.RecordWithTags("PrintBanquet",new Dictionary<string, object>{{"ApiVersion", "V10Preview1" },{"Plugin.name", plugin.Name },{"Plugin.version", plugin.Version } });
			Log.Trace(string.Format(
				"Start method PrintBanquet from plugin “{0}” with argument(s) banquet=\"{1}\" ({2})",
				plugin.Name, (object)banquet?.Id, invocationId));
			if (credentials == null) throw new ArgumentNullException(nameof(credentials));
			if (banquet == null) throw new ArgumentNullException(nameof(banquet));

			// Banquets go through the same reserve conversion as table reservations, because both
			// arrive as IReserve.
			var rBanquet = GetReserveSource(banquet);

			using (PreventDisposing())
			{
				var user = GetUser(credentials);
				Log.DebugFormat("Plugin “{0}” is calling PrintBanquet operation", plugin.Name);
				PrintBanquet(user, rBanquet);
				Log.Trace(string.Format("End method PrintBanquet from plugin “{0}” ({1})", plugin.Name, invocationId));
			}        
		}

		/// <inheritdoc />
		void IOperationServiceInternal.PrintTableReservedCheque(IxteMex.Api.Data.Brd.IReserve reserve,
        	IxteMex.Api.Data.Security.ICredentials credentials)
		{
			// Same flow as PrintBanquet, with no license or extension-point restriction; only the
			// delegated print operation differs.
			var invocationId = Guid.NewGuid();
			BrarovoMetrics.RecordWithTags("PrintTableReservedCheque",new Dictionary<string, object>{{"ApiVersion", "V10Preview1" },{"Plugin.name", plugin.Name },{"Plugin.version", plugin.Version } });
			Log.Trace(string.Format(
				"Start method PrintTableReservedCheque from plugin “{0}” with argument(s) reserve=\"{1}\" ({2})",
				plugin.Name, (object)reserve?.Id, invocationId));
			if (credentials == null) throw new ArgumentNullException(nameof(credentials));
			if (reserve == null) throw new ArgumentNullException(nameof(reserve));

			// The reserve is converted the same way as in PrintBanquet before the scope opens.
			var rReserve = GetReserveSource(reserve);

			using (PreventDisposing())
			{
				var user = GetUser(credentials);
				Log.DebugFormat("Plugin “{0}” is calling PrintTableReservedCheque operation", plugin.Name);
				PrintTableReservedCheque(user, rReserve);
				Log.Trace(string.Format("End method PrintTableReservedCheque from plugin “{0}” ({1})", plugin.Name, invocationId));
			}        
		}

		/// <inheritdoc />
		void IOperationServiceInternal.PayOrderAndPayOutOnUser(IxteMex.Api.Data.Orders.IOrder order,
        	bool isPaymentLocal,
        	IxteMex.Api.Data.Payments.IPaymentType paymentType,
        	decimal sum,
        	IxteMex.Api.Data.Security.ICredentials credentials,
            ChequeAdditionalInfo chequeAdditionalInfo)
		{
			// Only credentials, order and paymentType are null-checked. chequeAdditionalInfo may
			// be null; string.Format renders it as an empty string in the trace, and it is passed
			// on unchanged.
			var invocationId = Guid.NewGuid();
			BrarovoMetrics.RecordWithTags("PayOrderAndPayOutOnUser",new Dictionary<string, object>{{"ApiVersion", "V10Preview1" },{"Plugin.name", plugin.Name },{"Plugin.version", plugin.Version } });
			Log.Trace(string.Format(
				"Start method PayOrderAndPayOutOnUser from plugin “{0}” with argument(s) order=\"{1}\" isPaymentLocal=\"{2}\" paymentType=\"{3}\" sum=\"{4}\" chequeAdditionalInfo=\"{5}\" ({6})",
				plugin.Name, (object)order?.Id, isPaymentLocal, (object)paymentType?.Id, sum, chequeAdditionalInfo, invocationId));
			if (credentials == null) throw new ArgumentNullException(nameof(credentials));
			if (order == null) throw new ArgumentNullException(nameof(order));
			if (paymentType == null) throw new ArgumentNullException(nameof(paymentType));

			// All bits of CreatePayments must be set in the plugin's allowed operations. This
			// license check precedes the extension-point check, so an unlicensed plugin gets
			// LicenseRestrictionException even when calling from a handler.
			if ((plugin.AllowedOperations & PluginAllowedOperations.CreatePayments) != PluginAllowedOperations.CreatePayments)
			{
				throw new LicenseRestrictionException("Method “PayOrderAndPayOutOnUser” isn't licensed.");
			}

			// Unlike StartProductsCooking, no handler flag permits this call; only the service
			// created without an event handler may pay.
			if (extensionPoint != ExtensionPoints.NoEventHandler)
			{
				throw new InvalidOperationException(
                   		"Method “PayOrderAndPayOutOnUser” cannot be called using operation service of notification event handler, use default operation service.");
			}
			var rOrder = GetOrderSource(order);
			// The payment type is converted alongside the order, before the scope, so both
			// internal sources are ready when the user is resolved.
			var rPaymentType = GetPaymentTypeSource(paymentType);

			using (PreventDisposing())
			{
				var user = GetUser(credentials);
				Log.DebugFormat("Plugin “{0}” is calling PayOrderAndPayOutOnUser operation", plugin.Name);
				// The sum and the isPaymentLocal flag are forwarded as given; no range or sign
				// check on sum happens here.
				PayOrderAndPayOutOnUser(user, rOrder, isPaymentLocal, rPaymentType, sum, chequeAdditionalInfo);
				Log.Trace(string.Format("End method PayOrderAndPayOutOnUser from plugin “{0}” ({1})", plugin.Name, invocationId));
			}        
		}

		/// <inheritdoc />
		void IOperationServiceInternal.PayOrder(IxteMex.Api.Data.Orders.IOrder order,
        	bool isPaymentLocal,
        	IxteMex.Api.Data.Security.ICredentials credentials,
            ChequeAdditionalInfo chequeAdditionalInfo)
		{
			// Same licensing and default-service rules as PayOrderAndPayOutOnUser, but with no
			// payment type or sum; only the order, the local flag and the cheque info are
			// forwarded.
			var invocationId = Guid.NewGuid();
			BrarovoMetrics.RecordWithTags("PayOrder",new Dictionary<string, object>{{"ApiVersion", "V10Preview1" },{"Plugin.name", plugin.Name },{"Plugin.version", plugin.Version } });
			Log.Trace(string.Format(
				"Start method PayOrder from plugin “{0}” with argument(s) order=\"{1}\" isPaymentLocal=\"{2}\" chequeAdditionalInfo=\"{3}\" ({4})",
				plugin.Name, (object)order?.Id, isPaymentLocal, chequeAdditionalInfo, invocationId));
			if (credentials == null) throw new ArgumentNullException(nameof(credentials));
			if (order == null) throw new ArgumentNullException(nameof(order));

			// Shares the CreatePayments license bit with the other payment and cheque operations.
			if ((plugin.AllowedOperations & PluginAllowedOperations.CreatePayments) != PluginAllowedOperations.CreatePayments)
			{
				throw new LicenseRestrictionException("Method “PayOrder” isn't licensed.");
			}

			if (extensionPoint != ExtensionPoints.NoEventHandler)
			{
				throw new InvalidOperationException(
                   		"Method “PayOrder” cannot be called using operation service of notification event handler, use default operation service.");
			}
			var rOrder = GetOrderSource(order);

			using (PreventDisposing())
			{
				var user = GetUser(credentials);
				Log.DebugFormat("Plugin “{0}” is calling PayOrder operation", plugin.Name);
				PayOrder(user, rOrder, isPaymentLocal, chequeAdditionalInfo);
				Log.Trace(string.Format("End method PayOrder from plugin “{0}” ({1})", plugin.Name, invocationId));
			}        
		}

		/// <inheritdoc />
		void IOperationServiceInternal.PrintFiscalChequeBeforePaymentOrder(IxteMex.Api.Data.Orders.IOrder order,
        	bool doLocal,
        	IxteMex.Api.Data.Security.ICredentials credentials,
            ChequeAdditionalInfo chequeAdditionalInfo)
		{
			// Printing a fiscal cheque before payment is gated like a payment: it needs the
			// CreatePayments license bit and the default service.
			var invocationId = Guid.NewGuid();
			BrarovoMetrics.RecordWithTags("PrintFiscalChequeBeforePaymentOrder",new Dictionary<string, object>{{"ApiVersion", "V10Preview1" },{"Plugin.name", plugin.Name },{"Plugin.version", plugin.Version } });
			Log.Trace(string.Format(
				"Start method PrintFiscalChequeBeforePaymentOrder from plugin “{0}” with argument(s) order=\"{1}\" doLocal=\"{2}\" chequeAdditionalInfo=\"{3}\" ({4})",
				plugin.Name, (object)order?.Id, doLocal, chequeAdditionalInfo, invocationId));
			if (credentials == null) throw new ArgumentNullException(nameof(credentials));
			if (order == null) throw new ArgumentNullException(nameof(order));

			if ((plugin.AllowedOperations & PluginAllowedOperations.CreatePayments) != PluginAllowedOperations.CreatePayments)
			{
				throw new LicenseRestrictionException("Method “PrintFiscalChequeBeforePaymentOrder” isn't licensed.");
			}

			if (extensionPoint != ExtensionPoints.NoEventHandler)
			{
				throw new InvalidOperationException(
                   		"Method “PrintFiscalChequeBeforePaymentOrder” cannot be called using operation service of notification event handler, use default operation service.");
			}
			var rOrder = GetOrderSource(order);

			using (PreventDisposing())
			{
				var user = GetUser(credentials);
				Log.DebugFormat("Plugin “{0}” is calling PrintFiscalChequeBeforePaymentOrder operation", plugin.Name);
				// doLocal is forwarded unchanged as the local-execution flag of the delegated
				// call.
				PrintFiscalChequeBeforePaymentOrder(user, rOrder, doLocal, chequeAdditionalInfo);
				Log.Trace(string.Format("End method PrintFiscalChequeBeforePaymentOrder from plugin “{0}” ({1})", plugin.Name, invocationId));
			}        
		}

		/// <inheritdoc />
		IOrder IOperationServiceInternal.StornoOrder(IxteMex.Api.Data.Orders.IOrder order,
        	IxteMex.Api.Data.Security.ICredentials credentials,
            ChequeAdditionalInfo chequeAdditionalInfo)
		{
			// The reversal is licensed and restricted exactly like the payment methods but, unlike
			// them, returns an order.
			var invocationId = Guid.NewGuid();
			BrarovoMetrics.RecordWithTags("StornoOrder",new Dictionary<string, object>{{"ApiVersion", "V10Preview1" },{"Plugin.name", plugin.Name },{"Plugin.version", plugin.Version } });
			Log.Trace(string.Format(
				"Start method StornoOrder from plugin “{0}” with argument(s) order=\"{1}\" chequeAdditionalInfo=\"{2}\" ({3})",
				plugin.Name, (object)order?.Id, chequeAdditionalInfo, invocationId));
			if (credentials == null) throw new ArgumentNullException(nameof(credentials));
			if (order == null) throw new ArgumentNullException(nameof(order));

			if ((plugin.AllowedOperations & PluginAllowedOperations.CreatePayments) != PluginAllowedOperations.CreatePayments)
			{
				throw new LicenseRestrictionException("Method “StornoOrder” isn't licensed.");
			}

			if (extensionPoint != ExtensionPoints.NoEventHandler)
			{
				throw new InvalidOperationException(
                   		"Method “StornoOrder” cannot be called using operation service of notification event handler, use default operation service.");
			}
			var rOrder = GetOrderSource(order);

			using (PreventDisposing())
			{
				var user = GetUser(credentials);
				Log.DebugFormat("Plugin “{0}” is calling StornoOrder operation", plugin.Name);
				// A new Projector is created per call to convert the internal result back into an
				// API-level object.
				var projector = new Data.Projector();
				// The delegated operation returns an internal order, which is projected into the
				// IOrder handed back to the plugin.
				var result = projector.CreateFrom(StornoOrder(user, rOrder, chequeAdditionalInfo));
				// The result appears in the trace through its ToString, not through its Id as the
				// arguments do.
				Log.Trace(string.Format("End method StornoOrder from plugin “{0}” with {1} ({2})",
                   		plugin.Name, result, invocationId));
				return result;
			}        
		}

		/// <inheritdoc />
		IReadOnlyList<IOrder> IOperationServiceInternal.SplitOrderBetweenCashRegisters(IxteMex.Api.Data.Orders.IOrder order,
        	IxteMex.Api.Data.Security.ICredentials credentials)
		{
			// No license check applies to splitting; only the default-service restriction does.
			var invocationId = Guid.NewGuid();
			BrarovoMetrics.RecordWithTags("SplitOrderBetweenCashRegisters",new Dictionary<string, object>{{"ApiVersion", "V10Preview1" },{"Plugin.name", plugin.Name },{"Plugin.version", plugin.Version } });
			Log.Trace(string.Format(
				"Start method SplitOrderBetweenCashRegisters from plugin “{0}” with argument(s) order=\"{1}\" ({2})",
				plugin.Name, (object)order?.Id, invocationId));
			if (credentials == null) throw new ArgumentNullException(nameof(credentials));
			if (order == null) throw new ArgumentNullException(nameof(order));

			if (extensionPoint != ExtensionPoints.NoEventHandler)
			{
				throw new InvalidOperationException(
                   		"Method “SplitOrderBetweenCashRegisters” cannot be called using operation service of notification event handler, use default operation service.");
			}
			var rOrder = GetOrderSource(order);

			using (PreventDisposing())
			{
				var user = GetUser(credentials);
				Log.DebugFormat("Plugin “{0}” is calling SplitOrderBetweenCashRegisters operation", plugin.Name);
				var projector = new Data.Projector();
				// The projector instance is reused for every element. ToList materializes the
				// projection inside the scope, so enumeration does not run lazily after the scope
				// is disposed, and the count can be logged.
				var result = SplitOrderBetweenCashRegisters(user, rOrder).Select(e => projector.CreateFrom(e)).ToList();
				Log.Trace(string.Format("End method SplitOrderBetweenCashRegisters from plugin “{0}” with {1} items ({2})",
                   		plugin.Name, result.Count, invocationId));
				return result;
			}        
		}

		/// <inheritdoc />
		CheckSplitResultDto IOperationServiceInternal.NeedToSplitOrderBeforePayment(IxteMex.Api.Data.Orders.IOrder order)
		{
			// This method takes no credentials, so no user is resolved and only the order is
			// validated.
			var invocationId = Guid.NewGuid();
			BrarovoMetrics.RecordWithTags("NeedToSplitOrderBeforePayment",new Dictionary<string, object>{{"ApiVersion", "V10Preview1" },{"Plugin.name", plugin.Name },{"Plugin.version", plugin.Version } });
			Log.Trace(string.Format(
				"Start method NeedToSplitOrderBeforePayment from plugin “{0}” with argument(s) order=\"{1}\" ({2})",
				plugin.Name, (object)order?.Id, invocationId));
			if (order == null) throw new ArgumentNullException(nameof(order));

			if (extensionPoint != ExtensionPoints.NoEventHandler)
			{
				throw new InvalidOperationException(
                   		"Method “NeedToSplitOrderBeforePayment” cannot be called using operation service of notification event handler, use default operation service.");
			}
			// The order is converted before the scope, just as in the credentialed methods.
			var rOrder = GetOrderSource(order);

			using (PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling NeedToSplitOrderBeforePayment operation", plugin.Name);
				// The internal check returns the DTO directly, so no projection is needed.
				var result = NeedToSplitOrderBeforePayment(rOrder);
				Log.Trace(string.Format("End method NeedToSplitOrderBeforePayment from plugin “{0}” with {1} ({2})",
                   		plugin.Name, (object)result, invocationId));
				return result;
			}        
		}

		/// <inheritdoc />
		IReadOnlyList<IPaymentType> IOperationServiceInternal.GetPaymentTypesToPayOutOnUser()
		{
			// This method takes no arguments and has no license or extension-point restriction; it
			// only traces, opens the scope and projects the result.
			var invocationId = Guid.NewGuid();
			BrarovoMetrics.RecordWithTags("GetPaymentTypesToPayOutOnUser",new Dictionary<string, object>{{"ApiVersion", "V10Preview1" },{"Plugin.name", plugin.Name },{"Plugin.version", plugin.Version } });
			Log.Trace(string.Format(
				"Start method GetPaymentTypesToPayOutOnUser from plugin “{0}” ({1})",
				plugin.Name, invocationId));

			using (PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling GetPaymentTypesToPayOutOnUser operation", plugin.Name);
				var projector = new Data.Projector();
				// Each internal payment type is projected to its API form and the list is
				// materialized inside the scope, as in SplitOrderBetweenCashRegisters.
				var result = GetPaymentTypesToPayOutOnUser().Select(e => projector.CreateFrom(e)).ToList();
				Log.Trace(string.Format("End method GetPaymentTypesToPayOutOnUser from plugin “{0}” with {1} items ({2})",
                   		plugin.Name, result.Count, invocationId));
				return result;
			}        
		}

		/// <inheritdoc />
		bool IOperationServiceInternal.CheckCanEditOrder(IxteMex.Api.Data.Orders.IOrder order,
        	IxteMex.Api.Data.Security.ICredentials credentials)
		{
			// There is no extension-point restriction, so any service instance can ask whether the
			// user may edit the order.
			var invocationId = Guid.NewGuid();
			BrarovoMetrics.RecordWithTags("CheckCanEditOrder",new Dictionary<string, object>{{"ApiVersion", "V10Preview1" },{"Plugin.name", plugin.Name },{"Plugin.version", plugin.Version } });
			Log.Trace(string.Format(
				"Start method CheckCanEditOrder from plugin “{0}” with argument(s) order=\"{1}\" ({2})",
				plugin.Name, (object)order?.Id, invocationId));
			if (credentials == null) throw new ArgumentNullException(nameof(credentials));
			if (order == null) throw new ArgumentNullException(nameof(order));

			var rOrder = GetOrderSource(order);

			using (PreventDisposing())
			{
				var user = GetUser(credentials);
				Log.DebugFormat("Plugin “{0}” is calling CheckCanEditOrder operation", plugin.Name);
				// The boolean from the internal check is returned unchanged after being traced.
				var result = CheckCanEditOrder(user, rOrder);
				Log.Trace(string.Format("End method CheckCanEditOrder from plugin “{0}” with {1} ({2})",
                   		plugin.Name, result, invocationId));
				return result;
			}        
		}

		/// <inheritdoc />
		ProductsSellingRestrictions IOperationServiceInternal.CheckStopListProductsSellingRestrictions(Dictionary<ProductAndSize, decimal> productsAndAmount,
        	IxteMex.Api.Data.Security.ICredentials credentials)
		{
			// Only credentials are null-checked. productsAndAmount is forwarded as given and
			// passes through no conversion. In the trace it prints through Dictionary's ToString,
			// which gives the type name, not its contents.
			var invocationId = Guid.NewGuid();
			BrarovoMetrics.RecordWithTags("CheckStopListProductsSellingRestrictions",new Dictionary<string, object>{{"ApiVersion", "V10Preview1" },{"Plugin.name", plugin.Name },{"Plugin.version", plugin.Version } });
			Log.Trace(string.Format(
				"Start method CheckStopListProductsSellingRestrictions from plugin “{0}” with argument(s) productsAndAmount=\"{1}\" ({2})",
				plugin.Name, productsAndAmount, invocationId));
			if (credentials == null) throw new ArgumentNullException(nameof(credentials));

			using (PreventDisposing())
			{
				var user = GetUser(credentials);
				Log.DebugFormat("Plugin “{0}” is calling CheckStopListProductsSellingRestrictions operation", plugin.Name);
				// The dictionary maps each product and size to an amount and is passed straight to
				// the internal check.
				var result = CheckStopListProductsSellingRestrictions(user, productsAndAmount);
				Log.Trace(string.Format("End method CheckStopListProductsSellingRestrictions from plugin “{0}” with {1} ({2})",
                   		plugin.Name, result, invocationId));
				return result;
			}        
		}

		/// <inheritdoc />
		[CanBeNull]
		IDisposable IOperationServiceInternal.RegisterPaymentSystem(IRemotablePaymentProcessor paymentProcessor,
        	bool canProcessPaymentReturnWithoutOrder,
        	FiscalPaymentTypeGroup fiscalPaymentTypeGroup)
		{
			// Only paymentProcessor is null-checked; the boolean and the fiscal payment type group
			// are forwarded as given.
			var invocationId = Guid.NewGuid();
			BrarovoMetrics.RecordWithTags("RegisterPaymentSystem",new Dictionary<string, object>{{"ApiVersion", "V10Preview1" },{"Plugin.name", plugin.Name },{"Plugin.version", plugin.Version } });
			Log.Trace(string.Format(
				"Start method RegisterPaymentSystem from plugin “{0}” with argument(s) paymentProcessor=\"{1}\" canProcessPaymentReturnWithoutOrder=\"{2}\" fiscalPaymentTypeGroup=\"{3}\" ({4})",
				plugin.Name, paymentProcessor, canProcessPaymentReturnWithoutOrder, fiscalPaymentTypeGroup, invocationId));
			if (paymentProcessor == null) throw new ArgumentNullException(nameof(paymentProcessor));

			// Registration needs the UseUniversalPayment bit instead of CreatePayments. There is
			// no extension-point check, so a handler-bound service may register.
			if ((plugin.AllowedOperations & PluginAllowedOperations.UseUniversalPayment) != PluginAllowedOperations.UseUniversalPayment)
			{
				throw new LicenseRestrictionException("Method “RegisterPaymentSystem” isn't licensed.");
			}

			using (PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling RegisterPaymentSystem operation", plugin.Name);
				// The internal registration returns an IDisposable that represents this
				// processor's registration.
				var disposable = RegisterPaymentSystem(paymentProcessor, canProcessPaymentReturnWithoutOrder, fiscalPaymentTypeGroup);
            	// The same registration is also added to the plugin's resources, so it is
            	// reachable from the plugin as well as from the returned handle.
            	plugin.AddResource(disposable);
				// The registration is wrapped in a RemotableDisposable, and that wrapper, not the
				// raw registration, is what the plugin receives.
				var result = new RemotableDisposable(disposable);
				Log.Trace(string.Format("End method RegisterPaymentSystem from plugin “{0}” with {1} ({2})",
                   		plugin.Name, result, invocationId));
				return result;
			}        
		}
	}
}
