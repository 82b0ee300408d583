/*
 * Keeps the server informed of this terminal's upgrade state through a small state machine:
 * WaitingForChanges, then Calculating, then Sending, then WaitingForChanges again, with a detour
 * through WaitingForConnection when the connection is down or a send fails. Several triggers are
 * merged into one rate-limited stream, and each trigger starts a calculation only while the
 * machine is idle. Every transition runs under syncObj, and the work that can take a long time is
 * awaited outside the lock. Dispose cancels disposeSource, which every continuation checks before
 * touching state, and then waits for whichever task is in flight.
 */
using System;
using System.Linq;
using System.Reactive;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Reactive.Threading.Tasks;
using System.Threading;
using System.Threading.Tasks;
using log4net;
using Brarovo.CashServer.Data.Upgrade;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Core;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.CashServer.Services.Upgrade;
using Brarovo.Data;
using Brarovo.Data.V3;
using Brarovo.Framework.Common;
using ICafeSession = Brarovo.CashServer.Services.Data.ICafeSession;

namespace Brarovo.CashServer.Services.Upgrade
{
    internal sealed class FrontUpgradeStatusNotifier : IDisposable
    {
        private enum State
        {
            Calculating,
            Sending,
            WaitingForConnection,
            WaitingForChanges,
        }

        private static readonly ILog Log = LogFactory.Instance.GetLogger<FrontUpgradeStatusNotifier>();
        private static readonly TimeSpan UpgradeStateSendingTimeout = TimeSpan.FromSeconds(10);
        /// <summary>
        /// Rate limit passed to ThrottleFirst on the merged trigger stream in the constructor.
        /// </summary>
        private static readonly TimeSpan MinIntervalBetweenUpdates = TimeSpan.FromSeconds(10);
        /// <summary>
        /// Period of the Interval trigger, so a recalculation is attempted at least this often even
        /// when nothing else fires.
        /// </summary>
        private static readonly TimeSpan MaxIntervalBetweenUpdates = TimeSpan.FromMinutes(10);
        /// <summary>
        /// Quiet period the queue's emptiness flag must hold before it counts as a change.
        /// </summary>
        private static readonly TimeSpan ExpectedUploadQueueSendingDuration = TimeSpan.FromSeconds(10);

        private readonly object syncObj = new object();
        private readonly Subject<Unit> updateSignal = new Subject<Unit>();
        private readonly FrontUpgradeStatusChecker frontStatusChecker;
        private readonly ServerUpgradeSettingsContainer settingsContainer;
        private readonly IDisposable updateSubscription;
        private readonly CancellationTokenSource disposeSource = new CancellationTokenSource();
        /// <summary>
        /// Holds the most recently started calculation, send or connection wait, so Dispose can
        /// wait for it.
        /// </summary>
        private Task currentTask;
        private State state = State.WaitingForChanges;
        /// <summary>
        /// Starts true so the first Invalidate before any calculation is a no-op; Calculate clears
        /// it and Invalidate sets it again.
        /// </summary>
        private bool hasChanges = true;
        /// <summary>
        /// Result waiting to be sent; it is null once the send succeeds or after Invalidate.
        /// </summary>
        private TerminalUpgradeState upgradeState;

