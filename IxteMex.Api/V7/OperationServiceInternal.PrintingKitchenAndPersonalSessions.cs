extern alias IxteMexApiV7;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Framework.Attributes.JetBrains;
using IxteMexApiV7::IxteMex.Api.Data.Device;
using IxteMexApiV7::IxteMex.Api.Data.Device.Tasks;
using IxteMexApiV7::IxteMex.Api.Data.DataTransferObjects;
using IxteMexApiV7::IxteMex.Api.Data.Kitchen;
using IxteMexApiV7::IxteMex.Api.Data.Orders;
using IxteMexApiV7::IxteMex.Api.Data.Organization;
using IxteMexApiV7::IxteMex.Api.Data.Organization.Sections;
using IxteMexApiV7::IxteMex.Api.Data.Payments;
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
    internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal
    {
#if REPEAT_OF_OperationServiceInternal
        // a repeat: the built copy stands in OperationServiceInternal.PrepayPrintingAndServices.cs
        IxteMexApiV7::IxteMex.Api.Data.Print.IPrinterRef IOperationServiceInternal.TryGetReceiptChequePrinter(bool checkIsConfigured)
        {
            // Only the default operation service may do this. Any extension point other than None,
            // notification handlers included, is refused before anything is recorded.
            if (extensionPoint != ExtensionPoints.None)
            {
                throw new InvalidOperationException(
                    $"Method “TryGetReceiptChequePrinter” cannot be called using operation service of notification event handler, use default operation service.");
            }

            using (PreventDisposing())
            {
                // The metric is recorded before the work is done, so calls that then throw are
                // counted too.
                BrarovoMetrics.RecordWithTags("TryGetReceiptChequePrinter", new Dictionary<string, object>
                {
                    {"ApiVersion", "V7" },
                    {"Plugin.name", plugin.Name },
                    {"Plugin.version",plugin.Version}
                });

                return new Projector().CreateFrom(PrinterService.TryGetReceiptChequePrinter(checkIsConfigured));
            }
        }

        IxteMexApiV7::IxteMex.Api.Data.Print.IPrinterRef IOperationServiceInternal.GetReportPrinter()
        {
            if (extensionPoint != ExtensionPoints.None)
            {
                throw new InvalidOperationException(
                    $"Method “GetReportPrinter” cannot be called using operation service of notification event handler, use default operation service.");
            }

            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags("GetReportPrinter", new Dictionary<string, object>
                {
                    {"ApiVersion", "V7" },
                    {"Plugin.name", plugin.Name },
                    {"Plugin.version",plugin.Version}
                });

                return new Projector().CreateFrom(PrinterService.GetReportPrinter());
            }
        }

        bool IOperationServiceInternal.Print(IxteMexApiV7::IxteMex.Api.Data.Print.IPrinterRef printer, IxteMexApiV7::IxteMex.Api.Data.Print.Document document, bool checkIsCompleted)
        {
            // The arguments are checked first, so a null argument fails fast with no metric and no
            // log line.
            if (printer == null)
                throw new ArgumentNullException("printer");
            if (document == null)
                throw new ArgumentNullException("document");

            // The host printer source is resolved before the metrics scope opens. If resolution
            // throws, the call is neither counted nor logged.
            var printerInfo = GetPrinterRefSource(printer);

            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags("Print", new Dictionary<string, object>
                {
                    {"ApiVersion", "V7" },
                    {"Plugin.name", plugin.Name },
                    {"Plugin.version",plugin.Version}
                });
                Log.DebugFormat("Plugin “{0}” is calling Print operation", plugin.Name);
                // The resolved host printer is passed, not the plugin's reference. The result
                // tells whether printing succeeded, and checkIsCompleted is passed through
                // unchanged.
                return PrinterService.Print(printerInfo, document, checkIsCompleted);
            }
        }

        IxteMexApiV7::IxteMex.Api.Data.Print.Document IOperationServiceInternal.GetReceiptMarkup(ChequeTask chequeTask,
            CashRegisterChequeExtensions chequeExtensions, ICashRegisterInfo cashRegister)
        {
            if (chequeTask == null)
                throw new ArgumentNullException("chequeTask");
            if (chequeExtensions == null)
                throw new ArgumentNullException("chequeExtensions");
            if (cashRegister == null)
                throw new ArgumentNullException("cashRegister");

            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags("GetReceiptMarkup", new Dictionary<string, object>
                {
                    {"ApiVersion", "V7" },
                    {"Plugin.name", plugin.Name },
                    {"Plugin.version",plugin.Version}
                });
                Log.DebugFormat("Plugin “{0}” is calling GetReceiptMarkup operation", plugin.Name);
                return GetReceiptMarkup(chequeTask, chequeExtensions, cashRegister);
            }
        }
