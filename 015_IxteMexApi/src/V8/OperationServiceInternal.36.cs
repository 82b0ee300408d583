/*
 * Dispatches cash-server operations to loaded plugins by walking apiManager.Plugins in order,
 * finding which operation ids each plugin has assigned, and asking uiOperationsRegistrator for a
 * matching registered callback or handler. Most methods invoke only the first one found. Server
 * data such as orders, cash registers and payment context is converted to API objects through a
 * Projector before the call. A PluginViewManager wraps changeMessage so the screen the plugin
 * chose can be read back afterwards. Some methods capture a callback exception into the shared
 * exceptionFromCallback field, which the rounding and e-invoice methods later take out and log.
 */
extern alias IxteMexApiV8;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive;
using System.Reactive.Threading.Tasks;
using System.Reactive.Linq;
using System.Runtime.ExceptionServices;
using System.Xml.Linq;

using Brarovo.Data;
using Brarovo.Framework.Common;
using Brarovo.Framework.Data;
using Brarovo.CashServer.Services.Api;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Discounts;
using Brarovo.CashServer.Services.Data.Kitchen;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.PriceList;
using Brarovo.CashServer.Services.Data.ProductStocks;
using Brarovo.CashServer.Services.Data.Survey;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using IxteMexApiV8::IxteMex.Api.Data.Kitchen;
using IxteMexApiV8::IxteMex.Api.Data.Orders;
using IxteMexApiV8::IxteMex.Api.Data.Print;
using IxteMexApiV8::IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using IxteMexApiV8::IxteMex.Api.Extensions;
using IxteMexApiV8::IxteMex.Api.UI;
using IxteMex.Api.V8.Data;
using IxteMex.Api.V8.Data.Brd;
using IxteMex.Api.V8.Extensions;
using ScreenToNavigate = Brarovo.CashServer.Services.Api.IScreenToNavigate;
using VatInvoiceOrderItem = Brarovo.CashServer.Services.Data.VatInvoiceOrderItem;

