/*
 * Exposes ride, kitchen-order, product, waiter-team, status-bar and handler-registration
 * operations to a plugin through explicit interface implementations, each wrapping a same-named
 * member of this class that takes the same or server-side arguments. Every wrapper follows one
 * order: read the trace level once, record a tagged metric, optionally log a start line under a
 * fresh trace id, reject null arguments, then take the read lock returned by PreventDisposing and
 * release it in a finally block. Credentials, users and kitchen orders are resolved to server-side
 * objects before the inner call. Results are projected into API types where needed, and
 * disposables are registered with the plugin and wrapped in RemotableDisposable before they are
 * returned.
 */
extern alias IxteMexApiV10;
extern alias IxteMexApiV10Preview2;
using System;
using System.Collections.Generic;
using System.Linq;
using BrarovoLogExtensions = Brarovo.Framework.Common.Log.ILogExtensions;
namespace IxteMex.Api.V10Preview2
{
    using IxteMexApiV10::IxteMex.Api;
	using IxteMexApiV10Preview2::IxteMex.Api.V10Preview2;

	internal sealed partial class OperationServiceInternal : IxteMex.Api.Extensions.DisconnectableMarshalByRefObject, IOperationServiceInternal
	{
		#region Diagnostics

		/// <summary>
		/// Each wrapper calls this once and keeps the result in a local. The start and end trace
		/// lines are then both written or both skipped, even if the log level changes while the
		/// call runs.
		/// </summary>
		private global::System.Boolean IsTraceEnabled()
		{
			return Log.Logger.IsEnabledFor(global::log4net.Core.Level.Trace);
		}

		/// <summary>
		/// Every wrapper calls this before its null checks, so calls that later fail with
		/// ArgumentNullException are still counted. Tags include the API version string and the
		/// calling plugin's Name and Version, read from the plugin field on each call.
		/// </summary>
		private void RecordOperationMetric(global::System.String metricName)
		{
			global::Brarovo.Telemetry.BrarovoMetrics.RecordWithTags(metricName, new global::System.Collections.Generic.Dictionary<global::System.String, global::System.Object>
			{
				{ "brarovo.api_version", "V10Preview2" },
				{ "brarovo.plugin.name", plugin.Name },
				{ "brarovo.plugin.version", plugin.Version }
			});
		}

		#endregion

		#region ChangeRideExternalCourier

		void IOperationServiceInternal.ChangeRideExternalCourier(global::System.Guid rideId, global::System.String courierName, global::System.String courierPhone, global::System.String courierComment, IxteMexApiV10::IxteMex.Api.Data.Security.ICredentials credentials)
		{
			global::System.Boolean isTraceEnabled = IsTraceEnabled();
			// A GUID is generated only when tracing is on; otherwise the id stays empty to avoid
			// the cost. The same id ends both the start line and the end line, so the two can be
			// matched in an interleaved log.
			global::System.String traceId = isTraceEnabled ? global::System.Guid.NewGuid().ToString() : global::System.String.Empty;
			// Recorded before validation, so the metric counts attempts rather than successful
			// calls.
			RecordOperationMetric("brarovo.api.change_ride_external_courier");
			if (isTraceEnabled)
			{
				BrarovoLogExtensions.Trace(Log, string.Format("Start method ChangeRideExternalCourier from plugin “{0}” with argument(s) rideId=\"{1}\" courierName=\"{2}\" courierPhone=\"{3}\" courierComment=\"{4}\" ({5})", plugin.Name, rideId, courierName, courierPhone, courierComment, traceId));
			}
			// Only credentials are validated. The courier name, phone and comment strings are
			// passed on unchecked and may be null.
			if (credentials == null)
			{
				throw new ArgumentNullException("credentials");
			}
			// The lock is taken after validation, so a rejected argument never acquires it.
			// Disposal sits in finally, so the lock is released on every path, including
			// exceptions from GetUser or the inner call.
			Brarovo.Framework.Common.ReaderWriterLockSlimExtensions.ReadLock preventDisposingGroup = PreventDisposing();
			try
			{
				// Credentials are resolved to a server-side user inside the try block. A failure
				// here still releases the lock.
				global::Brarovo.CashServer.Services.Data.IUser userSource = this.GetUser(credentials);
				Log.DebugFormat("Plugin “{0}” is calling ChangeRideExternalCourier operation", plugin.Name);
				// Calls the class's own ChangeRideExternalCourier overload that takes the resolved
				// user in place of credentials.
				ChangeRideExternalCourier(userSource, rideId, courierName, courierPhone, courierComment);
				if (isTraceEnabled)
				{
					// The end line is written only when the inner call returns normally. An
					// exception leaves a start line with no matching end for this trace id.
					BrarovoLogExtensions.Trace(Log, string.Format("End method ChangeRideExternalCourier from plugin “{0}” ({1})", plugin.Name, traceId));
				}
			}
			finally
			{
				preventDisposingGroup.Dispose();
			}
		}

