extern alias IxteMexApiV7;
#region Usings

using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.Data;
using IxteMexApiV7::IxteMex.Api.Data.Common;
using IxteMexApiV7::IxteMex.Api.Data.DataTransferObjects;
using IxteMexApiV7::IxteMex.Api.Data.Kitchen;
using IxteMexApiV7::IxteMex.Api.Data.Orders;
using IxteMexApiV7::IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using IxteMexApiV7::IxteMex.Api.Extensions;
using IxteMexApiV7::IxteMex.Api.RemotingHelpers;
using IxteMexApiV7::IxteMex.Api.UI;
using IxteMex.Api.V7.Data;
using IxteMexApiV7::IxteMex.Api.Data.Security;
using IxteMex.Common;
using IxteMexApiV7::IxteMex.Api.Data.Device;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Log;
using Brarovo.Telemetry;
using IxteMex.Localization;
using SmsSendingResultDto = IxteMexApiV7::IxteMex.Api.Data.DataTransferObjects.SmsSendingResultDto;

#endregion

namespace IxteMex.Api.V7
{
    using IxteMexApiV7::IxteMex.Api;
    using IReceiptPrinter = IxteMexApiV7::IxteMex.Api.Extensions.IReceiptPrinter;
    internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal
    {
        /// <summary>
        /// Projects the host's allergen groups for the given products into plugin-facing objects. A
        /// null array throws before any metric is recorded. An empty array still records a metric
        /// and returns whatever the inner lookup yields for no ids.
        /// </summary>
        IReadOnlyList<IAllergenGroup> IOperationServiceInternal.GetAllergenGroupsByProductIds(Guid[] productIds)
        {
            // The id is written into both the start and end trace lines so the two can be matched
            // when calls from several plugins interleave. If the call throws, no end line carries
            // this id.
            var operationCid = Guid.NewGuid();
            Log.Trace($"Start method GetAllergenGroupsByProductIds from plugin “{plugin.Name}” with argument(s) productIds within {productIds?.Count().ToString() ?? "null"} items ({operationCid})");
            // The null check runs after the start trace, so a rejected call still leaves a start
            // line with the argument shown as "null".
            if (productIds == null) throw new ArgumentNullException(nameof(productIds));
            // Everything that reaches host state sits inside this scope. Argument checks and
            // source lookups stay outside it, so invalid calls fail before it is entered.
            using (PreventDisposing())
            {
                // The metric is recorded before the real work. A call that then throws is still
                // counted.
                BrarovoMetrics.RecordWithTags(
                    "GetAllergenGroupsByProductIds",
                    new Dictionary<string, object>
                    {
                        {"ApiVersion", "V7"},
                        {"Plugin.name", plugin.Name},
                        {"Plugin.version", plugin.Version}
                    }
                );
                // A single projector is reused for every element of the list rather than built per
                // item.
                var projector = new Projector();
                // ToList materialises the projection here, so the count in the end trace and the
                // returned list reflect one evaluation.
                List<IAllergenGroup> result =
                    GetAllergenGroupsByProductIds(productIds)
                    .Select(e => projector.CreateFrom(e))
                    .ToList();
                Log.Trace($"End method GetAllergenGroupsByProductIds from plugin “{plugin.Name}” with {result.Count} items ({operationCid})");
                return result;
            }
        }

        /// <summary>
        /// Runs the plugin callback against the current order through the host's edit path.
        /// </summary>
        void IOperationServiceInternal.TryEditCurrentOrder(RemotableAction<(IOrder order, IOperationService operation, IViewManager viewManager)> callback)
        {
            var operationCid = Guid.NewGuid();
            Log.Trace($"Start method TryEditCurrentOrder from plugin “{plugin.Name}” with argument(s) callback=\"{callback}\" ({operationCid})");
            if (callback == null) throw new ArgumentNullException(nameof(callback));
            // Only the default operation service may edit orders. An instance created for a
            // notification handler has a non-default extension point and is refused here, after
            // the null check but before any metric.
            if (extensionPoint != default(ExtensionPoints)) throw new InvalidOperationException($"Method “TryEditCurrentOrder” cannot be called using operation service of notification event handler, use default operation service.");
            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags(
                    "TryEditCurrentOrder",
                    new Dictionary<string, object>
                    {
                        {"ApiVersion", "V7"},
                        {"Plugin.name", plugin.Name},
                        {"Plugin.version", plugin.Version}
                    }
                );
                Log.Debug($"Plugin “{plugin.Name}” is calling TryEditCurrentOrder operation");
                // The remotable action's Invoke is passed as a plain delegate, so the host calls
                // back into the plugin through it.
                TryEditCurrentOrder(callback.Invoke);
                Log.Trace($"End method TryEditCurrentOrder from plugin “{plugin.Name}” ({operationCid})");
            }
        }

