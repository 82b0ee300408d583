namespace Brarovo.Data
{
    public partial class PulsarDriver
    {
        /// <summary>
        /// As the other card processing drivers the cash server runs itself (Edelweiss, Hoist,
        /// Epitome, Trpos): the name is also the description, the agent model is the class name.
        /// </summary>
        public override string Name => Properties.Resources.PulsarDriverName;

        public override string Description => Properties.Resources.PulsarDriverName;

        public override string AgentModel => "PulsarDriver";

        public override AgentDriverType DriverType => AgentDriverType.Virtual;
    }
}