#endif

        /// <summary>
        /// printingDeviceId is a Guid value and is not checked. Only the markup must be non-null.
        /// </summary>
#if REPEAT_OF_OperationServiceInternal
        // a repeat: the built copy stands in OperationServiceInternal.PrepayPrintingAndServices.cs
        IxteMexApiV7::IxteMex.Api.Data.Print.Document IOperationServiceInternal.FormatDocumentOnPrintingDevice(Guid printingDeviceId,
            IxteMexApiV7::IxteMex.Api.Data.Print.Document documentMarkup)
        {
            if (documentMarkup == null)
                throw new ArgumentNullException("documentMarkup");

            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags("FormatDocumentOnPrintingDevice", new Dictionary<string, object>
                {
                    {"ApiVersion", "V7" },
                    {"Plugin.name", plugin.Name },
                    {"Plugin.version",plugin.Version}
                });
                Log.DebugFormat("Plugin “{0}” is calling FormatDocumentOnPrintingDevice operation", plugin.Name);
                return PrinterService.FormatDocumentOnPrintingDevice(printingDeviceId, documentMarkup);
            }
        }

        IxteMexApiV7::IxteMex.Api.Data.Print.Document IOperationServiceInternal.GetReportMarkupById(string reportId, ICashRegisterInfo cashRegister)
        {
            if (reportId == null)
                throw new ArgumentNullException("reportId");

            // The cash register is optional. Null is passed to the report builder as is, and only
            // a non-null value is resolved to its host source.
            var cashRegisterInfo = cashRegister != null ? GetCashRegisterInfoSource(cashRegister) : null;

            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags("GetReportMarkupById", new Dictionary<string, object>
                {
                    {"ApiVersion", "V7" },
                    {"Plugin.name", plugin.Name },
                    {"Plugin.version",plugin.Version}
                });
                Log.DebugFormat("Plugin “{0}” is calling GetReportMarkupById operation", plugin.Name);
                // This calls the host's own overload, not this interface method, because the
                // second argument is the resolved source.
                return GetReportMarkupById(reportId, cashRegisterInfo);
            }
        }
#endif

        /// <summary>
        /// cashRegisterId is not validated here. The document must be non-null.
        /// </summary>
#if REPEAT_OF_OperationServiceInternal
        // a repeat: the built copy stands in OperationServiceInternal.PrepayPrintingAndServices.cs
        void IOperationServiceInternal.PrintReceiptCheque(Guid cashRegisterId, IxteMexApiV7::IxteMex.Api.Data.Print.Document document)
        {
            if (document == null)
                throw new ArgumentNullException("document");

            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags("PrintReceiptCheque", new Dictionary<string, object>
                {
                    {"ApiVersion", "V7" },
                    {"Plugin.name", plugin.Name },
                    {"Plugin.version",plugin.Version}
                });
                Log.DebugFormat("Plugin “{0}” is calling PrintReceiptCheque operation", plugin.Name);
                PrintReceiptCheque(cashRegisterId, document);
            }
        }
