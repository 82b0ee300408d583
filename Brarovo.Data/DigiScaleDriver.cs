/*
 * Describes the DIGI scale driver: its name and scale name are both the fixed string "DIGI", its
 * description is read from resources, its DriverType is Agent, and AgentModel keeps the base
 * "ScaleDeviceDriver".
 */
using Brarovo.Common.Localization;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
  /// <summary>
  /// Драйвер весов DIGI
  /// </summary>
    [DataClass( "DigiScaleDriver" )]
    public class DigiScaleDriver : ScaleDeviceDriver
  {
    public override string Name
    {
      get { return "DIGI"; }
    }

    public override string Description
    {
      get { return Brarovo.Data.Properties.Resources.DigiScaleDriverDescription; }
    }

    public override AgentDriverType DriverType
    {
      get { return AgentDriverType.Agent; }
    }

    public override string ScaleName
    {
      get { return "DIGI"; }
    }
  }
}
