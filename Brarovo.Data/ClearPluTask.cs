using System;
using Brarovo.Framework.Data;
using Brarovo.Common.Exceptions;

namespace Brarovo.Data
{
  /// <summary>
  /// Задача на уделение блюд и весовых товаров из памяти весов
  /// </summary>
  [DataClass("ClearPluTask")]
  public class ClearPluTask : ScaleRegisterTask
  {
    // Для внутреннего использования
    protected ClearPluTask() {}

    /// <summary>
    /// Adds no fields of its own; only its type separates it from the other scale tasks.
    /// </summary>
    public ClearPluTask(Boolean success, Guid? id, Guid? deviceId)
      : base(success, id, deviceId)
    {
    }
  }
}
