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

        /// <summary>
        /// Characters a line holds in a double-width font: half the normal font's width (42 gives 21,
        /// 48 gives 24), an odd width rounded down.
        /// </summary>
        public static int GetWideFontWidth(int fontWidth)
        {
            return fontWidth / 2;
        }
    }
}