#endif

        /// <summary>
        /// The returned handle controls the registration, so callers must keep it rather than drop
        /// it.
        /// </summary>
        [MustUseReturnValue]
        IDisposable IOperationServiceInternal.RegisterExternalOperation(string serviceName, string operationName, IRemotableFunc<(byte[] Request, string TerminalName, int TerminalExtensionId, Guid TerminalId), byte[]> callback)
        {
            if (serviceName == null)
                throw new ArgumentNullException("serviceName");
            if (operationName == null)
                throw new ArgumentNullException("operationName");
            if (callback == null)
                throw new ArgumentNullException("callback");

            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags("RegisterExternalOperation", new Dictionary<string, object>
                {
                    {"ApiVersion", "V7" },
                    {"Plugin.name", plugin.Name },
                    {"Plugin.version",plugin.Version}
                });
                Log.DebugFormat("Plugin “{0}” is calling RegisterExternalOperation operation", plugin.Name);
                // The remote callback is wrapped with InvokeRemotable before it is registered, so
                // the registry holds a local delegate rather than the raw proxy.
                var internalDisposable = RegisterExternalOperation(serviceName, operationName, callback.InvokeRemotable());
                // The registration is added to the plugin's resources and also returned to the
                // caller as a remotable handle. Both refer to the same internal disposable.
                plugin.AddResource(internalDisposable);
                return new RemotableDisposable(internalDisposable);
            }
        }

#if REPEAT_OF_OperationServiceInternal
        // a repeat: the built copy stands in OperationServiceInternal.PrepayPrintingAndServices.cs
        [MustUseReturnValue]
        byte[] IOperationServiceInternal.CallExternalOperation(int pluginModuleId, string serviceName, string operationName, byte[] request, ITerminal terminal)
        {
            if (serviceName == null)
                throw new ArgumentNullException("serviceName");
            if (operationName == null)
                throw new ArgumentNullException("operationName");
            if (request == null)
                throw new ArgumentNullException("request");

            // The terminal is optional. A null terminal is passed through as null, while
            // pluginModuleId and request are forwarded unchanged.
            var terminalInfo = terminal != null ? GetTerminalSource(terminal) : null;

            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags("CallExternalOperation", new Dictionary<string, object>
                {
                    {"ApiVersion", "V7" },
                    {"Plugin.name", plugin.Name },
                    {"Plugin.version",plugin.Version}
                });
                Log.DebugFormat("Plugin “{0}” is calling CallExternalOperation operation", plugin.Name);
                // The request and response bytes are opaque here. Their format is agreed only
                // between the calling and the called module.
                return CallExternalOperation(pluginModuleId, serviceName, operationName, request, terminalInfo);
            }
        }

        IReadOnlyList<(int, string, string)> IOperationServiceInternal.GetExternalOperations()
        {
            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags("GetExternalOperations", new Dictionary<string, object>
                {
                    {"ApiVersion", "V7" },
                    {"Plugin.name", plugin.Name },
                    {"Plugin.version",plugin.Version}
                });

                // Each entry is an (int, string, string) tuple returned straight from the host
                // list, with no projection.
                return GetExternalOperations();
            }
        }

        [MustUseReturnValue]
        ITransportSettings IOperationServiceInternal.GetTransportSettings()
        {
            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags("GetTransportSettings", new Dictionary<string, object>
                {
                    {"ApiVersion", "V7" },
                    {"Plugin.name", plugin.Name },
                    {"Plugin.version",plugin.Version}
                });

                // The host transport settings are projected into API data before they cross the
                // remoting boundary.
                return new Projector().CreateFrom(Services.RmsConfig.GetTransportSettings());
            }
        }
#endif

        void IOperationServiceInternal.ExecuteContinuousOperation(IRemotableAction<IOperationService> continuousOperation)
        {
            // The null check comes before the context check, so a null delegate always gives
            // ArgumentNullException whatever the extension point.
            if (continuousOperation == null)
                throw new ArgumentNullException("continuousOperation");
            // Background work is allowed as well as the default service. The call passes when
            // extensionPoint is None or has the Background flag set, so a value that combines
            // Background with other flags also passes. Any point without Background is rejected,
            // and its name is put into the message.
            if (extensionPoint != ExtensionPoints.None && (extensionPoint & ExtensionPoints.Background) == default)
            {
                throw new InvalidOperationException(
                    $"Method “ExecuteContinuousOperation” cannot be called using operation service of {extensionPoint} event handler.");
            }

            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags("ExecuteContinuousOperation", new Dictionary<string, object>
                {
                    {"ApiVersion", "V7" },
                    {"Plugin.name", plugin.Name },
                    {"Plugin.version",plugin.Version}
                });
                Log.DebugFormat("Plugin “{0}” is calling ExecuteContinuousOperation operation", plugin.Name);
                // The action is unwrapped with InvokeRemotable and runs inside the disposal guard.
                ExecuteContinuousOperation(continuousOperation.InvokeRemotable());
            }
        }

