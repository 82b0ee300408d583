/*
 * Runs a background worker that acts as an agent toward the server. It waits for the RMS
 * connection to report Connected, asks the agent service for a task, and picks a handler by the
 * message's runtime type. It then posts the handler's result back, tagged with the task id.
 * Devices flagged external and owned by this cash server's agent id are served by the devices
 * service; other devices go to the context's native execution, and some message types get an
 * unsupported-command result. ProcessExternalDeviceMessage reuses the same handler table with a
 * null context. The worker stops only when the cancellation token fires, and Dispose waits for it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Reactive.Threading.Tasks;
using System.Threading;
using System.Threading.Tasks;
using log4net;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Core;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.AgentTasks;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Common;
using Brarovo.Data;
using Brarovo.Data.V3;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Helpers;
using IxteMex.Localization.Resources;
using AgentDeviceInfo = Brarovo.Data.AgentDeviceInfo;
using AgentDriverHelper = Brarovo.Data.AgentDriverHelper;
using CashServerDriverSettings = Brarovo.Data.CashServerDriverSettings;
using DeviceType = Brarovo.Data.DeviceType;
using UriHostNameType = System.UriHostNameType;
using PayInTask = Brarovo.CashServer.Services.Data.AgentTasks.PayInTask;
using PayOutTask = Brarovo.CashServer.Services.Data.AgentTasks.PayOutTask;
using PrintTextTask = Brarovo.CashServer.Services.Data.AgentTasks.PrintTextTask;
using XReportTask = Brarovo.CashServer.Services.Data.AgentTasks.XReportTask;

namespace Brarovo.CashServer.Agent
{
    /// <summary>
    /// Owns one worker thread started from the constructor; the thread's lifetime is bound to the
    /// cancellation token passed in, not to Dispose.
    /// </summary>
    internal sealed class AgentEmulator : IDisposable
    {
        /// <summary>
        /// Background thread at below-normal priority, so it never keeps the process alive on its
        /// own.
        /// </summary>
        private readonly Thread thread;
        
        /// <summary>
        /// Makes a second Dispose call a no-op, so the thread is joined at most once.
        /// </summary>
        private bool disposed;
        /// <summary>
        /// Only exit signal for the worker loop; the same token is passed on to the connection wait
        /// and to every service call.
        /// </summary>
        private readonly CancellationToken cancellationToken;

        private ILog Log => logWrapper.Log;
        private readonly LogWrapper logWrapper = new LogWrapper(typeof(AgentEmulator));

        private readonly AgentEmulatorContext context;
        
        private readonly IConfigService configService;

        private readonly IRmsConnectionService rmsConnectionService;

        private readonly IDevicesService devicesService;
        
        private readonly IServerEntitiesManager serverEntitiesManager;

        private readonly IServiceClientFactory serviceClientFactory;

        /// <summary>
        /// Pause after an unexpected failure before the loop retries. Thread.Sleep does not watch
        /// the token, so shutdown can wait up to this long.
        /// </summary>
        private static readonly TimeSpan ReconnectDelay = TimeSpan.FromSeconds(10);
        
        /// <summary>
        /// Keyed by exact message type; GetHandlerForMessage walks base types when the exact type
        /// has no entry.
        /// </summary>
        private readonly IReadOnlyDictionary<Type, Func<AgentEmulatorContext, AgentMessage, AgentPostResult>> agentTaskHandlersMapping;

        public AgentEmulator(
            AgentEmulatorContext agentEmulatorContext,
            IConfigService configService,
            IRmsConnectionService rmsConnectionService,
            IDevicesService devicesService,
            IServerEntitiesManager serverEntitiesManager,
            IServiceClientFactory serviceClientFactory,
            CancellationToken cancellationToken
            )
        {
            context = agentEmulatorContext;

            this.configService = configService;
            this.rmsConnectionService = rmsConnectionService;
            this.devicesService = devicesService;
            this.serverEntitiesManager = serverEntitiesManager;
            this.serviceClientFactory = serviceClientFactory;
            
            // The table and the token must be assigned before the thread starts below, because
            // ThreadEntry reads both as soon as it runs.
            agentTaskHandlersMapping = BuildAgentMessageHandlersMapping();
            this.cancellationToken = cancellationToken;
            thread = new Thread(ThreadEntry)
            {
                Name = GetType().Name,
                Priority = ThreadPriority.BelowNormal,
                IsBackground = true
            };
            // Started last so that every field is set before the worker touches it.
            thread.Start();
        }

        /// <summary>
        /// Does not cancel anything. Join blocks until the worker loop ends, and the loop ends only
        /// on token cancellation, so the token must be cancelled first or this call waits
        /// indefinitely.
        /// </summary>
        public void Dispose()
        {
            if (disposed) return;
            disposed = true;

            if (thread.IsAlive)
                thread.Join();
        }

        /// <summary>
        /// Combines the addresses found by NetworkHelper with the configured external address and
        /// removes duplicates. Any failure is logged and yields an empty list, so the request is
        /// still sent, just without addresses.
        /// </summary>
        private IReadOnlyCollection<string> CollectAgentAddresses()
        {
            try
            {
                var extAddresses = NetworkHelper.GetExternalAddresses();
                var agentExtAddress = configService.CashServerConfig.ExternalAddress;
                // The configured value is added only when it parses as an IPv4, IPv6 or DNS host
                // name. For example, "cash.local" is Dns and is added; "bad host!" is Unknown and
                // is skipped.
                if (Uri.CheckHostName(agentExtAddress) is UriHostNameType.IPv4 or UriHostNameType.IPv6 or UriHostNameType.Dns)
                {
                    extAddresses = extAddresses.ContinueWith(agentExtAddress).Distinct();
                }
                // ToList forces the lazy sequence here, so errors raised while enumerating it are
                // caught by the handler below instead of escaping to the caller.
                return extAddresses.ToList();
            }
            catch (Exception ex)
            {
                Log.Error("Can not collect agent addresses: ", ex);
                return Array.Empty<string>();
            }
        }

        private void ThreadEntry(object threadParams)
        {
            // One task per iteration. Each pass waits for the Connected state again before
            // fetching the next task.
            while (true)
            {
                // Checked before every pass, so a cancellation that arrives between tasks ends the
                // loop without another server round trip.
                if (cancellationToken.IsCancellationRequested)
                    return;

                try
                {
                    // FirstOrDefaultAsync completes on the first Connected state. ToTask and
                    // Wait both honour the token, so shutdown does not wait for the link.
                    rmsConnectionService.CurrentState.FirstOrDefaultAsync(x => x.Item1 == ConnectionStatus.Connected).ToTask(cancellationToken).Wait(cancellationToken);
                    // Runs only after Connected has been seen. A token cancellation during the
                    // wait surfaces as OperationCanceledException and ends the loop below.
                    InternalProcessAgentTask(cancellationToken);
                }
                catch (OperationCanceledException)
                {
                    Log.Debug("AgentEmulator task cancellation requested");
                    break;
                }
                catch (Exception ex)
                {
                    // Logs the full exception text, then backs off so a persistent failure does
                    // not spin the thread.
                    Log.Error("AgentEmulator unexpected exception: " + ex);
                    Thread.Sleep(ReconnectDelay);
                }
            }
        }

        /// <summary>
        /// One round trip: fetch a task, run its handler, post the result. A response that is not
        /// an AgentMessage means no work this round; this includes the null returned on
        /// cancellation or error.
        /// </summary>
        private void InternalProcessAgentTask(CancellationToken token)
        {
            var request = new AgentGetTask();
            var response = SendAgentRequest(request, token);
            if (!(response is AgentMessage msg))
                return;

            // A task received just as shutdown starts is neither executed nor answered.
            if (token.IsCancellationRequested)
                return;

            AgentPostResult postResult;
            // Any handler exception is turned into a failed AgentErrorResult. The server therefore
            // still gets a reply for the task instead of the worker loop catching the exception.
            try
            {
                postResult = InternalProcessAgentMessage(msg);
            }
            catch (Exception exc)
            {
                Log.Warn("Error processing message", exc);
                postResult = new AgentErrorResult { Message = exc.Message, Success = false };
            }

            // Set after the handler runs, so every reply, error results included, carries the
            // message id. A missing Id becomes the default value of its type.
            postResult.TaskId = msg.Id.GetValueOrDefault();
            // The server's answer to the posted result is not inspected.
            SendAgentRequest(postResult, token);
        }

        /// <summary>
        /// Stamps each outgoing request with this agent's addresses, name, id and current UTC time,
        /// then calls the agent service synchronously. Returns null on cancellation or on any
        /// logged failure.
        /// </summary>
        private ServerResponse SendAgentRequest(AgentRequest request, CancellationToken token)
        {
            // Appends rather than replaces. Each request object here is freshly created, so the
            // addresses are added once.
            request.Addresses.AddRange(CollectAgentAddresses());

            request.Name = context.AgentName;
            request.AgentId = context.AgentId;
            request.LocalTime = DateTime.UtcNow.ToUnixTime();
            
            try
            {
                // Task.Run lets Wait(token) abandon the blocking CallSync on shutdown. The token
                // given to Task.Run only stops the work from starting; a call already running is
                // not interrupted.
                var task = Task.Run(() => serviceClientFactory.AgentService.ProcessRequest(request).CallSync(), token);
                task.Wait(token);

                return task.Result;
            }
            catch (OperationCanceledException)
            {
                return null;
            }
            catch (AggregateException exception)
            {
                // Wait wraps a faulted task in AggregateException. The helper's single inner
                // exception decides whether this is logged as a cancellation or as an error.
                var innerException = RemoteServiceBase.GetSingleInnerExceptionOrThrow(exception, Log);
                if (innerException is TaskCanceledException)
                    Log.Info("Agent Request canceled");
                else
                    Log.ErrorFormat("Send Agent Request exception: {0}", innerException);
            }

            // Reached only after a logged AggregateException. The caller treats this null the same
            // as "no task".
            return null;
        }
        
        /// <summary>
        /// The message argument is formatted through its ToString.
        /// </summary>
        private const string UnsupportedCommandTemplate = "Unsupported command '{0}'";
        
        /// <summary>
        /// Several types share ProcessDeviceConfigurationTask, and many types go straight to native
        /// execution through NativeExecStub. Entries with UnsupportedCommandStub reply with a
        /// device error instead of executing anything.
        /// </summary>
        private IReadOnlyDictionary<Type, Func<AgentEmulatorContext, AgentMessage, AgentPostResult>> BuildAgentMessageHandlersMapping()
        {
            return new Dictionary<Type, Func<AgentEmulatorContext, AgentMessage, AgentPostResult>>
            {
                { typeof(AgentMsgPause), ProcessDeviceConfigurationTask },
                { typeof(AgentMsgResume), ProcessDeviceConfigurationTask },
                { typeof(AgentMsgStart), ProcessDeviceConfigurationStartTask },
                { typeof(AgentMsgStop), ProcessDeviceConfigurationStopTask },
                { typeof(GetDeviceListTask), (context, _) => ProcessGetDeviceListTask(context) },
                { typeof(GetPrinterListTask), NativeExecStub },
                { typeof(GetFontsListTask), NativeExecStub },
                { typeof(GetOposDeviceListTask), NativeExecStub },
                { typeof(PortWriterDriverTask), NativeExecStub },
                { typeof(ExecuteDeviceTestTask), ProcessExecuteDeviceTestTask },
                { typeof(ChequeTask), ProcessChequeTask },
                { typeof(XReportTask), ProcessXReportTask },
                { typeof(PrintTextTask), ProcessPrintTextTask },
                { typeof(QueryInfoTask), NativeExecStub },
                { typeof(DirectIoTask), ProcessDirectIoTask },
                { typeof(CheckFfd12MarkingTask), ProcessCheckFfd12MarkingTask },
                { typeof(GetCashRegisterStatusTask), ProcessGetCashRegisterStatusTask },
                { typeof(GetFiscalTagsTask), ProcessGetDocumentFiscalTagsTask },
                { typeof(Ffd11CorrectionTask), ProcessFfd11CorrectionTask },
                { typeof(Ffd10CorrectionTask), ProcessFfd10CorrectionTask },
                { typeof(PayInTask), ProcessPayInTask },
                { typeof(PayOutTask), ProcessPayOutTask },
                { typeof(BuildCashResultTask), ProcessBuildCashResultTask },
                { typeof(CashRegisterTask), UnsupportedCommandStub },
                { typeof(AutosearchDeviceSettingsTask), ProcessAutosearchSettingsTask },
                { typeof(ConfigureDeviceSettingsTask), ProcessConfigureSettingsTask },
                { typeof(CustomerDisplayTask), UnsupportedCommandStub },
                { typeof(WeldelixTask), UnsupportedCommandStub },
                { typeof(WeldelixOperationsReportTask), NativeExecStub },
                { typeof(PulsarTask), UnsupportedCommandStub },
                { typeof(PulsarTestTask), NativeExecStub },
                { typeof(GetWeightTask), ProcessGetWeightTask },
                { typeof(SendPluTask), ProcessSendPluTask },
                { typeof(ClearPluTask), ProcessClearPluTask },
                { typeof(ScaleRegisterTask), UnsupportedCommandStub },
                { typeof(SetChannelStateTask), NativeExecStub },

                { typeof(CashDrawerRegisterTask), NativeExecStub },
            };
        }

        /// <summary>
        /// Used both by the polling loop and by ProcessExternalDeviceMessage; it ignores the
        /// context.
        /// </summary>
        private static AgentPostResult UnsupportedCommandStub(AgentEmulatorContext context, AgentMessage msg)
        {
            return new AgentErrorDeviceResult
            {
                Message = string.Format(UnsupportedCommandTemplate, msg)
            };
        }

        /// <summary>
        /// DeviceId.Value throws when the id is null. In the polling loop that exception becomes an
        /// AgentErrorResult for the task, and the same holds for the handlers below.
        /// </summary>
        private AgentPostResult ProcessGetWeightTask(AgentEmulatorContext context, AgentMessage msg)
        {
            if (!IsExternalLocalDevice(msg.DeviceId.Value))
                return context.ExecAgentTaskNative(msg);

            return devicesService.MeasureWeight(msg.DeviceId.Value);
        }

        /// <summary>
        /// Same routing as the weight handler: a non-local or non-external device goes to native
        /// execution.
        /// </summary>
        private AgentPostResult ProcessClearPluTask(AgentEmulatorContext context, AgentMessage msg)
        {
            if (!IsExternalLocalDevice(msg.DeviceId.Value))
                return context.ExecAgentTaskNative(msg);

            return devicesService.ClearPlu(msg.DeviceId.Value);
        }

        private AgentPostResult ProcessSendPluTask(AgentEmulatorContext context, AgentMessage msg)
        {
            if (!IsExternalLocalDevice(msg.DeviceId.Value))
                return context.ExecAgentTaskNative(msg);

            // The device service receives the full PLU task, not just the device id.
            return devicesService.SendPlu(msg.DeviceId.Value, (SendPluTask)msg);
        }

        /// <summary>
        /// Local external devices are started and stopped by the device service; the commands for
        /// other devices go on to the agent.
        /// </summary>
        private AgentPostResult ProcessDeviceConfigurationStartTask(AgentEmulatorContext context, AgentMessage msg)
        {
            if(!IsExternalLocalDevice(msg.DeviceId.Value))
                return ProcessDeviceConfigurationTask(context, msg);

            return devicesService.Start(msg.DeviceId.Value);
        }

        private AgentPostResult ProcessDeviceConfigurationStopTask(AgentEmulatorContext context, AgentMessage msg)
        {
            if(!IsExternalLocalDevice(msg.DeviceId.Value))
                return ProcessDeviceConfigurationTask(context, msg);

            return devicesService.Stop(msg.DeviceId.Value);
        }

        /// <summary>
        /// The built-in cash register emulator has no native device, so pause, resume, start and
        /// stop for its id just report success. Any other id is executed natively.
        /// GetValueOrDefault lets a null DeviceId fall through to native execution.
        /// </summary>
        private static AgentPostResult ProcessDeviceConfigurationTask(AgentEmulatorContext context, AgentMessage msg)
        {
            if (msg.DeviceId.GetValueOrDefault() == context.CashRegisterEmulatorId)
                return new AgentOkDeviceResult { Success = true };

            return context.ExecAgentTaskNative(msg);
        }

        /// <summary>
        /// Builds the list in a fixed order: the emulator entry at index 0, then the agent's own
        /// devices, then corrupted local devices, then devices from the devices service. For
        /// example, with two native devices, one corrupted device and one external device, the
        /// emulator is first and the external device is last.
        /// </summary>
        private AgentPostResult ProcessGetDeviceListTask(AgentEmulatorContext context)
        {
            var agentInfo = context.GetAgentInfo();
            agentInfo.AgentDevices.Insert(0, GetCashRegisterEmulatorDeviceInfo(context));
            agentInfo.AgentDevices.AddRange(GetCorruptedAgentDeviceList());
            agentInfo.AgentDevices.AddRange(devicesService.GetDevicesInfos());

            return agentInfo;
        }

        /// <summary>
        /// context.Test reports success through its return value and the failure text through the
        /// out parameter. That text goes into an error result carrying the device id and task id.
        /// </summary>
        private AgentPostResult ProcessExecuteDeviceTestTask(AgentEmulatorContext context, AgentMessage msg)
        {
            var testTask = (ExecuteDeviceTestTask) msg;
            if (context.Test(msg.DeviceId.GetValueOrDefault(), testTask.TestKind, out var message))
                return new AgentOkDeviceResult { Success = true };

            return new AgentErrorResult(msg.DeviceId.GetValueOrDefault(), 0, null, testTask.Id, false, message, 0, 0, string.Empty);
        }

        private AgentPostResult ProcessChequeTask(AgentEmulatorContext context, AgentMessage msg)
        {
            var task = (ChequeTask) msg;
            serverEntitiesManager.TryGet<IUser>(task.CashierId);

            // Local external devices get the cheque with an empty locked-objects token; every
            // other device gets native execution.
            return !IsExternalLocalDevice(msg.DeviceId.Value) ? NativeExecStub(context, msg) : devicesService.DoCheque(msg.DeviceId.Value, task, LockedObjectsTokenExtensions.Empty, null);
        }

        private AgentPostResult ProcessXReportTask(AgentEmulatorContext context, AgentMessage msg)
        {
            var task = (XReportTask) msg;
            var cashier = serverEntitiesManager.TryGet<IUser>(task.CashierId);

            // The server resolves the cashier itself and rebuilds the X report task around that
            // user object before passing it on.
            return !IsExternalLocalDevice(msg.DeviceId.Value) ? NativeExecStub(context, msg) : devicesService.DoXReport(msg.DeviceId.Value, new XReportTask(task.Id, task.DeviceId, cashier), cashier, null);
        }

        private AgentPostResult ProcessPrintTextTask(AgentEmulatorContext context, AgentMessage msg)
        {
            if(!IsExternalLocalDevice(msg.DeviceId.Value))
                return NativeExecStub(context, msg);

            var task = (PrintTextTask) msg;
            var cashier = serverEntitiesManager.TryGet<IUser>(task.CashierId);

            // Blocks the worker thread on the asynchronous print until it finishes. A failure
            // there surfaces as an exception that the polling loop turns into an error result.
            return devicesService.PrintText(msg.DeviceId.Value, new PrintTextTask(task.Id, task.DeviceId, cashier, task.Document), cashier, null).Result;
        }

        private AgentPostResult ProcessDirectIoTask(AgentEmulatorContext context, AgentMessage msg)
        {
            if (!IsExternalLocalDevice(msg.DeviceId.Value))
                return NativeExecStub(context, msg);

            var task = (DirectIoTask) msg;
            var cashier = serverEntitiesManager.TryGet<IUser>(task.CashierId);

            return devicesService.DirectIo(msg.DeviceId.Value, task, cashier, null);
        }

        private AgentPostResult ProcessCheckFfd12MarkingTask(AgentEmulatorContext context, AgentMessage msg)
        {
            if (!IsExternalLocalDevice(msg.DeviceId.Value))
                return NativeExecStub(context, msg);

            var task = (CheckFfd12MarkingTask) msg;
            var cashier = serverEntitiesManager.TryGet<IUser>(task.CashierId);

            return devicesService.CheckFfd12Marking(msg.DeviceId.Value, task, cashier);
        }

        private AgentPostResult ProcessAutosearchSettingsTask(AgentEmulatorContext context, AgentMessage msg)
        {
            if(!IsExternalLocalDevice(msg.DeviceId.Value))
                return NativeExecStub(context, msg);

            var task = (AutosearchDeviceSettingsTask) msg;
            var cashier = serverEntitiesManager.TryGet<IUser>(task.CashierId);

            return devicesService.AutosearchSettings(msg.DeviceId.Value, task, cashier);
        }

        private AgentPostResult ProcessConfigureSettingsTask(AgentEmulatorContext context, AgentMessage msg)
        {
            if(!IsExternalLocalDevice(msg.DeviceId.Value))
                return NativeExecStub(context, msg);

            var task = (ConfigureDeviceSettingsTask) msg;
            var cashier = serverEntitiesManager.TryGet<IUser>(task.CashierId);

            return devicesService.ConfigureSettings(msg.DeviceId.Value, task, cashier);
        }

        private AgentPostResult ProcessGetCashRegisterStatusTask(AgentEmulatorContext context, AgentMessage msg)
        {
            if (!IsExternalLocalDevice(msg.DeviceId.Value))
                return NativeExecStub(context, msg);

            var task = (GetCashRegisterStatusTask)msg;

            return devicesService.GetCashRegisterStatus(msg.DeviceId.Value, task, false);
        }

        private AgentPostResult ProcessGetDocumentFiscalTagsTask(AgentEmulatorContext context, AgentMessage msg)
        {
            if (!IsExternalLocalDevice(msg.DeviceId.Value))
                return NativeExecStub(context, msg);

            var task = (GetFiscalTagsTask)msg;
            var cashier = serverEntitiesManager.TryGet<IUser>(task.CashierId);

            return devicesService.GetDocumentFiscalTags(msg.DeviceId.Value, task, cashier);
        }

        private AgentPostResult ProcessFfd11CorrectionTask(AgentEmulatorContext context, AgentMessage msg)
        {
            if (!IsExternalLocalDevice(msg.DeviceId.Value))
                return NativeExecStub(context, msg);

            var task = (Ffd11CorrectionTask)msg;
            var cashier = serverEntitiesManager.TryGet<IUser>(task.CashierId);

            return devicesService.DoFfd11Correction(msg.DeviceId.Value, task, cashier, null);
        }

        private AgentPostResult ProcessFfd10CorrectionTask(AgentEmulatorContext context, AgentMessage msg)
        {
            if (!IsExternalLocalDevice(msg.DeviceId.Value))
                return NativeExecStub(context, msg);

            var task = (Ffd10CorrectionTask)msg;
            var cashier = serverEntitiesManager.TryGet<IUser>(task.CashierId);

            return devicesService.DoFfd10Correction(msg.DeviceId.Value, task, cashier, null);
        }

        private AgentPostResult ProcessPayInTask(AgentEmulatorContext context, AgentMessage msg)
        {
            if (!IsExternalLocalDevice(msg.DeviceId.Value))
                return NativeExecStub(context, msg);

            var task = (PayInTask)msg;
            var cashier = serverEntitiesManager.TryGet<IUser>(task.CashierId);

            return devicesService.DoPayIn(msg.DeviceId.Value, task, cashier, null);
        }

        private AgentPostResult ProcessPayOutTask(AgentEmulatorContext context, AgentMessage msg)
        {
            if (!IsExternalLocalDevice(msg.DeviceId.Value))
                return NativeExecStub(context, msg);

            var task = (PayOutTask)msg;
            var cashier = serverEntitiesManager.TryGet<IUser>(task.CashierId);

            return devicesService.DoPayOut(msg.DeviceId.Value, task, cashier, null);
        }

        private AgentPostResult ProcessBuildCashResultTask(AgentEmulatorContext context, AgentMessage msg)
        {
            if (!IsExternalLocalDevice(msg.DeviceId.Value))
                return NativeExecStub(context, msg);

            return devicesService.GetCashRegisterData(msg.DeviceId.Value);
        }

        /// <summary>
        /// Looks up the exact type first, then each base type in turn, and returns null once the
        /// chain runs out. For example, a type derived from CashRegisterTask with no entry of its
        /// own resolves to UnsupportedCommandStub.
        /// </summary>
        private Func<AgentEmulatorContext, AgentMessage, AgentPostResult> GetHandlerForMessage(Type messageType)
        {
            if (agentTaskHandlersMapping.TryGetValue(messageType, out var handler))
                return handler;

            if (messageType.BaseType != null)
                return GetHandlerForMessage(messageType.BaseType);

            return null;
        }

        private AgentPostResult InternalProcessAgentMessage(AgentMessage message)
        {
            var typeName = message.GetType();
            var handler = GetHandlerForMessage(typeName);
            
            if (handler != null)
                return handler(context, message);

            // Includes the full type name, so the server can see which message type had no handler
            // anywhere in its inheritance chain.
            return new AgentErrorResult { Message = "Unsupported command " + typeName };
        }

        /// <summary>
        /// Entry point for callers outside the polling loop. It uses the same handler lookup but
        /// passes a null context. Missing handlers and handler exceptions both come back as failed
        /// AgentErrorResult values carrying the device and message ids, never as thrown exceptions.
        /// </summary>
        public AgentPostResult ProcessExternalDeviceMessage(AgentMessage message)
        {
            if (message == null)
                throw new ArgumentNullException(nameof(message));

            var typeName = message.GetType();
            var handler = GetHandlerForMessage(typeName);

            if (handler == null)
                return new AgentErrorResult(message.DeviceId.GetValueOrDefault(), 0, null, message.Id.GetValueOrDefault(), false, "External device unsupported command " + typeName, 0, 0, null);

            try
            {
                return handler(null, message);
            }
            catch (Exception ex)
            {
                return new AgentErrorResult(message.DeviceId.GetValueOrDefault(), 0, null, message.Id.GetValueOrDefault(), false, ex.Message, 0, 0, null);
            }
        }

        /// <summary>
        /// Reports stored, non-deleted devices that belong to this agent but cannot run, so the
        /// server can show them as corrupted.
        /// </summary>
        private IReadOnlyCollection<AgentDeviceInfo> GetCorruptedAgentDeviceList()
        {
            return serverEntitiesManager.GetAllNotDeleted<IAgentDevice>().Where(IsLocalCorruptedAgentDevice).Select(CreateCorruptedDeviceInfo).ToList();
        }

        /// <summary>
        /// A device counts as corrupted only if all of these hold: it belongs to this agent's id,
        /// it is not external, and its driver exists, is not virtual and names an AgentModel. On
        /// top of that, the device itself must lack an AgentModel or Settings. For example, a
        /// device with a real driver but null Settings qualifies; a device with a virtual driver
        /// never does.
        /// </summary>
        private bool IsLocalCorruptedAgentDevice(IAgentDevice device)
        {
            if (device.AgentId != configService.CashServerConfig.AgentId) return false;
            if (device.IsExternal) return false;

            var driver = device.Driver;

            if (driver == null || driver.IsVirtual() || string.IsNullOrEmpty(driver.AgentModel)) return false;
            return device.AgentModel == null || device.Settings == null;
        }
        
        /// <summary>
        /// Carries only the device id plus localized corrupted status and error state texts, with
        /// no driver name or settings.
        /// </summary>
        private static AgentDeviceInfo CreateCorruptedDeviceInfo(IAgentDevice device)
        {
            return new AgentDeviceInfo(
                device.Id,
                null,
                CashServerLocalResources.AgentDeviceStatusCorrupted,
                CashServerLocalResources.AgentDeviceStateError,
                0,
                null);
        }

        /// <summary>
        /// Describes the built-in cash register emulator under the emulator id from the context,
        /// with a localized friendly name and driver settings for the cash register device type.
        /// </summary>
        private static AgentDeviceInfo GetCashRegisterEmulatorDeviceInfo(AgentEmulatorContext ctx)
        {
            var settings = new CashServerDriverSettings(DeviceType.CASH_REGISTER.DeviceTypeName) { FriendlyName = CashServerLocalResources.VirtualFRFriendlyName, JavaDriver = "CashServerDriver" };

            return new AgentDeviceInfo(
                ctx.CashRegisterEmulatorId,
                "CashServerDriver",
                CashServerLocalResources.VirtualFRStatus,
                CashServerLocalResources.VirtualFRState,
                4,
                settings);
        }

        private static AgentPostResult NativeExecStub(AgentEmulatorContext context, AgentMessage msg) => context.ExecAgentTaskNative(msg);

        /// <summary>
        /// An unknown id counts as not local-external, so such a message takes the native path. A
        /// device must both be flagged external and carry this server's configured agent id.
        /// </summary>
        private bool IsExternalLocalDevice(Guid deviceId)
        {
            var device = serverEntitiesManager.TryGet<IAgentDevice>(deviceId);
            return device != null && device.IsExternal && device.AgentId == configService.CashServerConfig.AgentId;
        }
    }
}
