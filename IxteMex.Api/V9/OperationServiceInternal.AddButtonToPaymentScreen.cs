extern alias IxteMexApiV9;
using System;
using System.Linq;
using IxteMex.Api.Data.Delivery;
using IxteMexApiV9::IxteMex.Api.Data.Device;
using IxteMexApiV9::IxteMex.Api.Data.Documents;
using IxteMexApiV9::IxteMex.Api.Data.Payments;
using IxteMexApiV9::IxteMex.Api.Data.Orders;
using IxteMexApiV9::IxteMex.Api.Data.Security;
using IxteMex.Api.Extensions;
using IxteMexApiV9::IxteMex.Api.RemotingHelpers;
using IxteMex.Api.V9.Data;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Log;
using IxteMex.Api.V8;
using IxteMexApiV9::IxteMex.Api.UI;
using Brarovo.Framework;
using IxteMexApiV9::IxteMex.Api.V9;

namespace IxteMex.Api.V9
{
	using IxteMexApiV9::IxteMex.Api;
    internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal
    {
#if REPEAT_OF_OperationServiceInternal_GetCurrentUser // a repeat: OperationServiceInternal.GetCurrentUser is built in OperationServiceInternal.PermissionsAndButtons.cs
        IUser IOperationServiceInternal.GetCurrentUser()
        {
            Log.Trace("Start method GetCurrentUser");

            // Keeps the service from being torn down while this call runs. Every operation in this
            // class does its real work inside this block, and argument checks and logging of the
            // arguments happen before it.
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling GetCurrentUser operation", plugin.Name);


                // Projector turns the native user into the remotable IUser shape the plugin side
                // works with. The native object itself is never returned.
                var result = new Projector().CreateFrom(GetCurrentUser());
                Log.Trace("End method GetCurrentUser with " + result);
                return result;
            }
        }
#endif

#if REPEAT_OF_OperationServiceInternal_GetStrictAccordanceToScheduleUserRole // a repeat: OperationServiceInternal.GetStrictAccordanceToScheduleUserRole is built in OperationServiceInternal.PermissionsAndButtons.cs
        IRole IOperationServiceInternal.GetStrictAccordanceToScheduleUserRole(IUser user)
        {
            Log.Trace(string.Format("Start method GetStrictAccordanceToScheduleUserRole with argument(s) user={0} ", user));
            if (user == null) throw new ArgumentNullException("user");

            // The plugin-side user is mapped back to the native source before entering the guarded
            // block. A user object this service cannot map fails here, before any guarded work
            // starts.
            var userBack = GetUserSource(user);

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling GetStrictAccordanceToScheduleUserRole operation", plugin.Name);


                // The native role is converted by Projector before it leaves the guarded block, so
                // the plugin never holds a native object that shutdown could dispose under it.
                var result = new Projector().CreateFrom(GetStrictAccordanceToScheduleUserRole(userBack));
                Log.Trace("End method GetStrictAccordanceToScheduleUserRole with " + result);
                return result;
            }
        }
#endif

#if REPEAT_OF_OperationServiceInternal_CheckPermission // a repeat: OperationServiceInternal.CheckPermission is built in OperationServiceInternal.PermissionsAndButtons.cs
        /// <summary>
        /// permissionCode must not be null. The role only narrows the check when one is given.
        /// </summary>
        bool IOperationServiceInternal.CheckPermission(IUser user, string permissionCode, IRole role)
        {
            Log.Trace(string.Format("Start method CheckPermission with argument(s) user={0} permissionCode={1} role={2} ", user, permissionCode, role));
            if (user == null) throw new ArgumentNullException("user");
            if (permissionCode == null) throw new ArgumentNullException("permissionCode");

            var userBack = GetUserSource(user);
            // A null role is allowed and passed on as null. Only a supplied role has to be mapped
            // back to its native source.
            var roleBack = role==null?null:GetRoleSource(role);

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling CheckPermission operation", plugin.Name);


                var result = CheckPermission(userBack, permissionCode, roleBack);
                Log.Trace("End method CheckPermission with " + result);
                return result;
            }
        }
#endif

