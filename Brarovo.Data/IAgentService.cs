/*
 * Declares the service contract for agents, terminals and the devices attached to agents. It
 * covers creating agents and terminals, adding, setting up and removing devices, sending tasks,
 * tests and start or stop commands to devices, and managing terminal and cash-register tokens.
 * Each operation is declared three times with the same leading parameters. One overload returns an
 * IServiceMethodCall<T>, one takes an AsyncErrorHandler and a result callback, and one returns a
 * Task<T> with an asyncState object and an optional requestTimeout that defaults to null.
 * Operations that yield nothing use object as T and a parameterless Action as the callback.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    /// <summary>
    /// Every member is part of a three-overload group, so adding or changing an operation means
    /// keeping all three signatures in step.
    /// </summary>
    public interface IAgentService
    {
        /// <summary>
        /// Both ids are nullable Guid, so a caller may pass null for either one; the bool is the
        /// only outcome reported.
        /// </summary>
        IServiceMethodCall<bool> CreateAgentAndTerminal(Guid? agentId, string agentName, Guid? terminalId, string terminalName, string terminalDescription);
        void CreateAgentAndTerminal(Guid? agentId, string agentName, Guid? terminalId, string terminalName, string terminalDescription, AsyncErrorHandler errorHandler, Action<bool> resultHandler);
        Task<bool> CreateAgentAndTerminal(Guid? agentId, string agentName, Guid? terminalId, string terminalName, string terminalDescription, object asyncState, TimeSpan? requestTimeout = null);

        /// <summary>
        /// Unlike CreateAgentAndTerminal, the terminal id comes before the agent id here, and the
        /// created Terminal is returned instead of a bool.
        /// </summary>
        IServiceMethodCall<Terminal> CreateTerminalForDelivery(Guid? terminalId, Guid? agentId, string terminalName, string terminalDescription);
        void CreateTerminalForDelivery(Guid? terminalId, Guid? agentId, string terminalName, string terminalDescription, AsyncErrorHandler errorHandler, Action<Terminal> resultHandler);
        Task<Terminal> CreateTerminalForDelivery(Guid? terminalId, Guid? agentId, string terminalName, string terminalDescription, object asyncState, TimeSpan? requestTimeout = null);

        /// <summary>
        /// Describes the device with an AgentDeviceInfo and reports a bool, whereas AddDevice and
        /// SetupDevice take a wrapped AgentDevice and report nothing.
        /// </summary>
        IServiceMethodCall<bool> AttachDevice(Guid? agentId, AgentDeviceInfo deviceInfo);
        void AttachDevice(Guid? agentId, AgentDeviceInfo deviceInfo, AsyncErrorHandler errorHandler, Action<bool> resultHandler);
        Task<bool> AttachDevice(Guid? agentId, AgentDeviceInfo deviceInfo, object asyncState, TimeSpan? requestTimeout = null);

        /// <summary>
        /// AddDevice and SetupDevice have identical parameters, a ByValue&lt;AgentDevice&gt;, and
        /// neither returns a value, so only the method name tells them apart.
        /// </summary>
        IServiceMethodCall<object> AddDevice(ByValue<AgentDevice> device);
        void AddDevice(ByValue<AgentDevice> device, AsyncErrorHandler errorHandler, Action resultHandler);
        Task<object> AddDevice(ByValue<AgentDevice> device, object asyncState, TimeSpan? requestTimeout = null);

        IServiceMethodCall<object> SetupDevice(ByValue<AgentDevice> device);
        void SetupDevice(ByValue<AgentDevice> device, AsyncErrorHandler errorHandler, Action resultHandler);
        Task<object> SetupDevice(ByValue<AgentDevice> device, object asyncState, TimeSpan? requestTimeout = null);

        /// <summary>
        /// Works on one device id and returns a bool for it; RemoveDevices below handles a set of
        /// ids and returns one bool per id.
        /// </summary>
        IServiceMethodCall<bool> RemoveDeviceIfRequired(Guid? deviceId);
        void RemoveDeviceIfRequired(Guid? deviceId, AsyncErrorHandler errorHandler, Action<bool> resultHandler);
        Task<bool> RemoveDeviceIfRequired(Guid? deviceId, object asyncState, TimeSpan? requestTimeout = null);

        #region Device-specific actions

    	/// <summary>
    	/// The device-specific calls in this region return an AgentPostResult and, except for the
    	/// test calls, are addressed by agent id.
    	/// </summary>
    	IServiceMethodCall<AgentPostResult> GetFontNamesForPrinting(Guid? agentId);
        void GetFontNamesForPrinting(Guid? agentId, AsyncErrorHandler errorHandler, Action<AgentPostResult> resultHandler);
        Task<AgentPostResult> GetFontNamesForPrinting(Guid? agentId, object asyncState, TimeSpan? requestTimeout = null);

    	/// <summary>
    	/// Carries a GetPrinterListTask alongside the agent id.
    	/// </summary>
    	IServiceMethodCall<AgentPostResult> GetPrinterList(Guid? agentId, GetPrinterListTask task);
        void GetPrinterList(Guid? agentId, GetPrinterListTask task, AsyncErrorHandler errorHandler, Action<AgentPostResult> resultHandler);
        Task<AgentPostResult> GetPrinterList(Guid? agentId, GetPrinterListTask task, object asyncState, TimeSpan? requestTimeout = null);

    	/// <summary>
    	/// Takes a general AgentTask for the given agent.
    	/// </summary>
    	IServiceMethodCall<AgentPostResult> ExecuteDeviceTask(Guid? agentId, AgentTask task);
        void ExecuteDeviceTask(Guid? agentId, AgentTask task, AsyncErrorHandler errorHandler, Action<AgentPostResult> resultHandler);
        Task<AgentPostResult> ExecuteDeviceTask(Guid? agentId, AgentTask task, object asyncState, TimeSpan? requestTimeout = null);

        /// <summary>
        /// timeoutMillis is a plain int in milliseconds and is separate from the TimeSpan
        /// requestTimeout of the Task overload. A caller could pass 5000 here and
        /// TimeSpan.FromSeconds(10) as requestTimeout, and the two values are kept apart.
        /// </summary>
        IServiceMethodCall<AgentPostResult> ExecuteDeviceTaskWithTimeout(Guid? agentId, AgentTask task, int timeoutMillis);
        void ExecuteDeviceTaskWithTimeout(Guid? agentId, AgentTask task, int timeoutMillis, AsyncErrorHandler errorHandler, Action<AgentPostResult> resultHandler);
        Task<AgentPostResult> ExecuteDeviceTaskWithTimeout(Guid? agentId, AgentTask task, int timeoutMillis, object asyncState, TimeSpan? requestTimeout = null);

        /// <summary>
        /// Тест указанного подключаемого устройства
        /// </summary>
        /// <param name="deviceId">Ид устройства</param>
        IServiceMethodCall<AgentPostResult> ExecuteDeviceTest(Guid? deviceId, DeviceTestKind testKind);
        /// <summary>
        /// Test calls are addressed by device id, not agent id, with the DeviceTestKind choosing
        /// the test.
        /// </summary>
        void ExecuteDeviceTest(Guid? deviceId, DeviceTestKind testKind, AsyncErrorHandler errorHandler, Action<AgentPostResult> resultHandler);
        Task<AgentPostResult> ExecuteDeviceTest(Guid? deviceId, DeviceTestKind testKind, object asyncState, TimeSpan? requestTimeout = null);

        /// <summary>
        /// Тест устройства питания
        /// </summary>
        /// <param name="channel">Номер канала</param>
        /// <param name="enable">True - включить, False - выключить</param>
        IServiceMethodCall<AgentPostResult> ExecutePowerDeviceTest(int channel, bool enable, Guid? deviceId);
        /// <summary>
        /// The channel and on/off flag come first and the device id comes last, unlike the other
        /// device calls.
        /// </summary>
        void ExecutePowerDeviceTest(int channel, bool enable, Guid? deviceId, AsyncErrorHandler errorHandler, Action<AgentPostResult> resultHandler);
        Task<AgentPostResult> ExecutePowerDeviceTest(int channel, bool enable, Guid? deviceId, object asyncState, TimeSpan? requestTimeout = null);

        /// <summary>
        /// Takes a collection of terminals even though the parameter is named terminal; it returns
        /// nothing.
        /// </summary>
        IServiceMethodCall<object> RevokeTerminalTokens(ICollection<Terminal> terminal);
        void RevokeTerminalTokens(ICollection<Terminal> terminal, AsyncErrorHandler errorHandler, Action resultHandler);
        Task<object> RevokeTerminalTokens(ICollection<Terminal> terminal, object asyncState, TimeSpan? requestTimeout = null);

        /// <summary>
        /// A single accessAllowed value is passed for the whole collection of terminals.
        /// </summary>
        IServiceMethodCall<object> SetTerminalsAccessAllowed(ICollection<Terminal> terminal, bool accessAllowed);
        void SetTerminalsAccessAllowed(ICollection<Terminal> terminal, bool accessAllowed, AsyncErrorHandler errorHandler, Action resultHandler);
        Task<object> SetTerminalsAccessAllowed(ICollection<Terminal> terminal, bool accessAllowed, object asyncState, TimeSpan? requestTimeout = null);

        /// <summary>
        /// Works on one terminal plus a connectionCode string and returns nothing.
        /// </summary>
        IServiceMethodCall<object> CreateOrUpdateTerminalToken(Terminal terminal, String connectionCode);
        void CreateOrUpdateTerminalToken(Terminal terminal, String connectionCode, AsyncErrorHandler errorHandler, Action resultHandler);
        Task<object> CreateOrUpdateTerminalToken(Terminal terminal, String connectionCode, object asyncState, TimeSpan? requestTimeout = null);

        /// <summary>
        /// Cash-register token calls take the CashRegister entity itself rather than an id.
        /// </summary>
        IServiceMethodCall<object> DeleteCashRegisterToken(CashRegister cashRegister);
        void DeleteCashRegisterToken(CashRegister cashRegister, AsyncErrorHandler errorHandler, Action resultHandler);
        Task<object> DeleteCashRegisterToken(CashRegister cashRegister, object asyncState, TimeSpan? requestTimeout = null);

        /// <summary>
        /// Refreshing returns a Pair, the same value type that GetTokens maps each cash register
        /// to.
        /// </summary>
        IServiceMethodCall<Pair> RefreshCashRegisterToken(CashRegister cashRegister);
        void RefreshCashRegisterToken(CashRegister cashRegister, AsyncErrorHandler errorHandler, Action<Pair> resultHandler);
        Task<Pair> RefreshCashRegisterToken(CashRegister cashRegister, object asyncState, TimeSpan? requestTimeout = null);

        /// <summary>
        /// The result is keyed by CashRegister, so lookups depend on the equality that CashRegister
        /// defines.
        /// </summary>
        IServiceMethodCall<Dictionary<CashRegister, Pair>> GetTokens(ICollection<CashRegister> cashRegisters);
        void GetTokens(ICollection<CashRegister> cashRegisters, AsyncErrorHandler errorHandler, Action<Dictionary<CashRegister, Pair>> resultHandler);
        Task<Dictionary<CashRegister, Pair>> GetTokens(ICollection<CashRegister> cashRegisters, object asyncState, TimeSpan? requestTimeout = null);

        /// <summary>
		/// Обработка запросов
		/// </summary>
		/// <param name="request">Запрос</param>
		/// <returns>Ответ</returns>
        IServiceMethodCall<ServerResponse> ProcessRequest(AgentRequest request);
        /// <summary>
        /// Callback form of ProcessRequest; the ServerResponse goes to resultHandler.
        /// </summary>
        void ProcessRequest(AgentRequest request, AsyncErrorHandler errorHandler, Action<ServerResponse> resultHandler);
        Task<ServerResponse> ProcessRequest(AgentRequest request, object asyncState, TimeSpan? requestTimeout = null);

	    /// <summary>
	    /// Starting and stopping take both the agent id and the device id.
	    /// </summary>
	    IServiceMethodCall<AgentPostResult> StartDeviceAgent(Guid? agentId, Guid? deviceId);
        void StartDeviceAgent(Guid? agentId, Guid? deviceId, AsyncErrorHandler errorHandler, Action<AgentPostResult> resultHandler);
        Task<AgentPostResult> StartDeviceAgent(Guid? agentId, Guid? deviceId, object asyncState, TimeSpan? requestTimeout = null);

	    IServiceMethodCall<AgentPostResult> StopDeviceAgent(Guid? agentId, Guid? deviceId);
        void StopDeviceAgent(Guid? agentId, Guid? deviceId, AsyncErrorHandler errorHandler, Action<AgentPostResult> resultHandler);
        Task<AgentPostResult> StopDeviceAgent(Guid? agentId, Guid? deviceId, object asyncState, TimeSpan? requestTimeout = null);
	    #endregion

        /// <summary>
        /// The ids arrive in a HashSet, so duplicates collapse before the call; the result is an
        /// ICollection&lt;AgentInfo&gt;.
        /// </summary>
        IServiceMethodCall<ICollection<AgentInfo>> GetAgentInfo(HashSet<Guid> agentIds);
        void GetAgentInfo(HashSet<Guid> agentIds, AsyncErrorHandler errorHandler, Action<ICollection<AgentInfo>> resultHandler);
        Task<ICollection<AgentInfo>> GetAgentInfo(HashSet<Guid> agentIds, object asyncState, TimeSpan? requestTimeout = null);

        /// <summary>
        /// Returns a Dictionary from each device Guid to a bool, the batch counterpart of
        /// RemoveDeviceIfRequired.
        /// </summary>
        IServiceMethodCall<Dictionary<Guid, bool>> RemoveDevices(HashSet<Guid> devices);
        void RemoveDevices(HashSet<Guid> devices, AsyncErrorHandler errorHandler, Action<Dictionary<Guid, bool>> resultHandler);
        Task<Dictionary<Guid, bool>> RemoveDevices(HashSet<Guid> devices, object asyncState, TimeSpan? requestTimeout = null);
    }
}