		#endregion

		#region ChangeRideStatus

		/// <summary>
		/// Same shape as ChangeRideExternalCourier. Only credentials are checked; statusDetails may
		/// be null and newStatus is passed through unchanged.
		/// </summary>
		void IOperationServiceInternal.ChangeRideStatus(global::System.Guid rideId, IxteMexApiV10::IxteMex.Api.Data.Brd.RideStatus newStatus, global::System.String statusDetails, IxteMexApiV10::IxteMex.Api.Data.Security.ICredentials credentials)
		{
			global::System.Boolean isTraceEnabled = IsTraceEnabled();
			global::System.String traceId = isTraceEnabled ? global::System.Guid.NewGuid().ToString() : global::System.String.Empty;
			RecordOperationMetric("brarovo.api.change_ride_status");
			if (isTraceEnabled)
			{
				BrarovoLogExtensions.Trace(Log, string.Format("Start method ChangeRideStatus from plugin “{0}” with argument(s) rideId=\"{1}\" newStatus=\"{2}\" statusDetails=\"{3}\" ({4})", plugin.Name, rideId, newStatus, statusDetails, traceId));
			}
			if (credentials == null)
			{
				throw new ArgumentNullException("credentials");
			}
			Brarovo.Framework.Common.ReaderWriterLockSlimExtensions.ReadLock preventDisposingGroup = PreventDisposing();
			try
			{
				// The resolved user is passed to the inner overload in place of the
				// plugin-supplied credentials.
				global::Brarovo.CashServer.Services.Data.IUser userSource = this.GetUser(credentials);
				Log.DebugFormat("Plugin “{0}” is calling ChangeRideStatus operation", plugin.Name);
				ChangeRideStatus(userSource, rideId, newStatus, statusDetails);
				if (isTraceEnabled)
				{
					BrarovoLogExtensions.Trace(Log, string.Format("End method ChangeRideStatus from plugin “{0}” ({1})", plugin.Name, traceId));
				}
			}
			finally
			{
				preventDisposingGroup.Dispose();
			}
		}

		#endregion

		#region UpdateDeliveryOrderEditScreenButtonState

		/// <summary>
		/// Takes no credentials and checks no arguments. The caption, the two nullable flags and
		/// the icon string all go straight to the inner call, so nulls here are left for it to
		/// interpret.
		/// </summary>
		void IOperationServiceInternal.UpdateDeliveryOrderEditScreenButtonState(global::System.Guid buttonId, global::System.String caption, global::System.Boolean? isChecked, global::System.Boolean? isEnabled, global::System.String iconGeometry)
		{
			global::System.Boolean isTraceEnabled = IsTraceEnabled();
			global::System.String traceId = isTraceEnabled ? global::System.Guid.NewGuid().ToString() : global::System.String.Empty;
			RecordOperationMetric("brarovo.api.update_delivery_order_edit_screen_button_state");
			if (isTraceEnabled)
			{
				BrarovoLogExtensions.Trace(Log, string.Format("Start method UpdateDeliveryOrderEditScreenButtonState from plugin “{0}” with argument(s) buttonId=\"{1}\" caption=\"{2}\" isChecked=\"{3}\" isEnabled=\"{4}\" iconGeometry=\"{5}\" ({6})", plugin.Name, buttonId, caption, isChecked, isEnabled, iconGeometry, traceId));
			}
			Brarovo.Framework.Common.ReaderWriterLockSlimExtensions.ReadLock preventDisposingGroup = PreventDisposing();
			try
			{
				Log.DebugFormat("Plugin “{0}” is calling UpdateDeliveryOrderEditScreenButtonState operation", plugin.Name);
				UpdateDeliveryOrderEditScreenButtonState(buttonId, caption, isChecked, isEnabled, iconGeometry);
				if (isTraceEnabled)
				{
					BrarovoLogExtensions.Trace(Log, string.Format("End method UpdateDeliveryOrderEditScreenButtonState from plugin “{0}” ({1})", plugin.Name, traceId));
				}
			}
			finally
			{
				preventDisposingGroup.Dispose();
			}
		}

		#endregion

		#region AddStatusBarInfo

