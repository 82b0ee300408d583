/*
 * A cash register task with no data of its own, passing the success flag, id and device id
 * straight to CashRegisterTask.
 */
using System;

using Brarovo.Framework.Data;

namespace Brarovo.Data {

    [DataClass("XReportTask")]
    public partial class XReportTask : CashRegisterTask {

        protected XReportTask() { }

        public XReportTask(bool success, System.Guid? id, System.Guid? deviceId) : base(success, id, deviceId) {
        }
    }
}