        /// <summary>
        /// Returns the configured cash server address as text. It is blocked for
        /// notification-handler instances like the other host-changing calls.
        /// </summary>
        string IOperationServiceInternal.GetServerUrl()
        {
            var operationCid = Guid.NewGuid();
            Log.Trace($"Start method GetServerUrl from plugin “{plugin.Name}” ({operationCid})");
            if (extensionPoint != default(ExtensionPoints)) throw new InvalidOperationException($"Method “GetServerUrl” cannot be called using operation service of notification event handler, use default operation service.");
            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags(
                    "GetServerUrl",
                    new Dictionary<string, object>
                    {
                        {"ApiVersion", "V7"},
                        {"Plugin.name", plugin.Name},
                        {"Plugin.version", plugin.Version}
                    }
                );
                // The configured address is converted with ToString. The string the plugin gets is
                // exactly what the end trace logs.
                string result = Services.Config.CashServerConfig.ServerUrl.ToString();
                Log.Trace($"End method GetServerUrl from plugin “{plugin.Name}” with {result} ({operationCid})");
                return result;
            }
        }

        /// <summary>
        /// Sends a delivery text message. The delivery order may be null, and the start trace then
        /// prints an empty id.
        /// </summary>
        SmsSendingResultDto IOperationServiceInternal.SendDeliverySms(string phone, string message, int orderNumber, IDeliveryOrder deliveryOrder)
        {
            var operationCid = Guid.NewGuid();
            // Phone number and message text go into the trace log verbatim.
            Log.Trace($"Start method SendDeliverySms from plugin “{plugin.Name}” with argument(s) phone=\"{phone}\" message=\"{message}\" orderNumber=\"{orderNumber}\" deliveryOrder=\"{deliveryOrder?.Id}\" ({operationCid})");
            if (phone == null) throw new ArgumentNullException(nameof(phone));
            if (message == null) throw new ArgumentNullException(nameof(message));
            if (extensionPoint != default(ExtensionPoints)) throw new InvalidOperationException($"Method “SendDeliverySms” cannot be called using operation service of notification event handler, use default operation service.");
            // The plugin's delivery order is resolved to the host's own object before the disposal
            // guard. A lookup failure therefore skips the metric.
            var deliveryOrderSource = GetDeliveryOrderSource(deliveryOrder);
            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags(
                    "SendDeliverySms",
                    new Dictionary<string, object>
                    {
                        {"ApiVersion", "V7"},
                        {"Plugin.name", plugin.Name},
                        {"Plugin.version", plugin.Version}
                    }
                );
                SmsSendingResultDto result = SendDeliverySms(phone, message, orderNumber, deliveryOrderSource);
                Log.Trace($"End method SendDeliverySms from plugin “{plugin.Name}” with {result} ({operationCid})");
                return result;
            }
        }

        /// <summary>
        /// Creates a kitchen order from the transfer object and returns the id the host assigned.
        /// </summary>
        Guid IOperationServiceInternal.CreateKitchenOrder(KitchenOrderDto kitchenOrder)
        {
            var operationCid = Guid.NewGuid();
            // The transfer object is logged through its ToString, which is called before the null
            // check.
            Log.Trace($"Start method CreateKitchenOrder from plugin “{plugin.Name}” with argument(s) kitchenOrder=\"{kitchenOrder}\" ({operationCid})");
            if (kitchenOrder == null) throw new ArgumentNullException(nameof(kitchenOrder));
            if (extensionPoint != default(ExtensionPoints)) throw new InvalidOperationException($"Method “CreateKitchenOrder” cannot be called using operation service of notification event handler, use default operation service.");
            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags(
                    "CreateKitchenOrder",
                    new Dictionary<string, object>
                    {
                        {"ApiVersion", "V7"},
                        {"Plugin.name", plugin.Name},
                        {"Plugin.version", plugin.Version}
                    }
                );
                Guid result = CreateKitchenOrder(kitchenOrder);
                Log.Trace($"End method CreateKitchenOrder from plugin “{plugin.Name}” with {result} ({operationCid})");
                return result;
            }
        }

        /// <summary>
        /// Guid is a value type, so there is nothing to null-check. An empty Guid is passed through
        /// unchanged.
        /// </summary>
