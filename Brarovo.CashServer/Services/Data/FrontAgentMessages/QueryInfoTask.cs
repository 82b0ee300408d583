using System;
using Brarovo.Data;

namespace Brarovo.CashServer.Services.Data.FrontAgentMessages
{
    /// <summary>
    /// Задача для информации об устройстве
    /// </summary>
    public class QueryInfoTask : AgentTask
    {
        // используется для сериализации также может быть использован в сервисных провайдерах в друких проектах
        // ReSharper disable once UnusedMember.Local
        protected QueryInfoTask() { }

        /// <summary>
        /// This has no extra fields; the device id picks which device to query.
        /// </summary>
        public QueryInfoTask(bool success, Guid? id, Guid? deviceId) : base(success, id, deviceId) { }
    }
}
