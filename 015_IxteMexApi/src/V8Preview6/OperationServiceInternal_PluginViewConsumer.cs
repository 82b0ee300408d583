/*
 * Runs a plugin callback with a short-lived PluginViewManager and reads back what the plugin asked
 * for during that call. The three GetScreenToNavigate overloads differ only in what the plugin
 * receives: a receipt printer, projected order and register views, or an id with a register view.
 * TryEditCurrentPaymentScreen builds an API payment-screen context and returns the amounts the
 * plugin sets. It does not throw; it hands a callback failure back through a ref parameter. Each
 * view manager is disposed once its callback returns, so the plugin has to request navigation
 * inside the callback.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.ExceptionServices;
using IxteMex.Api.V8Preview6.Data;
using IxteMex.Api.V8Preview6.Extensions;
using IScreenToNavigate = Brarovo.CashServer.Services.Api.IScreenToNavigate;
using PaymentScreenUpdatedContext = Brarovo.CashServer.Services.Api.PaymentScreenUpdatedContext;
using ApiPaymentScreenUpdatedContext = IxteMex.Api.OperationContexts.PaymentScreenUpdatedContext;
using IBaseOrder = Brarovo.CashServer.Services.Data.Orders.IBaseOrder;
using IBaseOrderEntity = Brarovo.CashServer.Services.Data.Orders.IBaseOrderEntity;
using ICashRegister = Brarovo.CashServer.Services.Data.ICashRegister;
using ICashRegisterInfo = IxteMex.Api.Data.Device.ICashRegisterInfo;
using IOrder = IxteMex.Api.Data.Orders.IOrder;
using IViewManager = IxteMex.Api.UI.IViewManager;

namespace IxteMex.Api.V8Preview6
{
    partial class OperationServiceInternal
    {
        private IScreenToNavigate GetScreenToNavigate(Action<(IViewManager, IReceiptPrinter)> callback, Action<string> changeMessage)
        {
            // The printer and view manager are disposed in reverse order when the block exits,
            // even if the callback throws, and the exception then goes on to the caller.
            using (var printer = new PluginPrinter(null))
            using (var viewManager = new PluginViewManager(changeMessage, true))
            {
                callback((viewManager, printer));

                if (viewManager.ScreenToNavigateAfterOperation != null)
                {
                    Log.Debug($"Trying to navigate to {viewManager.ScreenToNavigateAfterOperation.ToLogString()}");
                }

                // Null means the plugin asked for no screen, and the debug line above is skipped.
                return viewManager.ScreenToNavigateAfterOperation;
            }
        }

        private IScreenToNavigate GetScreenToNavigate(Action<(IViewManager, IOrder, ICashRegisterInfo)> callback, (IBaseOrderEntity order, ICashRegister cashRegister) x, Action<string> changeMessage)
        {
            // Projector turns server entities into the API views that the plugin sees.
            var projector = new Projector();
            using (var viewManager = new PluginViewManager(changeMessage, true))
            {
                callback((viewManager, projector.CreateFrom(x.order), projector.CreateFrom(x.cashRegister)));

                if (viewManager.ScreenToNavigateAfterOperation != null)
                {
                    Log.Debug($"Trying to navigate to {viewManager.ScreenToNavigateAfterOperation.ToLogString()}");
                }

                return viewManager.ScreenToNavigateAfterOperation;
            }
        }

        private IScreenToNavigate GetScreenToNavigate(Action<(IViewManager, Guid, ICashRegisterInfo)> callback, (Guid id, ICashRegister cashRegister) x, Action<string> changeMessage)
        {
            using (var viewManager = new PluginViewManager(changeMessage, true))
            {
                callback((viewManager, x.id, new Projector().CreateFrom(x.cashRegister)));

                if (viewManager.ScreenToNavigateAfterOperation != null)
                {
                    Log.Debug($"Trying to navigate to {viewManager.ScreenToNavigateAfterOperation.ToLogString()}");
                }

                return viewManager.ScreenToNavigateAfterOperation;
            }
        }

        /// <summary>
        /// Returns null if the callback throws or returns null. exceptionFromCallback is set only
        /// on failure and keeps its earlier value otherwise, so the caller should start it at null.
        /// </summary>
        private IReadOnlyCollection<(Guid PaymentItemId, decimal CurrentPaymentAmount)> TryEditCurrentPaymentScreen(
            Func<(IOrder, ApiPaymentScreenUpdatedContext, IViewManager), IReadOnlyCollection<(Guid PaymentItemId, decimal CurrentPaymentAmount)>> callback,
            IBaseOrderEntity order,
            PaymentScreenUpdatedContext context,
            Action<string> changeMessage,
            ref ExceptionDispatchInfo exceptionFromCallback)
        {
            IReadOnlyCollection<(Guid PaymentItemId, decimal CurrentPaymentAmount)> result = null;
            // Here the view manager gets false as its second argument, while the navigation
            // overloads pass true.
            using (var pluginViewManager = new PluginViewManager(changeMessage, false))
            {
                try
                {
                    var projector = new Projector();
                    var paymentContext = new ApiPaymentScreenUpdatedContext(
                        order.Id,
                        context.Payments.Select(item => projector.CreateFrom(item, (IBaseOrder)order)).ToList(),
                        context.PaymentSplitMode.ToApiPaymentSplitMode(),
                        context.PaymentSplitGuestInfos.ToApiPaymentScreenGuestInfo(),
                        context.PaymentSplitSelectedGuestId
                    );

                    Log.Debug($"Begin calling “{plugin.Name}” plugin's callback for {"TryEditCurrentPaymentScreen"} operation (order #{order.Number} id={order.Id} rev={order.SyncRevision})");
                    result = callback((projector.CreateFrom(order), paymentContext, pluginViewManager));
                    Log.Debug($"End calling “{plugin.Name}” plugin's callback for TryEditCurrentPaymentScreen operation");
                }
                catch (Exception e)
                {
                    Log.Warn($"Exception in “{plugin.Name}” plugin's callback for {"TryEditCurrentPaymentScreen"} operation: {e}");
                    // Capture keeps the original stack trace, so the caller can rethrow the error
                    // later as it was. The view manager is still disposed after this catch.
                    exceptionFromCallback = ExceptionDispatchInfo.Capture(e);
                }
            }

            return result;
        }
    }
}
