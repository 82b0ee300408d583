/*
 * Builds a client-side proxy for the remote "AgentService" operations, with one RemoteMethodCaller
 * per operation, each created in the constructor with the operation name and the names and types
 * of its arguments. Every public method packs its parameters into an object array in the order
 * those arguments were registered and passes the array to the matching caller. Three overload
 * families share the same callers: one returns an IServiceMethodCall<T> from CreateCall, one hands
 * error and result callbacks to CallAsync, and one returns a Task<T> from Call with an async state
 * object and an optional request timeout. Operations without a result use object as T, or a
 * parameterless Action as the callback.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ServiceModel;
using System.Threading.Tasks;
using Brarovo.Framework.Common.Services;
using Brarovo.Framework.Common.Services.Proxy;
using Brarovo.Framework.Data;
using Brarovo.Framework.Common.XmlSerialization.DeserializationContexts;

namespace Brarovo.Data.V3
{
    /// <summary>
    /// Being internal, this class cannot be named outside its assembly. Its only state is the
    /// readonly callers below, which are assigned once in the constructor, so every call on one
    /// instance goes through the same caller objects.
    /// </summary>
    internal class AgentService : IAgentService
    {
        /// <summary>
        /// Each field is the caller for the remote operation its name carries; for example,
        /// addDeviceCaller targets "addDevice". All three overloads of a public method use the same
        /// field, so changing its argument list in the constructor affects all of them at once.
        /// </summary>
        private readonly RemoteMethodCaller addDeviceCaller;
        private readonly RemoteMethodCaller attachDeviceCaller;
        private readonly RemoteMethodCaller createAgentAndTerminalCaller;
        private readonly RemoteMethodCaller createOrUpdateTerminalTokenCaller;
        private readonly RemoteMethodCaller createTerminalForDeliveryCaller;
        private readonly RemoteMethodCaller deleteCashRegisterTokenCaller;
        /// <summary>
        /// Two separate remote operations share the "executeDeviceTask" stem; the WithTimeout
        /// caller registers one extra int argument, and the public methods keep the two apart.
        /// </summary>
        private readonly RemoteMethodCaller executeDeviceTaskCaller;
        private readonly RemoteMethodCaller executeDeviceTaskWithTimeoutCaller;
        private readonly RemoteMethodCaller executeDeviceTestCaller;
        private readonly RemoteMethodCaller executePowerDeviceTestCaller;
        private readonly RemoteMethodCaller getAgentInfoCaller;
        private readonly RemoteMethodCaller getFontNamesForPrintingCaller;
        private readonly RemoteMethodCaller getPrinterListCaller;
        private readonly RemoteMethodCaller getTokensCaller;
        private readonly RemoteMethodCaller processRequestCaller;
        private readonly RemoteMethodCaller refreshCashRegisterTokenCaller;
        private readonly RemoteMethodCaller removeDeviceIfRequiredCaller;
        private readonly RemoteMethodCaller removeDevicesCaller;
        private readonly RemoteMethodCaller revokeTerminalTokensCaller;
        private readonly RemoteMethodCaller setTerminalsAccessAllowedCaller;
        private readonly RemoteMethodCaller setupDeviceCaller;
        private readonly RemoteMethodCaller startDeviceAgentCaller;
        private readonly RemoteMethodCaller stopDeviceAgentCaller;

        /// <summary>
        /// Registers every operation before any public method can run. The order of the AddArg
        /// calls on each caller fixes the position each value must take in the arrays built below,
        /// because those arrays carry values only and no names.
        /// </summary>
        internal AgentService()
        {
            // "addDevice" takes a single ByValue<AgentDevice> argument; "setupDevice" further down
            // registers exactly the same argument name and type but is a distinct remote
            // operation.
            addDeviceCaller = new RemoteMethodCaller("AgentService", "addDevice");
            addDeviceCaller.AddArg("device", typeof(ByValue<AgentDevice>));
            attachDeviceCaller = new RemoteMethodCaller("AgentService", "attachDevice");
            attachDeviceCaller.AddArg("agentId", typeof(Guid?));
            attachDeviceCaller.AddArg("deviceInfo", typeof(AgentDeviceInfo));
            // Five arguments alternate between agent and terminal data. agentName and terminalName
            // are both strings, so swapping them here or in CreateAgentAndTerminal would still
            // compile and would send the names to the wrong slots.
            createAgentAndTerminalCaller = new RemoteMethodCaller("AgentService", "createAgentAndTerminal");
            createAgentAndTerminalCaller.AddArg("agentId", typeof(Guid?));
            createAgentAndTerminalCaller.AddArg("agentName", typeof(string));
            createAgentAndTerminalCaller.AddArg("terminalId", typeof(Guid?));
            createAgentAndTerminalCaller.AddArg("terminalName", typeof(string));
            createAgentAndTerminalCaller.AddArg("terminalDescription", typeof(string));
            createOrUpdateTerminalTokenCaller = new RemoteMethodCaller("AgentService", "createOrUpdateTerminalToken");
            createOrUpdateTerminalTokenCaller.AddArg("terminal", typeof(Terminal));
            createOrUpdateTerminalTokenCaller.AddArg("connectionCode", typeof(string));
            // Here terminalId comes before agentId, the reverse of createAgentAndTerminal. Both
            // are Guid?, so a mismatched order between this list and the arrays below compiles
            // without complaint.
            createTerminalForDeliveryCaller = new RemoteMethodCaller("AgentService", "createTerminalForDelivery");
            createTerminalForDeliveryCaller.AddArg("terminalId", typeof(Guid?));
            createTerminalForDeliveryCaller.AddArg("agentId", typeof(Guid?));
            createTerminalForDeliveryCaller.AddArg("terminalName", typeof(string));
            createTerminalForDeliveryCaller.AddArg("terminalDescription", typeof(string));
            deleteCashRegisterTokenCaller = new RemoteMethodCaller("AgentService", "deleteCashRegisterToken");
            deleteCashRegisterTokenCaller.AddArg("cashRegister", typeof(CashRegister));
            executeDeviceTaskCaller = new RemoteMethodCaller("AgentService", "executeDeviceTask");
            executeDeviceTaskCaller.AddArg("agentId", typeof(Guid?));
            executeDeviceTaskCaller.AddArg("task", typeof(AgentTask));
            // timeoutMillis is registered as an ordinary int argument that travels inside the
            // argument array. It is separate from the requestTimeout that the Task overloads pass
            // to Call on its own.
            executeDeviceTaskWithTimeoutCaller = new RemoteMethodCaller("AgentService", "executeDeviceTaskWithTimeout");
            executeDeviceTaskWithTimeoutCaller.AddArg("agentId", typeof(Guid?));
            executeDeviceTaskWithTimeoutCaller.AddArg("task", typeof(AgentTask));
            executeDeviceTaskWithTimeoutCaller.AddArg("timeoutMillis", typeof(int));
            executeDeviceTestCaller = new RemoteMethodCaller("AgentService", "executeDeviceTest");
            executeDeviceTestCaller.AddArg("deviceId", typeof(Guid?));
            executeDeviceTestCaller.AddArg("testKind", typeof(DeviceTestKind));
            // Unlike the other device operations, the device id is registered last, after channel
            // and enable; the public methods follow that same order.
            executePowerDeviceTestCaller = new RemoteMethodCaller("AgentService", "executePowerDeviceTest");
            executePowerDeviceTestCaller.AddArg("channel", typeof(int));
            executePowerDeviceTestCaller.AddArg("enable", typeof(bool));
            executePowerDeviceTestCaller.AddArg("deviceId", typeof(Guid?));
            // The agent ids are sent as a HashSet<Guid>, so a caller cannot pass the same id twice
            // in one request; the set has already collapsed any duplicates.
            getAgentInfoCaller = new RemoteMethodCaller("AgentService", "getAgentInfo");
            getAgentInfoCaller.AddArg("agentIds", typeof(HashSet<Guid>));
            getFontNamesForPrintingCaller = new RemoteMethodCaller("AgentService", "getFontNamesForPrinting");
            getFontNamesForPrintingCaller.AddArg("agentId", typeof(Guid?));
            getPrinterListCaller = new RemoteMethodCaller("AgentService", "getPrinterList");
            getPrinterListCaller.AddArg("agentId", typeof(Guid?));
            getPrinterListCaller.AddArg("task", typeof(GetPrinterListTask));
            // The input is an ICollection<CashRegister>, and the results (see GetTokens) come back
            // keyed by CashRegister, one Pair per register.
            getTokensCaller = new RemoteMethodCaller("AgentService", "getTokens");
            getTokensCaller.AddArg("cashRegisters", typeof(ICollection<CashRegister>));
            processRequestCaller = new RemoteMethodCaller("AgentService", "processRequest");
            processRequestCaller.AddArg("request", typeof(AgentRequest));
            refreshCashRegisterTokenCaller = new RemoteMethodCaller("AgentService", "refreshCashRegisterToken");
            refreshCashRegisterTokenCaller.AddArg("cashRegister", typeof(CashRegister));
            removeDeviceIfRequiredCaller = new RemoteMethodCaller("AgentService", "removeDeviceIfRequired");
            removeDeviceIfRequiredCaller.AddArg("deviceId", typeof(Guid?));
            // "devices" is a set of Guid ids, not device objects; RemoveDevices returns a
            // Dictionary<Guid, bool>, so each id maps to its own outcome.
            removeDevicesCaller = new RemoteMethodCaller("AgentService", "removeDevices");
            removeDevicesCaller.AddArg("devices", typeof(HashSet<Guid>));
            // Both terminal operations register the argument name "terminal" for a whole
            // collection of Terminal values; the public methods use that same parameter name.
            revokeTerminalTokensCaller = new RemoteMethodCaller("AgentService", "revokeTerminalTokens");
            revokeTerminalTokensCaller.AddArg("terminal", typeof(ICollection<Terminal>));
            setTerminalsAccessAllowedCaller = new RemoteMethodCaller("AgentService", "setTerminalsAccessAllowed");
            setTerminalsAccessAllowedCaller.AddArg("terminal", typeof(ICollection<Terminal>));
            setTerminalsAccessAllowedCaller.AddArg("accessAllowed", typeof(bool));
            setupDeviceCaller = new RemoteMethodCaller("AgentService", "setupDevice");
            setupDeviceCaller.AddArg("device", typeof(ByValue<AgentDevice>));
            // startDeviceAgent and stopDeviceAgent have identical argument lists and result types
            // and differ only in the operation name given to the caller.
            startDeviceAgentCaller = new RemoteMethodCaller("AgentService", "startDeviceAgent");
            startDeviceAgentCaller.AddArg("agentId", typeof(Guid?));
            startDeviceAgentCaller.AddArg("deviceId", typeof(Guid?));
            stopDeviceAgentCaller = new RemoteMethodCaller("AgentService", "stopDeviceAgent");
            stopDeviceAgentCaller.AddArg("agentId", typeof(Guid?));
            stopDeviceAgentCaller.AddArg("deviceId", typeof(Guid?));
        }

        /// <summary>
        /// First family: wraps the device in a one-element array and returns the call object from
        /// CreateCall. T is object because "addDevice" has no typed result; the callback overload
        /// for it takes a plain Action.
        /// </summary>
        public IServiceMethodCall<object> AddDevice(ByValue<AgentDevice> device)
        {
            return addDeviceCaller.CreateCall<object>(new object[]{device});
        }

        /// <summary>
        /// agentId goes to position 0 and deviceInfo to position 1, matching the registration
        /// order; the result is typed bool.
        /// </summary>
        public IServiceMethodCall<bool> AttachDevice(Guid? agentId, AgentDeviceInfo deviceInfo)
        {
            return attachDeviceCaller.CreateCall<bool>(new object[]{agentId, deviceInfo});
        }

        /// <summary>
        /// The array order must mirror the five AddArg calls: {agentId, agentName, terminalId,
        /// terminalName, terminalDescription}.
        /// </summary>
        public IServiceMethodCall<bool> CreateAgentAndTerminal(Guid? agentId, string agentName, Guid? terminalId, string terminalName, string terminalDescription)
        {
            return createAgentAndTerminalCaller.CreateCall<bool>(new object[]{agentId, agentName, terminalId, terminalName, terminalDescription});
        }

        public IServiceMethodCall<object> CreateOrUpdateTerminalToken(Terminal terminal, string connectionCode)
        {
            return createOrUpdateTerminalTokenCaller.CreateCall<object>(new object[]{terminal, connectionCode});
        }

        /// <summary>
        /// Trace: CreateTerminalForDelivery(t, a, "Desk", "Front") builds {t, a, "Desk", "Front"},
        /// which lines up with terminalId, agentId, terminalName and terminalDescription; the call
        /// is typed to yield a Terminal.
        /// </summary>
        public IServiceMethodCall<Terminal> CreateTerminalForDelivery(Guid? terminalId, Guid? agentId, string terminalName, string terminalDescription)
        {
            return createTerminalForDeliveryCaller.CreateCall<Terminal>(new object[]{terminalId, agentId, terminalName, terminalDescription});
        }

        public IServiceMethodCall<object> DeleteCashRegisterToken(CashRegister cashRegister)
        {
            return deleteCashRegisterTokenCaller.CreateCall<object>(new object[]{cashRegister});
        }

        public IServiceMethodCall<AgentPostResult> ExecuteDeviceTask(Guid? agentId, AgentTask task)
        {
            return executeDeviceTaskCaller.CreateCall<AgentPostResult>(new object[]{agentId, task});
        }

        /// <summary>
        /// timeoutMillis is the third array element; for example, 5000 gives {agentId, task, 5000}.
        /// It is sent as data, not applied locally.
        /// </summary>
        public IServiceMethodCall<AgentPostResult> ExecuteDeviceTaskWithTimeout(Guid? agentId, AgentTask task, int timeoutMillis)
        {
            return executeDeviceTaskWithTimeoutCaller.CreateCall<AgentPostResult>(new object[]{agentId, task, timeoutMillis});
        }

        public IServiceMethodCall<AgentPostResult> ExecuteDeviceTest(Guid? deviceId, DeviceTestKind testKind)
        {
            return executeDeviceTestCaller.CreateCall<AgentPostResult>(new object[]{deviceId, testKind});
        }

        /// <summary>
        /// Trace: ExecutePowerDeviceTest(2, true, id) builds {2, true, id}. The int and the bool
        /// are boxed into the object array in the registered order channel, enable, deviceId.
        /// </summary>
        public IServiceMethodCall<AgentPostResult> ExecutePowerDeviceTest(int channel, bool enable, Guid? deviceId)
        {
            return executePowerDeviceTestCaller.CreateCall<AgentPostResult>(new object[]{channel, enable, deviceId});
        }

        /// <summary>
        /// The HashSet is placed in the array as it is; its element order is whatever the set
        /// enumerates.
        /// </summary>
        public IServiceMethodCall<ICollection<AgentInfo>> GetAgentInfo(HashSet<Guid> agentIds)
        {
            return getAgentInfoCaller.CreateCall<ICollection<AgentInfo>>(new object[]{agentIds});
        }

        public IServiceMethodCall<AgentPostResult> GetFontNamesForPrinting(Guid? agentId)
        {
            return getFontNamesForPrintingCaller.CreateCall<AgentPostResult>(new object[]{agentId});
        }

        public IServiceMethodCall<AgentPostResult> GetPrinterList(Guid? agentId, GetPrinterListTask task)
        {
            return getPrinterListCaller.CreateCall<AgentPostResult>(new object[]{agentId, task});
        }

        /// <summary>
        /// Returns one Pair per requested register, keyed by CashRegister; RefreshCashRegisterToken
        /// below yields a single Pair for one register.
        /// </summary>
        public IServiceMethodCall<Dictionary<CashRegister, Pair>> GetTokens(ICollection<CashRegister> cashRegisters)
        {
            return getTokensCaller.CreateCall<Dictionary<CashRegister, Pair>>(new object[]{cashRegisters});
        }

        public IServiceMethodCall<ServerResponse> ProcessRequest(AgentRequest request)
        {
            return processRequestCaller.CreateCall<ServerResponse>(new object[]{request});
        }

        /// <summary>
        /// A single-register counterpart to GetTokens; the remote result is typed Pair.
        /// </summary>
        public IServiceMethodCall<Pair> RefreshCashRegisterToken(CashRegister cashRegister)
        {
            return refreshCashRegisterTokenCaller.CreateCall<Pair>(new object[]{cashRegister});
        }

        /// <summary>
        /// Only one device id is sent and a single bool comes back, unlike RemoveDevices, which
        /// sends a set and returns a bool per id.
        /// </summary>
        public IServiceMethodCall<bool> RemoveDeviceIfRequired(Guid? deviceId)
        {
            return removeDeviceIfRequiredCaller.CreateCall<bool>(new object[]{deviceId});
        }

        /// <summary>
        /// The result dictionary is keyed by the same Guid values sent in the set, each mapped to a
        /// bool.
        /// </summary>
        public IServiceMethodCall<Dictionary<Guid, bool>> RemoveDevices(HashSet<Guid> devices)
        {
            return removeDevicesCaller.CreateCall<Dictionary<Guid, bool>>(new object[]{devices});
        }

        public IServiceMethodCall<object> RevokeTerminalTokens(ICollection<Terminal> terminal)
        {
            return revokeTerminalTokensCaller.CreateCall<object>(new object[]{terminal});
        }

        /// <summary>
        /// accessAllowed is the second array element; the same flag value applies to every terminal
        /// in the collection sent with it.
        /// </summary>
        public IServiceMethodCall<object> SetTerminalsAccessAllowed(ICollection<Terminal> terminal, bool accessAllowed)
        {
            return setTerminalsAccessAllowedCaller.CreateCall<object>(new object[]{terminal, accessAllowed});
        }

        public IServiceMethodCall<object> SetupDevice(ByValue<AgentDevice> device)
        {
            return setupDeviceCaller.CreateCall<object>(new object[]{device});
        }

        /// <summary>
        /// Start and stop share an argument shape and result type; only the caller field differs,
        /// so using the wrong field would target the other operation.
        /// </summary>
        public IServiceMethodCall<AgentPostResult> StartDeviceAgent(Guid? agentId, Guid? deviceId)
        {
            return startDeviceAgentCaller.CreateCall<AgentPostResult>(new object[]{agentId, deviceId});
        }

        public IServiceMethodCall<AgentPostResult> StopDeviceAgent(Guid? agentId, Guid? deviceId)
        {
            return stopDeviceAgentCaller.CreateCall<AgentPostResult>(new object[]{agentId, deviceId});
        }

        /// <summary>
        /// Callback family: CallAsync receives the result handler before the error handler, the
        /// reverse of this method's own parameter order. The null is cast to
        /// IDeserializationContext so it has a definite type, and no context is supplied.
        /// </summary>
        public void AddDevice(ByValue<AgentDevice> device, AsyncErrorHandler errorHandler, Action resultHandler)
        {
           addDeviceCaller.CallAsync(new object[]{device}, resultHandler, errorHandler, (IDeserializationContext)null);
        }

        /// <summary>
        /// Action&lt;bool&gt; receives the same result that the first family types as
        /// IServiceMethodCall&lt;bool&gt;.
        /// </summary>
        public void AttachDevice(Guid? agentId, AgentDeviceInfo deviceInfo, AsyncErrorHandler errorHandler, Action<bool> resultHandler)
        {
           attachDeviceCaller.CallAsync(new object[]{agentId, deviceInfo}, resultHandler, errorHandler, (IDeserializationContext)null);
        }

        public void CreateAgentAndTerminal(Guid? agentId, string agentName, Guid? terminalId, string terminalName, string terminalDescription, AsyncErrorHandler errorHandler, Action<bool> resultHandler)
        {
           createAgentAndTerminalCaller.CallAsync(new object[]{agentId, agentName, terminalId, terminalName, terminalDescription}, resultHandler, errorHandler, (IDeserializationContext)null);
        }

        public void CreateOrUpdateTerminalToken(Terminal terminal, string connectionCode, AsyncErrorHandler errorHandler, Action resultHandler)
        {
           createOrUpdateTerminalTokenCaller.CallAsync(new object[]{terminal, connectionCode}, resultHandler, errorHandler, (IDeserializationContext)null);
        }

        public void CreateTerminalForDelivery(Guid? terminalId, Guid? agentId, string terminalName, string terminalDescription, AsyncErrorHandler errorHandler, Action<Terminal> resultHandler)
        {
           // The result handler receives the Terminal produced by the remote operation; the array
           // order is the same as in the IServiceMethodCall overload.
           createTerminalForDeliveryCaller.CallAsync(new object[]{terminalId, agentId, terminalName, terminalDescription}, resultHandler, errorHandler, (IDeserializationContext)null);
        }

        public void DeleteCashRegisterToken(CashRegister cashRegister, AsyncErrorHandler errorHandler, Action resultHandler)
        {
           deleteCashRegisterTokenCaller.CallAsync(new object[]{cashRegister}, resultHandler, errorHandler, (IDeserializationContext)null);
        }

        public void ExecuteDeviceTask(Guid? agentId, AgentTask task, AsyncErrorHandler errorHandler, Action<AgentPostResult> resultHandler)
        {
           executeDeviceTaskCaller.CallAsync(new object[]{agentId, task}, resultHandler, errorHandler, (IDeserializationContext)null);
        }

        /// <summary>
        /// The same {agentId, task, timeoutMillis} array as the other overloads. This family has no
        /// requestTimeout, so only the remote-side timeout is sent.
        /// </summary>
        public void ExecuteDeviceTaskWithTimeout(Guid? agentId, AgentTask task, int timeoutMillis, AsyncErrorHandler errorHandler, Action<AgentPostResult> resultHandler)
        {
           executeDeviceTaskWithTimeoutCaller.CallAsync(new object[]{agentId, task, timeoutMillis}, resultHandler, errorHandler, (IDeserializationContext)null);
        }

        public void ExecuteDeviceTest(Guid? deviceId, DeviceTestKind testKind, AsyncErrorHandler errorHandler, Action<AgentPostResult> resultHandler)
        {
           executeDeviceTestCaller.CallAsync(new object[]{deviceId, testKind}, resultHandler, errorHandler, (IDeserializationContext)null);
        }

        public void ExecutePowerDeviceTest(int channel, bool enable, Guid? deviceId, AsyncErrorHandler errorHandler, Action<AgentPostResult> resultHandler)
        {
           // channel and enable are boxed into the array ahead of deviceId, in the same order as
           // in the other overloads.
           executePowerDeviceTestCaller.CallAsync(new object[]{channel, enable, deviceId}, resultHandler, errorHandler, (IDeserializationContext)null);
        }

        public void GetAgentInfo(HashSet<Guid> agentIds, AsyncErrorHandler errorHandler, Action<ICollection<AgentInfo>> resultHandler)
        {
           getAgentInfoCaller.CallAsync(new object[]{agentIds}, resultHandler, errorHandler, (IDeserializationContext)null);
        }

        public void GetFontNamesForPrinting(Guid? agentId, AsyncErrorHandler errorHandler, Action<AgentPostResult> resultHandler)
        {
           getFontNamesForPrintingCaller.CallAsync(new object[]{agentId}, resultHandler, errorHandler, (IDeserializationContext)null);
        }

        public void GetPrinterList(Guid? agentId, GetPrinterListTask task, AsyncErrorHandler errorHandler, Action<AgentPostResult> resultHandler)
        {
           getPrinterListCaller.CallAsync(new object[]{agentId, task}, resultHandler, errorHandler, (IDeserializationContext)null);
        }

        /// <summary>
        /// The handler is typed Action&lt;Dictionary&lt;CashRegister, Pair&gt;&gt;, matching the
        /// result type in the other two families.
        /// </summary>
        public void GetTokens(ICollection<CashRegister> cashRegisters, AsyncErrorHandler errorHandler, Action<Dictionary<CashRegister, Pair>> resultHandler)
        {
           getTokensCaller.CallAsync(new object[]{cashRegisters}, resultHandler, errorHandler, (IDeserializationContext)null);
        }

        public void ProcessRequest(AgentRequest request, AsyncErrorHandler errorHandler, Action<ServerResponse> resultHandler)
        {
           processRequestCaller.CallAsync(new object[]{request}, resultHandler, errorHandler, (IDeserializationContext)null);
        }

        public void RefreshCashRegisterToken(CashRegister cashRegister, AsyncErrorHandler errorHandler, Action<Pair> resultHandler)
        {
           refreshCashRegisterTokenCaller.CallAsync(new object[]{cashRegister}, resultHandler, errorHandler, (IDeserializationContext)null);
        }

        public void RemoveDeviceIfRequired(Guid? deviceId, AsyncErrorHandler errorHandler, Action<bool> resultHandler)
        {
           removeDeviceIfRequiredCaller.CallAsync(new object[]{deviceId}, resultHandler, errorHandler, (IDeserializationContext)null);
        }

        /// <summary>
        /// The handler receives a Dictionary&lt;Guid, bool&gt; keyed by the ids sent in the set.
        /// </summary>
        public void RemoveDevices(HashSet<Guid> devices, AsyncErrorHandler errorHandler, Action<Dictionary<Guid, bool>> resultHandler)
        {
           removeDevicesCaller.CallAsync(new object[]{devices}, resultHandler, errorHandler, (IDeserializationContext)null);
        }

        /// <summary>
        /// A parameterless Action, as with every operation typed object in the other families:
        /// AddDevice, CreateOrUpdateTerminalToken, DeleteCashRegisterToken, RevokeTerminalTokens,
        /// SetTerminalsAccessAllowed and SetupDevice.
        /// </summary>
        public void RevokeTerminalTokens(ICollection<Terminal> terminal, AsyncErrorHandler errorHandler, Action resultHandler)
        {
           revokeTerminalTokensCaller.CallAsync(new object[]{terminal}, resultHandler, errorHandler, (IDeserializationContext)null);
        }

        public void SetTerminalsAccessAllowed(ICollection<Terminal> terminal, bool accessAllowed, AsyncErrorHandler errorHandler, Action resultHandler)
        {
           setTerminalsAccessAllowedCaller.CallAsync(new object[]{terminal, accessAllowed}, resultHandler, errorHandler, (IDeserializationContext)null);
        }

        public void SetupDevice(ByValue<AgentDevice> device, AsyncErrorHandler errorHandler, Action resultHandler)
        {
           // Sends the same one-element array as AddDevice but through setupDeviceCaller, so the
           // request names the "setupDevice" operation.
           setupDeviceCaller.CallAsync(new object[]{device}, resultHandler, errorHandler, (IDeserializationContext)null);
        }

        public void StartDeviceAgent(Guid? agentId, Guid? deviceId, AsyncErrorHandler errorHandler, Action<AgentPostResult> resultHandler)
        {
           startDeviceAgentCaller.CallAsync(new object[]{agentId, deviceId}, resultHandler, errorHandler, (IDeserializationContext)null);
        }

        public void StopDeviceAgent(Guid? agentId, Guid? deviceId, AsyncErrorHandler errorHandler, Action<AgentPostResult> resultHandler)
        {
           // Like StartDeviceAgent's callback overload, the handler receives an AgentPostResult,
           // here from the stop operation.
           stopDeviceAgentCaller.CallAsync(new object[]{agentId, deviceId}, resultHandler, errorHandler, (IDeserializationContext)null);
        }

        /// <summary>
        /// Task family: asyncState and requestTimeout are passed to Call next to the argument
        /// array, not inside it. When requestTimeout is omitted, Call receives null.
        /// </summary>
        public Task<object> AddDevice(ByValue<AgentDevice> device, object asyncState, TimeSpan? requestTimeout = null)
        {
            return addDeviceCaller.Call<object>(new object[]{device}, asyncState, requestTimeout);
        }

        public Task<bool> AttachDevice(Guid? agentId, AgentDeviceInfo deviceInfo, object asyncState, TimeSpan? requestTimeout = null)
        {
            // Returns Task<bool>; the array order {agentId, deviceInfo} is the same as in the
            // other two overloads.
            return attachDeviceCaller.Call<bool>(new object[]{agentId, deviceInfo}, asyncState, requestTimeout);
        }

        public Task<bool> CreateAgentAndTerminal(Guid? agentId, string agentName, Guid? terminalId, string terminalName, string terminalDescription, object asyncState, TimeSpan? requestTimeout = null)
        {
            return createAgentAndTerminalCaller.Call<bool>(new object[]{agentId, agentName, terminalId, terminalName, terminalDescription}, asyncState, requestTimeout);
        }

        public Task<object> CreateOrUpdateTerminalToken(Terminal terminal, string connectionCode, object asyncState, TimeSpan? requestTimeout = null)
        {
            return createOrUpdateTerminalTokenCaller.Call<object>(new object[]{terminal, connectionCode}, asyncState, requestTimeout);
        }

        public Task<Terminal> CreateTerminalForDelivery(Guid? terminalId, Guid? agentId, string terminalName, string terminalDescription, object asyncState, TimeSpan? requestTimeout = null)
        {
            // The Task resolves to a Terminal; as elsewhere, terminalId precedes agentId in the
            // array.
            return createTerminalForDeliveryCaller.Call<Terminal>(new object[]{terminalId, agentId, terminalName, terminalDescription}, asyncState, requestTimeout);
        }

        public Task<object> DeleteCashRegisterToken(CashRegister cashRegister, object asyncState, TimeSpan? requestTimeout = null)
        {
            return deleteCashRegisterTokenCaller.Call<object>(new object[]{cashRegister}, asyncState, requestTimeout);
        }

        public Task<AgentPostResult> ExecuteDeviceTask(Guid? agentId, AgentTask task, object asyncState, TimeSpan? requestTimeout = null)
        {
            return executeDeviceTaskCaller.Call<AgentPostResult>(new object[]{agentId, task}, asyncState, requestTimeout);
        }

        /// <summary>
        /// Trace: ExecuteDeviceTaskWithTimeout(id, task, 5000, null, TimeSpan.FromSeconds(10))
        /// sends {id, task, 5000} as arguments and hands the ten-second TimeSpan to Call on its
        /// own, so the two timeouts travel by different routes.
        /// </summary>
        public Task<AgentPostResult> ExecuteDeviceTaskWithTimeout(Guid? agentId, AgentTask task, int timeoutMillis, object asyncState, TimeSpan? requestTimeout = null)
        {
            return executeDeviceTaskWithTimeoutCaller.Call<AgentPostResult>(new object[]{agentId, task, timeoutMillis}, asyncState, requestTimeout);
        }

        public Task<AgentPostResult> ExecuteDeviceTest(Guid? deviceId, DeviceTestKind testKind, object asyncState, TimeSpan? requestTimeout = null)
        {
            return executeDeviceTestCaller.Call<AgentPostResult>(new object[]{deviceId, testKind}, asyncState, requestTimeout);
        }

        public Task<AgentPostResult> ExecutePowerDeviceTest(int channel, bool enable, Guid? deviceId, object asyncState, TimeSpan? requestTimeout = null)
        {
            // The array order {channel, enable, deviceId} again matches the registration, with the
            // id last.
            return executePowerDeviceTestCaller.Call<AgentPostResult>(new object[]{channel, enable, deviceId}, asyncState, requestTimeout);
        }

        public Task<ICollection<AgentInfo>> GetAgentInfo(HashSet<Guid> agentIds, object asyncState, TimeSpan? requestTimeout = null)
        {
            return getAgentInfoCaller.Call<ICollection<AgentInfo>>(new object[]{agentIds}, asyncState, requestTimeout);
        }

        public Task<AgentPostResult> GetFontNamesForPrinting(Guid? agentId, object asyncState, TimeSpan? requestTimeout = null)
        {
            return getFontNamesForPrintingCaller.Call<AgentPostResult>(new object[]{agentId}, asyncState, requestTimeout);
        }

        public Task<AgentPostResult> GetPrinterList(Guid? agentId, GetPrinterListTask task, object asyncState, TimeSpan? requestTimeout = null)
        {
            return getPrinterListCaller.Call<AgentPostResult>(new object[]{agentId, task}, asyncState, requestTimeout);
        }

        public Task<Dictionary<CashRegister, Pair>> GetTokens(ICollection<CashRegister> cashRegisters, object asyncState, TimeSpan? requestTimeout = null)
        {
            // The Task's result type matches GetTokens in the other families: a
            // Dictionary<CashRegister, Pair>.
            return getTokensCaller.Call<Dictionary<CashRegister, Pair>>(new object[]{cashRegisters}, asyncState, requestTimeout);
        }

        public Task<ServerResponse> ProcessRequest(AgentRequest request, object asyncState, TimeSpan? requestTimeout = null)
        {
            return processRequestCaller.Call<ServerResponse>(new object[]{request}, asyncState, requestTimeout);
        }

        public Task<Pair> RefreshCashRegisterToken(CashRegister cashRegister, object asyncState, TimeSpan? requestTimeout = null)
        {
            return refreshCashRegisterTokenCaller.Call<Pair>(new object[]{cashRegister}, asyncState, requestTimeout);
        }

        public Task<bool> RemoveDeviceIfRequired(Guid? deviceId, object asyncState, TimeSpan? requestTimeout = null)
        {
            // Yields a single bool for one device id, while RemoveDevices below yields one bool
            // per id.
            return removeDeviceIfRequiredCaller.Call<bool>(new object[]{deviceId}, asyncState, requestTimeout);
        }

        public Task<Dictionary<Guid, bool>> RemoveDevices(HashSet<Guid> devices, object asyncState, TimeSpan? requestTimeout = null)
        {
            return removeDevicesCaller.Call<Dictionary<Guid, bool>>(new object[]{devices}, asyncState, requestTimeout);
        }

        public Task<object> RevokeTerminalTokens(ICollection<Terminal> terminal, object asyncState, TimeSpan? requestTimeout = null)
        {
            // No typed result, so T is object; the terminal collection is the only array element.
            return revokeTerminalTokensCaller.Call<object>(new object[]{terminal}, asyncState, requestTimeout);
        }

        public Task<object> SetTerminalsAccessAllowed(ICollection<Terminal> terminal, bool accessAllowed, object asyncState, TimeSpan? requestTimeout = null)
        {
            // The array {terminal, accessAllowed} matches the two AddArg calls for this operation;
            // asyncState and requestTimeout stay outside it.
            return setTerminalsAccessAllowedCaller.Call<object>(new object[]{terminal, accessAllowed}, asyncState, requestTimeout);
        }

        public Task<object> SetupDevice(ByValue<AgentDevice> device, object asyncState, TimeSpan? requestTimeout = null)
        {
            return setupDeviceCaller.Call<object>(new object[]{device}, asyncState, requestTimeout);
        }

        public Task<AgentPostResult> StartDeviceAgent(Guid? agentId, Guid? deviceId, object asyncState, TimeSpan? requestTimeout = null)
        {
            return startDeviceAgentCaller.Call<AgentPostResult>(new object[]{agentId, deviceId}, asyncState, requestTimeout);
        }

        /// <summary>
        /// Mirrors StartDeviceAgent with the stop caller; the same {agentId, deviceId} array, with
        /// asyncState and the optional timeout passed to Call.
        /// </summary>
        public Task<AgentPostResult> StopDeviceAgent(Guid? agentId, Guid? deviceId, object asyncState, TimeSpan? requestTimeout = null)
        {
            return stopDeviceAgentCaller.Call<AgentPostResult>(new object[]{agentId, deviceId}, asyncState, requestTimeout);
        }
    }
}
