namespace Brarovo.Data
{
    public partial class LuckyTicketDriver
    {
        /// <summary>
        /// As the card processing drivers the cash server runs itself (Edelweiss, Hoist): the name is
        /// also the description, the agent model is the class name.
        /// </summary>
        public override string Name => Properties.Resources.LuckyTicketDriverName;

        public override string Description => Properties.Resources.LuckyTicketDriverName;

        public override string AgentModel => "LuckyTicketDriver";

        public override AgentDriverType DriverType => AgentDriverType.Virtual;
    }
}
