/*
 * Runs the cash server as a Windows service and provides its installer. OnStart builds the generic
 * host, starts a dedicated thread in ThreadEntry, and blocks until that thread sets startedEvent.
 * ThreadEntry initializes the cash server, starts WaitForStop on a pool task and runs a dispatcher
 * loop until WaitForStop shuts that loop down. Three ManualResetEvents link the threads:
 * startedEvent releases OnStart, stopRequestedEvent wakes WaitForStop, and stoppedEvent releases
 * OnStop and the update continuation. An update request from the RMS connection reuses the same
 * stop path and runs the updater between stopping the pollers and shutting down the server.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Configuration.Install;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reactive;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.ServiceProcess;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Threading;

using log4net;

using Microsoft.CodeAnalysis;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;

using Brarovo.CashServer.Configs;
using Brarovo.CashServer.Data;
using Brarovo.CashServer.Extensions;
using Brarovo.CashServer.Helpers;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Core;
using Brarovo.CashServer.Services.Helpers;
using Brarovo.CashServer.Util;
using Brarovo.Common.HarmonyPatcher;
using Brarovo.Data;
using Brarovo.Deployment;
using Brarovo.Deployment.Update;
using IxteMex;
using IxteMex.Common;
using IxteMex.Common.Core;
using Brarovo.Framework.Common.Currency;
using IxteMex.Controllers.Core;
using IxteMex.Localization.Resources;
using IxteMex.Main;
using IxteMex.Model;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.DependencyInjection;
using Brarovo.Framework.Common.Helpers;
using Brarovo.Framework.Common.Log;
using FrontConfigFilePaths = Brarovo.CashServer.Util.FrontConfigFilePaths;
using FrontCorporatedProperties = Brarovo.CashServer.Data.FrontCorporatedProperties;

#pragma warning disable RCS1110 // Declare type inside namespace

namespace Brarovo.CashServer.Service
{
    static class Program
    {
        static void Main()
        {   
            // ServiceBase.Run blocks on this thread until the service control manager stops the
            // service.
            ServiceBase.Run(new ServiceBase[] { new Brarovo.CashServer.Service.Service() });
        }
    }

    /// <summary>
    /// Represents Windows NT service which hosts velvoBex controller.
    /// </summary>
    public sealed class Service : ServiceBase
    {
        /// <summary>
        /// Resolved from the container on every access rather than cached.
        /// </summary>
        private static IMainThreadDispatcher MainThreadDispatcher => DiHelper.Container.Resolve<IMainThreadDispatcher>();

        /// <summary>
        /// Handlers run inside WaitForStop after polling stops and before cashServer.Shutdown.
        /// OnConnectionStatusChanged attaches the update handler here.
        /// </summary>
        private event EventHandler AfterServerStop;

        /// <summary>
        /// Set by ThreadEntry once initialization has passed the free-space check, which lets
        /// OnStart return.
        /// </summary>
        private readonly ManualResetEvent startedEvent = new ManualResetEvent(false);
        /// <summary>
        /// Set by OnStop, by an update request, or when the host reports ApplicationStopping.
        /// WaitForStop blocks on it.
        /// </summary>
        private readonly ManualResetEvent stopRequestedEvent = new ManualResetEvent(false);
        /// <summary>
        /// Set as the last step of WaitForStop. OnStop and the update continuation wait on it.
        /// </summary>
        private readonly ManualResetEvent stoppedEvent = new ManualResetEvent(false);
        /// <summary>
        /// Cancelled both by OnStop and by WaitForStop, so a cash server startup that is still in
        /// progress is told to abandon.
        /// </summary>
        private readonly CancellationTokenSource cashServerStartUpCancel = new CancellationTokenSource();
        /// <summary>
        /// Holds the event and observable subscriptions made in ThreadEntry. It is disposed in
        /// WaitForStop so that no update can be triggered during shutdown.
        /// </summary>
        private readonly CompositeDisposable subscriptions = new CompositeDisposable();

        private static readonly LogWrapper LogWrapper = new LogWrapper(typeof(Service));
        /// <summary>
        /// Total time WaitForPendingOperation keeps waiting before it fails the service.
        /// </summary>
        private static readonly TimeSpan PendingOperationTimeout = TimeSpan.FromMinutes(2);
        /// <summary>
        /// Length of each single wait. After each unsignalled wait, more time is requested from the
        /// service control manager.
        /// </summary>
        private static readonly TimeSpan PendingOperationRequestTimeout = TimeSpan.FromSeconds(10);
        private static readonly TimeSpan PendingOperationAdditionalTime = TimeSpan.FromSeconds(100);

        private IHost host;
        private ICashServer cashServer;
        private Thread cashServerThread;
        /// <summary>
        /// Set once an update is requested. The startup-failure path and StopAsync then skip
        /// calling Stop, because the update continuation calls Stop itself after stoppedEvent.
        /// </summary>
        private bool updateScheduled;
        private IContainer components;

        #region Constructors

        public Service()
        {
            InitializeComponent();
        }
        #endregion

        #region General service operations

        /// <summary>
        /// Fails service operation, stops velvoBex. Should be called if unexpected error occured.
        /// </summary>
        private void FailService(int exitCode = 1)
        {
            // The process exit code is this value, because Environment.Exit receives ExitCode
            // below.
            ExitCode = exitCode;

            // Stop the server
            host.StopAsync().GetAwaiter().GetResult();

            // Shutdown dispatcher thread of the service
            Dispatcher.CurrentDispatcher.InvokeShutdown();

            // Shutdown process
            Environment.Exit(ExitCode);
        }

        /// <summary>
        /// Wait for service operation to complete.
        /// </summary>
        /// <param name="operationCompletedEvent">Event that nofifies when operation is completed</param>
        private void WaitForPendingOperation(WaitHandle operationCompletedEvent)
        {
            // Each iteration waits 10 s and then asks for 100 s more. The loop runs while elapsed
            // time is at most 2 min. If the event never fires, about 13 waits pass, starting at
            // roughly 0, 10, … 120 s, before FailService ends the process with exit code 1.
            DateTime startTime = DateTime.Now;
            bool operationCompleted = false;
            while (!operationCompleted && DateTime.Now.Subtract(startTime) <= PendingOperationTimeout)
            {
                operationCompleted = operationCompletedEvent.WaitOne(PendingOperationRequestTimeout);
                if (!operationCompleted)
                {
                    // Logging is guarded because this can run before OnStart has configured
                    // log4net.
                    if (LogFactory.Instance.Configured)
                    {
                        Log.DebugFormat("Request addition time for operation '{0}'", startTime);
                    }
                    RequestAdditionalTime((int)PendingOperationAdditionalTime.TotalMilliseconds);
                }
            }

            if (!operationCompleted)
            {
                if (LogFactory.Instance.Configured)
                {
                    Log.DebugFormat("Can not complete operation '{0}'", startTime);
                }
                FailService();
            }
        }

        #endregion

        #region Thread running user interface

        private static ILog Log => LogWrapper.Log;

        private void OnConnectionStatusChanged(ConnectionResult result, Action<string> fireMessage)
        {
            // Only an update request is handled, and only the first one, because updateScheduled
            // stays true afterwards.
            if (result != ConnectionResult.UpdateServiceRequested)
            {
                return;
            }
            if (updateScheduled)
            {
                return;
            }
            if (fireMessage == null)
            {
                throw new ArgumentNullException(nameof(fireMessage));
            }
            // The flag is set before stopRequestedEvent so that the startup-failure path and
            // StopAsync see it.
            updateScheduled = true;
            fireMessage(UpdateProgressLocalResources.UpdateVersionMessage);
            // This handler runs on the WaitForStop thread and blocks it until the update finishes.
            // The continuation waits for the rest of WaitForStop to complete before it calls Stop.
            // Exceptions from the update are caught and logged by WaitForStop.
            AfterServerStop += (sender, args) =>
            {
                var task = UpdateAsync(fireMessage);
                task.ContinueWith(_ =>
                {
                    stoppedEvent.WaitOne();
                    Stop();
                });
                task.GetAwaiter().GetResult();
            };
            // Starts the normal shutdown sequence in WaitForStop. That sequence then runs the
            // handler attached above.
            stopRequestedEvent.Set();
        }

        private void OnMainCashConnectionStatusChanged(object sender, MainCashConnectionStatusChangedEventArgs e) =>
            ServiceFactory.Instance.ApiExtensions.Notifications.NotifyConnectionToMainTerminalChanged(e.IsConnected);

        /// <summary>
        /// Runs update service asynchronously.
        /// </summary>
        private async Task UpdateAsync(Action<string> fireMessage)
        {
            Log.Info("Starting update procedure");
            // Formats the message, logs it as a warning and forwards it to the client callback.
            void Message(string format, params object[] args)
            {
                var message = string.Format(format, args);
                Log.Warn(message);
                fireMessage(message);
            };

            const int retryLimit = 3;
            var updateWaitTimeout = TimeSpan.FromMinutes(1.0);

            if (InstallerHelper.IsSystemRebootPending)
            {
                Message(CommonUILocalResources.SystemPendingRestartMessage);
                return;
            }

            // A true result means the wait condition was still true after every retry, so the
            // update is abandoned. With retryLimit 3 and a 1-minute delay, this takes at most
            // about 3 minutes.
            if (await EnsureConditionMetAsync(
                () => !Updater.IsAutoUpdatePossible(),
                // Possibly blocking UpdateService process is still terminating
                retry => Message(CommonUILocalResources.UpdateServiceIsStoppedMessageFormat, retry, retryLimit),
                count: retryLimit,
                delay: updateWaitTimeout))
            {
                return;
            }

            var updater = new Updater(RmsComponentType.CashServer);
            // The client is notified about every 25 points of progress. For example, 0% is above
            // -1, so a message is sent and the border becomes 24. Then 10% is skipped. Then 30% is
            // above 24, so a message is sent and the border becomes 49.
            int progressBorder = -1;
            updater.UpdaterStatusChanged += (e, args) =>
            {
                Log.Debug($"Update status is changed to: {args.UpdaterStatus}");
                if (args.UpdaterStatus == UpdaterStatusType.Error)
                {
                    Log.Error("Update error.", updater.InternalError);
                }
            };
            updater.UpdaterProgressChanged += (e, args) =>
            {
                if (args.ProgressInfo.PercentageCompleted <= progressBorder)
                {
                    return;
                }
                progressBorder += 25;
                fireMessage(string.Format(UpdateProgressLocalResources.UpdateDownloadProgressMessage, args.ProgressInfo.PercentageCompleted));
            };
            await updater.UpdateAsync(new DeploymentUpdateContext(ServiceFactory.Instance.Config.CashServerConfig.ServerUrl, ServiceFactory.Instance.Config.CashServerConfig.DeploymentUpdate));
        }

        /// <summary>
        /// Invokes continuously delegate <paramref name="retryCondition"/>, if result is true, call <paramref name="retryAction"/> with current retryCount and wait <paramref name="delay"/>
        /// Up to maximum parameter <paramref name="count"/>.
        /// </summary>
        internal static async Task<bool> EnsureConditionMetAsync(Func<bool> retryCondition, Action<int> retryAction, int count, TimeSpan delay)
        {
            // Example with count 3 and a condition that stays true: retry actions 1, 2 and 3 run,
            // each followed by a delay. On the fourth check, 3 < 3 fails, so the result is true.
            // If the condition turns false at any check, the loop ends at once and the result is
            // false.
            var retry = 0;
            bool conditionMet;
            while ((conditionMet = retryCondition()) && retry++ < count)
            {
                retryAction(retry);
                await Task.Delay(delay);
            }
            return conditionMet;
        }

        /// <summary>
        /// Thread to run velvoBex controller.
        /// </summary>
        /// <param name="state">Start-up arguments of the service.</param>
        private void ThreadEntry(object state)
        {
            try
            {
                Log.Info("Front.Net starting in service mode...");

                CultureHelper.UpdateCulture(CultureInfo.CurrentCulture);

                // The state is the args array that OnStart passes to Thread.Start.
                var top = (string[]) state;
                if (top.Contains("-ResetTerminalSynchronization"))
                {
                    FileSystemUtils.DeleteEntitiesStorage(Log);
                }

                cashServer = ServiceFactory.Instance.CashServer;

                cashServer.Init();

                CurrencyHelper.SetCurrencyProviderResolver(() => FrontCorporatedProperties.Instance);

                var messenger = new CashServerRemotingWrapper();
                // Registers the wrapper as the IPC endpoint for ICashServerService. WaitForStop
                // unregisters it.
                RemotingHelper.RegisterSingletonObjectForUsingThroughIpc<ICashServerService>(messenger);

                // When disk space is short, this ends the process through FailService(0), before
                // startedEvent is set.
                CheckFreeSpace(ServiceFactory.Instance.Config.CashServerConfig.MinimumFreeDiskSpaceError,
                    m => messenger.FireNotificationWithAttempts(m));

                startedEvent.Set();

                // Dispatcher.CurrentDispatcher is this thread's dispatcher. WaitForStop shuts it
                // down, which ends Dispatcher.Run below.
                Task.Factory.StartNew(WaitForStop, Dispatcher.CurrentDispatcher);

                ServiceFactory.Instance.Config.RunInServiceMode = true;

                ServiceFactory.Instance.MainCash.OnMainCashConnectionStatusChanged += OnMainCashConnectionStatusChanged;
                subscriptions.Add(
                    Disposable.Create(() =>
                        ServiceFactory.Instance.MainCash.OnMainCashConnectionStatusChanged -=
                            OnMainCashConnectionStatusChanged));

                subscriptions.Add(
                    ServiceFactory.Instance.RmsConnection.CurrentState
                        .Subscribe(x =>
                            OnConnectionStatusChanged(x.Item2, s => messenger.FireNotification(s))));

                // Startup runs only if the terminal is registered. If the startup task faults, the
                // NotOnFaulted continuation is cancelled and GetResult throws
                // TaskCanceledException. The catch for OperationCanceledException below handles
                // that exception. A false result leads to Stop unless an update has been
                // scheduled.
                Task.Run(() => cashServer.CheckTerminalRegistered().GetAwaiter().GetResult() &&
                                cashServer.StartUp(cashServerStartUpCancel.Token))
                    .ExecuteWithMessagePumping(MainThreadDispatcher)
                    .ContinueWith(task =>
                    {
                        if (task.Result)
                        {
                            return;
                        }

                        Console.WriteLine("CashServer failed to start. Stopping application.");
                        if (!updateScheduled)
                        {
                            Stop();
                        }
                    }, TaskContinuationOptions.NotOnFaulted)
                    .GetAwaiter()
                    .GetResult();

                ModelFactoryBase.Instance.EnsurePrimaryModelsCreated();

                var plugins = ServiceFactory.Instance.Plugins;
                plugins.NotifyModelsCreated();

                Controller.Controllers.CreateBackgroundDeliveryControllers(true);

                Ticker.Instance.Start();

                ClrHelper.FlushMemory();

                // Dispatcher.Run blocks until WaitForStop calls InvokeShutdown. The using block
                // then disposes the host.
                using (host)
                {
                    Log.Debug("Service main thread started.");
                    host.Start();
                    // A host-initiated shutdown is routed into the same stop sequence as a service
                    // stop.
                    host.Services.GetRequiredService<IHostApplicationLifetime>().ApplicationStopping
                        .Register(() => stopRequestedEvent.Set());
                    Dispatcher.Run();
                }

                // Reached only when the dispatcher loop ends normally, not through either catch.
                CashServerInfoHelper.SetLastShutdownIsCorrect();

                Log.Debug("Service main thread complete.");
            }
            catch (OperationCanceledException e)
            {
                Log.Debug("Service canceled", e);
                // Stops the service in the background unless an update already owns the stop.
                StopAsync();
            }
            catch (ThreadAbortException)
            {
                // The runtime raises ThreadAbortException again after this catch block ends.
                if (LogFactory.Instance.Configured)
                {
                    Log.Debug("Thread aborted");
                }
            }
        }

        /// <summary>
        /// Check free space on logs drive. Service emergency shutdown.
        /// </summary>
        private void CheckFreeSpace(long threshold, Action<string> isExceededAction)
        {
            try
            {
                // Failures while reading the drive are only logged at debug level, and the service
                // keeps running.
                var (isExceeded, availableSpace) = DriveThresholdHelper.IsThresholdExceeded(HomePathHelper.HomePath[0], threshold);
                if (isExceeded)
                {
                    Log.Warn(
                        $"Minimal disk space threshold exceeded! Currently available: {availableSpace} MB, error threshold is: {threshold} MB. Prepare for shutdown...");
                    isExceededAction?.Invoke(CommonUILocalResources.FreeSpaceError);
                    // Exit code 0 is used for this shutdown, unlike the default of 1.
                    FailService(0);
                }
            }
            catch (Exception e)
            {
                Log.Debug("Unhandled exception occurred while checking free space on drive", e);
            }
        }

        /// <summary>
        /// async void, so the caller in ThreadEntry does not wait for Stop.
        /// </summary>
        private async void StopAsync()
        {
            if (updateScheduled)
            {
                return;
            }
            await Task.Run(() => Stop());
        }

        private void WaitForStop(object dispatcher)
        {
            // The steps below run in order. Polling and timers stop first, then update handlers
            // run, then the server shuts down and IPC is unregistered. The host stops next, and
            // finally the dispatcher loop ends.
            stopRequestedEvent.WaitOne();
            cashServerStartUpCancel.Cancel();

            ((IDisposable)ServiceFactory.Instance.Plugins).Dispose();

            // Очищаем подписки
            subscriptions.Dispose();

            // Stop UI timer
            Ticker.Instance.Stop();

            ServiceFactory.Instance.CashRegister.StopPoll();

            try
            {
                // Handler exceptions are swallowed so that shutdown continues.
                AfterServerStop?.Invoke(this, EventArgs.Empty);
            }
            catch (Exception e)
            {
                // после остановки сервера могут быть исключения, которые ни на что влиять не должны
                Log.Debug("After-stop handler error", e);
            }

            cashServer.Shutdown();

            RemotingHelper.UnregisterSingletonObject(typeof(ICashServerService));

            host.StopAsync().GetAwaiter().GetResult();

            // Shutdown dispatcher thread of the service
            ((Dispatcher)dispatcher).InvokeShutdown();
            // A no-op after the shutdown; InvokeShutdown ends the loop without it too.
            ((Dispatcher)dispatcher).BeginInvoke(DispatcherPriority.Send, new Action(() => { }));

            // Releases OnStop's WaitForPendingOperation and the update continuation.
            stoppedEvent.Set();
        }
        #endregion

        #region ServiceBase methods

        /// <summary>
        /// Starts the service.
        /// </summary>
        /// <param name="args">List of start-up arguments</param>
        protected override void OnStart(string[] args)
        {
            if (args != null)
            {
                // This makes the new process wait for an earlier instance to exit before the
                // single-instance check below.
                if (args.Contains("-WaitPreviousInstanceShutdown"))
                {
                    SingleInstance.Wait("velvoBexInstance");
                }
            }

            // Check for single instance running
            if (!SingleInstance.IsFirstInstance("velvoBexInstance"))
            {
                throw new BrarovoException("Only one instance may be run.");
            }

            // AutoLog makes ServiceBase write start and stop entries to the Windows event log.
            AutoLog = true;

            RedirectingTraceListner.WithDeferredOutputToLog(
                () =>
                {
                    HarmonyPatcher.DoPatchingForCultureCalendar();
                    Trace.TraceInformation("Gregorian calendar patch initialized.");

                    HomePathHelper.InitOverridedHomePath(true);
                    var preloaded = ConfigUtils.PreloadConfig(LogWrapper).Item1;
                    // If the preloaded config is missing, both experimental APIs stay disabled.
                    var enableExperimentalInternalApi = preloaded?.EnableExperimentalInternalApi ?? false;
                    var enableExperimentalExternalApi = preloaded?.EnableExperimentalExternalApi ?? false;
                    var ihostBulder = Microsoft.Extensions.Hosting.Host.CreateDefaultBuilder();
                    ConfigureHost(ihostBulder, enableExperimentalInternalApi);
                    if (enableExperimentalInternalApi || enableExperimentalExternalApi)
                    {
                        if (preloaded != null && preloaded.EnableExperimentalInternalApi)
                        {
                            Trace.TraceInformation("Starting with experimental internal API.");
                            ihostBulder.InitInternalEndpoint();
                        }
                        if (preloaded != null && preloaded.EnableExperimentalExternalApi)
                        {
                            Trace.TraceInformation("Starting with experimental external API.");
                        }
                    }
                    host = ihostBulder.Build();
                    // The host's service provider is exposed through
                    // RuntimeProxyContainer.Services, so it must be set before the cash server
                    // thread starts.
                    RuntimeProxyContainer.Services = host.Services;
                    // Logging is configured last in this block; code above it runs before logging
                    // is configured.
                    LogFactory.Instance.ConfigureFromConfig(FrontConfigFilePaths.Log, HomePathHelper.LogsPath);
                },
                () => Log);

            // Catch unhandled exceptions
            AppDomain.CurrentDomain.UnhandledException +=
                (UnhandledExceptionEventHandler) LogUnhandledException;

            // OnStart blocks until ThreadEntry sets startedEvent. It fails the service if that
            // takes longer than 2 minutes.
            cashServerThread = new Thread(ThreadEntry);
            cashServerThread.Start(args);
            WaitForPendingOperation(startedEvent);
        }

        internal static void ConfigureHost(IHostBuilder host, bool enableExperimentalInternalApi)
        {
            host.ConfigureBrarovoHost(enableExperimentalInternalApi, null);
            host.ConfigureServices(services =>
            {
                services.RegisterMainUi(false);
                // Supplies the IMainThreadDispatcher that ThreadEntry uses to pump messages during
                // cash server startup.
                services.AddSingleton<IMainThreadDispatcher, UiDispatcher>();
            });
        }

        /// <summary>
        /// Stops the service.
        /// </summary>
        protected override void OnStop()
        {
            // There is nothing to stop if the cash server thread never started or has already
            // ended.
            if (cashServerThread == null || !cashServerThread.IsAlive)
            {
                return;
            }
            
            cashServerStartUpCancel.Cancel();
            stopRequestedEvent.Set();
            // Requests extra time from the service control manager while WaitForStop runs, for up
            // to 2 minutes.
            WaitForPendingOperation(stoppedEvent);

            // Removal works with a new delegate because delegates compare equal by method and
            // target.
            AppDomain.CurrentDomain.UnhandledException -=
                (UnhandledExceptionEventHandler) LogUnhandledException;
        }

        private static void LogUnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            Log.Fatal("Unhandled exception", e.ExceptionObject as Exception);
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The name must match svcInstaller.ServiceName in ServiceInstaller.
        /// </summary>
        private void InitializeComponent()
        {
            ServiceName = "Brarovo.CashServer.Service";
        }
        #endregion
    }

    [RunInstaller(true)]
    public class ServiceInstaller : Installer
    {
        private IContainer components;
        private ServiceProcessInstaller svcProcessInstaller;
        private System.ServiceProcess.ServiceInstaller svcInstaller;

        public ServiceInstaller()
        {
            this.InitializeComponent();

            // These values replace the Description and DisplayName set in InitializeComponent.
            this.svcInstaller.Description = @"velvoBex.Net";
            this.svcInstaller.DisplayName = @"braratro CashServer";
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The service is installed to run as LocalSystem and to start automatically.
        /// </summary>
        private void InitializeComponent()
        {
            this.svcProcessInstaller = new ServiceProcessInstaller();
            this.svcInstaller = new System.ServiceProcess.ServiceInstaller();
            // 
            // svcProcessInstaller
            // 
            this.svcProcessInstaller.Account = ServiceAccount.LocalSystem;
            this.svcProcessInstaller.Password = null;
            this.svcProcessInstaller.Username = null;
            // 
            // svcInstaller
            // 
            this.svcInstaller.Description = @"Сервис BrandInfo.PosApp.Net";
            this.svcInstaller.DisplayName = @"BrandInfo.Brand CashServer";
            this.svcInstaller.ServiceName = @"Brarovo.CashServer.Service";
            this.svcInstaller.StartType = ServiceStartMode.Automatic;
            // 
            // ServiceInstaller
            // 
            this.Installers.AddRange(new Installer[] {
            this.svcProcessInstaller,
            this.svcInstaller});
        }
    }
}