#if REPEAT_OF_OperationServiceInternal
        // a repeat: the built copy stands in OperationServiceInternal.ConstructorPermissionsAndButtons.cs
        void IOperationServiceInternal.DeleteKitchenOrderItems(Guid baseOrderId)
        {
            var operationCid = Guid.NewGuid();
            Log.Trace($"Start method DeleteKitchenOrderItems from plugin “{plugin.Name}” with argument(s) baseOrderId=\"{baseOrderId}\" ({operationCid})");
            if (extensionPoint != default(ExtensionPoints)) throw new InvalidOperationException($"Method “DeleteKitchenOrderItems” cannot be called using operation service of notification event handler, use default operation service.");
            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags(
                    "DeleteKitchenOrderItems",
                    new Dictionary<string, object>
                    {
                        {"ApiVersion", "V7"},
                        {"Plugin.name", plugin.Name},
                        {"Plugin.version", plugin.Version}
                    }
                );
                DeleteKitchenOrderItems(baseOrderId);
                Log.Trace($"End method DeleteKitchenOrderItems from plugin “{plugin.Name}” ({operationCid})");
            }
        }
#endif

        /// <summary>
        /// Unlike the order, kitchen and server calls, this has no extension-point check.
        /// Notification-handler instances may call it.
        /// </summary>
#if REPEAT_OF_OperationServiceInternal
        // a repeat: the built copy stands in OperationServiceInternal.ConstructorPermissionsAndButtons.cs
        IUser IOperationServiceInternal.GetCurrentUser()
        {
            var operationCid = Guid.NewGuid();
            Log.Trace($"Start method GetCurrentUser from plugin “{plugin.Name}” ({operationCid})");
            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags(
                    "GetCurrentUser",
                    new Dictionary<string, object>
                    {
                        {"ApiVersion", "V7"},
                        {"Plugin.name", plugin.Name},
                        {"Plugin.version", plugin.Version}
                    }
                );
                // The host user is projected into a fresh plugin-facing object on every call.
                IUser result = new Projector().CreateFrom(GetCurrentUser());
                Log.Trace($"End method GetCurrentUser from plugin “{plugin.Name}” with {result} ({operationCid})");
                return result;
            }
        }
#endif

        /// <summary>
        /// Returns the user's role under strict schedule accordance, projected for the plugin.
        /// </summary>
#if REPEAT_OF_OperationServiceInternal
        // a repeat: the built copy stands in OperationServiceInternal.ConstructorPermissionsAndButtons.cs
        IRole IOperationServiceInternal.GetStrictAccordanceToScheduleUserRole(IUser user)
        {
            var operationCid = Guid.NewGuid();
            Log.Trace($"Start method GetStrictAccordanceToScheduleUserRole from plugin “{plugin.Name}” with argument(s) user=\"{user?.Id}\" ({operationCid})");
            if (user == null) throw new ArgumentNullException(nameof(user));
            // The plugin-facing user is mapped back to the host's user object before entering the
            // guard.
            var userSource = GetUserSource(user);
            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags(
                    "GetStrictAccordanceToScheduleUserRole",
                    new Dictionary<string, object>
                    {
                        {"ApiVersion", "V7"},
                        {"Plugin.name", plugin.Name},
                        {"Plugin.version", plugin.Version}
                    }
                );
                IRole result = new Projector().CreateFrom(GetStrictAccordanceToScheduleUserRole(userSource));
                Log.Trace($"End method GetStrictAccordanceToScheduleUserRole from plugin “{plugin.Name}” with {result} ({operationCid})");
                return result;
            }
        }
#endif

        /// <summary>
        /// Checks a single permission code for the user. The role is optional.
        /// </summary>
