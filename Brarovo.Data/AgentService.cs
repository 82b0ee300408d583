/*
 * Client-side proxies that turn typed C# calls into calls on remote methods of an "agent" service
 * and a "paymentConstraintsManager" service. Each constructor creates one RemoteMethodCaller per
 * remote method, keyed by service and method name, and registers that method's argument names and
 * types in order with AddArg. Each public method then packs its parameters into an object array in
 * that same order and passes it to the matching caller in one of three ways. CreateCall yields an
 * IServiceMethodCall<T>, CallAsync takes a result handler and an error handler, and Call returns a
 * Task<T> with an async state and an optional request timeout. The callers are built once and kept
 * in readonly fields, so every call on one instance reuses the same caller objects.
 */
using System;
using System.Threading.Tasks;
using System.Collections.Generic;
#pragma warning disable 1591
#pragma warning disable 0108
namespace Brarovo.Data
{
    #region Caller proxy class

    /// <summary>
    /// Implements IAgentService by forwarding only: no method here validates, transforms or caches
    /// its arguments, so any checking of ids, names or collections happens in the caller objects or
    /// on the remote side. Each remote method is exposed three times with the same leading
    /// parameters, differing only in how the result comes back. Changing one overload's parameter
    /// list means changing the other two and the matching AddArg registrations together.
    /// </summary>
    internal class AgentService : IAgentService
    {
        /// <summary>
        /// One caller per remote method of the agent service, each readonly and set only in the
        /// constructor. All three overloads of a method share one field, so the argument list
        /// registered on it must fit all three. The fields run in alphabetical order of the remote
        /// method name, the same order used in the constructor and in each group of overloads
        /// below.
        /// </summary>
        private readonly RemoteMethodCaller addDeviceCaller;
        private readonly RemoteMethodCaller attachDeviceCaller;
        private readonly RemoteMethodCaller createAgentAndTerminalCaller;
        private readonly RemoteMethodCaller createOrUpdateTerminalTokenCaller;
        private readonly RemoteMethodCaller createTerminalForDeliveryCaller;
        private readonly RemoteMethodCaller deleteCashRegisterTokenCaller;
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
        /// Registers, for every remote method, the service name, the method name and each
        /// argument's name and declared type. The order in which AddArg is called fixes the
        /// positional layout that each public method must follow when it builds its object array.
        /// For example, executeDeviceTaskWithTimeout gets agentId, task and timeoutMillis as
        /// positions 0, 1 and 2, and every ExecuteDeviceTaskWithTimeout overload builds new
        /// object[] { agentId, task, timeoutMillis } in exactly that order.
        /// </summary>
        internal AgentService()
        {
            // Every caller in this class uses the same service name, agent, so the method name
            // string and the argument list are what set one caller apart from another.
            this.addDeviceCaller = new RemoteMethodCaller("agent", "addDevice");
            // The argument type is declared as ByValue<AgentDevice> rather than AgentDevice,
            // matching the parameter type of the AddDevice overloads; a change to one needs the
            // other.
            this.addDeviceCaller.AddArg("device", typeof(Brarovo.Framework.Data.ByValue<Brarovo.Data.AgentDevice>));
            
            this.attachDeviceCaller = new RemoteMethodCaller("agent", "attachDevice");
            // Ids are registered as Nullable<Guid>, matching the public parameters, so a caller
            // may pass an id with no value; boxed into the argument array, such an id becomes a
            // null reference.
            this.attachDeviceCaller.AddArg("agentId", typeof(System.Nullable<System.Guid>));
            this.attachDeviceCaller.AddArg("deviceInfo", typeof(Brarovo.Data.AgentDeviceInfo));
            
            // createAgentAndTerminal takes the agent pair first and the terminal triple after it:
            // agentId, agentName, terminalId, terminalName, terminalDescription.
            this.createAgentAndTerminalCaller = new RemoteMethodCaller("agent", "createAgentAndTerminal");
            this.createAgentAndTerminalCaller.AddArg("agentId", typeof(System.Nullable<System.Guid>));
            this.createAgentAndTerminalCaller.AddArg("agentName", typeof(string));
            this.createAgentAndTerminalCaller.AddArg("terminalId", typeof(System.Nullable<System.Guid>));
            this.createAgentAndTerminalCaller.AddArg("terminalName", typeof(string));
            this.createAgentAndTerminalCaller.AddArg("terminalDescription", typeof(string));
            
            // createOrUpdateTerminalToken takes a whole Terminal object plus a connectionCode
            // string, not an id.
            this.createOrUpdateTerminalTokenCaller = new RemoteMethodCaller("agent", "createOrUpdateTerminalToken");
            this.createOrUpdateTerminalTokenCaller.AddArg("terminal", typeof(Brarovo.Data.Terminal));
            this.createOrUpdateTerminalTokenCaller.AddArg("connectionCode", typeof(string));
            
            this.createTerminalForDeliveryCaller = new RemoteMethodCaller("agent", "createTerminalForDelivery");
            // Unlike createAgentAndTerminal, createTerminalForDelivery registers terminalId before
            // agentId. Both are Nullable<Guid>, so swapping them at a call site still compiles,
            // and only this order keeps them apart.
            this.createTerminalForDeliveryCaller.AddArg("terminalId", typeof(System.Nullable<System.Guid>));
            this.createTerminalForDeliveryCaller.AddArg("agentId", typeof(System.Nullable<System.Guid>));
            this.createTerminalForDeliveryCaller.AddArg("terminalName", typeof(string));
            this.createTerminalForDeliveryCaller.AddArg("terminalDescription", typeof(string));
            
            // deleteCashRegisterToken and refreshCashRegisterToken each register a single
            // CashRegister argument named cashRegister; they differ in result type, nothing versus
            // Pair.
            this.deleteCashRegisterTokenCaller = new RemoteMethodCaller("agent", "deleteCashRegisterToken");
            this.deleteCashRegisterTokenCaller.AddArg("cashRegister", typeof(Brarovo.Data.CashRegister));
            
            // executeDeviceTask and executeDeviceTaskWithTimeout register the same first two
            // arguments; the second caller adds timeoutMillis as a third.
            this.executeDeviceTaskCaller = new RemoteMethodCaller("agent", "executeDeviceTask");
            this.executeDeviceTaskCaller.AddArg("agentId", typeof(System.Nullable<System.Guid>));
            this.executeDeviceTaskCaller.AddArg("task", typeof(Brarovo.Data.AgentTask));
            
            this.executeDeviceTaskWithTimeoutCaller = new RemoteMethodCaller("agent", "executeDeviceTaskWithTimeout");
            this.executeDeviceTaskWithTimeoutCaller.AddArg("agentId", typeof(System.Nullable<System.Guid>));
            this.executeDeviceTaskWithTimeoutCaller.AddArg("task", typeof(Brarovo.Data.AgentTask));
            // timeoutMillis is an ordinary remote argument, registered as int and sent in the
            // array. It is separate from the requestTimeout that the Task overloads pass to Call,
            // and nothing in this class links the two.
            this.executeDeviceTaskWithTimeoutCaller.AddArg("timeoutMillis", typeof(int));
            
            // executeDeviceTest names the device by deviceId alone, with no agentId, and chooses
            // the test through a DeviceTestKind value.
            this.executeDeviceTestCaller = new RemoteMethodCaller("agent", "executeDeviceTest");
            this.executeDeviceTestCaller.AddArg("deviceId", typeof(System.Nullable<System.Guid>));
            this.executeDeviceTestCaller.AddArg("testKind", typeof(Brarovo.Data.DeviceTestKind));
            
            this.executePowerDeviceTestCaller = new RemoteMethodCaller("agent", "executePowerDeviceTest");
            // executePowerDeviceTest puts deviceId last, after channel and enable, whereas the
            // other device methods lead with their ids; every ExecutePowerDeviceTest overload
            // keeps this same order.
            this.executePowerDeviceTestCaller.AddArg("channel", typeof(int));
            this.executePowerDeviceTestCaller.AddArg("enable", typeof(bool));
            this.executePowerDeviceTestCaller.AddArg("deviceId", typeof(System.Nullable<System.Guid>));
            
            this.getAgentInfoCaller = new RemoteMethodCaller("agent", "getAgentInfo");
            // Id sets are registered as HashSet<Guid>, so one request cannot carry the same id
            // twice; an empty set is passed on as it is, with no check here.
            this.getAgentInfoCaller.AddArg("agentIds", typeof(System.Collections.Generic.HashSet<System.Guid>));
            
            // getFontNamesForPrinting takes only an agentId; getPrinterList takes the same agentId
            // followed by a GetPrinterListTask.
            this.getFontNamesForPrintingCaller = new RemoteMethodCaller("agent", "getFontNamesForPrinting");
            this.getFontNamesForPrintingCaller.AddArg("agentId", typeof(System.Nullable<System.Guid>));
            
            this.getPrinterListCaller = new RemoteMethodCaller("agent", "getPrinterList");
            this.getPrinterListCaller.AddArg("agentId", typeof(System.Nullable<System.Guid>));
            this.getPrinterListCaller.AddArg("task", typeof(Brarovo.Data.GetPrinterListTask));
            
            this.getTokensCaller = new RemoteMethodCaller("agent", "getTokens");
            // Cash register and terminal lists are registered as ICollection<T>, so any collection
            // type may be passed; no copy or check of the collection is made here.
            this.getTokensCaller.AddArg("cashRegisters", typeof(System.Collections.Generic.ICollection<Brarovo.Data.CashRegister>));
            
            // processRequest takes a single AgentRequest and is the one method in this class whose
            // result type is ServerResponse.
            this.processRequestCaller = new RemoteMethodCaller("agent", "processRequest");
            this.processRequestCaller.AddArg("request", typeof(Brarovo.Data.AgentRequest));
            
            this.refreshCashRegisterTokenCaller = new RemoteMethodCaller("agent", "refreshCashRegisterToken");
            this.refreshCashRegisterTokenCaller.AddArg("cashRegister", typeof(Brarovo.Data.CashRegister));
            
            // removeDeviceIfRequired takes one nullable id and yields a bool, while removeDevices
            // takes a HashSet of ids and yields a Dictionary from Guid to bool.
            this.removeDeviceIfRequiredCaller = new RemoteMethodCaller("agent", "removeDeviceIfRequired");
            this.removeDeviceIfRequiredCaller.AddArg("deviceId", typeof(System.Nullable<System.Guid>));
            
            this.removeDevicesCaller = new RemoteMethodCaller("agent", "removeDevices");
            this.removeDevicesCaller.AddArg("devices", typeof(System.Collections.Generic.HashSet<System.Guid>));
            
            this.revokeTerminalTokensCaller = new RemoteMethodCaller("agent", "revokeTerminalTokens");
            // The argument name terminal is singular although its type is a collection of
            // Terminal; the registered name stays as written, and setTerminalsAccessAllowed uses
            // the same name.
            this.revokeTerminalTokensCaller.AddArg("terminal", typeof(System.Collections.Generic.ICollection<Brarovo.Data.Terminal>));
            
            this.setTerminalsAccessAllowedCaller = new RemoteMethodCaller("agent", "setTerminalsAccessAllowed");
            // accessAllowed is one bool registered after the terminal collection, so a single
            // value travels with the whole collection in one call.
            this.setTerminalsAccessAllowedCaller.AddArg("terminal", typeof(System.Collections.Generic.ICollection<Brarovo.Data.Terminal>));
            this.setTerminalsAccessAllowedCaller.AddArg("accessAllowed", typeof(bool));
            
            this.setupDeviceCaller = new RemoteMethodCaller("agent", "setupDevice");
            // setupDevice registers the same argument list as addDevice, one ByValue<AgentDevice>
            // named device; only the remote method name differs.
            this.setupDeviceCaller.AddArg("device", typeof(Brarovo.Framework.Data.ByValue<Brarovo.Data.AgentDevice>));
            
            this.startDeviceAgentCaller = new RemoteMethodCaller("agent", "startDeviceAgent");
            this.startDeviceAgentCaller.AddArg("agentId", typeof(System.Nullable<System.Guid>));
            // startDeviceAgent and stopDeviceAgent share the argument list agentId, deviceId, and
            // all six of their overloads pass the values in that order.
            this.startDeviceAgentCaller.AddArg("deviceId", typeof(System.Nullable<System.Guid>));
            
            this.stopDeviceAgentCaller = new RemoteMethodCaller("agent", "stopDeviceAgent");
            this.stopDeviceAgentCaller.AddArg("agentId", typeof(System.Nullable<System.Guid>));
            this.stopDeviceAgentCaller.AddArg("deviceId", typeof(System.Nullable<System.Guid>));
        }

