extern alias IxteMexApiV7;
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Orders;
using IxteMexApiV7::IxteMex.Api.Data.Assortment;
using IxteMexApiV7::IxteMex.Api.Data.Brd;
using IxteMexApiV7::IxteMex.Api.Data.DataTransferObjects;
using IxteMexApiV7::IxteMex.Api.Data.Orders;
using IxteMexApiV7::IxteMex.Api.Data.Payments;
using IxteMexApiV7::IxteMex.Api.Data.Print;
using IxteMexApiV7::IxteMex.Api.Data.Security;
using IxteMexApiV7::IxteMex.Api.Devices;
using IxteMexApiV7::IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using IxteMexApiV7::IxteMex.Api.Extensions;
using Brarovo.Framework.Common;
using IxteMex.Api.V7.Helpers;
using Brarovo.Telemetry;
using IBaseProduct = IxteMexApiV7::IxteMex.Api.Data.Assortment.IProduct;
using IProduct = Brarovo.CashServer.Services.Data.IProduct;
using IUser = Brarovo.CashServer.Services.Data.IUser;
using IOrder = IxteMexApiV7::IxteMex.Api.Data.Orders.IOrder;
using IPaymentType = IxteMexApiV7::IxteMex.Api.Data.Payments.IPaymentType;
using IReserve = IxteMexApiV7::IxteMex.Api.Data.Brd.IReserve;
using ChequeAdditionalInfo = IxteMexApiV7::IxteMex.Api.Data.Payments.ChequeAdditionalInfo;

namespace IxteMex.Api.V7
{
    using IxteMexApiV7::IxteMex.Api;
    internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal
    {
        #region IOperationServiceInternal Members

        /// <exception cref="System.ArgumentNullException"><paramref name="credentials"/> is null.</exception>
        /// <exception cref="System.ArgumentNullException"><paramref name="order"/> is null.</exception>
        /// <exception cref="System.InvalidOperationException">Не удалось найти подходящий принтер.</exception>
        void IOperationServiceInternal.PrintBillCheque(ICredentials credentials, IOrder order, PrinterSelectionMode printerSelectionMode)
        {
            if (credentials == null)
            {
                throw new ArgumentNullException(nameof(credentials));
            }

            if (order == null)
            {
                throw new ArgumentNullException(nameof(order));
            }

            // The default operation service (ExtensionPoints.None) may always call this. An
            // event-handler service may call it only if its flags include OnOrderClosing or
            // OnOrderDeleting. Any other handler, such as one with only an unrelated notification
            // flag, is refused. The same rule appears in BillOrder, CancelBill, StartCourseCooking
            // and StartProductsCooking, so change them together.
            if (extensionPoint != ExtensionPoints.None && (extensionPoint & (ExtensionPoints.OnOrderClosing | ExtensionPoints.OnOrderDeleting)) == ExtensionPoints.None)
            {
                // The exception text names the current extension point, so a plugin author can see
                // which handler made the call that was refused.
                throw new InvalidOperationException(string.Format("Method “PrintBillCheque” cannot be called using operation service of {0} event handler.", extensionPoint));
            }

            // The plugin-side order is resolved to its internal entity before the PreventDisposing
            // scope opens. If the order cannot be resolved, the exception is thrown before any
            // metric or log entry is written, so such a failure is not counted as a call.
            IBaseOrderEntity orderSource = GetOrderSource(order);
            // Metrics, user lookup and the actual operation run inside PreventDisposing. This
            // keeps the service from being disposed while the call is still in progress.
            using (PreventDisposing())
            {
                // Metrics are recorded before GetUser. A call whose credentials turn out to be
                // invalid is still counted. Only the argument and context checks above skip the
                // counter.
                BrarovoMetrics.RecordWithTags(
                    nameof(PrintBillCheque),
                    new Dictionary<string, object>
                    {
                        {"ApiVersion", "V7"},
                        {"Plugin.name", plugin.Name},
                        {"Plugin.version", plugin.Version}
                    });

                // Credentials are resolved to a user only after the metric is written and just
                // before the operation. Every user-bound operation in this class follows this
                // order.
                IUser user = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling {1} operation", plugin.Name, nameof(PrintBillCheque));
                // Dispatches to the class's own overload, which takes the resolved user and entity
                // instead of the plugin-facing types.
                PrintBillCheque(user, orderSource, printerSelectionMode);
            }
        }

        /// <exception cref="System.ArgumentNullException"><paramref name="credentials"/> is null.</exception>
        /// <exception cref="System.ArgumentNullException"><paramref name="order"/> is null.</exception>
        /// <exception cref="System.InvalidOperationException">Не удалось найти подходящий принтер.</exception>
        string IOperationServiceInternal.BillOrder(ICredentials credentials, IOrder order, int tapeWidth)
        {
            if (credentials == null)
            {
                throw new ArgumentNullException(nameof(credentials));
            }

            if (order == null)
            {
                throw new ArgumentNullException(nameof(order));
            }

            if (extensionPoint != ExtensionPoints.None && (extensionPoint & (ExtensionPoints.OnOrderClosing | ExtensionPoints.OnOrderDeleting)) == ExtensionPoints.None)
            {
                throw new InvalidOperationException(string.Format("Method “BillOrder” cannot be called using operation service of {0} event handler.", extensionPoint));
            }

            IBaseOrderEntity orderSource = GetOrderSource(order);
            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags(
                    nameof(BillOrder),
                    new Dictionary<string, object>
                    {
                        {"ApiVersion", "V7"},
                        {"Plugin.name", plugin.Name},
                        {"Plugin.version", plugin.Version}
                    });

                IUser user = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling {1} operation", plugin.Name, nameof(BillOrder));
                // Returns the string produced for the given tape width. No range check on
                // tapeWidth is made here, so zero or negative values pass straight through.
                return BillOrder(user, orderSource, tapeWidth);
            }
        }

