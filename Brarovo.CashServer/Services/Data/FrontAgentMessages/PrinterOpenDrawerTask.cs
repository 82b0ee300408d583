using System;
using Brarovo.Data;

namespace Brarovo.CashServer.Services.Data.FrontAgentMessages
{
    /// <summary>
    /// Задача для проверки типа принтеров и открытие ящика денежного ящика в зависимости от типа принтера
    /// </summary>
    public class PrinterOpenDrawerTask : AgentTask
    {
        // используется для сериализации также может быть использован в сервисных провайдерах в друких проектах
        // ReSharper disable once UnusedMember.Local
        protected PrinterOpenDrawerTask() { }

        /// <summary>
        /// This has no extra fields; the agent picks how to open the drawer from the printer type.
        /// </summary>
        public PrinterOpenDrawerTask(bool success, Guid? id, Guid? deviceId) : base(success, id, deviceId) { }
    }
}