        /// <summary>
        /// Each CreateCall overload only picks the result type and packs the arguments; what the
        /// returned IServiceMethodCall&lt;T&gt; does with them is up to RemoteMethodCaller. Remote
        /// methods whose callback overload takes a plain Action use object as the result type, as
        /// here.
        /// </summary>
        public IServiceMethodCall<object> AddDevice(Brarovo.Framework.Data.ByValue<Brarovo.Data.AgentDevice> device)
        {
            return this.addDeviceCaller.CreateCall<object>(
                new object[] { device });
        }
        
        /// <summary>
        /// The result type bool is given to CreateCall explicitly and must agree with the
        /// Action&lt;bool&gt; and Task&lt;bool&gt; used by the other two AttachDevice overloads.
        /// </summary>
        public IServiceMethodCall<bool> AttachDevice(System.Nullable<System.Guid> agentId, Brarovo.Data.AgentDeviceInfo deviceInfo)
        {
            return this.attachDeviceCaller.CreateCall<bool>(
                new object[] { agentId, deviceInfo });
        }
        
        /// <summary>
        /// The five values go into the array in parameter order, which matches the five AddArg
        /// calls for createAgentAndTerminal in the constructor.
        /// </summary>
        public IServiceMethodCall<bool> CreateAgentAndTerminal(System.Nullable<System.Guid> agentId, string agentName, System.Nullable<System.Guid> terminalId, string terminalName, string terminalDescription)
        {
            return this.createAgentAndTerminalCaller.CreateCall<bool>(
                new object[] { agentId, agentName, terminalId, terminalName, terminalDescription });
        }
        