        /// <exception cref="System.ArgumentNullException"><paramref name="credentials"/> is null.</exception>
        /// <exception cref="System.ArgumentNullException"><paramref name="order"/> is null.</exception>
        /// <exception cref="System.InvalidOperationException">Не удалось найти подходящий принтер.</exception>
        void IOperationServiceInternal.CancelBill(ICredentials credentials, IOrder order)
        {
            if (credentials == null)
            {
                throw new ArgumentNullException(nameof(credentials));
            }

            if (order == null)
            {
                throw new ArgumentNullException(nameof(order));
            }

            if (extensionPoint != ExtensionPoints.None && (extensionPoint & (ExtensionPoints.OnOrderClosing | ExtensionPoints.OnOrderDeleting)) == ExtensionPoints.None)
            {
                throw new InvalidOperationException(string.Format("Method “CancelBill” cannot be called using operation service of {0} event handler.", extensionPoint));
            }

            IBaseOrderEntity orderSource = GetOrderSource(order);
            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags(
                    nameof(CancelBill),
                    new Dictionary<string, object>
                    {
                        {"ApiVersion", "V7"},
                        {"Plugin.name", plugin.Name},
                        {"Plugin.version", plugin.Version}
                    });

                IUser user = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling {1} operation", plugin.Name, nameof(CancelBill));
                CancelBill(user, orderSource);
            }
        }


        /// <exception cref="System.ArgumentNullException"><paramref name="credentials"/> is null.</exception>
        /// <exception cref="System.ArgumentNullException"><paramref name="order"/> is null.</exception>
        void IOperationServiceInternal.StartCourseCooking(ICredentials credentials, IOrder order, OrderItemCourse course)
        {
            if (credentials == null)
            {
                throw new ArgumentNullException(nameof(credentials));
            }

            if (order == null)
            {
                throw new ArgumentNullException(nameof(order));
            }

            if (extensionPoint != ExtensionPoints.None && (extensionPoint & (ExtensionPoints.OnOrderClosing | ExtensionPoints.OnOrderDeleting)) == ExtensionPoints.None)
            {
                throw new InvalidOperationException(string.Format("Method “StartCourseCooking” cannot be called using operation service of {0} event handler.", extensionPoint));
            }

            IBaseOrderEntity orderSource = GetOrderSource(order);
            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags(
                    nameof(StartCourseCooking),
                    new Dictionary<string, object>
                    {
                        {"ApiVersion", "V7"},
                        {"Plugin.name", plugin.Name},
                        {"Plugin.version", plugin.Version}
                    });

                IUser user = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling {1} operation", plugin.Name, nameof(StartCourseCooking));
                StartCourseCooking(user, orderSource, course);
            }
        }

        /// <exception cref="System.ArgumentNullException"><paramref name="credentials"/> is null.</exception>
        /// <exception cref="System.ArgumentNullException"><paramref name="order"/> is null.</exception>
        /// <exception cref="System.ArgumentNullException"><paramref name="products"/> is null.</exception>
        void IOperationServiceInternal.StartProductsCooking(ICredentials credentials, IOrder order, IReadOnlyList<IOrderCookingItem> products)
        {
            if (credentials == null)
            {
                throw new ArgumentNullException(nameof(credentials));
            }

            if (order == null)
            {
                throw new ArgumentNullException(nameof(order));
            }

            // A null products list is rejected. An empty list passes these checks and is handed on
            // unchanged.
            if (products == null)
            {
                throw new ArgumentNullException(nameof(products));
            }

            if (extensionPoint != ExtensionPoints.None && (extensionPoint & (ExtensionPoints.OnOrderClosing | ExtensionPoints.OnOrderDeleting)) == ExtensionPoints.None)
            {
                throw new InvalidOperationException(string.Format("Method “StartProductsCooking” cannot be called using operation service of {0} event handler.", extensionPoint));
            }

            IBaseOrderEntity orderSource = GetOrderSource(order);
            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags(
                    nameof(StartProductsCooking),
                    new Dictionary<string, object>
                    {
                        {"ApiVersion", "V7"},
                        {"Plugin.name", plugin.Name},
                        {"Plugin.version", plugin.Version}
                    });

                IUser user = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling {1} operation", plugin.Name, nameof(StartProductsCooking));
                StartProductsCooking(user, orderSource, products);
            }
        }

        /// <exception cref="System.ArgumentNullException"><paramref name="credentials"/> is null.</exception>
        /// <exception cref="System.ArgumentNullException"><paramref name="banquet"/> is null.</exception>
        void IOperationServiceInternal.PrintBanquet(ICredentials credentials, IReserve banquet)
        {
            if (credentials == null)
            {
                throw new ArgumentNullException(nameof(credentials));
            }

            if (banquet == null)
            {
                throw new ArgumentNullException(nameof(banquet));
            }

            // Reservation-based printing has no extension-point restriction. Any event-handler
            // service may call it, unlike the order operations above.
            IReserveEntity banquetSource = GetReserveSource(banquet);
            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags(
                    nameof(PrintBanquet),
                    new Dictionary<string, object>
                    {
                        { "ApiVersion", "V7" },
                        { "Plugin.name", plugin.Name },
                        { "Plugin.version", plugin.Version }
                    });
                
                IUser user = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling {1} operation", plugin.Name, nameof(PrintBanquet));
                PrintBanquet(user, banquetSource);
            }
        }

        /// <exception cref="System.ArgumentNullException"><paramref name="credentials"/> is null.</exception>
        /// <exception cref="System.ArgumentNullException"><paramref name="reserve"/> is null.</exception>
        void IOperationServiceInternal.PrintTableReservedCheque(ICredentials credentials, IReserve reserve)
        {
            if (credentials == null)
            {
                throw new ArgumentNullException(nameof(credentials));
            }

            if (reserve == null)
            {
                throw new ArgumentNullException(nameof(reserve));
            }

            // As with PrintBanquet, there is no calling-context check. Only null arguments are
            // refused.
            IReserveEntity reserveSource = GetReserveSource(reserve);
            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags(
                    nameof(PrintTableReservedCheque),
                    new Dictionary<string, object>
                    {
                        { "ApiVersion", "V7" },
                        { "Plugin.name", plugin.Name },
                        { "Plugin.version", plugin.Version }
                    });

                IUser user = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling {1} operation", plugin.Name, nameof(PrintTableReservedCheque));
                PrintTableReservedCheque(user, reserveSource);
            }
        }

        /// <exception cref="System.ArgumentNullException"><paramref name="credentials"/> is null.</exception>
        /// <exception cref="System.ArgumentNullException"><paramref name="order"/> is null.</exception>
        /// <exception cref="System.ArgumentNullException"><paramref name="paymentType"/> is null.</exception>
        /// <exception cref="LicenseRestrictionException">Method “PayOrderAndPayOutOnUser” isn't licensed.</exception>
        /// <exception cref="System.InvalidOperationException">Method “PayOrderAndPayOutOnUser” cannot be called using operation service of notification event handler, use default operation service.</exception>
        void IOperationServiceInternal.PayOrderAndPayOutOnUser(ICredentials credentials, IOrder order, IPaymentType paymentType, decimal sum, ChequeAdditionalInfo chequeAdditionalInfo)
        {
            if (credentials == null)
            {
                throw new ArgumentNullException(nameof(credentials));
            }

            if (order == null)
            {
                throw new ArgumentNullException(nameof(order));
            }

            if (paymentType == null)
            {
                throw new ArgumentNullException(nameof(paymentType));
            }

            // The licence is checked before the calling context. An unlicensed plugin calling from
            // an event handler gets LicenseRestrictionException, not InvalidOperationException.
            if ((plugin.AllowedOperations & IxteMex.Api.Licensing.LicensableOperations.PaymentExecuting) == IxteMex.Api.Licensing.LicensableOperations.None)
            {
                throw new LicenseRestrictionException(string.Format("Method “{0}” isn't licensed.", "PayOrderAndPayOutOnUser"));
            }

            // Payment is allowed only through the default operation service. Any extension point
            // other than None is refused outright, with no exception for closing or deleting
            // handlers.
            if (extensionPoint != ExtensionPoints.None)
            {
                throw new InvalidOperationException(string.Format("Method “PayOrderAndPayOutOnUser” cannot be called using operation service of notification event handler, use default operation service."));
            }

            // Both the order and the payment type are resolved before the guard. A payment type
            // that cannot be resolved fails the call before metrics are recorded. No check on sum,
            // such as zero or negative, is made here.
            IBaseOrderEntity orderSource = GetOrderSource(order);
            Brarovo.CashServer.Services.Data.IPaymentType paymentTypeSource = GetPaymentTypeSource(paymentType);
            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags(
                    nameof(PayOrderAndPayOutOnUser),
                    new Dictionary<string, object>
                    {
                        { "ApiVersion", "V7" },
                        { "Plugin.name", plugin.Name },
                        { "Plugin.version", plugin.Version }
                    });
                
                IUser user = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling {1} operation", plugin.Name, nameof(PayOrderAndPayOutOnUser));
                PayOrderAndPayOutOnUser(user, orderSource, paymentTypeSource, sum, chequeAdditionalInfo);
            }
        }

        /// <exception cref="System.ArgumentNullException"><paramref name="credentials"/> is null.</exception>
        /// <exception cref="System.ArgumentNullException"><paramref name="order"/> is null.</exception>
        /// <exception cref="System.InvalidOperationException">Method “PayOrder” cannot be called using operation service of notification event handler, use default operation service.</exception>
        void IOperationServiceInternal.PayOrder(ICredentials credentials, IOrder order, ChequeAdditionalInfo chequeAdditionalInfo)
        {
            if (credentials == null)
            {
                throw new ArgumentNullException(nameof(credentials));
            }

            if (order == null)
            {
                throw new ArgumentNullException(nameof(order));
            }
            
            // The same licence flag, PaymentExecuting, gates both PayOrder and
            // PayOrderAndPayOutOnUser. Revoking it blocks both.
            if ((plugin.AllowedOperations & IxteMex.Api.Licensing.LicensableOperations.PaymentExecuting) == IxteMex.Api.Licensing.LicensableOperations.None)
            {
                throw new LicenseRestrictionException($"Method “{nameof(PayOrder)}” isn't licensed.");
            }
            
            // As in PayOrderAndPayOutOnUser, the licence is checked first and the calling context
            // second.
            if (extensionPoint != ExtensionPoints.None)
            {
                throw new InvalidOperationException(string.Format("Method “{0}” cannot be called using operation service of notification event handler, use default operation service.", nameof(PayOrder)));
            }

            IBaseOrderEntity orderSource = GetOrderSource(order);
            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags(
                    nameof(PayOrder),
                    new Dictionary<string, object>
                    {
                        { "ApiVersion", "V7" },
                        { "Plugin.name", plugin.Name },
                        { "Plugin.version", plugin.Version }
                    });
                
                IUser user = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling {1} operation", plugin.Name, nameof(PayOrder));
                PayOrder(user, orderSource, chequeAdditionalInfo);
            }
        }

        /// <exception cref="System.ArgumentNullException"><paramref name="credentials"/> is null.</exception>
        /// <exception cref="System.ArgumentNullException"><paramref name="order"/> is null.</exception>
        /// <exception cref="System.InvalidOperationException">Method “{0}” cannot be called using operation service of notification event handler, use default operation service.</exception>
        IReadOnlyList<IOrder> IOperationServiceInternal.SplitOrderBetweenCashRegisters(ICredentials credentials, IOrder order)
        {
            if (credentials == null)
            {
                throw new ArgumentNullException(nameof(credentials));
            }

            if (order == null)
            {
                throw new ArgumentNullException(nameof(order));
            }

            // Splitting has no licence check, unlike payment. Only the calling context is
            // restricted.
            if (extensionPoint != ExtensionPoints.None)
            {
                throw new InvalidOperationException(string.Format("Method “{0}” cannot be called using operation service of notification event handler, use default operation service.", nameof(SplitOrderBetweenCashRegisters)));
            }

            var orderSource = GetOrderSource(order);
            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags(
                    nameof(SplitOrderBetweenCashRegisters),
                    new Dictionary<string, object>
                    {
                        { "ApiVersion", "V7" },
                        { "Plugin.name", plugin.Name },
                        { "Plugin.version", plugin.Version }
                    });
                
                var user = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling {1} operation", plugin.Name, nameof(SplitOrderBetweenCashRegisters));
                // A new projector is created per call. The results are projected into V7 plugin
                // types.
                var projector = new V7.Data.Projector();
                // ToList forces the split and the projection to run while PreventDisposing is
                // still held. If the query were returned unevaluated, it would run after the scope
                // had closed.
                return (from item in SplitOrderBetweenCashRegisters(user, orderSource) select projector.CreateFrom(item)).ToList();
            }
        }

        /// <exception cref="System.ArgumentNullException"><paramref name="order"/> is null.</exception>
        /// <exception cref="System.InvalidOperationException">Method “NeedToSplitOrderBeforePayment” cannot be called using operation service of notification event handler, use default operation service.</exception>
        CheckSplitResultDto IOperationServiceInternal.NeedToSplitOrderBeforePayment(IOrder order)
        {
            if (order == null)
            {
                throw new ArgumentNullException(nameof(order));
            }

            // This query takes no credentials and writes no debug log. Only the metric records
            // that it was called.
            if (extensionPoint != ExtensionPoints.None)
            {
                throw new InvalidOperationException(string.Format("Method “NeedToSplitOrderBeforePayment” cannot be called using operation service of notification event handler, use default operation service."));
            }

            IBaseOrderEntity orderSource = GetOrderSource(order);
            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags(
                    nameof(NeedToSplitOrderBeforePayment),
                    new Dictionary<string, object>
                    {
                        { "ApiVersion", "V7" },
                        { "Plugin.name", plugin.Name },
                        { "Plugin.version", plugin.Version }
                    });

                return NeedToSplitOrderBeforePayment(orderSource);
            }
        }

        /// <summary>
        /// Neither credentials nor a calling-context check is required. Any service instance may
        /// list these payment types.
        /// </summary>
        IReadOnlyList<IPaymentType> IOperationServiceInternal.GetPaymentTypesToPayOutOnUser()
        {
            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags(
                    nameof(GetPaymentTypesToPayOutOnUser),
                    new Dictionary<string, object>
                    {
                        { "ApiVersion", "V7" },
                        { "Plugin.name", plugin.Name },
                        { "Plugin.version", plugin.Version }
                    });
                
                var projector = new V7.Data.Projector();
                // The list is materialised inside the guard for the same reason as in
                // SplitOrderBetweenCashRegisters.
                return (from item in GetPaymentTypesToPayOutOnUser() select projector.CreateFrom(item)).ToList();
            }
        }

        /// <exception cref="System.ArgumentNullException"><paramref name="credentials"/> is null.</exception>
        /// <exception cref="System.ArgumentNullException"><paramref name="order"/> is null.</exception>
        bool IOperationServiceInternal.CheckCanEditOrder(ICredentials credentials, IOrder order)
        {
            if (credentials == null)
            {
                throw new ArgumentNullException(nameof(credentials));
            }

            if (order == null)
            {
                throw new ArgumentNullException(nameof(order));
            }

            // The edit check has no calling-context restriction, so it may be used from any event
            // handler.
            IBaseOrderEntity orderSource = GetOrderSource(order);
            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags(
                    nameof(CheckCanEditOrder),
                    new Dictionary<string, object>
                    {
                        { "ApiVersion", "V7" },
                        { "Plugin.name", plugin.Name },
                        { "Plugin.version", plugin.Version }
                    });
                
                // GetUser runs after the metric, inside the same expression that performs the
                // check.
                return CheckCanEditOrder(GetUser(credentials), orderSource);
            }
        }

        /// <exception cref="System.ArgumentNullException"><paramref name="credentials"/> is null.</exception>
