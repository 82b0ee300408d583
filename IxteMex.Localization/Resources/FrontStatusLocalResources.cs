namespace IxteMex.Localization.Resources
{
    public class FrontStatusLocalResources
    {
        private static readonly Brarovo.Framework.Localization.Localizer Localizer = Brarovo.Framework.Localization.Localizer.Create("FrontStatusLocalResources.resx", "IxteMex.Localization.Resources.FrontStatusLocalResources", System.Reflection.Assembly.GetExecutingAssembly());
        public static string CashRegisters
        {
            get
            {
                return Localizer.GetStringFromResources("CashRegisters");
            }
        }
        public static string MainCash
        {
            get
            {
                return Localizer.GetStringFromResources("MainCash");
            }
        }
        public static string Terminal
        {
            get
            {
                return Localizer.GetStringFromResources("Terminal");
            }
        }
    }
}