#if REPEAT_OF_OperationServiceInternal_CheckPermissions // a repeat: OperationServiceInternal.CheckPermissions is built in OperationServiceInternal.PermissionsAndButtons.cs
        bool IOperationServiceInternal.CheckPermissions(IUser user, string[] permissionCodes, PermissionsCheckMode checkMode, IRole role)
        {
            Log.Trace(string.Format("Start method CheckPermissions with argument(s) user={0} permissionCodes within {1} items checkMode={2} role={3} ", user, permissionCodes.Count(), checkMode, role));
            if (user == null) throw new ArgumentNullException("user");
            if (permissionCodes == null) throw new ArgumentNullException("permissionCodes");

            var userBack = GetUserSource(user);
            // As in CheckPermission, the role is optional and stays null when absent.
            var roleBack = role==null?null:GetRoleSource(role);

            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling CheckPermissions operation", plugin.Name);


                // How the codes are combined, such as all or any, is decided by checkMode. This
                // wrapper only forwards it.
                var result = CheckPermissions(userBack, permissionCodes, checkMode, roleBack);
                Log.Trace("End method CheckPermissions with " + result);
                return result;
            }
        }
#endif

#if REPEAT_OF_OperationServiceInternal_AddButtonToPluginsMenu // a repeat: OperationServiceInternal.AddButtonToPluginsMenu is built in OperationServiceInternal.PermissionsAndButtons.cs
        /// <summary>
        /// caption and callback are required. The menu callback gets the view manager and the
        /// receipt printer as one tuple.
        /// </summary>
        IDisposable IOperationServiceInternal.AddButtonToPluginsMenu(string caption, RemotableAction<ValueTuple<IViewManager, IReceiptPrinter>> callback)
        {
            Log.Trace(string.Format("Start method AddButtonToPluginsMenu with argument(s) caption={0} callback={1} ", caption, callback));
            if (caption == null) throw new ArgumentNullException("caption");
            if (callback == null) throw new ArgumentNullException("callback");

            
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling AddButtonToPluginsMenu operation", plugin.Name);


                var nativeResult = AddButtonToPluginsMenu(caption, callback);

                // The native handle is registered with the plugin before it is wrapped. This way
                // it is still released when the plugin is unloaded, even if the plugin never
                // disposes the handle it gets back.
                plugin.AddResource(nativeResult);

                // Only the wrapper crosses back to the plugin. Disposing it releases the native
                // button; the plugin's resource list still holds the same native handle.
                var result = new RemotableDisposable(nativeResult);
                Log.Trace("End method AddButtonToPluginsMenu with " + result);
                return result;
            }
        }
#endif

#if REPEAT_OF_OperationServiceInternal_AddButtonToClosedOrderScreen // a repeat: OperationServiceInternal.AddButtonToClosedOrderScreen is built in OperationServiceInternal.PermissionsAndButtons.cs
        IDisposable IOperationServiceInternal.AddButtonToClosedOrderScreen(string caption, RemotableAction<ValueTuple<IViewManager, IOrder, ICashRegisterInfo>> callback, string iconGeometry)
        {
            Log.Trace(string.Format("Start method AddButtonToClosedOrderScreen with argument(s) caption={0} callback={1} iconGeometry={2} ", caption, callback, iconGeometry));
            if (caption == null) throw new ArgumentNullException("caption");
            if (callback == null) throw new ArgumentNullException("callback");

            
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling AddButtonToClosedOrderScreen operation", plugin.Name);


                // iconGeometry is optional. Unlike caption and callback, it is not checked for
                // null before being forwarded.
                var nativeResult = AddButtonToClosedOrderScreen(caption, callback, iconGeometry);

                plugin.AddResource(nativeResult);

                var result = new RemotableDisposable(nativeResult);
                Log.Trace("End method AddButtonToClosedOrderScreen with " + result);
                return result;
            }
        }
#endif

