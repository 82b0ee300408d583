extern alias IxteMexApiV8;
using AdvancedRpcLib;
using IxteMex.Api.Common;
using IxteMex.Api.Extensions;
using IxteMexApiV8::IxteMex.Api.Extensions;
using IxteMexApiV8::IxteMex.Api.RemotingHelpers;
using Brarovo.Framework.Common.Log;
using Brarovo.Telemetry;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Runtime.CompilerServices;
using IxteMexApiV8::IxteMex.Api.Data.Assortment;
using IxteMexApiV8::IxteMex.Api.Data.Brd;
using IxteMexApiV8::IxteMex.Api.Data.Cheques;
using IxteMexApiV8::IxteMex.Api.Data.Device;
using IxteMexApiV8::IxteMex.Api.Data.Orders;
using IxteMexApiV8::IxteMex.Api.Data.Payments;
using IxteMexApiV8::IxteMex.Api.Data.Print;
using IxteMexApiV8::IxteMex.Api.Data.Security;
using IxteMexApiV8::IxteMex.Api.Data.View;
using IxteMexApiV8::IxteMex.Api.UI;
using IxteMex.Api.V8.Data;
using IxteMex.Api.V8.Helpers;
using IxteMexApiV8::IxteMex.Api.Data.Kitchen;
using ServiceUser = Brarovo.CashServer.Services.Data.IUser;

