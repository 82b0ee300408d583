namespace IxteMex.Localization.Resources
{
    public class SystemOperationsLocalResources
    {
        private static readonly Brarovo.Framework.Localization.Localizer Localizer = Brarovo.Framework.Localization.Localizer.Create("SystemOperationsLocalResources.resx", "IxteMex.Localization.Resources.SystemOperationsLocalResources", System.Reflection.Assembly.GetExecutingAssembly());
        public static string ComputerShutdownMessageTitle
        {
            get
            {
                return Localizer.GetStringFromResources("ComputerShutdownMessageTitle");
            }
        }
        public static string ConfirmationComputerShutdown
        {
            get
            {
                return Localizer.GetStringFromResources("ConfirmationComputerShutdown");
            }
        }
    }
}