		/// <summary>
		/// Unlike the button-state update, text must be non-null. The numeric rank and widthRate go
		/// through without range checks here.
		/// </summary>
		global::System.IDisposable IOperationServiceInternal.AddStatusBarInfo(global::System.String text, global::System.Boolean isError, global::System.Byte rank, global::System.Double widthRate)
		{
			global::System.Boolean isTraceEnabled = IsTraceEnabled();
			global::System.String traceId = isTraceEnabled ? global::System.Guid.NewGuid().ToString() : global::System.String.Empty;
			RecordOperationMetric("brarovo.api.add_status_bar_info");
			if (isTraceEnabled)
			{
				BrarovoLogExtensions.Trace(Log, string.Format("Start method AddStatusBarInfo from plugin “{0}” with argument(s) text=\"{1}\" isError=\"{2}\" rank=\"{3}\" widthRate=\"{4}\" ({5})", plugin.Name, text, isError, rank, widthRate, traceId));
			}
			if (text == null)
			{
				throw new ArgumentNullException("text");
			}
			Brarovo.Framework.Common.ReaderWriterLockSlimExtensions.ReadLock preventDisposingGroup = PreventDisposing();
			try
			{
				Log.DebugFormat("Plugin “{0}” is calling AddStatusBarInfo operation", plugin.Name);
				// The inner call returns the disposable for the added item. It is registered with
				// the plugin first and then wrapped for return.
				global::System.IDisposable returnValue = AddStatusBarInfo(text, isError, rank, widthRate);
				// AddResource hands the disposable to the plugin object. The plugin therefore
				// holds the inner disposable, while the caller receives only the
				// RemotableDisposable wrapper built on the next line.
				plugin.AddResource(returnValue);
				// The wrapper is what crosses back to the plugin, since this class derives from a
				// marshal-by-ref base. It is built after AddResource, so if its construction
				// throws, the resource is already registered with the plugin.
				global::IxteMex.Api.Extensions.RemotableDisposable remotableReturnValue = new global::IxteMex.Api.Extensions.RemotableDisposable(returnValue);
				if (isTraceEnabled)
				{
					// Logs the wrapper through its string form, not the inner disposable.
					BrarovoLogExtensions.Trace(Log, string.Format("End method AddStatusBarInfo from plugin “{0}” with {1} ({2})", plugin.Name, remotableReturnValue, traceId));
				}
				return remotableReturnValue;
			}
			finally
			{
				preventDisposingGroup.Dispose();
			}
		}

		#endregion

		#region RegisterCustomRoundingHandler

		/// <summary>
		/// Registers an order-to-decimal callback. The returned handle follows the same
		/// AddResource-then-wrap path as AddStatusBarInfo.
		/// </summary>
		global::System.IDisposable IOperationServiceInternal.RegisterCustomRoundingHandler(IxteMexApiV10::IxteMex.Api.RemotingHelpers.IRemotableFunc<IxteMexApiV10::IxteMex.Api.Data.Orders.IOrder, global::System.Decimal> callback)
		{
			global::System.Boolean isTraceEnabled = IsTraceEnabled();
			global::System.String traceId = isTraceEnabled ? global::System.Guid.NewGuid().ToString() : global::System.String.Empty;
			RecordOperationMetric("brarovo.api.register_custom_rounding_handler");
			if (isTraceEnabled)
			{
				BrarovoLogExtensions.Trace(Log, string.Format("Start method RegisterCustomRoundingHandler from plugin “{0}” with argument(s) callback=\"{1}\" ({2})", plugin.Name, callback, traceId));
			}
			if (callback == null)
			{
				throw new ArgumentNullException("callback");
			}
			Brarovo.Framework.Common.ReaderWriterLockSlimExtensions.ReadLock preventDisposingGroup = PreventDisposing();
			try
			{
				Log.DebugFormat("Plugin “{0}” is calling RegisterCustomRoundingHandler operation", plugin.Name);
				// The plugin's IRemotableFunc is passed through
				// RemotableCallbackHelper.InvokeRemotable with the same type arguments before the
				// inner registration receives it. The inner method never sees the raw remotable
				// interface.
				global::System.IDisposable returnValue = RegisterCustomRoundingHandler(IxteMex.Api.V10Preview2.Helpers.RemotableCallbackHelper.InvokeRemotable<IxteMexApiV10::IxteMex.Api.Data.Orders.IOrder, global::System.Decimal>(callback));
				// Registered with the plugin before wrapping, matching AddStatusBarInfo.
				plugin.AddResource(returnValue);
				global::IxteMex.Api.Extensions.RemotableDisposable remotableReturnValue = new global::IxteMex.Api.Extensions.RemotableDisposable(returnValue);
				if (isTraceEnabled)
				{
					BrarovoLogExtensions.Trace(Log, string.Format("End method RegisterCustomRoundingHandler from plugin “{0}” with {1} ({2})", plugin.Name, remotableReturnValue, traceId));
				}
				return remotableReturnValue;
			}
			finally
			{
				preventDisposingGroup.Dispose();
			}
		}

		#endregion

		#region RegisterBeforeFormatDocumentHandler

