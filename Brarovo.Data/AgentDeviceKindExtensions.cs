namespace Brarovo.Data
{
    /// <summary>
    /// What kind of connection a device has, read from its driver.
    /// </summary>
    public static class AgentDeviceKindExtensions
    {
        /// <summary>
        /// A device connected outside the agent, through a plug-in (an external cash register or
        /// scale); its own settings are then <see cref="ExternalDeviceSettings"/>.
        /// </summary>
        public static bool IsExternal(this AgentDevice device)
        {
            return device.Driver is ExternalCashRegisterDriver || device.Driver is ExternalScaleDriver;
        }

        /// <summary>
        /// A device whose driver runs on the agent itself (the agent sets it up), not on the front or
        /// as a virtual one of the cash server.
        /// </summary>
        public static bool IsAgentDevice(this AgentDevice device)
        {
            return device.Driver != null && device.Driver.DriverType == AgentDriverType.Agent;
        }
    }
}
