extern alias IxteMexApiV9;
using System;
using System.Collections.Generic;
using Brarovo.Data;
using Brarovo.Framework.Common.Log;
using IxteMex.Api.Attributes.JetBrains;
using IxteMexApiV9::IxteMex.Api.Data.Device;
using IxteMexApiV9::IxteMex.Api.Data.Orders;
using IxteMex.Api.Extensions;
using IxteMex.Api.Helpers;
using IxteMexApiV9::IxteMex.Api.RemotingHelpers;
using IxteMex.Api.V9.Helpers;
using Brarovo.Telemetry;
using Guid = System.Guid;
using IxteMexApiV9::IxteMex.Api.V9;

namespace IxteMex.Api.V9
{
	using IxteMexApiV9::IxteMex.Api;
	internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal
	{
		#region IOperationServiceInternal members

#if REPEAT_OF_OperationServiceInternal_AddButtonToDeliveryOrderEditScreen // a repeat: OperationServiceInternal.AddButtonToDeliveryOrderEditScreen is built in OperationServiceInternal.RecordApiCallAndDeliveryOrderEditButton.cs
		(Guid deliveryOrderButtonId, IDisposable removeButtonAction) IOperationServiceInternal.AddButtonToDeliveryOrderEditScreen(string caption, bool isChecked, bool isEnabled, IRemotableAction<(IDeliveryOrder, IOperationService, UI.IViewManager, (Guid, string, bool, string))> callback, string iconGeometry)
        {
            // Metrics are recorded before any argument check, so the counts include calls that are
            // then rejected for null arguments.
            BrarovoMetrics.RecordWithTags(nameof(AddButtonToDeliveryOrderEditScreen), new Dictionary<string, object>
            {
                { "ApiVersion", "V9" },
                { "Plugin.name", plugin.Name },
                { "Plugin.version", plugin.Version }
            });
			// Tracing happens before validation, so a call that throws ArgumentNullException still
			// leaves its arguments in the trace log.
			Log.Trace(string.Format("Start method AddButtonToDeliveryOrderEditScreen with argument(s) caption={0} isChecked={1} isEnabled={2} callback={3} iconGeometry={4} ", caption, isChecked, isEnabled, callback, iconGeometry));
			// Arguments are checked before PreventDisposing is entered, so invalid calls fail
			// without taking the disposal guard.
			if (caption == null) throw new ArgumentNullException("caption");
			if (callback == null) throw new ArgumentNullException("callback");
			// The guard keeps the service from being disposed while the forwarded call runs. Every
			// forwarded call in this file sits inside such a block.
			using (PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling AddButtonToDeliveryOrderEditScreen operation", plugin.Name);
				// Explicit interface implementations cannot be called by simple name, so this
				// resolves to the class's own overload in another part of the partial class, not
				// back to this method. The callback is adapted with InvokeRemotable so the
				// internal service can call it like a local delegate.
				var __result = AddButtonToDeliveryOrderEditScreen(caption, isChecked, isEnabled, callback.InvokeRemotable(), iconGeometry);
				// The same removal handle is given to the plugin as a resource and, wrapped, to
				// the caller. Both sides hold it, so the button can be removed when the plugin's
				// resources are released or when the caller disposes the returned handle.
				plugin.AddResource(__result.removeButtonAction);
				// The raw handle is wrapped in RemotableDisposable before it crosses the plugin
				// boundary. The second tuple element is unnamed here, which is why the return
				// below reads it as Item2.
				var result = (__result.deliveryOrderButtonId, new RemotableDisposable(__result.removeButtonAction));
				Log.Trace("End method AddButtonToDeliveryOrderEditScreen with " + result);
                // The cast is needed so the tuple's second element matches the declared
                // IDisposable type rather than RemotableDisposable.
                return (result.deliveryOrderButtonId, (IDisposable)result.Item2);
			}
		}
#endif

		/// <summary>
		/// There are no null checks here. A null caption, a null isChecked or isEnabled, and a null
		/// iconGeometry are all passed through unchanged to the internal method.
		/// </summary>
		void IOperationServiceInternal.UpdateDeliveryOrderEditScreenButtonState(Guid buttonId, string caption, bool? isChecked, bool? isEnabled, string iconGeometry)
        {
            BrarovoMetrics.RecordWithTags(nameof(UpdateDeliveryOrderEditScreenButtonState), new Dictionary<string, object>
            {
                { "ApiVersion", "V9" },
                { "Plugin.name", plugin.Name },
                { "Plugin.version", plugin.Version }
            });
			Log.Trace(string.Format("Start method UpdateDeliveryOrderEditScreenButtonState with argument(s) buttonId={0} caption={1} isChecked={2} isEnabled={3} iconGeometry={4} ", buttonId, caption, isChecked, isEnabled, iconGeometry));
			using (PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling UpdateDeliveryOrderEditScreenButtonState operation", plugin.Name);
				UpdateDeliveryOrderEditScreenButtonState(buttonId, caption, isChecked, isEnabled, iconGeometry);
				Log.Trace("End method UpdateDeliveryOrderEditScreenButtonState");
			}
		}

		/// <summary>
		/// rank is a byte, so callers can only pass 0 to 255. widthRate is forwarded without range
		/// checking.
		/// </summary>
		IDisposable IOperationServiceInternal.AddStatusBarInfo(string text, bool isError, byte rank, double widthRate)
        {
            BrarovoMetrics.RecordWithTags(nameof(AddStatusBarInfo), new Dictionary<string, object>
            {
                { "ApiVersion", "V9" },
                { "Plugin.name", plugin.Name },
                { "Plugin.version", plugin.Version }
            });
			Log.Trace(string.Format("Start method AddStatusBarInfo with argument(s) text={0} isError={1} rank={2} widthRate={3} ", text, isError, rank, widthRate));
			if (text == null) throw new ArgumentNullException("text");
			using (PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling AddStatusBarInfo operation", plugin.Name);
				var __result = AddStatusBarInfo(text, isError, rank, widthRate);
				// The status bar entry is registered as a plugin resource as well as returned, so
				// it is removed with the plugin's resources even if the caller never disposes it.
				plugin.AddResource(__result);
				var result = new RemotableDisposable(__result);
				Log.Trace("End method AddStatusBarInfo with " + result);
				return result;
			}
		}

		IDisposable IOperationServiceInternal.RegisterCustomRoundingHandler(IRemotableFunc<IOrder, decimal> callback)
        {
            BrarovoMetrics.RecordWithTags(nameof(RegisterCustomRoundingHandler), new Dictionary<string, object>
            {
                { "ApiVersion", "V9" },
                { "Plugin.name", plugin.Name },
                { "Plugin.version", plugin.Version }
            });
			Log.Trace(string.Format("Start method RegisterCustomRoundingHandler with argument(s) callback={0} ", callback));
			if (callback == null) throw new ArgumentNullException("callback");
			using (PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling RegisterCustomRoundingHandler operation", plugin.Name);
				// The rounding callback is adapted for local invocation. The returned handle
				// unregisters it and is also tracked by the plugin.
				var __result = RegisterCustomRoundingHandler(callback.InvokeRemotable());
				plugin.AddResource(__result);
				var result = new RemotableDisposable(__result);
				Log.Trace("End method RegisterCustomRoundingHandler with " + result);
				return result;
			}
		}

#if REPEAT_OF_OperationServiceInternal_RegisterBeforeFormatDocumentHandler // a repeat: OperationServiceInternal.RegisterBeforeFormatDocumentHandler is built in OperationServiceInternal.FormatDocumentHandlersAndKitchenExternalData.cs
		IDisposable IOperationServiceInternal.RegisterBeforeFormatDocumentHandler(IRemotableFunc<(Guid restaurantSectionId, IxteMexApiV9::IxteMex.Api.Data.Print.Document document), IxteMexApiV9::IxteMex.Api.Data.Print.Document> callback)
        {
            BrarovoMetrics.RecordWithTags(nameof(RegisterBeforeFormatDocumentHandler), new Dictionary<string, object>
            {
                { "ApiVersion", "V9" },
                { "Plugin.name", plugin.Name },
                { "Plugin.version", plugin.Version }
            });
			Log.Trace(string.Format("Start method RegisterBeforeFormatDocumentHandler with argument(s) callback={0} ", callback));
			if (callback == null) throw new ArgumentNullException("callback");
			using (PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling RegisterBeforeFormatDocumentHandler operation", plugin.Name);
				// The before and after document handlers share one callback shape: they take the
				// section id and document and return a document.
				var __result = RegisterBeforeFormatDocumentHandler(callback.InvokeRemotable());
				plugin.AddResource(__result);
				var result = new RemotableDisposable(__result);
				Log.Trace("End method RegisterBeforeFormatDocumentHandler with " + result);
				return result;
			}
		}
#endif

#if REPEAT_OF_OperationServiceInternal_RegisterAfterFormatDocumentHandler // a repeat: OperationServiceInternal.RegisterAfterFormatDocumentHandler is built in OperationServiceInternal.FormatDocumentHandlersAndKitchenExternalData.cs
		IDisposable IOperationServiceInternal.RegisterAfterFormatDocumentHandler(IRemotableFunc<(Guid restaurantSectionId, IxteMexApiV9::IxteMex.Api.Data.Print.Document document), IxteMexApiV9::IxteMex.Api.Data.Print.Document> callback)
        {
            BrarovoMetrics.RecordWithTags(nameof(RegisterAfterFormatDocumentHandler), new Dictionary<string, object>
            {
                { "ApiVersion", "V9" },
                { "Plugin.name", plugin.Name },
                { "Plugin.version", plugin.Version }
            });
			Log.Trace(string.Format("Start method RegisterAfterFormatDocumentHandler with argument(s) callback={0} ", callback));
			if (callback == null) throw new ArgumentNullException("callback");
			using (PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling RegisterAfterFormatDocumentHandler operation", plugin.Name);
				var __result = RegisterAfterFormatDocumentHandler(callback.InvokeRemotable());
				plugin.AddResource(__result);
				var result = new RemotableDisposable(__result);
				Log.Trace("End method RegisterAfterFormatDocumentHandler with " + result);
				return result;
			}
		}
#endif

		IxteMexApiV9::IxteMex.Api.Data.Assortment.IProduct IOperationServiceInternal.GetProductByBarcode(string barcode, bool includeDeleted)
        {
            BrarovoMetrics.RecordWithTags(nameof(GetProductByBarcode), new Dictionary<string, object>
            {
                { "ApiVersion", "V9" },
                { "Plugin.name", plugin.Name },
                { "Plugin.version", plugin.Version }
            });
			Log.Trace(string.Format("Start method GetProductByBarcode with argument(s) barcode={0} includeDeleted={1} ", barcode, includeDeleted));
			if (barcode == null) throw new ArgumentNullException("barcode");
			using (PreventDisposing())
			{
				Log.DebugFormat("Plugin “{0}” is calling GetProductByBarcode operation", plugin.Name);
				// The internal product is converted to the V9 data type by a fresh Projector
				// before it is returned to the plugin. The trace records the projected value.
				var result = new V9.Data.Projector().CreateFrom(GetProductByBarcode(barcode, includeDeleted));
				Log.Trace("End method GetProductByBarcode with " + result);
				return result;
			}
		}

        void IOperationServiceInternal.ChangeRideExternalCourier(Guid rideId, string courierName, string courierPhone, string courierComment, IxteMexApiV9::IxteMex.Api.Data.Security.ICredentials credentials)
        {
            BrarovoMetrics.RecordWithTags(nameof(ChangeRideExternalCourier), new Dictionary<string, object>
            {
                { "ApiVersion", "V9" },
                { "Plugin.name", plugin.Name },
                { "Plugin.version", plugin.Version }
            });
            // credentials are left out of the trace on purpose. Keep them out when adding
            // arguments.
            Log.Trace(string.Format("Start method ChangeRideExternalCourier with argument(s) rideId={0} courierName={1} courierPhone={2} courierComment={3} ", rideId, courierName, courierPhone, courierComment));
            if (credentials == null)
                throw new ArgumentNullException("credentials");
            using (PreventDisposing())
            {
                // The user is resolved from the credentials inside the guard, before the operation
                // is logged. If this lookup throws, the ride is not changed.
                var user = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling ChangeRideExternalCourier operation", plugin.Name);
                ChangeRideExternalCourier(user, rideId, courierName, courierPhone, courierComment);
                Log.Trace("End method ChangeRideExternalCourier");
            }
        }

        void IOperationServiceInternal.ChangeRideStatus(Guid rideId, IxteMexApiV9::IxteMex.Api.Data.Brd.RideStatus newStatus, string statusDetails, IxteMexApiV9::IxteMex.Api.Data.Security.ICredentials credentials)
        {
            BrarovoMetrics.RecordWithTags(nameof(ChangeRideStatus), new Dictionary<string, object>
            {
                { "ApiVersion", "V9" },
                { "Plugin.name", plugin.Name },
                { "Plugin.version", plugin.Version }
            });
            Log.Trace(string.Format("Start method ChangeRideStatus with argument(s) rideId={0} newStatus={1} statusDetails={2} ", rideId, newStatus, statusDetails));
            if (credentials == null)
                throw new ArgumentNullException("credentials");
            using (PreventDisposing())
            {
                // The user is resolved from the credentials here in the same way as for
                // ChangeRideExternalCourier, before the status change is forwarded.
                var user = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling ChangeRideStatus operation", plugin.Name);
                ChangeRideStatus(user, rideId, newStatus, statusDetails);
                Log.Trace("End method ChangeRideStatus");
            }
        }

        /// <summary>
        /// externalId is not checked for null and is forwarded unchanged.
        /// </summary>
        void IOperationServiceInternal.ChangeRideExternalId(Guid rideId, string externalId)
        {
            BrarovoMetrics.RecordWithTags(nameof(ChangeRideExternalId), new Dictionary<string, object>
            {
                { "ApiVersion", "V9" },
                { "Plugin.name", plugin.Name },
                { "Plugin.version", plugin.Version }
            });
            Log.Trace(string.Format("Start method ChangeRideExternalId with argument(s) rideId={0} externalId={1} ", rideId, externalId));
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling ChangeRideExternalId operation", plugin.Name);
                ChangeRideExternalId(rideId, externalId);
                Log.Trace("End method ChangeRideExternalId");
            }
        }