		/// <summary>
		/// The callback maps a (Guid, Document) pair to a Document.
		/// RegisterAfterFormatDocumentHandler below takes the same callback type and differs only
		/// in the inner method and metric name.
		/// </summary>
		global::System.IDisposable IOperationServiceInternal.RegisterBeforeFormatDocumentHandler(IxteMexApiV10::IxteMex.Api.RemotingHelpers.IRemotableFunc<global::System.ValueTuple<global::System.Guid, IxteMexApiV10::IxteMex.Api.Data.Print.Document>, IxteMexApiV10::IxteMex.Api.Data.Print.Document> callback)
		{
			global::System.Boolean isTraceEnabled = IsTraceEnabled();
			global::System.String traceId = isTraceEnabled ? global::System.Guid.NewGuid().ToString() : global::System.String.Empty;
			RecordOperationMetric("brarovo.api.register_before_format_document_handler");
			if (isTraceEnabled)
			{
				BrarovoLogExtensions.Trace(Log, string.Format("Start method RegisterBeforeFormatDocumentHandler from plugin “{0}” with argument(s) callback=\"{1}\" ({2})", plugin.Name, callback, traceId));
			}
			if (callback == null)
			{
				throw new ArgumentNullException("callback");
			}
			Brarovo.Framework.Common.ReaderWriterLockSlimExtensions.ReadLock preventDisposingGroup = PreventDisposing();
			try
			{
				Log.DebugFormat("Plugin “{0}” is calling RegisterBeforeFormatDocumentHandler operation", plugin.Name);
				// The tuple type arguments must match the parameter's IRemotableFunc exactly, or
				// InvokeRemotable will not bind to this callback.
				global::System.IDisposable returnValue = RegisterBeforeFormatDocumentHandler(IxteMex.Api.V10Preview2.Helpers.RemotableCallbackHelper.InvokeRemotable<global::System.ValueTuple<global::System.Guid, IxteMexApiV10::IxteMex.Api.Data.Print.Document>, IxteMexApiV10::IxteMex.Api.Data.Print.Document>(callback));
				plugin.AddResource(returnValue);
				global::IxteMex.Api.Extensions.RemotableDisposable remotableReturnValue = new global::IxteMex.Api.Extensions.RemotableDisposable(returnValue);
				if (isTraceEnabled)
				{
					BrarovoLogExtensions.Trace(Log, string.Format("End method RegisterBeforeFormatDocumentHandler from plugin “{0}” with {1} ({2})", plugin.Name, remotableReturnValue, traceId));
				}
				return remotableReturnValue;
			}
			finally
			{
				preventDisposingGroup.Dispose();
			}
		}

		#endregion

		#region RegisterAfterFormatDocumentHandler

		/// <summary>
		/// Mirror of RegisterBeforeFormatDocumentHandler, with the same null check, callback
		/// adaptation and resource registration.
		/// </summary>
		global::System.IDisposable IOperationServiceInternal.RegisterAfterFormatDocumentHandler(IxteMexApiV10::IxteMex.Api.RemotingHelpers.IRemotableFunc<global::System.ValueTuple<global::System.Guid, IxteMexApiV10::IxteMex.Api.Data.Print.Document>, IxteMexApiV10::IxteMex.Api.Data.Print.Document> callback)
		{
			global::System.Boolean isTraceEnabled = IsTraceEnabled();
			global::System.String traceId = isTraceEnabled ? global::System.Guid.NewGuid().ToString() : global::System.String.Empty;
			RecordOperationMetric("brarovo.api.register_after_format_document_handler");
			if (isTraceEnabled)
			{
				BrarovoLogExtensions.Trace(Log, string.Format("Start method RegisterAfterFormatDocumentHandler from plugin “{0}” with argument(s) callback=\"{1}\" ({2})", plugin.Name, callback, traceId));
			}
			if (callback == null)
			{
				throw new ArgumentNullException("callback");
			}
			Brarovo.Framework.Common.ReaderWriterLockSlimExtensions.ReadLock preventDisposingGroup = PreventDisposing();
			try
			{
				Log.DebugFormat("Plugin “{0}” is calling RegisterAfterFormatDocumentHandler operation", plugin.Name);
				global::System.IDisposable returnValue = RegisterAfterFormatDocumentHandler(IxteMex.Api.V10Preview2.Helpers.RemotableCallbackHelper.InvokeRemotable<global::System.ValueTuple<global::System.Guid, IxteMexApiV10::IxteMex.Api.Data.Print.Document>, IxteMexApiV10::IxteMex.Api.Data.Print.Document>(callback));
				plugin.AddResource(returnValue);
				global::IxteMex.Api.Extensions.RemotableDisposable remotableReturnValue = new global::IxteMex.Api.Extensions.RemotableDisposable(returnValue);
				if (isTraceEnabled)
				{
					BrarovoLogExtensions.Trace(Log, string.Format("End method RegisterAfterFormatDocumentHandler from plugin “{0}” with {1} ({2})", plugin.Name, remotableReturnValue, traceId));
				}
				return remotableReturnValue;
			}
			finally
			{
				preventDisposingGroup.Dispose();
			}
		}

