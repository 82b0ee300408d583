using System;
using Brarovo.Framework.Data;
using Brarovo.Common.Exceptions;

namespace Brarovo.Data
{
  /// <summary>
  /// Задача на получение веса
  /// </summary>
  [DataClass("GetWeightTask")]
  public class GetWeightTask : ScaleRegisterTask
  {
    // Для внутреннего использования
    protected GetWeightTask()
      : base()
    {
    }

    /// <summary>
    /// Like ClearPluTask, this task differs from its base only by type; the weight comes back in a
    /// ScaleWeightResult.
    /// </summary>
    public GetWeightTask(Boolean success, Guid? id, Guid? deviceId)
      : base(success, id, deviceId)
    {
    }
  }
}