#if REPEAT_OF_OperationServiceInternal
        // a repeat: the built copy stands in OperationServiceInternal.PrepayPrintingAndServices.cs
        ICafeSession IOperationServiceInternal.TryGetCafeSessionByCashRegister(ICashRegisterInfo cashRegister)
        {
            if (cashRegister == null)
                throw new ArgumentNullException("cashRegister");

            // The register is resolved before the scope opens. The "Try" in the name comes from
            // the host lookup, whose possibly absent session is projected as is.
            var cashRegisterInfo = GetCashRegisterInfoSource(cashRegister);

            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags("TryGetCafeSessionByCashRegister", new Dictionary<string, object>
                {
                    {"ApiVersion", "V7" },
                    {"Plugin.name", plugin.Name },
                    {"Plugin.version",plugin.Version}
                });

                return new Projector().CreateFrom(GetCafeSessionByCashRegister(cashRegisterInfo));
            }
        }
#endif

        /// <summary>
        /// The payment type is resolved to its host source before the metric is recorded.
        /// </summary>
#if REPEAT_OF_OperationServiceInternal
        // a repeat: the built copy stands in OperationServiceInternal.PrepayPrintingAndServices.cs
        string IOperationServiceInternal.GetPaymentSystemKey(IPaymentType paymentType)
        {
            if (paymentType == null)
                throw new ArgumentNullException("paymentType");

            var paymentTypeInfo = GetPaymentTypeSource(paymentType);

            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags("GetPaymentSystemKey", new Dictionary<string, object>
                {
                    {"ApiVersion", "V7" },
                    {"Plugin.name", plugin.Name },
                    {"Plugin.version",plugin.Version}
                });

                return GetPaymentSystemKey(paymentTypeInfo);
            }
        }

        void IOperationServiceInternal.SendHrsCardTransactionToServer(Guid orderId, string guestName, string guestId, string roomNumber)
        {
            // orderId is a Guid and cannot be null, so only the three strings are checked.
            if (guestName == null) throw new ArgumentNullException(nameof(guestName));
            if (guestId == null) throw new ArgumentNullException(nameof(guestId));
            if (roomNumber == null) throw new ArgumentNullException(nameof(roomNumber));

            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags("SendHrsCardTransactionToServer", new Dictionary<string, object>
                {
                    {"ApiVersion", "V7" },
                    {"Plugin.name", plugin.Name },
                    {"Plugin.version",plugin.Version}
                });
                SendHrsCardTransactionToServer(orderId, guestName, guestId, roomNumber);
            }
        }
#endif

        /// <summary>
        /// No argument checks apply. Both identifiers are forwarded as given, and the host overload
        /// returns the IPastOrder directly.
        /// </summary>
