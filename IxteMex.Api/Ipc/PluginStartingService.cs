/*
 * Launches one host process per plugin, watches its standard error and exit, and relaunches it
 * after a crash within configured limits. Start picks the host executable, builds the launch
 * settings and starts the process under a shared lock, and it adds the plugin to the tracked list
 * only when the launch succeeds. Process event handlers fire on other threads and only enqueue
 * events and signal a semaphore. A single background task, started by the constructor, drains that
 * queue under the same lock, logging error lines and passing early exits to TryRestartOnCrash.
 * OnPluginConnected ends watching once a host connects, which is the condition WaitStartingPlugins
 * polls for, and Dispose stops the background task before releasing every tracked process.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Runtime.InteropServices;
using log4net;
using IxteMex.Common;
using Brarovo.Framework.Common;
using Brarovo.Framework.Src;
using Brarovo.Framework.Windows;
using Path = System.IO.Path;

namespace IxteMex.Api.Ipc
{
    /// <summary>
    /// A service, that starts and restarts host processes for plugins.
    /// </summary>
    internal sealed class PluginStartingService : IStartingService
    {
        /// <summary>
        /// Window over which crashes are counted against RecoveryOptions.MaxCrashesPerHour.
        /// </summary>
        private static readonly TimeSpan OneHour = TimeSpan.FromHours(1);
        /// <summary>
        /// File name the host path must end with for CreateStartInfo to launch it directly;
        /// otherwise its .dll twin is run through dotnet.
        /// </summary>
        private const string HostExecutableName = "IxteMex.Api.Host.exe";

        private static readonly ILog Log = LogFactory.Instance.GetLogger(typeof(PluginStartingService));
        /// <summary>
        /// True when this process runs on .NET Framework; it decides both the host folder and
        /// whether the host is an .exe or a .dll.
        /// </summary>
        private static readonly bool RunningOnNetFramework = RuntimeInformation.FrameworkDescription.StartsWith(".NET Framework", StringComparison.Ordinal);

        /// <summary>
        /// One entry per started plugin, kept across restarts; it is read and changed only while
        /// syncObj is held.
        /// </summary>
        private readonly List<PluginStartOptions> plugins = new List<PluginStartOptions>();
        private readonly object syncObj = new object();
        private readonly bool useIpc;
        private readonly string frontInstallationPath;
        /// <summary>
        /// Filled by process event handlers on arbitrary threads and drained only by the background
        /// task.
        /// </summary>
        private readonly ConcurrentQueue<BaseProcessEvent> processesEvents = new ConcurrentQueue<BaseProcessEvent>();
        private readonly System.Threading.Tasks.Task processExitedTask;
        private readonly System.Threading.CancellationTokenSource cancellationToken = new System.Threading.CancellationTokenSource();
        /// <summary>
        /// Starts at zero; each handler release wakes the background task, and Dispose releases
        /// once more so a pending wait returns.
        /// </summary>
        private readonly System.Threading.SemaphoreSlim semaphore = new System.Threading.SemaphoreSlim(0);
        /// <summary>
        /// Volatile so that handlers and the background task see shutdown without taking the lock.
        /// </summary>
        private volatile bool disposing;
        /// <summary>
        /// Set under the lock once the tracked processes are released; after that Start throws
        /// ObjectDisposedException, while restarts and event handling stop.
        /// </summary>
        private bool disposed;

        public PluginStartingService(bool useIpc)
        {
            this.useIpc = useIpc;

            var assemblyLocation = System.Reflection.Assembly.GetEntryAssembly().Location;
            // Host executables are looked up relative to the folder of the entry assembly, not the
            // folder of this library.
            frontInstallationPath = Path.GetDirectoryName(assemblyLocation);

            // The queue consumer runs for the service's whole lifetime and is awaited in Dispose.
            processExitedTask = System.Threading.Tasks.Task.Run(() => HandleProcessEventsQueue(cancellationToken.Token));
        }

        /// <inheritdoc />
        public void Dispose()
        {
            // A second call returns at once; the flag is set before cancelling so that handlers
            // stop enqueueing right away.
            if (disposing)
                return;
            disposing = true;
            cancellationToken.Cancel();
            // The release also wakes the consumer; waiting for it to finish before disposing the
            // token source and semaphore keeps it from using them afterwards.
            semaphore.Release();
            processExitedTask?.Wait();
            cancellationToken.Dispose();
            semaphore.Dispose();

            lock (syncObj)
            {
                // Returns here if the list has already been released.
                if (disposed)
                    return;
                // Detaches the handlers from each live host process and disposes it; the processes
                // themselves are not killed.
                plugins.ForEach(p => p.StopTracking());
                plugins.Clear();
                disposed = true;
            }
        }

        /// <summary>
        /// Creates host process for plugin.
        /// </summary>
        /// <param name="assemblyPath">Path to plugin's assembly.</param>
        /// <param name="className">Plugin's class, that inherits <see cref="Plugin"/>.</param>
        /// <param name="pluginName">Plugin's name.</param>
        /// <param name="pluginVersion">Plugin's version.</param>
        /// <param name="licenseModuleId">Plugin's license module id.</param>
        /// <param name="recoveryOptions">Options requred for restart host process.</param>
        public void Start(string assemblyPath,
            string className,
            string pluginName,
            string pluginVersion,
            int? licenseModuleId,
            RecoveryOptions recoveryOptions)
        {
            // Without IPC the plugin assembly is not inspected and is treated as a .NET Framework
            // plugin.
            var targetFramework = AssemblyTargetFramework.NetFramework;
            if (useIpc) {
                targetFramework = TargetFrameworkChecker.GetAssemblyTargetFramework(RunningOnNetFramework, Log, assemblyPath);
                // Unsupported or unreadable targets are skipped without an exception here;
                // TargetFrameworkChecker has already logged the reason.
                if (targetFramework == AssemblyTargetFramework.NotSupported) {
                    return;
                }
            }

            // On .NET Framework, .NET Framework and .NET Standard plugins use the host in the install
            // folder; anything else goes to the ModernPluginHost subfolder.
            var useHostAssembly = RunningOnNetFramework && targetFramework is AssemblyTargetFramework.NetFramework or AssemblyTargetFramework.NetStandard;
            // Example: on .NET Framework, a plugin targeting .NET 8 resolves to the
            // ModernPluginHost subfolder, while on modern .NET every plugin uses the install
            // folder.
            var path = RunningOnNetFramework && !useHostAssembly
              ? Path.Combine(frontInstallationPath, "ModernPluginHost")
              : frontInstallationPath;
            // Example: on modern .NET the path ends in IxteMex.Api.Host.dll, which CreateStartInfo
            // then runs through dotnet.
            var hostExecutablePath = Path.Combine(path, RunningOnNetFramework
                ? HostExecutableName
                : Path.ChangeExtension(HostExecutableName, ".dll"));

			// The launch runs inside the lock, so the consumer task cannot look up this plugin's
			// process before it is recorded in the list.
			lock (syncObj)
            {
                if (disposed)
                    throw new ObjectDisposedException(nameof(PluginStartingService));
                // The service's own handlers are stored so that StopTracking and StopReadingEvents
                // can unsubscribe them later.
                var startOptions = new PluginStartOptions(hostExecutablePath, assemblyPath, className, pluginName, pluginVersion, licenseModuleId, useIpc, recoveryOptions, OnProcessExited, OnProcessErrorDataReceived);

                // A failed launch is only logged by TryStart, and the plugin is not tracked, so it
                // is never restarted.
                if (!TryStart(startOptions, TimeStamp.Now()))
                    return;

                Log.Info($"Host process {startOptions.LatestProcessId} for plugin “{pluginName}” has been started");
                plugins.Add(startOptions);
            }
        }

        /// <summary>
        /// Tries to restart plugin.
        /// </summary>
        /// <param name="processId">Id of crashed process.</param>
        /// <param name="pluginName">Plugin's name.</param>
        /// <param name="customMinUptime">Minimum value for <see cref="RecoveryOptions.MinUptime"/>.</param>
        public void TryRestartOnCrash(int processId, string pluginName, TimeSpan? customMinUptime = null)
        {
            lock (syncObj)
            {
                if (disposed)
                    return;

                // Null when the pid is unknown or ambiguous, for example after the plugin was
                // already dropped.
                var crashedPlugin = TryGetStartOptionsForCrashedProcess(processId, pluginName);
                if (crashedPlugin == null)
                    return;

                var now = TimeStamp.Now();
                // The current crash is recorded before the check, so it counts toward the hourly
                // limit and keeps the queue non-empty for ShouldRestart.
                crashedPlugin.LatestCrashes.Enqueue(now);
                if (!ShouldRestart(crashedPlugin, pluginName, now, customMinUptime)) {
                    // A refused plugin is untracked and forgotten, so later crash reports for the
                    // same pid find nothing.
                    crashedPlugin.StopTracking();
                    plugins.Remove(crashedPlugin);
                    return;
                }
                Log.Info($"Trying to start new host process for plugin “{pluginName}” after crashing previous host process {processId}");

                // TryStart reuses the stored StartInfo, so the relaunch gets the same arguments; a
                // failed relaunch also drops the plugin.
                if (!TryStart(crashedPlugin, now)) {
                    crashedPlugin.StopTracking();
                    plugins.Remove(crashedPlugin);
                    return;
                }
                Log.Info($"New host process {crashedPlugin.LatestProcessId} for plugin “{pluginName}” has been started");
            }
        }

        /// <summary>
        /// True while the named plugin still has a watched process, that is, until
        /// OnPluginConnected or StopTracking clears LatestProcess; only the first entry with that
        /// name is checked.
        /// </summary>
        private bool PluginIstracking(string pluginName)
        {
            lock (syncObj)
            {
                var plugin = plugins.FirstOrDefault(options => options.PluginName == pluginName);
                return plugin?.LatestProcess != null;
            }
        }

        /// <summary>
        /// Blocks while each named plugin that is still being watched has not connected, sleeping
        /// 300 ms between checks. The attempt counter is shared by all names, so the call sleeps at
        /// most 11 times in total (counts 0 through 10), about 3.3 seconds. Names reached after
        /// that budget is spent get no wait but still log the warning.
        /// </summary>
        public void WaitStartingPlugins(IReadOnlyCollection<string> pluginNames)
        {
            var timeWait = TimeSpan.FromMilliseconds(300);
            var attemptWait = 0;
            const int countAttempts = 10;
            foreach (var pluginName in pluginNames.Where(PluginIstracking))
            {
                while (PluginIstracking(pluginName) && attemptWait <= countAttempts)
                {
                    Log.Info($"Waiting plugin to start (“{pluginName}”). Attempt {attemptWait} of {countAttempts}.");
                    System.Threading.Thread.Sleep(timeWait);
                    attemptWait++;
                }

                if (attemptWait >= countAttempts)
                    Log.Warn($"The number of attempts (“{attemptWait}”) to wait for the plugin (“{pluginName}”) to start has exceeded.");
            }
        }

        /// <summary>
        /// Called when a host connects. It stops watching the process, so a later exit no longer
        /// triggers a restart through the event queue. On Linux the Process object is only
        /// detached, not disposed. LatestProcessId is kept, so TryRestartOnCrash can still find the
        /// plugin by pid.
        /// </summary>
        public void OnPluginConnected(int processId, string pluginName)
        {
            lock (syncObj)
            {
                var crashedPlugin = TryGetStartOptionsForCrashedProcess(processId, pluginName);
                if (crashedPlugin == null)
                    return;
                if (!RuntimeInformation.IsOSPlatform(OSPlatform.Linux)) {
                    crashedPlugin.StopTracking();
                } else {
                    crashedPlugin.StopReadingEvents();
                }
            }
        }

        /// <summary>
        /// Gets host process for specified plugin.
        /// </summary>
        /// <param name="processId">Host process id.</param>
        /// <param name="pluginName">Plugin's name.</param>
        /// <returns>Host process for plugin.</returns>
        public Process GetHostProcess(int processId, string pluginName)
        {
            // Returns null once the host has connected, because OnPluginConnected clears
            // LatestProcess, and also for unknown or ambiguous pids.
            lock (syncObj)
                return TryGetStartOptionsForCrashedProcess(processId, pluginName)?.LatestProcess;
        }

        /// <summary>
        /// Matches by the last recorded pid; the name only breaks ties, such as several entries
        /// left with pid 0 when a process id could not be read. Every caller holds syncObj, since
        /// this method reads the list without locking.
        /// </summary>
        private PluginStartOptions TryGetStartOptionsForCrashedProcess(int processId, string pluginName)
        {
            var matchingByPid = plugins.Where(startOptions => startOptions.LatestProcessId == processId).ToList();
            if (matchingByPid.IsEmpty())
                return null;
            if (matchingByPid.Count == 1)
                return matchingByPid.Single();

            var matchingByNameAndPid = matchingByPid.Where(startOptions => startOptions.PluginName == pluginName).ToList();
            switch (matchingByNameAndPid.Count) {
                case 0:
                    Log.Warn($"There are {matchingByPid.Count} plugins with pid={processId}, but none of them have name “{pluginName}”");
                    return null;
                case 1:
                    return matchingByNameAndPid.Single();
                default:
                    Log.Warn($"There are {matchingByNameAndPid.Count} plugins with pid={processId} and name “{pluginName}”");
                    return null;
            }
        }

        /// <summary>
        /// Launches a new host process from the stored StartInfo and, on success, records the
        /// process, its pid and its start time. Any previously recorded process is detached and
        /// disposed first and the pid is reset to 0, so a failed launch leaves the entry with no
        /// process and pid 0.
        /// </summary>
        private bool TryStart(PluginStartOptions startOptions, TimeStamp startTime)
        {
            if (startOptions.LatestProcess != null) {
                startOptions.StopTracking();
                startOptions.LatestProcessId = default;
            }

            // EnableRaisingEvents is needed for Exited to fire, and the handlers are attached
            // before Start so that an immediate exit is not missed.
            var pluginProcess = new Process {StartInfo = startOptions.StartInfo, EnableRaisingEvents = true};
            pluginProcess.ErrorDataReceived += OnProcessErrorDataReceived;
            pluginProcess.Exited += OnProcessExited;

            try {
                pluginProcess.Start();
                // Asynchronous stderr reading relies on RedirectStandardError being set in
                // CreateStartInfo.
                pluginProcess.BeginErrorReadLine();
            } catch (Exception ex) when (ex is InvalidOperationException or Win32Exception) {
                Log.Warn($"Couldn't start host process for plugin “{startOptions.PluginName}”: {ex.Message} “{startOptions.StartInfo.FileName}”");
                return false;
            }
            startOptions.LatestProcess = pluginProcess;
            // A pid that cannot be read is stored as 0.
            startOptions.LatestProcessId = pluginProcess.TryGetProcessId(startOptions.PluginName, Log).GetValueOrDefault();
            // The caller's timestamp is stored rather than the launch moment; ShouldRestart
            // measures uptime from it.
            startOptions.LatestStartTime = startTime;

            return true;
        }

        /// <summary>
        /// Runs on another thread for each stderr line; it only queues the line for the background
        /// task.
        /// </summary>
        private void OnProcessErrorDataReceived(object s, DataReceivedEventArgs e)
        {
            if (disposing)
                return;

            processesEvents.Enqueue(new ErrorDataReceivedProcessEvent((Process)s, e));
            try {
                // Release can race with Dispose, so a disposed semaphore is ignored.
                semaphore.Release();
            }
            catch (System.Threading.SemaphoreFullException) {}
            catch (ObjectDisposedException) {}
        }

        /// <summary>
        /// Like the error handler, this only queues the exit and wakes the consumer.
        /// </summary>
        private void OnProcessExited(object s, EventArgs e)
        {
            if (disposing)
                return;

            processesEvents.Enqueue(new ExitedProcessEvent((Process)s, e));
            try {
                semaphore.Release();
            }
            catch (System.Threading.SemaphoreFullException) {}
            catch (ObjectDisposedException) {}
        }

        /// <summary>
        /// Sole consumer of processesEvents. Each semaphore count wakes one pass, and each pass
        /// drains every queued event, so counts left over from events already drained just cause an
        /// empty pass. Cancellation from Dispose ends the loop through OperationCanceledException.
        /// </summary>
        private async System.Threading.Tasks.Task HandleProcessEventsQueue(System.Threading.CancellationToken token) {
            while (!disposing && !token.IsCancellationRequested) {
                try {
                    await semaphore.WaitAsync(token);
                 
                    while (processesEvents.TryDequeue(out var item)) {
                        if (disposing)
                            return;

                        // Events are handled under syncObj so that lookups and restarts see a
                        // consistent list; TryRestartOnCrash re-enters the same lock, which
                        // Monitor allows on the same thread.
                        lock (syncObj) {
                            if (disposed)
                                return;
                            switch (item) {
                                case ErrorDataReceivedProcessEvent errorDataReceivedProcessEvent: {
                                    var line = ((DataReceivedEventArgs)errorDataReceivedProcessEvent.EventArgs).Data;
                                    // Blank lines, including the null sent when the stream closes,
                                    // are skipped; continue moves on to the next queued event.
                                    if (string.IsNullOrWhiteSpace(line))
                                        continue;

                                    // Matched by process reference, so a line from a process that
                                    // was already replaced or released is logged as unknown.
                                    var plugin = plugins.SingleOrDefault(o => o.LatestProcess == errorDataReceivedProcessEvent.Process);
                                    Log.Warn(plugin != null
                                        ? $"Error in host process {plugin.LatestProcessId} for plugin “{plugin.PluginName}”: {line}"
                                        : $"Error in already closed unknown host process for plugin: {line}");
                                    break;
                                }
                                case ExitedProcessEvent exitedProcessEvent: {
                                    // Only processes that are still watched match, that is, before
                                    // the host connected; exits after OnPluginConnected are not
                                    // restarted from here.
                                    var exitProcessInfo = plugins.SingleOrDefault(o => o.LatestProcess == exitedProcessEvent.Process);
                                    if (exitProcessInfo != null) {
                                        var pluginName = exitProcessInfo.PluginName;
                                        var exitCode = exitProcessInfo.LatestProcess?.TryGetExitCode(pluginName, Log)?.ToString()
                                                       ?? "Unable to determine process exit code";
                                        Log.Error($"Host process {exitProcessInfo.LatestProcessId} for plugin “{pluginName}” crashed shortly after start with exit code {exitCode}");
                                        // Passing zero disables the minimum-uptime check for this
                                        // restart, since a non-negative uptime is never below
                                        // zero; only a missing RecoveryOptions and the hourly
                                        // limit still refuse it.
                                        TryRestartOnCrash(exitProcessInfo.LatestProcessId, pluginName, TimeSpan.Zero);
                                    }
                                    break;
                                }
                            }
                        }
                    }
                }
                catch (System.OperationCanceledException) {
                    break;
                }
            }
        }

        /// <summary>
        /// Decides whether a crashed plugin may be relaunched and logs the reason when it may not.
        /// Restarts must be enabled, the last run must have lasted at least the minimum uptime, and
        /// the crashes remaining after those older than an hour are dropped must not exceed
        /// MaxCrashesPerHour.
        /// </summary>
        private static bool ShouldRestart(PluginStartOptions startOptions, string pluginName, TimeStamp now, TimeSpan? customMinUptime)
        {
            var recoveryOptions = startOptions.RecoveryOptions;
            if (recoveryOptions == null) {
                Log.Warn($"Crashed plugin “{pluginName}” will not be restarted, because restarting option is disabled.");
                return false;
            }

            var uptime = now - startOptions.LatestStartTime;
            var customOrActualMinUptime = customMinUptime ?? recoveryOptions.MinUptime;
            if (uptime < customOrActualMinUptime) {
                Log.Warn($"Crashed plugin “{pluginName}” will not be restarted, because it crashed immediately after start " +
                         $"(uptime was just a {(int)uptime.TotalSeconds} seconds while minimum required uptime is {(int)customOrActualMinUptime.TotalSeconds}).");
                return false;
            }

            // Peek is safe because the caller has just enqueued the current crash, which is never
            // older than an hour.
            while (now - startOptions.LatestCrashes.Peek() > OneHour)
                startOptions.LatestCrashes.Dequeue();

            // Example: with the default limit of 4, the fifth crash within an hour gives a count
            // of 5 and is refused.
            if (startOptions.LatestCrashes.Count > recoveryOptions.MaxCrashesPerHour) {
                // Crash stamps are turned into wall-clock times by subtracting each crash's age
                // from the current local time, giving HH:mm:ss strings for the log.
                var currentTime = DateTime.Now;
                var crashTimes = startOptions
                    .LatestCrashes
                    .Select(crashTimeStamp => now - crashTimeStamp)
                    .Select(elapsedTime => currentTime - elapsedTime)
                    .Select(crashTime => crashTime.ToString("HH:mm:ss"))
                    .Join(", ");
                Log.Warn($"Crashed plugin “{pluginName}” will not be restarted, because it crashed more than {recoveryOptions.MaxCrashesPerHour} times within last hour and exceeded reasonable restarts count limit: {crashTimes}");
                return false;
            }

            return true;
        }

        //
        // StartOptions
        //
        private sealed class PluginStartOptions
        {
            /// <summary>
            /// PluginStartOptions holds the launch settings and crash history for one plugin across
            /// all relaunches; these handlers are kept only to unsubscribe them from each process.
            /// </summary>
            private EventHandler onProcessExited;
            private DataReceivedEventHandler dataReceivedEventHandler;

            public PluginStartOptions(string hostExecutablePath,
                string assemblyPath,
                string className,
                string pluginName,
                string pluginVersion,
                int? licenseModuleId,
                bool useIpc,
                RecoveryOptions recoveryOptions,
                EventHandler onProcessExited,
                DataReceivedEventHandler dataReceivedEventHandler)
            {
                this.onProcessExited = onProcessExited;
                this.dataReceivedEventHandler = dataReceivedEventHandler;
                // The start info is built once, and every relaunch reuses it.
                StartInfo = CreateStartInfo(hostExecutablePath, assemblyPath, className, pluginName, pluginVersion, licenseModuleId, useIpc);
                PluginName = pluginName;
                PluginVersion = pluginVersion;
                RecoveryOptions = recoveryOptions;
                // Crash times within the last hour, oldest first; the queue is trimmed in
                // ShouldRestart.
                LatestCrashes = new Queue<TimeStamp>();
            }

            public ProcessStartInfo StartInfo { get; }
            public Process LatestProcess { get; set; }

            public string PluginName { get; }
            public string PluginVersion { get; }
            public RecoveryOptions RecoveryOptions { get; }

            public TimeStamp LatestStartTime { get; set; }
            public Queue<TimeStamp> LatestCrashes { get; }

            /// <summary>
            /// Kept after the process is released so that pid lookups still work; it is 0 when the
            /// pid was unreadable or a relaunch failed.
            /// </summary>
            public int LatestProcessId { get; set; }

            /// <summary>
            /// Fully releases the watched process: stops event raising, unsubscribes the handlers,
            /// stops stderr reading and disposes the process. Does nothing when no process is
            /// recorded.
            /// </summary>
            internal void StopTracking()
            {
                if (LatestProcess == null)
                    return;
                LatestProcess.EnableRaisingEvents = false;
                LatestProcess.ErrorDataReceived -= dataReceivedEventHandler;
                LatestProcess.Exited -= onProcessExited;
                LatestProcess.CancelErrorRead();
                LatestProcess.Dispose();
                LatestProcess = null;
            }

            /// <summary>
            /// Same as StopTracking, but it leaves event raising on and does not dispose the
            /// Process object.
            /// </summary>
            internal void StopReadingEvents()
            {
                if (LatestProcess == null)
                    return;
                LatestProcess.ErrorDataReceived -= dataReceivedEventHandler;
                LatestProcess.Exited -= onProcessExited;
                LatestProcess.CancelErrorRead();
                LatestProcess = null;
            }

            /// <summary>
            /// Builds the command line shared by the first launch and all relaunches; the plugin
            /// log goes to plugin-&lt;name&gt;.log under the logs path.
            /// </summary>
            private static ProcessStartInfo CreateStartInfo(string hostExecutablePath,
                string assemblyPath,
                string className,
                string pluginName,
                string pluginVersion,
                int? licenseModuleId,
                bool useIpc)
            {
                var logPath = System.IO.Path.Combine(IxteMex.Common.Core.HomePathHelper.LogsPath, $"plugin-{pluginName}.log");
                // An .exe host is started directly, while a .dll host is passed as the first
                // argument to dotnet. A null license module id is sent as /m=0, and /i is added
                // only with IPC.
                if (hostExecutablePath.EndsWith(HostExecutableName)) {
                    return new ProcessStartInfo(hostExecutablePath) {
                        Arguments = $"/a=\"{assemblyPath}\" /c=\"{className}\" /p=\"{pluginName}\" /v=\"{pluginVersion}\" /m={licenseModuleId ?? 0} /l=\"{logPath}\" {(useIpc ? "/i" : "")}",
                        CreateNoWindow = true,
                        UseShellExecute = false,
                        RedirectStandardError = true
                    };
                }
                return new ProcessStartInfo("dotnet") {
                    Arguments = $"\"{hostExecutablePath}\" /a=\"{assemblyPath}\" /c=\"{className}\" /p=\"{pluginName}\" /v=\"{pluginVersion}\" /m={licenseModuleId ?? 0} /l=\"{logPath}\" {(useIpc ? "/i" : "")}",
                    CreateNoWindow = true,
                    UseShellExecute = false,
                    RedirectStandardError = true
                };
            }
        }
    }
}
