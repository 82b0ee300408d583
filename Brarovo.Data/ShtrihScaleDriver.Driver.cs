namespace Brarovo.Data
{
    public partial class ShtrihScaleDriver
    {
        /// <summary>
        /// As the Massa and NciEcr scale drivers: name and description from resources, a fixed
        /// scale key for the agent.
        /// </summary>
        public override string Name => Properties.Resources.ShtrihScaleDriverName;

        public override string Description => Properties.Resources.ShtrihScaleDriverDescription;

        public override AgentDriverType DriverType => AgentDriverType.Agent;

        public override string ScaleName => "Shtrih_Scales";
    }
}