        /// <summary>
        /// Both visit infos are required. A null for either rejects the whole call before any
        /// change is made.
        /// </summary>
        void IOperationServiceInternal.ChangeRideRoutePointVisitInfo(Guid rideId, IxteMexApiV9::IxteMex.Api.Data.Brd.RoutePointVisitInfo sourceInfo, IxteMexApiV9::IxteMex.Api.Data.Brd.RoutePointVisitInfo destinationInfo)
        {
            BrarovoMetrics.RecordWithTags(nameof(ChangeRideRoutePointVisitInfo), new Dictionary<string, object>
            {
                { "ApiVersion", "V9" },
                { "Plugin.name", plugin.Name },
                { "Plugin.version", plugin.Version }
            });
            Log.Trace(string.Format("Start method ChangeRideRoutePointVisitInfo with argument(s) rideId={0} sourceInfo={1} destinationInfo={2} ", rideId, sourceInfo, destinationInfo));
            if (sourceInfo == null)
                throw new ArgumentNullException("sourceInfo");
            if (destinationInfo == null)
                throw new ArgumentNullException("destinationInfo");
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling ChangeRideRoutePointVisitInfo operation", plugin.Name);
                ChangeRideRoutePointVisitInfo(rideId, sourceInfo, destinationInfo);
                Log.Trace("End method ChangeRideRoutePointVisitInfo");
            }
        }

        IxteMexApiV9::IxteMex.Api.Data.Brd.Ride IOperationServiceInternal.TryGetRideByDeliveryOrderId(Guid orderId)
        {
            BrarovoMetrics.RecordWithTags(nameof(TryGetRideByDeliveryOrderId), new Dictionary<string, object>
            {
                { "ApiVersion", "V9" },
                { "Plugin.name", plugin.Name },
                { "Plugin.version", plugin.Version }
            });
            Log.Trace(string.Format("Start method TryGetRideByDeliveryOrderId with argument(s) orderId={0} ", orderId));
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling TryGetRideByDeliveryOrderId operation", plugin.Name);
                // The ride is returned as the internal service gives it, with no projection step,
                // unlike the product and waiter team lookups.
                var result = TryGetRideByDeliveryOrderId(orderId);
                Log.Trace("End method TryGetRideByDeliveryOrderId with " + result);
                return result;
            }
        }

        IWaiterTeam IOperationServiceInternal.TryGetWaiterTeamForUser(IxteMexApiV9::IxteMex.Api.Data.Security.IUser user)
        {
            BrarovoMetrics.RecordWithTags(nameof(TryGetWaiterTeamForUser), new Dictionary<string, object>
            {
                { "ApiVersion", "V9" },
                { "Plugin.name", plugin.Name },
                { "Plugin.version", plugin.Version }
            });
            Log.Trace(string.Format("Start method TryGetWaiterTeamForUser with argument(s) user={0} ", user));
            if (user == null)
                throw new ArgumentNullException("user");
            // The public user is mapped to its internal source before the disposal guard is
            // entered, so this mapping runs without holding the guard.
            var targetUser = GetUserSource(user);
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling TryGetWaiterTeamForUser operation", plugin.Name);
                // The waiter team is projected to the V9 type before it is returned, so the plugin
                // never receives the internal object.
                var result = new V9.Data.Projector().CreateFrom(TryGetWaiterTeamForUser(targetUser));
                Log.Trace("End method TryGetWaiterTeamForUser with " + result);
                return result;
            }
        }

        IDisposable IOperationServiceInternal.RegisterBuildEInvoiceOrderItemsHandler(IRemotableFunc<(IOrder order, Guid? preferableSectionId, IxteMexApiV9::IxteMex.Api.Data.Payments.PaymentSplitMode splitMode, IReadOnlyCollection<(Guid? sectionId, decimal amount, bool isVoidOrRefund)> paymentSections, IReadOnlyCollection<IxteMexApiV9::IxteMex.Api.UI.VatInvoiceOrderItem> baseOrderItems), IReadOnlyCollection<IxteMexApiV9::IxteMex.Api.UI.VatInvoiceOrderItem>> callback)
        {
            BrarovoMetrics.RecordWithTags(nameof(RegisterBuildEInvoiceOrderItemsHandler), new Dictionary<string, object>
            {
                { "ApiVersion", "V9" },
                { "Plugin.name", plugin.Name },
                { "Plugin.version", plugin.Version }
            });
            Log.Trace(string.Format("Start method RegisterBuildEInvoiceOrderItemsHandler with argument(s) callback={0} ", callback));
            if (callback == null)
                throw new ArgumentNullException("callback");
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling RegisterBuildEInvoiceOrderItemsHandler operation", plugin.Name);
                // The callback receives the order, the preferable section, the split mode, the
                // payment sections and the base items, and returns the item list to use.
                var result = RegisterBuildEInvoiceOrderItemsHandler(callback.InvokeRemotable());
                // Tracked as a plugin resource so the handler is unregistered along with the
                // plugin, as with the other Register methods.
                plugin.AddResource(result);
                var resultWrapper = new RemotableDisposable(result);
                Log.Trace("End method RegisterBuildEInvoiceOrderItemsHandler with " + resultWrapper);
                return resultWrapper;
            }
        }

