using System;
using Brarovo.Data;
using Brarovo.Framework.Data;

namespace Brarovo.CashServer.Services.Data.AgentTasks
{
    /// <summary>
    /// Результат получения отчета о последней сформированной справке о полном денежном расчете.
    /// </summary>
    [DataClass("BuildCashResultTask")]
    public class BuildCashResultTask : CashRegisterTask
    {
        /// <summary>
        /// This task type carries no fields of its own; its meaning comes from the type alone.
        /// </summary>
        protected BuildCashResultTask()
        {
        }

        public BuildCashResultTask(bool success, Guid? id, Guid? deviceId)
            : base(success, id, deviceId)
        {
        }
    }
}
