namespace Brarovo.Data
{
    public partial class DiscountCardDriver
    {
        /// <summary>
        /// As the card processing drivers the cash server runs itself (Edelweiss, Hoist): the name is
        /// also the description, the agent model is the class name.
        /// </summary>
        public override string Name => Properties.Resources.DiscountCardDriverName;

        public override string Description => Properties.Resources.DiscountCardDriverName;

        public override string AgentModel => "DiscountCardDriver";

        public override AgentDriverType DriverType => AgentDriverType.Virtual;
    }
}