        /// <summary>
        /// Packs the Terminal before the connection code, matching registration; the result is
        /// typed object because the callback overload of this method takes a plain Action.
        /// </summary>
        public IServiceMethodCall<object> CreateOrUpdateTerminalToken(Brarovo.Data.Terminal terminal, string connectionCode)
        {
            return this.createOrUpdateTerminalTokenCaller.CreateCall<object>(
                new object[] { terminal, connectionCode });
        }
        
        /// <summary>
        /// The call is typed to Terminal, and terminalId is packed before agentId to follow this
        /// method's registration rather than the agentId-first order of CreateAgentAndTerminal.
        /// </summary>
        public IServiceMethodCall<Brarovo.Data.Terminal> CreateTerminalForDelivery(System.Nullable<System.Guid> terminalId, System.Nullable<System.Guid> agentId, string terminalName, string terminalDescription)
        {
            return this.createTerminalForDeliveryCaller.CreateCall<Brarovo.Data.Terminal>(
                new object[] { terminalId, agentId, terminalName, terminalDescription });
        }
        
        public IServiceMethodCall<object> DeleteCashRegisterToken(Brarovo.Data.CashRegister cashRegister)
        {
            return this.deleteCashRegisterTokenCaller.CreateCall<object>(
                new object[] { cashRegister });
        }
        
        /// <summary>
        /// ExecuteDeviceTask and ExecuteDeviceTaskWithTimeout reach different remote methods
        /// through different callers; their arrays differ only by the trailing timeoutMillis.
        /// </summary>
        public IServiceMethodCall<Brarovo.Data.AgentPostResult> ExecuteDeviceTask(System.Nullable<System.Guid> agentId, Brarovo.Data.AgentTask task)
        {
            return this.executeDeviceTaskCaller.CreateCall<Brarovo.Data.AgentPostResult>(
                new object[] { agentId, task });
        }
        
        public IServiceMethodCall<Brarovo.Data.AgentPostResult> ExecuteDeviceTaskWithTimeout(System.Nullable<System.Guid> agentId, Brarovo.Data.AgentTask task, int timeoutMillis)
        {
            return this.executeDeviceTaskWithTimeoutCaller.CreateCall<Brarovo.Data.AgentPostResult>(
                new object[] { agentId, task, timeoutMillis });
        }
        
        /// <summary>
        /// deviceId fills position 0 and testKind position 1; no agentId is sent for a device test.
        /// </summary>
        public IServiceMethodCall<Brarovo.Data.AgentPostResult> ExecuteDeviceTest(System.Nullable<System.Guid> deviceId, Brarovo.Data.DeviceTestKind testKind)
        {
            return this.executeDeviceTestCaller.CreateCall<Brarovo.Data.AgentPostResult>(
                new object[] { deviceId, testKind });
        }
        
        /// <summary>
        /// channel and enable are value types and are boxed into positions 0 and 1, with deviceId
        /// at position 2.
        /// </summary>
        public IServiceMethodCall<Brarovo.Data.AgentPostResult> ExecutePowerDeviceTest(int channel, bool enable, System.Nullable<System.Guid> deviceId)
        {
            return this.executePowerDeviceTestCaller.CreateCall<Brarovo.Data.AgentPostResult>(
                new object[] { channel, enable, deviceId });
        }
        
        /// <summary>
        /// The result type names only the interface ICollection&lt;AgentInfo&gt;, so which concrete
        /// collection comes back is decided outside this class.
        /// </summary>
        public IServiceMethodCall<System.Collections.Generic.ICollection<Brarovo.Data.AgentInfo>> GetAgentInfo(System.Collections.Generic.HashSet<System.Guid> agentIds)
        {
            return this.getAgentInfoCaller.CreateCall<System.Collections.Generic.ICollection<Brarovo.Data.AgentInfo>>(
                new object[] { agentIds });
        }
        
        /// <summary>
        /// GetFontNamesForPrinting and GetPrinterList both come back as AgentPostResult, the same
        /// result type used by the device task, test and start and stop methods.
        /// </summary>
        public IServiceMethodCall<Brarovo.Data.AgentPostResult> GetFontNamesForPrinting(System.Nullable<System.Guid> agentId)
        {
            return this.getFontNamesForPrintingCaller.CreateCall<Brarovo.Data.AgentPostResult>(
                new object[] { agentId });
        }
        
        public IServiceMethodCall<Brarovo.Data.AgentPostResult> GetPrinterList(System.Nullable<System.Guid> agentId, Brarovo.Data.GetPrinterListTask task)
        {
            return this.getPrinterListCaller.CreateCall<Brarovo.Data.AgentPostResult>(
                new object[] { agentId, task });
        }
        
