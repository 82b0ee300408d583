/*
 * Implements the version-9 plugin operations for messages, printing, billing, cooking,
 * reservations, payment, storno and order splitting as explicit members of
 * IOperationServiceInternal. Each entry point follows the same order of steps and skips any it
 * does not need. It records a telemetry event tagged with the API version and the calling plugin's
 * name and version, writes a trace line, and validates arguments. It then applies licence and
 * extension-point restrictions where they exist, converts API objects to internal ones, and runs
 * the class's own overload inside a PreventDisposing scope. The shared plugin and extensionPoint
 * fields decide which calls are allowed. Results that are orders or payment types are turned back
 * into API objects with Data.Projector before returning.
 */
extern alias IxteMexApiV9;
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.Framework.Common.Log;
using IxteMexApiV9::IxteMex.Api.Data.DataTransferObjects;
using IxteMexApiV9::IxteMex.Api.Data.Orders;
using IxteMexApiV9::IxteMex.Api.Data.Payments;
using IxteMexApiV9::IxteMex.Api.Data.Print;
using IxteMexApiV9::IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using Telemetry = Brarovo.Telemetry;
using IOrder = IxteMexApiV9::IxteMex.Api.Data.Orders.IOrder;
using ChequeAdditionalInfo = IxteMexApiV9::IxteMex.Api.Data.Payments.ChequeAdditionalInfo;
using IReserve = IxteMexApiV9::IxteMex.Api.Data.Brd.IReserve;
using OrderItemCourse = IxteMexApiV9::IxteMex.Api.Data.Orders.OrderItemCourse;
using ICredentials = IxteMexApiV9::IxteMex.Api.Data.Security.ICredentials;
using IxteMexApiV9::IxteMex.Api.V9;

namespace IxteMex.Api.V9
{
	
	internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal
	{
		/// <summary>
		/// Passes a warning to AddWarningMessageImpl with no credentials, licence or
		/// extension-point check, so any handler's service may call it. Only null is rejected for
		/// message and sender; empty strings go through, and a null timeout is forwarded unchanged.
		/// </summary>
		void IOperationServiceInternal.AddWarningMessage(string message, string sender, TimeSpan? timeout)
		{
			// The telemetry event is recorded before any argument check, so calls that then throw
			// ArgumentNullException are still counted. Every method in this file sends the same
			// three tags; only the event name differs.
			Telemetry.BrarovoMetrics.RecordWithTags("AddWarningMessage", new Dictionary<string, object>
			{
				{ "ApiVersion", "V9" },
				{ "Plugin.name", plugin.Name },
				{ "Plugin.version", plugin.Version },
			});
			Log.Trace("Start method AddWarningMessage with argument(s) " +
			    $"message={message} sender={sender} timeout={timeout} ");
			
			if (message == null)
				throw new ArgumentNullException("message");
			if (sender == null)
				throw new ArgumentNullException("sender");

			// The object PreventDisposing returns is disposed when this block ends, also when the
			// Impl call throws; in that case the following End trace is not written.
			using (PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling AddWarningMessage operation", plugin.Name);
				AddWarningMessageImpl(message, sender, timeout);
				Log.Trace("End method AddWarningMessage");
			}
		}

		/// <summary>
		/// Mirrors AddWarningMessage step for step, but hands the text to
		/// AddNotificationMessageImpl instead.
		/// </summary>
		void IOperationServiceInternal.AddNotificationMessage(string message, string sender, TimeSpan? timeout)
		{
			Telemetry.BrarovoMetrics.RecordWithTags("AddNotificationMessage", new Dictionary<string, object>
			{
				{ "ApiVersion", "V9" },
				{ "Plugin.name", plugin.Name },
				{ "Plugin.version", plugin.Version },
			});
			Log.Trace("Start method AddNotificationMessage with argument(s) " +
			    $"message={message} sender={sender} timeout={timeout} ");
			
			if (message == null)
				throw new ArgumentNullException("message");
			if (sender == null)
				throw new ArgumentNullException("sender");

			using (PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling AddNotificationMessage operation", plugin.Name);
				AddNotificationMessageImpl(message, sender, timeout);
				Log.Trace("End method AddNotificationMessage");
			}
		}
		/// <summary>
		/// Explicit interface member: it is reachable only through IOperationServiceInternal, and
		/// the unqualified PrintOrderItems call inside binds to the class's own overload taking the
		/// converted user and order, not back to this method. The same holds for every entry point
		/// below that calls a same-named method.
		/// </summary>
		void IOperationServiceInternal.PrintOrderItems(IOrder order, IReadOnlyList<IOrderCookingItem> orderItems, ICredentials credentials)
		{
			Telemetry.BrarovoMetrics.RecordWithTags("PrintOrderItems", new Dictionary<string, object>
			{
				{ "ApiVersion", "V9" },
				{ "Plugin.name", plugin.Name },
				{ "Plugin.version", plugin.Version },
			});
			// orderItems?.Count() lets the trace run with a null list, logging an empty count,
			// before the null check below throws.
			Log.Trace("Start method PrintOrderItems with argument(s) " +
			    $"order={order} orderItems within {orderItems?.Count()} items ");

			// Credentials are checked before order and items, so when several arguments are null
			// the exception names credentials.
			if (credentials == null)
				throw new ArgumentNullException("credentials");
			if (order == null)
				throw new ArgumentNullException("order");
			if (orderItems == null)
				throw new ArgumentNullException("orderItems");
			// This check rejects only an extension-point handler whose flags lack OrderEditor. The
			// default service, whose value is None, always passes. A handler whose flags
			// include OrderEditor among others also passes, because only that bit is tested.
			if (extensionPoint != ExtensionPoints.None &&
				((extensionPoint & ExtensionPoints.OrderEditor) == ExtensionPoints.None))
				throw new InvalidOperationException(
					$"Method “PrintOrderItems” cannot be called using operation service of {extensionPoint} event handler.");

			// Order conversion runs before the PreventDisposing scope is entered, so an exception
			// from GetOrderSource leaves this method without creating that scope; the user, in
			// contrast, is resolved inside it.
			var orderV2 = GetOrderSource(order);            

			using (PreventDisposing())
			{
				var userV2 = GetUser(credentials);
				Log.DebugFormat("Plugin “{0}” is calling PrintOrderItems operation", plugin.Name);				
				PrintOrderItems(userV2, orderV2, orderItems);
				Log.Trace("End method PrintOrderItems");				
			}
		}

		/// <summary>
		/// Guarded exactly like PrintOrderItems; printerSelectionMode is not validated here and
		/// reaches the inner PrintBillCheque as given.
		/// </summary>
		void IOperationServiceInternal.PrintBillCheque(IOrder order, ICredentials credentials,
			PrinterSelectionMode printerSelectionMode)
		{
			Telemetry.BrarovoMetrics.RecordWithTags("PrintBillCheque", new Dictionary<string, object>
			{
				{ "ApiVersion", "V9" },
				{ "Plugin.name", plugin.Name },
				{ "Plugin.version", plugin.Version },
			});
			Log.Trace("Start method PrintBillCheque with argument(s) " +
			    $"order={order} printerSelectionMode={printerSelectionMode} ");

			if (credentials == null)
				throw new ArgumentNullException("credentials");
			if (order == null)
				throw new ArgumentNullException("order");
			if (extensionPoint != ExtensionPoints.None &&
				((extensionPoint & ExtensionPoints.OrderEditor) == ExtensionPoints.None))
				throw new InvalidOperationException(
					$"Method “PrintBillCheque” cannot be called using operation service of {extensionPoint} event handler.");

			var orderV2 = GetOrderSource(order);            

			using (PreventDisposing())
			{
				var userV2 = GetUser(credentials);
				Log.DebugFormat("Plugin “{0}” is calling PrintBillCheque operation", plugin.Name);
                PrintBillCheque(userV2, orderV2, printerSelectionMode);
				Log.Trace("End method PrintBillCheque");				
			}
		}

		/// <summary>
		/// Returns the string the inner BillOrder builds for the order at the given tape width.
		/// tapeWidth is not range-checked here, so zero or a negative width is passed on unchanged.
		/// An OrderEditor handler may call this, unlike PayOrder, which requires extensionPoint to
		/// be None.
		/// </summary>
		string IOperationServiceInternal.BillOrder(IOrder order, int tapeWidth, ICredentials credentials)
		{
			Telemetry.BrarovoMetrics.RecordWithTags("BillOrder", new Dictionary<string, object>
			{
				{ "ApiVersion", "V9" },
				{ "Plugin.name", plugin.Name },
				{ "Plugin.version", plugin.Version },
			});
			Log.Trace("Start method BillOrder with argument(s) " +
			    $"order={order} tapeWidth={tapeWidth} ");

			if (credentials == null)
				throw new ArgumentNullException("credentials");
			if (order == null)
				throw new ArgumentNullException("order");
			if (extensionPoint != ExtensionPoints.None &&
				((extensionPoint & ExtensionPoints.OrderEditor) == ExtensionPoints.None))
				throw new InvalidOperationException(
					$"Method “BillOrder” cannot be called using operation service of {extensionPoint} event handler.");

			var orderV2 = GetOrderSource(order);

			using (PreventDisposing())
			{
				var userV2 = GetUser(credentials);
				Log.DebugFormat("Plugin “{0}” is calling BillOrder operation", plugin.Name);
				var result = BillOrder(userV2, orderV2, tapeWidth);
				// The whole result string goes into the trace line before it is returned to the
				// plugin.
				Log.Trace($"End method BillOrder with {result}");
				return result;
			}
		}

		/// <summary>
		/// Takes the same path as BillOrder but returns nothing, so the inner CancelBill's outcome
		/// shows only through exceptions.
		/// </summary>
		void IOperationServiceInternal.CancelBill(IOrder order, ICredentials credentials)
		{
			Telemetry.BrarovoMetrics.RecordWithTags("CancelBill", new Dictionary<string, object>
			{
				{ "ApiVersion", "V9" },
				{ "Plugin.name", plugin.Name },
				{ "Plugin.version", plugin.Version },
			});
			Log.Trace("Start method CancelBill with argument(s) " +
			    $"order={order} ");

			if (credentials == null)
				throw new ArgumentNullException("credentials");
			if (order == null)
				throw new ArgumentNullException("order");
			if (extensionPoint != ExtensionPoints.None &&
				((extensionPoint & ExtensionPoints.OrderEditor) == ExtensionPoints.None))
				throw new InvalidOperationException(
					$"Method “CancelBill” cannot be called using operation service of {extensionPoint} event handler.");

			var orderV2 = GetOrderSource(order);

			using (PreventDisposing())
			{
				var userV2 = GetUser(credentials);
				Log.DebugFormat("Plugin “{0}” is calling CancelBill operation", plugin.Name);
				CancelBill(userV2, orderV2);
				Log.Trace("End method CancelBill");				
			}
		}

		/// <summary>
		/// course is not validated here, unlike order and credentials, and reaches the inner
		/// StartCourseCooking exactly as the plugin supplied it.
		/// </summary>
		void IOperationServiceInternal.StartCourseCooking(IOrder order, OrderItemCourse course, ICredentials credentials)
		{
			Telemetry.BrarovoMetrics.RecordWithTags("StartCourseCooking", new Dictionary<string, object>
			{
				{ "ApiVersion", "V9" },
				{ "Plugin.name", plugin.Name },
				{ "Plugin.version", plugin.Version },
			});
			Log.Trace("Start method StartCourseCooking with argument(s) " +
			    $"order={order} course={course} ");

			if (credentials == null)
				throw new ArgumentNullException("credentials");
			if (order == null)
				throw new ArgumentNullException("order");
			if (extensionPoint != ExtensionPoints.None &&
				((extensionPoint & ExtensionPoints.OrderEditor) == ExtensionPoints.None))
				throw new InvalidOperationException(
					$"Method “StartCourseCooking” cannot be called using operation service of {extensionPoint} event handler.");

			var orderV2 = GetOrderSource(order);

			using (PreventDisposing())
			{
				var userV2 = GetUser(credentials);
				Log.DebugFormat("Plugin “{0}” is calling StartCourseCooking operation", plugin.Name);
				StartCourseCooking(userV2, orderV2, course);
				Log.Trace("End method StartCourseCooking");				
			}
		}

		/// <summary>
		/// products is checked for null but not for emptiness; an empty list passes every guard and
		/// reaches the inner StartProductsCooking.
		/// </summary>
		void IOperationServiceInternal.StartProductsCooking(IOrder order, IReadOnlyList<IOrderCookingItem> products, ICredentials credentials)
		{
			Telemetry.BrarovoMetrics.RecordWithTags("StartProductsCooking", new Dictionary<string, object>
			{
				{ "ApiVersion", "V9" },
				{ "Plugin.name", plugin.Name },
				{ "Plugin.version", plugin.Version },
			});
			Log.Trace("Start method StartProductsCooking with argument(s) " +
			    $"order={order} products within {products?.Count()} items ");

			if (credentials == null)
				throw new ArgumentNullException("credentials");
			if (order == null)
				throw new ArgumentNullException("order");
			if (products == null)
				throw new ArgumentNullException("products");
			if (extensionPoint != ExtensionPoints.None &&
				((extensionPoint & ExtensionPoints.OrderEditor) == ExtensionPoints.None))
				throw new InvalidOperationException(
					$"Method “StartProductsCooking” cannot be called using operation service of {extensionPoint} event handler.");

			var orderV2 = GetOrderSource(order);

			using (PreventDisposing())
			{
				var userV2 = GetUser(credentials);
				Log.DebugFormat("Plugin “{0}” is calling StartProductsCooking operation", plugin.Name);
				StartProductsCooking(userV2, orderV2, products);
				Log.Trace("End method StartProductsCooking");				
			}
		}

		/// <summary>
		/// Reservation printing has no extension-point check, so it is accepted from any handler's
		/// service, including ones whose flags lack OrderEditor.
		/// </summary>
		void IOperationServiceInternal.PrintBanquet(IReserve banquet, ICredentials credentials)
		{
			Telemetry.BrarovoMetrics.RecordWithTags("PrintBanquet", new Dictionary<string, object>
			{
				{ "ApiVersion", "V9" },
				{ "Plugin.name", plugin.Name },
				{ "Plugin.version", plugin.Version },
			});
			Log.Trace("Start method PrintBanquet with argument(s) " +
			    $"banquet={banquet} ");

			if (credentials == null)
				throw new ArgumentNullException("credentials");
			if (banquet == null)
				throw new ArgumentNullException("banquet");

			// The reserve is converted with GetReserveSource rather than GetOrderSource, and, as
			// with orders, before the scope is entered.
			var reserveSource = GetReserveSource(banquet);

			using (PreventDisposing())
			{
				var userV2 = GetUser(credentials);
				Log.DebugFormat("Plugin “{0}” is calling PrintBanquet operation", plugin.Name);
				PrintBanquet(userV2, reserveSource);
				Log.Trace("End method PrintBanquet");				
			}
		}

		/// <summary>
		/// Follows PrintBanquet's path: no extension-point check, reserve converted before the
		/// scope, user resolved inside it.
		/// </summary>
		void IOperationServiceInternal.PrintTableReservedCheque(IReserve reserve, ICredentials credentials)
		{
			Telemetry.BrarovoMetrics.RecordWithTags("PrintTableReservedCheque", new Dictionary<string, object>
			{
				{ "ApiVersion", "V9" },
				{ "Plugin.name", plugin.Name },
				{ "Plugin.version", plugin.Version },
			});
			Log.Trace("Start method PrintTableReservedCheque with argument(s) " +
			    $"reserve={reserve} ");

			if (credentials == null)
				throw new ArgumentNullException("credentials");
			if (reserve == null)
				throw new ArgumentNullException("reserve");

			var reserveSource = GetReserveSource(reserve);

			using (PreventDisposing())
			{
				var userSource = GetUser(credentials);
				Log.DebugFormat("Plugin “{0}” is calling PrintTableReservedCheque operation", plugin.Name);
				PrintTableReservedCheque(userSource, reserveSource);
				Log.Trace("End method PrintTableReservedCheque");				
			}
		}

		/// <summary>
		/// Guards run in this order: credentials, order, paymentType, licence, then extension
		/// point. Example: a licensed plugin calling from an OrderEditor handler passes the licence
		/// test and then gets InvalidOperationException, because here any value other than None is
		/// refused. sum and chequeAdditionalInfo are forwarded as given, a null info included.
		/// </summary>
		void IOperationServiceInternal.PayOrderAndPayOutOnUser(IOrder order, bool isPaymentLocal, IPaymentType paymentType,
			decimal sum, ICredentials credentials, ChequeAdditionalInfo chequeAdditionalInfo)
		{
			Telemetry.BrarovoMetrics.RecordWithTags("PayOrderAndPayOutOnUser", new Dictionary<string, object>
			{
				{ "ApiVersion", "V9" },
				{ "Plugin.name", plugin.Name },
				{ "Plugin.version", plugin.Version },
			});
			Log.Trace("Start method PayOrderAndPayOutOnUser with argument(s) " +
			    $"order={order} isPaymentLocal={isPaymentLocal} paymentType={paymentType} " +
			    $"sum={sum} chequeAdditionalInfo={chequeAdditionalInfo} ");

			if (credentials == null)
				throw new ArgumentNullException("credentials");
			if (order == null)
				throw new ArgumentNullException("order");
			if (paymentType == null)
				throw new ArgumentNullException("paymentType");
			// Payment, fiscal and storno calls need the PaymentExecuting licence flag. The licence is
			// checked before the extension point, so an unlicensed plugin calling from an event
			// handler gets LicenseRestrictionException, not InvalidOperationException.
			if ((plugin.AllowedOperations & IxteMex.Api.Licensing.LicensableOperations.PaymentExecuting) == 0)
				throw new LicenseRestrictionException("Method “PayOrderAndPayOutOnUser” isn't licensed.");
			// Stricter than the OrderEditor test used for printing: only the default service
			// passes, so even a handler whose flags include OrderEditor is refused.
			if (extensionPoint != ExtensionPoints.None)
				throw new InvalidOperationException(
					"Method “PayOrderAndPayOutOnUser” cannot be called using operation service of notification event handler, use default operation service.");

			// The order is converted before the payment type, so a failing order conversion stops
			// the call before GetPaymentTypeSource runs; both happen outside the scope.
			var orderV2 = GetOrderSource(order);
			var paymentTypeSource = GetPaymentTypeSource(paymentType);

			using (PreventDisposing())
			{
				var userV2 = GetUser(credentials);
				Log.DebugFormat("Plugin “{0}” is calling PayOrderAndPayOutOnUser operation", plugin.Name);
				PayOrderAndPayOutOnUser(userV2, orderV2, isPaymentLocal, paymentTypeSource, sum, chequeAdditionalInfo);
				Log.Trace("End method PayOrderAndPayOutOnUser");				
			}
		}

		/// <summary>
		/// Same licence and default-service rules as PayOrderAndPayOutOnUser, but no payment type
		/// or sum is supplied; the inner PayOrder gets only the user, order, local flag and cheque
		/// info.
		/// </summary>
		void IOperationServiceInternal.PayOrder(IOrder order, bool isPaymentLocal, ICredentials credentials, ChequeAdditionalInfo chequeAdditionalInfo)
		{
			Telemetry.BrarovoMetrics.RecordWithTags("PayOrder", new Dictionary<string, object>
			{
				{ "ApiVersion", "V9" },
				{ "Plugin.name", plugin.Name },
				{ "Plugin.version", plugin.Version },
			});
			Log.Trace("Start method PayOrder with argument(s) " +
			    $"order={order} isPaymentLocal={isPaymentLocal} chequeAdditionalInfo={chequeAdditionalInfo} ");

			if (credentials == null)
				throw new ArgumentNullException("credentials");
			if (order == null)
				throw new ArgumentNullException("order");
			// Example: a plugin whose AllowedOperations lacks the PaymentExecuting bit gets 0 from
			// the mask and is refused, whatever other bits it holds.
			if ((plugin.AllowedOperations & IxteMex.Api.Licensing.LicensableOperations.PaymentExecuting) == 0)
				throw new LicenseRestrictionException("Method “PayOrder” isn't licensed.");
			if (extensionPoint != ExtensionPoints.None)
				throw new InvalidOperationException(
					"Method “PayOrder” cannot be called using operation service of notification event handler, use default operation service.");

			var orderV2 = GetOrderSource(order);

			using (PreventDisposing())
			{
				var userV2 = GetUser(credentials);
				Log.DebugFormat("Plugin “{0}” is calling PayOrder operation", plugin.Name);
				PayOrder(userV2, orderV2, isPaymentLocal, chequeAdditionalInfo);
				Log.Trace("End method PayOrder");				
			}
		}

        /// <summary>
        /// Guarded exactly like PayOrder; doLocal takes the place of isPaymentLocal and is
        /// forwarded unchanged, as is chequeAdditionalInfo.
        /// </summary>
        void IOperationServiceInternal.PrintFiscalChequeBeforePaymentOrder(IOrder order, bool doLocal, ICredentials credentials, ChequeAdditionalInfo chequeAdditionalInfo)
        {
            Telemetry.BrarovoMetrics.RecordWithTags("PrintFiscalChequeBeforePaymentOrder", new Dictionary<string, object>
            {
                { "ApiVersion", "V9" },
                { "Plugin.name", plugin.Name },
                { "Plugin.version", plugin.Version },
            });
            Log.Trace("Start method PrintFiscalChequeBeforePaymentOrder with argument(s) " +
                $"order={order} doLocal={doLocal} chequeAdditionalInfo={chequeAdditionalInfo} ");

            if (credentials == null)
                throw new ArgumentNullException("credentials");
            if (order == null)
                throw new ArgumentNullException("order");
            if ((plugin.AllowedOperations & IxteMex.Api.Licensing.LicensableOperations.PaymentExecuting) == 0)
                throw new LicenseRestrictionException("Method “PrintFiscalChequeBeforePaymentOrder” isn't licensed.");
			if (extensionPoint != ExtensionPoints.None)
				throw new InvalidOperationException(
					"Method “PrintFiscalChequeBeforePaymentOrder” cannot be called using operation service of notification event handler, use default operation service.");

			var orderV2 = GetOrderSource(order);

			using (PreventDisposing())
            {
                var userV2 = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling PrintFiscalChequeBeforePaymentOrder operation", plugin.Name);
                PrintFiscalChequeBeforePaymentOrder(userV2, orderV2, doLocal, chequeAdditionalInfo);
                Log.Trace("End method PrintFiscalChequeBeforePaymentOrder");
            }
		}

		/// <summary>
		/// Needs the PaymentExecuting licence and the default service, and returns the reversed order as
		/// an API object.
		/// </summary>
		IOrder IOperationServiceInternal.StornoOrder(IOrder order, ICredentials credentials, ChequeAdditionalInfo chequeAdditionalInfo)
		{
			Telemetry.BrarovoMetrics.RecordWithTags("StornoOrder", new Dictionary<string, object>
			{
				{ "ApiVersion", "V9" },
				{ "Plugin.name", plugin.Name },
				{ "Plugin.version", plugin.Version },
			});
			Log.Trace("Start method StornoOrder with argument(s) " +
			    $"order={order} chequeAdditionalInfo={chequeAdditionalInfo} ");

			if (credentials == null)
				throw new ArgumentNullException("credentials");
			if (order == null)
				throw new ArgumentNullException("order");
			if ((plugin.AllowedOperations & IxteMex.Api.Licensing.LicensableOperations.PaymentExecuting) == 0)
				throw new LicenseRestrictionException("Method “StornoOrder” isn't licensed.");
			if (extensionPoint != ExtensionPoints.None)
				throw new InvalidOperationException(
					"Method “StornoOrder” cannot be called using operation service of notification event handler, use default operation service.");

			var orderV2 = GetOrderSource(order);

			using (PreventDisposing())
			{
				var userV2 = GetUser(credentials);
				Log.DebugFormat("Plugin “{0}” is calling StornoOrder operation", plugin.Name);
				// The inner StornoOrder's result is projected into an API order inside the using
				// block, so projection finishes before the scope object is disposed.
				var result = new Data.Projector().CreateFrom(StornoOrder(userV2, orderV2, chequeAdditionalInfo));
				Log.Trace($"End method StornoOrder with {result}");
				return result;
			}
		}

		/// <summary>
		/// Unlike the payment calls, splitting needs no PaymentExecuting licence flag, only the default
		/// operation service.
		/// </summary>
		IReadOnlyList<IOrder> IOperationServiceInternal.SplitOrderBetweenCashRegisters(IOrder order, ICredentials credentials)
		{
			Telemetry.BrarovoMetrics.RecordWithTags("SplitOrderBetweenCashRegisters", new Dictionary<string, object>
			{
				{ "ApiVersion", "V9" },
				{ "Plugin.name", plugin.Name },
				{ "Plugin.version", plugin.Version },
			});
			Log.Trace("Start method SplitOrderBetweenCashRegisters with argument(s) " +
			    $"order={order} ");

			if (credentials == null)
				throw new ArgumentNullException("credentials");
			if (order == null)
				throw new ArgumentNullException("order");
			// Although no licence bit is needed, the strict default-service check still applies,
			// so calls from any event handler's service fail here.
			if (extensionPoint != ExtensionPoints.None)
				throw new InvalidOperationException(
					"Method “SplitOrderBetweenCashRegisters” cannot be called using operation service of notification event handler, use default operation service.");

			var orderV2 = GetOrderSource(order);

			using (PreventDisposing())
			{
				var userV2 = GetUser(credentials);
				Log.DebugFormat("Plugin “{0}” is calling SplitOrderBetweenCashRegisters operation", plugin.Name);
				var projector = new Data.Projector();
				// ToList forces the lazy Select to run inside the using block; without it,
				// projection would happen only when the caller enumerates, after the scope is
				// disposed. One projector is reused for every element, and Count in the trace
				// relies on the materialised list.
				var result = SplitOrderBetweenCashRegisters(userV2, orderV2).Select(e => projector.CreateFrom(e)).ToList();
				Log.Trace($"End method SplitOrderBetweenCashRegisters with {result.Count} items");
				return result;
			}
		}

		/// <summary>
		/// Takes no credentials, so no user is resolved and the inner call receives only the
		/// converted order; the default service is still required.
		/// </summary>
		CheckSplitResultDto IOperationServiceInternal.NeedToSplitOrderBeforePayment(IOrder order)
		{
			Telemetry.BrarovoMetrics.RecordWithTags("NeedToSplitOrderBeforePayment", new Dictionary<string, object>
			{
				{ "ApiVersion", "V9" },
				{ "Plugin.name", plugin.Name },
				{ "Plugin.version", plugin.Version },
			});
			Log.Trace("Start method NeedToSplitOrderBeforePayment with argument(s) " +
			    $"order={order} ");

			if (order == null)
				throw new ArgumentNullException("order");
			if (extensionPoint != ExtensionPoints.None)
				throw new InvalidOperationException(
					"Method “NeedToSplitOrderBeforePayment” cannot be called using operation service of notification event handler, use default operation service.");

			
			var orderV2 = GetOrderSource(order);

			using (PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling NeedToSplitOrderBeforePayment operation", plugin.Name);
				var result = NeedToSplitOrderBeforePayment(orderV2);
				Log.Trace($"End method NeedToSplitOrderBeforePayment with {result}");
				// The CheckSplitResultDto from the inner call is returned as produced, without
				// going through a projector.
				return result;
			}
		}

		/// <summary>
		/// Has no arguments and no licence or extension-point check, so any service may list these
		/// payment types. An empty source yields an empty list, logged as 0 items.
		/// </summary>
		IReadOnlyList<IPaymentType> IOperationServiceInternal.GetPaymentTypesToPayOutOnUser()
		{
			Telemetry.BrarovoMetrics.RecordWithTags("GetPaymentTypesToPayOutOnUser", new Dictionary<string, object>
			{
				{ "ApiVersion", "V9" },
				{ "Plugin.name", plugin.Name },
				{ "Plugin.version", plugin.Version },
			});
			Log.Trace("Start method GetPaymentTypesToPayOutOnUser");

			using (PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling GetPaymentTypesToPayOutOnUser operation", plugin.Name);
				var projector = new Data.Projector();
				// As in SplitOrderBetweenCashRegisters, ToList materialises the projected payment
				// types while the scope is still open.
				var result = GetPaymentTypesToPayOutOnUser().Select(e => projector.CreateFrom(e)).ToList();
				Log.Trace($"End method GetPaymentTypesToPayOutOnUser with {result.Count} items");
				return result;
			}
		}

		/// <summary>
		/// Returns the inner check's bool. Unlike the billing and printing calls, no
		/// extension-point test is made here, so a handler of any kind may ask whether the user can
		/// edit the order.
		/// </summary>
		bool IOperationServiceInternal.CheckCanEditOrder(IOrder order, ICredentials credentials)
		{
			Telemetry.BrarovoMetrics.RecordWithTags("CheckCanEditOrder", new Dictionary<string, object>
			{
				{ "ApiVersion", "V9" },
				{ "Plugin.name", plugin.Name },
				{ "Plugin.version", plugin.Version },
			});
			Log.Trace("Start method CheckCanEditOrder with argument(s) " +
			    $"order={order} ");

			if (credentials == null)
				throw new ArgumentNullException("credentials");
			if (order == null)
				throw new ArgumentNullException("order");

			var orderV2 = GetOrderSource(order);

			using (PreventDisposing())
			{
				var userV2 = GetUser(credentials);
				Log.DebugFormat("Plugin “{0}” is calling CheckCanEditOrder operation", plugin.Name);
				// The user is resolved from credentials inside the scope before the check, so the
				// result reflects that user's rights on the converted order.
				var result = CheckCanEditOrder(userV2, orderV2);
				Log.Trace($"End method CheckCanEditOrder with {result}");
				return result;
			}
		}
	}
}
