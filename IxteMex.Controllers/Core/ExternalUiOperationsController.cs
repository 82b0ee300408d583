/*
 * Registers a handler for externally requested UI operations. Each operation runs under a progress
 * bar, and the app then navigates to the screen the operation returns. While a suspension is
 * active, new requests are not run but queued with a TaskCompletionSource. When every suspension
 * handle has been disposed, the queue is drained in order. Suspensions are one shared ref-counted
 * disposable, and each immediate run holds one too. All suspension work checks that it runs on the
 * UI dispatcher thread.
 */
using System;
using JetBrains.Annotations;
using System.Collections.Generic;
using System.Linq;
using System.Reactive;
using System.Reactive.Disposables;
using System.Threading.Tasks;

using Brarovo.CashServer.Services.Api;
using IxteMex.Localization.Resources;
using Brarovo.Framework.Common;
using JetBrains.Annotations;

namespace IxteMex.Controllers.Core
{
    public sealed class ExternalUiOperationsController : Controller
    {
        private RefCountDisposable externalUiOperationSuspension;

        [CanBeNull]
        private Queue<(Func<Action<string>, IScreenToNavigate> callback, TaskCompletionSource<Unit> taskCompletionSource)> delayedExternalUiOperationCalls;

        /// <summary>
        /// A null suspension, or one already disposed, counts as not suspended.
        /// </summary>
        private bool ExternalUiOperationSuspended => externalUiOperationSuspension?.IsDisposed == false;

        internal ExternalUiOperationsController()
        {
            AddDisposable(Services.ApiExtensions.ScreenHandlers.RegisterTryExecuteUiOperationHandler(TryExternalUiOperation));
        }

        private Task TryExternalUiOperation(Func<Action<string>, IScreenToNavigate> callback)
        {
            if (Disposed)
                throw new ObjectDisposedException(nameof(ExternalUiOperationsController));
            // The returned task completes when the queued operation later runs, faults if it
            // throws, or is canceled.
            if (ExternalUiOperationSuspended)
            {
                delayedExternalUiOperationCalls = delayedExternalUiOperationCalls ?? new Queue<(Func<Action<string>, IScreenToNavigate> callback, TaskCompletionSource<Unit> taskCompletionSource)>();
                var task = new TaskCompletionSource<Unit>();
                delayedExternalUiOperationCalls.Enqueue((callback, task));
                return task.Task;
            }
            // Holding a suspension during the run makes requests raised from inside the callback
            // queue up instead of running nested.
            using (SuspendExternalUiOperation())
            {
                var result = ViewManager.ExecuteWithProgressBar(callback, AdditionalOperationsLocalResources.PerformPluginAction);
                ViewManager.TryNavigateTo(result);
                return null;
            }
        }

        [NotNull]
        public IDisposable SuspendExternalUiOperation()
        {
            // Suspending itself does nothing extra, and ending the suspension drains the queue.
            return SuspendBackgroundChanges(ref externalUiOperationSuspension, () => { }, CallDelayedExternalUiOperationCallbacks);
        }

        private void CallDelayedExternalUiOperationCallbacks()
        {
            UiDispatcher.VerifyAccess();
            var delayedExtenalUiOperations = delayedExternalUiOperationCalls;
            if (delayedExtenalUiOperations == null || !delayedExtenalUiOperations.Any()) return;
            // This is reached while still suspended, for example from DisposeCore, and in that
            // case the queued tasks are canceled rather than run.
            if (ExternalUiOperationSuspended)
            {
                while (delayedExtenalUiOperations.Any())
                    delayedExtenalUiOperations.Dequeue().taskCompletionSource.TrySetCanceled();
                return;
            }
            using (SuspendExternalUiOperation())
            {
                // The queue is copied and cleared before running, so operations queued by these
                // callbacks wait until this new suspension ends and are drained then.
                var operations = delayedExtenalUiOperations.ToArray();
                delayedExtenalUiOperations.Clear();
                IScreenToNavigate toNavigate = null;
                foreach (var (callback, taskCompletionSource) in operations)
                {
                    // Only the first returned screen is used. For example, with three queued
                    // operations where the first returns null and the second returns a screen, the
                    // third is canceled and the app navigates to the second's screen.
                    if (toNavigate != null)
                    {
                        taskCompletionSource.TrySetCanceled();
                        continue;
                    }
                    try
                    {
                        toNavigate = ViewManager.ExecuteWithProgressBar(callback, AdditionalOperationsLocalResources.PerformPluginAction);
                        taskCompletionSource.SetResult(Unit.Default);
                    }
                    catch (Exception e)
                    {
                        taskCompletionSource.SetException(e);
                    }
                }
                // Navigation happens once, after all callbacks, and may receive null if no
                // operation returned a screen.
                ViewManager.TryNavigateTo(toNavigate);
            }
        }

        [NotNull]
        private IDisposable SuspendBackgroundChanges(ref RefCountDisposable suspension, Action onSuspend = null, Action onResume = null)
        {
            UiDispatcher.VerifyAccess();
            onSuspend?.Invoke();
            // An active suspension is shared by handing out a dependent handle. Otherwise a new
            // one is created, and the RefCountDisposable itself is returned as the primary handle.
            if (suspension != null && !suspension.IsDisposed)
                return suspension.GetDisposable();
            return (suspension = new RefCountDisposable(Disposable.Create(() =>
            {
                UiDispatcher.VerifyAccess();
                // Resume work is skipped once the controller is disposed.
                if (!Disposed)
                {
                    onResume?.Invoke();
                }
            }), true));
        }
        
        protected override void DisposeCore()
        {
            CallDelayedExternalUiOperationCallbacks();
            base.DisposeCore();
        }
    }
}