		#endregion

		#region GetProductByBarcode

		/// <summary>
		/// barcode must be non-null, but an empty string is not rejected here. includeDeleted is
		/// passed through to the inner lookup.
		/// </summary>
		IxteMexApiV10::IxteMex.Api.Data.Assortment.IProduct IOperationServiceInternal.GetProductByBarcode(global::System.String barcode, global::System.Boolean includeDeleted)
		{
			global::System.Boolean isTraceEnabled = IsTraceEnabled();
			global::System.String traceId = isTraceEnabled ? global::System.Guid.NewGuid().ToString() : global::System.String.Empty;
			RecordOperationMetric("brarovo.api.get_product_by_barcode");
			if (isTraceEnabled)
			{
				BrarovoLogExtensions.Trace(Log, string.Format("Start method GetProductByBarcode from plugin “{0}” with argument(s) barcode=\"{1}\" includeDeleted=\"{2}\" ({3})", plugin.Name, barcode, includeDeleted, traceId));
			}
			if (barcode == null)
			{
				throw new ArgumentNullException("barcode");
			}
			Brarovo.Framework.Common.ReaderWriterLockSlimExtensions.ReadLock preventDisposingGroup = PreventDisposing();
			try
			{
				Log.DebugFormat("Plugin “{0}” is calling GetProductByBarcode operation", plugin.Name);
				// The inner lookup returns a server-side product, which a new Projector instance
				// converts into the API IProduct. One Projector is created per call and then
				// dropped.
				IxteMexApiV10::IxteMex.Api.Data.Assortment.IProduct returnValue = new IxteMex.Api.V10Preview2.Data.Projector().CreateFrom(GetProductByBarcode(barcode, includeDeleted));
				if (isTraceEnabled)
				{
					BrarovoLogExtensions.Trace(Log, string.Format("End method GetProductByBarcode from plugin “{0}” with {1} ({2})", plugin.Name, returnValue, traceId));
				}
				return returnValue;
			}
			finally
			{
				preventDisposingGroup.Dispose();
			}
		}

		#endregion
		
		#region TryGetRideByDeliveryOrderId

		/// <summary>
		/// orderId is a non-nullable Guid, so there is nothing to null-check. The inner result is
		/// already the API Ride type and is returned without projection.
		/// </summary>
		IxteMexApiV10::IxteMex.Api.Data.Brd.Ride IOperationServiceInternal.TryGetRideByDeliveryOrderId(global::System.Guid orderId)
		{
			global::System.Boolean isTraceEnabled = IsTraceEnabled();
			global::System.String traceId = isTraceEnabled ? global::System.Guid.NewGuid().ToString() : global::System.String.Empty;
			RecordOperationMetric("brarovo.api.try_get_ride_by_delivery_order_id");
			if (isTraceEnabled)
			{
				BrarovoLogExtensions.Trace(Log, string.Format("Start method TryGetRideByDeliveryOrderId from plugin “{0}” with argument(s) orderId=\"{1}\" ({2})", plugin.Name, orderId, traceId));
			}
			Brarovo.Framework.Common.ReaderWriterLockSlimExtensions.ReadLock preventDisposingGroup = PreventDisposing();
			try
			{
				Log.DebugFormat("Plugin “{0}” is calling TryGetRideByDeliveryOrderId operation", plugin.Name);
				IxteMexApiV10::IxteMex.Api.Data.Brd.Ride returnValue = TryGetRideByDeliveryOrderId(orderId);
				if (isTraceEnabled)
				{
					BrarovoLogExtensions.Trace(Log, string.Format("End method TryGetRideByDeliveryOrderId from plugin “{0}” with {1} ({2})", plugin.Name, returnValue, traceId));
				}
				return returnValue;
			}
			finally
			{
				preventDisposingGroup.Dispose();
			}
		}

		#endregion

		#region TryGetWaiterTeamForUser

