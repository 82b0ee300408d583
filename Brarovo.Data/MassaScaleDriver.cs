/*
 * Describes the Massa scale driver: its name and description come from resources, while ScaleName
 * is the fixed string "Massa_Scales". DriverType is Agent, and AgentModel keeps the base
 * "ScaleDeviceDriver".
 */
using Brarovo.Common.Localization;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    /// <summary>
    /// Драйвер весов Massa
    /// </summary>
    [DataClass("MassaScaleDriver")]
    public class MassaScaleDriver : ScaleDeviceDriver
    {
        public override string Name
        {
            get { return Brarovo.Data.Properties.Resources.MassaScaleDriverName; }
        }

        public override string Description
        {
            get { return Brarovo.Data.Properties.Resources.MassaScaleDriverDescription; }
        }

        public override AgentDriverType DriverType
        {
            get { return AgentDriverType.Agent; }
        }

        public override string ScaleName
        {
            get { return "Massa_Scales"; }
        }
    }
}
