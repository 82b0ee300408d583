using System;
using Brarovo.Framework.Data;
using Brarovo.Common.Exceptions;

namespace Brarovo.Data
{
  /// <summary>
  /// Задача на добавление товаров\блюд или получения данных о весе
  /// </summary>
  [DataClass("ScaleRegisterTask")]
  public class ScaleRegisterTask : AgentTask
  {
    // Для внутреннего использования
    protected ScaleRegisterTask() { }

    /// <summary>
    /// Base for the scale task types; all of its arguments are forwarded unchanged to AgentTask.
    /// </summary>
    public ScaleRegisterTask(Boolean success, Guid? id, Guid? deviceId)
      : base(success, id, deviceId)
    {
    }
  }
}
