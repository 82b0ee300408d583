using System;
using Brarovo.Data;

namespace Brarovo.CashServer.Services.Data.FrontAgentMessages
{
    /// <summary>
    /// Задача для запроса списка шрифтов
    /// </summary>
    public class GetFontsListTask : AgentConfigTask {
        // используется для сериализации также может быть использован в сервисных провайдерах в друких проектах
        // ReSharper disable once UnusedMember.Local
        protected GetFontsListTask() {}

        /// <summary>
        /// This only forwards to the config-task base; the request has no parameters of its own, so
        /// the id and device id decide which agent it goes to.
        /// </summary>
        public GetFontsListTask(bool success, Guid? id, Guid? deviceId) : base(success, id, deviceId) {}
    }
}