#if REPEAT_OF_OperationServiceInternal_AddButtonToPastOrderScreen // a repeat: OperationServiceInternal.AddButtonToPastOrderScreen is built in OperationServiceInternal.PermissionsAndButtons.cs
        IDisposable IOperationServiceInternal.AddButtonToPastOrderScreen(string caption, RemotableAction<ValueTuple<IViewManager, PastOrder, OrganizationDetailsInfo>> callback, string iconGeometry)
        {
            Log.Trace(string.Format("Start method AddButtonToPastOrderScreen with argument(s) caption={0} callback={1} iconGeometry={2} ", caption, callback, iconGeometry));
            if (caption == null) throw new ArgumentNullException("caption");
            if (callback == null) throw new ArgumentNullException("callback");

            
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling AddButtonToPastOrderScreen operation", plugin.Name);


                var nativeResult = AddButtonToPastOrderScreen(caption, callback, iconGeometry);

                plugin.AddResource(nativeResult);

                var result = new RemotableDisposable(nativeResult);
                Log.Trace("End method AddButtonToPastOrderScreen with " + result);
                return result;
            }
        }
#endif

#if REPEAT_OF_OperationServiceInternal_AddButtonToProductsReturnScreen // a repeat: OperationServiceInternal.AddButtonToProductsReturnScreen is built in OperationServiceInternal.PermissionsAndButtons.cs
        /// <summary>
        /// The callback here receives a Guid rather than an order object, alongside the view
        /// manager and cash register info.
        /// </summary>
        IDisposable IOperationServiceInternal.AddButtonToProductsReturnScreen(string caption, RemotableAction<ValueTuple<IViewManager, Guid, ICashRegisterInfo>> callback)
        {
            Log.Trace(string.Format("Start method AddButtonToProductsReturnScreen with argument(s) caption={0} callback={1} ", caption, callback));
            if (caption == null) throw new ArgumentNullException("caption");
            if (callback == null) throw new ArgumentNullException("callback");

            
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling AddButtonToProductsReturnScreen operation", plugin.Name);


                var nativeResult = AddButtonToProductsReturnScreen(caption, callback);

                plugin.AddResource(nativeResult);

                var result = new RemotableDisposable(nativeResult);
                Log.Trace("End method AddButtonToProductsReturnScreen with " + result);
                return result;
            }
        }
#endif

#if REPEAT_OF_OperationServiceInternal_AddButtonToOrderEditScreen // a repeat: OperationServiceInternal.AddButtonToOrderEditScreen is built in OperationServiceInternal.PermissionsAndButtons.cs
        IDisposable IOperationServiceInternal.AddButtonToOrderEditScreen(string caption, RemotableAction<ValueTuple<IOrder, IOperationService, IViewManager>> callback, string iconGeometry)
        {
            Log.Trace(string.Format("Start method AddButtonToOrderEditScreen with argument(s) caption={0} callback={1} iconGeometry={2} ", caption, callback, iconGeometry));
            if (caption == null) throw new ArgumentNullException("caption");
            if (callback == null) throw new ArgumentNullException("callback");

            
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling AddButtonToOrderEditScreen operation", plugin.Name);


                var nativeResult = AddButtonToOrderEditScreen(caption, callback, iconGeometry);

                plugin.AddResource(nativeResult);

                var result = new RemotableDisposable(nativeResult);
                Log.Trace("End method AddButtonToOrderEditScreen with " + result);
                return result;
            }
        }
#endif

#if REPEAT_OF_OperationServiceInternal_AddButtonToDocumentsScreen // a repeat: OperationServiceInternal.AddButtonToDocumentsScreen is built in OperationServiceInternal.PermissionsAndButtons.cs
        IDisposable IOperationServiceInternal.AddButtonToDocumentsScreen(string caption, RemotableAction<ValueTuple<IDocument, IViewManager>> callback, string iconGeometry)
        {
            Log.Trace(string.Format("Start method AddButtonToDocumentsScreen with argument(s) caption={0} callback={1} iconGeometry={2} ", caption, callback, iconGeometry));
            if (caption == null) throw new ArgumentNullException("caption");
            if (callback == null) throw new ArgumentNullException("callback");

            
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling AddButtonToDocumentsScreen operation", plugin.Name);


                var nativeResult = AddButtonToDocumentsScreen(caption, callback, iconGeometry);

                plugin.AddResource(nativeResult);

                var result = new RemotableDisposable(nativeResult);
                Log.Trace("End method AddButtonToDocumentsScreen with " + result);
                return result;
            }
        }
