namespace IxteMex.Localization.Resources
{
    public class BarcodeEditorLocalResources
    {
        private static readonly Brarovo.Framework.Localization.Localizer Localizer = Brarovo.Framework.Localization.Localizer.Create("BarcodeEditorLocalResources.resx", "IxteMex.Localization.Resources.BarcodeEditorLocalResources", System.Reflection.Assembly.GetExecutingAssembly());
        public static string BarcodeNotFoundWarningFormat
        {
            get
            {
                return Localizer.GetStringFromResources("BarcodeNotFoundWarningFormat");
            }
        }
        public static string BarcodeText
        {
            get
            {
                return Localizer.GetStringFromResources("BarcodeText");
            }
        }
        public static string EgaisMarkNotFoundAndRecommendationWarningFormat
        {
            get
            {
                return Localizer.GetStringFromResources("EgaisMarkNotFoundAndRecommendationWarningFormat");
            }
        }
        public static string EgaisMarkNotFoundWarningFormat
        {
            get
            {
                return Localizer.GetStringFromResources("EgaisMarkNotFoundWarningFormat");
            }
        }
        public static string InvalidArticleForBarcodeMessageTemplate
        {
            get
            {
                return Localizer.GetStringFromResources("InvalidArticleForBarcodeMessageTemplate");
            }
        }
        public static string InvalidContainerBarcodeMessageTemplate
        {
            get
            {
                return Localizer.GetStringFromResources("InvalidContainerBarcodeMessageTemplate");
            }
        }
        public static string InvalidProductAmountForBarcodeMessageTemplate
        {
            get
            {
                return Localizer.GetStringFromResources("InvalidProductAmountForBarcodeMessageTemplate");
            }
        }
        public static string MarkWithWeightWarning
        {
            get
            {
                return Localizer.GetStringFromResources("MarkWithWeightWarning");
            }
        }
        public static string NoBarcoderPrinterWarning
        {
            get
            {
                return Localizer.GetStringFromResources("NoBarcoderPrinterWarning");
            }
        }
        public static string PrintPriceTicketWithoutBarcodeQuestion
        {
            get
            {
                return Localizer.GetStringFromResources("PrintPriceTicketWithoutBarcodeQuestion");
            }
        }
    }
}