namespace IxteMex.Api.V8
{
    using IxteMexApiV8::IxteMex.Api;
    [SuppressMessage("ReSharper", "UnusedParameter.Local")]
    internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal
    {
        #region IOperationServiceInternal Members

        (Guid, IDisposable) IOperationServiceInternal.AddButtonToPaymentScreen(String caption,
                                                                              Boolean isChecked,
                                                                              Boolean isEnabled,
                                                                              IRemotableAction<(IOrder,
                                                                                                IOperationService,
                                                                                                IViewManager,
                                                                                                (Guid, String, Boolean, String))> callback,
                                                                              String iconGeometry)
        {
            // Tracing is checked once per call; when it is off the operation id stays empty and no
            // Guid is generated, so the start and end trace lines cost nothing. When it is on, the
            // same id appears in both lines so they can be paired in the log.
            Boolean traceEnable = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            String operationId = traceEnable ? Guid.NewGuid().ToString() : String.Empty;
            if (traceEnable)
            {
                Log.Trace(String.Format(
                              @"Start method AddButtonToPaymentScreen from plugin “{0}” with argument(s) caption=""{1}"" isChecked=""{2}"" isEnabled=""{3}"" callback=""{4}"" iconGeometry=""{5}"" ({6})",
                              plugin.Name,
                              caption,
                              isChecked,
                              isEnabled,
                              callback,
                              iconGeometry,
                              operationId));
            }

            // Only caption and callback are required; iconGeometry may be null and is passed on as
            // is.
            if (caption == null)
                throw new ArgumentNullException(nameof(caption));
            if (callback == null)
                throw new ArgumentNullException(nameof(callback));

            // PreventDisposing keeps this service from being torn down while the call runs; the
            // argument checks sit before it so a rejected call never enters the guarded section or
            // records a metric.
            using (PreventDisposing())
            {
                // Every call is counted with the API version and the plugin's name and version as
                // tags, even if the host operation then throws, because recording happens before
                // the call.
                BrarovoMetrics.RecordWithTags("brarovo.api.add_button_to_payment_screen", new Dictionary<string, object>()
                {
                    {"brarovo.api_version", "V8"},
                    {"brarovo.plugin.name", plugin.Name},
                    {"brarovo.plugin.version", plugin.Version }
                });
                (Guid, IDisposable) result = AddButtonToPaymentScreen(
                    caption,
                    isChecked,
                    isEnabled,
                    RemotableCallbackHelper.InvokeRemotable(callback),
                    iconGeometry);
                // The raw handle from the host is registered with the plugin before it is handed
                // out, so unloading the plugin disposes the button even if the plugin never
                // disposes the returned handle itself. Moving this after the return would leak the
                // button when the plugin goes away.
                plugin.AddResource(result.Item2);
                (Guid, RemotableDisposable) result2 = (result.Item1, new RemotableDisposable(result.Item2));

                if (traceEnable)
                {
                    Log.Trace(String.Format(@"End method AddButtonToPaymentScreen from plugin “{0}” with {1} ({2})",
                                            plugin.Name,
                                            result2,
                                            operationId));
                }

                // The button id is returned unchanged with the wrapped handle; the plugin gets the
                // RemotableDisposable wrapper rather than the host object, so disposing from the
                // plugin side goes through the wrapper.
                return (result2.Item1, result2.Item2);
            }
        }

#if REPEAT_OF_OperationServiceInternal_UpdatePaymentScreenButtonState // a repeat: OperationServiceInternal.UpdatePaymentScreenButtonState is built in OperationServiceInternal.RidesAndCustomData.cs
        /// <summary>
        /// Nullable isChecked and isEnabled pass null through unchanged, and caption and
        /// iconGeometry are not checked here, so null values reach the host operation as given.
        /// </summary>
        void IOperationServiceInternal.UpdatePaymentScreenButtonState(Guid buttonId,
                                                                      String caption,
                                                                      Boolean? isChecked,
                                                                      Boolean? isEnabled,
                                                                      String iconGeometry)
        {
            Boolean traceEnable = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            String operationId = traceEnable ? Guid.NewGuid().ToString() : String.Empty;
            if (traceEnable)
            {
                Log.Trace(String.Format(
                              @"Start method UpdatePaymentScreenButtonState from plugin “{0}” with argument(s) buttonId=""{1}"" caption=""{2}"" isChecked=""{3}"" isEnabled=""{4}"" iconGeometry=""{5}"" ({6})",
                              plugin.Name,
                              buttonId,
                              caption,
                              isChecked,
                              isEnabled,
                              iconGeometry,
                              operationId));
            }

            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags("brarovo.api.update_payment_screen_button_state", new Dictionary<string, object>()
                {
                    {"brarovo.api_version", "V8"},
                    {"brarovo.plugin.name", plugin.Name},
                    {"brarovo.plugin.version", plugin.Version }
                });
                Log.DebugFormat(@"Plugin “{0}” is calling UpdatePaymentScreenButtonState operation", plugin.Name);
                // No resource is registered here; the button's lifetime stays tied to the handle
                // returned by AddButtonToPaymentScreen.
                UpdatePaymentScreenButtonState(buttonId, caption, isChecked, isEnabled, iconGeometry);

                if (traceEnable)
                {
                    Log.Trace(String.Format(@"End method UpdatePaymentScreenButtonState from plugin “{0}” ({1})",
                                            plugin.Name,
                                            operationId));
                }
            }
        }
#endif

#if REPEAT_OF_OperationServiceInternal_AddStatusBarInfo // a repeat: OperationServiceInternal.AddStatusBarInfo is built in OperationServiceInternal.RidesAndCustomData.cs
        /// <summary>
        /// Returns a handle that removes the status bar item; rank and widthRate are passed on
        /// without any range check here.
        /// </summary>
        IDisposable IOperationServiceInternal.AddStatusBarInfo(String text,
                                                               Boolean isError,
                                                               Byte rank,
                                                               Double widthRate)
        {
            Boolean traceEnable = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            String operationId = traceEnable ? Guid.NewGuid().ToString() : String.Empty;
            if (traceEnable)
            {
                Log.Trace(String.Format(
                              @"Start method AddStatusBarInfo from plugin “{0}” with argument(s) text=""{1}"" isError=""{2}"" rank=""{3}"" widthRate=""{4}"" ({5})",
                              plugin.Name,
                              text,
                              isError,
                              rank,
                              widthRate,
                              operationId));
            }

            // Only text is validated; rank is a Byte, so it is always within 0 to 255 by type.
            if (text == null)
                throw new ArgumentNullException(nameof(text));

            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags("brarovo.api.add_status_bar_info", new Dictionary<string, object>()
                {
                    {"brarovo.api_version", "V8"},
                    {"brarovo.plugin.name", plugin.Name},
                    {"brarovo.plugin.version", plugin.Version }
                });
                Log.DebugFormat(@"Plugin “{0}” is calling AddStatusBarInfo operation", plugin.Name);
                IDisposable result = AddStatusBarInfo(text, isError, rank, widthRate);
                // The item is tied to the plugin's lifetime, so it is removed when the plugin
                // unloads even if the returned handle is never disposed.
                plugin.AddResource(result);
                var result2 = new RemotableDisposable(result);

                if (traceEnable)
                {
                    Log.Trace(String.Format(@"End method AddStatusBarInfo from plugin “{0}” with {1} ({2})",
                                            plugin.Name,
                                            result2,
                                            operationId));
                }

                return result2;
            }
        }