        public FrontUpgradeStatusNotifier(ServerUpgradeSettingsContainer settingsContainer, InstallerDownloader installerDownloader)
        {
            if (settingsContainer == null)
            {
                throw new ArgumentNullException(nameof(settingsContainer));
            }

            if (installerDownloader == null)
            {
                throw new ArgumentNullException(nameof(installerDownloader));
            }

            this.settingsContainer = settingsContainer;
            this.frontStatusChecker = new FrontUpgradeStatusChecker(installerDownloader);

            // Fires when a session on a local cash register is created or updated.
            var processingPersonObservable = Services.FrontEntities.GetObserverableFor<ICafeSession>()
                .Where(e => e.EventType.In(EntityEventType.Created, EntityEventType.Updated))
                .Where(e => e.Entity.CashRegister.IsLocal())
                .Select(_ => Unit.Default);

            // Emptiness flag is deduplicated, debounced and deduplicated again. If the queue goes
            // from empty to busy and back to empty within 10 seconds, Throttle emits only the
            // final true, and the second DistinctUntilChanged drops it because the last value
            // passed on was already true.
            var uploadQueueSizeObservable = Services.CashServer.UpdateTasksQueueManager.Changes
                .Select(_ => Services.CashServer.UpdateTasksQueueManager.IsEmpty)
                .DistinctUntilChanged()
                .Throttle(ExpectedUploadQueueSendingDuration)
                .DistinctUntilChanged()
                .Select(_ => Unit.Default);

            this.updateSubscription = Observable.Merge(
                    Observable.Interval(MaxIntervalBetweenUpdates).Select(_ => Unit.Default),
                    updateSignal,
                    processingPersonObservable,
                    uploadQueueSizeObservable,
                    installerDownloader.DownloadStatusChangedSignal)
                .ThrottleFirst(MinIntervalBetweenUpdates)
                .Subscribe(_ =>
                {
                    // Triggers that arrive during Calculating, Sending or WaitingForConnection are
                    // ignored here. Pending changes are then noticed through hasChanges once the
                    // connection wait ends.
                    lock (syncObj)
                    {
                        if (disposeSource.IsCancellationRequested)
                        {
                            return;
                        }

                        if (state == State.WaitingForChanges)
                        {
                            Calculate();
                        }
                    }
                });
            updateSignal.OnNext(Unit.Default); //Send initial state after start-up
        }

        public void Dispose()
        {
            // Holding the lock while shutting down means no continuation can change state until
            // disposal completes.
            lock (syncObj)
            {
                if (disposeSource.IsCancellationRequested)
                {
                    return;
                }

                Log.Debug("Disposing front upgrade status notifier...");

                updateSignal.OnCompleted();
                updateSignal.Dispose();
                updateSubscription.Dispose();
                disposeSource.Cancel();

                // Cancellation is expected from the connection wait, whose task is tied to
                // disposeSource.Token; any other failure is logged and rethrown.
                if (currentTask != null && !currentTask.IsCompleted)
                {
                    Log.Debug("Waiting for current task completion...");
                    try
                    {
                        currentTask.Wait();
                    }
                    catch (AggregateException ex)
                    {
                        if (!(RemoteServiceBase.GetSingleInnerExceptionOrThrow(ex, Log) is TaskCanceledException))
                        {
                            Log.Error("Unexpected exception in the awaited task", ex);
                            throw;
                        }
                    }
                }

                disposeSource.Dispose();
                Log.Debug("Disposed front upgrade status notifier");
            }
        }

        /// <summary>
        /// Marks the last result as stale. If the notifier is idle, the signal starts a
        /// recalculation; if a send is waiting for the connection, the reconnect path sees
        /// hasChanges and recalculates instead of sending old data.
        /// </summary>
        public void Invalidate()
        {
            lock (syncObj)
            {
                if (disposeSource.IsCancellationRequested)
                {
                    return;
                }

                if (hasChanges)
                {
                    return;
                }

                Log.Debug("Invalidating calculated upgrade state");
                hasChanges = true;
                upgradeState = null;
                updateSignal.OnNext(Unit.Default);
            }
        }

        /// <summary>
        /// Async void, so it runs synchronously up to the first await. Callers already hold
        /// syncObj, and Monitor locks are reentrant, so the nested lock succeeds.
        /// </summary>
        private async void Calculate()
        {
            // These locals shadow the fields so that the task and result after the await belong to
            // this call and are unaffected by changes made to the fields meanwhile.
            Task<TerminalUpgradeState> currentTask;
            TerminalUpgradeState upgradeState;

            lock (syncObj)
            {
                CheckState(State.WaitingForChanges, State.WaitingForConnection);
                ChangeState(State.Calculating);
                if (disposeSource.IsCancellationRequested)
                {
                    return;
                }

                // Cleared before the calculation starts, so an Invalidate that arrives during the
                // calculation is kept and picked up later.
                hasChanges = false;
                this.currentTask = currentTask = frontStatusChecker.Calculate(settingsContainer.Settings);
            }

            // Awaited outside the lock so that triggers, Invalidate and Dispose are not blocked
            // while the state is computed.
            upgradeState = await currentTask;

            lock (syncObj)
            {
                CheckState(State.Calculating);
                if (disposeSource.IsCancellationRequested)
                {
                    return;
                }

                this.upgradeState = upgradeState;
                Log.InfoFormat("Terminal upgrade state: " + UpgradeStateToString(this.upgradeState));
                // Called while still holding the lock; TrySend moves the machine from Calculating
                // to Sending.
                TrySend();
            }
        }

