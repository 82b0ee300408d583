/*
 * Describes the CAS scale driver: its name and scale name are both the fixed string "CAS", its
 * description comes from resources, its DriverType is Agent, and AgentModel keeps the base
 * "ScaleDeviceDriver".
 */
using Brarovo.Common.Localization;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
  /// <summary>
  /// Драйвер весов CAS
  /// </summary>
  [DataClass("CASScaleDriver")]
  public class CASScaleDriver : ScaleDeviceDriver
  {
    public override string Name
    {
      get { return "CAS"; }
    }

    public override string Description
    {
      get { return Brarovo.Data.Properties.Resources.CASScaleDriverDescription; }
    }

    public override AgentDriverType DriverType
    {
      get { return AgentDriverType.Agent; }
    }

    public override string ScaleName
    {
      get { return "CAS"; }
    }
  }
}