#endif
        
        /// <summary>
        /// The plugin's rounding callback is wrapped by RemotableCallbackHelper before
        /// registration, so the host calls it through the helper rather than directly across the
        /// remoting boundary.
        /// </summary>
        IDisposable IOperationServiceInternal.RegisterCustomRoundingHandler(IRemotableFunc<IOrder, decimal> callback)
        {
            Boolean traceEnable = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            String operationId = traceEnable ? Guid.NewGuid().ToString() : String.Empty;
            if (traceEnable)
            {
                Log.Trace(String.Format(
                              @"Start method RegisterCustomRoundingHandler from plugin “{0}” with argument(s) callback=""{1}"" ({2})",
                              plugin.Name,
                              callback,
                              operationId));
            }

            if (callback == null)
                throw new ArgumentNullException(nameof(callback));

            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags("brarovo.api.register_custom_rounding_handler", new Dictionary<string, object>()
                {
                    {"brarovo.api_version", "V8"},
                    {"brarovo.plugin.name", plugin.Name},
                    {"brarovo.plugin.version", plugin.Version }
                });
                Log.DebugFormat(@"Plugin “{0}” is calling RegisterCustomRoundingHandler operation", plugin.Name);
                IDisposable result = RegisterCustomRoundingHandler(RemotableCallbackHelper.InvokeRemotable(callback));
                // Registering the handle with the plugin means the rounding handler is
                // unregistered together with the plugin.
                plugin.AddResource(result);
                var result2 = new RemotableDisposable(result);

                if (traceEnable)
                {
                    Log.Trace(String.Format(@"End method RegisterCustomRoundingHandler from plugin “{0}” with {1} ({2})",
                                            plugin.Name,
                                            result2,
                                            operationId));
                }

                return result2;
            }
        }

        /// <summary>
        /// Same pattern as the rounding handler: wrap the callback, register the returned handle
        /// with the plugin, hand back a remotable wrapper.
        /// </summary>
        IDisposable IOperationServiceInternal.RegisterBeforePrintDocumentHandler(IRemotableFunc<(Guid, Document), TextDocumentExtensions> callback)
        {
            Boolean traceEnable = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            String operationId = traceEnable ? Guid.NewGuid().ToString() : String.Empty;
            if (traceEnable)
            {
                Log.Trace(String.Format(
                              @"Start method RegisterBeforePrintDocumentHandler from plugin “{0}” with argument(s) callback=""{1}"" ({2})",
                              plugin.Name,
                              callback,
                              operationId));
            }

            if (callback == null)
                throw new ArgumentNullException(nameof(callback));

            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags("brarovo.api.register_before_print_document_handler", new Dictionary<string, object>()
                {
                    {"brarovo.api_version", "V8"},
                    {"brarovo.plugin.name", plugin.Name},
                    {"brarovo.plugin.version", plugin.Version }
                });
                Log.DebugFormat(@"Plugin “{0}” is calling RegisterBeforePrintDocumentHandler operation", plugin.Name);
                IDisposable result = RegisterBeforePrintDocumentHandler(RemotableCallbackHelper.InvokeRemotable(callback));
                // Tying the handler to the plugin keeps a dead plugin's callback from being called
                // on later prints.
                plugin.AddResource(result);
                var result2 = new RemotableDisposable(result);

                if (traceEnable)
                {
                    Log.Trace(String.Format(@"End method RegisterBeforePrintDocumentHandler from plugin “{0}” with {1} ({2})",
                                            plugin.Name,
                                            result2,
                                            operationId));
                }

                return result2;
            }
        }

        /// <summary>
        /// The host product is projected into the API's IProduct through a new Projector;
