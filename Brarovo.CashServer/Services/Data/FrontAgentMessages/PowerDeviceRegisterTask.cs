using System;
using Brarovo.Data;

namespace Brarovo.CashServer.Services.Data.FrontAgentMessages
{
    /// <summary>
    /// Базовая задача для взаимодействия с POWER-устройствами
    /// </summary>
    public class PowerDeviceRegisterTask : AgentTask
    {
        // используется для сериализации также может быть использован в сервисных провайдерах в друких проектах
        // ReSharper disable once UnusedMember.Local
        protected PowerDeviceRegisterTask() {}

        /// <summary>
        /// This is a base for power-device tasks and adds no fields.
        /// </summary>
        public PowerDeviceRegisterTask(bool success, Guid? id, Guid? deviceId) : base(success, id, deviceId) {}
    }
}
