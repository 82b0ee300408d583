/*
 * Forwards calls a plugin makes through IOperationServiceInternal to this class's own overloads of
 * the same names. Each explicit member first rejects null required arguments, converts user and
 * role arguments with GetUserSource and GetRoleSource, then opens a PreventDisposing scope,
 * records a usage metric tagged with API version, plugin name and plugin version, and delegates.
 * Lookup results go through a new Projector's CreateFrom before being returned. Registration
 * members pass callback.InvokeRemotable() inward, hand the resulting IDisposable to
 * plugin.AddResource, and return it wrapped in a RemotableDisposable. A nested holder presents an
 * already successful lock whose Dispose leaves that lock alone.
 */
extern alias IxteMexApiV7;
using System;
using System.Collections.Generic;
using log4net;
using Microsoft.Extensions.Logging;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.Framework.Common;
using IxteMexApiV7::IxteMex.Api.Data.Assortment;
using IxteMexApiV7::IxteMex.Api.Data.Cheques;
using IxteMexApiV7::IxteMex.Api.Data.Device;
using IxteMexApiV7::IxteMex.Api.Data.Orders;
using IxteMexApiV7::IxteMex.Api.Data.Print;
using IxteMexApiV7::IxteMex.Api.Data.Security;
using IxteMex.Api.Extensions;
using IxteMexApiV7::IxteMex.Api.Extensions;
using IxteMexApiV7::IxteMex.Api.RemotingHelpers;
using IxteMexApiV7::IxteMex.Api.UI;
using IxteMex.Api.V7.Data;
using IxteMex.Api.V7.Helpers;
using Brarovo.Telemetry;

namespace IxteMex.Api.V7
{
    using IxteMexApiV7::IxteMex.Api;
    using IReceiptPrinter = IxteMexApiV7::IxteMex.Api.Extensions.IReceiptPrinter;
    internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal
    {
        /// <summary>
        /// Runs once per type before first use, so the static Log is ready for every instance and
        /// for the DebugFormat calls in the status bar, payment button and handler registration
        /// members.
        /// </summary>
        static OperationServiceInternal()
        {
            Log = LogFactory.Instance.GetLogger<OperationServiceInternal>();
        }

        #region IOperationServiceInternal Members

        /// <summary>
        /// The only member here that depends on which extension point the service was created for;
        /// every other member works the same from any instance.
        /// </summary>
        void IOperationServiceInternal.DeleteKitchenOrderItems(Guid baseOrderId)
        {
            // An instance made for a notification event handler has extensionPoint set to
            // something other than None and is refused before any metric is recorded, so rejected
            // calls are not counted.
            if (extensionPoint != ExtensionPoints.None)
                throw new InvalidOperationException($"Method “DeleteKitchenOrderItems” cannot be called using operation service of notification event handler, use default operation service.");
            
            // The metric and the inner call both run inside this scope; the scope object is
            // disposed as the block ends, whether the call returns or throws.
            using (PreventDisposing())
            {
                // The metric name matches the interface member name, and the tags come from the
                // plugin field, so usage can be broken down per plugin and per version.
                BrarovoMetrics.RecordWithTags("DeleteKitchenOrderItems", new Dictionary<string, object> {
                    {"ApiVersion", "V7"}, 
                    {"Plugin.name", plugin.Name},
                    {"Plugin.version", plugin.Version}
            });
                DeleteKitchenOrderItems(baseOrderId); }
        }

        IUser IOperationServiceInternal.GetCurrentUser()
        {
            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags("GetCurrentUser", new Dictionary<string, object> {
                    {"ApiVersion", "V7"}, 
                    {"Plugin.name", plugin.Name},
                    {"Plugin.version", plugin.Version}
            });
                // The inner GetCurrentUser result is projected into the interface type the caller
                // sees instead of being handed out as is.
                return new Projector().CreateFrom(GetCurrentUser()); }
        }