#if REPEAT_OF_OperationServiceInternal_AddOrUpdateKitchevaldeNexternalData // a repeat: OperationServiceInternal.AddOrUpdateKitchevaldeNexternalData is built in OperationServiceInternal.FormatDocumentHandlersAndKitchenExternalData.cs
        void IOperationServiceInternal.AddOrUpdateKitchevaldeNexternalData(IxteMexApiV9::IxteMex.Api.Data.Kitchen.IKitchenOrder order, string key, Data.Common.ExternalDataItem externalDataItem)
        {
            BrarovoMetrics.RecordWithTags(nameof(AddOrUpdateKitchevaldeNexternalData), new Dictionary<string, object>
            {
                { "ApiVersion", "V9" },
                { "Plugin.name", plugin.Name },
                { "Plugin.version", plugin.Version }
            });
            Log.Trace(string.Format("Start method AddOrUpdateKitchevaldeNexternalData with argument(s) order={0} key={1} externalDataItem={2} ", order, key, externalDataItem));
            if (order == null)
                throw new ArgumentNullException("order");
            if (key == null)
                throw new ArgumentNullException("key");
            if (externalDataItem == null)
                throw new ArgumentNullException("externalDataItem");
            // The public kitchen order is mapped to its internal source before the guard, after
            // all three argument checks have passed.
            var innerOrder = GetKitchenOrderSource(order);
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling AddOrUpdateKitchevaldeNexternalData operation", plugin.Name);
                AddOrUpdateKitchevaldeNexternalData(innerOrder, key, externalDataItem);
                Log.Trace("End method AddOrUpdateKitchevaldeNexternalData");
            }
        }