        /// <summary>
        /// Sends a collection of cash registers and expects a Dictionary from CashRegister to Pair;
        /// lookups in that result depend on how CashRegister implements equality and hashing.
        /// </summary>
        public IServiceMethodCall<System.Collections.Generic.Dictionary<Brarovo.Data.CashRegister, Brarovo.Framework.Data.Pair>> GetTokens(System.Collections.Generic.ICollection<Brarovo.Data.CashRegister> cashRegisters)
        {
            return this.getTokensCaller.CreateCall<System.Collections.Generic.Dictionary<Brarovo.Data.CashRegister, Brarovo.Framework.Data.Pair>>(
                new object[] { cashRegisters });
        }
        
        /// <summary>
        /// The request object is sent as the only argument, and the call is typed to
        /// ServerResponse.
        /// </summary>
        public IServiceMethodCall<Brarovo.Data.ServerResponse> ProcessRequest(Brarovo.Data.AgentRequest request)
        {
            return this.processRequestCaller.CreateCall<Brarovo.Data.ServerResponse>(
                new object[] { request });
        }
        
        /// <summary>
        /// Yields one Pair for one cash register, the same type that GetTokens uses as its
        /// dictionary value.
        /// </summary>
        public IServiceMethodCall<Brarovo.Framework.Data.Pair> RefreshCashRegisterToken(Brarovo.Data.CashRegister cashRegister)
        {
            return this.refreshCashRegisterTokenCaller.CreateCall<Brarovo.Framework.Data.Pair>(
                new object[] { cashRegister });
        }
        
        /// <summary>
        /// A bool result for one nullable device id, with the id boxed to null when it has no
        /// value.
        /// </summary>
        public IServiceMethodCall<bool> RemoveDeviceIfRequired(System.Nullable<System.Guid> deviceId)
        {
            return this.removeDeviceIfRequiredCaller.CreateCall<bool>(
                new object[] { deviceId });
        }
        
        /// <summary>
        /// The result maps Guid to bool; the shown code does not check that its keys match the ids
        /// sent in devices.
        /// </summary>
        public IServiceMethodCall<System.Collections.Generic.Dictionary<System.Guid, bool>> RemoveDevices(System.Collections.Generic.HashSet<System.Guid> devices)
        {
            return this.removeDevicesCaller.CreateCall<System.Collections.Generic.Dictionary<System.Guid, bool>>(
                new object[] { devices });
        }
        
        /// <summary>
        /// No result is expected back, so the call is typed object; the collection is passed on as
        /// it is.
        /// </summary>
        public IServiceMethodCall<object> RevokeTerminalTokens(System.Collections.Generic.ICollection<Brarovo.Data.Terminal> terminal)
        {
            return this.revokeTerminalTokensCaller.CreateCall<object>(
                new object[] { terminal });
        }
        
        /// <summary>
        /// Packs the terminal collection at position 0 and the boxed accessAllowed flag at position
        /// 1.
        /// </summary>
        public IServiceMethodCall<object> SetTerminalsAccessAllowed(System.Collections.Generic.ICollection<Brarovo.Data.Terminal> terminal, bool accessAllowed)
        {
            return this.setTerminalsAccessAllowedCaller.CreateCall<object>(
                new object[] { terminal, accessAllowed });
        }
        
        /// <summary>
        /// Same argument shape as AddDevice but a different caller field, and so a different remote
        /// method.
        /// </summary>
        public IServiceMethodCall<object> SetupDevice(Brarovo.Framework.Data.ByValue<Brarovo.Data.AgentDevice> device)
        {
            return this.setupDeviceCaller.CreateCall<object>(
                new object[] { device });
        }
        
        /// <summary>
        /// The two ids go in as agentId then deviceId; both are nullable, so either may be sent as
        /// null.
        /// </summary>
        public IServiceMethodCall<Brarovo.Data.AgentPostResult> StartDeviceAgent(System.Nullable<System.Guid> agentId, System.Nullable<System.Guid> deviceId)
        {
            return this.startDeviceAgentCaller.CreateCall<Brarovo.Data.AgentPostResult>(
                new object[] { agentId, deviceId });
        }
        
        /// <summary>
        /// Mirrors StartDeviceAgent exactly, differing only in the caller field and so in the
        /// remote method name.
        /// </summary>
        public IServiceMethodCall<Brarovo.Data.AgentPostResult> StopDeviceAgent(System.Nullable<System.Guid> agentId, System.Nullable<System.Guid> deviceId)
        {
            return this.stopDeviceAgentCaller.CreateCall<Brarovo.Data.AgentPostResult>(
                new object[] { agentId, deviceId });
        }
        /// <summary>
        /// The callback overloads forward to CallAsync and return nothing, so results and errors
        /// come back only through the two handlers. The public signature takes errorHandler before
        /// resultHandler, but CallAsync receives resultHandler first; keep that swap when adding
        /// overloads. For methods with no result the non-generic CallAsync is used with a plain
        /// Action.
        /// </summary>
        public void AddDevice(Brarovo.Framework.Data.ByValue<Brarovo.Data.AgentDevice> device, AsyncErrorHandler errorHandler, Action resultHandler)
        {
            this.addDeviceCaller.CallAsync(
                new object[] { device }, 
                resultHandler, 
                errorHandler);
        }
        
        /// <summary>
        /// Methods with a result use CallAsync&lt;T&gt;, where T must match the Action&lt;T&gt;
        /// passed in as resultHandler; here T is bool.
        /// </summary>
        public void AttachDevice(System.Nullable<System.Guid> agentId, Brarovo.Data.AgentDeviceInfo deviceInfo, AsyncErrorHandler errorHandler, Action<bool> resultHandler)
        {
            this.attachDeviceCaller.CallAsync<bool>(
                new object[] { agentId, deviceInfo }, 
                resultHandler, 
                errorHandler);
        }
        
        /// <summary>
        /// The same five-value array as the CreateCall overload, with the bool result delivered to
        /// resultHandler.
        /// </summary>
        public void CreateAgentAndTerminal(System.Nullable<System.Guid> agentId, string agentName, System.Nullable<System.Guid> terminalId, string terminalName, string terminalDescription, AsyncErrorHandler errorHandler, Action<bool> resultHandler)
        {
            this.createAgentAndTerminalCaller.CallAsync<bool>(
                new object[] { agentId, agentName, terminalId, terminalName, terminalDescription }, 
                resultHandler, 
                errorHandler);
        }
        
