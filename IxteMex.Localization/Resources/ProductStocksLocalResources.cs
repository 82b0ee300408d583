namespace IxteMex.Localization.Resources
{
    public class ProductStocksLocalResources
    {
        private static readonly Brarovo.Framework.Localization.Localizer Localizer = Brarovo.Framework.Localization.Localizer.Create("ProductStocksLocalResources.resx", "IxteMex.Localization.Resources.ProductStocksLocalResources", System.Reflection.Assembly.GetExecutingAssembly());
        public static string CannotWriteoffProductMessageTemplate
        {
            get
            {
                return Localizer.GetStringFromResources("CannotWriteoffProductMessageTemplate");
            }
        }
        public static string CookActionMessageTitle
        {
            get
            {
                return Localizer.GetStringFromResources("CookActionMessageTitle");
            }
        }
        public static string CookActionProgressText
        {
            get
            {
                return Localizer.GetStringFromResources("CookActionProgressText");
            }
        }
        public static string CookActionZeroAmountMessage
        {
            get
            {
                return Localizer.GetStringFromResources("CookActionZeroAmountMessage");
            }
        }
        public static string EditCookAction
        {
            get
            {
                return Localizer.GetStringFromResources("EditCookAction");
            }
        }
        public static string EditInfoOutdatedMessageFormat
        {
            get
            {
                return Localizer.GetStringFromResources("EditInfoOutdatedMessageFormat");
            }
        }
        public static string EditInfoOverwrittenMessage
        {
            get
            {
                return Localizer.GetStringFromResources("EditInfoOverwrittenMessage");
            }
        }
        public static string EditWriteoffAction
        {
            get
            {
                return Localizer.GetStringFromResources("EditWriteoffAction");
            }
        }
        public static string InvalidArticleToPrintBarcode
        {
            get
            {
                return Localizer.GetStringFromResources("InvalidArticleToPrintBarcode");
            }
        }
        public static string InvalidCookingPlaceMapSettingsMessageFormat
        {
            get
            {
                return Localizer.GetStringFromResources("InvalidCookingPlaceMapSettingsMessageFormat");
            }
        }
        public static string InvalidCookingPlaceStoreSettingsMessageFormat
        {
            get
            {
                return Localizer.GetStringFromResources("InvalidCookingPlaceStoreSettingsMessageFormat");
            }
        }
        public static string InvalidCookingPlaceTypeSettingsMessageFormat
        {
            get
            {
                return Localizer.GetStringFromResources("InvalidCookingPlaceTypeSettingsMessageFormat");
            }
        }
        public static string InvalidProductWeight
        {
            get
            {
                return Localizer.GetStringFromResources("InvalidProductWeight");
            }
        }
        public static string LastCookInfoTemplate
        {
            get
            {
                return Localizer.GetStringFromResources("LastCookInfoTemplate");
            }
        }
        public static string LastWriteoffInfoTemplate
        {
            get
            {
                return Localizer.GetStringFromResources("LastWriteoffInfoTemplate");
            }
        }
        public static string MenuButtonProductBatchExpirationTimer
        {
            get
            {
                return Localizer.GetStringFromResources("MenuButtonProductBatchExpirationTimer");
            }
        }
        public static string MenuButtonProductBatchExpirationTimerGreaterThanXMinutes
        {
            get
            {
                return Localizer.GetStringFromResources("MenuButtonProductBatchExpirationTimerGreaterThanXMinutes");
            }
        }
        public static string MenuButtonProductBatchExpirationTimerLessThanXMinutes
        {
            get
            {
                return Localizer.GetStringFromResources("MenuButtonProductBatchExpirationTimerLessThanXMinutes");
            }
        }
        public static string NoPriceTicketForZeroAmount
        {
            get
            {
                return Localizer.GetStringFromResources("NoPriceTicketForZeroAmount");
            }
        }
        public static string NotEnoughProductAmountToEditCookedBatchMessageTemplate
        {
            get
            {
                return Localizer.GetStringFromResources("NotEnoughProductAmountToEditCookedBatchMessageTemplate");
            }
        }
        public static string NotEnoughProductAmountToEditWriteoffMessageTemplate
        {
            get
            {
                return Localizer.GetStringFromResources("NotEnoughProductAmountToEditWriteoffMessageTemplate");
            }
        }
        public static string NotEnoughProductAmountToWriteoffMessageTemplate
        {
            get
            {
                return Localizer.GetStringFromResources("NotEnoughProductAmountToWriteoffMessageTemplate");
            }
        }
        public static string ProductBatchExpirationTimerFormatHoursMinutesSeconds
        {
            get
            {
                return Localizer.GetStringFromResources("ProductBatchExpirationTimerFormatHoursMinutesSeconds");
            }
        }
        public static string ProductBatchExpirationTimerFormatMinutesSeconds
        {
            get
            {
                return Localizer.GetStringFromResources("ProductBatchExpirationTimerFormatMinutesSeconds");
            }
        }
        public static string ProductNotMaintainedMessage
        {
            get
            {
                return Localizer.GetStringFromResources("ProductNotMaintainedMessage");
            }
        }
        public static string ServerConnectionFailedMessage
        {
            get
            {
                return Localizer.GetStringFromResources("ServerConnectionFailedMessage");
            }
        }
        public static string TooLargeAmountToPrintBarcode
        {
            get
            {
                return Localizer.GetStringFromResources("TooLargeAmountToPrintBarcode");
            }
        }
        public static string WeightUpdateMessage
        {
            get
            {
                return Localizer.GetStringFromResources("WeightUpdateMessage");
            }
        }
        public static string WriteoffActionMessageTitle
        {
            get
            {
                return Localizer.GetStringFromResources("WriteoffActionMessageTitle");
            }
        }
        public static string WriteoffActionProgressText
        {
            get
            {
                return Localizer.GetStringFromResources("WriteoffActionProgressText");
            }
        }
        public static string WriteoffActionZeroAmountMessage
        {
            get
            {
                return Localizer.GetStringFromResources("WriteoffActionZeroAmountMessage");
            }
        }
        public static string WriteoffAllConfirmationMessage
        {
            get
            {
                return Localizer.GetStringFromResources("WriteoffAllConfirmationMessage");
            }
        }
    }
}
