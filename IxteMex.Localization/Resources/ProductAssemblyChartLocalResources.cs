namespace IxteMex.Localization.Resources
{
    public class ProductAssemblyChartLocalResources
    {
        private static readonly Brarovo.Framework.Localization.Localizer Localizer = Brarovo.Framework.Localization.Localizer.Create("ProductAssemblyChartLocalResources.resx", "IxteMex.Localization.Resources.ProductAssemblyChartLocalResources", System.Reflection.Assembly.GetExecutingAssembly());
        public static string AppearanceSectionTitle
        {
            get
            {
                return Localizer.GetStringFromResources("AppearanceSectionTitle");
            }
        }
        public static string AssemblyChartForProductNotExistsMessageTemplate
        {
            get
            {
                return Localizer.GetStringFromResources("AssemblyChartForProductNotExistsMessageTemplate");
            }
        }
        public static string AssemblyChartForProductsNotExistsMessageFormat
        {
            get
            {
                return Localizer.GetStringFromResources("AssemblyChartForProductsNotExistsMessageFormat");
            }
        }
        public static string CookingTimeSectionTitle
        {
            get
            {
                return Localizer.GetStringFromResources("CookingTimeSectionTitle");
            }
        }
        public static string CookingTimeTemplate
        {
            get
            {
                return Localizer.GetStringFromResources("CookingTimeTemplate");
            }
        }
        public static string ExpirationPeriodSectionTitle
        {
            get
            {
                return Localizer.GetStringFromResources("ExpirationPeriodSectionTitle");
            }
        }
        public static string ExpirationPeriodTemplate
        {
            get
            {
                return Localizer.GetStringFromResources("ExpirationPeriodTemplate");
            }
        }
        public static string NormalCookingTimeStandartName
        {
            get
            {
                return Localizer.GetStringFromResources("NormalCookingTimeStandartName");
            }
        }
        public static string OrganolepticSectionTitle
        {
            get
            {
                return Localizer.GetStringFromResources("OrganolepticSectionTitle");
            }
        }
        public static string PeakCookingTimeStandartName
        {
            get
            {
                return Localizer.GetStringFromResources("PeakCookingTimeStandartName");
            }
        }
        public static string ProductOutputTemplate
        {
            get
            {
                return Localizer.GetStringFromResources("ProductOutputTemplate");
            }
        }
        public static string RetrievingAssemblyChartFromServer
        {
            get
            {
                return Localizer.GetStringFromResources("RetrievingAssemblyChartFromServer");
            }
        }
        public static string RetrievingAssemblyChartFromServerFailedMessage
        {
            get
            {
                return Localizer.GetStringFromResources("RetrievingAssemblyChartFromServerFailedMessage");
            }
        }
        public static string ServerUnavailableMessage
        {
            get
            {
                return Localizer.GetStringFromResources("ServerUnavailableMessage");
            }
        }
        public static string TechnologyDescriptionSectionTitle
        {
            get
            {
                return Localizer.GetStringFromResources("TechnologyDescriptionSectionTitle");
            }
        }
        public static string WeightOfFinishedDishTemplate
        {
            get
            {
                return Localizer.GetStringFromResources("WeightOfFinishedDishTemplate");
            }
        }
    }
}
