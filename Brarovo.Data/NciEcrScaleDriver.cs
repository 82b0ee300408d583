/*
 * Describes the NciEcr scale driver: its name and description come from resources, ScaleName is
 * the fixed "NciEcr_Scales", DriverType is Agent, and AgentModel keeps the base
 * "ScaleDeviceDriver".
 */
using Brarovo.Common.Localization;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
  /// <summary>
  /// Драйвер весов NciEcr
  /// </summary>
  [DataClass( "NciEcrScaleDriver" )]
  public class NciEcrScaleDriver : ScaleDeviceDriver
  {
    public override string Name
    {
      get { return Brarovo.Data.Properties.Resources.NciEcrScaleDriverName; }
    }
		
		public override string Description 
    {
      get { return Brarovo.Data.Properties.Resources.NciEcrScaleDriverDescription; }
    }

    public override AgentDriverType DriverType
    {
      get { return AgentDriverType.Agent; }
    }

    public override string ScaleName
    {
      get { return "NciEcr_Scales"; }
    }
  }
}
