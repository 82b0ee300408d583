/*
 * Cash register task for an X report; it adds no state and its constructors pass straight through
 * to the base class.
 */
using System;
using Brarovo.Framework.Data;

namespace Brarovo.Data {
  [DataClass("XReportTask")]
  public class XReportTask : CashRegisterTask {
    protected XReportTask() {
    }

    public XReportTask(bool success, Guid? id, Guid? deviceId)
      : base(success, id, deviceId) {
    }
  }
}