#if REPEAT_OF_OperationServiceInternal
        // a repeat: the built copy stands in OperationServiceInternal.PaymentSplitAndRegistration.cs
        ProductsSellingRestrictions IOperationServiceInternal.CheckProductsSellingRestrictions(ICredentials credentials, Dictionary<IBaseProduct, decimal> productsAndAmount)
        {
            if (credentials == null)
            {
                throw new ArgumentNullException(nameof(credentials));
            }

            // Only credentials are null-checked. productsAndAmount is passed on as given,
            // including null or empty.
            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags(
                    nameof(CheckProductsSellingRestrictions),
                    new Dictionary<string, object>
                    {
                        {"ApiVersion", "V7"},
                        {"Plugin.name", plugin.Name},
                        {"Plugin.version", plugin.Version}
                    });
                
                var user = GetUser(credentials);
                return CheckProductsSellingRestrictions(user, productsAndAmount);
            }
        }
#endif

        /// <exception cref="System.ArgumentNullException"><paramref name="paymentProcessor"/> is null.</exception>
        /// <exception cref="LicenseRestrictionException">Method “RegisterPaymentSystem” isn't licensed.</exception>
        IDisposable IOperationServiceInternal.RegisterPaymentSystem(IPaymentProcessor paymentProcessor, bool canProcessPaymentReturnWithoutOrder)
        {
            if (paymentProcessor == null)
            {
                throw new ArgumentNullException(nameof(paymentProcessor));
            }

            // Registering a payment system requires the PaymentProcessing licence flag, which is
            // separate from PaymentExecuting.
            if ((plugin.AllowedOperations & IxteMex.Api.Licensing.LicensableOperations.PaymentProcessing) == IxteMex.Api.Licensing.LicensableOperations.None)
            {
                throw new LicenseRestrictionException(string.Format("Method “{0}” isn't licensed.", "RegisterPaymentSystem"));
            }

            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags(
                    nameof(RegisterPaymentSystem),
                    new Dictionary<string, object>
                    {
                        { "ApiVersion", "V7" },
                        { "Plugin.name", plugin.Name },
                        { "Plugin.version", plugin.Version }
                    });
                
                Log.DebugFormat("Plugin “{0}” is calling {1} operation", plugin.Name, nameof(RegisterPaymentSystem));
                // Registration happens only after the licence check passes. An unlicensed plugin
                // never reaches the underlying registry.
                var disposable = RegisterPaymentSystem(paymentProcessor, canProcessPaymentReturnWithoutOrder);
                // The registration is added to the plugin's resources as well as being returned.
                // The plugin therefore keeps a reference to it even if the caller drops the
                // returned handle.
                plugin.AddResource(disposable);
                // The handle is wrapped in RemotableDisposable so it can be returned across the
                // remoting boundary of this MarshalByRefObject. The wrapper refers to the same
                // registration that was added to the plugin.
                return new RemotableDisposable(disposable);
            }
        }

        /// <exception cref="System.ArgumentNullException"><paramref name="cashRegisterFactory"/> is null.</exception>
        IDisposable IOperationServiceInternal.RegisterCashRegisterFactory(ICashRegisterFactory cashRegisterFactory)
        {
            if (cashRegisterFactory == null)
            {
                throw new ArgumentNullException(nameof(cashRegisterFactory));
            }

            // Unlike RegisterPaymentSystem, registering a cash register factory has no licence
            // check.
            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags(
                    nameof(RegisterCashRegisterFactory),
                    new Dictionary<string, object>
                    {
                        { "ApiVersion", "V7" },
                        { "Plugin.name", plugin.Name },
                        { "Plugin.version", plugin.Version }
                    });
                
                Log.DebugFormat("Plugin “{0}” is calling {1} operation", plugin.Name, nameof(RegisterCashRegisterFactory));

                // Registration and resource tracking follow the same order as in
                // RegisterPaymentSystem: register, add to the plugin's resources, then wrap for
                // remoting.
                var disposable = RegisterCashRegisterFactory(cashRegisterFactory);
                plugin.AddResource(disposable);
                return new RemotableDisposable(disposable);
            }
        }

        /// <exception cref="System.ArgumentNullException"><paramref name="scaleFactory"/> is null.</exception>
        IDisposable IOperationServiceInternal.RegisterScaleFactory(IScaleFactory scaleFactory)
        {
            if (scaleFactory == null)
            {
                throw new ArgumentNullException(nameof(scaleFactory));
            }

            // No licence or calling-context check is made for scale factories.
            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags(
                    nameof(RegisterScaleFactory),
                    new Dictionary<string, object>
                    {
                        { "ApiVersion", "V7" },
                        { "Plugin.name", plugin.Name },
                        { "Plugin.version", plugin.Version }
                    });
                
                Log.DebugFormat("Plugin “{0}” is calling {1} operation", plugin.Name, nameof(RegisterScaleFactory));

                // Registered first and then tracked by the plugin, as with the other providers.
                var disposable = RegisterScaleFactory(scaleFactory);
                plugin.AddResource(disposable);
                return new RemotableDisposable(disposable);
            }
        }

        /// <exception cref="System.ArgumentNullException"><paramref name="chequeTaskProcessor"/> is null.</exception>
        IDisposable IOperationServiceInternal.RegisterChequeTaskProcessor(IChequeTaskProcessor chequeTaskProcessor)
        {
            if (chequeTaskProcessor == null)
            {
                throw new ArgumentNullException(nameof(chequeTaskProcessor));
            }

            // Cheque task processors are registered without any licence or calling-context check.
            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags(
                    nameof(RegisterChequeTaskProcessor),
                    new Dictionary<string, object>
                    {
                        {"ApiVersion", "V7"},
                        {"Plugin.name", plugin.Name},
                        {"Plugin.version", plugin.Version}
                    });
                
                Log.DebugFormat("Plugin “{0}” is calling {1} operation", plugin.Name, nameof(RegisterChequeTaskProcessor));

                var disposable = RegisterChequeTaskProcessor(chequeTaskProcessor);
                plugin.AddResource(disposable);
                return new RemotableDisposable(disposable);
            }
        }

        /// <exception cref="System.ArgumentNullException"><paramref name="providerId"/> is null.</exception>
        /// <exception cref="System.ArgumentNullException"><paramref name="getServicesCallback"/> is null.</exception>
        IDisposable IOperationServiceInternal.RegisterExternalCourierServicesProvider(string providerId, IxteMexApiV7::IxteMex.Api.RemotingHelpers.IRemotableFunc<(Guid ExternalId, string Name)[]> getServicesCallback)
        {
            // A null providerId is refused. An empty string passes and is handed to the registry
            // as is.
            if (providerId == null)
            {
                throw new ArgumentNullException(nameof(providerId));
            }

            if (getServicesCallback == null)
            {
                throw new ArgumentNullException(nameof(getServicesCallback));
            }

            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags(
                    nameof(RegisterExternalCourierServicesProvider),
                    new Dictionary<string, object>
                    {
                        { "ApiVersion", "V7" },
                        { "Plugin.name", plugin.Name },
                        { "Plugin.version", plugin.Version }
                    });
                
                Log.DebugFormat("Plugin “{0}” is calling {1} operation", plugin.Name, nameof(RegisterExternalCourierServicesProvider));

                // The remote callback is adapted with RemotableCallbackHelper.InvokeRemotable
                // before registration. The registry therefore receives a local function rather
                // than the remotable interface.
                var disposable = RegisterExternalCourierServicesProvider(providerId, RemotableCallbackHelper.InvokeRemotable(getServicesCallback));
                // Tracked as a plugin resource, like every other provider registration in this
                // class.
                plugin.AddResource(disposable);
                return new RemotableDisposable(disposable);
            }
        }
        

        /// <exception cref="System.ArgumentNullException"><paramref name="product"/> is null.</exception>
        /// <exception cref="System.ArgumentNullException"><paramref name="paymentType"/> is null.</exception>