#if REPEAT_OF_OperationServiceInternal_GetProductByBarcode // a repeat: OperationServiceInternal.GetProductByBarcode is built in OperationServiceInternal.RidesAndCustomData.cs
        /// includeDeleted is passed to the host lookup unchanged.
        /// </summary>
        IProduct IOperationServiceInternal.GetProductByBarcode(
            String barcode,
            Boolean includeDeleted)
        {
            Boolean traceEnable = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            String operationId = traceEnable ? Guid.NewGuid().ToString() : String.Empty;
            if (traceEnable)
            {
                Log.Trace(String.Format(
                              @"Start method GetProductByBarcode from plugin “{0}” with argument(s) barcode=""{1}"" includeDeleted=""{2}"" ({3})",
                              plugin.Name,
                              barcode,
                              includeDeleted,
                              operationId));
            }

            // A null barcode is rejected; an empty string is not checked here and goes to the host
            // lookup.
            if (barcode == null)
                throw new ArgumentNullException(nameof(barcode));

            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags("brarovo.api.get_product_by_barcode", new Dictionary<string, object>()
                {
                    {"brarovo.api_version", "V8"},
                    {"brarovo.plugin.name", plugin.Name},
                    {"brarovo.plugin.version", plugin.Version }
                });
                // Nothing is registered with the plugin here, because a lookup returns data rather
                // than a handle that needs disposing.
                IProduct result = new Projector().CreateFrom(GetProductByBarcode(barcode, includeDeleted));

                if (traceEnable)
                {
                    Log.Trace(String.Format(@"End method GetProductByBarcode from plugin “{0}” with {1} ({2})",
                                            plugin.Name,
                                            result,
                                            operationId));
                }

                return result;
            }
        }
#endif

#if REPEAT_OF_OperationServiceInternal_ChangeRideExternalCourier // a repeat: OperationServiceInternal.ChangeRideExternalCourier is built in OperationServiceInternal.RidesAndCustomData.cs
        /// <summary>
        /// Credentials are required because the host operation runs on behalf of a user resolved
        /// from them; courier name, phone and comment are not checked and may be null.
        /// </summary>
        void IOperationServiceInternal.ChangeRideExternalCourier(Guid rideId, String courierName, String courierPhone,
            String courierComment, ICredentials credentials)
        {
            Boolean traceEnable = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            String operationId = traceEnable ? Guid.NewGuid().ToString() : String.Empty;
            if (traceEnable)
            {
                // The credentials are left out of the trace line, so they never reach the log.
                Log.Trace(String.Format(
                    @"Start method ChangeRideExternalCourier from plugin “{0}” with argument(s) rideId=""{1}"" courierName=""{2}"" courierPhone=""{3}"" courierComment=""{4}"" ({5})",
                    plugin.Name,
                    rideId,
                    courierName,
                    courierPhone,
                    courierComment,
                    operationId));
            }

            if (credentials == null)
                throw new ArgumentNullException(nameof(credentials));

            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags("brarovo.api.change_ride_external_courier", new Dictionary<string, object>()
                {
                    {"brarovo.api_version", "V8"},
                    {"brarovo.plugin.name", plugin.Name},
                    {"brarovo.plugin.version", plugin.Version }
                });
                // The user is resolved inside the guarded section, so a failure here still counts
                // the call in telemetry but skips the end trace.
                ServiceUser user = GetUser(credentials);
                ChangeRideExternalCourier(user, rideId, courierName, courierPhone, courierComment);

                if (traceEnable)
                {
                    Log.Trace(String.Format(@"End method ChangeRideExternalCourier from plugin “{0}” ({1})",
                        plugin.Name,
                        operationId));
                }
            }
        }