#endif

        ValueTuple<Guid, IDisposable> IOperationServiceInternal.AddButtonToPaymentScreen(string caption, bool isChecked, bool isEnabled, RemotableAction<ValueTuple<IOrder, IOperationService, IViewManager, ValueTuple<Guid, string, bool, string>>> callback, string iconGeometry)
        {
            Log.Trace(string.Format("Start method AddButtonToPaymentScreen with argument(s) caption={0} isChecked={1} isEnabled={2} callback={3} iconGeometry={4} ", caption, isChecked, isEnabled, callback, iconGeometry));
            if (caption == null) throw new ArgumentNullException("caption");
            if (callback == null) throw new ArgumentNullException("callback");

            
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling AddButtonToPaymentScreen operation", plugin.Name);


                // The native call returns a button id together with the handle. The id is what
                // UpdatePaymentScreenButtonState takes later to change this button's caption,
                // checked or enabled state.
                var nativeResult = AddButtonToPaymentScreen(caption, isChecked, isEnabled, IxteMex.Api.V9.Helpers.RemotableCallbackHelper.InvokeRemotable(callback), iconGeometry);

                // Only the handle half of the pair is tracked for release on unload. The Guid is
                // plain data.
                plugin.AddResource(nativeResult.Item2);

                var result = new ValueTuple<Guid, RemotableDisposable>(nativeResult.Item1, new RemotableDisposable(nativeResult.Item2));
                Log.Trace("End method AddButtonToPaymentScreen with " + result);
                // The pair is rebuilt with IDisposable as the second type because ValueTuple is
                // not covariant. A ValueTuple<Guid, RemotableDisposable> cannot be returned where
                // ValueTuple<Guid, IDisposable> is declared.
                return new ValueTuple<Guid, IDisposable>(result.Item1, result.Item2);
            }
        }

#if REPEAT_OF_OperationServiceInternal_AddButtonToWindowsServiceMenu // a repeat: OperationServiceInternal.AddButtonToWindowsServiceMenu is built in OperationServiceInternal.PermissionsAndButtons.cs
        /// <summary>
        /// Takes no icon. The callback receives only the view manager.
        /// </summary>
        IDisposable IOperationServiceInternal.AddButtonToWindowsServiceMenu(string caption, RemotableAction<IViewManager> callback)
        {
            Log.Trace(string.Format("Start method AddButtonToWindowsServiceMenu with argument(s) caption={0} callback={1} ", caption, callback));
            if (caption == null) throw new ArgumentNullException("caption");
            if (callback == null) throw new ArgumentNullException("callback");

            
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling AddButtonToWindowsServiceMenu operation", plugin.Name);


                var nativeResult = AddButtonToWindowsServiceMenu(caption, callback);

                plugin.AddResource(nativeResult);

                var result = new RemotableDisposable(nativeResult);
                Log.Trace("End method AddButtonToWindowsServiceMenu with " + result);
                return result;
            }
        }
#endif

#if REPEAT_OF_OperationServiceInternal_AddButtonToDeliveriesScreen // a repeat: OperationServiceInternal.AddButtonToDeliveriesScreen is built in OperationServiceInternal.PermissionsAndButtons.cs
        ValueTuple<Guid, IDisposable> IOperationServiceInternal.AddButtonToDeliveriesScreen(string caption, bool isChecked, bool isEnabled, RemotableAction<ValueTuple<IViewManager, ValueTuple<Guid, string, bool, string>>> callback, string iconGeometry)
        {
            Log.Trace(string.Format("Start method AddButtonToDeliveriesScreen with argument(s) caption={0} isChecked={1} isEnabled={2} callback={3} iconGeometry={4} ", caption, isChecked, isEnabled, callback, iconGeometry));
            if (caption == null) throw new ArgumentNullException("caption");
            if (callback == null) throw new ArgumentNullException("callback");

            
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling AddButtonToDeliveriesScreen operation", plugin.Name);


                // The returned Guid identifies this button for UpdateDeliveriesScreenButtonState.
                var nativeResult = AddButtonToDeliveriesScreen(caption, isChecked, isEnabled, callback, iconGeometry);

                plugin.AddResource(nativeResult.Item2);

                var result = new ValueTuple<Guid, RemotableDisposable>(nativeResult.Item1, new RemotableDisposable(nativeResult.Item2));
                Log.Trace("End method AddButtonToDeliveriesScreen with " + result);
                return new ValueTuple<Guid, IDisposable>(result.Item1, result.Item2);
            }
        }
