using System;
using Brarovo.Data;

namespace Brarovo.CashServer.Services.Data.FrontAgentMessages
{
    /// <summary>
    /// Задача для открытия денежного ящика
    /// </summary>
    public class OpenCashDrawerTask : CashDrawerRegisterTask
    {
        // используется для сериализации также может быть использован в сервисных провайдерах в друких проектах
        // ReSharper disable once UnusedMember.Local
        protected OpenCashDrawerTask() {}

        /// <summary>
        /// It derives from the cash-drawer base, unlike OpenDrawerTask, which goes through the
        /// fiscal register's cash-register base.
        /// </summary>
        public OpenCashDrawerTask(bool success, Guid? id, Guid? deviceId) : base(success, id, deviceId) {}
    }
}
