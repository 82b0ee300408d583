/*
 * Carries a weight reading from a scale device, with the shared agent result fields passed to the
 * AgentOkDeviceResult base. Weight is nullable, so a result without a reading stays null rather
 * than 0.
 */
using System;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
  /// <summary>
  /// Результат получения веса
  /// </summary>
  [DataClass("ScaleWeightResult")]
  public class ScaleWeightResult : AgentOkDeviceResult
  {
    private Decimal? weight;

    // Для внутреннего использования
    protected ScaleWeightResult()
      : base()
    {
    }

    public ScaleWeightResult(Guid? agentId, long localTime, string name, Guid? taskId, bool success, string message, bool warnings, Guid? deviceId, Decimal? weight)
      : base(agentId, localTime, name, taskId, success, message, warnings, deviceId)
    {
      this.weight = weight;
    }

    /// <summary>
    /// Вес
    /// </summary>
    public Decimal? Weight
    {
      get
      {
        return weight;
      }
      set
      {
        weight = value;
      }
    }
  }
}
