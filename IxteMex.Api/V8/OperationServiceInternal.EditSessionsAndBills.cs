/*
 * Implements the V8 plugin-facing wrappers for delivery lookup, edit-session creation and
 * submission, user messages, order printing, billing, cooking starts and banquet printing, each
 * delegating to a same-named overload or Impl method of this partial class. Each wrapper follows
 * the same path where its steps apply. It captures whether trace logging is on and logs a start
 * line tagged with a fresh GUID. It validates arguments and, for edit-session creation and the
 * order print, bill and cooking operations, rejects calls whose extension point shares no flag
 * with an allowed set. Order, delivery and reserve arguments are turned into sources before a
 * PreventDisposing scope opens; inside it a usage metric is recorded, credentials become a user
 * through GetUser, the inner method runs, and a matching end trace line is written only if it
 * returns.
 */
extern alias IxteMexApiV8;
using System;
using System.Collections.Generic;
using System.Linq;
using log4net;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Log;
using IxteMexApiV8::IxteMex.Api.Data.Brd;
using IxteMexApiV8::IxteMex.Api.Data.Orders;
using IxteMexApiV8::IxteMex.Api.Data.Print;
using IxteMexApiV8::IxteMex.Api.Editors;
using IxteMex.Api.Extensions;
using IxteMexApiV8::IxteMex.Api.Extensions;
using IxteMexApiV8::IxteMex.Api.Data.Security;
using IxteMex.Api.V8.Data;
using Brarovo.Telemetry;