#endif

#if REPEAT_OF_OperationServiceInternal_UpdateDeliveriesScreenButtonState // a repeat: OperationServiceInternal.UpdateDeliveriesScreenButtonState is built in OperationServiceInternal.PermissionsAndButtons.cs
        /// <summary>
        /// None of the arguments are checked here. The nullable flags and the caption and icon
        /// strings are forwarded as given, and how a null is treated is up to the native update.
        /// </summary>
        void IOperationServiceInternal.UpdateDeliveriesScreenButtonState(Guid buttonId, string caption, bool? isChecked, bool? isEnabled, string iconGeometry)
        {
            Log.Trace(string.Format("Start method UpdateDeliveriesScreenButtonState with argument(s) buttonId={0} caption={1} isChecked={2} isEnabled={3} iconGeometry={4} ", buttonId, caption, isChecked, isEnabled, iconGeometry));
            
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling UpdateDeliveriesScreenButtonState operation", plugin.Name);

                UpdateDeliveriesScreenButtonState(buttonId, caption, isChecked, isEnabled, iconGeometry);
                Log.Trace("End method UpdateDeliveriesScreenButtonState");
            }
        }
#endif

#if REPEAT_OF_OperationServiceInternal_UpdatePaymentScreenButtonState // a repeat: OperationServiceInternal.UpdatePaymentScreenButtonState is built in OperationServiceInternal.PermissionsAndButtons.cs
        /// <summary>
        /// Same shape as the deliveries update: buttonId comes from AddButtonToPaymentScreen, and
        /// the other arguments are forwarded without checks.
        /// </summary>
        void IOperationServiceInternal.UpdatePaymentScreenButtonState(Guid buttonId, string caption, bool? isChecked, bool? isEnabled, string iconGeometry)
        {
            Log.Trace(string.Format("Start method UpdatePaymentScreenButtonState with argument(s) buttonId={0} caption={1} isChecked={2} isEnabled={3} iconGeometry={4} ", buttonId, caption, isChecked, isEnabled, iconGeometry));
            
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling UpdatePaymentScreenButtonState operation", plugin.Name);

                UpdatePaymentScreenButtonState(buttonId, caption, isChecked, isEnabled, iconGeometry);
                Log.Trace("End method UpdatePaymentScreenButtonState");
            }
        }
#endif

#if REPEAT_OF_OperationServiceInternal_AddButtonToDeliveryOrderEditScreen // a repeat: OperationServiceInternal.AddButtonToDeliveryOrderEditScreen is built in OperationServiceInternal.RecordApiCallAndDeliveryOrderEditButton.cs
        ValueTuple<Guid, IDisposable> IOperationServiceInternal.AddButtonToDeliveryOrderEditScreen(string caption, bool isChecked, bool isEnabled, RemotableAction<ValueTuple<IDeliveryOrder, IOperationService, IViewManager, ValueTuple<Guid, string, bool, string>>> callback, string iconGeometry)
        {
            Log.Trace(string.Format("Start method AddButtonToDeliveryOrderEditScreen with argument(s) caption={0} isChecked={1} isEnabled={2} callback={3} iconGeometry={4} ", caption, isChecked, isEnabled, callback, iconGeometry));
            if (caption == null) throw new ArgumentNullException("caption");
            if (callback == null) throw new ArgumentNullException("callback");

            
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling AddButtonToDeliveryOrderEditScreen operation", plugin.Name);


                // The Guid in the result is the id later passed to
                // UpdateDeliveryOrderEditScreenButtonState.
                var nativeResult = AddButtonToDeliveryOrderEditScreen(caption, isChecked, isEnabled, callback, iconGeometry);

                plugin.AddResource(nativeResult.Item2);

                var result = new ValueTuple<Guid, RemotableDisposable>(nativeResult.Item1, new RemotableDisposable(nativeResult.Item2));
                Log.Trace("End method AddButtonToDeliveryOrderEditScreen with " + result);
                return new ValueTuple<Guid, IDisposable>(result.Item1, result.Item2);
            }
        }
