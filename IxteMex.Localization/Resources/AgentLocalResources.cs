namespace IxteMex.Localization.Resources
{
    public class AgentLocalResources
    {
        private static readonly Brarovo.Framework.Localization.Localizer Localizer = Brarovo.Framework.Localization.Localizer.Create("AgentLocalResources.resx", "IxteMex.Localization.Resources.AgentLocalResources", System.Reflection.Assembly.GetExecutingAssembly());
        public static string DeviceAdded
        {
            get
            {
                return Localizer.GetStringFromResources("DeviceAdded");
            }
        }
        public static string DeviceNameDeletedFormat
        {
            get
            {
                return Localizer.GetStringFromResources("DeviceNameDeletedFormat");
            }
        }
        public static string ErrorBadCommand
        {
            get
            {
                return Localizer.GetStringFromResources("ErrorBadCommand");
            }
        }
        public static string ErrorConfigureAgentDevicesFormat
        {
            get
            {
                return Localizer.GetStringFromResources("ErrorConfigureAgentDevicesFormat");
            }
        }
        public static string ErrorDevice
        {
            get
            {
                return Localizer.GetStringFromResources("ErrorDevice");
            }
        }
        public static string Stopped
        {
            get
            {
                return Localizer.GetStringFromResources("Stopped");
            }
        }
        /// <summary>
        /// The text of the resource of the given name; null when there is none.
        /// </summary>
        public static string TryGetResource(string name)
        {
            return Localizer.GetStringFromResources(name);
        }
    }
}
