/*
 * Lets the screen now shown register handlers for three kinds of plugin request (editing the
 * current order, editing the payment screen, running a UI operation) and routes those requests to
 * them. Each kind has a single slot: a Register method fills it and returns an IDisposable that
 * empties it, and the matching On method passes the plugin's callback to whatever handler is in
 * the slot at that moment. Slot writes and the reads done by On methods happen through the
 * main-thread dispatcher.
 */
using System;
using System.Collections.Generic;
using System.Reactive.Disposables;
using System.Threading.Tasks;
using IxteMex.Api.Data;
using Brarovo.Framework.Common;

namespace IxteMex.Api.Common
{
    using Brarovo.CashServer.Services.Api;
    using Brarovo.CashServer.Services.Data;
    using Brarovo.CashServer.Services.Data.LockInfo;
    using Brarovo.CashServer.Services.Data.Orders;
    using Brarovo.Framework.Common.DependencyInjection;

    /// <summary>
    /// Обработчики действий API на различных экранах
    /// </summary>
    internal sealed class ScreenHandlers : IScreenHandlers
    {
        /// <summary>
        /// Resolved from the DI container on every access rather than stored, so the dispatcher
        /// must be registered before any method here runs.
        /// </summary>
        private static IMainThreadDispatcher MainThreadDispatcher
        {
            get { return DiHelper.Container.Resolve<IMainThreadDispatcher>(); }
        }

        /// <summary>
        /// Holds the handler of the screen that can edit the current order; null while no such
        /// screen is registered.
        /// </summary>
        private Func<Func<IBaseOrderEntity, ILockedObjectsToken, Action<string>, IScreenToNavigate>, Task> currentOrderEditHandler;

        public IDisposable RegisterCurrentOrderEditHandler(
            Func<Func<IBaseOrderEntity, ILockedObjectsToken, Action<string>, IScreenToNavigate>, Task> handler)
        {
            if (handler == null)
                throw new ArgumentNullException(nameof(handler));
            // One handler per slot: a second registration before the first is disposed throws
            // InvalidOperationException, and this check comes before the thread check.
            if (currentOrderEditHandler != null)
                throw new InvalidOperationException();

            MainThreadDispatcher.VerifyAccess();

            currentOrderEditHandler = handler;

            // Disposing clears the slot, again only on the dispatcher's thread; after that, On
            // calls for this kind throw NotSupportedException until another screen registers.
            return Disposable.Create(() =>
                {
                    MainThreadDispatcher.VerifyAccess();
                    currentOrderEditHandler = null;
                });
        }

        public Task OnCurrentOrderEdit(
            Func<IBaseOrderEntity, ILockedObjectsToken, Action<string>, IScreenToNavigate> callback)
        {
            if (callback == null)
                throw new ArgumentNullException(nameof(callback));

            // The slot is read inside the dispatched lambda rather than here, so the handler that
            // runs is the one registered when the dispatcher executes the call.
            return MainThreadDispatcher.Execute(() =>
            {
                if (currentOrderEditHandler == null)
                    throw new NotSupportedException("Current screen doesn't support this operation.");

                return currentOrderEditHandler(callback);
            });
        }

        /// <summary>
        /// Same single-slot pattern for the payment screen; the plugin callback returns a
        /// collection of (payment type id, sum) pairs to the handler.
        /// </summary>
        private Func<Func<IBaseOrderEntity, PaymentScreenUpdatedContext, ILockedObjectsToken, Action<string>,
                IReadOnlyCollection<(Guid paymentTypeId, decimal sum)>>,
            Task> currentPaymentScreenEditHandler;

        public IDisposable RegisterCurrentPaymentScreenEditHandler(Func<Func<IBaseOrderEntity, PaymentScreenUpdatedContext, ILockedObjectsToken, Action<string>, IReadOnlyCollection<(Guid paymentTypeId, decimal sum)>>, Task> handler)
        {
            if (handler == null)
                throw new ArgumentNullException(nameof(handler));
            if (currentPaymentScreenEditHandler != null)
                throw new InvalidOperationException();

            MainThreadDispatcher.VerifyAccess();

            currentPaymentScreenEditHandler = handler;

            return Disposable
                .Create(() =>
                {
                    MainThreadDispatcher.VerifyAccess();

                    currentPaymentScreenEditHandler = null;
                });
        }

        public Task OnCurrentPaymentScreenEdit(
            Func<IBaseOrderEntity, PaymentScreenUpdatedContext, ILockedObjectsToken, Action<string>, IReadOnlyCollection<(Guid paymentTypeId, decimal sum)>> callback)
        {
            if (callback == null)
                throw new ArgumentNullException(nameof(callback));

            return MainThreadDispatcher.Execute(() =>
            {
                if (currentPaymentScreenEditHandler == null)
                    throw new NotSupportedException("Current screen doesn't support this operation.");

                return currentPaymentScreenEditHandler(callback);
            });
        }

        /// <summary>
        /// Third slot, for UI operations whose callback gets only an Action&lt;string&gt; and
        /// returns the screen to navigate to.
        /// </summary>
        private Func<Func<Action<string>, IScreenToNavigate>, Task> tryExecuteUiOperation;

        /// <summary>
        /// Регистрация обработчика синхронной операции, выполняемой в UI
        /// </summary>
        public IDisposable RegisterTryExecuteUiOperationHandler(Func<Func<Action<string>, IScreenToNavigate>, Task> handler)
        {
            if (handler == null)
                throw new ArgumentNullException(nameof(handler));
            if (tryExecuteUiOperation != null)
                throw new InvalidOperationException();

            MainThreadDispatcher.VerifyAccess();

            tryExecuteUiOperation = handler;

            return Disposable.Create(() =>
            {
                MainThreadDispatcher.VerifyAccess();
                tryExecuteUiOperation = null;
            });
        }

        /// <summary>
        /// Метод, вызывающий обработчик синхронной операции, выполняемой в UI
        /// </summary>
        public Task OnTryExecuteUiOperation(Func<Action<string>, IScreenToNavigate> callback)
        {
            if (callback == null)
                throw new ArgumentNullException(nameof(callback));

            return MainThreadDispatcher.Execute(() =>
            {
                if (tryExecuteUiOperation == null)
                    throw new NotSupportedException("Current screen doesn't support this operation.");

                return tryExecuteUiOperation(callback);
            });
        }
    }
}
