/*
 * Describes a placeholder scale driver whose name and scale name are both "ScaleNullDriver" and
 * whose description comes from resources. Unlike the other scale drivers here, its DriverType is
 * Front rather than Agent.
 */
using Brarovo.Common.Localization;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
  /// <summary>
  /// Пустой драйвер весов
  /// </summary>
    [DataClass( "ScaleNullDriver" )]
  public class ScaleNullDriver : ScaleDeviceDriver
  {
    public override string Name
    {
      get { return "ScaleNullDriver"; }
    }

    public override string Description
    {
      get { return Brarovo.Data.Properties.Resources.NullDriverDescription; }
    }

    public override string ScaleName
    {
      get { return "ScaleNullDriver"; }
    }

    public override AgentDriverType DriverType
    {
      get { return AgentDriverType.Front; }
    }
  }
}
