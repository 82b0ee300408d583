/*
 * X-report cash register task that adds nothing beyond forwarding the success flag, task id and
 * device id to its base.
 */
using System;

namespace Brarovo.CashServer.Services.Data.FrontAgentMessages.Extended
{
    public class XReportTask : CashRegisterTask
    {
        protected XReportTask()
        {
        }

        public XReportTask(bool success, Guid? id, Guid? deviceId) : base(success, id, deviceId)
        {
        }
    }
}
