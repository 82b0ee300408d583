namespace Brarovo.Data
{
    /// <summary>
    /// Checks on an agent driver that do not depend on its concrete class.
    /// </summary>
    public static class AgentDriverHelper
    {
        /// <summary>
        /// A virtual driver runs no real device (the cash server's own or an external virtual
        /// register); a missing driver is not virtual.
        /// </summary>
        public static bool IsVirtual(this AgentDriver driver)
        {
            return driver != null && driver.DriverType == AgentDriverType.Virtual;
        }
    }
}
