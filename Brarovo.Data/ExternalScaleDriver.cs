/*
 * Describes an agent-run scale driver whose name, description and scale name all return the same
 * resource string, with DriverType Agent.
 */
using Brarovo.Common.Localization;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
	/// <summary>
	/// Драйвер весов взаимодействующих с агентом
	/// </summary>
  [DataClass("ExternalScaleDriver")]
  public class ExternalScaleDriver : ScaleDeviceDriver
  {
    public override string Name
    {
      get { return Brarovo.Data.Properties.Resources.ExternalScaleDriverName; }
    }

    /// <summary>
    /// Among the scale drivers shown, only this one replaces the base AgentModel value
    /// "ScaleDeviceDriver", here with "ExternalScaleDriver".
    /// </summary>
    public override string AgentModel
    {
      get { return "ExternalScaleDriver"; }
    }

    public override string Description
    {
      get { return Brarovo.Data.Properties.Resources.ExternalScaleDriverName; }
    }

    public override AgentDriverType DriverType
    {
      get { return AgentDriverType.Agent; }
    }

    public override string ScaleName
    {
      get { return Brarovo.Data.Properties.Resources.ExternalScaleDriverName; }
    }
  }
}