        /// <summary>
        /// No result is expected, so the non-generic CallAsync is used with a plain Action, as in
        /// AddDevice, DeleteCashRegisterToken, RevokeTerminalTokens, SetTerminalsAccessAllowed and
        /// SetupDevice.
        /// </summary>
        public void CreateOrUpdateTerminalToken(Brarovo.Data.Terminal terminal, string connectionCode, AsyncErrorHandler errorHandler, Action resultHandler)
        {
            this.createOrUpdateTerminalTokenCaller.CallAsync(
                new object[] { terminal, connectionCode }, 
                resultHandler, 
                errorHandler);
        }
        
        /// <summary>
        /// The callback receives the Terminal result; the argument order terminalId, agentId
        /// follows this caller's registration.
        /// </summary>
        public void CreateTerminalForDelivery(System.Nullable<System.Guid> terminalId, System.Nullable<System.Guid> agentId, string terminalName, string terminalDescription, AsyncErrorHandler errorHandler, Action<Brarovo.Data.Terminal> resultHandler)
        {
            this.createTerminalForDeliveryCaller.CallAsync<Brarovo.Data.Terminal>(
                new object[] { terminalId, agentId, terminalName, terminalDescription }, 
                resultHandler, 
                errorHandler);
        }
        
        /// <summary>
        /// A plain Action completion for deleting the token of one cash register, with no value
        /// handed back.
        /// </summary>
        public void DeleteCashRegisterToken(Brarovo.Data.CashRegister cashRegister, AsyncErrorHandler errorHandler, Action resultHandler)
        {
            this.deleteCashRegisterTokenCaller.CallAsync(
                new object[] { cashRegister }, 
                resultHandler, 
                errorHandler);
        }
        
        /// <summary>
        /// resultHandler is typed to AgentPostResult, matching CallAsync&lt;AgentPostResult&gt;.
        /// </summary>
        public void ExecuteDeviceTask(System.Nullable<System.Guid> agentId, Brarovo.Data.AgentTask task, AsyncErrorHandler errorHandler, Action<Brarovo.Data.AgentPostResult> resultHandler)
        {
            this.executeDeviceTaskCaller.CallAsync<Brarovo.Data.AgentPostResult>(
                new object[] { agentId, task }, 
                resultHandler, 
                errorHandler);
        }
        
        /// <summary>
        /// timeoutMillis rides in the argument array; this callback overload has no requestTimeout
        /// parameter at all, so it cannot pass one to the caller.
        /// </summary>
        public void ExecuteDeviceTaskWithTimeout(System.Nullable<System.Guid> agentId, Brarovo.Data.AgentTask task, int timeoutMillis, AsyncErrorHandler errorHandler, Action<Brarovo.Data.AgentPostResult> resultHandler)
        {
            this.executeDeviceTaskWithTimeoutCaller.CallAsync<Brarovo.Data.AgentPostResult>(
                new object[] { agentId, task, timeoutMillis }, 
                resultHandler, 
                errorHandler);
        }
        
        public void ExecuteDeviceTest(System.Nullable<System.Guid> deviceId, Brarovo.Data.DeviceTestKind testKind, AsyncErrorHandler errorHandler, Action<Brarovo.Data.AgentPostResult> resultHandler)
        {
            this.executeDeviceTestCaller.CallAsync<Brarovo.Data.AgentPostResult>(
                new object[] { deviceId, testKind }, 
                resultHandler, 
                errorHandler);
        }
        
        /// <summary>
        /// The array keeps the channel, enable, deviceId order registered for
        /// executePowerDeviceTest, with deviceId last.
        /// </summary>
        public void ExecutePowerDeviceTest(int channel, bool enable, System.Nullable<System.Guid> deviceId, AsyncErrorHandler errorHandler, Action<Brarovo.Data.AgentPostResult> resultHandler)
        {
            this.executePowerDeviceTestCaller.CallAsync<Brarovo.Data.AgentPostResult>(
                new object[] { channel, enable, deviceId }, 
                resultHandler, 
                errorHandler);
        }
        
        /// <summary>
        /// resultHandler receives the ICollection&lt;AgentInfo&gt; produced for the ids in
        /// agentIds.
        /// </summary>
        public void GetAgentInfo(System.Collections.Generic.HashSet<System.Guid> agentIds, AsyncErrorHandler errorHandler, Action<System.Collections.Generic.ICollection<Brarovo.Data.AgentInfo>> resultHandler)
        {
            this.getAgentInfoCaller.CallAsync<System.Collections.Generic.ICollection<Brarovo.Data.AgentInfo>>(
                new object[] { agentIds }, 
                resultHandler, 
                errorHandler);
        }
        
        public void GetFontNamesForPrinting(System.Nullable<System.Guid> agentId, AsyncErrorHandler errorHandler, Action<Brarovo.Data.AgentPostResult> resultHandler)
        {
            this.getFontNamesForPrintingCaller.CallAsync<Brarovo.Data.AgentPostResult>(
                new object[] { agentId }, 
                resultHandler, 
                errorHandler);
        }
        
        /// <summary>
        /// agentId at position 0 and the GetPrinterListTask at position 1, with AgentPostResult
        /// delivered to the handler.
        /// </summary>
        public void GetPrinterList(System.Nullable<System.Guid> agentId, Brarovo.Data.GetPrinterListTask task, AsyncErrorHandler errorHandler, Action<Brarovo.Data.AgentPostResult> resultHandler)
        {
            this.getPrinterListCaller.CallAsync<Brarovo.Data.AgentPostResult>(
                new object[] { agentId, task }, 
                resultHandler, 
                errorHandler);
        }
        
        /// <summary>
        /// The handler's parameter type is the full Dictionary&lt;CashRegister, Pair&gt;, identical
        /// to the CreateCall and Task overloads.
        /// </summary>
        public void GetTokens(System.Collections.Generic.ICollection<Brarovo.Data.CashRegister> cashRegisters, AsyncErrorHandler errorHandler, Action<System.Collections.Generic.Dictionary<Brarovo.Data.CashRegister, Brarovo.Framework.Data.Pair>> resultHandler)
        {
            this.getTokensCaller.CallAsync<System.Collections.Generic.Dictionary<Brarovo.Data.CashRegister, Brarovo.Framework.Data.Pair>>(
                new object[] { cashRegisters }, 
                resultHandler, 
                errorHandler);
        }
        
