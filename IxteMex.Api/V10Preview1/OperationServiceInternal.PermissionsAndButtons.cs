extern alias IxteMexApiV10Preview1;
using System;
using System.Collections.Generic;
using System.Linq;
using log4net.Core;
using Brarovo.Framework.Common.Log;
using CashServer = Brarovo.CashServer.Services.Data;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Orders;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Payments;
using IxteMex.Api.V10Preview1.Helpers;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Device;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Documents;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Security;
using IxteMex.Api.Extensions;
using IxteMexApiV10Preview1::IxteMex.Api.RemotingHelpers;
using IxteMexApiV10Preview1::IxteMex.Api.UI;

using Telemetry = Brarovo.Telemetry;

// ReSharper disable InconsistentNaming
// ReSharper disable IdentifierTypo
// ReSharper disable CheckNamespace
namespace IxteMex.Api.V10Preview1 {
	using IxteMexApiV10Preview1::IxteMex.Api;
	using IxteMexApiV10Preview1::IxteMex.Api.V10Preview1;
    // ReSharper restore CheckNamespace
    // ReSharper restore IdentifierTypo
    // ReSharper restore InconsistentNaming

    internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal {
        bool IOperationServiceInternal.CheckPermission(IUser user, String permissionCode, IRole role) {
            // The trace level is read once per call so the start and end trace lines are either
            // both written or both skipped, even if the level changes while the call runs.
            var logIsEnabled = Log.Logger.IsEnabledFor(Level.Trace);
            // The correlation id ties this call's start and end trace lines together. It is
            // created only when tracing is on and stays empty otherwise, so untraced calls don't
            // pay for a new Guid.
            var guid = logIsEnabled ? Guid.NewGuid().ToString() : String.Empty;

            // Usage is recorded before any argument checks, so calls later rejected for null
            // arguments are still counted, tagged with the calling plugin's name and version.
            Telemetry.BrarovoMetrics.RecordWithTags(
                "brarovo.api.check_permission",
                new Dictionary<string, object> {
                    { "brarovo.api_version", "V10Preview1" },
                    { "brarovo.plugin.name", plugin.Name },
                    { "brarovo.plugin.version", plugin.Version }
                });

            // The start trace comes before validation, so rejected calls still leave a trace. User
            // and role are logged by Id only, and the null checks here keep this line from
            // throwing before the proper ArgumentNullException below.
            if (logIsEnabled)
                Log.Trace(String.Format("Start method CheckPermission from plugin “{0}” with argument(s) user=\"{1}\" permissionCode=\"{2}\" role=\"{3}\" ({4})", plugin.Name, (user == null) ? null : (Guid?) user.Id, permissionCode, (role == null) ? null : (Guid?) role.Id, guid));

            // User is required and permissionCode must not be null. Role is optional.
            if (user == null) {
                throw new ArgumentNullException("user");
            }
            if (permissionCode == null) {
                throw new ArgumentNullException("permissionCode");
            }

            var userSource = GetUserSource(user);
            // A null role is passed on as null rather than rejected, so the check runs without a
            // role.
            var roleSource = (role != null) ? GetRoleSource(role) : null;

            // PreventDisposing is held for the whole operation, including the end trace, and is
            // released even if the check throws. If the check throws, no end trace is written, so
            // a start line without a matching end line for the same id marks a failed call.
            using (PreventDisposing()) {
                Log.DebugFormat("Plugin “{0}” is calling CheckPermission operation", plugin.Name);
                var result = CheckPermission(userSource, permissionCode, roleSource);
                if (logIsEnabled) {
                    Log.Trace(String.Format("End method CheckPermission from plugin “{0}” with {1} ({2})", plugin.Name, result, guid));
                }
                return result;
            }
        }

        /// <summary>
        /// Same flow as CheckPermission, but for a set of codes combined according to checkMode.
        /// </summary>
        bool IOperationServiceInternal.CheckPermissions(IUser user, String[] permissionCodes, PermissionsCheckMode checkMode, IRole role) {
            var logIsEnabled = Log.Logger.IsEnabledFor(Level.Trace);
            var guid = logIsEnabled ? Guid.NewGuid().ToString() : String.Empty;

            Telemetry.BrarovoMetrics.RecordWithTags(
                "brarovo.api.check_permissions",
                new Dictionary<string, object> {
                    { "brarovo.api_version", "V10Preview1" },
                    { "brarovo.plugin.name", plugin.Name },
                    { "brarovo.plugin.version", plugin.Version }
                });

            // Only the number of codes is logged, not the codes themselves. The literal "null"
            // stands in when the array is missing, so this line can't throw before validation.
            if (logIsEnabled)
                Log.Trace(String.Format("Start method CheckPermissions from plugin “{0}” with argument(s) user=\"{1}\" permissionCodes within {2} items checkMode=\"{3}\" role=\"{4}\" ({5})", plugin.Name, (user == null) ? null : (Guid?) user.Id, (permissionCodes == null) ? "null" : permissionCodes.Count(), checkMode, (role == null) ? null : (Guid?) role.Id, guid));

            if (user == null) {
                throw new ArgumentNullException("user");
            }
            // Only a null array is rejected. An empty array or null entries are passed through
            // unchanged.
            if (permissionCodes == null) {
                throw new ArgumentNullException("permissionCodes");
            }

            var userSource = GetUserSource(user);
            var roleSource = (role != null) ? GetRoleSource(role) : null;

            using (PreventDisposing()) {
                Log.DebugFormat("Plugin “{0}” is calling CheckPermissions operation", plugin.Name);
                var result = CheckPermissions(userSource, permissionCodes, checkMode, roleSource);
                if (logIsEnabled) {
                    Log.Trace(String.Format("End method CheckPermissions from plugin “{0}” with {1} ({2})", plugin.Name, result, guid));
                }
                return result;
            }
        }

        /// <summary>
        /// Every AddButton method below follows the same steps. It validates the caption and
        /// callback, creates the button while disposal is held off, registers the created handle
        /// with the plugin, and returns a remotable wrapper around it. Validation happens first, so
        /// a rejected call never creates or registers anything.
        /// </summary>
        IDisposable IOperationServiceInternal.AddButtonToPluginsMenu(String caption, IRemotableAction<(IViewManager, IReceiptPrinter)> callback) {
            var logIsEnabled = Log.Logger.IsEnabledFor(Level.Trace);
            var guid = logIsEnabled ? Guid.NewGuid().ToString() : String.Empty;

            Telemetry.BrarovoMetrics.RecordWithTags(
                "brarovo.api.add_button_to_plugins_menu",
                new Dictionary<string, object> {
                    { "brarovo.api_version", "V10Preview1" },
                    { "brarovo.plugin.name", plugin.Name },
                    { "brarovo.plugin.version", plugin.Version }
                });

            // The callback is formatted with its ToString, so the trace shows the object's text,
            // not what it does.
            if (logIsEnabled)
                Log.Trace(String.Format("Start method AddButtonToPluginsMenu from plugin “{0}” with argument(s) caption=\"{1}\" callback=\"{2}\" ({3})", plugin.Name, caption, callback, guid));

            if (caption == null) {
                throw new ArgumentNullException("caption");
            }
            if (callback == null) {
                throw new ArgumentNullException("callback");
            }

            using (PreventDisposing()) {
                Log.DebugFormat("Plugin “{0}” is calling AddButtonToPluginsMenu operation", plugin.Name);
                // InvokeRemotable runs only after the null check, so a null callback fails with
                // ArgumentNullException rather than inside the conversion.
                var result = AddButtonToPluginsMenu(caption, callback.InvokeRemotable());
                // The raw handle is registered with the plugin before it is wrapped, so the plugin
                // holds it even if the caller never disposes the returned wrapper. If button
                // creation throws, nothing is registered.
                plugin.AddResource(result);
                // The caller receives a RemotableDisposable wrapping the same handle that was
                // registered, not the handle itself.
                var retval = new RemotableDisposable(result);
                if (logIsEnabled) {
                    Log.Trace(String.Format("End method AddButtonToPluginsMenu from plugin “{0}” with {1} ({2})", plugin.Name, retval, guid));
                }
                return retval;
            }
        }

        /// <summary>
        /// iconGeometry is optional here. It is neither validated nor rejected and is passed on as
        /// given, including null.
        /// </summary>
        IDisposable IOperationServiceInternal.AddButtonToClosedOrderScreen(String caption, IRemotableAction<(IViewManager, IOrder, ICashRegisterInfo)> callback, String iconGeometry) {
            var logIsEnabled = Log.Logger.IsEnabledFor(Level.Trace);
            var guid = logIsEnabled ? Guid.NewGuid().ToString() : String.Empty;

            Telemetry.BrarovoMetrics.RecordWithTags(
                "brarovo.api.add_button_to_closed_order_screen",
                new Dictionary<string, object> {
                    { "brarovo.api_version", "V10Preview1" },
                    { "brarovo.plugin.name", plugin.Name },
                    { "brarovo.plugin.version", plugin.Version }
                });

            if (logIsEnabled)
                Log.Trace(String.Format("Start method AddButtonToClosedOrderScreen from plugin “{0}” with argument(s) caption=\"{1}\" callback=\"{2}\" iconGeometry=\"{3}\" ({4})",
                    plugin.Name, caption, callback, iconGeometry, guid));

            if (caption == null) {
                throw new ArgumentNullException("caption");
            }
            if (callback == null) {
                throw new ArgumentNullException("callback");
            }

            using (PreventDisposing()) {
                Log.DebugFormat("Plugin “{0}” is calling AddButtonToClosedOrderScreen operation", plugin.Name);
                var result = AddButtonToClosedOrderScreen(caption, callback.InvokeRemotable(), iconGeometry);
                plugin.AddResource(result);
                var retval = new RemotableDisposable(result);
                if (logIsEnabled) {
                    Log.Trace(String.Format("End method AddButtonToClosedOrderScreen from plugin “{0}” with {1} ({2})", plugin.Name, retval, guid));
                }
                return retval;
            }
        }

        /// <summary>
        /// Same steps as AddButtonToClosedOrderScreen. The callback receives a past order and
        /// organization details instead of a live order and cash register info.
        /// </summary>
        IDisposable IOperationServiceInternal.AddButtonToPastOrderScreen(String caption, IRemotableAction<(IViewManager, PastOrder, OrganizationDetailsInfo)> callback, String iconGeometry) {
            var logIsEnabled = Log.Logger.IsEnabledFor(Level.Trace);
            var guid = logIsEnabled ? Guid.NewGuid().ToString() : String.Empty;

            Telemetry.BrarovoMetrics.RecordWithTags(
                "brarovo.api.add_button_to_past_order_screen",
                new Dictionary<string, object> {
                    { "brarovo.api_version", "V10Preview1" },
                    { "brarovo.plugin.name", plugin.Name },
                    { "brarovo.plugin.version", plugin.Version }
                });

            if (logIsEnabled)
                Log.Trace(String.Format("Start method AddButtonToPastOrderScreen from plugin “{0}” with argument(s) caption=\"{1}\" callback=\"{2}\" iconGeometry=\"{3}\" ({4})",
                    plugin.Name, caption, callback, iconGeometry, guid));

            if (caption == null) {
                throw new ArgumentNullException("caption");
            }
            if (callback == null) {
                throw new ArgumentNullException("callback");
            }

            using (PreventDisposing()) {
                Log.DebugFormat("Plugin “{0}” is calling AddButtonToPastOrderScreen operation", plugin.Name);
                var result = AddButtonToPastOrderScreen(caption, callback.InvokeRemotable(), iconGeometry);
                plugin.AddResource(result);
                var retval = new RemotableDisposable(result);
                if (logIsEnabled) {
                    Log.Trace(String.Format("End method AddButtonToPastOrderScreen from plugin “{0}” with {1} ({2})", plugin.Name, retval, guid));
                }
                return retval;
            }
        }

        /// <summary>
        /// This screen takes no icon. The callback receives a Guid alongside the view manager and
        /// cash register info.
        /// </summary>
        IDisposable IOperationServiceInternal.AddButtonToProductsReturnScreen(String caption, IRemotableAction<(IViewManager, Guid, ICashRegisterInfo)> callback) {
            var logIsEnabled = Log.Logger.IsEnabledFor(Level.Trace);
            var guid = logIsEnabled ? Guid.NewGuid().ToString() : String.Empty;

            Telemetry.BrarovoMetrics.RecordWithTags(
                "brarovo.api.add_button_to_products_return_screen",
                new Dictionary<string, object> {
                    { "brarovo.api_version", "V10Preview1" },
                    { "brarovo.plugin.name", plugin.Name },
                    { "brarovo.plugin.version", plugin.Version }
                });

            if (logIsEnabled)
                Log.Trace(String.Format("Start method AddButtonToProductsReturnScreen from plugin “{0}” with argument(s) caption=\"{1}\" callback=\"{2}\" ({3})",
                    plugin.Name, caption, callback, guid));

            if (caption == null) {
                throw new ArgumentNullException("caption");
            }
            if (callback == null) {
                throw new ArgumentNullException("callback");
            }

            using (PreventDisposing()) {
                Log.DebugFormat("Plugin “{0}” is calling AddButtonToProductsReturnScreen operation", plugin.Name);
                var result = AddButtonToProductsReturnScreen(caption, callback.InvokeRemotable());
                plugin.AddResource(result);
                var retval = new RemotableDisposable(result);
                if (logIsEnabled) {
                    Log.Trace(String.Format("End method AddButtonToProductsReturnScreen from plugin “{0}” with {1} ({2})", plugin.Name, retval, guid));
                }
                return retval;
            }
        }

        /// <summary>
        /// The callback also receives the operation service, so a button handler can make further
        /// API calls.
        /// </summary>
        IDisposable IOperationServiceInternal.AddButtonToOrderEditScreen(String caption, IRemotableAction<(IOrder, IOperationService, IViewManager)> callback, String iconGeometry) {
            var logIsEnabled = Log.Logger.IsEnabledFor(Level.Trace);
            var guid = logIsEnabled ? Guid.NewGuid().ToString() : String.Empty;

            Telemetry.BrarovoMetrics.RecordWithTags(
                "brarovo.api.add_button_to_order_edit_screen",
                new Dictionary<string, object> {
                    { "brarovo.api_version", "V10Preview1" },
                    { "brarovo.plugin.name", plugin.Name },
                    { "brarovo.plugin.version", plugin.Version }
                });

            if (logIsEnabled)
                Log.Trace(String.Format("Start method AddButtonToOrderEditScreen from plugin “{0}” with argument(s) caption=\"{1}\" callback=\"{2}\" iconGeometry=\"{3}\" ({4})", plugin.Name, caption, callback, iconGeometry, guid));

            if (caption == null) {
                throw new ArgumentNullException("caption");
            }
            if (callback == null) {
                throw new ArgumentNullException("callback");
            }

            using (PreventDisposing()) {
                Log.DebugFormat("Plugin “{0}” is calling AddButtonToOrderEditScreen operation", plugin.Name);
                var result = AddButtonToOrderEditScreen(caption, callback.InvokeRemotable(), iconGeometry);
                plugin.AddResource(result);
                var retval = new RemotableDisposable(result);
                if (logIsEnabled) {
                    Log.Trace(String.Format("End method AddButtonToOrderEditScreen from plugin “{0}” with {1} ({2})", plugin.Name, retval, guid));
                }
                return retval;
            }
        }

        /// <summary>
        /// Same validation and registration steps as the other document-free AddButton methods,
        /// with an optional icon.
        /// </summary>
        IDisposable IOperationServiceInternal.AddButtonToDocumentsScreen(String caption, IRemotableAction<(IDocument, IViewManager)> callback, String iconGeometry) {
            var logIsEnabled = Log.Logger.IsEnabledFor(Level.Trace);
            var guid = logIsEnabled ? Guid.NewGuid().ToString() : String.Empty;

            Telemetry.BrarovoMetrics.RecordWithTags(
                "brarovo.api.add_button_to_documents_screen",
                new Dictionary<string, object> {
                    { "brarovo.api_version", "V10Preview1" },
                    { "brarovo.plugin.name", plugin.Name },
                    { "brarovo.plugin.version", plugin.Version }
                });

            if (logIsEnabled)
                Log.Trace(String.Format("Start method AddButtonToDocumentsScreen from plugin “{0}” with argument(s) caption=\"{1}\" callback=\"{2}\" iconGeometry=\"{3}\" ({4})", plugin.Name, caption, callback, iconGeometry, guid));

            if (caption == null) {
                throw new ArgumentNullException("caption");
            }
            if (callback == null) {
                throw new ArgumentNullException("callback");
            }

            using (PreventDisposing()) {
                Log.DebugFormat("Plugin “{0}” is calling AddButtonToDocumentsScreen operation", plugin.Name);
                var result = AddButtonToDocumentsScreen(caption, callback.InvokeRemotable(), iconGeometry);
                plugin.AddResource(result);
                var retval = new RemotableDisposable(result);
                if (logIsEnabled) {
                    Log.Trace(String.Format("End method AddButtonToDocumentsScreen from plugin “{0}” with {1} ({2})", plugin.Name, retval, guid));
                }
                return retval;
            }
        }

        // AddButtonToPaymentScreen, AddButtonToWindowsServiceMenu, AddButtonToDeliveriesScreen and UpdateDeliveriesScreenButtonState are built from OperationServiceInternal.DeliveryButtonsAndRides.cs: this copy stays out of the build.
#if REPEAT_OF_OPERATION_SERVICE_INTERNAL_DELIVERY_BUTTONS_AND_RIDES
        (Guid, IDisposable) IOperationServiceInternal.AddButtonToPaymentScreen(String caption, Boolean isChecked, Boolean isEnabled, IRemotableAction<(IOrder, IOperationService, IViewManager, (Guid, String, Boolean, String))> callback, String iconGeometry) {
            // The result is an (id, handle) pair. Only the handle is registered with the plugin
            // and wrapped. The Guid is returned as it is.
            var logIsEnabled = Log.Logger.IsEnabledFor(Level.Trace);
            var guid = logIsEnabled ? Guid.NewGuid().ToString() : String.Empty;

            Telemetry.BrarovoMetrics.RecordWithTags(
                "brarovo.api.add_button_to_payment_screen",
                new Dictionary<string, object> {
                    { "brarovo.api_version", "V10Preview1" },
                    { "brarovo.plugin.name", plugin.Name },
                    { "brarovo.plugin.version", plugin.Version }
                });

            if (logIsEnabled)
                Log.Trace(String.Format("Start method AddButtonToPaymentScreen from plugin “{0}” with argument(s) caption=\"{1}\" isChecked=\"{2}\" isEnabled=\"{3}\" callback=\"{4}\" iconGeometry=\"{5}\" ({6})", plugin.Name, caption, isChecked, isEnabled, callback, iconGeometry, guid));

            if (caption == null) {
                throw new ArgumentNullException("caption");
            }
            if (callback == null) {
                throw new ArgumentNullException("callback");
            }

            using (PreventDisposing()) {
                Log.DebugFormat("Plugin “{0}” is calling AddButtonToPaymentScreen operation", plugin.Name);
                // isChecked and isEnabled set the button's initial state and are not validated.
                var result = AddButtonToPaymentScreen(caption, isChecked, isEnabled, callback.InvokeRemotable(), iconGeometry);
                // Only Item2, the disposable, is registered. The Guid identifies the button and
                // needs no cleanup.
                plugin.AddResource(result.Item2);
                var retval = (result.Item1, new RemotableDisposable(result.Item2));
                if (logIsEnabled) {
                    Log.Trace(String.Format("End method AddButtonToPaymentScreen from plugin “{0}” with {1} ({2})", plugin.Name, retval, guid));
                }
                // The tuple is rebuilt so the returned IDisposable is the RemotableDisposable
                // wrapper rather than the raw handle.
                return (retval.Item1, retval.Item2);
            }
        }

        /// <summary>
        /// The callback receives only the view manager. No icon is taken.
        /// </summary>
        IDisposable IOperationServiceInternal.AddButtonToWindowsServiceMenu(String caption, IRemotableAction<IViewManager> callback) {
            var logIsEnabled = Log.Logger.IsEnabledFor(Level.Trace);
            var guid = logIsEnabled ? Guid.NewGuid().ToString() : String.Empty;

            Telemetry.BrarovoMetrics.RecordWithTags(
                "brarovo.api.add_button_to_windows_service_menu",
                new Dictionary<string, object> {
                    { "brarovo.api_version", "V10Preview1" },
                    { "brarovo.plugin.name", plugin.Name },
                    { "brarovo.plugin.version", plugin.Version }
                });

            if (logIsEnabled)
                Log.Trace(String.Format("Start method AddButtonToWindowsServiceMenu from plugin “{0}” with argument(s) caption=\"{1}\" callback=\"{2}\" ({3})", plugin.Name, caption, callback, guid));

            if (caption == null) {
                throw new ArgumentNullException("caption");
            }
            if (callback == null) {
                throw new ArgumentNullException("callback");
            }

            using (PreventDisposing()) {
                Log.DebugFormat("Plugin “{0}” is calling AddButtonToWindowsServiceMenu operation", plugin.Name);
                var result = AddButtonToWindowsServiceMenu(caption, callback.InvokeRemotable());
                plugin.AddResource(result);
                var retval = new RemotableDisposable(result);
                if (logIsEnabled) {
                    Log.Trace(String.Format("End method AddButtonToWindowsServiceMenu from plugin “{0}” with {1} ({2})", plugin.Name, retval, guid));
                }
                return retval;
            }
        }

        (Guid, IDisposable) IOperationServiceInternal.AddButtonToDeliveriesScreen(String caption, Boolean isChecked, Boolean isEnabled, IRemotableAction<(IViewManager, (Guid, String, Boolean, String))> callback, String iconGeometry) {
            // Like AddButtonToPaymentScreen, this returns an id together with a disposable. The id
            // is the value that UpdateDeliveriesScreenButtonState takes as buttonId.
            var logIsEnabled = Log.Logger.IsEnabledFor(Level.Trace);
            var guid = logIsEnabled ? Guid.NewGuid().ToString() : String.Empty;

            Telemetry.BrarovoMetrics.RecordWithTags(
                "brarovo.api.add_button_to_deliveries_screen",
                new Dictionary<string, object> {
                    { "brarovo.api_version", "V10Preview1" },
                    { "brarovo.plugin.name", plugin.Name },
                    { "brarovo.plugin.version", plugin.Version }
                });

            if (logIsEnabled)
                Log.Trace(String.Format("Start method AddButtonToDeliveriesScreen from plugin “{0}” with argument(s) caption=\"{1}\" isChecked=\"{2}\" isEnabled=\"{3}\" callback=\"{4}\" iconGeometry=\"{5}\" ({6})", plugin.Name, caption, isChecked, isEnabled, callback, iconGeometry, guid));

            if (caption == null) {
                throw new ArgumentNullException("caption");
            }
            if (callback == null) {
                throw new ArgumentNullException("callback");
            }

            using (PreventDisposing()) {
                Log.DebugFormat("Plugin “{0}” is calling AddButtonToDeliveriesScreen operation", plugin.Name);
                var result = AddButtonToDeliveriesScreen(caption, isChecked, isEnabled, callback.InvokeRemotable(), iconGeometry);
                // Only the disposable is registered with the plugin. The id is returned unwrapped.
                plugin.AddResource(result.Item2);
                var retval = (result.Item1, new RemotableDisposable(result.Item2));
                if (logIsEnabled) {
                    Log.Trace(String.Format("End method AddButtonToDeliveriesScreen from plugin “{0}” with {1} ({2})", plugin.Name, retval, guid));
                }
                return (retval.Item1, retval.Item2);
            }
        }

        /// <summary>
        /// No arguments are checked here. caption and iconGeometry may be null, and isChecked and
        /// isEnabled are nullable, all passed through unchanged. Nothing is registered or returned,
        /// so the call creates nothing the plugin has to clean up.
        /// </summary>
        void IOperationServiceInternal.UpdateDeliveriesScreenButtonState(Guid buttonId, String caption, Boolean? isChecked, Boolean? isEnabled, String iconGeometry) {
            var logIsEnabled = Log.Logger.IsEnabledFor(Level.Trace);
            var guid = logIsEnabled ? Guid.NewGuid().ToString() : String.Empty;

            Telemetry.BrarovoMetrics.RecordWithTags(
                "brarovo.api.update_deliveries_screen_button_state",
                new Dictionary<string, object> {
                    { "brarovo.api_version", "V10Preview1" },
                    { "brarovo.plugin.name", plugin.Name },
                    { "brarovo.plugin.version", plugin.Version }
                });

            if (logIsEnabled)
                Log.Trace(String.Format("Start method UpdateDeliveriesScreenButtonState from plugin “{0}” with argument(s) buttonId=\"{1}\" caption=\"{2}\" isChecked=\"{3}\" isEnabled=\"{4}\" iconGeometry=\"{5}\" ({6})", plugin.Name, buttonId, caption, isChecked, isEnabled, iconGeometry, guid));

            // Disposal is held off for the update just as for button creation. If the update
            // throws, the end trace line is skipped.
            using (PreventDisposing()) {
                Log.DebugFormat("Plugin “{0}” is calling UpdateDeliveriesScreenButtonState operation", plugin.Name);
                UpdateDeliveriesScreenButtonState(buttonId, caption, isChecked, isEnabled, iconGeometry);
                if (logIsEnabled) {
                    // String concatenation is used here, so a null plugin name still produces a
                    // line instead of failing the format.
                    Log.Trace("End method UpdateDeliveriesScreenButtonState from plugin “" + plugin.Name + "” (" + guid + ")");
                }
            }
        }
#endif
    }
}