#endif

        /// <summary>
        /// Like ChangeRideExternalCourier, this needs credentials to resolve the acting user;
#if REPEAT_OF_OperationServiceInternal_ChangeRideStatus // a repeat: OperationServiceInternal.ChangeRideStatus is built in OperationServiceInternal.ScreenButtonsAndHandlers.cs
        /// statusDetails may be null.
        /// </summary>
        void IOperationServiceInternal.ChangeRideStatus(Guid rideId, RideStatus newStatus, String statusDetails,
            ICredentials credentials)
        {
            Boolean traceEnable = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            String operationId = traceEnable ? Guid.NewGuid().ToString() : String.Empty;
            if (traceEnable)
            {
                Log.Trace(String.Format(
                    @"Start method ChangeRideStatus from plugin “{0}” with argument(s) rideId=""{1}"" newStatus=""{2}"" statusDetails=""{3}"" ({4})",
                    plugin.Name,
                    rideId,
                    newStatus,
                    statusDetails,
                    operationId));
            }

            if (credentials == null)
                throw new ArgumentNullException(nameof(credentials));

            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags("brarovo.api.change_ride_status", new Dictionary<string, object>()
                {
                    {"brarovo.api_version", "V8"},
                    {"brarovo.plugin.name", plugin.Name},
                    {"brarovo.plugin.version", plugin.Version }
                });
                ServiceUser user = GetUser(credentials);
                ChangeRideStatus(user, rideId, newStatus, statusDetails);

                if (traceEnable)
                {
                    Log.Trace(String.Format(@"End method ChangeRideStatus from plugin “{0}” ({1})",
                        plugin.Name,
                        operationId));
                }
            }
        }
#endif

#if REPEAT_OF_OperationServiceInternal_ChangeRideExternalId // a repeat: OperationServiceInternal.ChangeRideExternalId is built in OperationServiceInternal.RidesAndCustomData.cs
        /// <summary>
        /// Unlike the other ride changes this takes no credentials and does not resolve a user, and
        /// externalId is not checked for null.
        /// </summary>
        void IOperationServiceInternal.ChangeRideExternalId(Guid rideId, String externalId)
        {
            Boolean traceEnable = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            String operationId = traceEnable ? Guid.NewGuid().ToString() : String.Empty;
            if (traceEnable)
            {
                Log.Trace(String.Format(
                    @"Start method ChangeRideExternalId from plugin “{0}” with argument(s) rideId=""{1}"" externalId=""{2}"" ({3})",
                    plugin.Name,
                    rideId,
                    externalId,
                    operationId));
            }

            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags("brarovo.api.change_ride_external_id", new Dictionary<string, object>()
                {
                    {"brarovo.api_version", "V8"},
                    {"brarovo.plugin.name", plugin.Name},
                    {"brarovo.plugin.version", plugin.Version }
                });

                ChangeRideExternalId(rideId, externalId);

                if (traceEnable)
                {
                    Log.Trace(String.Format(@"End method ChangeRideExternalId from plugin “{0}” ({1})",
                        plugin.Name,
                        operationId));
                }
            }
        }
#endif