#endif

#if REPEAT_OF_OperationServiceInternal_UpdateDeliveryOrderEditScreenButtonState // a repeat: OperationServiceInternal.UpdateDeliveryOrderEditScreenButtonState is built in OperationServiceInternal.RidesAndKitchenOrderExternalData.cs
        /// <summary>
        /// Arguments are forwarded unchecked. buttonId is expected to come from
        /// AddButtonToDeliveryOrderEditScreen.
        /// </summary>
        void IOperationServiceInternal.UpdateDeliveryOrderEditScreenButtonState(Guid buttonId, string caption, bool? isChecked, bool? isEnabled, string iconGeometry)
        {
            Log.Trace(string.Format("Start method UpdateDeliveryOrderEditScreenButtonState with argument(s) buttonId={0} caption={1} isChecked={2} isEnabled={3} iconGeometry={4} ", buttonId, caption, isChecked, isEnabled, iconGeometry));
            
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling UpdateDeliveryOrderEditScreenButtonState operation", plugin.Name);

                UpdateDeliveryOrderEditScreenButtonState(buttonId, caption, isChecked, isEnabled, iconGeometry);
                Log.Trace("End method UpdateDeliveryOrderEditScreenButtonState");
            }
        }
#endif

#if REPEAT_OF_OperationServiceInternal_AddStatusBarInfo // a repeat: OperationServiceInternal.AddStatusBarInfo is built in OperationServiceInternal.RidesAndKitchenOrderExternalData.cs
        /// <summary>
        /// Only text is required. rank and widthRate are forwarded as given with no range check in
        /// this wrapper.
        /// </summary>
        IDisposable IOperationServiceInternal.AddStatusBarInfo(string text, bool isError, byte rank, double widthRate)
        {
            Log.Trace(string.Format("Start method AddStatusBarInfo with argument(s) text={0} isError={1} rank={2} widthRate={3} ", text, isError, rank, widthRate));
            if (text == null) throw new ArgumentNullException("text");

            
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling AddStatusBarInfo operation", plugin.Name);


                var nativeResult = AddStatusBarInfo(text, isError, rank, widthRate);

                // The status-bar entry is tracked like the buttons, so it is released with the
                // plugin if the handle is never disposed.
                plugin.AddResource(nativeResult);

                var result = new RemotableDisposable(nativeResult);
                Log.Trace("End method AddStatusBarInfo with " + result);
                return result;
            }
        }
#endif

#if REPEAT_OF_OperationServiceInternal_RegisterCustomRoundingHandler // a repeat: OperationServiceInternal.RegisterCustomRoundingHandler is built in OperationServiceInternal.RidesAndKitchenOrderExternalData.cs
        /// <summary>
        /// The callback receives an order and returns a decimal. Disposing the returned handle, or
        /// unloading the plugin, releases the registration.
        /// </summary>
        IDisposable IOperationServiceInternal.RegisterCustomRoundingHandler(RemotableFunc<IOrder, decimal> callback)
        {
            Log.Trace(string.Format("Start method RegisterCustomRoundingHandler with argument(s) callback={0} ", callback));
            if (callback == null) throw new ArgumentNullException("callback");

            
            using (PreventDisposing())
            {
                Log.DebugFormat("Plugin “{0}” is calling RegisterCustomRoundingHandler operation", plugin.Name);


                var nativeResult = RegisterCustomRoundingHandler(callback);

                // Tracked with the plugin so that the rounding handler does not outlive it.
                plugin.AddResource(nativeResult);

                var result = new RemotableDisposable(nativeResult);
                Log.Trace("End method RegisterCustomRoundingHandler with " + result);
                return result;
            }
        }
#endif
    }
}