#endif

#if REPEAT_OF_OperationServiceInternal_AddOrUpdateKitchevaldeNexternalData // a repeat: OperationServiceInternal.AddOrUpdateKitchevaldeNexternalData is built in OperationServiceInternal.FormatDocumentHandlersAndKitchenExternalData.cs
        /// <summary>
        /// This overload takes an id, so no order mapping is done. The id is forwarded as given.
        /// </summary>
        void IOperationServiceInternal.AddOrUpdateKitchevaldeNexternalData(Guid kitchenOrderId, string key, Data.Common.ExternalDataItem externalDataItem)
        {
            // The metric name matches the order-based overload, so both overloads are counted
            // under one name.
            BrarovoMetrics.RecordWithTags(nameof(AddOrUpdateKitchevaldeNexternalData), new Dictionary<string, object>
            {
                { "ApiVersion", "V9" },
                { "Plugin.name", plugin.Name },
                { "Plugin.version", plugin.Version }
            });
            Log.Trace(string.Format("Start method AddOrUpdateKitchevaldeNexternalData with argument(s) kitchenOrderId={0} key={1} externalDataItem={2} ", kitchenOrderId, key, externalDataItem));
            if (key == null)
                throw new ArgumentNullException("key");
            if (externalDataItem == null)
                throw new ArgumentNullException("externalDataItem");
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling AddOrUpdateKitchevaldeNexternalData operation", plugin.Name);
                AddOrUpdateKitchevaldeNexternalData(kitchenOrderId, key, externalDataItem);
                Log.Trace("End method AddOrUpdateKitchevaldeNexternalData");
            }
        }
