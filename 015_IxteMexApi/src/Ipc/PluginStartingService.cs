namespace IxteMex.Api.Ipc
{
    using System;
    using System.Collections.Concurrent;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.IO;
    using System.Linq;
    using System.Reflection;
    using System.Threading;
    using System.Threading.Tasks;

    using log4net;

    using Brarovo.Framework.Common;
    using Brarovo.Framework.Src;
    using Brarovo.Framework.Windows;
    using IxteMex.Common.Ui.Core;

    /// <summary>
    ///     Предоставляет службу для запуска Host-процессов плагинов.
    /// </summary>
    /// <remarks>
    ///     Генерирует по одному дочернему процессу Host-а на каждый загружаемый плагин,
    ///     организует контроль за сбоем процессов и их перезагрузку (если это задано пользователем).
    ///     Потокобезопасен.
    /// </remarks>
    internal sealed class PluginStartingService : IStartingService
    {
        /// <summary>
        ///     Имя исполняемого файла процесса-надстройки.
        /// </summary>
        private const string HostExecutableName = "IxteMex.Api.Host.exe";

        /// <summary>
        /// Logger shared by every instance; all restart decisions and host stderr lines are written
        /// here.
        /// </summary>
        private static readonly ILog Log = LogFactory.Instance.GetLogger(typeof(PluginStartingService));

        /// <summary>
        /// Width of the sliding window over which crashes are counted against MaxCrashesPerHour.
        /// </summary>
        private static readonly TimeSpan OneHour = TimeSpan.FromHours(1);

        private readonly string hostExecutablePath;

        /// <summary>
        ///     A background task that processes plugins' exited events.
        /// </summary>
        /// <remarks>
        ///     This task is launched in the constructor, and is stopped in <see cref="Dispose"/> by canceling
        ///     a separate <see cref="CancellationTokenSource"/>.
        /// </remarks>
        private readonly Task processExitedTask;

        private readonly List<PluginStartOptions> plugins = new List<PluginStartOptions>();
        private readonly object syncObj = new object();

        /// <summary>
        ///     A thread-safe queue of Host processes events (exits, stderr output etc).
        /// </summary>
        private readonly ConcurrentQueue<BaseProcessEvent> processesEvents = new ConcurrentQueue<BaseProcessEvent>();

        /// <summary>
        ///     A cancel token for <see cref="processExitedTask"/>.
        /// </summary>
        private readonly CancellationTokenSource cancellationToken = new CancellationTokenSource();

        /// <summary>
        ///     Semaphore representing the size of <see cref="processesEvents"/> (number of Host processes events which
        ///     require processing). Must be incremented by the thread adding an element to the queue,
        ///     and decremented by the thread deleting an element from the queue.
        /// </summary>
        private readonly SemaphoreSlim semaphore = new SemaphoreSlim(0);

        private volatile bool disposing;
        private bool disposed;

        public PluginStartingService()
        {
            // The host executable is expected next to the entry assembly; with no managed entry
            // assembly this line throws.
            var directoryName = Path.GetDirectoryName(Assembly.GetEntryAssembly().Location);
            hostExecutablePath = Path.Combine(directoryName, HostExecutableName);
            // Started last so the queue handler never runs before hostExecutablePath is set.
            processExitedTask = Task.Run(() => HandleProcessEventsQueue(cancellationToken.Token));
        }

        /// <summary>
        ///     Завершает работу процессов-хостов плагинов и освобождает объект.
        /// </summary>
        public void Dispose()
        {
            if (disposing)
                return;
            // Set first so the process event handlers stop enqueuing before the handler task is
            // cancelled.
            disposing = true;

            cancellationToken.Cancel();

            // A processExitedTask thread could be blocked on semaphore.WaitAsync(cancellationToken).
            // It should be released on cancellation to break the loop, but just in case we also release
            // the semaphore here.
            semaphore.Release();

            // Waits for the handler to leave, so the semaphore and token are disposed only after
            // their last use.
            processExitedTask?.Wait();
            cancellationToken.Dispose();
            semaphore.Dispose();

            // Plugin teardown runs under the lock so it cannot interleave with Start or a restart
            // in progress.
            lock (syncObj)
            {
                // Returns here if the list has already been released.
                if (disposed)
                {
                    return;
                }

                plugins.ForEach(p =>
                {
                    p.StopTracking();
                });

                plugins.Clear();

                disposed = true;
            }
        }

        /// <summary>
        /// Starts one host process per call; a plugin that fails to start is logged and never added
        /// to plugins, so it is never restarted.
        /// </summary>
        public void Start(
            string assemblyPath, string className, string pluginName, int? licenseModuleId, RecoveryOptions recoveryOptions)
        {
            lock (syncObj)
            {
                if (disposed)
                {
                    throw new ObjectDisposedException(nameof(PluginStartingService));
                }

                var startOptions = new PluginStartOptions(
                    hostExecutablePath, assemblyPath, className, pluginName, licenseModuleId, recoveryOptions,
                    OnProcessExited, OnProcessErrorDataReceived);

                // The start time is taken before launch so later uptime checks measure from this
                // moment.
                if (!TryStart(startOptions, TimeStamp.Now()))
                {
                    return;
                }

                Log.Info($"Host process {startOptions.LatestProcessId} for plugin “{pluginName}” has been started");

                plugins.Add(startOptions);
            }
        }
        
        /// <summary>
        /// Entry point for both external crash reports and exits seen by the queue handler;
        /// customMinUptime overrides the configured minimum uptime.
        /// </summary>
        public void TryRestartOnCrash(int processId, string pluginName, TimeSpan? customMinUptime = null)
        {
            lock (syncObj)
            {
                if (disposed)
                {
                    return;
                }

                // COM-plugins are not managed by PluginStartingService and therefore cannot be restarted on crash,
                // even if their process is actually created by this host (NOTE: COM-recovery is not implemented now)
                var startOptions = TryGetStartOptionsForCrashedProcess(processId, pluginName);
                if (startOptions == null)
                {
                    return;
                }

                var now = TimeStamp.Now();

                // The crash is recorded before the limit check, so the current crash counts toward
                // MaxCrashesPerHour and Peek below never sees an empty queue.
                startOptions.LatestCrashes.Enqueue(now);

                // A plugin that is refused a restart is dropped entirely, so later events for it
                // are ignored.
                if (!ShouldRestart(startOptions, pluginName, now, customMinUptime))
                {
                    startOptions.StopTracking();
                    plugins.Remove(startOptions);
                    return;
                }

                Log.Info(
                    $"Trying to start new host process for plugin “{pluginName}” after crashing previous host process {processId}");

                // A failed relaunch also drops the plugin; there is no retry.
                if (!TryStart(startOptions, now))
                {
                    startOptions.StopTracking();
                    plugins.Remove(startOptions);
                    return;
                }

                Log.Info($"New host process {startOptions.LatestProcessId} for plugin “{pluginName}” has been started");
            }
        }

        /// <summary>
        /// Проверяет наличие плагина под заданным именем. Работает только для плагинов на managed-коде, COM-плагины
        /// не отслеживаются данным сервисом.
        /// </summary>
        /// <param name="pluginName">Имя (идентификатор) плагина.</param>
        /// <returns><code>true</code>, если плагин запущен, <code>false</code> в противном случае</returns>
        private bool PluginIstracking(string pluginName)
        {
            // Only the first entry with this name is checked; a null process counts as not
            // tracked.
            lock (syncObj)
            {
                var plugin = plugins.FirstOrDefault(options => options.PluginName == pluginName);
                return plugin?.LatestProcess != null;
            }
        }

        private const int TryDelay = 300;
        private const int TryCount = 10;

        /// <summary>
        /// Ожидает окончания запуска плагинов. Ожидание длится, пока у переданных плагинов в <see cref="plugins"/> есть процесс.
        /// </summary>
        /// <param name="pluginNames">Имена плагинов для ожидания.</param>
        public void WaitStartingPlugins(IReadOnlyCollection<string> pluginNames)
        {
            // The attempt counter is shared across all plugins, so TryCount bounds the total wait,
            // about 11 × 300 ms, not the wait per plugin.
            var delay = TimeSpan.FromMilliseconds(TryDelay);
            var i = 0;
            foreach (var pluginName in pluginNames.Where(PluginIstracking))
            {
                // Waits while the plugin still has a process; StopTracking, called from
                // OnPluginConnected, clears it and ends the wait.
                for (; PluginIstracking(pluginName) && i <= TryCount; i++)
                {
                    Log.Info($"Waiting plugin to start (“{pluginName}”). Attempt {i} of {TryCount}.");
                    Thread.Sleep(delay);
                }
                // Also true when the loop ended exactly at the limit, so a late success can still
                // log this warning.
                if (i >= TryCount)
                {
                    Log.Warn($"The number of attempts (“{i}”) to wait for the plugin (“{pluginName}”) to start has exceeded.");
                }
            }
        }

        /// <summary>
        /// After the plugin connects, its process is no longer watched, so exits after connection
        /// do not trigger a restart here.
        /// </summary>
        public void OnPluginConnected(int processId, string pluginName)
        {
            lock (syncObj)
            {
                // COM-plugins are not managed by PluginStartingService and therefore cannot be restarted on crash,
                // even if their process is actually created by this host (NOTE: COM-recovery is not implemented now)
                var startOptions = TryGetStartOptionsForCrashedProcess(processId, pluginName);
                if (startOptions == null)
                {
                    return;
                }

                startOptions.StopTracking();
            }
        }

        /// <returns>Plugin start options, or <code>null</code> in case when it couldn't be obtained.</returns>
        private PluginStartOptions TryGetStartOptionsForCrashedProcess(int processId, string pluginName)
        {
            // Matches by pid first, because a name alone can appear under several restarts.
            var startOptionsAttemptedToStart =
                plugins
                    .Where(startOptions => startOptions.LatestProcessId == processId)
                    .ToList();

            if (startOptionsAttemptedToStart.IsEmpty())
            {
                // Such application process id is unknown to us - it's probably a COM-plugin?
                return null;
            }

            // A single pid match is returned without checking the name.
            if (startOptionsAttemptedToStart.Count == 1)
            {
                return startOptionsAttemptedToStart.Single();
            }

            var startOptions =
                startOptionsAttemptedToStart
                    .Where(options => options.PluginName == pluginName)
                    .ToList();

            var startOptionsCount = startOptions.Count;
            switch (startOptionsCount)
            {
                case 0:
                    // This is weird. Apparently, pid is correct, but name has changed
                    Log.Warn(
                        $"There are {startOptionsAttemptedToStart.Count} plugins with pid={processId}, but none of them have name “{pluginName}”");

                    return null;

                case 1:
                    return startOptions.Single();

                default:
                    // It is possible to have 2+ startOptions with the same pid (and name):
                    // e.g. when we start two plugins (A and B), A crashes, the new A' is launched and gets registered
                    // again under same pid. Then pid of B is changed to the same pid of A'.

                    Log.Warn(
                        $"There are {startOptionsCount} plugins with pid={processId} and name “{pluginName}”");

                    return null;
            }
        }

        /// <summary>
        /// Returns false only for start failures; a pid that cannot be read is stored as 0.
        /// </summary>
        private bool TryStart(PluginStartOptions startOptions, TimeStamp startTime)
        {
            // On a plugin restart stop tracking the old process
            if (startOptions.LatestProcess != null)
            {
                // Unhooks and disposes the previous process so its late events are not mistaken
                // for the new one.
                startOptions.StopTracking();

                // just for big fault tolerance
                startOptions.LatestProcessId = 0;
            }

            // EnableRaisingEvents is required for Exited to fire at all.
            var process = new Process
                          {
                              StartInfo = startOptions.StartInfo, EnableRaisingEvents = true
                          };
            process.ErrorDataReceived += OnProcessErrorDataReceived;
            process.Exited += OnProcessExited;

            try
            {
                process.Start();
                // Must follow Start; stderr is only read asynchronously after this call.
                process.BeginErrorReadLine();
            }
            catch (Exception e) when (
                e is InvalidOperationException
                || e is Win32Exception)
            {
                Log.Warn($"Couldn't start host process for plugin “{startOptions.PluginName}”: {e.Message}");
                return false;
            }

            startOptions.LatestProcess = process;
            startOptions.LatestProcessId = process.TryGetProcessId(startOptions.PluginName, Log) ?? 0;
            startOptions.LatestStartTime = startTime;

            return true;
        }

        private void OnProcessErrorDataReceived(object s, DataReceivedEventArgs e)
        {
            if (disposing)
            {
                return;
            }

            // The event is only queued here; all processing happens under the lock on the handler
            // task.
            processesEvents.Enqueue(new ErrorDataReceivedProcessEvent((Process) s, e));

            try
            {
                // Release may race with Dispose; both exceptions are swallowed because the event
                // is no longer needed.
                semaphore.Release();
            }
            catch (SemaphoreFullException)
            {
            }
            catch (ObjectDisposedException)
            {
            }
        }

        private void OnProcessExited(object s, EventArgs e)
        {
            if (disposing)
            {
                return;
            }

            processesEvents.Enqueue(new ExitedProcessEvent((Process) s, e));

            try
            {
                semaphore.Release();
            }
            catch (SemaphoreFullException)
            {
            }
            catch (ObjectDisposedException)
            {
            }
        }

        /// <summary>
        ///     Handles the <see cref="processesEvents"/>.
        /// </summary>
        /// <param name="token">The cancellation token.</param>
        /// <returns>A task which completed when <paramref name="token"/> became cancelled.</returns>
        private async Task HandleProcessEventsQueue(CancellationToken token)
        {
            // Each semaphore count wakes one pass, and a pass drains the whole queue, so surplus
            // counts only cause empty passes.
            while (!disposing && !token.IsCancellationRequested)
            {
                try
                {
                    // Wait for some event on a Host process
                    await semaphore.WaitAsync(token);

                    while (processesEvents.TryDequeue(out var processEvent))
                    {
                        // Checked per event so a long queue stops draining once disposal begins.
                        if (disposing)
                        {
                            return;
                        }

                        // Processing under syncObj serialises restarts with Start and Dispose.
                        lock (syncObj)
                        {
                            if (disposed)
                            {
                                return;
                            }

                            if (processEvent is ErrorDataReceivedProcessEvent errorDataReceivedProcessEvent)
                            {
                                var process = errorDataReceivedProcessEvent.Process;
                                var data = errorDataReceivedProcessEvent.EventArgs.Data;
                                // Blank stderr lines, including the null that marks end of stream,
                                // are skipped.
                                if (data.IsNullOrWhiteSpace())
                                {
                                    continue;
                                }

                                // An event from a process that was already replaced matches
                                // nothing and is logged as unknown.
                                var startOptions = plugins.SingleOrDefault(o => o.LatestProcess == process);
                                Log.Warn(
                                    startOptions != null
                                        ? $"Error in host process {startOptions.LatestProcessId} for plugin “{startOptions.PluginName}”: {data}"
                                        : $"Error in already closed unknown host process for plugin: {data}");
                            }
                            else if (processEvent is ExitedProcessEvent exitedProcessEvent)
                            {
                                var process = exitedProcessEvent.Process;

                                // Exits of processes no longer tracked, such as connected or
                                // replaced ones, are ignored.
                                var startOptions = plugins.SingleOrDefault(o => o.LatestProcess == process);

                                if (startOptions != null)
                                {
                                    // Host sets an exit code 2 for the known crashes.
                                    // However, if it's unable to finish execution normally (e.g. executable
                                    // was removed or permissions to it were changed), it exits with Stopped
                                    // status which is 3 by default.
                                    // For now, we simply restart plugins on any exit code.
                                    var exitCode = startOptions.LatestProcess?.TryGetExitCode(startOptions.PluginName, Log)?.ToString()
                                                   ?? "Unable to determine process exit code";

                                    Log.Error(
                                        $"Host process {startOptions.LatestProcessId} for plugin “{startOptions.PluginName}” crashed shortly after start with exit code {exitCode}");

                                    // TimeSpan.Zero disables the minimum-uptime check, so only the
                                    // hourly crash limit applies. The lock is re-entered on the
                                    // same thread.
                                    TryRestartOnCrash(
                                        startOptions.LatestProcessId, startOptions.PluginName, TimeSpan.Zero);
                                }
                            }                            
                        }
                    }
                }
                catch (OperationCanceledException)
                {
                    break;
                }
            }
        }

        /// <summary>
        /// Проверяет, нужно ли перезапускать плагин.
        /// </summary>
        /// <param name="startOptions">Опции запуска плагина.</param>
        /// <param name="pluginName">Имя (идентификатор) плагина.</param>
        /// <param name="now">Системное время.</param>
        /// <param name="customMinUptime">Пользовательское минимальное время работы плагина.</param>
        /// <returns><code>true</code>, если нужен перезапуск, <code>false</code> в противном случае</returns>
        private static bool ShouldRestart(
            PluginStartOptions startOptions,
            string pluginName,
            TimeStamp now,
            TimeSpan? customMinUptime)
        {
            var recoveryOptions = startOptions.RecoveryOptions;

            if (recoveryOptions == null)
            {
                Log.Warn($"Crashed plugin “{pluginName}” will not be restarted, because restarting option is disabled.");
                return false;
            }

            // Example: started at 12:00:00 and crashed at 12:00:04 gives 4 s, which is below the
            // default 10 s, so no restart.
            var workTime = now - startOptions.LatestStartTime;
            var minUpTime = customMinUptime ?? recoveryOptions.MinUptime;
            if (workTime < minUpTime)
            {
                Log.Warn(
                    $"Crashed plugin “{pluginName}” will not be restarted, because it crashed immediately after start (uptime was just a {(int) workTime.TotalSeconds} seconds while minimum required uptime is {(int) minUpTime.TotalSeconds}).");
                return false;
            }

            // Drops crashes older than one hour; the newest entry is always "now", so the loop
            // stops before the queue empties.
            while (now - startOptions.LatestCrashes.Peek() > OneHour)
            {
                startOptions.LatestCrashes.Dequeue();
            }

            // Count includes the current crash. With the default limit of 4, the fifth crash
            // within an hour stops restarts.
            if (startOptions.LatestCrashes.Count > recoveryOptions.MaxCrashesPerHour)
            {
                // Converts stored stamps to wall-clock time only for the log message.
                var currentTime = DateTime.Now;
                var crashTimes = 
                    startOptions.LatestCrashes
                        .Select(crashTimeStamp => now - crashTimeStamp)
                        .Select(elapsedTime => currentTime - elapsedTime)
                        .Select(crashTime => crashTime.ToString("HH:mm:ss"))
                        .Join(", ");
                Log.Warn(
                    $"Crashed plugin “{pluginName}” will not be restarted, because it crashed more than {recoveryOptions.MaxCrashesPerHour} times within last hour and exceeded reasonable restarts count limit: {crashTimes}");
                return false;
            }

            return true;
        }

        private sealed class PluginStartOptions
        {
            private EventHandler onProcessExited;
            private DataReceivedEventHandler dataReceivedEventHandler;

            public PluginStartOptions(
                string hostExecutablePath,
                string assemblyPath,
                string className,
                string pluginName,
                int? licenseModuleId,
                RecoveryOptions recoveryOptions,
                EventHandler onProcessExited,
                DataReceivedEventHandler dataReceivedEventHandler)
            {
                this.onProcessExited = onProcessExited;
                this.dataReceivedEventHandler = dataReceivedEventHandler;

                StartInfo = CreateStartInfo(hostExecutablePath, assemblyPath, className, pluginName, licenseModuleId);
                PluginName = pluginName;
                RecoveryOptions = recoveryOptions;

                LatestCrashes = new Queue<TimeStamp>();
            }

            public ProcessStartInfo StartInfo { get; }

            public Process LatestProcess { get; set; }

            public string PluginName { get; }

            public RecoveryOptions RecoveryOptions { get; }

            public TimeStamp LatestStartTime { get; set; }

            public Queue<TimeStamp> LatestCrashes { get; }

            public int LatestProcessId { get; set; }

            /// <summary>
            /// Safe to call repeatedly; after the first call LatestProcess is null.
            /// </summary>
            public void StopTracking()
            {
                if (LatestProcess == null)
                {
                    return;
                }

                LatestProcess.EnableRaisingEvents = false;
                LatestProcess.ErrorDataReceived -= dataReceivedEventHandler;
                LatestProcess.Exited -= onProcessExited;
                // Must come before Dispose, because cancelling the read on a disposed process
                // fails.
                LatestProcess.CancelErrorRead();
                LatestProcess.Dispose();
                LatestProcess = null;
            }

            private static ProcessStartInfo CreateStartInfo(
                string hostExecutablePath, string assemblyPath, string className, string pluginName, int? licenseModuleId)
            {
                // Each plugin logs to its own file, named after the plugin.
                var logPath = Path.Combine(HomePathHelper.LogsPath, $"plugin-{pluginName}.log");

                var startInfo = new ProcessStartInfo(hostExecutablePath)
                {
                    Arguments =  $"/a=\"{assemblyPath}\" /c=\"{className}\" /p=\"{pluginName}\" /m={licenseModuleId ?? 0} /l=\"{logPath}\"",
                    CreateNoWindow = true,
                    UseShellExecute = false,
                    RedirectStandardError = true // allow us to redirect the stream
                };
                return startInfo;
            }
        }
    }
}