		/// <summary>
		/// The user is mapped to a server-side user, and the inner result is projected back into an
		/// API IWaiterTeam.
		/// </summary>
		IxteMexApiV10::IxteMex.Api.Data.Device.IWaiterTeam IOperationServiceInternal.TryGetWaiterTeamForUser(IxteMexApiV10::IxteMex.Api.Data.Security.IUser user)
		{
			global::System.Boolean isTraceEnabled = IsTraceEnabled();
			global::System.String traceId = isTraceEnabled ? global::System.Guid.NewGuid().ToString() : global::System.String.Empty;
			RecordOperationMetric("brarovo.api.try_get_waiter_team_for_user");
			if (isTraceEnabled)
			{
				// The start trace runs before the null check, so it uses user?.Id. A null user
				// then logs an empty value instead of throwing a NullReferenceException before the
				// ArgumentNullException below.
				BrarovoLogExtensions.Trace(Log, string.Format("Start method TryGetWaiterTeamForUser from plugin “{0}” with argument(s) user=\"{1}\" ({2})", plugin.Name, user?.Id, traceId));
			}
			if (user == null)
			{
				throw new ArgumentNullException("user");
			}
			// GetUserSource runs before PreventDisposing and outside the try block, unlike GetUser
			// in the ride methods. If it throws, no lock has been taken, so none is leaked.
			global::Brarovo.CashServer.Services.Data.IUser userSource = this.GetUserSource(user);
			Brarovo.Framework.Common.ReaderWriterLockSlimExtensions.ReadLock preventDisposingGroup = PreventDisposing();
			try
			{
				Log.DebugFormat("Plugin “{0}” is calling TryGetWaiterTeamForUser operation", plugin.Name);
				// The server-side waiter team is converted to the API interface by a fresh
				// Projector, as in GetProductByBarcode.
				IxteMexApiV10::IxteMex.Api.Data.Device.IWaiterTeam returnValue = new IxteMex.Api.V10Preview2.Data.Projector().CreateFrom(TryGetWaiterTeamForUser(userSource));
				if (isTraceEnabled)
				{
					BrarovoLogExtensions.Trace(Log, string.Format("End method TryGetWaiterTeamForUser from plugin “{0}” with {1} ({2})", plugin.Name, returnValue, traceId));
				}
				return returnValue;
			}
			finally
			{
				preventDisposingGroup.Dispose();
			}
		}

		#endregion

		#region RegisterBuildEInvoiceOrderItemsHandler

		/// <summary>
		/// The callback receives a tuple of the order, an optional Guid, the payment split mode, a
		/// collection of (optional Guid, amount, flag) entries, and the current invoice items. It
		/// returns the invoice items to use.
		/// </summary>
		global::System.IDisposable IOperationServiceInternal.RegisterBuildEInvoiceOrderItemsHandler(IxteMexApiV10::IxteMex.Api.RemotingHelpers.IRemotableFunc<global::System.ValueTuple<IxteMexApiV10::IxteMex.Api.Data.Orders.IOrder, global::System.Guid?, IxteMexApiV10::IxteMex.Api.Data.Payments.PaymentSplitMode, global::System.Collections.Generic.IReadOnlyCollection<global::System.ValueTuple<global::System.Guid?, global::System.Decimal, global::System.Boolean>>, global::System.Collections.Generic.IReadOnlyCollection<IxteMexApiV10::IxteMex.Api.UI.VatInvoiceOrderItem>>, global::System.Collections.Generic.IReadOnlyCollection<IxteMexApiV10::IxteMex.Api.UI.VatInvoiceOrderItem>> callback)
		{
			global::System.Boolean isTraceEnabled = IsTraceEnabled();
			global::System.String traceId = isTraceEnabled ? global::System.Guid.NewGuid().ToString() : global::System.String.Empty;
			RecordOperationMetric("brarovo.api.register_build_e_invoice_order_items_handler");
			if (isTraceEnabled)
			{
				BrarovoLogExtensions.Trace(Log, string.Format("Start method RegisterBuildEInvoiceOrderItemsHandler from plugin “{0}” with argument(s) callback=\"{1}\" ({2})", plugin.Name, callback, traceId));
			}
			if (callback == null)
			{
				throw new ArgumentNullException("callback");
			}
			Brarovo.Framework.Common.ReaderWriterLockSlimExtensions.ReadLock preventDisposingGroup = PreventDisposing();
			try
			{
				Log.DebugFormat("Plugin “{0}” is calling RegisterBuildEInvoiceOrderItemsHandler operation", plugin.Name);
				// The same five-part tuple type is repeated as InvokeRemotable's first type
				// argument. It has to stay in step with the parameter declaration when either
				// changes.
				global::System.IDisposable returnValue = RegisterBuildEInvoiceOrderItemsHandler(IxteMex.Api.V10Preview2.Helpers.RemotableCallbackHelper.InvokeRemotable<global::System.ValueTuple<IxteMexApiV10::IxteMex.Api.Data.Orders.IOrder, global::System.Guid?, IxteMexApiV10::IxteMex.Api.Data.Payments.PaymentSplitMode, global::System.Collections.Generic.IReadOnlyCollection<global::System.ValueTuple<global::System.Guid?, global::System.Decimal, global::System.Boolean>>, global::System.Collections.Generic.IReadOnlyCollection<IxteMexApiV10::IxteMex.Api.UI.VatInvoiceOrderItem>>, global::System.Collections.Generic.IReadOnlyCollection<IxteMexApiV10::IxteMex.Api.UI.VatInvoiceOrderItem>>(callback));
				// Registered with the plugin and then wrapped, following the other handler
				// registrations.
				plugin.AddResource(returnValue);
				global::IxteMex.Api.Extensions.RemotableDisposable remotableReturnValue = new global::IxteMex.Api.Extensions.RemotableDisposable(returnValue);
				if (isTraceEnabled)
				{
					BrarovoLogExtensions.Trace(Log, string.Format("End method RegisterBuildEInvoiceOrderItemsHandler from plugin “{0}” with {1} ({2})", plugin.Name, remotableReturnValue, traceId));
				}
				return remotableReturnValue;
			}
			finally
			{
				preventDisposingGroup.Dispose();
			}
		}