#endif

        void IOperationServiceInternal.DeleteKitchevaldeNexternalData(IxteMexApiV9::IxteMex.Api.Data.Kitchen.IKitchenOrder order, string key)
        {
            BrarovoMetrics.RecordWithTags(nameof(DeleteKitchevaldeNexternalData), new Dictionary<string, object>
            {
                { "ApiVersion", "V9" },
                { "Plugin.name", plugin.Name },
                { "Plugin.version", plugin.Version }
            });
            Log.Trace(string.Format("Start method DeleteKitchevaldeNexternalData with argument(s) order={0} key={1} ", order, key));
            if (order == null)
                throw new ArgumentNullException("order");
            if (key == null)
                throw new ArgumentNullException("key");
            // The order is mapped before the guard is entered, in the same way as in the add and
            // update overload.
            var innerOrder = GetKitchenOrderSource(order);
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling DeleteKitchevaldeNexternalData operation", plugin.Name);
                DeleteKitchevaldeNexternalData(innerOrder, key);
                Log.Trace("End method DeleteKitchevaldeNexternalData");
            }
        }

        string IOperationServiceInternal.TryGetKitchevaldeNexternalDataByKey(IxteMexApiV9::IxteMex.Api.Data.Kitchen.IKitchenOrder order, string key)
        {
            BrarovoMetrics.RecordWithTags(nameof(TryGetKitchevaldeNexternalDataByKey), new Dictionary<string, object>
            {
                { "ApiVersion", "V9" },
                { "Plugin.name", plugin.Name },
                { "Plugin.version", plugin.Version }
            });
            Log.Trace(string.Format("Start method TryGetKitchevaldeNexternalDataByKey with argument(s) order={0} key={1} ", order, key));
            if (order == null)
                throw new ArgumentNullException("order");
            if (key == null)
                throw new ArgumentNullException("key");
            var innerOrder = GetKitchenOrderSource(order);
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling TryGetKitchevaldeNexternalDataByKey operation", plugin.Name);
                // The value comes straight from the internal service and is traced and returned
                // without conversion.
                var result = TryGetKitchevaldeNexternalDataByKey(innerOrder, key);
                Log.Trace("End method TryGetKitchevaldeNexternalDataByKey with " + result);
                return result;
            }
        }

        /// <summary>
        /// This id-based overload shares its metric name with the order-based one and skips the
        /// order mapping.
        /// </summary>
        string IOperationServiceInternal.TryGetKitchevaldeNexternalDataByKey(Guid kitchenOrderId, string key)
        {
            // Counts for both TryGetKitchevaldeNexternalDataByKey overloads are recorded together
            // under this single name.
            BrarovoMetrics.RecordWithTags(nameof(TryGetKitchevaldeNexternalDataByKey), new Dictionary<string, object>
            {
                { "ApiVersion", "V9" },
                { "Plugin.name", plugin.Name },
                { "Plugin.version", plugin.Version }
            });
            Log.Trace(string.Format("Start method TryGetKitchevaldeNexternalDataByKey with argument(s) kitchenOrderId={0} key={1} ", kitchenOrderId, key));
            if (key == null)
                throw new ArgumentNullException("key");
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling TryGetKitchevaldeNexternalDataByKey operation", plugin.Name);
                var result = TryGetKitchevaldeNexternalDataByKey(kitchenOrderId, key);
                Log.Trace("End method TryGetKitchevaldeNexternalDataByKey with " + result);
                return result;
            }
        }

