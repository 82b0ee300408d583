namespace Brarovo.Data
{
    public partial class ShtrihPrintScaleDriver
    {
        /// <summary>
        /// As the Massa and NciEcr scale drivers: name and description from resources, a fixed
        /// scale key for the agent.
        /// </summary>
        public override string Name => Properties.Resources.ShtrihPrintScaleDriverName;

        public override string Description => Properties.Resources.ShtrihPrintScaleDriverDescription;

        public override AgentDriverType DriverType => AgentDriverType.Agent;

        public override string ScaleName => "ShtrihPrint_Scales";
    }
}