		#endregion

		#region AddOrUpdateKitchevaldeNexternalData

		/// <summary>
		/// Object overload: the kitchen order is resolved to its server-side form before the call.
		/// The id overload below records the same metric name, so the two cannot be told apart in
		/// metrics.
		/// </summary>
		void IOperationServiceInternal.AddOrUpdateKitchevaldeNexternalData(IxteMexApiV10::IxteMex.Api.Data.Kitchen.IKitchenOrder order, global::System.String key, IxteMexApiV10::IxteMex.Api.Data.Common.ExternalDataItem externalDataItem)
		{
			global::System.Boolean isTraceEnabled = IsTraceEnabled();
			global::System.String traceId = isTraceEnabled ? global::System.Guid.NewGuid().ToString() : global::System.String.Empty;
			RecordOperationMetric("brarovo.api.add_or_update_kitchen_order_external_data");
			if (isTraceEnabled)
			{
				// order?.Id guards the trace against a null order, which is rejected only after
				// this line.
				BrarovoLogExtensions.Trace(Log, string.Format("Start method AddOrUpdateKitchevaldeNexternalData from plugin “{0}” with argument(s) order=\"{1}\" key=\"{2}\" externalDataItem=\"{3}\" ({4})", plugin.Name, order?.Id, key, externalDataItem, traceId));
			}
			// The three checks run in parameter order, so with several null arguments the
			// exception names the first one: order, then key, then externalDataItem.
			if (order == null)
			{
				throw new ArgumentNullException("order");
			}
			if (key == null)
			{
				throw new ArgumentNullException("key");
			}
			if (externalDataItem == null)
			{
				throw new ArgumentNullException("externalDataItem");
			}
			// Resolution happens before the lock and outside try, so a failure here leaves no lock
			// held.
			global::Brarovo.CashServer.Services.Data.Kitchen.IKitchenOrder orderSource = this.GetKitchenOrderSource(order);
			Brarovo.Framework.Common.ReaderWriterLockSlimExtensions.ReadLock preventDisposingGroup = PreventDisposing();
			try
			{
				Log.DebugFormat("Plugin “{0}” is calling AddOrUpdateKitchevaldeNexternalData operation", plugin.Name);
				// Calls the class's own overload that takes the server-side kitchen order.
				AddOrUpdateKitchevaldeNexternalData(orderSource, key, externalDataItem);
				if (isTraceEnabled)
				{
					BrarovoLogExtensions.Trace(Log, string.Format("End method AddOrUpdateKitchevaldeNexternalData from plugin “{0}” ({1})", plugin.Name, traceId));
				}
			}
			finally
			{
				preventDisposingGroup.Dispose();
			}
		}

		/// <summary>
		/// Id overload: no order object to resolve, so key and externalDataItem are the only
		/// arguments checked. The Guid is passed straight to the inner overload of the same
		/// signature.
		/// </summary>
		void IOperationServiceInternal.AddOrUpdateKitchevaldeNexternalData(global::System.Guid kitchenOrderId, global::System.String key, IxteMexApiV10::IxteMex.Api.Data.Common.ExternalDataItem externalDataItem)
		{
			global::System.Boolean isTraceEnabled = IsTraceEnabled();
			global::System.String traceId = isTraceEnabled ? global::System.Guid.NewGuid().ToString() : global::System.String.Empty;
			RecordOperationMetric("brarovo.api.add_or_update_kitchen_order_external_data");
			if (isTraceEnabled)
			{
				BrarovoLogExtensions.Trace(Log, string.Format("Start method AddOrUpdateKitchevaldeNexternalData from plugin “{0}” with argument(s) kitchenOrderId=\"{1}\" key=\"{2}\" externalDataItem=\"{3}\" ({4})", plugin.Name, kitchenOrderId, key, externalDataItem, traceId));
			}
			if (key == null)
			{
				throw new ArgumentNullException("key");
			}
			if (externalDataItem == null)
			{
				throw new ArgumentNullException("externalDataItem");
			}
			Brarovo.Framework.Common.ReaderWriterLockSlimExtensions.ReadLock preventDisposingGroup = PreventDisposing();
			try
			{
				Log.DebugFormat("Plugin “{0}” is calling AddOrUpdateKitchevaldeNexternalData operation", plugin.Name);
				// This unqualified call binds to a class member with the same parameter list, not
				// to this explicit interface implementation.
				AddOrUpdateKitchevaldeNexternalData(kitchenOrderId, key, externalDataItem);
				if (isTraceEnabled)
				{
					BrarovoLogExtensions.Trace(Log, string.Format("End method AddOrUpdateKitchevaldeNexternalData from plugin “{0}” ({1})", plugin.Name, traceId));
				}
			}
			finally
			{
				preventDisposingGroup.Dispose();
			}
		}

