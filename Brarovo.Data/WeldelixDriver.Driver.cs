namespace Brarovo.Data
{
    public partial class WeldelixDriver
    {
        /// <summary>
        /// As the other card processing drivers the cash server runs itself (Edelweiss, Hoist,
        /// Epitome, Trpos): the name is also the description, the agent model is the class name.
        /// </summary>
        public override string Name => Properties.Resources.WeldelixDriverName;

        public override string Description => Properties.Resources.WeldelixDriverName;

        public override string AgentModel => "WeldelixDriver";

        public override AgentDriverType DriverType => AgentDriverType.Virtual;
    }
}