#if REPEAT_OF_OperationServiceInternal_AddOrUpdateKitchenOrderItemExternalData // a repeat: OperationServiceInternal.AddOrUpdateKitchenOrderItemExternalData is built in OperationServiceInternal.FormatDocumentHandlersAndKitchenExternalData.cs
        /// <summary>
        /// baseOrderItemId is a Guid and is not validated here. Only the order, the key and the
        /// item are checked for null.
        /// </summary>
        void IOperationServiceInternal.AddOrUpdateKitchenOrderItemExternalData(IxteMexApiV9::IxteMex.Api.Data.Kitchen.IKitchenOrder order, Guid baseOrderItemId, string key, Data.Common.ExternalDataItem externalDataItem)
        {
            BrarovoMetrics.RecordWithTags(nameof(AddOrUpdateKitchenOrderItemExternalData), new Dictionary<string, object>
            {
                { "ApiVersion", "V9" },
                { "Plugin.name", plugin.Name },
                { "Plugin.version", plugin.Version }
            });
            Log.Trace(string.Format("Start method AddOrUpdateKitchenOrderItemExternalData with argument(s) order={0} baseOrderItemId={1} key={2} externalDataItem={3} ", order, baseOrderItemId, key, externalDataItem));
            if (order == null)
                throw new ArgumentNullException("order");
            if (key == null)
                throw new ArgumentNullException("key");
            if (externalDataItem == null)
                throw new ArgumentNullException("externalDataItem");
            // Mapping happens after validation, so a null order is reported as
            // ArgumentNullException and is never passed to GetKitchenOrderSource.
            var innerOrder = GetKitchenOrderSource(order);
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling AddOrUpdateKitchenOrderItemExternalData operation", plugin.Name);
                AddOrUpdateKitchenOrderItemExternalData(innerOrder, baseOrderItemId, key, externalDataItem);
                Log.Trace("End method AddOrUpdateKitchenOrderItemExternalData");
            }
        }
#endif

        #endregion
	}
}
