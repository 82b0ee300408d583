using System;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
  /// <summary>
  /// Представляет задание на запуск процедуры теста устройства на указанный тип.
  /// </summary>
  [DataClass("ExecuteDeviceTestTask")]
  public class ExecuteDeviceTestTask : AgentTask
  {
    private DeviceTestKind testKind;

    protected ExecuteDeviceTestTask()
    {
    }

    /// <summary>
    /// testKind is stored as given and may be null.
    /// </summary>
    public ExecuteDeviceTestTask(bool success, Guid? id, Guid? deviceId, DeviceTestKind testKind) : base(success, id, deviceId)
    {
      this.testKind = testKind;
    }

    public DeviceTestKind TestKind
    {
      get { return testKind; }
      set { testKind = value; }
    }
  }
}
