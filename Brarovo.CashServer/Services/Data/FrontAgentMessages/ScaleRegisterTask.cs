using System;
using Brarovo.Data;

namespace Brarovo.CashServer.Services.Data.FrontAgentMessages
{
    /// <summary>
    /// Базовая задача для взаимодействия с весами
    /// </summary>
    public class ScaleRegisterTask : AgentTask
    {
        // используется для сериализации также может быть использован в сервисных провайдерах в друких проектах
        // ReSharper disable once UnusedMember.Local
        protected ScaleRegisterTask() {}

        /// <summary>
        /// This is the base for scale tasks such as weighing and PLU upload.
        /// </summary>
        public ScaleRegisterTask(bool success, Guid? id, Guid? deviceId) : base(success, id, deviceId) {}
    }
}