		#endregion
		
		#region ChangeRideExternalId

		/// <summary>
		/// Neither rideId nor externalId is validated, and no credentials are taken. A null
		/// externalId reaches the inner call unchanged.
		/// </summary>
		void IOperationServiceInternal.ChangeRideExternalId(global::System.Guid rideId, global::System.String externalId)
		{
			global::System.Boolean isTraceEnabled = IsTraceEnabled();
			global::System.String traceId = isTraceEnabled ? global::System.Guid.NewGuid().ToString() : global::System.String.Empty;
			RecordOperationMetric("brarovo.api.change_ride_external_id");
			if (isTraceEnabled)
			{
				BrarovoLogExtensions.Trace(Log, string.Format("Start method ChangeRideExternalId from plugin “{0}” with argument(s) rideId=\"{1}\" externalId=\"{2}\" ({3})", plugin.Name, rideId, externalId, traceId));
			}
			Brarovo.Framework.Common.ReaderWriterLockSlimExtensions.ReadLock preventDisposingGroup = PreventDisposing();
			try
			{
				Log.DebugFormat("Plugin “{0}” is calling ChangeRideExternalId operation", plugin.Name);
				// Calls a class member with this exact parameter list; explicit interface
				// implementations are not reachable by simple name.
				ChangeRideExternalId(rideId, externalId);
				if (isTraceEnabled)
				{
					BrarovoLogExtensions.Trace(Log, string.Format("End method ChangeRideExternalId from plugin “{0}” ({1})", plugin.Name, traceId));
				}
			}
			finally
			{
				preventDisposingGroup.Dispose();
			}
		}

		#endregion

		#region ChangeRideRoutePointVisitInfo

		/// <summary>
		/// Both visit-info objects are required. rideId is a Guid and is passed through without
		/// checks.
		/// </summary>
		void IOperationServiceInternal.ChangeRideRoutePointVisitInfo(global::System.Guid rideId, IxteMexApiV10::IxteMex.Api.Data.Brd.RoutePointVisitInfo sourceInfo, IxteMexApiV10::IxteMex.Api.Data.Brd.RoutePointVisitInfo destinationInfo)
		{
			global::System.Boolean isTraceEnabled = IsTraceEnabled();
			global::System.String traceId = isTraceEnabled ? global::System.Guid.NewGuid().ToString() : global::System.String.Empty;
			RecordOperationMetric("brarovo.api.change_ride_route_point_visit_info");
			if (isTraceEnabled)
			{
				BrarovoLogExtensions.Trace(Log, string.Format("Start method ChangeRideRoutePointVisitInfo from plugin “{0}” with argument(s) rideId=\"{1}\" sourceInfo=\"{2}\" destinationInfo=\"{3}\" ({4})", plugin.Name, rideId, sourceInfo, destinationInfo, traceId));
			}
			// sourceInfo is checked before destinationInfo, so when both are null the exception
			// names sourceInfo.
			if (sourceInfo == null)
			{
				throw new ArgumentNullException("sourceInfo");
			}
			if (destinationInfo == null)
			{
				throw new ArgumentNullException("destinationInfo");
			}
			Brarovo.Framework.Common.ReaderWriterLockSlimExtensions.ReadLock preventDisposingGroup = PreventDisposing();
			try
			{
				Log.DebugFormat("Plugin “{0}” is calling ChangeRideRoutePointVisitInfo operation", plugin.Name);
				// Both infos are passed to the inner call as received, with no projection or
				// copying in this wrapper.
				ChangeRideRoutePointVisitInfo(rideId, sourceInfo, destinationInfo);
				if (isTraceEnabled)
				{
					BrarovoLogExtensions.Trace(Log, string.Format("End method ChangeRideRoutePointVisitInfo from plugin “{0}” ({1})", plugin.Name, traceId));
				}
			}
			finally
			{
				preventDisposingGroup.Dispose();
			}
		}

		#endregion
	}
}