#if REPEAT_OF_OperationServiceInternal_TryGetRideByDeliveryOrderId // a repeat: OperationServiceInternal.TryGetRideByDeliveryOrderId is built in OperationServiceInternal.RidesAndCustomData.cs
        /// <summary>
        /// The Ride comes back from the host as is, with no projection; the name suggests it may be
        /// null when no ride matches, and the end trace logs whatever is returned.
        /// </summary>
        Ride IOperationServiceInternal.TryGetRideByDeliveryOrderId(Guid orderId)
        {
            Boolean traceEnable = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            String operationId = traceEnable ? Guid.NewGuid().ToString() : String.Empty;
            if (traceEnable)
            {
                Log.Trace(String.Format(
                              @"Start method TryGetRideByDeliveryOrderId from plugin “{0}” with argument(s) orderId=""{1}"" ({2})",
                              plugin.Name,
                              orderId,
                              operationId));
            }

            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags("brarovo.api.try_get_ride_by_delivery_order_id", new Dictionary<string, object>()
                {
                    {"brarovo.api_version", "V8"},
                    {"brarovo.plugin.name", plugin.Name},
                    {"brarovo.plugin.version", plugin.Version }
                });
                Ride result = TryGetRideByDeliveryOrderId(orderId);

                if (traceEnable)
                {
                    Log.Trace(String.Format(@"End method TryGetRideByDeliveryOrderId from plugin “{0}” with {1} ({2})",
                                            plugin.Name,
                                            result,
                                            operationId));
                }

                return result;
            }
        }
#endif

#if REPEAT_OF_OperationServiceInternal_TryGetWaiterTeamForUser // a repeat: OperationServiceInternal.TryGetWaiterTeamForUser is built in OperationServiceInternal.RidesAndCustomData.cs
        /// <summary>
        /// Only the user's Id is traced, and the null-conditional keeps the trace line from failing
        /// before the null check below.
        /// </summary>
        IWaiterTeam IOperationServiceInternal.TryGetWaiterTeamForUser(IUser user)
        {
            Boolean traceEnable = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            String operationId = traceEnable ? Guid.NewGuid().ToString() : String.Empty;
            if (traceEnable)
            {
                Log.Trace(String.Format(
                    @"Start method TryGetWaiterTeamForUser from plugin “{0}” with argument(s) user=""{1}"" ({2})",
                    plugin.Name,
                    user?.Id,
                    operationId));
            }

            if (user == null)
                throw new ArgumentNullException(nameof(user));

            // The plugin's IUser is mapped back to the host's own user before entering the guarded
            // section, so a mapping failure throws without recording a metric.
            var userSource = GetUserSource(user);

            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags("brarovo.api.try_get_waiter_team_for_user", new Dictionary<string, object>()
                {
                    {"brarovo.api_version", "V8"},
                    {"brarovo.plugin.name", plugin.Name},
                    {"brarovo.plugin.version", plugin.Version }
                });
                // The host's team is projected into IWaiterTeam; the method name suggests the host
                // may return null when the user has no team.
                IWaiterTeam result = new Projector().CreateFrom(TryGetWaiterTeamForUser(userSource));

                if (traceEnable)
                {
                    Log.Trace(String.Format(@"End method TryGetWaiterTeamForUser from plugin “{0}” with {1} ({2})",
                        plugin.Name,
                        result,
                        operationId));
                }

                return result;
            }
        }
