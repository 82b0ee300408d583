namespace IxteMex.Localization.Resources
{
    public class PastOrdersLocalResources
    {
        private static readonly Brarovo.Framework.Localization.Localizer Localizer = Brarovo.Framework.Localization.Localizer.Create("PastOrdersLocalResources.resx", "IxteMex.Localization.Resources.PastOrdersLocalResources", System.Reflection.Assembly.GetExecutingAssembly());
        public static string AggregatedDiscountNameFormat
        {
            get
            {
                return Localizer.GetStringFromResources("AggregatedDiscountNameFormat");
            }
        }
        public static string AggregatedIncreaseNameFormat
        {
            get
            {
                return Localizer.GetStringFromResources("AggregatedIncreaseNameFormat");
            }
        }
        public static string BuyProductError
        {
            get
            {
                return Localizer.GetStringFromResources("BuyProductError");
            }
        }
        public static string BuyRefundProductError
        {
            get
            {
                return Localizer.GetStringFromResources("BuyRefundProductError");
            }
        }
        public static string ChooseRestaurantSectionTitle
        {
            get
            {
                return Localizer.GetStringFromResources("ChooseRestaurantSectionTitle");
            }
        }
        public static string CurrentNonCashPaymentTypeDisabledInGroup
        {
            get
            {
                return Localizer.GetStringFromResources("CurrentNonCashPaymentTypeDisabledInGroup");
            }
        }
        public static string IfToPrintCashMemoChequeQuestion
        {
            get
            {
                return Localizer.GetStringFromResources("IfToPrintCashMemoChequeQuestion");
            }
        }
        public static string IfToPrintCashMemoChequeQuestionTitle
        {
            get
            {
                return Localizer.GetStringFromResources("IfToPrintCashMemoChequeQuestionTitle");
            }
        }
        public static string PastOrdersOnWaiterStationWarning
        {
            get
            {
                return Localizer.GetStringFromResources("PastOrdersOnWaiterStationWarning");
            }
        }
        public static string PastOrdersWithPrepayWarning
        {
            get
            {
                return Localizer.GetStringFromResources("PastOrdersWithPrepayWarning");
            }
        }
        public static string PriceHeader
        {
            get
            {
                return Localizer.GetStringFromResources("PriceHeader");
            }
        }
        public static string RetrievingPastOrdersFromServer
        {
            get
            {
                return Localizer.GetStringFromResources("RetrievingPastOrdersFromServer");
            }
        }
        public static string ReturnOrderComment
        {
            get
            {
                return Localizer.GetStringFromResources("ReturnOrderComment");
            }
        }
        public static string ReturnProductComment
        {
            get
            {
                return Localizer.GetStringFromResources("ReturnProductComment");
            }
        }
        public static string ReturnProductsError
        {
            get
            {
                return Localizer.GetStringFromResources("ReturnProductsError");
            }
        }
        public static string ReturnProductsInProcess
        {
            get
            {
                return Localizer.GetStringFromResources("ReturnProductsInProcess");
            }
        }
        public static string ReturnProductsNoRemovalType
        {
            get
            {
                return Localizer.GetStringFromResources("ReturnProductsNoRemovalType");
            }
        }
        public static string ReturnProductsNoWriteOfPaymentType
        {
            get
            {
                return Localizer.GetStringFromResources("ReturnProductsNoWriteOfPaymentType");
            }
        }
        public static string SearchPastOrderByExNumberWindowHint
        {
            get
            {
                return Localizer.GetStringFromResources("SearchPastOrderByExNumberWindowHint");
            }
        }
        public static string SearchResultSummaryHasLocalNoConnectionTextFormat
        {
            get
            {
                return Localizer.GetStringFromResources("SearchResultSummaryHasLocalNoConnectionTextFormat");
            }
        }
        public static string SearchResultSummaryNoLocalHasRemoteTextFormat
        {
            get
            {
                return Localizer.GetStringFromResources("SearchResultSummaryNoLocalHasRemoteTextFormat");
            }
        }
        public static string SearchResultSummaryTextFormat
        {
            get
            {
                return Localizer.GetStringFromResources("SearchResultSummaryTextFormat");
            }
        }
        public static string ServerIsUnavailableErrorMessage
        {
            get
            {
                return Localizer.GetStringFromResources("ServerIsUnavailableErrorMessage");
            }
        }
        public static string UnableReturnProductsForPurchaseWithWriteOff
        {
            get
            {
                return Localizer.GetStringFromResources("UnableReturnProductsForPurchaseWithWriteOff");
            }
        }
        public static string UnableReturnProductsNotEnoughCashDrawersMoney
        {
            get
            {
                return Localizer.GetStringFromResources("UnableReturnProductsNotEnoughCashDrawersMoney");
            }
        }
        public static string UnableReturnProductsNotEnoughCashRegistersMoney
        {
            get
            {
                return Localizer.GetStringFromResources("UnableReturnProductsNotEnoughCashRegistersMoney");
            }
        }
        public static string UnableReturnProductsWithNegativeSum
        {
            get
            {
                return Localizer.GetStringFromResources("UnableReturnProductsWithNegativeSum");
            }
        }
        public static string UnableReturnProductsWithTobaccoMark
        {
            get
            {
                return Localizer.GetStringFromResources("UnableReturnProductsWithTobaccoMark");
            }
        }
    }
}
