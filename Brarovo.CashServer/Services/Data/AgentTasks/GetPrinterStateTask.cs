/*
 * Agent task for reading printer state. It adds no fields and passes the caller's success flag, id
 * and device id straight to the base.
 */
using System;
using Brarovo.Data;

namespace Brarovo.CashServer.Services.Data.AgentTasks
{
    /// <summary>
    /// Задача на получение состояния принтера
    /// </summary>
    public sealed class GetPrinterStateTask : AgentTask
    {
        private GetPrinterStateTask()
        {
        }

        public GetPrinterStateTask(bool success, Guid? id, Guid? deviceId)
            : base(success, id, deviceId)
        {
        }
    }
}