#endif

        /// <summary>
        /// The callback receives the order, an optional id, the split mode, a collection of
        /// (optional id, amount, flag) tuples and the default items, and returns the items to use;
        /// its wrapper is tied to the plugin like the other handlers.
        /// </summary>
        IDisposable IOperationServiceInternal.RegisterBuildEInvoiceOrderItemsHandler(
            IRemotableFunc<(IOrder, Guid?, PaymentSplitMode, IReadOnlyCollection<(Guid?, decimal, bool)>,
                IReadOnlyCollection<VatInvoiceOrderItem>),
                IReadOnlyCollection<VatInvoiceOrderItem>> callback
        )
        {
            Boolean traceEnable = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            String operationId = traceEnable ? Guid.NewGuid().ToString() : String.Empty;
            if (traceEnable)
            {
                Log.Trace(String.Format(
                              @"Start method RegisterBuildEInvoiceOrderItemsHandler from plugin “{0}” with argument(s) callback=""{1}"" ({2})",
                              plugin.Name,
                              callback,
                              operationId));
            }

            if (callback == null)
                throw new ArgumentNullException(nameof(callback));

            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags("brarovo.api.register_build_e_invoice_order_items_handler", new Dictionary<string, object>()
                {
                    {"brarovo.api_version", "V8"},
                    {"brarovo.plugin.name", plugin.Name},
                    {"brarovo.plugin.version", plugin.Version }
                });
                Log.DebugFormat(@"Plugin “{0}” is calling RegisterBuildEInvoiceOrderItemsHandler operation",
                                plugin.Name);
                IDisposable result = RegisterBuildEInvoiceOrderItemsHandler(
                    RemotableCallbackHelper.InvokeRemotable(callback));
                // The handler is disposed with the plugin, so e-invoice building falls back to
                // whatever the host does without it once the plugin unloads.
                plugin.AddResource(result);
                var result2 = new RemotableDisposable(result);

                if (traceEnable)
                {
                    Log.Trace(
                        String.Format(@"End method RegisterBuildEInvoiceOrderItemsHandler from plugin “{0}” with {1} ({2})",
                                      plugin.Name,
                                      result2,
                                      operationId));
                }

                return result2;
            }
        }

#if REPEAT_OF_OperationServiceInternal_AddOrUpdateKitchevaldeNexternalData // a repeat: OperationServiceInternal.AddOrUpdateKitchevaldeNexternalData is built in OperationServiceInternal.RidesAndCustomData.cs
        /// <summary>
        /// Order, key and value are all required; only isPublic may take any value. Running this
        /// again with the same key is the update case.
        /// </summary>
        void IOperationServiceInternal.AddOrUpdateKitchevaldeNexternalData(IKitchenOrder order, String key, String value, Boolean isPublic)
        {
            Boolean traceEnable = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            String operationId = traceEnable ? Guid.NewGuid().ToString() : String.Empty;
            if (traceEnable)
            {
                // Only the order id is traced, with a null-conditional so tracing itself cannot
                // throw on a null order; key and value are written in full.
                Log.Trace(String.Format(
                              @"Start method AddOrUpdateKitchevaldeNexternalData from plugin “{0}” with argument(s) order=""{1}"" key=""{2}"" value=""{3}"" isPublic=""{4}"" ({5})",
                              plugin.Name,
                              order?.Id,
                              key,
                              value,
                              isPublic,
                              operationId));
            }

            if (order == null)
                throw new ArgumentNullException(nameof(order));
            if (key == null)
                throw new ArgumentNullException(nameof(key));
            if (value == null)
                throw new ArgumentNullException(nameof(value));

            // The API kitchen order is mapped to the host's own order before the guarded section,
            // the same way as in the delete and lookup below.
            var orderSource = GetKitchenOrderSource(order);

            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags("brarovo.api.add_or_update_kitchen_order_external_data", new Dictionary<string, object>()
                {
                    {"brarovo.api_version", "V8"},
                    {"brarovo.plugin.name", plugin.Name},
                    {"brarovo.plugin.version", plugin.Version }
                });
                Log.DebugFormat(@"Plugin “{0}” is calling AddOrUpdateKitchevaldeNexternalData operation", plugin.Name);
                AddOrUpdateKitchevaldeNexternalData(orderSource, key, value, isPublic);

                if (traceEnable)
                {
                    Log.Trace(String.Format(@"End method AddOrUpdateKitchevaldeNexternalData from plugin “{0}” ({1})",
                                            plugin.Name,
                                            operationId));
                }
            }
        }