#if REPEAT_OF_OperationServiceInternal
        // a repeat: the built copy stands in OperationServiceInternal.PrepayPrintingAndServices.cs
        IPastOrder IOperationServiceInternal.GetPastOrder(Guid orderId, int orderNumber)
        {
            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags("GetPastOrder", new Dictionary<string, object>
                {
                    {"ApiVersion", "V7" },
                    {"Plugin.name", plugin.Name },
                    {"Plugin.version",plugin.Version}
                });
                return GetPastOrder(orderId, orderNumber);
            }
        }
        void IOperationServiceInternal.StartService(ICredentials credentials, IOrder order, IOrderServiceItem service)
        {
            if (credentials == null) throw new ArgumentNullException(nameof(credentials));
            if (order == null) throw new ArgumentNullException(nameof(order));
            if (service == null) throw new ArgumentNullException(nameof(service));

            // This has the same rule as ExecuteContinuousOperation: it is allowed from the default
            // service or any Background point.
            if (extensionPoint != ExtensionPoints.None && (extensionPoint & ExtensionPoints.Background) == default)
            {
                throw new InvalidOperationException(
                    $"Method “StartService” cannot be called using operation service of {extensionPoint} event handler.");
            }

            // The order is resolved before the scope. If that fails, nothing is recorded.
            var orderInfo = GetOrderSource(order);

            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags("StartService", new Dictionary<string, object>
                {
                    {"ApiVersion", "V7" },
                    {"Plugin.name", plugin.Name },
                    {"Plugin.version",plugin.Version}
                });
                // The credentials are turned into a host user inside the scope, after the metric.
                // A failed lookup is therefore still counted.
                var user = GetUser(credentials);
                StartService(user, orderInfo, service);
            }
        }

        void IOperationServiceInternal.StopService(ICredentials credentials, IOrder order, IOrderServiceItem service)
        {
            if (credentials == null) throw new ArgumentNullException(nameof(credentials));
            if (order == null) throw new ArgumentNullException(nameof(order));
            if (service == null) throw new ArgumentNullException(nameof(service));

            if (extensionPoint != ExtensionPoints.None && (extensionPoint & ExtensionPoints.Background) == default)
            {
                throw new InvalidOperationException(
                    $"Method “StopService” cannot be called using operation service of {extensionPoint} event handler.");
            }

            // The order is resolved before the scope, as in StartService.
            var orderInfo = GetOrderSource(order);

            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags("StopService", new Dictionary<string, object>
                {
                    {"ApiVersion", "V7" },
                    {"Plugin.name", plugin.Name },
                    {"Plugin.version",plugin.Version}
                });
                // The user is resolved after the metric is recorded, as in StartService.
                var user = GetUser(credentials);
                StopService(user, orderInfo, service);
            }
        }

        byte[] IOperationServiceInternal.GetOrganizationFingerprint()
        {
            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags("GetOrganizationFingerprint", new Dictionary<string, object>
                {
                    {"ApiVersion", "V7" },
                    {"Plugin.name", plugin.Name },
                    {"Plugin.version",plugin.Version}
                });
                // The fingerprint bytes are returned as the host gives them.
                Log.DebugFormat("Plugin “{0}” is calling GetOrganizationFingerprint operation", plugin.Name);
                return GetOrganizationFingerprint();
            }
        }

        bool IOperationServiceInternal.ChangeKitchenOrderItemsProcessingStatus(IKitchenOrder order, IReadOnlyList<IKitchenOrderCookingItem> cookingItems, IReadOnlyList<IKitchenOrderModifierItem> separateModifiers,
            IxteMexApiV7::IxteMex.Api.Data.Kitchen.KitchenOrderItemProcessingStatus newStatus)
        {
            if (order == null) throw new ArgumentNullException(nameof(order));
            if (cookingItems == null) throw new ArgumentNullException(nameof(cookingItems));
            if (separateModifiers == null) throw new ArgumentNullException(nameof(separateModifiers));

            // The kitchen order is resolved to its host source. The item lists are passed as
            // given, and empty lists are allowed by these checks.
            var orderInfo = GetKitchenOrderSource(order);

            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags("ChangeKitchenOrderItemsProcessingStatus", new Dictionary<string, object>
                {
                    {"ApiVersion", "V7" },
                    {"Plugin.name", plugin.Name },
                    {"Plugin.version",plugin.Version}
                });
                Log.DebugFormat("Plugin “{0}” is calling ChangeKitchenOrderItemsProcessingStatus operation", plugin.Name);
                // The result reports whether the status change was applied.
                return ChangeKitchenOrderItemsProcessingStatus(orderInfo, cookingItems, separateModifiers, newStatus);
            }
        }
#endif

#if REPEAT_OF_OperationServiceInternal
        // a repeat: the built copy stands in OperationServiceInternal.PrepayPrintingAndServices.cs
        IReadOnlyList<IxteMexApiV7::IxteMex.Api.Data.Kitchen.KitchenStatusInfo> IOperationServiceInternal.GetAvailableKitchenStatuses(IRestaurantSection restaurantSection)
        {
            if (restaurantSection == null) throw new ArgumentNullException(nameof(restaurantSection));

            // The section is resolved before the scope, so a failed lookup is not counted.
            var restaurantSectionInfo = GetRestaurantSectionSource(restaurantSection);

            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags("GetAvailableKitchenStatuses", new Dictionary<string, object>
                {
                    {"ApiVersion", "V7" },
                    {"Plugin.name", plugin.Name },
                    {"Plugin.version",plugin.Version}
                });
                Log.DebugFormat("Plugin “{0}” is calling GetAvailableKitchenStatuses operation", plugin.Name);
                return GetAvailableKitchenStatuses(restaurantSectionInfo);
            }
        }
