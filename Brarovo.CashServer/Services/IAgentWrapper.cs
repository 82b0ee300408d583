using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Brarovo.CashServer.Services.Data.FrontAgentMessages;
using Brarovo.Data;
using AgentMessage = Brarovo.CashServer.Services.Data.FrontAgentMessages.AgentMessage;

namespace Brarovo.CashServer.Services
{
    /// <summary>
    /// Wrapper over the device agent; Init must run before tasks are executed, and Dispose releases
    /// the connection.
    /// </summary>
    public interface IAgentWrapper : IDisposable
    {
		/// <summary>
		/// Инициализация сервиса.
		/// </summary>
		/// <param name="onAgentStarted">Событие, вызываемое после установки соединения с драйвером.</param>
		void Init(Action onAgentStarted);

		/// <summary>
		/// Выполнить асинхронную задачу на Agent-е.
		/// </summary>
		/// <remarks>Результат будет возвращён асинхронно.</remarks>
		/// <param name="agentTask">Задача.</param>
		Task<AgentPostResult> ExecuteTaskAsync(AgentMessage agentTask);

	    /// <summary>
	    /// Выполнить задачу на Agent-е.
	    /// </summary>
	    /// <param name="agentTask">Задача.</param>
	    AgentPostResult ExecuteTask(AgentMessage agentTask);

        /// <summary>
		/// Выполнить задачу на Agent-е.
		/// </summary>
		/// <param name="agentTask">Задача.</param>
        [Obsolete("Только для Weldelix")]
        AgentPostResult ExecuteTask(Brarovo.Data.AgentMessage agentTask);

		/// <summary>
		/// Получить информацию об устройствах, подключенных к агенту.
		/// </summary>
		/// <param name="agentId">Идентификатор агента, информацию о котором следует получить.</param>
		AgentInfo GetDevicesList(Guid? agentId = null);

		/// <summary>
		/// Настроить устройства сервиса на сервере.
		/// </summary>
		/// <param name="devices">Настройки устройств.</param>
		void ConfigureDevices(List<AgentDeviceItem> devices);

        /// <summary>
        /// Событие, вызываемое при изменении подключенных/отключенных устройств.
        /// </summary>
        event EventHandler DevicesChanged;

        /// <summary>
        /// Тест устройств.
        /// </summary>
        bool Test(Guid deviceId, DeviceTestKind testKind, out string msg, Action<string> changeProgressBarMessage = null);
	}
}
