namespace IxteMex.Localization.Resources
{
    public class StopListLocalResources
    {
        private static readonly Brarovo.Framework.Localization.Localizer Localizer = Brarovo.Framework.Localization.Localizer.Create("StopListLocalResources.resx", "IxteMex.Localization.Resources.StopListLocalResources", System.Reflection.Assembly.GetExecutingAssembly());
        public static string ClearStopListConfirmation
        {
            get
            {
                return Localizer.GetStringFromResources("ClearStopListConfirmation");
            }
        }
        public static string SavingSettings
        {
            get
            {
                return Localizer.GetStringFromResources("SavingSettings");
            }
        }
    }
}
