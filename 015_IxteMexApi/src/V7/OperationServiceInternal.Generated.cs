/*
 * Exposes V7 plugin operations on orders, reservations and payment types as explicit
 * IOperationServiceInternal members, each a thin wrapper around the same-named overload that works
 * on resolved user and source objects. The wrappers share one sequence, with steps dropped where a
 * method has no such argument or check. They tag the call with a fresh Guid, reject null
 * arguments, and check the plugin's license bits and the extensionPoint field. They then map the
 * plugin's objects to source objects and open a PreventDisposing scope. Inside it they record a
 * metric, resolve the user from credentials, delegate, and write an End trace line. The plugin and
 * extensionPoint fields are shared by every member and decide which calls are allowed.
 */
extern alias IxteMexApiV7;
namespace IxteMex.Api.V7
{
	using IxteMexApiV7::IxteMex.Api;
	using System;
	using System.Linq;
	using System.Collections.Generic;
	using log4net;
	using Extensions;
	using Brarovo.Framework.Common.Log;
	using Exceptions;
	using Brarovo.Framework.Common;
	using Brarovo.Telemetry;
	using IxteMexApiV7::IxteMex.Api.Data.Brd;
	using IxteMexApiV7::IxteMex.Api.Data.Payments;
	using IxteMexApiV7::IxteMex.Api.Data.Orders;
	using IxteMexApiV7::IxteMex.Api.Data.Print;
	using IxteMexApiV7::IxteMex.Api.Data.Security;
	using IxteMexApiV7::IxteMex.Api.Data.DataTransferObjects;
	using IxteMexApiV7::IxteMex.Api.Data.Assortment;

	internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal
	{
		/// <param name="order">Non null. Valid. Non removed. Should satisfy additional requirements.</param>
		void IOperationServiceInternal.PrintBillCheque(ICredentials credentials, IOrder order, PrinterSelectionMode printerSelectionMode)
		{
			// A new Guid per call lets the Start and End trace lines of one call be matched in the
			// log.
			Guid operationId = Guid.NewGuid();
			// Logging runs before the null checks, so order is read with ?. and a null order logs
			// an empty id instead of throwing here.
			Log.Trace($"Start method {nameof(PrintBillCheque)} from plugin “{plugin.Name}” with argument(s) order=\"{ order?.Id}\" printerSelectionMode=\"{ printerSelectionMode}\" ({operationId})");
			if (credentials == null)
				throw new ArgumentNullException(nameof(credentials));

			if (order == null)
				throw new ArgumentNullException(nameof(order));

			// Zero means the default operation service and passes. A nonzero value passes only if
			// it has the OrderEvents bit set. For example, a value with only some other bit set
			// gives (value & OrderEvents) == 0, and the call throws InvalidOperationException.
			if (extensionPoint != 0 && (extensionPoint & ExtensionPoints.OrderEvents) == 0)
				throw new InvalidOperationException(String.Format("Method “{0}” cannot be called using operation service of {1} event handler."
					, nameof(PrintBillCheque)
					, extensionPoint));

			// The plugin's order is mapped to its source object before the PreventDisposing scope
			// opens, so a failure here throws before any metric is recorded.
			var orderSource = GetOrderSource(order);

			// The value from PreventDisposing is held only so it is disposed when the block ends,
			// whether the inner call returns or throws; it is never read.
			using (var __ = PreventDisposing())
			{
				// The metric is named after the operation and tagged with the fixed API version
				// and the calling plugin's name and version. It is recorded before GetUser runs,
				// so it also counts calls whose user lookup or operation later throws.
				BrarovoMetrics.RecordWithTags("PrintBillCheque", new Dictionary<string, object>
				{
					["ApiVersion"] = "V7",
					["Plugin.name"] = plugin.Name,
					["Plugin.version"] = plugin.Version
				});
				// Credentials become a user only after all argument checks pass, so bad arguments
				// are rejected before any user lookup.
				var user = GetUser(credentials);

				Log.DebugFormat("Plugin “{0}” is calling {1} operation", plugin.Name, nameof(PrintBillCheque));
				// Delegates to the same-named overload that takes the resolved user and order
				// source; printerSelectionMode is passed as received.
				PrintBillCheque(user, orderSource, printerSelectionMode);
				// The End line is written only when the inner call returns normally; if it throws,
				// the operationId appears with a Start line alone.
				Log.Trace($"End method {nameof(PrintBillCheque)} from plugin “{plugin.Name}” ({operationId})");
			}
		}

		/// <param name="order">Non null. Valid. Non removed. Should satisfy additional requirements.</param>
		/// <returns>Non null. Valid. Should satisfy additional requirements.</returns>
		string IOperationServiceInternal.BillOrder(ICredentials credentials, IOrder order, int tapeWidth)
		{
			Guid operationId = Guid.NewGuid();
			// tapeWidth is logged and passed on as received, with no range check in this wrapper.
			Log.Trace($"Start method {nameof(BillOrder)} from plugin “{plugin.Name}” with argument(s) order=\"{ order?.Id}\" tapeWidth=\"{ tapeWidth}\" ({operationId})");
			if (credentials == null)
				throw new ArgumentNullException(nameof(credentials));

			if (order == null)
				throw new ArgumentNullException(nameof(order));

			// Same rule as for printing the bill: allowed from the default service or from a
			// handler whose extensionPoint includes OrderEvents.
			if (extensionPoint != 0 && (extensionPoint & ExtensionPoints.OrderEvents) == 0)
				throw new InvalidOperationException(String.Format("Method “{0}” cannot be called using operation service of {1} event handler."
					, nameof(BillOrder)
					, extensionPoint));

			var orderSource = GetOrderSource(order);

			using (var __ = PreventDisposing())
			{
				BrarovoMetrics.RecordWithTags("BillOrder", new Dictionary<string, object>
				{
					["ApiVersion"] = "V7",
					["Plugin.name"] = plugin.Name,
					["Plugin.version"] = plugin.Version
				});
				// The user is resolved inside the scope, after the metric, as in the other order
				// operations.
				var user = GetUser(credentials);

				Log.DebugFormat("Plugin “{0}” is calling {1} operation", plugin.Name, nameof(BillOrder));
				// The string from the inner overload is returned unchanged and also written into
				// the End trace line.
				var result = BillOrder(user, orderSource, tapeWidth);
				Log.Trace($"End method {nameof(BillOrder)} from plugin “{plugin.Name}” with {result} ({operationId})");
				return result;
			}
		}

		/// <param name="order">Non null. Valid. Non removed. Should satisfy additional requirements.</param>
		void IOperationServiceInternal.CancelBill(ICredentials credentials, IOrder order)
		{
			// Follows the same guard, mapping and scope sequence as the bill printing wrapper,
			// with no return value.
			Guid operationId = Guid.NewGuid();
			Log.Trace($"Start method {nameof(CancelBill)} from plugin “{plugin.Name}” with argument(s) order=\"{ order?.Id}\" ({operationId})");
			if (credentials == null)
				throw new ArgumentNullException(nameof(credentials));

			if (order == null)
				throw new ArgumentNullException(nameof(order));

			if (extensionPoint != 0 && (extensionPoint & ExtensionPoints.OrderEvents) == 0)
				throw new InvalidOperationException(String.Format("Method “{0}” cannot be called using operation service of {1} event handler."
					, nameof(CancelBill)
					, extensionPoint));

			var orderSource = GetOrderSource(order);

			using (var __ = PreventDisposing())
			{
				BrarovoMetrics.RecordWithTags("CancelBill", new Dictionary<string, object>
				{
					["ApiVersion"] = "V7",
					["Plugin.name"] = plugin.Name,
					["Plugin.version"] = plugin.Version
				});
				var user = GetUser(credentials);

				Log.DebugFormat("Plugin “{0}” is calling {1} operation", plugin.Name, nameof(CancelBill));
				// The resolved user and order source are the only inputs to the inner overload.
				CancelBill(user, orderSource);
				Log.Trace($"End method {nameof(CancelBill)} from plugin “{plugin.Name}” ({operationId})");
			}
		}

		/// <param name="order">Non null. Valid. Non removed. Should satisfy additional requirements.</param>
		/// <param name="course">Non null. Belongs to the order.</param>
		void IOperationServiceInternal.StartCourseCooking(ICredentials credentials, IOrder order, OrderItemCourse course)
		{
			Guid operationId = Guid.NewGuid();
			// course is interpolated directly, so the trace shows its own text form rather than an
			// id.
			Log.Trace($"Start method {nameof(StartCourseCooking)} from plugin “{plugin.Name}” with argument(s) order=\"{ order?.Id}\" course=\"{ course}\" ({operationId})");
			if (credentials == null)
				throw new ArgumentNullException(nameof(credentials));

			if (order == null)
				throw new ArgumentNullException(nameof(order));

			if (extensionPoint != 0 && (extensionPoint & ExtensionPoints.OrderEvents) == 0)
				throw new InvalidOperationException(String.Format("Method “{0}” cannot be called using operation service of {1} event handler."
					, nameof(StartCourseCooking)
					, extensionPoint));

			// Same OrderEvents rule as the other order-event operations applies before the order
			// is mapped.
			var orderSource = GetOrderSource(order);

			using (var __ = PreventDisposing())
			{
				BrarovoMetrics.RecordWithTags("StartCourseCooking", new Dictionary<string, object>
				{
					["ApiVersion"] = "V7",
					["Plugin.name"] = plugin.Name,
					["Plugin.version"] = plugin.Version
				});
				var user = GetUser(credentials);

				Log.DebugFormat("Plugin “{0}” is calling {1} operation", plugin.Name, nameof(StartCourseCooking));
				// course is passed to the inner overload as received, together with the resolved
				// user and order source.
				StartCourseCooking(user, orderSource, course);
				Log.Trace($"End method {nameof(StartCourseCooking)} from plugin “{plugin.Name}” ({operationId})");
			}
		}

		/// <param name="order">Non null. Valid. Non removed. Should satisfy additional requirements.</param>
		/// <param name="products">Non null. No invalid. Items and its Item satisfies additional requirements.</param>
		void IOperationServiceInternal.StartProductsCooking(ICredentials credentials, IOrder order, IReadOnlyList<IOrderCookingItem> products)
		{
			Guid operationId = Guid.NewGuid();
			// products may still be null when this line runs, so the count is guarded and logs the
			// word null instead of throwing.
			Log.Trace($"Start method {nameof(StartProductsCooking)} from plugin “{plugin.Name}” with argument(s) order=\"{ order?.Id}\" products within { (products == null ? "null" : products.Count().ToString()) } items ({operationId})");
			if (credentials == null)
				throw new ArgumentNullException(nameof(credentials));

			if (order == null)
				throw new ArgumentNullException(nameof(order));

			// This operation also requires the products list itself; an empty list passes this
			// check.
			if (products == null)
				throw new ArgumentNullException(nameof(products));

			if (extensionPoint != 0 && (extensionPoint & ExtensionPoints.OrderEvents) == 0)
				throw new InvalidOperationException(String.Format("Method “{0}” cannot be called using operation service of {1} event handler."
					, nameof(StartProductsCooking)
					, extensionPoint));

			var orderSource = GetOrderSource(order);

			using (var __ = PreventDisposing())
			{
				BrarovoMetrics.RecordWithTags("StartProductsCooking", new Dictionary<string, object>
				{
					["ApiVersion"] = "V7",
					["Plugin.name"] = plugin.Name,
					["Plugin.version"] = plugin.Version
				});
				var user = GetUser(credentials);

				Log.DebugFormat("Plugin “{0}” is calling {1} operation", plugin.Name, nameof(StartProductsCooking));
				// The list reaches the inner overload as the plugin supplied it, without
				// projection or copying in this wrapper.
				StartProductsCooking(user, orderSource, products);
				Log.Trace($"End method {nameof(StartProductsCooking)} from plugin “{plugin.Name}” ({operationId})");
			}
		}

		/// <param name="banquet">Non null. Valid. Non removed. Should satisfy additional requirements.</param>
		void IOperationServiceInternal.PrintBanquet(ICredentials credentials, IReserve banquet)
		{
			Guid operationId = Guid.NewGuid();
			Log.Trace($"Start method {nameof(PrintBanquet)} from plugin “{plugin.Name}” with argument(s) banquet=\"{ banquet?.Id}\" ({operationId})");
			if (credentials == null)
				throw new ArgumentNullException(nameof(credentials));

			if (banquet == null)
				throw new ArgumentNullException(nameof(banquet));

			// Reservation wrappers have no extensionPoint or license check, so they can be called
			// from any operation service.
			var banquetSource = GetReserveSource(banquet);

			using (var __ = PreventDisposing())
			{
				BrarovoMetrics.RecordWithTags("PrintBanquet", new Dictionary<string, object>
				{
					["ApiVersion"] = "V7",
					["Plugin.name"] = plugin.Name,
					["Plugin.version"] = plugin.Version
				});
				var user = GetUser(credentials);

				Log.DebugFormat("Plugin “{0}” is calling {1} operation", plugin.Name, nameof(PrintBanquet));
				// The banquet source, not the plugin's reserve object, is what the inner overload
				// receives.
				PrintBanquet(user, banquetSource);
				Log.Trace($"End method {nameof(PrintBanquet)} from plugin “{plugin.Name}” ({operationId})");
			}
		}

		/// <param name="reserve">Non null. Valid. Non removed. Should satisfy additional requirements.</param>
		void IOperationServiceInternal.PrintTableReservedCheque(ICredentials credentials, IReserve reserve)
		{
			Guid operationId = Guid.NewGuid();
			Log.Trace($"Start method {nameof(PrintTableReservedCheque)} from plugin “{plugin.Name}” with argument(s) reserve=\"{ reserve?.Id}\" ({operationId})");
			if (credentials == null)
				throw new ArgumentNullException(nameof(credentials));

			if (reserve == null)
				throw new ArgumentNullException(nameof(reserve));

			// The reserve is mapped with the same GetReserveSource used for banquets.
			var reserveSource = GetReserveSource(reserve);

			using (var __ = PreventDisposing())
			{
				BrarovoMetrics.RecordWithTags("PrintTableReservedCheque", new Dictionary<string, object>
				{
					["ApiVersion"] = "V7",
					["Plugin.name"] = plugin.Name,
					["Plugin.version"] = plugin.Version
				});
				var user = GetUser(credentials);

				Log.DebugFormat("Plugin “{0}” is calling {1} operation", plugin.Name, nameof(PrintTableReservedCheque));
				PrintTableReservedCheque(user, reserveSource);
				Log.Trace($"End method {nameof(PrintTableReservedCheque)} from plugin “{plugin.Name}” ({operationId})");
			}
		}

		/// <param name="order">Non null. Valid. Non removed. Should satisfy additional requirements.</param>
		/// <param name="paymentType">Non null. Valid. Non removed (order or payment type).</param>
		void IOperationServiceInternal.PayOrderAndPayOutOnUser(ICredentials credentials, IOrder order, IPaymentType paymentType, decimal sum, ChequeAdditionalInfo chequeAdditionalInfo)
		{
			Guid operationId = Guid.NewGuid();
			Log.Trace($"Start method {nameof(PayOrderAndPayOutOnUser)} from plugin “{plugin.Name}” with argument(s) order=\"{ order?.Id}\" paymentType=\"{ paymentType?.Id}\" sum=\"{ sum}\" chequeAdditionalInfo=\"{ chequeAdditionalInfo}\" ({operationId})");
			if (credentials == null)
				throw new ArgumentNullException(nameof(credentials));

			if (order == null)
				throw new ArgumentNullException(nameof(order));

			if (paymentType == null)
				throw new ArgumentNullException(nameof(paymentType));

			// Payment operations need the WriteOrders bit in the plugin's AllowedOperations.
			// Without it, LicenseRestrictionException is thrown before the extensionPoint check,
			// so an unlicensed plugin gets the license error even from an event handler.
			if ((plugin.AllowedOperations & AllowedOperations.WriteOrders) == 0)
				throw new LicenseRestrictionException($"Method “{nameof(PayOrderAndPayOutOnUser)}” isn't licensed.");

			// Stricter than the order-event rule: any nonzero extensionPoint is rejected, so this
			// runs only through the default operation service.
			if (extensionPoint != 0)
				throw new InvalidOperationException(String.Format("Method “{0}” cannot be called using operation service of notification event handler, use default operation service."
					, nameof(PayOrderAndPayOutOnUser)
					, extensionPoint));

			var orderSource = GetOrderSource(order);
			// Both the order and the payment type are mapped before the scope opens; sum and
			// chequeAdditionalInfo go to the inner overload as received.
			var paymentTypeSource = GetPaymentTypeSource(paymentType);

			using (var __ = PreventDisposing())
			{
				BrarovoMetrics.RecordWithTags("PayOrderAndPayOutOnUser", new Dictionary<string, object>
				{
					["ApiVersion"] = "V7",
					["Plugin.name"] = plugin.Name,
					["Plugin.version"] = plugin.Version
				});
				var user = GetUser(credentials);

				Log.DebugFormat("Plugin “{0}” is calling {1} operation", plugin.Name, nameof(PayOrderAndPayOutOnUser));
				PayOrderAndPayOutOnUser(user, orderSource, paymentTypeSource, sum, chequeAdditionalInfo);
				Log.Trace($"End method {nameof(PayOrderAndPayOutOnUser)} from plugin “{plugin.Name}” ({operationId})");
			}
		}

		/// <param name="order">Non null. Valid. Non removed. Should satisfy additional requirements.</param>
		void IOperationServiceInternal.PayOrder(ICredentials credentials, IOrder order, ChequeAdditionalInfo chequeAdditionalInfo)
		{
			// chequeAdditionalInfo is logged and passed through; only credentials and order are
			// required here.
			Guid operationId = Guid.NewGuid();
			Log.Trace($"Start method {nameof(PayOrder)} from plugin “{plugin.Name}” with argument(s) order=\"{ order?.Id}\" chequeAdditionalInfo=\"{ chequeAdditionalInfo}\" ({operationId})");
			if (credentials == null)
				throw new ArgumentNullException(nameof(credentials));

			if (order == null)
				throw new ArgumentNullException(nameof(order));

			// Same WriteOrders license requirement as paying out on a user.
			if ((plugin.AllowedOperations & AllowedOperations.WriteOrders) == 0)
				throw new LicenseRestrictionException($"Method “{nameof(PayOrder)}” isn't licensed.");

			if (extensionPoint != 0)
				throw new InvalidOperationException(String.Format("Method “{0}” cannot be called using operation service of notification event handler, use default operation service."
					, nameof(PayOrder)
					, extensionPoint));

			var orderSource = GetOrderSource(order);

			using (var __ = PreventDisposing())
			{
				BrarovoMetrics.RecordWithTags("PayOrder", new Dictionary<string, object>
				{
					["ApiVersion"] = "V7",
					["Plugin.name"] = plugin.Name,
					["Plugin.version"] = plugin.Version
				});
				var user = GetUser(credentials);

				Log.DebugFormat("Plugin “{0}” is calling {1} operation", plugin.Name, nameof(PayOrder));
				PayOrder(user, orderSource, chequeAdditionalInfo);
				Log.Trace($"End method {nameof(PayOrder)} from plugin “{plugin.Name}” ({operationId})");
			}
		}

		/// <param name="order">Non null. Valid. Non removed. Should satisfy additional requirements.</param>
		/// <returns>Non null/read-only. No null. No invalid. No removed. Should satisfy additional requirements.</returns>
		IReadOnlyList<IOrder> IOperationServiceInternal.SplitOrderBetweenCashRegisters(ICredentials credentials, IOrder order)
		{
			Guid operationId = Guid.NewGuid();
			Log.Trace($"Start method {nameof(SplitOrderBetweenCashRegisters)} from plugin “{plugin.Name}” with argument(s) order=\"{ order?.Id}\" ({operationId})");
			if (credentials == null)
				throw new ArgumentNullException(nameof(credentials));

			if (order == null)
				throw new ArgumentNullException(nameof(order));

			// Splitting needs no WriteOrders license here, yet like payment it is refused from any
			// event handler.
			if (extensionPoint != 0)
				throw new InvalidOperationException(String.Format("Method “{0}” cannot be called using operation service of notification event handler, use default operation service."
					, nameof(SplitOrderBetweenCashRegisters)
					, extensionPoint));

			var orderSource = GetOrderSource(order);

			using (var __ = PreventDisposing())
			{
				BrarovoMetrics.RecordWithTags("SplitOrderBetweenCashRegisters", new Dictionary<string, object>
				{
					["ApiVersion"] = "V7",
					["Plugin.name"] = plugin.Name,
					["Plugin.version"] = plugin.Version
				});
				var user = GetUser(credentials);

				Log.DebugFormat("Plugin “{0}” is calling {1} operation", plugin.Name, nameof(SplitOrderBetweenCashRegisters));
				// A new Projector per call converts each order returned by the inner overload into
				// the plugin-facing IOrder.
				var projector = new Data.Projector();
				// ToList forces the projection to run now, inside the PreventDisposing scope. A
				// lazy Select would run only when the plugin enumerated the result, after the
				// scope had ended.
				var result = SplitOrderBetweenCashRegisters(user, orderSource).Select(e => projector.CreateFrom(e)).ToList();
				// Only the count is logged; for example, an order split into two orders logs 2
				// items.
				Log.Trace($"End method {nameof(SplitOrderBetweenCashRegisters)} from plugin “{plugin.Name}” with {result.Count} items ({operationId})");
				return result;
			}
		}

		/// <param name="order">Non null. Valid. Non removed. Should satisfy additional requirements.</param>
		/// <returns>Non null. Valid. Should satisfy additional requirements.</returns>
		CheckSplitResultDto IOperationServiceInternal.NeedToSplitOrderBeforePayment(IOrder order)
		{
			// Takes no credentials, so no user is resolved and the check works from the order
			// source alone.
			Guid operationId = Guid.NewGuid();
			Log.Trace($"Start method {nameof(NeedToSplitOrderBeforePayment)} from plugin “{plugin.Name}” with argument(s) order=\"{ order?.Id}\" ({operationId})");
			if (order == null)
				throw new ArgumentNullException(nameof(order));

			if (extensionPoint != 0)
				throw new InvalidOperationException(String.Format("Method “{0}” cannot be called using operation service of notification event handler, use default operation service."
					, nameof(NeedToSplitOrderBeforePayment)
					, extensionPoint));

			// The order is still mapped before the scope, so an order that cannot be mapped fails
			// before the metric.
			var orderSource = GetOrderSource(order);

			using (var __ = PreventDisposing())
			{
				BrarovoMetrics.RecordWithTags("NeedToSplitOrderBeforePayment", new Dictionary<string, object>
				{
					["ApiVersion"] = "V7",
					["Plugin.name"] = plugin.Name,
					["Plugin.version"] = plugin.Version
				});
				// The DTO from the inner overload is returned unchanged and logged through its
				// text form.
				var result = NeedToSplitOrderBeforePayment(orderSource);
				Log.Trace($"End method {nameof(NeedToSplitOrderBeforePayment)} from plugin “{plugin.Name}” with {result} ({operationId})");
				return result;
			}
		}

		/// <returns>Non null/read-only. No null. No invalid. Should satisfy additional requirements.</returns>
		IReadOnlyList<IPaymentType> IOperationServiceInternal.GetPaymentTypesToPayOutOnUser()
		{
			Guid operationId = Guid.NewGuid();
			// No arguments and no extensionPoint or license check, so this query can be made from
			// any operation service.
			Log.Trace($"Start method {nameof(GetPaymentTypesToPayOutOnUser)} from plugin “{plugin.Name}” ({operationId})");
			using (var __ = PreventDisposing())
			{
				BrarovoMetrics.RecordWithTags("GetPaymentTypesToPayOutOnUser", new Dictionary<string, object>
				{
					["ApiVersion"] = "V7",
					["Plugin.name"] = plugin.Name,
					["Plugin.version"] = plugin.Version
				});
				var projector = new Data.Projector();
				// Same projection as for split orders: each payment type is converted eagerly with
				// ToList so the work finishes inside the scope.
				var result = GetPaymentTypesToPayOutOnUser().Select(e => projector.CreateFrom(e)).ToList();
				Log.Trace($"End method {nameof(GetPaymentTypesToPayOutOnUser)} from plugin “{plugin.Name}” with {result.Count} items ({operationId})");
				return result;
			}
		}

		/// <param name="order">Non null. Valid. Non removed. Should satisfy additional requirements.</param>
		bool IOperationServiceInternal.CheckCanEditOrder(ICredentials credentials, IOrder order)
		{
			Guid operationId = Guid.NewGuid();
			Log.Trace($"Start method {nameof(CheckCanEditOrder)} from plugin “{plugin.Name}” with argument(s) order=\"{ order?.Id}\" ({operationId})");
			if (credentials == null)
				throw new ArgumentNullException(nameof(credentials));

			if (order == null)
				throw new ArgumentNullException(nameof(order));

			// Neither license nor extensionPoint is checked, and no Debug line is written for this
			// call.
			var orderSource = GetOrderSource(order);

			using (var __ = PreventDisposing())
			{
				BrarovoMetrics.RecordWithTags("CheckCanEditOrder", new Dictionary<string, object>
				{
					["ApiVersion"] = "V7",
					["Plugin.name"] = plugin.Name,
					["Plugin.version"] = plugin.Version
				});
				var userSource = GetUser(credentials);

				// The answer comes entirely from the inner overload for the resolved user and
				// order source, and is returned and logged unchanged.
				var result = CheckCanEditOrder(userSource, orderSource);
				Log.Trace($"End method {nameof(CheckCanEditOrder)} from plugin “{plugin.Name}” with {result} ({operationId})");
				return result;
			}
		}

		/// <param name="productsAndAmount">
		/// <para>Non null. Read-only. No extra items <see cref="Dictionary{TKey,TValue}.Keys"/>.
		/// Each pair within <see cref="Dictionary{TKey,TValue}"/> contains non-null not-removed <see cref="IProduct"/>,
		/// greater-than-zero value.</para>
		/// <para>Key - product, value - amount.</para>
		/// </param>
		ProductsSellingRestrictions IOperationServiceInternal.CheckProductsSellingRestrictions(ICredentials credentials, Dictionary<IProduct, decimal> productsAndAmount)
		{
			Guid operationId = Guid.NewGuid();
			// The dictionary is interpolated directly, so the trace line shows its text form
			// rather than each product and amount.
			Log.Trace($"Start method {nameof(CheckProductsSellingRestrictions)} from plugin “{plugin.Name}” with argument(s) productsAndAmount=\"{ productsAndAmount}\" ({operationId})");
			if (credentials == null)
				throw new ArgumentNullException(nameof(credentials));

			// Only credentials are validated in this wrapper; no source mapping happens before the
			// scope.
			using (var __ = PreventDisposing())
			{
				BrarovoMetrics.RecordWithTags("CheckProductsSellingRestrictions", new Dictionary<string, object>
				{
					["ApiVersion"] = "V7",
					["Plugin.name"] = plugin.Name,
					["Plugin.version"] = plugin.Version
				});
				var user = GetUser(credentials);

				// productsAndAmount is handed, as received, with the resolved user to the inner
				// overload, which produces the restrictions result returned here.
				var result = CheckProductsSellingRestrictions(user, productsAndAmount);
				Log.Trace($"End method {nameof(CheckProductsSellingRestrictions)} from plugin “{plugin.Name}” with {result} ({operationId})");
				return result;
			}
		}
	}
}