#if REPEAT_OF_OperationServiceInternal
        // a repeat: the built copy stands in OperationServiceInternal.ConstructorPermissionsAndButtons.cs
        bool IOperationServiceInternal.CheckPermission(IUser user, string permissionCode, IRole role)
        {
            var operationCid = Guid.NewGuid();
            Log.Trace($"Start method CheckPermission from plugin “{plugin.Name}” with argument(s) user=\"{user?.Id}\" permissionCode=\"{permissionCode}\" role=\"{role?.Id}\" ({operationCid})");
            if (user == null) throw new ArgumentNullException(nameof(user));
            if (permissionCode == null) throw new ArgumentNullException(nameof(permissionCode));
            var userSource = GetUserSource(user);
            // A null role is passed through as null instead of being resolved, so the inner check
            // decides what a missing role means.
            var roleSource = role != null ? GetRoleSource(role) : null;
            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags(
                    "CheckPermission",
                    new Dictionary<string, object>
                    {
                        {"ApiVersion", "V7"},
                        {"Plugin.name", plugin.Name},
                        {"Plugin.version", plugin.Version}
                    }
                );
                bool result = CheckPermission(userSource, permissionCode, roleSource);
                Log.Trace($"End method CheckPermission from plugin “{plugin.Name}” with {result} ({operationCid})");
                return result;
            }
        }
#endif

        /// <summary>
        /// Multi-code variant. checkMode selects how the individual results combine, and that
        /// combining happens inside the inner call.
        /// </summary>
#if REPEAT_OF_OperationServiceInternal
        // a repeat: the built copy stands in OperationServiceInternal.ConstructorPermissionsAndButtons.cs
        bool IOperationServiceInternal.CheckPermissions(IUser user, string[] permissionCodes, PermissionsCheckMode checkMode, IRole role)
        {
            var operationCid = Guid.NewGuid();
            // Count() on an array just reads its length. A null array logs as "null" before the
            // check below throws.
            Log.Trace($"Start method CheckPermissions from plugin “{plugin.Name}” with argument(s) user=\"{user?.Id}\" permissionCodes within {permissionCodes?.Count().ToString() ?? "null"} items checkMode=\"{checkMode}\" role=\"{role?.Id}\" ({operationCid})");
            if (user == null) throw new ArgumentNullException(nameof(user));
            if (permissionCodes == null) throw new ArgumentNullException(nameof(permissionCodes));
            var userSource = GetUserSource(user);
            // Same optional-role handling as in CheckPermission.
            var roleSource = role != null ? GetRoleSource(role) : null;
            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags(
                    "CheckPermissions",
                    new Dictionary<string, object>
                    {
                        {"ApiVersion", "V7"},
                        {"Plugin.name", plugin.Name},
                        {"Plugin.version", plugin.Version}
                    }
                );
                bool result = CheckPermissions(userSource, permissionCodes, checkMode, roleSource);
                Log.Trace($"End method CheckPermissions from plugin “{plugin.Name}” with {result} ({operationCid})");
                return result;
            }
        }