        /// <summary>
        /// The handler receives a ServerResponse, the type chosen for this method in all three
        /// overloads.
        /// </summary>
        public void ProcessRequest(Brarovo.Data.AgentRequest request, AsyncErrorHandler errorHandler, Action<Brarovo.Data.ServerResponse> resultHandler)
        {
            this.processRequestCaller.CallAsync<Brarovo.Data.ServerResponse>(
                new object[] { request }, 
                resultHandler, 
                errorHandler);
        }
        
        public void RefreshCashRegisterToken(Brarovo.Data.CashRegister cashRegister, AsyncErrorHandler errorHandler, Action<Brarovo.Framework.Data.Pair> resultHandler)
        {
            this.refreshCashRegisterTokenCaller.CallAsync<Brarovo.Framework.Data.Pair>(
                new object[] { cashRegister }, 
                resultHandler, 
                errorHandler);
        }
        
        /// <summary>
        /// The bool result goes to an Action&lt;bool&gt;, matching CallAsync&lt;bool&gt;.
        /// </summary>
        public void RemoveDeviceIfRequired(System.Nullable<System.Guid> deviceId, AsyncErrorHandler errorHandler, Action<bool> resultHandler)
        {
            this.removeDeviceIfRequiredCaller.CallAsync<bool>(
                new object[] { deviceId }, 
                resultHandler, 
                errorHandler);
        }
        
        /// <summary>
        /// The handler receives the Dictionary&lt;Guid, bool&gt; for the id set that was sent.
        /// </summary>
        public void RemoveDevices(System.Collections.Generic.HashSet<System.Guid> devices, AsyncErrorHandler errorHandler, Action<System.Collections.Generic.Dictionary<System.Guid, bool>> resultHandler)
        {
            this.removeDevicesCaller.CallAsync<System.Collections.Generic.Dictionary<System.Guid, bool>>(
                new object[] { devices }, 
                resultHandler, 
                errorHandler);
        }
        
        /// <summary>
        /// The collection of terminals is passed on unchanged, and completion is reported through a
        /// plain Action.
        /// </summary>
        public void RevokeTerminalTokens(System.Collections.Generic.ICollection<Brarovo.Data.Terminal> terminal, AsyncErrorHandler errorHandler, Action resultHandler)
        {
            this.revokeTerminalTokensCaller.CallAsync(
                new object[] { terminal }, 
                resultHandler, 
                errorHandler);
        }
        
        /// <summary>
        /// The flag and the collection are sent together in one array, in the order registered for
        /// setTerminalsAccessAllowed.
        /// </summary>
        public void SetTerminalsAccessAllowed(System.Collections.Generic.ICollection<Brarovo.Data.Terminal> terminal, bool accessAllowed, AsyncErrorHandler errorHandler, Action resultHandler)
        {
            this.setTerminalsAccessAllowedCaller.CallAsync(
                new object[] { terminal, accessAllowed }, 
                resultHandler, 
                errorHandler);
        }
        
        public void SetupDevice(Brarovo.Framework.Data.ByValue<Brarovo.Data.AgentDevice> device, AsyncErrorHandler errorHandler, Action resultHandler)
        {
            this.setupDeviceCaller.CallAsync(
                new object[] { device }, 
                resultHandler, 
                errorHandler);
        }
        
        /// <summary>
        /// Start and stop both report through Action&lt;AgentPostResult&gt; and send agentId before
        /// deviceId.
        /// </summary>
        public void StartDeviceAgent(System.Nullable<System.Guid> agentId, System.Nullable<System.Guid> deviceId, AsyncErrorHandler errorHandler, Action<Brarovo.Data.AgentPostResult> resultHandler)
        {
            this.startDeviceAgentCaller.CallAsync<Brarovo.Data.AgentPostResult>(
                new object[] { agentId, deviceId }, 
                resultHandler, 
                errorHandler);
        }
        
        public void StopDeviceAgent(System.Nullable<System.Guid> agentId, System.Nullable<System.Guid> deviceId, AsyncErrorHandler errorHandler, Action<Brarovo.Data.AgentPostResult> resultHandler)
        {
            this.stopDeviceAgentCaller.CallAsync<Brarovo.Data.AgentPostResult>(
                new object[] { agentId, deviceId }, 
                resultHandler, 
                errorHandler);
        }
        /// <summary>
        /// The Task overloads add an asyncState object and an optional requestTimeout that defaults
        /// to null, and pass both to Call after the argument array; neither becomes part of the
        /// remote argument list. Methods with no remote result return Task&lt;object&gt;.
        /// </summary>
        public Task<object> AddDevice(Brarovo.Framework.Data.ByValue<Brarovo.Data.AgentDevice> device, object asyncState, Nullable<TimeSpan> requestTimeout = default(Nullable<TimeSpan>))
        {
            return this.addDeviceCaller.Call<object>(
                new object[] { device }, asyncState, requestTimeout);
        }
        
        /// <summary>
        /// Task&lt;bool&gt; matches the bool used by the CreateCall and CallAsync overloads of
        /// AttachDevice.
        /// </summary>
        public Task<bool> AttachDevice(System.Nullable<System.Guid> agentId, Brarovo.Data.AgentDeviceInfo deviceInfo, object asyncState, Nullable<TimeSpan> requestTimeout = default(Nullable<TimeSpan>))
        {
            return this.attachDeviceCaller.Call<bool>(
                new object[] { agentId, deviceInfo }, asyncState, requestTimeout);
        }
        
        public Task<bool> CreateAgentAndTerminal(System.Nullable<System.Guid> agentId, string agentName, System.Nullable<System.Guid> terminalId, string terminalName, string terminalDescription, object asyncState, Nullable<TimeSpan> requestTimeout = default(Nullable<TimeSpan>))
        {
            return this.createAgentAndTerminalCaller.Call<bool>(
                new object[] { agentId, agentName, terminalId, terminalName, terminalDescription }, asyncState, requestTimeout);
        }
        
        /// <summary>
        /// Returns Task&lt;object&gt;, in line with the object result type of the CreateCall
        /// overload of this method.
        /// </summary>
        public Task<object> CreateOrUpdateTerminalToken(Brarovo.Data.Terminal terminal, string connectionCode, object asyncState, Nullable<TimeSpan> requestTimeout = default(Nullable<TimeSpan>))
        {
            return this.createOrUpdateTerminalTokenCaller.Call<object>(
                new object[] { terminal, connectionCode }, asyncState, requestTimeout);
        }
        