#endif

#if REPEAT_OF_OperationServiceInternal_DeleteKitchevaldeNexternalData // a repeat: OperationServiceInternal.DeleteKitchevaldeNexternalData is built in OperationServiceInternal.RidesAndCustomData.cs
        /// <summary>
        /// Only order and key are needed to delete; what happens when the key is absent depends on
        /// the host operation.
        /// </summary>
        void IOperationServiceInternal.DeleteKitchevaldeNexternalData(IKitchenOrder order, String key)
        {
            Boolean traceEnable = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            String operationId = traceEnable ? Guid.NewGuid().ToString() : String.Empty;
            if (traceEnable)
            {
                Log.Trace(String.Format(
                              @"Start method DeleteKitchevaldeNexternalData from plugin “{0}” with argument(s) order=""{1}"" key=""{2}"" ({3})",
                              plugin.Name,
                              order?.Id,
                              key,
                              operationId));
            }

            if (order == null)
                throw new ArgumentNullException(nameof(order));
            if (key == null)
                throw new ArgumentNullException(nameof(key));

            var orderSource = GetKitchenOrderSource(order);

            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags("brarovo.api.delete_kitchen_order_external_data", new Dictionary<string, object>()
                {
                    {"brarovo.api_version", "V8"},
                    {"brarovo.plugin.name", plugin.Name},
                    {"brarovo.plugin.version", plugin.Version }
                });
                Log.DebugFormat(@"Plugin “{0}” is calling DeleteKitchevaldeNexternalData operation", plugin.Name);
                DeleteKitchevaldeNexternalData(orderSource, key);

                if (traceEnable)
                {
                    Log.Trace(String.Format(@"End method DeleteKitchevaldeNexternalData from plugin “{0}” ({1})",
                                            plugin.Name,
                                            operationId));
                }
            }
        }
#endif

#if REPEAT_OF_OperationServiceInternal_TryGetKitchevaldeNexternalDataByKey // a repeat: OperationServiceInternal.TryGetKitchevaldeNexternalDataByKey is built in OperationServiceInternal.RidesAndCustomData.cs
        /// <summary>
        /// Returns the stored value for the key as a string; the Try prefix suggests a missing key
        /// yields null rather than an exception.
        /// </summary>
        String IOperationServiceInternal.TryGetKitchevaldeNexternalDataByKey(IKitchenOrder order, String key)
        {
            Boolean traceEnable = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            String operationId = traceEnable ? Guid.NewGuid().ToString() : String.Empty;
            if (traceEnable)
            {
                Log.Trace(String.Format(
                              @"Start method TryGetKitchevaldeNexternalDataByKey from plugin “{0}” with argument(s) order=""{1}"" key=""{2}"" ({3})",
                              plugin.Name,
                              order?.Id,
                              key,
                              operationId));
            }

            if (order == null)
                throw new ArgumentNullException(nameof(order));
            if (key == null)
                throw new ArgumentNullException(nameof(key));

            var orderSource = GetKitchenOrderSource(order);

            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags("brarovo.api.try_get_kitchen_order_external_data_by_key", new Dictionary<string, object>()
                {
                    {"brarovo.api_version", "V8"},
                    {"brarovo.plugin.name", plugin.Name},
                    {"brarovo.plugin.version", plugin.Version }
                });
                String result = TryGetKitchevaldeNexternalDataByKey(orderSource, key);

                if (traceEnable)
                {
                    Log.Trace(String.Format(@"End method TryGetKitchevaldeNexternalDataByKey from plugin “{0}” with {1} ({2})",
                                            plugin.Name,
                                            result,
                                            operationId));
                }

                return result;
            }
        }
#endif
        #endregion
    }
}
