using System;
using Brarovo.Data;

namespace Brarovo.CashServer.Services.Data.FrontAgentMessages
{
    /// <summary>
    /// Задача для проверки состояния принтера
    /// </summary>
    public class GetPrinterStateTask : AgentTask
    {
        // используется для сериализации также может быть использован в сервисных провайдерах в друких проектах
        // ReSharper disable once UnusedMember.Local
        private GetPrinterStateTask() {}

        /// <summary>
        /// This only forwards to the base; the task has no extra fields, so the id and device id
        /// are its whole request.
        /// </summary>
        public GetPrinterStateTask(bool success, Guid? id, Guid? deviceId) : base(success, id, deviceId) {}
    }
}