        /// <summary>
        /// terminalId is packed before agentId here as well; the Task completes with a Terminal.
        /// </summary>
        public Task<Brarovo.Data.Terminal> CreateTerminalForDelivery(System.Nullable<System.Guid> terminalId, System.Nullable<System.Guid> agentId, string terminalName, string terminalDescription, object asyncState, Nullable<TimeSpan> requestTimeout = default(Nullable<TimeSpan>))
        {
            return this.createTerminalForDeliveryCaller.Call<Brarovo.Data.Terminal>(
                new object[] { terminalId, agentId, terminalName, terminalDescription }, asyncState, requestTimeout);
        }
        
        public Task<object> DeleteCashRegisterToken(Brarovo.Data.CashRegister cashRegister, object asyncState, Nullable<TimeSpan> requestTimeout = default(Nullable<TimeSpan>))
        {
            return this.deleteCashRegisterTokenCaller.Call<object>(
                new object[] { cashRegister }, asyncState, requestTimeout);
        }
        
        public Task<Brarovo.Data.AgentPostResult> ExecuteDeviceTask(System.Nullable<System.Guid> agentId, Brarovo.Data.AgentTask task, object asyncState, Nullable<TimeSpan> requestTimeout = default(Nullable<TimeSpan>))
        {
            return this.executeDeviceTaskCaller.Call<Brarovo.Data.AgentPostResult>(
                new object[] { agentId, task }, asyncState, requestTimeout);
        }
        
        /// <summary>
        /// Two separate timeouts meet here: timeoutMillis goes into the array as a remote argument,
        /// while requestTimeout goes to Call. Passing timeoutMillis 5000 with requestTimeout left
        /// at its default null sends 5000 and passes a null timeout to Call.
        /// </summary>
        public Task<Brarovo.Data.AgentPostResult> ExecuteDeviceTaskWithTimeout(System.Nullable<System.Guid> agentId, Brarovo.Data.AgentTask task, int timeoutMillis, object asyncState, Nullable<TimeSpan> requestTimeout = default(Nullable<TimeSpan>))
        {
            return this.executeDeviceTaskWithTimeoutCaller.Call<Brarovo.Data.AgentPostResult>(
                new object[] { agentId, task, timeoutMillis }, asyncState, requestTimeout);
        }
        
        public Task<Brarovo.Data.AgentPostResult> ExecuteDeviceTest(System.Nullable<System.Guid> deviceId, Brarovo.Data.DeviceTestKind testKind, object asyncState, Nullable<TimeSpan> requestTimeout = default(Nullable<TimeSpan>))
        {
            return this.executeDeviceTestCaller.Call<Brarovo.Data.AgentPostResult>(
                new object[] { deviceId, testKind }, asyncState, requestTimeout);
        }
        
        /// <summary>
        /// The boxed channel and enable are followed by deviceId, while asyncState and
        /// requestTimeout stay outside the array.
        /// </summary>
        public Task<Brarovo.Data.AgentPostResult> ExecutePowerDeviceTest(int channel, bool enable, System.Nullable<System.Guid> deviceId, object asyncState, Nullable<TimeSpan> requestTimeout = default(Nullable<TimeSpan>))
        {
            return this.executePowerDeviceTestCaller.Call<Brarovo.Data.AgentPostResult>(
                new object[] { channel, enable, deviceId }, asyncState, requestTimeout);
        }
        
        /// <summary>
        /// The Task completes with an ICollection&lt;AgentInfo&gt;, the same interface type as in
        /// the other two overloads.
        /// </summary>
        public Task<System.Collections.Generic.ICollection<Brarovo.Data.AgentInfo>> GetAgentInfo(System.Collections.Generic.HashSet<System.Guid> agentIds, object asyncState, Nullable<TimeSpan> requestTimeout = default(Nullable<TimeSpan>))
        {
            return this.getAgentInfoCaller.Call<System.Collections.Generic.ICollection<Brarovo.Data.AgentInfo>>(
                new object[] { agentIds }, asyncState, requestTimeout);
        }
        
        public Task<Brarovo.Data.AgentPostResult> GetFontNamesForPrinting(System.Nullable<System.Guid> agentId, object asyncState, Nullable<TimeSpan> requestTimeout = default(Nullable<TimeSpan>))
        {
            return this.getFontNamesForPrintingCaller.Call<Brarovo.Data.AgentPostResult>(
                new object[] { agentId }, asyncState, requestTimeout);
        }
        
        public Task<Brarovo.Data.AgentPostResult> GetPrinterList(System.Nullable<System.Guid> agentId, Brarovo.Data.GetPrinterListTask task, object asyncState, Nullable<TimeSpan> requestTimeout = default(Nullable<TimeSpan>))
        {
            return this.getPrinterListCaller.Call<Brarovo.Data.AgentPostResult>(
                new object[] { agentId, task }, asyncState, requestTimeout);
        }
        
        /// <summary>
        /// The Task result is the Dictionary from CashRegister to Pair, so its lookups depend on
        /// CashRegister equality.
        /// </summary>
        public Task<System.Collections.Generic.Dictionary<Brarovo.Data.CashRegister, Brarovo.Framework.Data.Pair>> GetTokens(System.Collections.Generic.ICollection<Brarovo.Data.CashRegister> cashRegisters, object asyncState, Nullable<TimeSpan> requestTimeout = default(Nullable<TimeSpan>))
        {
            return this.getTokensCaller.Call<System.Collections.Generic.Dictionary<Brarovo.Data.CashRegister, Brarovo.Framework.Data.Pair>>(
                new object[] { cashRegisters }, asyncState, requestTimeout);
        }
        
        public Task<Brarovo.Data.ServerResponse> ProcessRequest(Brarovo.Data.AgentRequest request, object asyncState, Nullable<TimeSpan> requestTimeout = default(Nullable<TimeSpan>))
        {
            return this.processRequestCaller.Call<Brarovo.Data.ServerResponse>(
                new object[] { request }, asyncState, requestTimeout);
        }
        
        public Task<Brarovo.Framework.Data.Pair> RefreshCashRegisterToken(Brarovo.Data.CashRegister cashRegister, object asyncState, Nullable<TimeSpan> requestTimeout = default(Nullable<TimeSpan>))
        {
            return this.refreshCashRegisterTokenCaller.Call<Brarovo.Framework.Data.Pair>(
                new object[] { cashRegister }, asyncState, requestTimeout);
        }
        
