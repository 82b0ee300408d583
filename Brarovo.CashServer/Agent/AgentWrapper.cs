/*
 * Routes agent tasks to one of three places and turns the replies into results for callers: the
 * local agent process through AgentProxy, an in-process emulator for devices marked external, or
 * another agent reached over a WCF channel. Init must run before any task is put, because it
 * creates the proxy and the emulator and subscribes to the proxy's response, crash and start
 * events. A local task registers its callback under its task id. OnAgentResponse parses the XML
 * reply and fills in localized tags, then removes and invokes the matching callback, while a crash
 * fails every waiting callback at once. Tasks other than device list get and set wait until device
 * configuration succeeds, and configuration runs as a chain of background continuations that
 * retries with growing delays and raises DevicesChanged once done. Test checks a single device by
 * its type, locally or through the server's agent service.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Globalization;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using System.Xml.Linq;
using log4net;
using Microsoft.Extensions.Hosting;
using Brarovo.CashServer.Agent.Print;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Logging;
using Brarovo.CashServer.Services.Core;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.AgentTasks;
using Brarovo.CashServer.Services.Data.FrontAgentMessages;
using Brarovo.CashServer.Services.Data.FrontAgentMessages.Extended;
using Brarovo.CashServer.Services.OutOfProcHost;
using Brarovo.CashServer.Services.Scales;
using Brarovo.Data;
using Brarovo.Data.V3;
using Brarovo.Framework.Common;
using IxteMex.Localization.Resources;
using AgentMessage = Brarovo.Data.AgentMessage;
using GetDeviceListTask = Brarovo.Data.GetDeviceListTask;
using SetDeviceListTask = Brarovo.CashServer.Services.Data.AgentTasks.SetDeviceListTask;
using XReportTask = Brarovo.CashServer.Services.Data.AgentTasks.XReportTask;
using AgentDevice = Brarovo.CashServer.Data.AgentDevice;
using GetWeightTask = Brarovo.CashServer.Services.Data.FrontAgentMessages.GetWeightTask;
using PortWriterDriverTask = Brarovo.Data.PortWriterDriverTask;
using PrintTextTask = Brarovo.Data.PrintTextTask;

namespace Brarovo.CashServer.Agent
{
    /// <summary>
    /// Wrapp class to invoke agent exe & get response
    /// </summary>
    public sealed class AgentWrapper : MarshalByRefObject, Services.IAgentWrapper, IDisposable
    {
        /// <summary>
        /// Backs the Log property below.
        /// </summary>
        private readonly LogWrapper logWrapper = new LogWrapper(typeof(AgentWrapper));

        /// <summary>
        /// Collaborators stored once by the constructor; agentProxy stays null until Init creates
        /// it.
        /// </summary>
        private IOutOfProcHostsService _outOfProcHostsService;
        private AgentProxy agentProxy;
        private ISerializationService _serializationService;
        private IConfigService _configService;
        private IRmsConnectionService _rmsConnectionService;
        private INetworkingService _networkingService;
        private IEntitiesManager _entitiesManager;
        private IServiceCaller _serviceCaller;
        private IMessageService _messageService;
        private IDevicesService _devicesService;
        private IServiceClientFactory _serviceClientFactory;
        private ICurrentUserService _currentUserService;
        private IHostApplicationLifetime _hostApplicationLifetime;

        /// <summary>
        /// Matches placeholders of the form {$Name} where Name is letters or digits only; group 1
        /// captures the name, so "{$Abc1}" yields "Abc1" for the resource lookup in
        /// OnAgentResponse.
        /// </summary>
        private static readonly Regex TagPattern = new Regex(@"{\$([a-zA-Z\d]+)}", RegexOptions.Compiled);

        /// <summary>
        /// AgentId - default agent if device id not stated
        /// </summary>
        private static readonly Guid AgentId = new Guid("11111111-0000-0000-0000-000000000001");

        /// <summary>
        /// Serves tasks for devices whose IsExternal flag is set, so those never reach the agent
        /// process; created in Init.
        /// </summary>
        private AgentEmulator agentEmulator;
        /// <summary>
        /// Guards agentTaskCallbacks, which the task-putting threads, the response handler and the
        /// crash handler all touch.
        /// </summary>
        private readonly object syncObj = new object();

        /// <summary>
        /// Pending local tasks keyed by task id, with Guid.Empty used when a task has no id; an
        /// entry is added in PutTaskInternal and removed under syncObj by either a response or a
        /// crash, so each registered callback is taken out of the map once.
        /// </summary>
        private readonly Dictionary<Guid, AgentCallBack> agentTaskCallbacks =
            new Dictionary<Guid, AgentCallBack>();

        /// <summary>
        /// Handler passed to Init, invoked after each agent process start.
        /// </summary>
        private Action agentStartedHandler;

        #region Configure agent devices

        /// <summary>
        /// True once configuration succeeded or the agent configured itself; reset on every agent
        /// start, and while false most tasks wait for configuration first.
        /// </summary>
        private bool configured;

        /// <summary>
        /// Device list task still to be sent to the agent; null when nothing is pending, and
        /// cleared after a successful send.
        /// </summary>
        private Services.Data.FrontAgentMessages.AgentMessage configureAgentMessage;
        /// <summary>
        /// Completed with the outcome of the current configuration cycle; waiting tasks hang on its
        /// Task, and it is replaced when a new cycle starts after the old one completed.
        /// </summary>
        private TaskCompletionSource<AgentPostResult> configureTcs = new TaskCompletionSource<AgentPostResult>();
        /// <summary>
        /// Consecutive failed configuration attempts; sets the retry delay and decides when the
        /// error message is shown.
        /// </summary>
        private int configurationErrorCount = 0;
        /// <summary>
        /// Cancels a pending retry delay when configuration must restart at once; replaced after
        /// each cancel so later delays get a fresh token.
        /// </summary>
        private CancellationTokenSource delayAfterErrorCts = new CancellationTokenSource();
        /// <summary>
        /// Tail of the continuation chain; each attempt is appended here, so attempts run one after
        /// another and never overlap.
        /// </summary>
        private Task configureWorkerTask = Task.CompletedTask;

        /// <summary>
        /// Guards every configuration field above.
        /// </summary>
        private readonly object configureSyncObj = new object();

        #endregion

        #region Constructors

        /// <summary>
        /// Creates new <see cref="AgentWrapper"/>.
        /// </summary>
        public AgentWrapper(
            IOutOfProcHostsService outOfProcHostsService,
            ISerializationService serializationService,
            IConfigService configService,
            IRmsConnectionService rmsConnectionService,
            INetworkingService networkingService,
            IEntitiesManager entitiesManager,
            IServiceCaller serviceCaller,
            IMessageService messageService,
            IDevicesService devicesService,
            IServiceClientFactory serviceClientFactory,
            ICurrentUserService currentUserService,
            IHostApplicationLifetime hostApplicationLifetime)
        {
            // Only stores dependencies; no work happens until Init.
            _outOfProcHostsService = outOfProcHostsService;
            _serializationService = serializationService;
            _configService = configService;
            _rmsConnectionService = rmsConnectionService;
            _networkingService = networkingService;
            _entitiesManager = entitiesManager;
            _serviceCaller = serviceCaller;
            _messageService = messageService;
            _devicesService = devicesService;
            _serviceClientFactory = serviceClientFactory;
            _currentUserService = currentUserService;
            _hostApplicationLifetime = hostApplicationLifetime;
        }

        #endregion

        #region Private properties

        private ILog Log
        {
            get { return logWrapper.Log; }
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Инициализация обертки.
        /// </summary>
        /// <param name="onAgentStarted">Вызывается при старте агента.</param>
        public void Init(Action onAgentStarted)
        {
            // Creates the proxy and emulator; must be called once before tasks are executed, since
            // PutTaskInternal uses both.
            Log.Debug("Create AgentProxy..");
            agentProxy = new AgentProxy(_outOfProcHostsService, _configService);

            agentStartedHandler = onAgentStarted;
            // Handlers are attached before agentProxy.Init, so events the proxy raises once
            // initialized reach this wrapper.
            agentProxy.OnAgentResponse += OnAgentResponse;
            agentProxy.OnAgentCrashed += OnAgentCrashed;
            agentProxy.OnAgentStarted += AgentStarted;
            agentProxy.Init();

            // The emulator gets this wrapper back through its context together with the machine
            // name, the configured agent id and the emulator id, and stops with the application's
            // stopping token.
            var agentEmulatorContext = new AgentEmulatorContext(this, Environment.MachineName,
                _configService.CashServerConfig.AgentId, _configService.CashServerConfig.CashRegisterEmulatorId);

            agentEmulator = new AgentEmulator(agentEmulatorContext, _configService, _rmsConnectionService,
                _devicesService, _entitiesManager.ServerEntities, _serviceClientFactory,
                _hostApplicationLifetime.ApplicationStopping);
        }

        /// <summary>
        /// Освобождает неуправляемые ресурсы.
        /// </summary>
        public void Dispose()
        {
            // Both parts may be null if Init never ran, hence the checks.
            if (agentEmulator != null)
            {
                agentEmulator.Dispose();
            }

            if (agentProxy != null)
            {
                // Handlers are detached before the proxy is disposed, so no response or crash
                // handler here runs against a disposed proxy.
                agentProxy.OnAgentResponse -= OnAgentResponse;
                agentProxy.OnAgentCrashed -= OnAgentCrashed;
                agentProxy.OnAgentStarted -= AgentStarted;

                agentProxy.Dispose();
            }
        }

        #endregion

        #region Agent events handling

        /// <summary>
        /// Builds one failed result with the localized crash text; it carries no task id and is
        /// shared by every callback cleared on a crash.
        /// </summary>
        private static AgentPostResult BuildAgentCrashedResult()
        {
            var agentCrashedResult = new AgentErrorResult();
            agentCrashedResult.Success = false;
            agentCrashedResult.Message = CommonLocalResources.AgentCrashedError;

            return agentCrashedResult;
        }

        /// <summary>
        /// Marks devices as unconfigured on every process start, so the next task needing
        /// configuration triggers a configuration cycle for the new process, then notifies the Init
        /// handler.
        /// </summary>
        private void AgentStarted(object sender, EventArgs args)
        {
            Log.Info("Agent process started.");

            // требуем заново сконфигурировать агента при каждом запуске
            lock (configureSyncObj)
            {
                configured = false;
            }

            if (agentStartedHandler != null)
                agentStartedHandler();
        }

        /// <summary>
        /// A crash completes every waiting task with a failure instead of leaving callers blocked.
        /// </summary>
        private void OnAgentCrashed(object sender, EventArgs args)
        {
            Log.Error("Agent process crashed. Reset all waiting calls and callbacks.");
            ClearTasksQueueOnAgentCrash();
        }

        /// <summary>
        /// Each pending callback is started with BeginInvoke rather than run on this thread, so
        /// callback code never runs while syncObj is held.
        /// </summary>
        private void ClearTasksQueueOnAgentCrash()
        {
            lock (syncObj)
            {
                var agentCrashedResult = BuildAgentCrashedResult();
                foreach (var taskCallBack in agentTaskCallbacks.Values)
                {
                    taskCallBack.BeginInvoke(agentCrashedResult, null, null);
                }

                // After clearing, a late reply for one of these ids finds no entry and is only
                // logged by TaskInvokeWithResult.
                agentTaskCallbacks.Clear();
            }
        }

        /// <summary>
        /// Handles each raw XML reply from the local agent process.
        /// </summary>
        private void OnAgentResponse(object sender, EventArgs<string> agentResponse)
        {
            Log.Debug("Receive agent callback: " + agentResponse.Value);

            // Every {$Name} tag whose name has a localized resource is replaced in all its
            // occurrences; tags with no resource stay as they are, so a reply with {$A} and {$B}
            // where only A is known keeps {$B} literally.
            var sb = new StringBuilder(agentResponse.Value);
            foreach (Match m in TagPattern.Matches(agentResponse.Value))
            {
                var resValue = AgentLocalResources.TryGetResource(m.Groups[1].Value);
                if (resValue != null)
                    sb.Replace(m.Value, resValue);
            }

            var agentResponseValue = sb.ToString();

            // The reply is parsed after substitution, so the localized text ends up inside the
            // result's fields.
            var postResult = _serializationService.FromXml<AgentPostResult>(agentResponseValue);

            TaskInvokeWithResult(postResult);
        }

        /// <summary>
        /// Delivers a result to the callback registered under its TaskId, with a null TaskId looked
        /// up as Guid.Empty.
        /// </summary>
        private void TaskInvokeWithResult(AgentPostResult result)
        {
            AgentCallBack agentCallBack;
            lock (syncObj)
            {
                // An unknown id, such as one already cleared by a crash, is logged and the result
                // is dropped.
                if (!agentTaskCallbacks.TryGetValue(result.TaskId ?? Guid.Empty, out agentCallBack))
                {
                    Log.Error("Internal error: can not found agent task with id = " +
                              (result.TaskId ?? Guid.Empty));
                    return;
                }

                Log.Debug("Remove agent task from queue");

                // Removal happens under the same lock as the crash clearing, so a response and a
                // crash racing for one task never both invoke its callback.
                agentTaskCallbacks.Remove(result.TaskId ?? Guid.Empty);
            }

            // вызываем callback-делегат асинхронно - иначе, если delegate сделает ExecuteTask, будет зависон getChannel
            Log.Debug("Begin invoke callback delegate..");
            // Run asynchronously because a callback that itself executes a task would otherwise
            // hang while obtaining a channel.
            agentCallBack.BeginInvoke(result, null, null);
        }

        #endregion

        /// <summary>
        /// Appends details to the given error text: the agent's name, empty if the agent is not
        /// among server entities, and the device's friendly name, empty when device is null, as it
        /// is whenever PutTask was given an explicit agent id.
        /// </summary>
        private string BuildCommunicationErrorDescription(IAgentDevice device, Guid agentId, string error)
        {
            var agent = _entitiesManager.ServerEntities.TryGet<global::Brarovo.CashServer.Data.Agent>(agentId);
            return error + string.Format(CommonLocalResources.AgentCommunicationErrorDetails,
                       agent != null ? agent.Name : string.Empty,
                       device?.FriendlyName ?? string.Empty);
        }

        /// <summary>
        /// Chooses where a task goes and always answers through callback: local tasks answer later
        /// through PutTaskInternal, while remote and address errors answer on this thread.
        /// </summary>
        private void PutTask(AgentMessage agentTask, AgentCallBack callback, Guid? specificAgentId = null)
        {
            if (agentTask == null)
                throw new ArgumentNullException("agentTask");
            if (callback == null)
                throw new ArgumentNullException("callback");

            var agentIdLocal = specificAgentId;
            AgentDevice device = null;

            // если deviceId == AgentId и specificAgentId == null or specificAgentId == _configService.CashServerConfig.AgentId
            // то отправляем на локальный агент
            // иначе ищем на какой другой агент отправить, затем поднимаем клиента и шлем на другой агент
            var deviceId = agentTask.DeviceId ?? Guid.Empty;

            // Tasks for the default agent device run locally when no agent is named or the named
            // one is this server's own agent; naming another agent sends even such a task onward.
            if (deviceId == AgentId && (!specificAgentId.HasValue || specificAgentId == _configService.CashServerConfig.AgentId))
            {
                PutTaskInternal(agentTask, callback);
                return;
            }

            // A device unknown to the server entities is still local if the local agent reports
            // it; this check is a full synchronous GetDevicesList round trip to the agent.
            if (!_entitiesManager.ServerEntities.Contains(deviceId))
            {
                if (GetDevicesList(null).AgentDevices.Any(agentDeviceInfo => (agentDeviceInfo.Id ?? Guid.Empty) == deviceId))
                {
                    // значит есть устройство на локальном агенте. должно быть промоделировано
                    PutTaskInternal(agentTask, callback);
                    return;
                }
            }

            // не было указано конкретного Id агента. но это даже не AgentId
            if (!agentIdLocal.HasValue)
            {
                // Only here is the device looked up, so error texts for an explicitly named agent
                // carry an empty device name.
                device = _entitiesManager.ServerEntities.Get<AgentDevice>(deviceId);
                agentIdLocal = device.AgentId;
                if (device.AgentId == _configService.CashServerConfig.AgentId)
                {
                    PutTaskInternal(agentTask, callback);
                    return;
                }
            }

            // нужно искать внешний агент
            var agent = _entitiesManager.ServerEntities.Get<IAgent>(agentIdLocal.Value);
            // A remote agent is needed; with no known network address the callback gets an error
            // at once and nothing is sent.
            var address = _networkingService.GetAgentAddress(agent);
            if (address == null)
            {
                var error = BuildCommunicationErrorDescription(device, agentIdLocal.Value,
                    CommonLocalResources.AgentCommunicationError);
                var errorResult = new AgentErrorResult(
                    deviceId, 
                    0, 
                    null,
                    (agentTask.Id ?? Guid.Empty),
                    false,
                    error,
                    0, 
                    0,
                    error);

                callback(errorResult);

                return;
            }

            // A new channel per call; open, send and close run synchronously, and the remote reply
            // is XML parsed into the result handed straight to callback, bypassing
            // agentTaskCallbacks.
            var service = _serviceCaller.CreateChannel<IFrontAgentService>(address);
            var channel = (IChannel)service;

            var xmlMessage = _serializationService.ToXml(agentTask);
            try
            {
                try
                {
                    channel.Open();
                    var answer = service.PutTask(xmlMessage);
                    channel.Close();

                    var result = _serializationService.FromXml<AgentPostResult>(answer);
                    callback(result);
                }
                catch (TargetInvocationException ex)
                {
                    if (ex.InnerException != null)
                        throw ex.InnerException;
                    throw;
                }
            }
            catch (TimeoutException ex)
            {
                // Every failure path aborts the channel rather than closing it.
                channel.Abort();
                var error = BuildCommunicationErrorDescription(device, agentIdLocal.Value,
                    CommonLocalResources.AgentTimeoutError);
                // Timeouts become a failed result whose details hold the exception message.
                var errorResult = new AgentErrorResult(
                    deviceId,
                    0,
                    null,
                    (agentTask.Id ?? Guid.Empty),
                    false,
                    error,
                    0,
                    0,
                    ex.Message);

                callback(errorResult);
            }
            catch (CommunicationException ex)
            {
                channel.Abort();
                var error = BuildCommunicationErrorDescription(device, agentIdLocal.Value,
                    CommonLocalResources.AgentCommunicationError);
                // The inner exception's message is preferred as details, falling back to the
                // exception's own.
                var exceptionDetails = ex.InnerException != null ? ex.InnerException.Message : ex.Message;
                var errorResult = new AgentErrorResult(
                    deviceId,
                    0,
                    null,
                    (agentTask.Id ?? Guid.Empty),
                    false,
                    error,
                    0,
                    0,
                    exceptionDetails);

                callback(errorResult);
            }
            catch (Exception)
            {
                // Any other error is rethrown to the caller and the callback is not invoked.
                channel.Abort();
                throw;
            }
        }

        /// <summary>
        /// Добавляет задачу в очередь.
        /// </summary>
        /// <param name="agentTask">Задача агента.</param>
        /// <param name="callback">Блок кода, вызываемый при завершении задачи.</param>
        internal void PutTaskInternal(AgentMessage agentTask, AgentCallBack callback)
        {
            // Registers the callback and sends the task to the emulator or the local agent
            // process.
            if (agentTask == null)
                throw new ArgumentNullException("agentTask");
            if (callback == null)
                throw new ArgumentNullException("callback");

            try
            {
                var strTask = _serializationService.ToXml(agentTask);

                lock (syncObj)
                {
                    // Registration comes before dispatch, so a reply that arrives quickly still
                    // finds its callback; the map's Add throws on a duplicate id, which lands in
                    // the catch below.
                    agentTaskCallbacks.Add(agentTask.Id ?? Guid.Empty, callback);
                }

                // DeviceId.Value throws when the task has no device id; that too ends in the catch
                // below.
                var device = _entitiesManager.ServerEntities.TryGet<IAgentDevice>(agentTask.DeviceId.Value);

                if (device != null && device.IsExternal)
                {
                    // The emulator answers synchronously without a task id, so the id is copied in
                    // to match the registration.
                    var postResult = agentEmulator.ProcessExternalDeviceMessage(agentTask);
                    postResult.TaskId = agentTask.Id;
                    TaskInvokeWithResult(postResult);
                }
                else
                {
                    // Print text and port writer tasks are logged only when the device enables
                    // verbose printing; every other task is always logged.
                    if (!(agentTask is PrintTextTask || agentTask is PortWriterDriverTask) ||
                     ShouldLogVerbosePrinting(device, agentTask))
                    {
                        Log.Info("Send agent request: " + strTask);
                    }

                    // The reply arrives later through OnAgentResponse, which finds the callback
                    // registered above.
                    agentProxy.PutAgentRequest(strTask);
                }
            }
            catch (Exception ex)
            {
                // Failures become an error result routed through TaskInvokeWithResult, so the
                // registered callback is removed and invoked like a normal reply.
                Log.Error("Unexpected error: " + ex);

                var agentErrorResult = new AgentErrorResult(
                    agentTask.DeviceId.GetValueOrDefault(),
                    0,
                    null,
                    (agentTask.Id ?? Guid.Empty),
                    false, 
                    CommonLocalResources.AgentUnhandledException, 
                    0, 
                    0, 
                    ex.Message);

                TaskInvokeWithResult(agentErrorResult);
            }
        }

        /// <summary>
        /// False for any other task type; for print text and port writer tasks true only if the
        /// device's settings are PortWriterDriverSettings with verbose printing enabled, and false
        /// for a null device.
        /// </summary>
        private static bool ShouldLogVerbosePrinting(IAgentDevice device, AgentMessage agentTask)
        {
            var any = agentTask is PrintTextTask || agentTask is PortWriterDriverTask;
            if (!any)
                return false;

            var portWriterDriverSettings = (device?.Settings as PortWriterDriverSettings);
            return portWriterDriverSettings != null && portWriterDriverSettings.EnableVerbosePrintingLog;
        }

        #region Public methods

        /// <summary>
        /// Добавляет задачу в очередь.
        /// </summary>
        /// <param name="agentTask">Задача агента.</param>
        /// <returns></returns>
        public Task<AgentPostResult> ExecuteTaskAsync(Services.Data.FrontAgentMessages.AgentMessage agentTask)
        {
            // Converts the DTO into the data-layer message before routing.
            return ExecuteTaskAsyncInternal(agentTask.ConvertFromDTO<AgentMessage>());
        }

        /// <summary>
        /// Only device list get and set tasks skip the wait for configuration.
        /// </summary>
        private bool NeedConfigureBeforeTask(AgentMessage agentTask)
        {
            return !(agentTask is GetDeviceListTask || agentTask is SetDeviceListTask);
        }

        /// <summary>
        /// The callback passed down is tcs.SetResult, so the returned task completes when the
        /// routed task's result arrives.
        /// </summary>
        private Task<AgentPostResult> ExecuteTaskAsyncInternal(AgentMessage agentTask, Guid? agentId = null)
        {
            if (agentTask == null)
                throw new ArgumentNullException(nameof(agentTask));

            var tcs = new TaskCompletionSource<AgentPostResult>();
            // With configuration done, PutTask runs on the caller's thread, so its exceptions
            // reach the caller directly instead of through the task.
            if (configured || !NeedConfigureBeforeTask(agentTask))
            {
                PutTask(agentTask, tcs.SetResult, agentId);
            }
            else
            {
                // Otherwise the task waits on the current configuration cycle; passing true
                // cancels any pending retry delay so an attempt starts promptly.
                StartOrContinueConfigure(true).ContinueWith(agentResponse =>
                {
                    if (agentResponse.Result.Success)
                    {
                        // A task PutTask refuses (a device not among the entities) fails for its caller, as
                        // it does when no configuration is awaited.
                        try
                        {
                            PutTask(agentTask, tcs.SetResult, agentId);
                        }
                        catch (Exception e)
                        {
                            tcs.SetException(e);
                        }
                    }
                    else
                    {
                        // A failed configuration completes the task with an error wrapping the
                        // configuration message, and the task itself is never sent.
                        tcs.SetResult(new AgentErrorResult
                        {
                            Success = false,
                            Message = string.Format(AgentLocalResources.ErrorConfigureAgentDevicesFormat, agentResponse.Result.Message)
                        });
                    }
                });
            }

            return tcs.Task;
        }

        /// <summary>
        /// Добавляет задачу в очередь.
        /// </summary>
        /// <param name="agentTask">Задача агента.</param>
        /// <returns></returns>
        public AgentPostResult ExecuteTask(Services.Data.FrontAgentMessages.AgentMessage agentTask)
        {
            // Blocks until the task's result arrives.
            return ExecuteTaskInternal(agentTask);
        }

        /// <summary>
        /// Добавляет задачу в очередь.
        /// </summary>
        /// <param name="agentTask">Задача агента.</param>
        /// <returns></returns>
        [Obsolete("Только для Weldelix")]
        public AgentPostResult ExecuteTask(AgentMessage agentTask)
        {
            if (agentTask == null)
                throw new ArgumentNullException(nameof(agentTask));

            // Blocks the calling thread on the result of the routed task.
            return ExecuteTaskAsyncInternal(agentTask).Result;
        }

        public AgentPostResult ExecuteTaskInternal(Services.Data.FrontAgentMessages.AgentMessage agentTask, Guid? agentId = null)
        {
            if (agentTask == null)
                throw new ArgumentNullException(nameof(agentTask));

            // agentId is forwarded so PutTask can send the task to that agent.
            return ExecuteTaskAsyncInternal(agentTask.ConvertFromDTO<AgentMessage>(), agentId).Result;
        }

        /// <summary>
        /// Starts configuring the local agent's devices with a new list, or marks devices
        /// configured when given null.
        /// </summary>
        public void ConfigureDevices(List<AgentDeviceItem> devices)
        {
            lock (configureSyncObj)
            {
                // A completed cycle is replaced so tasks arriving from now on wait for this new
                // configuration.
                if (configureTcs.Task.IsCompleted)
                {
                    // перезапуск
                    configureTcs = new TaskCompletionSource<AgentPostResult>();
                }

                // Null means the agent configured itself, so nothing is sent.
                if (devices == null)
                {
                    // агент сконфигурировал сам автоматически
                    configured = true;
                    return;
                }

                configured = false;
                // Replacing the message makes an attempt still running with the older message
                // discard its result through the ReferenceEquals check in TryConfigure.
                configureAgentMessage = new Services.Data.FrontAgentMessages.SetDeviceListTask(devices, AgentId);
                StartOrContinueConfigure(true);
            }
        }

        /// <summary>
        /// Appends one configuration attempt plus its result handler to the worker chain and
        /// returns the task of the current cycle.
        /// </summary>
        private Task<AgentPostResult> StartOrContinueConfigure(bool restartNow)
        {
            lock (configureSyncObj)
            {
                // Cancelling the delay also cancels its retry continuation, which runs only when
                // not cancelled.
                if (restartNow)
                {
                    // отменим ожидание, если шла задержка после ошибки
                    delayAfterErrorCts.Cancel();
                    delayAfterErrorCts = new CancellationTokenSource();
                }

                // A cycle that completed, by success or by failure, is replaced only while a
                // message is still pending, so new waiters wait for the next outcome.
                if (configureTcs.Task.IsCompleted && configureAgentMessage != null)
                {
                    // был успешный конфигура при запуске, или уже предыдущий цикл ошибок закончился. начнем новый цикл
                    configureTcs = new TaskCompletionSource<AgentPostResult>();
                }

                // запускаем на фоне
                configureWorkerTask = configureWorkerTask
                    .ContinueWith(_ => TryConfigure())
                    .ContinueWith(agentResult =>
                    {
                        bool showError = false;
                        lock (configureSyncObj)
                        {
                            // The counter restarts after any success, so a later failure streak
                            // again begins at a 2 second delay.
                            if (configured || agentResult.Result.Success)
                            {
                                // сбрасываем счетчик ошибок
                                configurationErrorCount = 0;
                            }
                            else
                            {
                                // ошибка
                                configurationErrorCount++;
                            }

                            // Raised while configureSyncObj is held, on the continuation's thread.
                            if (configured)
                            {
                                DevicesChanged?.Invoke(this, EventArgs.Empty);
                            }
                            else if (agentResult.Result.Success)
                            {
                                // конфигурация еще не завершена, продолжаем
                                StartOrContinueConfigure(false);
                            }
                            else
                            {
                                // экспоненциальная задержка, не более 128 секунд
                                Task.Delay(1000 << Math.Min(7, configurationErrorCount), delayAfterErrorCts.Token)
                                    .ContinueWith(__ => StartOrContinueConfigure(false),
                                                TaskContinuationOptions.NotOnCanceled);
                                // показым ошибку только 1 раз и только 1 раз, после чего она погаснет
                                showError = configurationErrorCount == 4;
                            }
                        }

                        // The message is added outside the lock.
                        if (showError)
                        {
                            _messageService.AddErrorMessage(string.Format(
                                AgentLocalResources.ErrorConfigureAgentDevicesFormat,
                                agentResult.Result.Message),
                                "braratro Agent");
                        }
                    });
                return configureTcs.Task;
            }
        }

        /// <summary>
        /// Sends the pending configuration message once and records the outcome; runs on the worker
        /// chain.
        /// </summary>
        private AgentPostResult TryConfigure()
        {
            Services.Data.FrontAgentMessages.AgentMessage curToConfigure;
            lock (configureSyncObj)
            {
                // No pending message means nothing to send, so waiters are released with success
                // and devices count as configured.
                if (configureAgentMessage == null)
                {
                    // просто разблокировали ожидания. для других устройств не должно быть нужды в конфигурировании
                    configureTcs.TrySetResult(new AgentOkResult(true));
                    configured = true;
                    return new AgentOkResult(true);
                }
                curToConfigure = configureAgentMessage;
            }

            // Runs outside the lock and blocks this thread for the whole agent round trip, so
            // ConfigureDevices can replace the message meanwhile.
            var result = ExecuteTaskInternal(curToConfigure);

            lock (configureSyncObj)
            {
                if (!ReferenceEquals(curToConfigure, configureAgentMessage))
                {
                    // кто-то заберал через cancel pending планирование конфигурации ошибочных таски и начал новый поток конфигурации с более новым message
                    return result;
                }

                // On failure the message is kept for the retry, and current waiters get the
                // failure result.
                if (!result.Success)
                {
                    configureTcs.TrySetResult(result);
                    return result;
                }

                // On success the message is cleared, so later attempts take the no-message path
                // above.
                configureAgentMessage = null;
                configureTcs.TrySetResult(result);
                configured = true;
            }
            return result;
        }

        /// <summary>
        /// Возвращает список устройств агента.
        /// </summary>
        /// <param name="agentId">Id агента</param>
        /// <returns>Информация об устройствах агента.</returns>
        public AgentInfo GetDevicesList(Guid? agentId = null)
        {
            // Each call uses a new task id and addresses the default agent device, so PutTask
            // sends it to the local agent unless agentId names another agent.
            var agentTask = new Services.Data.FrontAgentMessages.GetDeviceListTask(true, Guid.NewGuid(), AgentId);

            var result = ExecuteTaskInternal(agentTask, agentId);

            // A result that is not AgentInfo, such as an error, yields an empty device list;
            // Success is copied but the failure message is not.
            var agentInfoList = (result as AgentInfo)?.AgentDevices ?? Enumerable.Empty<AgentDeviceInfo>();

            var agentInfo = new AgentInfo();
            agentInfo.Success = result.Success;
            agentInfo.AgentDevices.AddRange(agentInfoList);

            // Эта информация необходима для корректного декодирования сообщений об ошибках.
            agentInfo.InstalledUICulture = CultureInfo.InstalledUICulture.Name;
            agentInfo.OemCodePage = CultureInfo.InstalledUICulture.TextInfo.OEMCodePage;

            return agentInfo;
        }

        /// <summary>
        /// Проверяет работоспособность устройства.
        /// </summary>
        /// <param name="deviceId">Id устройства</param>
        /// <param name="testKind">Тип теста</param>
        /// <param name="msg">Сообщение об ошибке.</param>
        /// <param name="changeProgressBarMessage">Отображение операций на прогресс баре</param>
        /// <returns>true - тест прошел успешно.</returns>
        public bool Test(Guid deviceId, DeviceTestKind testKind, out string msg,
            Action<string> changeProgressBarMessage = null)
        {
            msg = null;

            AgentPostResult result;

            try
            {
                var device = _entitiesManager.ServerEntities.TryGet<IAgentDevice>(deviceId);
                if (device == null)
                {
                    Log.Warn($"Device with id {deviceId} was not found");
                    return false;
                }

                // Scales, cash registers and printers are tested here only when they belong to
                // this server's agent; all other cases go to the server's agent service.
                var isLocalDevice = (device.AgentId == _configService.CashServerConfig.AgentId);
                var user = _currentUserService.ActiveSession?.User;

                if (device.Settings == null)
                {
                    Log.Warn($"Device with id {deviceId} is not configured");
                    msg = HardwareSetupLocalResources.DeviceNotConfiguredError;
                    return false;
                }

                if (device.Settings.JavaDevice == DeviceType.SCALE_DEVICE.DeviceTypeName && isLocalDevice)
                {
                    // External scales are measured through the devices service, others through a
                    // weight task sent to the agent.
                    if (IsExternalDeviceTask(deviceId))
                        result = _devicesService.MeasureWeight(deviceId);
                    else
                        result = ExecuteTask(new GetWeightTask(true, Guid.NewGuid(), deviceId));

                    if (result.Success)
                    {
                        var weightResult = result as ScaleWeightResult;
                        if (weightResult != null)
                        {
                            // Formats the weight with the invariant culture; a null weight prints
                            // as 0.
                            msg = string.Format(CultureInfo.InvariantCulture,
                                HardwareSetupLocalResources.ScalesWeightFormat,
                                weightResult.Weight.GetValueOrDefault());
                        }
                    }
                }
                else if (device.Settings.JavaDevice == DeviceType.CASH_REGISTER.DeviceTypeName && isLocalDevice)
                {
                    // The agent-task XReportTask is built for the external path only; the agent
                    // path sends a separate extended XReportTask DTO.
                    var agentTask = new XReportTask(deviceId, user);

                    if (IsExternalDeviceTask(deviceId))
                        result = _devicesService.DoXReport(deviceId, agentTask, user, changeProgressBarMessage);
                    else
                        result = ExecuteTask(new Services.Data.FrontAgentMessages.Extended.XReportTask(true, Guid.NewGuid(), deviceId));
                }
                else if (device.Settings.JavaDevice == DeviceType.PRINTER_DEVICE.DeviceTypeName && isLocalDevice)
                {
                    var printingDevice = device as IPrintingDevice;
                    if (printingDevice == null)
                    {
                        Log.Warn("Printing device not found.");
                        return false;
                    }

                    XElement pattern;
                    // The default test kind and external printers get a full sample receipt; other
                    // test kinds on agent printers send a bare test element.
                    if ((testKind == DeviceTestKind.DEFAULT) || IsExternalDeviceTask(deviceId))
                    {
                        pattern = new XElement("doc",
                            new XElement("f0", HardwareSetupLocalResources.PrinterTestTextRow1),
                            new XElement("f0", HardwareSetupLocalResources.PrinterTestTextRow2),
                            new XElement("f0", HardwareSetupLocalResources.PrinterTestTextRow3),
                            new XElement("line", new XAttribute("symbols", "=")),
                            new XElement("f2", HardwareSetupLocalResources.PrinterTestTextRow4),
                            new XElement("f1", HardwareSetupLocalResources.PrinterTestTextRow5),
                            new XElement("f0", HardwareSetupLocalResources.PrinterTestTextRow6),
                            new XElement("line", new XAttribute("symbols", "=")),
                            new XElement("f0", HardwareSetupLocalResources.PrinterTestTextRow7),
                            new XElement("f0", HardwareSetupLocalResources.PrinterTestTextRow8),
                            new XElement("f0", HardwareSetupLocalResources.PrinterTestTextRow9),
                            new XElement("f0", HardwareSetupLocalResources.PrinterTestTextRow10),
                            new XElement("f0", HardwareSetupLocalResources.PrinterTestTextRow11),
                            new XElement("f1", Environment.NewLine),
                            new XElement("f1", Environment.NewLine),
                            new XElement("f1", Environment.NewLine),
                            new XElement("pagecut"));
                    }
                    else
                    {
                        pattern = new XElement("test");
                    }

                    // Blocks until printing finishes.
                    result = PrintManager.PrintDocument(printingDevice, pattern).Result;
                }
                else
                {
                    var resultTask = _serviceClientFactory.AgentService.ExecuteDeviceTest(deviceId, testKind);

                    // Blocks on the service call.
                    result = resultTask.CallSync();
                }
            }
            catch (BrarovoServiceConnectionException)
            {
                Log.Warn($"Unable to test hardware. No server connection.");
                return false;
            }
            catch (BrarovoServiceException brarovoException)
            {
                Log.WarnFormat("Unable to test hardware {0}. {1}", deviceId, brarovoException.Message);
                return false;
            }

            // Keeps a weight message already set above; otherwise uses the generic success text or
            // the result's own message.
            if (msg == null)
            {
                msg = result.Success ? HardwareSetupLocalResources.HardwareTestSuccessMessage : result.Message;
            }

            return result.Success;
        }

        /// <summary>
        /// False for devices not among the server entities.
        /// </summary>
        private bool IsExternalDeviceTask(Guid deviceId)
        {
            var device = _entitiesManager.ServerEntities.TryGet<IAgentDevice>(deviceId);
            return device != null && device.IsExternal;
        }

        #endregion

        /// <summary>
        /// Raised by the configuration result handler whenever devices count as configured after an
        /// attempt.
        /// </summary>
        public event EventHandler DevicesChanged;
    }
}
