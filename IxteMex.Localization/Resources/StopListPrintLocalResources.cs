namespace IxteMex.Localization.Resources
{
    public class StopListPrintLocalResources
    {
        private static readonly Brarovo.Framework.Localization.Localizer Localizer = Brarovo.Framework.Localization.Localizer.Create("StopListPrintLocalResources.resx", "IxteMex.Localization.Resources.StopListPrintLocalResources", System.Reflection.Assembly.GetExecutingAssembly());
        public static string AmountColumnTitle
        {
            get
            {
                return Localizer.GetStringFromResources("AmountColumnTitle");
            }
        }
        public static string EmptyCategory
        {
            get
            {
                return Localizer.GetStringFromResources("EmptyCategory");
            }
        }
        public static string InStopListSectionTitle
        {
            get
            {
                return Localizer.GetStringFromResources("InStopListSectionTitle");
            }
        }
        public static string NameColumnTitle
        {
            get
            {
                return Localizer.GetStringFromResources("NameColumnTitle");
            }
        }
        public static string ProductCategoryTemplate
        {
            get
            {
                return Localizer.GetStringFromResources("ProductCategoryTemplate");
            }
        }
        public static string RestrictedAmountSectionTitle
        {
            get
            {
                return Localizer.GetStringFromResources("RestrictedAmountSectionTitle");
            }
        }
        public static string StopListTitleTemplate
        {
            get
            {
                return Localizer.GetStringFromResources("StopListTitleTemplate");
            }
        }
    }
}