        /// <summary>
        /// Task&lt;bool&gt; for one device id; requestTimeout left at its default is passed to Call
        /// as null.
        /// </summary>
        public Task<bool> RemoveDeviceIfRequired(System.Nullable<System.Guid> deviceId, object asyncState, Nullable<TimeSpan> requestTimeout = default(Nullable<TimeSpan>))
        {
            return this.removeDeviceIfRequiredCaller.Call<bool>(
                new object[] { deviceId }, asyncState, requestTimeout);
        }
        
        /// <summary>
        /// The Task completes with the Dictionary&lt;Guid, bool&gt; for the set of device ids.
        /// </summary>
        public Task<System.Collections.Generic.Dictionary<System.Guid, bool>> RemoveDevices(System.Collections.Generic.HashSet<System.Guid> devices, object asyncState, Nullable<TimeSpan> requestTimeout = default(Nullable<TimeSpan>))
        {
            return this.removeDevicesCaller.Call<System.Collections.Generic.Dictionary<System.Guid, bool>>(
                new object[] { devices }, asyncState, requestTimeout);
        }
        
        public Task<object> RevokeTerminalTokens(System.Collections.Generic.ICollection<Brarovo.Data.Terminal> terminal, object asyncState, Nullable<TimeSpan> requestTimeout = default(Nullable<TimeSpan>))
        {
            return this.revokeTerminalTokensCaller.Call<object>(
                new object[] { terminal }, asyncState, requestTimeout);
        }
        
        /// <summary>
        /// accessAllowed is boxed and sent at position 1 after the terminal collection; asyncState
        /// and requestTimeout stay outside the array.
        /// </summary>
        public Task<object> SetTerminalsAccessAllowed(System.Collections.Generic.ICollection<Brarovo.Data.Terminal> terminal, bool accessAllowed, object asyncState, Nullable<TimeSpan> requestTimeout = default(Nullable<TimeSpan>))
        {
            return this.setTerminalsAccessAllowedCaller.Call<object>(
                new object[] { terminal, accessAllowed }, asyncState, requestTimeout);
        }
        
        public Task<object> SetupDevice(Brarovo.Framework.Data.ByValue<Brarovo.Data.AgentDevice> device, object asyncState, Nullable<TimeSpan> requestTimeout = default(Nullable<TimeSpan>))
        {
            return this.setupDeviceCaller.Call<object>(
                new object[] { device }, asyncState, requestTimeout);
        }
        
        public Task<Brarovo.Data.AgentPostResult> StartDeviceAgent(System.Nullable<System.Guid> agentId, System.Nullable<System.Guid> deviceId, object asyncState, Nullable<TimeSpan> requestTimeout = default(Nullable<TimeSpan>))
        {
            return this.startDeviceAgentCaller.Call<Brarovo.Data.AgentPostResult>(
                new object[] { agentId, deviceId }, asyncState, requestTimeout);
        }
        
        /// <summary>
        /// The same array shape as StartDeviceAgent, sent through the stop caller.
        /// </summary>
        public Task<Brarovo.Data.AgentPostResult> StopDeviceAgent(System.Nullable<System.Guid> agentId, System.Nullable<System.Guid> deviceId, object asyncState, Nullable<TimeSpan> requestTimeout = default(Nullable<TimeSpan>))
        {
            return this.stopDeviceAgentCaller.Call<Brarovo.Data.AgentPostResult>(
                new object[] { agentId, deviceId }, asyncState, requestTimeout);
        }
    }
    #endregion

}
namespace Brarovo.Data
{
    #region Caller proxy class

    /// <summary>
    /// The same proxy pattern as AgentService, for the paymentConstraintsManager service, which has
    /// one remote method, setConstraint, again in three overloads over one shared caller.
    /// </summary>
    internal class PaymentConstraintsManager : IPaymentConstraintsManager
    {
        /// <summary>
        /// The only caller in this class, built in the constructor and shared by all three
        /// SetConstraint overloads.
        /// </summary>
        private readonly RemoteMethodCaller setConstraintCaller;
        
        internal PaymentConstraintsManager()
        {
            // Registers paymentType, discountType and isUnbound as positions 0, 1 and 2; every
            // SetConstraint overload packs its arguments in that order.
            this.setConstraintCaller = new RemoteMethodCaller("paymentConstraintsManager", "setConstraint");
            this.setConstraintCaller.AddArg("paymentType", typeof(Brarovo.Data.PaymentType));
            this.setConstraintCaller.AddArg("discountType", typeof(Brarovo.Data.DiscountType));
            this.setConstraintCaller.AddArg("isUnbound", typeof(bool));
        }

        /// <summary>
        /// Typed to PaymentTypeDiscountConstraint, the same result type that the callback and Task
        /// overloads use.
        /// </summary>
        public IServiceMethodCall<Brarovo.Data.PaymentTypeDiscountConstraint> SetConstraint(Brarovo.Data.PaymentType paymentType, Brarovo.Data.DiscountType discountType, bool isUnbound)
        {
            return this.setConstraintCaller.CreateCall<Brarovo.Data.PaymentTypeDiscountConstraint>(
                new object[] { paymentType, discountType, isUnbound });
        }
        /// <summary>
        /// As in AgentService, errorHandler comes before resultHandler in the signature but after
        /// it in the CallAsync call.
        /// </summary>
        public void SetConstraint(Brarovo.Data.PaymentType paymentType, Brarovo.Data.DiscountType discountType, bool isUnbound, AsyncErrorHandler errorHandler, Action<Brarovo.Data.PaymentTypeDiscountConstraint> resultHandler)
        {
            this.setConstraintCaller.CallAsync<Brarovo.Data.PaymentTypeDiscountConstraint>(
                new object[] { paymentType, discountType, isUnbound }, 
                resultHandler, 
                errorHandler);
        }
        /// <summary>
        /// requestTimeout defaults to null and goes to Call together with asyncState; isUnbound is
        /// boxed into the array as a bool.
        /// </summary>
        public Task<Brarovo.Data.PaymentTypeDiscountConstraint> SetConstraint(Brarovo.Data.PaymentType paymentType, Brarovo.Data.DiscountType discountType, bool isUnbound, object asyncState, Nullable<TimeSpan> requestTimeout = default(Nullable<TimeSpan>))
        {
            return this.setConstraintCaller.Call<Brarovo.Data.PaymentTypeDiscountConstraint>(
                new object[] { paymentType, discountType, isUnbound }, asyncState, requestTimeout);
        }
    }
    #endregion

}
#pragma warning restore 1591