#endif

#if REPEAT_OF_OperationServiceInternal
        // a repeat: the built copy stands in OperationServiceInternal.PrepayPrintingAndServices.cs
        bool IOperationServiceInternal.OpenPersonalSession(ICredentials credentials, IRole role, IUser user)
        {
            // Only the credentials are required. The role and the user may be null, and a null one
            // is passed on as null.
            if (credentials == null) throw new ArgumentNullException(nameof(credentials));

            var roleInfo = role != null ? GetRoleSource(role) : null;
            var userInfo = user != null ? GetUserSource(user) : null;

            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags("OpenPersonalSession", new Dictionary<string, object>
                {
                    {"ApiVersion", "V7" },
                    {"Plugin.name", plugin.Name },
                    {"Plugin.version",plugin.Version}
                });
                // The acting user comes from the credentials and is distinct from the target user
                // in userInfo.
                var brarovoUser = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling OpenPersonalSession operation", plugin.Name);
                return OpenPersonalSession(brarovoUser, roleInfo, userInfo);
            }
        }

        bool IOperationServiceInternal.ClosePersonalSession(ICredentials credentials, IUser user)
        {
            if (credentials == null) throw new ArgumentNullException(nameof(credentials));

            // The target user is optional. Only a non-null one is resolved.
            var userInfo = user != null ? GetUserSource(user) : null;

            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags("ClosePersonalSession", new Dictionary<string, object>
                {
                    {"ApiVersion", "V7" },
                    {"Plugin.name", plugin.Name },
                    {"Plugin.version",plugin.Version}
                });
                var brarovoUser = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling ClosePersonalSession operation", plugin.Name);
                return ClosePersonalSession(brarovoUser, userInfo);
            }
        }

        IReadOnlyList<IRole> IOperationServiceInternal.GetUserRoles(IUser user)
        {
            // Only active roles are returned, each projected to IRole.
            if (user == null) throw new ArgumentNullException(nameof(user));

            var userInfo = GetUserSource(user);

            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags("GetUserRoles", new Dictionary<string, object>
                {
                    {"ApiVersion", "V7" },
                    {"Plugin.name", plugin.Name },
                    {"Plugin.version",plugin.Version}
                });

                var projector = new Projector();
                // ToList evaluates the roles while still inside the PreventDisposing scope.
                // Returning a lazy Select would defer that work until after the scope has closed.
                return userInfo.GetActiveRoles().Select(e => projector.CreateFrom(e)).ToList();
            }
        }
#endif

        IReadOnlyList<IAllergenGroup> IOperationServiceInternal.GetAllergenGroupsByOrderRootItem(
            IOrderRootItem orderRootItem)
        {
            // The root item is passed straight to the host overload without being resolved to a
            // source.
            if (orderRootItem == null) throw new ArgumentNullException(nameof(orderRootItem));

            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags("GetAllergenGroupsByOrderRootItem", new Dictionary<string, object>
                {
                    {"ApiVersion", "V7" },
                    {"Plugin.name", plugin.Name },
                    {"Plugin.version",plugin.Version}
                });
                var projector = new Projector();
                // The result is materialized inside the scope, with one Projector shared by every
                // element.
                return GetAllergenGroupsByOrderRootItem(orderRootItem).Select(e => projector.CreateFrom(e)).ToList();
            }
        }

#if REPEAT_OF_OperationServiceInternal
        // a repeat: the built copy stands in OperationServiceInternal.AllergensKitchenAndButtons.cs
        IReadOnlyList<IAllergenGroup> IOperationServiceInternal.GetAllergenGroupsByProductIds(Guid[] productIds)
        {
            // A null array is rejected, but an empty one is allowed.
            if (productIds == null) throw new ArgumentNullException(nameof(productIds));

            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags("GetAllergenGroupsByProductIds", new Dictionary<string, object>
                {
                    {"ApiVersion", "V7" },
                    {"Plugin.name", plugin.Name },
                    {"Plugin.version",plugin.Version}
                });
                var projector = new Projector();
                // The result is materialized inside the scope. An empty id array gives whatever
                // the inner lookup returns for no ids.
                return GetAllergenGroupsByProductIds(productIds).Select(e => projector.CreateFrom(e)).ToList();
            }
        }
