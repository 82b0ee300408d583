/*
 * Runs the cash server as a console process. It parses options, keeps a single instance through a
 * named mutex, builds a generic host, and starts the cash server on a background task while the
 * main thread pumps its dispatcher. The main thread then blocks in the dispatcher loop. Any
 * shutdown trigger sets shutdownEvent: the console control handler, a diagnostics shutdown or
 * restart request, the host stopping, or a cancelled startup. WaitForStop waits on that event,
 * runs ShutdownConsole, ends the main dispatcher loop and then sets stoppedEvent. Event handlers
 * attached during startup are detached through disposables collected in subscriptions.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows.Threading;
using CommandLine;
using log4net;
using Microsoft.Extensions.Hosting;
using Brarovo.CashServer.Configs;
using Brarovo.CashServer.Data;
using Brarovo.CashServer.Extensions;
using Brarovo.CashServer.Helpers;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Core;
using Brarovo.CashServer.Services.Helpers;
using Brarovo.CashServer.Util;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.DependencyInjection;
using Brarovo.Framework.Common.Helpers;
using Brarovo.Framework.Common.Log;
using IxteMex.Common;
using IxteMex.Common.Core;
using IxteMex.Controllers.Core;
using IxteMex.Localization.Resources;
using IxteMex.Main;
using IxteMex.Model;
using Microsoft.Extensions.DependencyInjection;
using Brarovo.Framework.Common.Currency;
using System.Reactive;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Threading.Tasks;
using Brarovo.Data;
using Brarovo.Telemetry;
using ServerState = Brarovo.CashServer.Services.Core.ServerState;
using FrontConfigFilePaths = Brarovo.CashServer.Util.FrontConfigFilePaths;
using FrontCorporatedProperties = Brarovo.CashServer.Data.FrontCorporatedProperties;

namespace Brarovo.CashServer.Console
{
    /// <summary>
    /// Option names are matched as long options, which is why Main first rewrites single-dash
    /// arguments with EnsureDoubleDashes.
    /// </summary>
    internal class CommandLineOptions
    {
        [Option("ResetTerminalSynchronization", Required = false, HelpText = "Removes all under EntitiesStorage directory.")]
        public bool ResetTerminalSynchronization { get; set; }
        [Option("WaitPreviousInstanceShutdown", Required = false, HelpText = "Waits until the previous instance of velvoBex is shut down.")]
        public bool WaitPreviousInstanceShutdown { get; set; }
        [Option("HideWindowOnStart", Required = false, HelpText = "Hides main window of executable program on start.")]
        public bool HideWindowOnStart { get; set; }
    }

    internal static class Program
    {
        private const string ProcessFileName = "Brarovo.CashServer.Console.exe";
        /// <summary>
        /// The same name is used both to wait for a previous instance to exit and to take the
        /// single-instance lock.
        /// </summary>
        private const string MutexName = "velvoBexInstance";
        /// <summary>
        /// Win32 ShowWindow command that minimizes the console window.
        /// </summary>
        private const int SwMinimize = 6;
        /// <summary>
        /// Set by every shutdown trigger, possibly more than once, which is harmless for a
        /// manual-reset event; WaitForStop is the only code that waits on it.
        /// </summary>
        private static readonly ManualResetEvent shutdownEvent = new ManualResetEvent(false);
        /// <summary>
        /// Set at the very end of WaitForStop, after ShutdownConsole has finished; the close
        /// handler and the cancelled-startup path block on it.
        /// </summary>
        private static readonly ManualResetEvent stoppedEvent = new ManualResetEvent(false);
        private static readonly LogWrapper logWrapper = new LogWrapper(typeof(Program));
        private static readonly CompositeDisposable subscriptions = new CompositeDisposable();
        /// <summary>
        /// Passed to StartUp and cancelled first thing in ShutdownConsole, so a shutdown requested
        /// during startup aborts StartUp.
        /// </summary>
        private static readonly CancellationTokenSource cashServerStartUpCancel = new CancellationTokenSource();
        /// <summary>
        /// Keeping the handler delegate in a static field keeps it reachable for as long as native
        /// code holds the callback.
        /// </summary>
        private static event NativeMethods.HandlerRoutine HandlerRoutine;

        private static ICashServer cashServer;
#pragma warning disable IDE0044 // Add readonly modifier
        /// <summary>
        /// Assigned inside the deferred-output lambda in Main, so it cannot be readonly.
        /// </summary>
        private static IHost host;
#pragma warning restore IDE0044 // Add readonly modifier
        private static ILog Log => logWrapper.Log;

        /// <summary>
        /// Resolved on every access; Main uses it only after the host has been built.
        /// </summary>
        private static IMainThreadDispatcher MainThreadDispatcher =>
            DiHelper.Container.Resolve<IMainThreadDispatcher>();

        private static void Main(string[] args)
        {
            System.Console.OutputEncoding = Encoding.UTF8;

            // Предварительно заменить однодефисные аргументы в начале на двойные.
            // Это заменяемое поведение Microsoft.Extensions.CommandLineUtils.CommandLineApplication.
            args = EnsureDoubleDashes(args);
            
            // Value is null when parsing fails or help is requested; the parser has already
            // written the text to the console, and Main just returns.
            CommandLineOptions options = new Parser(with =>
                with.HelpWriter = System.Console.Out).ParseArguments<CommandLineOptions>(args).Value;
            if (options == null)
                return;

            // A terminal reset deletes the entities storage, so the previous instance must be gone
            // first.
            if (options.ResetTerminalSynchronization || options.WaitPreviousInstanceShutdown)
                CrossPlatformSingleInstance.WaitForPreviousInstance(MutexName);

            using (var singleInstance = new CrossPlatformSingleInstance())
            {
                // Another running instance holds the mutex, so this one exits without output.
                if (!singleInstance.TryAcquire(MutexName)) return;
                if (options.HideWindowOnStart)
                    NativeMethods.ShowWindow(NativeMethods.GetConsoleWindow(), SwMinimize);

                HandlerRoutine += OnHandlerRoutine;
                NativeMethods.SetConsoleCtrlHandler(HandlerRoutine, true);
                
                host = null;
                SerializableConfig config = null;
                // Trace output inside this block goes to the log returned by the second delegate,
                // and that log is configured only at the end of the block.
                RedirectingTraceListner.WithDeferredOutputToLog(() =>
                {
                    // Hack: here and throughout the codebase we sometimes call HomePathHelper.Instance.Init,
                    // but only if the app was previously initialized with -overrideHomePath argument, hence this line.
                    HomePathHelper.InitOverridedHomePath(createDataFolder: true);

                    (config, _) = ConfigUtils.PreloadConfig(logWrapper);
                    // Both flags default to false when no config could be preloaded.
                    var enableExperimentalInternalApi =
                        false || (config?.EnableExperimentalInternalApi ?? false);
                    var enableExperimentalExternalApi =
                        false || (config?.EnableExperimentalExternalApi ?? false);

                    IHostBuilder hostBuilder = Host.CreateDefaultBuilder();

                    ConfigureHost(hostBuilder, enableExperimentalInternalApi);

                    // Only the internal flag changes the host; the external flag just produces a
                    // trace message.
                    if (enableExperimentalInternalApi || enableExperimentalExternalApi)
                    {
                        if (config != null && config.EnableExperimentalInternalApi)
                        {
                            System.Diagnostics.Trace.TraceInformation("Starting with experimental internal API.");

                            hostBuilder.InitInternalEndpoint();
                        }

                        if (config != null && config.EnableExperimentalExternalApi)
                        {
                            System.Diagnostics.Trace.TraceInformation("Starting with experimental external API.");
                        }
                    }

                    host = hostBuilder.Build();
                    // Exposes the built host's services to code that resolves them through
                    // RuntimeProxyContainer.
                    RuntimeProxyContainer.Services = host.Services;
                    LogFactory.Instance.ConfigureFromConfig(FrontConfigFilePaths.Log, HomePathHelper.LogsPath);
                }, () => Log);

                // Runs on the main thread, the same thread that later runs Dispatcher.Run.
                MainThreadDispatcher.CaptureMainThreadContext();

                AppDomain.CurrentDomain.UnhandledException += CurrentDomain_UnhandledException;

                Log.Info("Front.Net starting in console mode...");
                CultureHelper.UpdateCulture(CultureInfo.CurrentCulture);
                
                // Runs only after the previous instance has exited and the mutex is held.
                if (options.ResetTerminalSynchronization)
                {
                    FileSystemUtils.DeleteEntitiesStorage(Log);
                }

                cashServer = ServiceFactory.Instance.CashServer;
                cashServer.Init();

                CurrencyHelper.SetCurrencyProviderResolver(() => FrontCorporatedProperties.Instance);

                RemotingHelper.RegisterSingletonObjectForUsingThroughIpc<ICashServerService>(new CashServerRemotingWrapper());

                // May end the process with exit code 0, before the host or the dispatcher loop has
                // started.
                CheckFreeSpace(ServiceFactory.Instance.Config.CashServerConfig.MinimumFreeDiskSpaceError);

                // Dispatcher.CurrentDispatcher is evaluated here on the main thread, so
                // WaitForStop later shuts down the main thread's dispatcher loop.
                Task.Factory.StartNew(WaitForStop, Dispatcher.CurrentDispatcher);
                ServiceFactory.Instance.Config.RunInServiceMode = true;
                ServiceFactory.Instance.Config.HideWindowOnStart = options.HideWindowOnStart;

                ServiceFactory.Instance.Diagnostics.RestartRequired += Diagnostics_RestartRequired;
                ServiceFactory.Instance.Diagnostics.ShutdownRequired += Diagnostics_ShutdownRequired;

                ServiceFactory.Instance.MainCash.OnMainCashConnectionStatusChanged += OnMainCashConnectionStatusChanged;
                ServiceFactory.Instance.CashServer.OnServerStateChanged += CashServer_OnServerStateChanged;
                // Only UpdateServiceRequested prints anything; the RMS subscription is disposed
                // together with the other entries in subscriptions.
                subscriptions.Add(ServiceFactory.Instance.RmsConnection.CurrentState.Subscribe(x =>
                    OnConnectionStatusChanged(x.Item2, System.Console.WriteLine)));

                var startupCancelled = false;
                try
                {
                    // The && short-circuits, so an unregistered terminal yields false without
                    // calling StartUp. The main thread pumps the dispatcher until the task
                    // completes, so work marshalled back to it can run. If the task faults, the
                    // NotOnFaulted continuation is cancelled, GetResult throws
                    // TaskCanceledException, and the catch below treats that as a cancelled
                    // startup.
                    Task.Run(() => cashServer.CheckTerminalRegistered().GetAwaiter().GetResult()
                                   && cashServer.StartUp(cashServerStartUpCancel.Token))
                        .ExecuteWithMessagePumping(MainThreadDispatcher)
                        .ContinueWith(task =>
                        {
                            // A false result comes from a failed registration check or a failed
                            // StartUp.
                            if (task.Result)
                            {
                                return;
                            }

                            System.Console.WriteLine("CashServer failed to start. Stopping application.");
                            host.StopAsync().GetAwaiter().GetResult();
                        }, TaskContinuationOptions.NotOnFaulted).GetAwaiter().GetResult();
                }
                catch (Exception ex) when (ex is OperationCanceledException || ex is AggregateException && ex.InnerException is OperationCanceledException)
                {
                    // Reached when ShutdownConsole cancels the token during StartUp, or when
                    // startup faults as described above.
                    Log.Info("CashServer startup was cancelled.", ex);
                    startupCancelled = true;
                }

                // Setting shutdownEvent makes WaitForStop run ShutdownConsole. Returning early
                // skips the dispatcher loop and SetLastShutdownIsCorrect.
                if (startupCancelled)
                {
                    Log.Info("CashServer startup was cancelled, exiting.");
                    shutdownEvent.Set();
                    // WaitForStop ends by shutting down this thread's dispatcher, so the wait for it
                    // pumps that dispatcher.
                    Task.Run(() => stoppedEvent.WaitOne()).ExecuteWithMessagePumping(MainThreadDispatcher);
                    ServiceFactory.Instance.Plugins.Dispose();
                    subscriptions.Dispose();
                    return;
                }

                // Registers disposables that detach the handlers attached above; ShutdownConsole
                // disposes them.
                InitSubscriptionsDisposable();

                ModelFactoryBase.Instance.EnsurePrimaryModelsCreated();
                ServiceFactory.Instance.Plugins.NotifyModelsCreated();

                Controller.Controllers.CreateBackgroundDeliveryControllers(true);
                Ticker.Instance.Start();
                ClrHelper.FlushMemory();

                System.Console.WriteLine("Ctrl+C for shutdown");

                // Disposes the host after Dispatcher.Run returns.
                using (host)
                {
                    host.Start();

                    // Stopping the host from any source, including ShutdownConsole's own
                    // StopAsync, sets shutdownEvent, so it also starts the console shutdown.
                    host.Services.GetRequiredService<IHostApplicationLifetime>()
                        .ApplicationStopping.Register(() => shutdownEvent.Set());

                    // Blocks the main thread until WaitForStop calls InvokeShutdown on this
                    // dispatcher.
                    Dispatcher.Run();
                }

                // Reached only when the dispatcher loop has ended after a normal start.
                CashServerInfoHelper.SetLastShutdownIsCorrect();
            }
        }

        /// <summary>
        /// Registers the main UI services without a UI factory and binds IMainThreadDispatcher to
        /// UiDispatcher as a singleton.
        /// </summary>
        internal static void ConfigureHost(IHostBuilder hostBuilder, bool enableExperimentalInternalApi)
        {
            hostBuilder.ConfigureBrarovoHost(enableExperimentalInternalApi);

            hostBuilder.ConfigureServices(services =>
            {
                services.RegisterMainUi(registerUiFactory: false);
                services.AddSingleton<IMainThreadDispatcher, UiDispatcher>();
            });
        }

        /// <summary>
        /// Called only from WaitForStop. The token is cancelled first so a StartUp still in
        /// progress stops. Handlers are detached before the cash register poll and the cash server
        /// are stopped, and the host is stopped last.
        /// </summary>
        private static void ShutdownConsole()
        {
            Log.Debug("Shutting down console...");
            System.Console.WriteLine(CommonLocalResources.CashServerStartup_Stopping);

            cashServerStartUpCancel.Cancel();

            ServiceFactory.Instance.Plugins.Dispose();
            Ticker.Instance.Stop();
            subscriptions.Dispose();

            //-------Stop cashes sensor-------
            var cashRegisterController = ServiceFactory.Instance.CashRegister;
            cashRegisterController.StopPoll();

            //---------Unregister--------
            RemotingHelper.UnregisterSingletonObject(typeof(ICashServerService));
            cashServer.Shutdown();

            host.StopAsync().GetAwaiter().GetResult();
        }

        /// <summary>
        /// Blocks a task thread until shutdown is requested, then runs the whole shutdown sequence
        /// off the main thread.
        /// </summary>
        private static void WaitForStop(object dispatcher)
        {
            shutdownEvent.WaitOne();
            ShutdownConsole();
            ((Dispatcher)dispatcher).InvokeShutdown();
            // A no-op after the shutdown; InvokeShutdown ends the loop without it too.
            ((Dispatcher)dispatcher).BeginInvoke(DispatcherPriority.Send, new Action(() => { }));
            // Releases the close handler and the cancelled-startup path, which wait for shutdown
            // to finish.
            stoppedEvent.Set();
        }

        /// <summary>
        /// Each disposable detaches exactly one handler attached in Main, including the console
        /// control handler.
        /// </summary>
        private static void InitSubscriptionsDisposable()
        {
            subscriptions.Add(Disposable.Create(() =>
            {
                AppDomain.CurrentDomain.UnhandledException -= CurrentDomain_UnhandledException;
            }));
            subscriptions.Add(Disposable.Create(() =>
            {
                ServiceFactory.Instance.MainCash.OnMainCashConnectionStatusChanged -= OnMainCashConnectionStatusChanged;
            }));

            subscriptions.Add(Disposable.Create(() =>
            {
                ServiceFactory.Instance.CashServer.OnServerStateChanged -= CashServer_OnServerStateChanged;
            }));

            subscriptions.Add(Disposable.Create(() =>
            {
                ServiceFactory.Instance.Diagnostics.RestartRequired -= Diagnostics_RestartRequired;
            }));

            subscriptions.Add(Disposable.Create(() =>
            {
                ServiceFactory.Instance.Diagnostics.ShutdownRequired -= Diagnostics_ShutdownRequired;
            }));

            subscriptions.Add(Disposable.Create(() =>
            {
                HandlerRoutine -= OnHandlerRoutine;
            }));
        }

        /// <summary>
        /// The threshold and the reported free space are both shown as MB. HomePath[0] is the first
        /// character of the home path, which is passed as the drive to check.
        /// </summary>
        private static void CheckFreeSpace(long threshold)
        {
            try
            {
                var (isThresholdExceeded, availableFreeSpace) =
                    DriveThresholdHelper.IsThresholdExceeded(HomePathHelper.HomePath[0], threshold);

                if (!isThresholdExceeded)
                {
                    return;
                }

                var message =
                    string.Format(
                        "Minimal disk space threshold exceeded! Currently available: {0} MB, error threshold is: {1} MB. Prepare for shutdown...",
                        availableFreeSpace, threshold);

                Log.Warn(message);
                System.Console.WriteLine(message);

                Environment.Exit(0);
            }
            catch (Exception err)
            {
                // A failure of the check itself is only logged at debug level, and startup
                // continues.
                Log.Debug("Unhandled exception occurred while checking free space on drive", err);
            }
        }

        /// <summary>
        /// Stopping has no fixed message, so it falls through to default, which prints the
        /// description only when it is non-empty.
        /// </summary>
        private static void CashServer_OnServerStateChanged(string description, ServerState state, int timeout = 500)
        {
            switch (state)
            {
                case ServerState.Initializing:
                    System.Console.WriteLine(CommonLocalResources.CashServerStartup_TerminalRegistering);
                    break;
                case ServerState.Stopped:
                    System.Console.WriteLine(CommonLocalResources.CashServerStartup_Stopped);
                    break;
                case ServerState.Running:
                    System.Console.WriteLine(CommonLocalResources.CashServerStartup_Started);
                    break;
                case ServerState.Stopping:
                default:
                    if (!string.IsNullOrEmpty(description))
                        System.Console.WriteLine(description);
                    break;
            }
        }

        /// <summary>
        /// Only requests the shutdown; WaitForStop does the actual work.
        /// </summary>
        private static void Diagnostics_ShutdownRequired(string reason)
        {
            Log.Info("Console shutdown required: " + reason);

            System.Console.WriteLine("Shutdown required:\r\n" + reason);

            shutdownEvent.Set();
        }

        /// <summary>
        /// The new process is started before this one shuts down.
        /// </summary>
        private static void Diagnostics_RestartRequired(string reason, string arguments)
        {
            Log.Info("Console restart required: " + reason);

            System.Console.WriteLine("Restart required:\r\n" + reason);

            // For example, null arguments become "-HideWindowOnStart", and
            // "-ResetTerminalSynchronization" becomes "-ResetTerminalSynchronization
            // -HideWindowOnStart". Arguments that already contain the flag are left unchanged. The
            // single dash is converted by EnsureDoubleDashes in the new process.
            if (ServiceFactory.Instance.Config.HideWindowOnStart)
            {
                if (arguments == null)
                    arguments = "-HideWindowOnStart";
                else if (!arguments.Contains("-HideWindowOnStart")) arguments += " -HideWindowOnStart";
            }

            if (arguments != null)
                Log.Info("Console restart arguments: " + arguments);

            var processFileName = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, ProcessFileName);

            Log.Info("Starting new console instance: " + processFileName);

            System.Diagnostics.Process.Start(processFileName, arguments);

            shutdownEvent.Set();
        }

        /// <summary>
        /// Every other connection result is ignored, so fireMessage is checked only when a message
        /// is actually sent.
        /// </summary>
        private static void OnConnectionStatusChanged(ConnectionResult result, Action<string> fireMessage)
        {
            if (result != ConnectionResult.UpdateServiceRequested)
                return;

            if (fireMessage == null)
                throw new ArgumentNullException(nameof(fireMessage));

            fireMessage(UpdateProgressLocalResources.UpdateVersionMessage);
        }

        /// <summary>
        /// Notifies API extensions of every change, but records a metric only when the connection
        /// is lost.
        /// </summary>
        private static void OnMainCashConnectionStatusChanged(object sender, MainCashConnectionStatusChangedEventArgs e)
        {
            ServiceFactory.Instance.ApiExtensions.Notifications.NotifyConnectionToMainTerminalChanged(e.IsConnected);
            if (!e.IsConnected)
            {
                BrarovoMetrics.Record("brarovo.cash.main_cash.connection_failed");
            }
        }

        /// <summary>
        /// Returning true for Ctrl+C or Ctrl+Break marks the event as handled, so the process keeps
        /// running and shuts down in order. On close, the handler blocks until WaitForStop sets
        /// stoppedEvent, then returns false so the default termination proceeds. Logoff and
        /// shutdown return false without requesting a shutdown. Any other value throws.
        /// </summary>
        private static bool OnHandlerRoutine(NativeMethods.CtrlType sig)
        {
            Log.Debug($"Console event fired {sig}");

            switch (sig)
            {
                case NativeMethods.CtrlType.CtrlCEvent:
                case NativeMethods.CtrlType.CtrlBreakEvent:
                    shutdownEvent.Set();
                    return true;
                case NativeMethods.CtrlType.ConsoleCloseEvent:
                    shutdownEvent.Set();
                    stoppedEvent.WaitOne();
                    return false;
                case NativeMethods.CtrlType.LogoffEvent:
                case NativeMethods.CtrlType.ShutdownEvent:
                    return false;
                default:
                    throw new ArgumentOutOfRangeException(nameof(sig), sig, null);
            }
        }

        private static void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            Log.Fatal("Unhandled exception", e.ExceptionObject as Exception);
        }

        /// <summary>
        /// Every non-null argument gets exactly two leading dashes: "-HideWindowOnStart" becomes
        /// "--HideWindowOnStart", "---X" becomes "--X", and "--X" stays as is. Null entries are
        /// dropped, and a null or empty array is returned unchanged.
        /// </summary>
        private static string[] EnsureDoubleDashes(string[] args)
        {
            if (args == null || args.Length == 0)
                return args;
            return args.Where(arg => arg != null).Select(arg => arg.StartsWith("--") ? arg : "--" + arg.TrimStart('-')).ToArray();
        }
    }
}