        /// <summary>
        /// Entered from Calculating after a fresh result, or from WaitingForConnection when the
        /// connection returns and the stored result is still current.
        /// </summary>
        private async void TrySend()
        {
            Task currentTask;

            lock (syncObj)
            {
                if (disposeSource.IsCancellationRequested)
                {
                    return;
                }

                CheckState(State.Calculating, State.WaitingForConnection);
                ChangeState(State.Sending);

                if (this.upgradeState == null)
                {
                    throw new InvalidOperationException("There is no upgrade state to send.");
                }

                // When there is no connection, the send is not attempted; the state goes to
                // WaitingForConnection and upgradeState is kept for the next attempt.
                if (Services.RmsConnection.ConnectionStatus != ConnectionStatus.Connected)
                {
                    WaitForConnection();
                    return;
                }

                this.currentTask = currentTask = ServiceClientFactory.ServerUpgradeService.UpdateTerminalUpgradeState(upgradeState, null, UpgradeStateSendingTimeout);
            }

            try
            {
                await currentTask;
            }
            catch (BrarovoServiceException ex)
            {
#pragma warning disable BRAROVO003 // Catch clause in front code should filter exceptions by type IxteMexException
                lock (syncObj)
                {
                    CheckState(State.Sending);
                    if (disposeSource.IsCancellationRequested)
                    {
                        return;
                    }

                    Log.Debug("Couldn't send terminal upgrade state: " + ex.Message);
                    WaitForConnection();
                    return;
                }
#pragma warning restore BRAROVO003 // Catch clause in front code should filter exceptions by type IxteMexException
            }

            lock (syncObj)
            {
                CheckState(State.Sending);
                if (disposeSource.IsCancellationRequested)
                {
                    return;
                }

                Log.Debug("New terminal upgrade state has been sent to the server.");
                // Clearing the sent result lets WaitForConnection tell a stale or missing state
                // apart from one still waiting to go out.
                this.upgradeState = null;
                ChangeState(State.WaitingForChanges);
            }
        }

        private async void WaitForConnection()
        {
            Task currentTask;
            lock (syncObj)
            {
                if (disposeSource.IsCancellationRequested)
                {
                    return;
                }

                CheckState(State.Sending);
                ChangeState(State.WaitingForConnection);

                // Completes at the first connection-state tuple whose status is Connected.
                // Cancelling disposeSource ends the wait with an OperationCanceledException, which
                // is handled below.
                this.currentTask = currentTask = Services.RmsConnection.CurrentState
                    .FirstOrDefaultAsync(x => x.Item1 == ConnectionStatus.Connected)
                    .ToTask(disposeSource.Token);
                Log.Debug("Waiting for connection to send terminal upgrade state...");
            }

            try
            {
                await currentTask;
            }
            catch (OperationCanceledException)
            {
                return;
            }

            lock (syncObj)
            {
                CheckState(State.WaitingForConnection);
                if (disposeSource.IsCancellationRequested)
                {
                    return;
                }

                if (this.upgradeState == null || hasChanges)
                {
                    //That means that current state is outdated. Recalculate it and send.
                    Calculate();
                    return;
                }

                TrySend();
            }
        }

        /// <summary>
        /// Guards every transition: an unexpected current state throws InvalidOperationException
        /// listing the allowed states, for example "Current state is Sending, but expected
        /// Calculating or WaitingForConnection."
        /// </summary>
        private void CheckState(params State[] expectedStates)
        {
            if (state.NotIn(expectedStates))
            {
                throw new InvalidOperationException($"Current state is {state}, but expected {expectedStates.Select(x => x.ToString()).Join(" or ")}.");
            }
        }

        private void ChangeState(State newState)
        {
            Log.Debug($"Changing state from {state} to {newState}");
            state = newState;
        }

        /// <summary>
        /// Produces the text logged after each calculation, taken from the raw status value.
        /// </summary>
        private static string UpgradeStateToString(TerminalUpgradeState upgradeState)
        {
            if (upgradeState == null)
            {
                throw new ArgumentNullException(nameof(upgradeState));
            }
            return upgradeState.Status._Value;
        }

        /// <summary>
        /// Shortcut to the shared service factory, read again on each access.
        /// </summary>
        private static IServiceFactory Services => ServiceFactory.Instance;
    }
}