#endif

        /// <summary>
        /// Adds a plugin-menu button and returns a handle that removes it.
        /// </summary>
        IDisposable IOperationServiceInternal.AddButtonToPluginsMenu(string caption, RemotableAction<(IViewManager viewManager, IReceiptPrinter receiptPrinter)> callback)
        {
            var operationCid = Guid.NewGuid();
            Log.Trace($"Start method AddButtonToPluginsMenu from plugin “{plugin.Name}” with argument(s) caption=\"{caption}\" callback=\"{callback}\" ({operationCid})");
            if (caption == null) throw new ArgumentNullException(nameof(caption));
            if (callback == null) throw new ArgumentNullException(nameof(callback));
            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags(
                    "AddButtonToPluginsMenu",
                    new Dictionary<string, object>
                    {
                        {"ApiVersion", "V7"},
                        {"Plugin.name", plugin.Name},
                        {"Plugin.version", plugin.Version}
                    }
                );
                IDisposable innerDisposable = AddButtonToPluginsMenu(caption, callback.Invoke);
                // The inner handle is registered with the plugin so the host can release the
                // button when the plugin goes away, even if the plugin never disposes the handle.
                // This must happen before the wrapper is returned.
                plugin.AddResource(innerDisposable);
                // The wrapper is what crosses the boundary back to the plugin. Disposing it
                // disposes the same inner handle that was registered above.
                RemotableDisposable result = new RemotableDisposable(innerDisposable);
                Log.Trace($"End method AddButtonToPluginsMenu from plugin “{plugin.Name}” with {result} ({operationCid})");
                return result;
            }
        }

        /// <summary>
        /// Adds a button to the closed-order screen. iconGeometry is not null-checked and is passed
        /// through as given.
        /// </summary>
        IDisposable IOperationServiceInternal.AddButtonToClosedOrderScreen(string caption, RemotableAction<(IViewManager viewManager, IOrder order, ICashRegisterInfo cashRegisterInfo)> callback, string iconGeometry)
        {
            var operationCid = Guid.NewGuid();
            Log.Trace($"Start method AddButtonToClosedOrderScreen from plugin “{plugin.Name}” with argument(s) caption=\"{caption}\" callback=\"{callback}\" iconGeometry=\"{iconGeometry}\" ({operationCid})");
            if (caption == null) throw new ArgumentNullException(nameof(caption));
            if (callback == null) throw new ArgumentNullException(nameof(callback));
            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags(
                    "AddButtonToClosedOrderScreen",
                    new Dictionary<string, object>
                    {
                        {"ApiVersion", "V7"},
                        {"Plugin.name", plugin.Name},
                        {"Plugin.version", plugin.Version}
                    }
                );
                IDisposable innerDisposable = AddButtonToClosedOrderScreen(caption, callback.Invoke, iconGeometry);
                plugin.AddResource(innerDisposable);
                RemotableDisposable result = new RemotableDisposable(innerDisposable);
                Log.Trace($"End method AddButtonToClosedOrderScreen from plugin “{plugin.Name}” with {result} ({operationCid})");
                return result;
            }
        }

        /// <summary>
        /// Adds a button to the products return screen. The callback receives the order id rather
        /// than an order object.
        /// </summary>
        IDisposable IOperationServiceInternal.AddButtonToProductsReturnScreen(string caption, RemotableAction<(IViewManager viewManager, Guid orderId, ICashRegisterInfo cashRegisterInfo)> callback)
        {
            var operationCid = Guid.NewGuid();
            Log.Trace($"Start method AddButtonToProductsReturnScreen from plugin “{plugin.Name}” with argument(s) caption=\"{caption}\" callback=\"{callback}\" ({operationCid})");
            if (caption == null) throw new ArgumentNullException(nameof(caption));
            if (callback == null) throw new ArgumentNullException(nameof(callback));
            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags(
                    "AddButtonToProductsReturnScreen",
                    new Dictionary<string, object>
                    {
                        {"ApiVersion", "V7"},
                        {"Plugin.name", plugin.Name},
                        {"Plugin.version", plugin.Version}
                    }
                );
                IDisposable innerDisposable = AddButtonToProductsReturnScreen(caption, callback.Invoke);
                plugin.AddResource(innerDisposable);
                RemotableDisposable result = new RemotableDisposable(innerDisposable);
                Log.Trace($"End method AddButtonToProductsReturnScreen from plugin “{plugin.Name}” with {result} ({operationCid})");
                return result;
            }
        }

        /// <summary>
        /// Adds a button to the order edit screen. It has no extension-point restriction, so
        /// notification-handler instances may add it.
        /// </summary>
        IDisposable IOperationServiceInternal.AddButtonToOrderEditScreen(string caption, RemotableAction<(IOrder order, IOperationService operation, IViewManager viewManager)> callback, string iconGeometry)
        {
            var operationCid = Guid.NewGuid();
            Log.Trace($"Start method AddButtonToOrderEditScreen from plugin “{plugin.Name}” with argument(s) caption=\"{caption}\" callback=\"{callback}\" iconGeometry=\"{iconGeometry}\" ({operationCid})");
            if (caption == null) throw new ArgumentNullException(nameof(caption));
            if (callback == null) throw new ArgumentNullException(nameof(callback));
            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags(
                    "AddButtonToOrderEditScreen",
                    new Dictionary<string, object>
                    {
                        {"ApiVersion", "V7"},
                        {"Plugin.name", plugin.Name},
                        {"Plugin.version", plugin.Version}
                    }
                );
                IDisposable innerDisposable = AddButtonToOrderEditScreen(caption, callback.Invoke, iconGeometry);
                plugin.AddResource(innerDisposable);
                RemotableDisposable result = new RemotableDisposable(innerDisposable);
                Log.Trace($"End method AddButtonToOrderEditScreen from plugin “{plugin.Name}” with {result} ({operationCid})");
                return result;
            }
        }

        (Guid buttonId, IDisposable disposable) IOperationServiceInternal.AddButtonToPaymentScreen(string caption, bool isChecked, bool isEnabled, RemotableAction<(IOrder order, IOperationService operation, IViewManager viewManager, (Guid buttonId, string caption, bool isChecked, string iconGeometry))> callback, string iconGeometry)
        {
            var operationCid = Guid.NewGuid();
            Log.Trace($"Start method AddButtonToPaymentScreen from plugin “{plugin.Name}” with argument(s) caption=\"{caption}\" isChecked=\"{isChecked}\" isEnabled=\"{isEnabled}\" callback=\"{callback}\" iconGeometry=\"{iconGeometry}\" ({operationCid})");
            if (caption == null) throw new ArgumentNullException(nameof(caption));
            if (callback == null) throw new ArgumentNullException(nameof(callback));
            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags(
                    "AddButtonToPaymentScreen",
                    new Dictionary<string, object>
                    {
                        {"ApiVersion", "V7"},
                        {"Plugin.name", plugin.Name},
                        {"Plugin.version", plugin.Version}
                    }
                );
                (Guid buttonId, IDisposable disposable) = AddButtonToPaymentScreen(caption, isChecked, isEnabled, callback.Invoke, iconGeometry);
                // Only the disposable is registered with the plugin. The button id is returned as
                // is so the plugin can later call UpdatePaymentScreenButtonState with it.
                plugin.AddResource(disposable);
                // The tuple pairs the raw button id with a remotable wrapper around the same
                // handle that was registered.
                var result = (buttonId, new RemotableDisposable(disposable));
                Log.Trace($"End method AddButtonToPaymentScreen from plugin “{plugin.Name}” with {result} ({operationCid})");
                return result;
            }
        }

        /// <summary>
        /// Changes the state of a payment-screen button identified by the id
        /// AddButtonToPaymentScreen returned. Null nullable flags, and the caption and icon, are
        /// forwarded unchecked, so what null means is decided by the inner call.
        /// </summary>
