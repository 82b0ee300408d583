namespace IxteMex.Localization.Resources
{
    public class EgaisLocalResources
    {
        private static readonly Brarovo.Framework.Localization.Localizer Localizer = Brarovo.Framework.Localization.Localizer.Create("EgaisLocalResources.resx", "IxteMex.Localization.Resources.EgaisLocalResources", System.Reflection.Assembly.GetExecutingAssembly());
        public static string CancelingEgaisProduct
        {
            get
            {
                return Localizer.GetStringFromResources("CancelingEgaisProduct");
            }
        }
        public static string CantCancelEgaisProduct
        {
            get
            {
                return Localizer.GetStringFromResources("CantCancelEgaisProduct");
            }
        }
        public static string CantCancelServerUnavailable
        {
            get
            {
                return Localizer.GetStringFromResources("CantCancelServerUnavailable");
            }
        }
        public static string CantCancelTareUnsealedOutFront
        {
            get
            {
                return Localizer.GetStringFromResources("CantCancelTareUnsealedOutFront");
            }
        }
        public static string CantFindAlcCode
        {
            get
            {
                return Localizer.GetStringFromResources("CantFindAlcCode");
            }
        }
        public static string CantFindEgaisMark
        {
            get
            {
                return Localizer.GetStringFromResources("CantFindEgaisMark");
            }
        }
        public static string CantFindEgaisProduct
        {
            get
            {
                return Localizer.GetStringFromResources("CantFindEgaisProduct");
            }
        }
        public static string DataExchangeWithServer
        {
            get
            {
                return Localizer.GetStringFromResources("DataExchangeWithServer");
            }
        }
        public static string EditBeerActualAmountHeaderText
        {
            get
            {
                return Localizer.GetStringFromResources("EditBeerActualAmountHeaderText");
            }
        }
        public static string EditUnpeackedAmountHeaderText
        {
            get
            {
                return Localizer.GetStringFromResources("EditUnpeackedAmountHeaderText");
            }
        }
        public static string EgaisInvoiceItemsConfirmStatusConfirmed
        {
            get
            {
                return Localizer.GetStringFromResources("EgaisInvoiceItemsConfirmStatusConfirmed");
            }
        }
        public static string EgaisInvoiceItemsConfirmStatusConfirmedWithChanges
        {
            get
            {
                return Localizer.GetStringFromResources("EgaisInvoiceItemsConfirmStatusConfirmedWithChanges");
            }
        }
        public static string EgaisInvoiceItemsConfirmStatusNew
        {
            get
            {
                return Localizer.GetStringFromResources("EgaisInvoiceItemsConfirmStatusNew");
            }
        }
        public static string EgaisInvoiceStatusInfoEmptyDescription
        {
            get
            {
                return Localizer.GetStringFromResources("EgaisInvoiceStatusInfoEmptyDescription");
            }
        }
        public static string EgaisMarkCancelSuccessful
        {
            get
            {
                return Localizer.GetStringFromResources("EgaisMarkCancelSuccessful");
            }
        }
        public static string EgaisMarkUnsealSuccessful
        {
            get
            {
                return Localizer.GetStringFromResources("EgaisMarkUnsealSuccessful");
            }
        }
        public static string EgaisTareAlreadyUnsealed
        {
            get
            {
                return Localizer.GetStringFromResources("EgaisTareAlreadyUnsealed");
            }
        }
        public static string EgaisTareNotYetUnsealed
        {
            get
            {
                return Localizer.GetStringFromResources("EgaisTareNotYetUnsealed");
            }
        }
        public static string ErrorReadBarcodeFormat
        {
            get
            {
                return Localizer.GetStringFromResources("ErrorReadBarcodeFormat");
            }
        }
        public static string MarkConfirmNotFoundFormat
        {
            get
            {
                return Localizer.GetStringFromResources("MarkConfirmNotFoundFormat");
            }
        }
        public static string MarkConfirmRepeatedFormat
        {
            get
            {
                return Localizer.GetStringFromResources("MarkConfirmRepeatedFormat");
            }
        }
        public static string MarkConfirmSuccessFormat
        {
            get
            {
                return Localizer.GetStringFromResources("MarkConfirmSuccessFormat");
            }
        }
        public static string MarkUnsealErrorReadBarcodeFormat
        {
            get
            {
                return Localizer.GetStringFromResources("MarkUnsealErrorReadBarcodeFormat");
            }
        }
        public static string NotPacked
        {
            get
            {
                return Localizer.GetStringFromResources("NotPacked");
            }
        }
        public static string PackedItemAmountShouldBeIntegerHint
        {
            get
            {
                return Localizer.GetStringFromResources("PackedItemAmountShouldBeIntegerHint");
            }
        }
        public static string ReadingBarCode
        {
            get
            {
                return Localizer.GetStringFromResources("ReadingBarCode");
            }
        }
        public static string ServerIsUnavailableErrorMessage
        {
            get
            {
                return Localizer.GetStringFromResources("ServerIsUnavailableErrorMessage");
            }
        }
        public static string UnpeackedAmountIsNotSet
        {
            get
            {
                return Localizer.GetStringFromResources("UnpeackedAmountIsNotSet");
            }
        }
        public static string UnsealingEgaisProduct
        {
            get
            {
                return Localizer.GetStringFromResources("UnsealingEgaisProduct");
            }
        }
    }
}