        IRole IOperationServiceInternal.GetStrictAccordanceToScheduleUserRole(IUser user)
        {
            if (user == null)
                throw new ArgumentNullException(nameof(user));

            // The user is converted before the PreventDisposing scope opens, so a failing
            // conversion throws without a metric being recorded.
            var user_V4 = GetUserSource(user);
            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags("GetStrictAccordanceToScheduleUserRole", new Dictionary<string, object> {
                    {"ApiVersion", "V7"}, 
                    {"Plugin.name", plugin.Name},
                    {"Plugin.version", plugin.Version}
            });
                return new Projector().CreateFrom(GetStrictAccordanceToScheduleUserRole(user_V4)); }
        }

        bool IOperationServiceInternal.CheckPermission(IUser user, string permissionCode, IRole role)
        {
            if (user == null)
                throw new ArgumentNullException(nameof(user));

            // Only null is rejected here; an empty permission code is passed on unchanged.
            if (permissionCode == null)
                throw new ArgumentNullException(nameof(permissionCode));

            var user_V4 = GetUserSource(user);
            // Role is optional: null is passed through as null rather than converted, so the inner
            // check receives no role at all. Example: CheckPermission(user, code, null) calls the
            // inner CheckPermission(user_V4, code, null).
            var role_V4 = role == null ? null : GetRoleSource(role);
            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags("CheckPermission", new Dictionary<string, object> {
                    {"ApiVersion", "V7"}, 
                    {"Plugin.name", plugin.Name},
                    {"Plugin.version", plugin.Version}
            });
                return CheckPermission(user_V4, permissionCode, role_V4); }
        }

        bool IOperationServiceInternal.CheckPermissions(IUser user, string[] permissionCodes, PermissionsCheckMode checkMode, IRole role)
        {
            if (user == null)
                throw new ArgumentNullException(nameof(user));
            // The array itself must not be null, but its elements and its length are not checked
            // here; an empty array is passed inward as is.
            if (permissionCodes == null)
                throw new ArgumentNullException(nameof(permissionCodes));

            var user_V4 = GetUserSource(user);
            var role_V4 = role == null ? null : GetRoleSource(role);
            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags("CheckPermissions", new Dictionary<string, object> {
                    {"ApiVersion", "V7"}, 
                    {"Plugin.name", plugin.Name},
                    {"Plugin.version", plugin.Version}
            });
                // How the codes are combined is left to checkMode and the inner CheckPermissions;
                // this member adds only argument checks, conversion and the metric.
                return CheckPermissions(user_V4, permissionCodes, checkMode, role_V4); }
        }

        /// <summary>
        /// The plugin-menu callback receives a view manager and a receipt printer as one tuple.
        /// </summary>
        IDisposable IOperationServiceInternal.AddButtonToPluginsMenu(String caption, IRemotableAction<(IViewManager viewManager, IReceiptPrinter receiptPrinter)> callback)
        {
            if (caption == null)
                throw new ArgumentNullException(nameof(caption));
            if (callback == null)
                throw new ArgumentNullException(nameof(callback));

            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags("AddButtonToPluginsMenu", new Dictionary<string, object> {
                    {"ApiVersion", "V7"}, 
                    {"Plugin.name", plugin.Name},
                    {"Plugin.version", plugin.Version}
            });
                // InvokeRemotable turns the remotable callback into the form the inner overload
                // accepts; the callback is not run at this point.
                var disposable = AddButtonToPluginsMenu(caption, callback.InvokeRemotable());
                // The same disposable is both registered with the plugin and returned to the
                // caller, so the plugin keeps its own reference to the button registration.
                plugin.AddResource(disposable);
                // The caller gets a RemotableDisposable around the registration rather than the
                // object from the inner call.
                return new RemotableDisposable(disposable); }
        }

        /// <summary>
        /// Same pattern as the plugin-menu button, plus an iconGeometry string that is passed
        /// through without a null check.
        /// </summary>
        IDisposable IOperationServiceInternal.AddButtonToClosedOrderScreen(String caption, IRemotableAction<(IViewManager viewManager, IOrder closedOrder, ICashRegisterInfo cashRegister)> callback, String iconGeometry)
        {
            if (caption == null)
                throw new ArgumentNullException(nameof(caption));
            if (callback == null)
                throw new ArgumentNullException(nameof(callback));

            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags("AddButtonToClosedOrderScreen", new Dictionary<string, object> {
                    {"ApiVersion", "V7"}, 
                    {"Plugin.name", plugin.Name},
                    {"Plugin.version", plugin.Version}
            });
                var disposable = AddButtonToClosedOrderScreen(caption, callback.InvokeRemotable(), iconGeometry);
                plugin.AddResource(disposable);
                return new RemotableDisposable(disposable); }
        }

        /// <summary>
        /// Takes no icon argument; the callback gets the order as a Guid instead of an IOrder.
        /// </summary>
        IDisposable IOperationServiceInternal.AddButtonToProductsReturnScreen(String caption, IRemotableAction<(IViewManager viewManager, Guid orderId, ICashRegisterInfo cashRegister)> callback)
        {
            if (caption == null)
                throw new ArgumentNullException(nameof(caption));
            if (callback == null)
                throw new ArgumentNullException(nameof(callback));

            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags("AddButtonToProductsReturnScreen", new Dictionary<string, object> {
                    {"ApiVersion", "V7"}, 
                    {"Plugin.name", plugin.Name},
                    {"Plugin.version", plugin.Version}
            });
                var disposable = AddButtonToProductsReturnScreen(caption, callback.InvokeRemotable());
                plugin.AddResource(disposable);
                return new RemotableDisposable(disposable); }
        }

        /// <summary>
        /// Unlike the other screens, this callback also receives an IOperationService along with
        /// the order and view manager.
        /// </summary>
        IDisposable IOperationServiceInternal.AddButtonToOrderEditScreen(String caption, IRemotableAction<(IOrder order, IOperationService operationService, IViewManager viewManager)> callback, String iconGeometry)
        {
            if (caption == null)
                throw new ArgumentNullException(nameof(caption));
            if (callback == null)
                throw new ArgumentNullException(nameof(callback));

            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags("AddButtonToOrderEditScreen", new Dictionary<string, object> {
                    {"ApiVersion", "V7"}, 
                    {"Plugin.name", plugin.Name},
                    {"Plugin.version", plugin.Version}
            });
                var disposable = AddButtonToOrderEditScreen(caption, callback.InvokeRemotable(), iconGeometry);
                plugin.AddResource(disposable);
                return new RemotableDisposable(disposable); }
        }

        (Guid buttonId, IDisposable disposable) IOperationServiceInternal.AddButtonToPaymentScreen(String caption, Boolean isChecked, Boolean isEnabled, IRemotableAction<(IOrder order, IOperationService operationService, IViewManager viewManager, (Guid paymentTypeId, String groupName, Boolean isChecked, String iconGeometry) parameters)> callback, String iconGeometry)
        {
            // Returns both an id and a disposable; the id is the value
            // UpdatePaymentScreenButtonState later takes to find this button.
            if (caption == null)
                throw new ArgumentNullException(nameof(caption));
            if (callback == null)
                throw new ArgumentNullException(nameof(callback));

            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags("AddButtonToPaymentScreen", new Dictionary<string, object> {
                    {"ApiVersion", "V7"}, 
                    {"Plugin.name", plugin.Name},
                    {"Plugin.version", plugin.Version}
            });
                // isChecked and isEnabled are plain booleans here, fixing the button's starting
                // state.
                var result_V4 = AddButtonToPaymentScreen(caption, isChecked, isEnabled, callback.InvokeRemotable(), iconGeometry);
                // Only the disposable part of the tuple is registered with the plugin; the button
                // id is returned unchanged.
                plugin.AddResource(result_V4.disposable);
                return (result_V4.buttonId, new RemotableDisposable(result_V4.disposable)); }
        }

        /// <summary>
        /// No argument is checked for null here: caption, iconGeometry and the nullable isChecked
        /// and isEnabled all go to the inner method as given, and an unknown buttonId is left for
        /// that method to handle.
        /// </summary>
        void IOperationServiceInternal.UpdatePaymentScreenButtonState(Guid buttonId, String caption, Boolean? isChecked, Boolean? isEnabled, String iconGeometry)
        {
            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags("UpdatePaymentScreenButtonState", new Dictionary<string, object> {
                    {"ApiVersion", "V7"}, 
                    {"Plugin.name", plugin.Name},
                    {"Plugin.version", plugin.Version}
            });
                // Logged at debug level after the metric, so each call leaves both a metric record
                // and a log line naming the plugin.
                Log.DebugFormat("Plugin “{0}” is calling UpdatePaymentScreenButtonState operation", plugin.Name);
                UpdatePaymentScreenButtonState(buttonId, caption, isChecked, isEnabled, iconGeometry); 
            }
        }

        /// <summary>
        /// Only text is checked; rank and widthRate reach the inner method without any range check.
        /// </summary>
        IDisposable IOperationServiceInternal.AddStatusBarInfo(String text, Boolean isError, Byte rank, Double widthRate)
        {
            if (text == null)
                throw new ArgumentNullException(nameof(text));

            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags("AddStatusBarInfo", new Dictionary<string, object> {
                    {"ApiVersion", "V7"}, 
                    {"Plugin.name", plugin.Name},
                    {"Plugin.version", plugin.Version}
            });
                Log.DebugFormat("Plugin “{0}” is calling AddStatusBarInfo operation", plugin.Name);
                // The status bar entry follows the same rule as the buttons: registered with the
                // plugin and returned wrapped.
                var disposable = AddStatusBarInfo(text, isError, rank, widthRate);
                plugin.AddResource(disposable);
                return new RemotableDisposable(disposable); 
            }
        }

        /// <summary>
        /// The callback maps an order to a decimal value for the inner rounding registration.
        /// </summary>
        IDisposable IOperationServiceInternal.RegisterCustomRoundingHandler(IRemotableFunc<IOrder, Decimal> callback)
        {
            if (callback == null)
                throw new ArgumentNullException(nameof(callback));

            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags("RegisterCustomRoundingHandler", new Dictionary<string, object> {
                    {"ApiVersion", "V7"}, 
                    {"Plugin.name", plugin.Name},
                    {"Plugin.version", plugin.Version}
            });
                Log.DebugFormat("Plugin “{0}” is calling RegisterCustomRoundingHandler operation", plugin.Name);
                // As with the buttons, the handler's lifetime is tied to the returned disposable
                // and to the plugin's resource list.
                var disposable = RegisterCustomRoundingHandler(callback.InvokeRemotable());
                plugin.AddResource(disposable);
                return new RemotableDisposable(disposable); 
            }
        }

        /// <inheritdoc/>
        IDisposable IOperationServiceInternal.RegisterBeforePrintDocumentHandler(IRemotableFunc<(Guid visitId, Document document), TextDocumentExtensions> callback)
        {
            // The callback receives the visit id and the document and returns
            // TextDocumentExtensions for the inner registration.
            if (callback == null)
                throw new ArgumentNullException(nameof(callback));

            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags("RegisterBeforePrintDocumentHandler", new Dictionary<string, object> {
                    {"ApiVersion", "V7"}, 
                    {"Plugin.name", plugin.Name},
                    {"Plugin.version", plugin.Version}
            });
                Log.DebugFormat("Plugin “{0}” is calling RegisterBeforePrintDocumentHandler operation", plugin.Name);
                var disposable = RegisterBeforePrintDocumentHandler(callback.InvokeRemotable());
                plugin.AddResource(disposable);
                return new RemotableDisposable(disposable); 
            }
        }

        /// <inheritdoc/>
        IProduct IOperationServiceInternal.GetProductByBarcode(String barcode, Boolean includeDeleted)
        {
            // A null barcode is rejected; an empty string is passed on to the lookup.
            if (barcode == null)
                throw new ArgumentNullException(nameof(barcode));

            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags("GetProductByBarcode", new Dictionary<string, object> {
                    {"ApiVersion", "V7"}, 
                    {"Plugin.name", plugin.Name},
                    {"Plugin.version", plugin.Version}
            });
                // includeDeleted is passed through unchanged, and the found product is projected
                // before being returned.
                return new Projector().CreateFrom(GetProductByBarcode(barcode, includeDeleted)); 
            }
        }

        #endregion

        /// <summary>
        /// Stands in for a lock holder whose lock must not be released through this object: it
        /// copies the locked objects but keeps no reference to the underlying holder.
        /// </summary>
        private sealed class UnreleasableLockHolder : ILockHolder, IDisposable
        {
            public UnreleasableLockHolder(ILockHolder underlyingLockHolder)
            {
                if (underlyingLockHolder == null)
                    throw new ArgumentNullException(nameof(underlyingLockHolder));
                // Only a holder whose lock succeeded can be wrapped, which is what makes the
                // constant IsSuccessLock true below hold.
                if (!underlyingLockHolder.IsSuccessLock)
                    throw new ArgumentException("Cannot create unreleasable wrapper for unsuccessful lock holder.");

                // Read once at construction; later changes to the underlying holder's property are
                // not seen here.
                LockedObjects = underlyingLockHolder.LockedObjects;
            }

            /// <summary>
            /// Always true, because the constructor refuses any unsuccessful holder.
            /// </summary>
            public bool IsSuccessLock => true;

            public ILockedObjectsToken LockedObjects { get; }

            /// <summary>
            /// Does nothing, so disposing the wrapper leaves the underlying lock held; releasing it
            /// stays with whoever owns the original holder.
            /// </summary>
            public void Dispose()
            {
            }
        }
    }
}