#if REPEAT_OF_OperationServiceInternal
        // a repeat: the built copy stands in OperationServiceInternal.PluginButtonsAndHandlers.cs
        void IOperationServiceInternal.UpdatePaymentScreenButtonState(Guid buttonId, string caption, bool? isChecked, bool? isEnabled, string iconGeometry)
        {
            var operationCid = Guid.NewGuid();
            Log.Trace($"Start method UpdatePaymentScreenButtonState from plugin “{plugin.Name}” with argument(s) buttonId=\"{buttonId}\" caption=\"{caption}\" isChecked=\"{isChecked}\" isEnabled=\"{isEnabled}\" iconGeometry=\"{iconGeometry}\" ({operationCid})");
            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags(
                    "UpdatePaymentScreenButtonState",
                    new Dictionary<string, object>
                    {
                        {"ApiVersion", "V7"},
                        {"Plugin.name", plugin.Name},
                        {"Plugin.version", plugin.Version}
                    }
                );
                Log.Debug($"Plugin “{plugin.Name}” is calling UpdatePaymentScreenButtonState operation");
                UpdatePaymentScreenButtonState(buttonId, caption, isChecked, isEnabled, iconGeometry);
                Log.Trace($"End method UpdatePaymentScreenButtonState from plugin “{plugin.Name}” ({operationCid})");
            }
        }
#endif

        /// <summary>
        /// Adds a status-bar entry. rank is a byte, so it ranges from 0 to 255. widthRate is
        /// forwarded without a range check.
        /// </summary>
#if REPEAT_OF_OperationServiceInternal
        // a repeat: the built copy stands in OperationServiceInternal.PluginButtonsAndHandlers.cs
        IDisposable IOperationServiceInternal.AddStatusBarInfo(string text, bool isError, byte rank, double widthRate)
        {
            var operationCid = Guid.NewGuid();
            Log.Trace($"Start method AddStatusBarInfo from plugin “{plugin.Name}” with argument(s) text=\"{text}\" isError=\"{isError}\" rank=\"{rank}\" widthRate=\"{widthRate}\" ({operationCid})");
            if (text == null) throw new ArgumentNullException(nameof(text));
            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags(
                    "AddStatusBarInfo",
                    new Dictionary<string, object>
                    {
                        {"ApiVersion", "V7"},
                        {"Plugin.name", plugin.Name},
                        {"Plugin.version", plugin.Version}
                    }
                );
                Log.Debug($"Plugin “{plugin.Name}” is calling AddStatusBarInfo operation");
                IDisposable innerDisposable = AddStatusBarInfo(text, isError, rank, widthRate);
                // Registered with the plugin like the button handles, so the entry can be removed
                // when the plugin goes away.
                plugin.AddResource(innerDisposable);
                RemotableDisposable result = new RemotableDisposable(innerDisposable);
                Log.Trace($"End method AddStatusBarInfo from plugin “{plugin.Name}” with {result} ({operationCid})");
                return result;
            }
        }
#endif
    }
}