#if REPEAT_OF_OperationServiceInternal
        // a repeat: the built copy stands in OperationServiceInternal.RegistrationReservesAndPreliminaryOrders.cs
        bool IOperationServiceInternal.CanProductBePaidWithPaymentType(IBaseProduct product, IPaymentType paymentType)
        {
            if (product == null)
            {
                throw new ArgumentNullException(nameof(product));
            }

            if (paymentType == null)
            {
                throw new ArgumentNullException(nameof(paymentType));
            }

            // Both the product and the payment type are resolved before the guard. If either
            // cannot be resolved, the exception is thrown before the metric is recorded.
            IProduct productSource = GetProductSource(product);
            Brarovo.CashServer.Services.Data.IPaymentType paymentTypeSource = GetPaymentTypeSource(paymentType);
            // Neither credentials nor a calling-context check is needed for this query.
            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags(
                    nameof(CanProductBePaidWithPaymentType),
                    new Dictionary<string, object>
                    {
                        { "ApiVersion", "V7" },
                        { "Plugin.name", plugin.Name },
                        { "Plugin.version", plugin.Version }
                    });
                
                return CanProductBePaidWithPaymentType(productSource, paymentTypeSource);
            }
        }
#endif

        /// <exception cref="System.ArgumentNullException"><paramref name="credentials"/> is null.</exception>
        /// <exception cref="System.ArgumentNullException"><paramref name="order"/> is null.</exception>
        void IOperationServiceInternal.DeleteOrder(ICredentials credentials, IOrder order)
        {
            if (credentials == null)
            {
                throw new ArgumentNullException(nameof(credentials));
            }

            if (order == null)
            {
                throw new ArgumentNullException(nameof(order));
            }
            
            // Deleting an order is allowed only from the default operation service. This holds
            // even though OnOrderDeleting handlers may print bills.
            if (extensionPoint != ExtensionPoints.None)
            {
                throw new InvalidOperationException(string.Format("Method “DeleteOrder” cannot be called using operation service of notification event handler, use default operation service."));
            }

            IBaseOrderEntity orderSource = GetOrderSource(order);
            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags(
                    nameof(DeleteOrder),
                    new Dictionary<string, object>
                    {
                        { "ApiVersion", "V7" },
                        { "Plugin.name", plugin.Name },
                        { "Plugin.version", plugin.Version }
                    });
                
                IUser user = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling {1} operation", plugin.Name, nameof(DeleteOrder));
                DeleteOrder(user, orderSource);
            }
        }

        /// <exception cref="System.ArgumentNullException"><paramref name="credentials"/> is null.</exception>
        /// <exception cref="System.ArgumentNullException"><paramref name="reserve"/> is null.</exception>
        void IOperationServiceInternal.CancelReserve(ICredentials credentials, IReserve reserve, ReserveCancelReason reason)
        {
            if (credentials == null)
            {
                throw new ArgumentNullException(nameof(credentials));
            }

            if (reserve == null)
            {
                throw new ArgumentNullException(nameof(reserve));
            }

            // Cancelling a reservation is refused from every event-handler service, while the
            // reservation printing methods have no such restriction.
            if (extensionPoint != ExtensionPoints.None)
            {
                throw new InvalidOperationException(string.Format("Method “CancelReserve” cannot be called using operation service of notification event handler, use default operation service."));
            }

            // The reservation is resolved before the guard, so a reservation that cannot be
            // resolved skips the metric.
            IReserveEntity reserveSource = GetReserveSource(reserve);
            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags(
                    nameof(CancelReserve),
                    new Dictionary<string, object>
                    {
                        { "ApiVersion", "V7" },
                        { "Plugin.name", plugin.Name },
                        { "Plugin.version", plugin.Version }
                    });
                
                IUser user = GetUser(credentials);
                Log.DebugFormat("Plugin “{0}” is calling {1} operation", plugin.Name, nameof(CancelReserve));
                // The cancel reason is passed through without validation.
                CancelReserve(user, reserveSource, reason);
            }
        }


        /// <exception cref="System.InvalidOperationException"><c>extensionPoint</c> is not <see cref="ExtensionPoints.None" /></exception>
        IReserve IOperationServiceInternal.TryGetReserveByExternalId(Guid externalId)
        {
            // This is the only check. There are no arguments to validate and no credentials.
            if (extensionPoint != ExtensionPoints.None)
            {
                throw new InvalidOperationException(string.Format("Method “TryGetReserveByExternalId” cannot be called using operation service of notification event handler, use default operation service."));
            }

            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags(
                    nameof(TryGetReserveByExternalId),
                    new Dictionary<string, object>
                    {
                        { "ApiVersion", "V7" },
                        { "Plugin.name", plugin.Name },
                        { "Plugin.version", plugin.Version }
                    });
                
                // The lookup result is projected directly into the V7 reservation type, inside the
                // guard.
                return new V7.Data.Projector().CreateFrom(TryGetReserveByExternalId(externalId));
            }
        }

        /// <summary>
        /// This status query needs no credentials and has no calling-context restriction.
        /// </summary>
        bool IOperationServiceInternal.IsAllCafeSessionsOpen()
        {
            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags(
                    nameof(IsAllCafeSessionsOpen),
                    new Dictionary<string, object>
                    {
                        { "ApiVersion", "V7" },
                        { "Plugin.name", plugin.Name },
                        { "Plugin.version", plugin.Version }
                    });
                
                return IsAllCafeSessionsOpen();
            }
        }

        /// <summary>
        /// This is a separate query, not the negation of IsAllCafeSessionsOpen, so both may be
        /// false at once when only some sessions are open.
        /// </summary>
        bool IOperationServiceInternal.IsAllCafeSessionsClosed()
        {
            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags(
                    nameof(IsAllCafeSessionsClosed),
                    new Dictionary<string, object>
                    {
                        { "ApiVersion", "V7" },
                        { "Plugin.name", plugin.Name },
                        { "Plugin.version", plugin.Version }
                    });
                
                return IsAllCafeSessionsClosed();
            }
        }

        /// <summary>
        /// No credentials or context check. The result comes straight from the class's own
        /// overload.
        /// </summary>
        bool IOperationServiceInternal.IsMultiCashRegisterConfiguration()
        {
            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags(
                    nameof(IsMultiCashRegisterConfiguration),
                    new Dictionary<string, object>
                    {
                        { "ApiVersion", "V7" },
                        { "Plugin.name", plugin.Name },
                        { "Plugin.version", plugin.Version }
                    });
                
                return IsMultiCashRegisterConfiguration();
            }
        }

        /// <summary>
        /// A null order is refused. Because there is no calling-context check, any event handler
        /// may call this.
        /// </summary>
        IReadOnlyList<IReadOnlyList<IOrderCookingItem>> IOperationServiceInternal.GetOrderItemProductGroups(IOrder order)
        {
            if (order == null)
            {
                throw new ArgumentNullException(nameof(order));
            }

            // The order is resolved before the guard, so a failed resolution is not counted in
            // metrics.
            IBaseOrderEntity orderSource = GetOrderSource(order);
            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags(
                    nameof(GetOrderItemProductGroups),
                    new Dictionary<string, object>
                    {
                        { "ApiVersion", "V7" },
                        { "Plugin.name", plugin.Name },
                        { "Plugin.version", plugin.Version }
                    });
                
                // The grouped items are returned as produced by the internal overload, without a
                // projector step.
                return GetOrderItemProductGroups(orderSource);
            }
        }

        #endregion
    }
}
