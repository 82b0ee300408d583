using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Brarovo.Data;

namespace Brarovo.CashServer.Agent
{
    /// <summary>
    /// Интерфейс для общения с агентом
    /// </summary>
    public interface IAgentWrapper : IDisposable
    {
        /// <summary>
        /// Инициализация конкретного агента
        /// </summary>
        /// <param name="onAgentStarted">колбэк после успешного старта агента</param>
        void Init(Action onAgentStarted);

        /// <summary>
        /// Выполнить команду (в некоторых случаях возвращает ссылку на админку)
        /// </summary>
        /// <param name="agentTask">Команда для выполнения</param>
        /// <returns>Результат выполнения команды агентом (в некоторых случаях возвращает ссылку на админку)</returns>
        Task<AgentPostResult> ExecuteTaskAsync(AgentMessage agentTask);

        /// <summary>
        /// Выполнить команду агента (в некоторых случаях возвращает ссылку на админку)
        /// </summary>
        /// <param name="agentTask">Команда для выполнения</param>
        /// <returns>Результат выполнения команды агентом (в некоторых случаях возвращает ссылку на админку)</returns>
        AgentPostResult ExecuteTask(AgentMessage agentTask);

        /// <summary>
        /// Получение списка подключенных к кассе устройств.
        /// </summary>
        /// <param name="agentId">Id касового агента</param>
        /// <returns>Информация о настроенных устройствах для определенного агента</returns>
        AgentInfo GetDevicesList(Guid? agentId = null);

        /// <summary>
        /// Конфигурирование устройств на втором кассовом сервере
        /// </summary>
        /// <param name="devices">Список устройств с указанием параметров для конфигурирования</param>
        void ConfigureDevices(List<AgentDeviceItem> devices);
    }
}
