/*
 * Exposes kitchen-order deletion, user and permission queries, and button registration on several
 * host screens to plugin code, as explicit implementations of IOperationServiceInternal. Every
 * method follows the same sequence: create a per-call Guid, record a metric tagged with the API
 * version and the plugin's name and version, write a start trace, validate arguments, then enter a
 * PreventDisposing scope, delegate to the class's same-named method, write an end trace and
 * return. Plugin-supplied kitchen orders, users and roles are first mapped to host-side sources
 * through GetKitchenOrderSource, GetUserSource and GetRoleSource. Each button method registers the
 * host handle with the plugin through AddResource and returns it wrapped in a RemotableDisposable.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IxteMex.Api.Attributes.JetBrains;
using IxteMex.Api.Data.Device;
using IxteMex.Api.Data.Documents;
using IxteMex.Api.Data.Orders;
using IxteMex.Api.Data.Payments;
using IxteMex.Api.Data.Security;
using IxteMex.Api.Extensions;
using IxteMex.Api.RemotingHelpers;
using IxteMex.Api.UI;
using IxteMex.Api.V10.Data;
using Brarovo.Framework.Common.Log;
using Brarovo.Telemetry;

namespace IxteMex.Api.V10 {
    internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal {

        #region IOperationServiceInternal

        #region Kitchen

        /// <summary>
        /// Deletes the items of a plugin-supplied kitchen order by resolving it to its host-side
        /// source and passing that to the class's own DeleteKitchenOrderItems overload. Nothing is
        /// returned, so success shows only as the absence of an exception.
        /// </summary>
        [PublicAPI("used by plugin assemblies")]
        void IOperationServiceInternal.DeleteKitchenOrderItems(IxteMex.Api.Data.Kitchen.IKitchenOrder kitchenOrder) {
            // This Guid appears in both the start and end trace lines and ties them to one call;
            // it is neither returned nor stored.
            var id = Guid.NewGuid();

            // The metric is recorded before any argument check, so calls that then throw on null
            // input are still counted.
            BrarovoMetrics.RecordWithTags(nameof(DeleteKitchenOrderItems),
                new Dictionary<string, object> {
                    { "ApiVersion", "V10" },
                    { "Plugin.name", plugin.Name },
                    { "Plugin.version", plugin.Version }
                });

            // The conditional keeps the trace itself from dereferencing a null order;
            // string.Format renders the null Guid? as an empty string, so such a call logs
            // kitchenOrder="".
            Log.Trace(string.Format("Start method DeleteKitchenOrderItems from plugin “{0}” with argument(s) kitchenOrder=\"{1}\" ({2})",
                plugin.Name,
                kitchenOrder == null ? (Guid?) null : kitchenOrder.Id,
                id));

            if (kitchenOrder == null) {
                throw new ArgumentNullException("kitchenOrder");
            }

            // Only an instance whose extensionPoint is None may delete items; any other extension
            // point throws here, before the order is resolved or the scope is entered.
            if(extensionPoint != ExtensionPoints.None) {
                throw new InvalidOperationException("Method “DeleteKitchenOrderItems” cannot be called using operation service of notification event handler, use default operation service.");
            }

            // Resolution happens before the PreventDisposing scope, so a failure to map the order
            // throws without entering it.
            var kitchenOrderSource = GetKitchenOrderSource(kitchenOrder);

            // The delegated call and the end trace both sit inside the scope returned by
            // PreventDisposing; because the end trace follows the call, it is written only when
            // the deletion returns normally.
            using (PreventDisposing()) {
                Log.DebugFormat("Plugin “{0}” is calling DeleteKitchenOrderItems operation", plugin.Name);
                DeleteKitchenOrderItems(kitchenOrderSource);

                Log.Trace(string.Format("End method DeleteKitchenOrderItems from plugin “{0}” ({1})", plugin.Name, id));
            }
        }

        #endregion

        #region Users

        /// <summary>
        /// Returns the host's current user converted by a Projector into the IUser form handed to
        /// plugins. There are no arguments, so no validation comes before the scope, and the
        /// annotations declare that the result is never null.
        /// </summary>
        [return: NotNull("Method must return some user")]
        [ContractAnnotation("=> notnull")]
        [PublicAPI("used by plugin assemblies")]
        IUser IOperationServiceInternal.GetCurrentUser() {
            var id = Guid.NewGuid();

            BrarovoMetrics.RecordWithTags(nameof(GetCurrentUser),
                new Dictionary<string, object> {
                    { "ApiVersion", "V10" },
                    { "Plugin.name", plugin.Name },
                    { "Plugin.version", plugin.Version }
                });

            Log.Trace(string.Format("Start method GetCurrentUser from plugin “{0}” ({1})", plugin.Name, id));

            using (PreventDisposing()) {
                Log.DebugFormat("Plugin “{0}” is calling GetCurrentUser operation", plugin.Name);

                // A fresh Projector is created for this one conversion; the projected object, not
                // the host user, is what gets logged and returned.
                var result = new Projector().CreateFrom(GetCurrentUser());

                Log.Trace(string.Format("End method GetCurrentUser from plugin “{0}” with {1} ({2})",
                    plugin.Name,
                    result,
                    id));

                return result;
            }
        }

        /// <summary>
        /// Looks up the role tied to a user under strict schedule accordance and projects it like
        /// GetCurrentUser does; the CanBeNull annotation marks the result as possibly null.
        /// </summary>
        [CanBeNull]
        [PublicAPI("used by plugin assemblies")]
        IRole IOperationServiceInternal.GetStrictAccordanceToScheduleUserRole(IUser user) {
            var id = Guid.NewGuid();

            BrarovoMetrics.RecordWithTags(nameof(GetStrictAccordanceToScheduleUserRole),
                new Dictionary<string, object> {
                    { "ApiVersion", "V10" },
                    { "Plugin.name", plugin.Name },
                    { "Plugin.version", plugin.Version }
                });   

            Log.Trace(string.Format("Start method GetStrictAccordanceToScheduleUserRole from plugin “{0}” with argument(s) user=\"{1}\" ({2})",
                plugin.Name,
                user == null ? (Guid?) null : user.Id,
                id));

            // A null user throws after the start trace has been written, so the log shows user=""
            // for the rejected call.
            if (user == null) {
                throw new ArgumentNullException("user");
            }

            // The user is mapped to its host-side source before the scope; only that source
            // reaches the inner lookup.
            var userSource = GetUserSource(user);

            using (PreventDisposing()) {
                Log.DebugFormat("Plugin “{0}” is calling GetStrictAccordanceToScheduleUserRole operation", plugin.Name);

                var result = new Projector().CreateFrom(GetStrictAccordanceToScheduleUserRole(userSource));

                Log.Trace(string.Format("End method GetStrictAccordanceToScheduleUserRole from plugin “{0}” with {1} ({2})",
                    plugin.Name,
                    result,
                    id));

                return result;
            }
        }

        /// <summary>
        /// Checks one permission code for a user, optionally against a specific role. The user and
        /// the code are required, the role is optional; the boolean comes straight from the class's
        /// own CheckPermission overload.
        /// </summary>
        [PublicAPI("used by plugin assemblies")]
        bool IOperationServiceInternal.CheckPermission(IUser user, string permissionCode, IRole role) {
            var id = Guid.NewGuid();

            BrarovoMetrics.RecordWithTags(nameof(CheckPermission),
                new Dictionary<string, object> {
                    { "ApiVersion", "V10" },
                    { "Plugin.name", plugin.Name },
                    { "Plugin.version", plugin.Version }
                });

            Log.Trace(string.Format(
                "Start method CheckPermission from plugin “{0}” with argument(s) user=\"{1}\" permissionCode=\"{2}\" role=\"{3}\" ({4})",
                plugin.Name,
                user == null ? (Guid?) null : user.Id,
                permissionCode,
                role == null ? (Guid?) null : role.Id,
                id));

            if (user == null) {
                throw new ArgumentNullException("user");
            }

            // Only null is rejected; an empty code passes this check and is forwarded as is.
            if (permissionCode == null) {
                throw new ArgumentNullException("permissionCode");
            }

            var userSource = GetUserSource(user);
            // GetRoleSource is called only for a non-null role; a null role is forwarded as a null
            // roleSource, so e.g. CheckPermission(user, code, null) does no role lookup at all.
            var roleSource = role != null ? GetRoleSource(role) : null;

            using (PreventDisposing()) {
                Log.DebugFormat("Plugin “{0}” is calling CheckPermission operation", plugin.Name);
                var result = CheckPermission(userSource, permissionCode, roleSource);

                Log.Trace(string.Format("End method CheckPermission from plugin “{0}” with {1} ({2})", plugin.Name, result, id));

                return result;
            }
        }

        /// <summary>
        /// Checks several permission codes at once; the array and checkMode are forwarded
        /// unchanged, and the combining of individual results is left to the class's own
        /// CheckPermissions overload.
        /// </summary>
        [PublicAPI("used by plugin assemblies")]
        bool IOperationServiceInternal.CheckPermissions(IUser user, string[] permissionCodes, PermissionsCheckMode checkMode, IRole role) {
            var id = Guid.NewGuid();

            BrarovoMetrics.RecordWithTags(nameof(CheckPermissions),
                new Dictionary<string, object> {
                    { "ApiVersion", "V10" },
                    { "Plugin.name", plugin.Name },
                    { "Plugin.version", plugin.Version }
                });

            // Only the number of codes is traced, not their values: a three-element array logs
            // "within 3 items", and a null array logs "within null items" before the check below
            // throws.
            Log.Trace(string.Format(
                "Start method CheckPermissions from plugin “{0}” with argument(s) user=\"{1}\" permissionCodes within {2} items checkMode=\"{3}\" role=\"{4}\" ({5})",
                plugin.Name,
                user == null ? (Guid?) null : user.Id,
                permissionCodes == null ? "null" : permissionCodes.Count().ToString(),
                checkMode,
                role == null ? (Guid?) null : role.Id,
                id));

            if (user == null) {
                throw new ArgumentNullException("user");
            }

            // An empty array passes this check; only a null reference is rejected.
            if (permissionCodes == null) {
                throw new ArgumentNullException("permissionCodes");
            }

            var userSource = GetUserSource(user);
            // As in CheckPermission, a null role skips GetRoleSource and is forwarded as null.
            var roleSource = role != null ? GetRoleSource(role) : null;

            using (PreventDisposing()) {
                Log.DebugFormat("Plugin “{0}” is calling CheckPermissions operation", plugin.Name);
                var result = CheckPermissions(userSource, permissionCodes, checkMode, roleSource);

                Log.Trace(string.Format("End method CheckPermissions from plugin “{0}” with {1} ({2})", plugin.Name, result, id));

                return result;
            }
        }

        #endregion

        #region UI

        #region Main window buttons

        /// <summary>
        /// Adds a caption and callback as a button in the plugins menu; the callback later receives
        /// a view manager and receipt printer pair. The returned IDisposable is how the plugin
        /// removes the button again.
        /// </summary>
        [PublicAPI("used by plugin assemblies")]
        IDisposable IOperationServiceInternal.AddButtonToPluginsMenu(string caption,
            RemotableAction<ValueTuple<IViewManager, IReceiptPrinter>> callback) {

            var id = Guid.NewGuid();

            BrarovoMetrics.RecordWithTags(nameof(AddButtonToPluginsMenu),
                new Dictionary<string, object> {
                    { "ApiVersion", "V10" },
                    { "Plugin.name", plugin.Name },
                    { "Plugin.version", plugin.Version }
                });

            Log.Trace(string.Format(
                "Start method AddButtonToPluginsMenu from plugin “{0}” with argument(s) caption=\"{1}\" callback=\"{2}\" ({3})",
                plugin.Name,
                caption,
                callback,
                id));

            // Both caption and callback must be non-null; no other checks are made on them, so an
            // empty caption is accepted.
            if (caption == null) {
                throw new ArgumentNullException("caption");
            }

            if (callback == null) {
                throw new ArgumentNullException("callback");
            }

            using (PreventDisposing()) {
                Log.DebugFormat("Plugin “{0}” is calling AddButtonToPluginsMenu operation", plugin.Name);

                var buttonControl = AddButtonToPluginsMenu(caption,
                    callback);

                // The host handle is registered as a resource of the plugin before anything is
                // returned, so the plugin object holds it independently of the wrapper given to
                // the caller.
                plugin.AddResource(buttonControl);

                // The caller receives this RemotableDisposable wrapper around the handle rather
                // than the handle itself; the wrapper is also what the end trace prints.
                var buttonControlClient = new RemotableDisposable(buttonControl);

                Log.Trace(string.Format("End method AddButtonToPluginsMenu from plugin “{0}” with {1} ({2})",
                    plugin.Name,
                    buttonControlClient,
                    id));

                return buttonControlClient;
            }
        }

        #endregion

        #region Closed order screen buttons

        /// <summary>
        /// Adds a button to the closed order screen whose callback receives a view manager, the
        /// order and cash register info. iconGeometry has no null check and is passed through
        /// unchanged.
        /// </summary>
        [PublicAPI("used by plugin assemblies")]
        IDisposable IOperationServiceInternal.AddButtonToClosedOrderScreen(string caption, RemotableAction<ValueTuple<IViewManager, IOrder, ICashRegisterInfo>> callback,
            string iconGeometry) {

            var id = Guid.NewGuid();

            BrarovoMetrics.RecordWithTags(nameof(AddButtonToClosedOrderScreen),
                new Dictionary<string, object> {
                    { "ApiVersion", "V10" },
                    { "Plugin.name", plugin.Name },
                    { "Plugin.version", plugin.Version }
                });

            Log.Trace(string.Format(
                "Start method AddButtonToClosedOrderScreen from plugin “{0}” with argument(s) caption=\"{1}\" callback=\"{2}\" iconGeometry=\"{3}\" ({4})",
                plugin.Name,
                caption,
                callback,
                iconGeometry,
                id));

            if (caption == null) {
                throw new ArgumentNullException("caption");
            }

            if (callback == null) {
                throw new ArgumentNullException("callback");
            }

            using (PreventDisposing()) {
                Log.DebugFormat("Plugin “{0}” is calling AddButtonToClosedOrderScreen operation", plugin.Name);

                var buttonControl = AddButtonToClosedOrderScreen(caption, callback, iconGeometry);

                // Registration with the plugin precedes wrapping, the same order used by every
                // button method here.
                plugin.AddResource(buttonControl);

                var buttonControlClient = new RemotableDisposable(buttonControl);

                Log.Trace(string.Format("End method AddButtonToClosedOrderScreen from plugin “{0}” with {1} ({2})",
                    plugin.Name,
                    buttonControlClient,
                    id));

                return buttonControlClient;
            }
        }

        #endregion Closed order screen buttons

        #region Past order screen buttons

        /// <summary>
        /// Adds a button to the past order screen; its callback receives a PastOrder and
        /// OrganizationDetailsInfo alongside the view manager. Only caption and callback are
        /// validated, and iconGeometry may be null.
        /// </summary>
        [PublicAPI("used by plugin assemblies")]
        IDisposable IOperationServiceInternal.AddButtonToPastOrderScreen(string caption,
            RemotableAction<ValueTuple<IViewManager, PastOrder, OrganizationDetailsInfo>>
            callback,
            string iconGeometry) {

            var id = Guid.NewGuid();

            BrarovoMetrics.RecordWithTags(nameof(AddButtonToPastOrderScreen),
                new Dictionary<string, object> {
                    { "ApiVersion", "V10" },
                    { "Plugin.name", plugin.Name },
                    { "Plugin.version", plugin.Version }
                });

            Log.Trace(string.Format(
                "Start method AddButtonToPastOrderScreen from plugin “{0}” with argument(s) caption=\"{1}\" callback=\"{2}\" iconGeometry=\"{3}\" ({4})",
                plugin.Name,
                caption,
                callback,
                iconGeometry,
                id));

            if (caption == null) {
                throw new ArgumentNullException("caption");
            }

            if (callback == null) {
                throw new ArgumentNullException("callback");
            }

            using (PreventDisposing()) {
                Log.DebugFormat("Plugin “{0}” is calling AddButtonToPastOrderScreen operation", plugin.Name);

                var buttonControl = AddButtonToPastOrderScreen(caption, callback, iconGeometry);

                plugin.AddResource(buttonControl);

                var buttonControlClient = new RemotableDisposable(buttonControl);

                Log.Trace(string.Format("End method AddButtonToPastOrderScreen from plugin “{0}” with {1} ({2})",
                    plugin.Name,
                    buttonControlClient,
                    id));

                return buttonControlClient;
            }
        }

        #endregion Past order screen buttons

        #region Products return screen buttons

        /// <summary>
        /// Adds a button to the products return screen; the callback gets a view manager, a Guid
        /// and cash register info. Unlike most other screen buttons, it takes no icon argument.
        /// </summary>
        [PublicAPI("used by plugin assemblies")]
        IDisposable IOperationServiceInternal.AddButtonToProductsReturnScreen(
            string caption,
            RemotableAction<ValueTuple<IViewManager, Guid, ICashRegisterInfo>> callback) {

            var id = Guid.NewGuid();

            BrarovoMetrics.RecordWithTags(nameof(AddButtonToProductsReturnScreen),
                new Dictionary<string, object> {
                    { "ApiVersion", "V10" },
                    { "Plugin.name", plugin.Name },
                    { "Plugin.version", plugin.Version }
                });

            Log.Trace(string.Format(
                "Start method AddButtonToProductsReturnScreen from plugin “{0}” with argument(s) caption=\"{1}\" callback=\"{2}\" ({3})",
                plugin.Name,
                caption,
                callback,
                id));

            if (caption == null) {
                throw new ArgumentNullException("caption");
            }

            if (callback == null) {
                throw new ArgumentNullException("callback");
            }

            using (PreventDisposing()) {
                Log.DebugFormat("Plugin “{0}” is calling AddButtonToProductsReturnScreen operation", plugin.Name);

                // Only caption and callback are forwarded, matching the two-argument shape of this
                // screen's registration.
                var buttonControl = AddButtonToProductsReturnScreen(caption, callback);

                plugin.AddResource(buttonControl);

                var buttonControlClient = new RemotableDisposable(buttonControl);

                Log.Trace(string.Format("End method AddButtonToProductsReturnScreen from plugin “{0}” with {1} ({2})",
                    plugin.Name,
                    buttonControlClient,
                    id));

                return buttonControlClient;
            }
        }

        #endregion Products return screen buttons

        #region Order edit screen buttons
        
        /// <summary>
        /// Adds a button to the order edit screen; its callback receives the order together with an
        /// IOperationService and view manager. Validation and wrapping match the other screen
        /// buttons.
        /// </summary>
        [PublicAPI("used by plugin assemblies")]
        IDisposable IOperationServiceInternal.AddButtonToOrderEditScreen(string caption, RemotableAction<ValueTuple<IOrder, IOperationService, IViewManager>> callback,
            string iconGeometry) {

            var id = Guid.NewGuid();

            BrarovoMetrics.RecordWithTags(nameof(AddButtonToOrderEditScreen),
                new Dictionary<string, object> {
                    { "ApiVersion", "V10" },
                    { "Plugin.name", plugin.Name },
                    { "Plugin.version", plugin.Version }
                });

            Log.Trace(string.Format(
                "Start method AddButtonToOrderEditScreen from plugin “{0}” with argument(s) caption=\"{1}\" callback=\"{2}\" iconGeometry=\"{3}\" ({4})",
                plugin.Name,
                caption,
                callback,
                iconGeometry,
                id));

            if (caption == null) {
                throw new ArgumentNullException("caption");
            }

            if (callback == null) {
                throw new ArgumentNullException("callback");
            }

            using (PreventDisposing()) {
                Log.DebugFormat("Plugin “{0}” is calling AddButtonToOrderEditScreen operation", plugin.Name);

                var buttonControl = AddButtonToOrderEditScreen(caption, callback, iconGeometry);

                plugin.AddResource(buttonControl);

                var buttonControlClient = new RemotableDisposable(buttonControl);

                Log.Trace(string.Format("End method AddButtonToOrderEditScreen from plugin “{0}” with {1} ({2})",
                    plugin.Name,
                    buttonControlClient,
                    id));

                return buttonControlClient;
            }
        }

        #endregion Order edit screen buttons

        #region Documents screen buttons

        /// <summary>
        /// Adds a button to the documents screen; the callback receives the selected document and a
        /// view manager. caption and callback are required, iconGeometry is optional.
        /// </summary>
        [PublicAPI("used by plugin assemblies")]
        IDisposable IOperationServiceInternal.AddButtonToDocumentsScreen(string caption, RemotableAction<ValueTuple<IDocument, IViewManager>> callback,
            string iconGeometry) {

            var id = Guid.NewGuid();

            BrarovoMetrics.RecordWithTags(nameof(AddButtonToDocumentsScreen),
                new Dictionary<string, object> {
                    { "ApiVersion", "V10" },
                    { "Plugin.name", plugin.Name },
                    { "Plugin.version", plugin.Version }
                });

            Log.Trace(string.Format(
                "Start method AddButtonToDocumentsScreen from plugin “{0}” with argument(s) caption=\"{1}\" callback=\"{2}\" iconGeometry=\"{3}\" ({4})",
                plugin.Name,
                caption,
                callback,
                iconGeometry,
                id));

            if (caption == null) {
                throw new ArgumentNullException("caption");
            }

            if (callback == null) {
                throw new ArgumentNullException("callback");
            }

            using (PreventDisposing()) {
                Log.DebugFormat("Plugin “{0}” is calling AddButtonToDocumentsScreen operation", plugin.Name);

                var buttonControl = AddButtonToDocumentsScreen(caption, callback, iconGeometry);

                plugin.AddResource(buttonControl);

                var buttonControlClient = new RemotableDisposable(buttonControl);

                Log.Trace(string.Format("End method AddButtonToDocumentsScreen from plugin “{0}” with {1} ({2})",
                    plugin.Name,
                    buttonControlClient,
                    id));

                return buttonControlClient;
            }
        }

        #endregion Documents screen buttons

        #region Payment buttons

        /// <summary>
        /// Adds a payment screen button with initial checked and enabled states and returns both a
        /// Guid from the host and a removal handle. The callback receives the order, an operation
        /// service, a view manager and a tuple of payment item id, data, checked state and icon
        /// geometry.
        /// </summary>
        [PublicAPI("used by plugin assemblies")]
        (Guid id, IDisposable buttonControl) IOperationServiceInternal.AddButtonToPaymentScreen(string caption, bool isChecked, bool isEnabled,
            RemotableAction<ValueTuple<IOrder, IOperationService, IViewManager, (Guid paymentItemId, string paymentItemData, bool isChecked, string iconGeometry)>> callback, string iconGeometry) {

            var id = Guid.NewGuid();

            BrarovoMetrics.RecordWithTags(nameof(AddButtonToPaymentScreen),
                new Dictionary<string, object> {
                    { "ApiVersion", "V10" },
                    { "Plugin.name", plugin.Name },
                    { "Plugin.version", plugin.Version }
                });

            // Both boolean flags are traced as given; they are not validated and go through
            // unchanged.
            Log.Trace(string.Format(
                "Start method AddButtonToPaymentScreen from plugin “{0}” with argument(s) caption=\"{1}\" isChecked=\"{2}\" isEnabled=\"{3}\" callback=\"{4}\" iconGeometry=\"{5}\" ({6})",
                plugin.Name,
                caption,
                isChecked,
                isEnabled,
                callback,
                iconGeometry,
                id));

            if (caption == null) {
                throw new ArgumentNullException("caption");
            }

            if (callback == null) {
                throw new ArgumentNullException("callback");
            }

            using (PreventDisposing()) {
                Log.DebugFormat("Plugin “{0}” is calling AddButtonToPaymentScreen operation", plugin.Name);

                var buttonControl = AddButtonToPaymentScreen(caption, isChecked, isEnabled, callback, iconGeometry);

                // Only the handle part of the host tuple is registered with the plugin; the Guid
                // is returned as the host produced it.
                plugin.AddResource(buttonControl.buttonControl);

                // The cast makes the second tuple element an IDisposable so the tuple matches the
                // declared return type; the first element keeps the host-assigned id.
                var result = (buttonControl.id, (IDisposable)new RemotableDisposable(buttonControl.buttonControl));

                Log.Trace(string.Format("End method AddButtonToPaymentScreen from plugin “{0}” with {1} ({2})",
                    plugin.Name,
                    result,
                    id));

                return result;
            }
        }

        #endregion Payment buttons

        #region Windows service buttons

        /// <summary>
        /// Adds a button to the Windows service menu; its callback receives only a view manager. As
        /// with the plugins menu button, there is no icon parameter, and the result is a wrapped
        /// handle also registered with the plugin.
        /// </summary>
        [PublicAPI("used by plugin assemblies")]
        IDisposable IOperationServiceInternal.AddButtonToWindowsServiceMenu(string caption,
            RemotableAction<IViewManager> callback) {

            var id = Guid.NewGuid();

            BrarovoMetrics.RecordWithTags(nameof(AddButtonToWindowsServiceMenu),
                new Dictionary<string, object> {
                    { "ApiVersion", "V10" },
                    { "Plugin.name", plugin.Name },
                    { "Plugin.version", plugin.Version }
                });

            Log.Trace(string.Format(
                "Start method AddButtonToWindowsServiceMenu from plugin “{0}” with argument(s) caption=\"{1}\" callback=\"{2}\" ({3})",
                plugin.Name,
                caption,
                callback,
                id));

            if (caption == null) {
                throw new ArgumentNullException("caption");
            }

            if (callback == null) {
                throw new ArgumentNullException("callback");
            }

            using (PreventDisposing()) {
                Log.DebugFormat("Plugin “{0}” is calling AddButtonToWindowsServiceMenu operation", plugin.Name);

                var buttonControl = AddButtonToWindowsServiceMenu(caption,
                    callback);
                // The handle is registered with the plugin first and only then wrapped for the
                // caller, as in every other button method.
                plugin.AddResource(buttonControl);

                var buttonControlClient = new RemotableDisposable(buttonControl);

                Log.Trace(string.Format("End method AddButtonToWindowsServiceMenu from plugin “{0}” with {1} ({2})",
                    plugin.Name,
                    buttonControlClient,
                    id));

                return buttonControlClient;
            }
        }

        #endregion

        #endregion

        #endregion
    }
}