#endif

        void IOperationServiceInternal.TryEditCurrentOrder(IRemotableAction<(IOrder, IOperationService, IViewManager)> callback)
        {
            if (callback == null) throw new ArgumentNullException(nameof(callback));
            // Editing the current order is refused from any extension point. The null check runs
            // first, so a null callback always gives ArgumentNullException.
            if (extensionPoint != ExtensionPoints.None)
            {
                throw new InvalidOperationException(
                    $"Method “TryEditCurrentOrder” cannot be called using operation service of notification event handler, use default operation service.");
            }

            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags("TryEditCurrentOrder", new Dictionary<string, object>
                {
                    {"ApiVersion", "V7" },
                    {"Plugin.name", plugin.Name },
                    {"Plugin.version",plugin.Version}
                });
                Log.DebugFormat("Plugin “{0}” is calling TryEditCurrentOrder operation", plugin.Name);
                // The callback is unwrapped with InvokeRemotable. Whether it runs depends on the
                // host's "Try" logic.
                TryEditCurrentOrder(callback.InvokeRemotable());
            }
        }

#if REPEAT_OF_OperationServiceInternal
        // a repeat: the built copy stands in OperationServiceInternal.AllergensKitchenAndButtons.cs
        string IOperationServiceInternal.GetServerUrl()
        {
            // The server address is given only to the default operation service.
            if (extensionPoint != ExtensionPoints.None)
            {
                throw new InvalidOperationException(
                    $"Method “GetServerUrl” cannot be called using operation service of notification event handler, use default operation service.");
            }

            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags("GetServerUrl", new Dictionary<string, object>
                {
                    {"ApiVersion", "V7" },
                    {"Plugin.name", plugin.Name },
                    {"Plugin.version",plugin.Version}
                });
                // The configured cash server address is returned as text.
                return Services.Config.CashServerConfig.ServerUrl.ToString();
            }
        }

        SmsSendingResultDto IOperationServiceInternal.SendDeliverySms(string phone, string message, int orderNumber,
            IDeliveryOrder deliveryOrder)
        {
            // Phone and message are checked before the context, so a null one gives
            // ArgumentNullException even from a handler.
            if (phone == null) throw new ArgumentNullException(nameof(phone));
            if (message == null) throw new ArgumentNullException(nameof(message));

            // Sending SMS is refused from any extension point.
            if (extensionPoint != ExtensionPoints.None)
            {
                throw new InvalidOperationException(
                    $"Method “SendDeliverySms” cannot be called using operation service of notification event handler, use default operation service.");
            }

            var deliveryOrderInfo = GetDeliveryOrderSource(deliveryOrder);

            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags("SendDeliverySms", new Dictionary<string, object>
                {
                    {"ApiVersion", "V7" },
                    {"Plugin.name", plugin.Name },
                    {"Plugin.version",plugin.Version}
                });
                // orderNumber is forwarded unchanged together with the resolved delivery order.
                return SendDeliverySms(phone, message, orderNumber, deliveryOrderInfo);
            }
        }

        Guid IOperationServiceInternal.CreateKitchenOrder(KitchenOrderDto kitchenOrder)
        {
            // The argument check comes before the context check.
            if (kitchenOrder == null) throw new ArgumentNullException(nameof(kitchenOrder));
            if (extensionPoint != ExtensionPoints.None)
            {
                throw new InvalidOperationException(
                    $"Method “CreateKitchenOrder” cannot be called using operation service of notification event handler, use default operation service.");
            }

            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags("CreateKitchenOrder", new Dictionary<string, object>
                {
                    {"ApiVersion", "V7" },
                    {"Plugin.name", plugin.Name },
                    {"Plugin.version",plugin.Version}
                });
                // The returned Guid identifies the kitchen order the host created.
                return CreateKitchenOrder(kitchenOrder);
            }
        }
#endif
    }
}