namespace IxteMex.Api.V8
{
	using IxteMexApiV8::IxteMex.Api;
	internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal
	{
		/// <summary>
		/// Resolves the plugin's delivery into a source, fetches the related deliveries through the
		/// private overload and returns them projected back into V8 data objects. A null delivery
		/// throws ArgumentNullException after the start trace line, which then shows an empty id
		/// because delivery?.Id yields null and string.Format renders null as empty.
		/// </summary>
		IReadOnlyList<IxteMexApiV8::IxteMex.Api.Data.Orders.IDeliveryOrder> IOperationServiceInternal.GetRelatedDeliveryOrders(IxteMexApiV8::IxteMex.Api.Data.Orders.IDeliveryOrder delivery)
		{
			// Captured once per call, so the start and end trace lines are either both written or
			// both skipped, even if the logger level changes while the call runs.
			bool isLogEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			// The GUID pairs a call's start and end trace lines when several plugin calls
			// interleave in the log; it is generated only when trace is on, otherwise the id stays
			// empty and unused.
			string logId = isLogEnabled ? Guid.NewGuid().ToString() : string.Empty;

			if (isLogEnabled)
				Log.Trace(string.Format("Start method GetRelatedDeliveryOrders from plugin “{0}” with argument(s) delivery=\"{1}\" ({2})", plugin.Name, delivery?.Id, logId));

			if (delivery == null)
				throw new ArgumentNullException(nameof(delivery));

			// Resolved before the PreventDisposing scope opens, so any exception from this lookup
			// leaves no metric recorded.
			var deliverySource = GetDeliveryOrderSource(delivery);
			// The scope object is disposed when the block ends, including when the inner call
			// throws; the metric, the inner call and the end trace all run inside it.
			using (PreventDisposing())
			{
				// One counter event per call, recorded before the work is done, so calls that
				// later fail are counted too; across the wrappers in this file only the metric
				// name differs, the tags are the same.
				BrarovoMetrics.RecordWithTags("brarovo.api.get_related_delivery_orders", new Dictionary<string, object>
				{
					{"brarovo.api_version", "V8"},
					{"brarovo.plugin.name", plugin.Name},
					{"brarovo.plugin.version", plugin.Version}
				});

				// A single Projector serves all items of this call.
				var projector = new Projector();
				// ToList forces the projection to run here, inside the scope; a bare Select would
				// be deferred until the caller enumerated it, after the scope was disposed. It
				// also gives the Count used in the end trace, so an empty result logs 0 items.
				var res = GetRelatedDeliveryOrders(deliverySource).Select(e => projector.CreateFrom(e)).ToList();

				if (isLogEnabled)
					Log.Trace($@"End method GetRelatedDeliveryOrders from plugin “{plugin.Name}” with {res.Count} items ({logId})");

				return res;
			}
		}

		/// <summary>
		/// Applies a plugin's edit session on behalf of the user named by the credentials and
		/// returns what the inner SubmitChanges reports. credentials is checked before editSession,
		/// so when both are null the exception names credentials. No extension point check is made
		/// here, unlike CreateEditSession.
		/// </summary>
		ISubmittedEntities IOperationServiceInternal.SubmitChanges(IEditSession editSession, ICredentials credentials)
		{
			bool isLogEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			string logId = isLogEnabled ? Guid.NewGuid().ToString() : string.Empty;

			if (isLogEnabled)
				Log.Trace(string.Format("Start method SubmitChanges from plugin “{0}” with argument(s) editSession=\"{1}\" ({2})", plugin.Name, editSession, logId));

			if (credentials == null)
				throw new ArgumentNullException(nameof(credentials));
			if (editSession == null)
				throw new ArgumentNullException(nameof(editSession));
			using (PreventDisposing())
			{
				BrarovoMetrics.RecordWithTags("brarovo.api.submit_changes", new Dictionary<string, object>
				{
					{"brarovo.api_version", "V8"},
					{"brarovo.plugin.name", plugin.Name},
					{"brarovo.plugin.version", plugin.Version}
				});
				
				// The user is resolved inside the scope, so a failure in GetUser happens after the
				// metric was recorded.
				var user = GetUser(credentials);
				var res = SubmitChanges(user, editSession);

				if (isLogEnabled)
					Log.Trace(string.Format("End method SubmitChanges from plugin “{0}” with {1} ({2})", plugin.Name, res, logId));

				return res;
			}
		}

		/// <summary>
		/// Hands a plugin a new edit session from the inner CreateEditSession; it takes no
		/// credentials, which only SubmitChanges asks for.
		/// </summary>
		IEditSession IOperationServiceInternal.CreateEditSession()
		{
			bool isLogEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			string logId = isLogEnabled ? Guid.NewGuid().ToString() : string.Empty;

			if (isLogEnabled)
				Log.Trace($@"Start method CreateEditSession from plugin “{plugin.Name}” ({logId})");

			// The call is allowed when extensionPoint is None or shares at least one bit with the
			// allowed set. For example, an extensionPoint combining TransactionActionEventHandler
			// with a flag outside the set passes because the AND is non-zero, while one holding
			// only flags outside the set gives None after the AND and throws.
			if (extensionPoint != ExtensionPoints.None && (extensionPoint & (ExtensionPoints.TransactionActionEventHandler | ExtensionPoints.OrderMenuOperationsEventHandler |
									ExtensionPoints.OrderServicingOperationsEventHandler | ExtensionPoints.OperatorsShiftManagementHandler |
									ExtensionPoints.PopupRequestHandler)) == ExtensionPoints.None)
			{
				throw new InvalidOperationException(string.Format(
					"Method “CreateEditSession” cannot be called using operation service of {0} event handler.",
					extensionPoint));
			}

			using (PreventDisposing())
			{
				BrarovoMetrics.RecordWithTags("brarovo.api.create_edit_session", new Dictionary<string, object>
				{
					{"brarovo.api_version", "V8"},
					{"brarovo.plugin.name", plugin.Name},
					{"brarovo.plugin.version", plugin.Version}
				});
				
				var res = CreateEditSession();

				if (isLogEnabled)
					Log.Trace($@"End method CreateEditSession from plugin “{plugin.Name}” with {res} ({logId})");
				return res;
			}
		}

		/// <summary>
		/// Adds an error message for the sender, with the optional timeout passed through
		/// unchanged. There is no credentials argument and no extension point check, so any
		/// extension point can call it; only a null message or sender is rejected, and an empty
		/// string passes.
		/// </summary>
		void IOperationServiceInternal.AddErrorMessage(string message, string sender, TimeSpan? timeout)
		{
			bool isLogEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			string logId = isLogEnabled ? Guid.NewGuid().ToString() : string.Empty;

			if (isLogEnabled)
				Log.Trace($@"Start method AddErrorMessage from plugin “{plugin.Name}” with argument(s) message=""{message}"" sender=""{sender}"" timeout=""{timeout}"" ({logId})");

			if (message == null)
				throw new ArgumentNullException(nameof(message));

			if (sender == null)
				throw new ArgumentNullException(nameof(sender));

			using (PreventDisposing())
			{
				BrarovoMetrics.RecordWithTags("brarovo.api.add_error_message", new Dictionary<string, object>
				{
					{"brarovo.api_version", "V8"},
					{"brarovo.plugin.name", plugin.Name},
					{"brarovo.plugin.version", plugin.Version}
				});
				
				// Written at Debug level regardless of isLogEnabled, so it appears even when the
				// Trace start and end lines are off.
				Log.DebugFormat(@"Plugin “{0}” is calling AddErrorMessage operation", plugin.Name);
				AddErrorMessageImpl(message, sender, timeout);

				if (isLogEnabled)
					Log.Trace($@"End method AddErrorMessage from plugin “{plugin.Name}” ({logId})");
			}
		}

		/// <summary>
		/// Same path as AddErrorMessage, differing only in metric name, log text and the
		/// AddWarningMessageImpl target.
		/// </summary>
		void IOperationServiceInternal.AddWarningMessage(string message, string sender, TimeSpan? timeout)
		{
			bool isLogEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			string logId = isLogEnabled ? Guid.NewGuid().ToString() : string.Empty;

			if (isLogEnabled)
				Log.Trace($@"Start method AddWarningMessage from plugin “{plugin.Name}” with argument(s) message=""{message}"" sender=""{sender}"" timeout=""{timeout}"" ({logId})");

			if (message == null)
				throw new ArgumentNullException(nameof(message));

			if (sender == null)
				throw new ArgumentNullException(nameof(sender));

			using (PreventDisposing())
			{
				BrarovoMetrics.RecordWithTags("brarovo.api.add_warning_message", new Dictionary<string, object>
				{
					{"brarovo.api_version", "V8"},
					{"brarovo.plugin.name", plugin.Name},
					{"brarovo.plugin.version", plugin.Version}
				});
				
				Log.DebugFormat(@"Plugin “{0}” is calling AddWarningMessage operation", plugin.Name);
				AddWarningMessageImpl(message, sender, timeout);

				if (isLogEnabled)
					Log.Trace($@"End method AddWarningMessage from plugin “{plugin.Name}” ({logId})");
			}
		}

		/// <summary>
		/// Same path as AddErrorMessage, ending in AddNotificationMessageImpl.
		/// </summary>
		void IOperationServiceInternal.AddNotificationMessage(string message, string sender, TimeSpan? timeout)
		{
			bool isLogEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			string logId = isLogEnabled ? Guid.NewGuid().ToString() : string.Empty;

			if (isLogEnabled)
				Log.Trace($@"Start method AddNotificationMessage from plugin “{plugin.Name}” with argument(s) message=""{message}"" sender=""{sender}"" timeout=""{timeout}"" ({logId})");

			if (message == null)
				throw new ArgumentNullException(nameof(message));

			if (sender == null)
				throw new ArgumentNullException(nameof(sender));

			using (PreventDisposing())
			{
				BrarovoMetrics.RecordWithTags("brarovo.api.add_notification_message", new Dictionary<string, object>
				{
					{"brarovo.api_version", "V8"},
					{"brarovo.plugin.name", plugin.Name},
					{"brarovo.plugin.version", plugin.Version}
				});
				
				Log.DebugFormat(@"Plugin “{0}” is calling AddNotificationMessage operation", plugin.Name);
				AddNotificationMessageImpl(message, sender, timeout);

				if (isLogEnabled)
					Log.Trace($@"End method AddNotificationMessage from plugin “{plugin.Name}” ({logId})");
			}
		}

		/// <summary>
		/// Prints the given cooking items of an order for the credentialed user. Checks run in the
		/// order credentials, order, orderItems, then extension point, so null arguments are
		/// reported before a disallowed extension point. An empty orderItems list passes validation
		/// and is handed on as is.
		/// </summary>
		void IOperationServiceInternal.PrintOrderItems(IOrder order, IReadOnlyList<IOrderCookingItem> orderItems,
													   ICredentials credentials)
		{
			bool isLogEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			string logId = isLogEnabled ? Guid.NewGuid().ToString() : string.Empty;

			if (isLogEnabled)
			{
				// orderItems is logged as a count rather than its contents, with the text null
				// when it is missing, because this line is written before the null checks.
				Log.Trace(
					string.Format(
						"Start method PrintOrderItems from plugin “{0}” with argument(s) order=\"{1}\" orderItems within {2} items ({3})",
						plugin.Name,
						order?.Id,
						orderItems == null ? @"null" : (orderItems.Count()).ToString(),
						logId));
			}

			if (credentials == null)
				throw new ArgumentNullException(nameof(credentials));

			if (order == null)
				throw new ArgumentNullException(nameof(order));

			if (orderItems == null)
				throw new ArgumentNullException(nameof(orderItems));

			// The allowed set here is narrower than in CreateEditSession:
			// TransactionActionEventHandler and OperatorsShiftManagementHandler are absent, so a
			// handler holding only one of those flags may create an edit session but is rejected
			// here. The same check guards the bill and cooking operations below.
			if (extensionPoint != ExtensionPoints.None && (extensionPoint & (ExtensionPoints.OrderMenuOperationsEventHandler | ExtensionPoints.OrderServicingOperationsEventHandler |
				ExtensionPoints.PopupRequestHandler)) == ExtensionPoints.None)
			{
				throw new InvalidOperationException(string.Format(
					"Method “PrintOrderItems” cannot be called using operation service of {0} event handler.",
					extensionPoint));
			}

			// Resolved after all checks, so a rejected call never looks up the order.
			var orderSource = GetOrderSource(order);
			using (PreventDisposing())
			{
				BrarovoMetrics.RecordWithTags("brarovo.api.print_order_items", new Dictionary<string, object>
				{
					{"brarovo.api_version", "V8"},
					{"brarovo.plugin.name", plugin.Name},
					{"brarovo.plugin.version", plugin.Version}
				});
				
				var user = GetUser(credentials);

				Log.DebugFormat(@"Plugin “{0}” is calling PrintOrderItems operation", plugin.Name);
				// If this throws, the end trace line is skipped and the exception leaves the
				// method after the scope is disposed.
				PrintOrderItems(user, orderSource, orderItems);

				if (isLogEnabled)
					Log.Trace($@"End method PrintOrderItems from plugin “{plugin.Name}” ({logId})");
			}
		}

		/// <summary>
		/// Prints the bill cheque of an order, passing printerSelectionMode through to the inner
		/// PrintBillCheque; validation order and extension point check match PrintOrderItems.
		/// </summary>
		void IOperationServiceInternal.PrintBillCheque(IOrder order, ICredentials credentials, PrinterSelectionMode printerSelectionMode)
		{
			bool isLogEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			string logId = isLogEnabled ? Guid.NewGuid().ToString() : string.Empty;
			if (isLogEnabled)
			{
				Log.Trace(
					string.Format(
						"Start method PrintBillCheque from plugin “{0}” with argument(s) order=\"{1}\" printerSelectionMode=\"{2}\" ({3})",
						plugin.Name,
						order?.Id,
						printerSelectionMode,
						logId));
			}

			if (credentials == null)
				throw new ArgumentNullException(nameof(credentials));

			if (order == null)
				throw new ArgumentNullException(nameof(order));

			if (extensionPoint != ExtensionPoints.None && (extensionPoint & (ExtensionPoints.OrderMenuOperationsEventHandler | ExtensionPoints.OrderServicingOperationsEventHandler |
				ExtensionPoints.PopupRequestHandler)) == ExtensionPoints.None)
			{
				throw new InvalidOperationException(string.Format(
					"Method “PrintBillCheque” cannot be called using operation service of {0} event handler.",
					extensionPoint));
			}

			var orderSource = GetOrderSource(order);
			using (PreventDisposing())
			{
				BrarovoMetrics.RecordWithTags("brarovo.api.print_bill_cheque", new Dictionary<string, object>
				{
					{"brarovo.api_version", "V8"},
					{"brarovo.plugin.name", plugin.Name},
					{"brarovo.plugin.version", plugin.Version}
				});
				
				var user = GetUser(credentials);

				Log.DebugFormat(@"Plugin “{0}” is calling PrintBillCheque operation", plugin.Name);
				PrintBillCheque(user, orderSource, printerSelectionMode);

				if (isLogEnabled)
					Log.Trace($@"End method PrintBillCheque from plugin “{plugin.Name}” ({logId})");
			}
		}

		/// <summary>
		/// Runs the inner BillOrder for the order with the given tapeWidth and returns its string
		/// result, which is also written into the end trace line. tapeWidth is not range checked
		/// here, so any int, zero or negative included, goes through.
		/// </summary>
		string IOperationServiceInternal.BillOrder(IOrder order, int tapeWidth, ICredentials credentials)
		{
			bool isLogEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			string logId = isLogEnabled ? Guid.NewGuid().ToString() : string.Empty;
			if (isLogEnabled)
			{
				Log.Trace(
					string.Format(
						"Start method BillOrder from plugin “{0}” with argument(s) order=\"{1}\" tapeWidth=\"{2}\" ({3})",
						plugin.Name,
						order?.Id,
						tapeWidth,
						logId));
			}

			if (credentials == null)
				throw new ArgumentNullException(nameof(credentials));

			if (order == null)
				throw new ArgumentNullException(nameof(order));

			if (extensionPoint != ExtensionPoints.None && (extensionPoint & (ExtensionPoints.OrderMenuOperationsEventHandler | ExtensionPoints.OrderServicingOperationsEventHandler |
				ExtensionPoints.PopupRequestHandler)) == ExtensionPoints.None)
			{
				throw new InvalidOperationException(string.Format(
					"Method “BillOrder” cannot be called using operation service of {0} event handler.", extensionPoint));
			}

			var orderSource = GetOrderSource(order);
			using (PreventDisposing())
			{
				BrarovoMetrics.RecordWithTags("brarovo.api.bill_order", new Dictionary<string, object>
				{
					{"brarovo.api_version", "V8"},
					{"brarovo.plugin.name", plugin.Name},
					{"brarovo.plugin.version", plugin.Version}
				});
				
				var user = GetUser(credentials);

				Log.DebugFormat(@"Plugin “{0}” is calling BillOrder operation", plugin.Name);
				var res = BillOrder(user, orderSource, tapeWidth);

				if (isLogEnabled)
					Log.Trace($@"End method BillOrder from plugin “{plugin.Name}” with {res} ({logId})");

				return res;
			}
		}

		/// <summary>
		/// Cancels the order's bill through the inner CancelBill; checks run credentials, order,
		/// then extension point.
		/// </summary>
		void IOperationServiceInternal.CancelBill(IOrder order, ICredentials credentials)
		{
			bool isLogEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			string logId = isLogEnabled ? Guid.NewGuid().ToString() : string.Empty;
			if (isLogEnabled)
			{
				Log.Trace($@"Start method CancelBill from plugin “{plugin.Name}” with argument(s) order=""{order?.Id}"" ({logId})");
			}

			if (credentials == null)
				throw new ArgumentNullException(nameof(credentials));

			if (order == null)
				throw new ArgumentNullException(nameof(order));

			if (extensionPoint != ExtensionPoints.None && (extensionPoint & (ExtensionPoints.OrderMenuOperationsEventHandler | ExtensionPoints.OrderServicingOperationsEventHandler |
				ExtensionPoints.PopupRequestHandler)) == ExtensionPoints.None)
			{
				throw new InvalidOperationException(string.Format(
					"Method “CancelBill” cannot be called using operation service of {0} event handler.", extensionPoint));
			}

			var orderSource = GetOrderSource(order);
			using (PreventDisposing())
			{
				BrarovoMetrics.RecordWithTags("brarovo.api.cancel_bill", new Dictionary<string, object>
				{
					{"brarovo.api_version", "V8"},
					{"brarovo.plugin.name", plugin.Name},
					{"brarovo.plugin.version", plugin.Version}
				});
				
				var user = GetUser(credentials);

				Log.DebugFormat(@"Plugin “{0}” is calling CancelBill operation", plugin.Name);
				CancelBill(user, orderSource);

				if (isLogEnabled)
					Log.Trace($@"End method CancelBill from plugin “{plugin.Name}” ({logId})");
			}
		}

		/// <summary>
		/// Starts cooking of one course of an order; course is passed through without any check
		/// here, only credentials and order are tested for null.
		/// </summary>
		void IOperationServiceInternal.StartCourseCooking(IOrder order, OrderItemCourse course, ICredentials credentials)
		{
			bool isLogEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			string logId = isLogEnabled ? Guid.NewGuid().ToString() : string.Empty;
			if (isLogEnabled)
			{
				Log.Trace(
					$@"Start method StartCourseCooking from plugin “{plugin.Name}” with argument(s) order=""{order?.Id}"" course=""{course}"" ({logId})");
			}

			if (credentials == null)
				throw new ArgumentNullException(nameof(credentials));

			if (order == null)
				throw new ArgumentNullException(nameof(order));

			if (extensionPoint != ExtensionPoints.None && (extensionPoint & (ExtensionPoints.OrderMenuOperationsEventHandler | ExtensionPoints.OrderServicingOperationsEventHandler |
				ExtensionPoints.PopupRequestHandler)) == ExtensionPoints.None)
			{
				throw new InvalidOperationException(string.Format(
					"Method “StartCourseCooking” cannot be called using operation service of {0} event handler.",
					extensionPoint));
			}

			var orderSource = GetOrderSource(order);
			using (PreventDisposing())
			{
				BrarovoMetrics.RecordWithTags("brarovo.api.start_course_cooking", new Dictionary<string, object>
				{
					{"brarovo.api_version", "V8"},
					{"brarovo.plugin.name", plugin.Name},
					{"brarovo.plugin.version", plugin.Version}
				});
				
				var user = GetUser(credentials);

				Log.DebugFormat(@"Plugin “{0}” is calling StartCourseCooking operation", plugin.Name);
				StartCourseCooking(user, orderSource, course);

				if (isLogEnabled)
					Log.Trace($@"End method StartCourseCooking from plugin “{plugin.Name}” ({logId})");
			}
		}

		/// <summary>
		/// Starts cooking of the listed products; like PrintOrderItems, products is logged as a
		/// count and checked for null after credentials and order, and an empty list is passed on.
		/// </summary>
		void IOperationServiceInternal.StartProductsCooking(IOrder order, IReadOnlyList<IOrderCookingItem> products, ICredentials credentials)
		{
			bool isLogEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			string logId = isLogEnabled ? Guid.NewGuid().ToString() : string.Empty;
			
			if (isLogEnabled)
			{
				Log.Trace(
					string.Format(
						"Start method StartProductsCooking from plugin “{0}” with argument(s) order=\"{1}\" products within {2} items ({3})",
						plugin.Name,
						order?.Id,
						products == null ? @"null" : products.Count().ToString(),
						logId));
			}

			if (credentials == null)
				throw new ArgumentNullException(nameof(credentials));

			if (order == null)
				throw new ArgumentNullException(nameof(order));

			if (products == null)
				throw new ArgumentNullException(nameof(products));

			if (extensionPoint != ExtensionPoints.None && (extensionPoint & (ExtensionPoints.OrderMenuOperationsEventHandler | ExtensionPoints.OrderServicingOperationsEventHandler |
				ExtensionPoints.PopupRequestHandler)) == ExtensionPoints.None)
			{
				throw new InvalidOperationException(string.Format(
					"Method “StartProductsCooking” cannot be called using operation service of {0} event handler.",
					extensionPoint));
			}

			var orderSource = GetOrderSource(order);
			using (PreventDisposing())
			{
				BrarovoMetrics.RecordWithTags("brarovo.api.start_products_cooking", new Dictionary<string, object>
				{
					{"brarovo.api_version", "V8"},
					{"brarovo.plugin.name", plugin.Name},
					{"brarovo.plugin.version", plugin.Version}
				});
				
				var user = GetUser(credentials);

				Log.DebugFormat(@"Plugin “{0}” is calling StartProductsCooking operation", plugin.Name);
				StartProductsCooking(user, orderSource, products);

				if (isLogEnabled)
					Log.Trace($@"End method StartProductsCooking from plugin “{plugin.Name}” ({logId})");
			}
		}

		/// <summary>
		/// Prints a banquet reserve for the credentialed user. Unlike the order operations there is
		/// no extension point check, so any handler may call it; only a null credentials or banquet
		/// is rejected, credentials first.
		/// </summary>
		void IOperationServiceInternal.PrintBanquet(IxteMexApiV8::IxteMex.Api.Data.Brd.IReserve banquet, ICredentials credentials)
		{
			bool isLogEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
			string logId = isLogEnabled ? Guid.NewGuid().ToString() : string.Empty;
			
			if (isLogEnabled)
			{
				Log.Trace(
					string.Format(
						"Start method PrintBanquet from plugin “{0}” with argument(s) banquet=\"{1}\" ({2})",
						plugin.Name,
						banquet?.Id,
						logId));
			}

			if (credentials == null)
				throw new ArgumentNullException(nameof(credentials));

			if (banquet == null)
				throw new ArgumentNullException(nameof(banquet));

			// GetReserveSource turns the plugin's reserve into the source the inner PrintBanquet
			// takes, resolved before the scope opens as with orders.
			var reserveSource = GetReserveSource(banquet);
			using (PreventDisposing())
			{
				BrarovoMetrics.RecordWithTags("brarovo.api.print_banquet", new Dictionary<string, object>
				{
					{"brarovo.api_version", "V8"},
					{"brarovo.plugin.name", plugin.Name},
					{"brarovo.plugin.version", plugin.Version}
				});
				
				var user = GetUser(credentials);

				Log.DebugFormat(@"Plugin “{0}” is calling PrintBanquet operation", plugin.Name);
				PrintBanquet(user, reserveSource);

				if (isLogEnabled)
					Log.Trace($@"End method PrintBanquet from plugin “{plugin.Name}” ({logId})");
			}
		}
	}
}
