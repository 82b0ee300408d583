/*
 * Carries a device-type string for a request that lists OPOS devices, alongside the success flag,
 * task id and device id handed to AgentConfigTask.
 */
using System;
using Brarovo.Data;

namespace Brarovo.CashServer.Services.Data.FrontAgentMessages {
    /// <summary>
    /// Задача для запроса списка OPOS-устройств
    /// </summary>
    public class GetOposDeviceListTask : AgentConfigTask {
        private string type;
        /// <summary>
        /// Тип запрашиваемых устройств
        /// </summary>
        public string Type {
            get { return type; }
            set { type = value; }
        }

        /// <summary>
        /// Leaves Type null until the setter assigns it.
        /// </summary>
        public GetOposDeviceListTask() {}

        public GetOposDeviceListTask(bool success, Guid? id, Guid? deviceId, string type) : base(success, id, deviceId) {
            this.type = type;
        }
    }
}