namespace IxteMex.Api.V8
{
    using IxteMexApiV8::IxteMex.Api;
    internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal
    {
        #region Ui operations

        /// <summary>
        /// Finds the first assigned operation, in plugin order and then assignment order, that has
        /// a registered callback, runs it with a fresh view manager and returns the screen the
        /// plugin asked for, or null. Only one callback ever runs: the first hit returns whether it
        /// succeeded or threw.
        /// </summary>
        public ScreenToNavigate TryExecuteUiOperation(IUiOperationAssignment operationAssignment, Action<string> changeMessage)
        {
            foreach (var plugin in apiManager.Plugins)
            {
                // Plugins with no entry in the assignment map yield null here and are skipped.
                var operationsForPluginAssigned = operationAssignment.AssignedOperations.TryGetValue(plugin.Id);
                if (operationsForPluginAssigned == null)
                    continue;

                foreach (var assignedOperation in operationsForPluginAssigned)
                {
                    Action<IxteMexApiV8::IxteMex.Api.UI.IViewManager> callback = uiOperationsRegistrator.TryGetRegisteredOperationCallback(plugin, assignedOperation);
                    // An assigned id with no registered callback is skipped, so a later id or
                    // plugin can still be tried.
                    if (callback == null)
                        continue;

                    // The view manager is disposed when the block exits on both the return and the
                    // exception path, so ScreenToNavigateAfterOperation is read inside the block,
                    // before disposal.
                    using (PluginViewManager viewManager = new PluginViewManager(changeMessage, canDisposeAfterCall: true))
                    {
                        try
                        {
                            Log.Debug($"Begin calling “{plugin.Name}” plugin's callback for TryExecuteUiOperation operation");
                            callback(viewManager);

                            if (viewManager.ScreenToNavigateAfterOperation != null)
                            {
                                Log.Debug($"Trying to navigate to {viewManager.ScreenToNavigateAfterOperation.ToLogString()}");
                            }
                            Log.Debug($"End calling “{plugin.Name}” plugin's callback for TryExecuteUiOperation operation");

                            // Returns even when the plugin set no screen (null), so no further
                            // plugins run after a successful callback.
                            return viewManager.ScreenToNavigateAfterOperation;
                        }
                        catch (Exception ex)
                        {
                            Log.Warn($"Exception in “{plugin.Name}” plugin's callback for {nameof(TryExecuteUiOperation)} operation: {ex}");
                            // The exception is not rethrown. It is captured with its stack into
                            // the shared field so a later call can log it, and the caller just
                            // sees a null screen.
                            exceptionFromCallback = ExceptionDispatchInfo.Capture(ex);
                        }
                    }
                    // Reached only after a caught exception; the remaining operations and plugins
                    // are not tried.
                    return null;
                }
            }
            return null;
        }

        #endregion

        #region Orders operations

        /// <summary>
        /// Lets the first plugin that has EditCallSecond assigned and a callback registered for it
        /// rewrite the payment screen, returning the (payType, sum) pairs it produces. The result
        /// is null when no plugin qualifies or when the callback throws. The assignment map comes
        /// from the class's operationAssignment member, not from a parameter.
        /// </summary>
        public IReadOnlyCollection<(Guid payType, decimal sum)> TryEditCurrentPaymentScreen(IBaseOrderEntity order,
            PaymentScreenUpdatedContext     context,
            ILockedObjectsToken             lockedObjects,
            Action<string>                  changeMessage)
        {
            IReadOnlyCollection<(Guid payType, decimal sum)> result = null;

            foreach (var plugin in apiManager.Plugins)
            {
                var operationsForPluginAssigned = operationAssignment.AssignedOperations.TryGetValue(plugin.Id);
                // Both checks are needed: a null set means no assignment, and the Contains check
                // guarantees that the SingleOrDefault below finds the id instead of returning
                // null.
                if (operationsForPluginAssigned == null || !operationsForPluginAssigned.Contains(
                           UiOperationConstants.EditCallSecond))
                    continue;

                Func<(IxteMexApiV8::IxteMex.Api.Data.Orders.IOrder order,
                    IxteMexApiV8::IxteMex.Api.OperationContexts.IPaymentScreenUpdatedContext context,
                    IxteMexApiV8::IxteMex.Api.UI.IViewManager viewManager),
                    IReadOnlyCollection<(Guid payType, decimal sum)>> callback =
                    uiOperationsRegistrator.TryGetRegisteredOperationCallback(plugin,
                        operationsForPluginAssigned.SingleOrDefault(x =>
                            x == UiOperationConstants.EditCallSecond));
                if (callback == null)
                    continue;

                using PluginViewManager viewManager =
                    new PluginViewManager(changeMessage, canDisposeAfterCall: false);
                // The using declaration above disposes the view manager at the end of this loop
                // iteration, which the break makes the last one. Here canDisposeAfterCall is
                // false, unlike every other operation in this class.
                try
                {
                    // One Projector builds both the payment items, each projected together with
                    // the order, and the API order passed to the callback.
                    Projector projector = new Projector();
                    var paymentScreenContext =
                        new IxteMexApiV8::IxteMex.Api.OperationContexts.PaymentScreenUpdatedContext(order.Id,
                            context.Payments
                                .Select(item => projector.CreateFrom(item, order))
                                .ToList(),
                            context.PaymentSplitMode.ToApiPaymentSplitMode(),
                            context.PaymentSplitGuestInfos.ToApiPaymentScreenGuestInfo(),
                            context.PaymentSplitSelectedGuestId);

                    Log.Debug(
                        $"Begin calling “{plugin.Name}” plugin's callback for {nameof(TryEditCurrentPaymentScreen)} operation (order #{order.Number} id={order.Id} rev={order.SyncRevision})");

                    // Whatever collection the plugin returns, null included, becomes the method's
                    // result unchanged.
                    result = callback((projector.CreateFrom(order),
                        paymentScreenContext,
                        viewManager));

                    Log.Debug($"End calling “{plugin.Name}” plugin's callback for TryEditCurrentPaymentScreen operation");
                }
                catch (Exception ex)
                {
                    Log.Warn(
                        $"Exception in “{plugin.Name}” plugin's callback for {nameof(TryEditCurrentPaymentScreen)} operation: {ex}");
                    // When the callback throws, result stays null and the exception is kept in
                    // exceptionFromCallback instead of propagating.
                    exceptionFromCallback = ExceptionDispatchInfo.Capture(ex);
                }

                // Stops after the first plugin whose callback was found, whether that callback
                // succeeded or failed.
                break;
            }

            return result;
        }

        #endregion

        #region Payment & calculations

        /// <summary>
        /// Runs the first registered checkout callback and returns the screen it chose, or null
        /// when none is found. Plugins for which IsOperationCompletionProhibited() is true are
        /// skipped. There is no catch here, so a callback exception propagates to the caller after
        /// both wrappers are disposed.
        /// </summary>
        public ScreenToNavigate TryExecuteCheckoutOperation(IPaymentAndCalculationsOperationAssignment operationAssignment,
            IReceiptPrinter receiptPrinter,
            Action<string> changeMessage)
        {
            foreach (var plugin in apiManager.Plugins)
            {
                // Treating a prohibited plugin as having no assignment lets the null check below
                // skip it.
                HashSet<string>? operationsForPluginAssigned = ((IPlugin) plugin).IsOperationCompletionProhibited() ? null
                    : operationAssignment.AssignedOperations.TryGetValue(plugin.Id);
                if (operationsForPluginAssigned == null)
                    continue;

                foreach (var assignedOperation in operationsForPluginAssigned)
                {
                    Action<(IxteMexApiV8::IxteMex.Api.UI.IViewManager, IReceiptPrinter)> callback = uiOperationsRegistrator.TryGetRegisteredCheckoutOperationCallback(plugin, assignedOperation);
                    if (callback == null)
                        continue;

                    // The receipt printer is wrapped in PluginPrinter for the call only; the two
                    // wrappers are disposed in reverse order when the block is left.
                    using (PluginPrinter pluginPrinter = new PluginPrinter(receiptPrinter))
                    using (PluginViewManager viewManager = new PluginViewManager(changeMessage, canDisposeAfterCall: true))
                    {
                        callback((viewManager, pluginPrinter));
                        if (viewManager.ScreenToNavigateAfterOperation != null)
                        {
                            Log.Debug($"Trying to navigate to {viewManager.ScreenToNavigateAfterOperation.ToLogString()}");
                        }
                        // The first callback found decides the result, even when it sets no
                        // screen.
                        return viewManager.ScreenToNavigateAfterOperation;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Same flow as the checkout operation, including skipping prohibited plugins and letting
        /// callback exceptions propagate, but it looks up cash-withdraw callbacks.
        /// </summary>
        public ScreenToNavigate TryExecuteCashWithdrawOperation(IPaymentAndCalculationsOperationAssignment operationAssignment,
            IReceiptPrinter receiptPrinter,
            Action<string> changeMessage)
        {
            foreach (var plugin in apiManager.Plugins)
            {
                HashSet<string>? operationsForPluginAssigned = ((IPlugin) plugin).IsOperationCompletionProhibited() ? null
                    : operationAssignment.AssignedOperations.TryGetValue(plugin.Id);
                if (operationsForPluginAssigned == null)
                    continue;

                foreach (var assignedOperation in operationsForPluginAssigned)
                {
                    Action<(IViewManager, IReceiptPrinter)> callback = uiOperationsRegistrator.TryGetRegisteredCashWithdrawOperationCallback(plugin, assignedOperation);
                    if (callback == null)
                        continue;

                    using (PluginPrinter pluginPrinter = new PluginPrinter(receiptPrinter))
                    using (PluginViewManager viewManager = new PluginViewManager(changeMessage, canDisposeAfterCall: true))
                    {
                        callback((viewManager, pluginPrinter));
                        if (viewManager.ScreenToNavigateAfterOperation != null)
                        {
                            Log.Debug($"Trying to navigate to {viewManager.ScreenToNavigateAfterOperation.ToLogString()}");
                        }
                        return viewManager.ScreenToNavigateAfterOperation;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Same flow as the checkout operation, but it looks up cash-deposit callbacks; callback
        /// exceptions propagate to the caller.
        /// </summary>
        public ScreenToNavigate TryExecuteCashDepositOperation(IPaymentAndCalculationsOperationAssignment operationAssignment,
            IReceiptPrinter receiptPrinter,
            Action<string> changeMessage)
        {
            foreach (var plugin in apiManager.Plugins)
            {
                HashSet<string>? operationsForPluginAssigned = ((IPlugin) plugin).IsOperationCompletionProhibited() ? null
                    : operationAssignment.AssignedOperations.TryGetValue(plugin.Id);
                if (operationsForPluginAssigned == null)
                    continue;

                foreach (var assignedOperation in operationsForPluginAssigned)
                {
                    Action<(IViewManager, IReceiptPrinter)> callback = uiOperationsRegistrator.TryGetRegisteredCashDepositOperationCallback(plugin, assignedOperation);
                    if (callback == null)
                        continue;

                    using (PluginPrinter pluginPrinter = new PluginPrinter(receiptPrinter))
                    using (PluginViewManager viewManager = new PluginViewManager(changeMessage, canDisposeAfterCall: true))
                    {
                        callback((viewManager, pluginPrinter));
                        if (viewManager.ScreenToNavigateAfterOperation != null)
                        {
                            Log.Debug($"Trying to navigate to {viewManager.ScreenToNavigateAfterOperation.ToLogString()}");
                        }
                        return viewManager.ScreenToNavigateAfterOperation;
                    }
                }
            }
            return null;
        }

        #endregion

        #region Work Session

        /// <summary>
        /// Runs the first registered open-shift callback with the shift's order and cash register
        /// projected to API objects, and returns the chosen screen or null. Callback exceptions
        /// propagate to the caller.
        /// </summary>
        public ScreenToNavigate TryExecuteOpenShiftOperation(
            IWorkSessionOperationAssignment operationAssignment,
            Func<ShiftContext> getShiftContext,
            Action<string> changeMessage)
        {
            Projector projector = new Projector();

            foreach (var plugin in apiManager.Plugins)
            {
                var operationsForPluginAssigned = operationAssignment.AssignedOperations.TryGetValue(plugin.Id);
                if (operationsForPluginAssigned == null)
                    continue;

                foreach (var assignedOperation in operationsForPluginAssigned)
                {
                    Action<(IViewManager, IxteMexApiV8::IxteMex.Api.Data.Orders.IOrder, IxteMexApiV8::IxteMex.Api.Data.Device.ICashRegisterInfo)>
                        callback =
                            uiOperationsRegistrator.TryGetRegisteredOpenShiftOperationCallback(plugin, assignedOperation);
                    if (callback == null)
                        continue;

                    using (PluginViewManager viewManager = new PluginViewManager(changeMessage, canDisposeAfterCall: true))
                    {
                        // getShiftContext runs only after a callback is found and at most once per
                        // call, so no shift context is built when no plugin handles opening a
                        // shift.
                        var shiftContext = getShiftContext();
                        callback((
                            viewManager,
                            projector.CreateFrom(shiftContext.Order),
                            projector.CreateFrom(shiftContext.CashRegister)));

                        if (viewManager.ScreenToNavigateAfterOperation != null)
                        {
                            Log.Debug($"Trying to navigate to {viewManager.ScreenToNavigateAfterOperation.ToLogString()}");
                        }
                        return viewManager.ScreenToNavigateAfterOperation;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Runs the first registered close-shift callback and returns the chosen screen or null.
        /// Unlike opening a shift, the order reaches the plugin as a bare Guid and only the cash
        /// register is projected.
        /// </summary>
        public ScreenToNavigate TryExecuteCloseShiftOperation(
            IWorkSessionOperationAssignment operationAssignment,
            Func<(Guid orderId, ICashRegister cashRegister)> getShiftContext,
            Action<string> changeMessage)
        {
            Projector projector = new Projector();

            foreach (var plugin in apiManager.Plugins)
            {
                var operationsForPluginAssigned = operationAssignment.AssignedOperations.TryGetValue(plugin.Id);
                if (operationsForPluginAssigned == null)
                    continue;

                foreach (var assignedOperation in operationsForPluginAssigned)
                {
                    Action<(IViewManager, Guid, IxteMexApiV8::IxteMex.Api.Data.Device.ICashRegisterInfo)>
                        callback =
                            uiOperationsRegistrator.TryGetRegisteredCloseShiftOperationCallback(plugin, assignedOperation);
                    if (callback == null)
                        continue;

                    using (PluginViewManager viewManager = new PluginViewManager(changeMessage, canDisposeAfterCall: true))
                    {
                        // Like the open-shift case, the context is fetched lazily, only once a
                        // callback has been found.
                        var (orderId, cashRegister) = getShiftContext();
                        callback((
                            viewManager,
                            orderId,
                            projector.CreateFrom(cashRegister)));

                        if (viewManager.ScreenToNavigateAfterOperation != null)
                        {
                            Log.Debug($"Trying to navigate to {viewManager.ScreenToNavigateAfterOperation.ToLogString()}");
                        }
                        return viewManager.ScreenToNavigateAfterOperation;
                    }
                }
            }
            return null;
        }

        #endregion

        #region Orders

        /// <summary>
        /// Asks the first plugin that registered a custom order rounding handler for the order's
        /// rounded total. No operation assignment is consulted: any plugin with a registered
        /// handler qualifies. Maybe&lt;decimal&gt;.Empty means no handler exists or the handler
        /// failed.
        /// </summary>
        public Maybe<decimal> TryGetTotalOrderRoundingOperation(
            (IBaseOrder order,
            IOrderPrices prices,
            IOrderTaxes taxes,
            IReadOnlyCollection<Brarovo.CashServer.Services.Data.Discounts.IAppliedDiscountItem> discounts,
            IReadOnlyCollection<Brarovo.CashServer.Services.Data.Discounts.IAppliedDiscountItem> discountsByGuests) data)
        {
            // An exception captured earlier by another operation is taken from the shared field
            // and only logged here, so it does not stop rounding.
            BrarovoException? formerException = exceptionFromCallback?.TryGetAndClear();
            if (formerException != null)
            {
                Log.Warn("Another plugin have already threw an exception", formerException);
            }

            Projector projector = new Projector();
            // data.order is used as is when it is already an IBaseOrderEntity. Otherwise it must
            // be an IBaseOrderBuilder and is built with ToBaseOrder; for any other type the cast
            // throws InvalidCastException.
            IBaseOrderEntity order = data.order as IBaseOrderEntity ?? ((IBaseOrderBuilder)data.order).ToBaseOrder();
            // The API order is projected once, with prices, taxes and both discount collections,
            // before any handler is known, so this work happens even when no plugin has a handler.
            IxteMexApiV8::IxteMex.Api.Data.Orders.IOrder transferObjects = projector.CreateFrom(order, data.prices, data.taxes, data.discounts, data.discountsByGuests);

            foreach (var plugin in apiManager.Plugins)
            {
                Func<IxteMexApiV8::IxteMex.Api.Data.Orders.IOrder, Maybe<decimal>>? handler = uiOperationsRegistrator.TryGetRegisteredCustomOrderRoundingHandler(plugin);
                if (handler == null)
                    continue;
                
                try
                {
                    // The first handler's answer is returned as is, Empty included, and later
                    // plugins are not asked.
                    return handler(transferObjects);
                }
                catch (Exception ex)
                {
                    Log.Warn($"Custom rounding handler provided by plugin “{plugin.Name}” thrown an exception for order #{order.Number} ({order.Id}): {ex}");
                    // A failing handler is logged and treated as no rounding rather than
                    // propagated, and no other plugin is tried.
                    return Maybe<decimal>.Empty;
                }
            }

            return Maybe<decimal>.Empty;
        }

        /// <summary>
        /// Runs the guest-select callback of the first plugin that has GuestsSelectCall assigned
        /// and registered. One view manager spans the whole call and is disposed at method exit.
        /// The screen is read after the loop, so it reflects what the single invoked callback set,
        /// or the view manager's initial value when no plugin ran.
        /// </summary>
        public ScreenToNavigate TryExecuteGuestSelectCallOperation(
            IOrderOperationAssignment operationAssignment,
            (IBaseOrderEntity order, ICashRegister cashRegister) x,
            Action<string> changeMessage)
        {
            var projector = new Projector();

            using PluginViewManager viewManager = new PluginViewManager(changeMessage, canDisposeAfterCall: true);

            foreach (var plugin in apiManager.Plugins)
            {
                var operationsForPluginAssigned = operationAssignment.AssignedOperations.TryGetValue(plugin.Id);
                // The Contains check guarantees that SingleOrDefault finds the id, which NotNull
                // then asserts before the lookup.
                if (operationsForPluginAssigned == null || !operationsForPluginAssigned.Contains(
                    UiOperationConstants.GuestsSelectCall))
                    continue;

                Action<(IxteMexApiV8::IxteMex.Api.UI.IViewManager, IxteMexApiV8::IxteMex.Api.Data.Orders.IOrder, IxteMexApiV8::IxteMex.Api.Data.Device.ICashRegisterInfo)>
                    callback =
                        uiOperationsRegistrator.TryGetRegisteredOrderTransitionCallback(plugin,
                            operationsForPluginAssigned.SingleOrDefault(y =>
                                y == UiOperationConstants.GuestsSelectCall).NotNull());
                if (callback == null)
                    continue;

                // There is no try/catch here, so a callback exception propagates to the caller
                // after the view manager is disposed.
                callback((viewManager, projector.CreateFrom(x.order), projector.CreateFrom(x.cashRegister)));
                // Only the first plugin with a registered callback runs.
                break;
            }

            var screen = viewManager.ScreenToNavigateAfterOperation;
            if (screen != null)
                Log.Debug($"Trying to navigate to {screen.ToLogString()}");
            return screen;
        }

        #endregion

        #region Documents

        /// <summary>
        /// Runs one plugin's before-print handler for a device and returns the text to print before
        /// and after the document. It returns null when the handler returns null or adds neither
        /// part.
        /// </summary>
        public TextDocumentExtensions TryGetDeviceTransformation(BeforePrintDocumentHandlers handlers, Guid printingDeviceId, XElement documentMarkup)
        {
            try
            {
                // The markup is handed to the plugin wrapped in a Document.
                var document = new Document { Markup = documentMarkup };
                var result = handlers.Handler((printingDeviceId, document));
                // One non-null part is enough. For example, a set BeforeDocument with a null
                // AfterDocument yields extensions with before text only and a null after part.
                if (result?.BeforeDocument != null || result?.AfterDocument != null)
                {
                    Log.Info($"BeforePrintDocumentHandler of the “{handlers.Plugin.Name}” plugin added extensions for printing on device {printingDeviceId}");
                    return new TextDocumentExtensions(result.BeforeDocument, result.AfterDocument);
                }
                return null;
            }
            catch (OperationCanceledException)
            {
                Log.Info($"BeforePrintDocumentHandler of the “{handlers.Plugin.Name}” plugin canceled printing on device {printingDeviceId}");
                // Rethrown unchanged, so cancellation reaches the caller as
                // OperationCanceledException rather than being wrapped like other failures.
                throw;
            }
            catch (Exception e)
            {
                Log.Warn($"BeforePrintDocumentHandler of the “{handlers.Plugin.Name}” plugin failed printing on device {printingDeviceId}", e);
                // Other failures are wrapped in a BrarovoException that keeps only the message.
                // The original exception reaches only the log.
                throw new BrarovoException(e.Message);
            }
        }

        #endregion

        #region EInvoice

        /// <summary>
        /// Lets the first plugin with a registered e-invoice handler rebuild the VAT invoice items
        /// for an order. It returns null when no handler exists, when the handler returns null, or
        /// when it throws.
        /// </summary>
        public IReadOnlyCollection<VatInvoiceOrderItem> BuildEInvoiceOrderItems(
            (IBaseOrderEntity order,
            Guid? payType,
            PaymentSplitMode paymentSplitMode,
            IReadOnlyCollection<(Guid? guestId, decimal percent, bool isSplit)> select,
            IReadOnlyCollection<VatInvoiceOrderItem> vatInvoiceOrderItems) data)
        {
            // As in rounding, an exception captured by an earlier callback is taken out of the
            // shared field and only logged.
            BrarovoException? formerException = exceptionFromCallback?.TryGetAndClear();
            if (formerException != null)
            {
                Log.Warn("Another plugin have already threw an exception", formerException);
            }

            Projector projector = new Projector();
            IxteMexApiV8::IxteMex.Api.Data.Orders.IOrder transferObjects = projector.CreateFrom(data.order);
            // This holds the order's guest ids under GuidComparer.Default. Its Contains method is
            // passed to ConvertFromApi as the membership test for each returned item.
            HashSet<Guid> orderGuests = data.order.Guests.Select(g => g.Id).ToHashSetImplicit(GuidComparer.Default);

            foreach (var plugin in apiManager.Plugins)
            {
                Func<(IxteMexApiV8::IxteMex.Api.Data.Orders.IOrder order,
                        Guid? payType,
                        IxteMexApiV8::IxteMex.Api.Data.Payments.PaymentSplitMode paymentSplitMode,
                        IReadOnlyCollection<(Guid? guestId, decimal percent, bool isSplit)> select,
                        IReadOnlyCollection<IxteMexApiV8::IxteMex.Api.UI.VatInvoiceOrderItem> vatInvoiceOrderItems),
                    IReadOnlyCollection<UI.VatInvoiceOrderItem>>? handler
                    = uiOperationsRegistrator.TryGetRegisteredBuildEInvoiceOrderItemsHandler(plugin);
                if (handler == null)
                    continue;
                try
                {
                    // Input items and the split mode are converted to API form and the handler's
                    // items are converted back. A null handler result yields null through the ?.
                    // operator rather than an empty list.
                    return handler((transferObjects, data.payType, data.paymentSplitMode.ToApiPaymentSplitMode(), data.select,
                        data.vatInvoiceOrderItems.Select(y => y.ConvertToApi()).ToList()))?
                        .Select(i => i.ConvertFromApi(orderGuests.Contains))?.ToList();
                }
                catch (Exception ex)
                {
                    Log.Warn($"BuildEInvoiceOrderItemsHandler provided by plugin “{plugin.Name}” thrown an exception for order #{data.order.Number} ({data.order.Id}): {ex}");
                    // A failing handler is logged and gives null, and no later plugin is tried.
                    return null;
                }
            }

            return null;
        }

        #endregion
    }
}
