namespace IxteMex.Localization.Resources
{
    public class CashServerLocalResources
    {
        private static readonly Brarovo.Framework.Localization.Localizer Localizer = Brarovo.Framework.Localization.Localizer.Create("CashServerLocalResources.resx", "IxteMex.Localization.Resources.CashServerLocalResources", System.Reflection.Assembly.GetExecutingAssembly());
        public static string AgentDeviceStateError
        {
            get
            {
                return Localizer.GetStringFromResources("AgentDeviceStateError");
            }
        }
        public static string AgentDeviceStatusCorrupted
        {
            get
            {
                return Localizer.GetStringFromResources("AgentDeviceStatusCorrupted");
            }
        }
        public static string ApplicationDowngradeIsNotSupportedErrorMessageFormat
        {
            get
            {
                return Localizer.GetStringFromResources("ApplicationDowngradeIsNotSupportedErrorMessageFormat");
            }
        }
        public static string BillTaskErrorFormat
        {
            get
            {
                return Localizer.GetStringFromResources("BillTaskErrorFormat");
            }
        }
        public static string CafeDeletionMethodName
        {
            get
            {
                return Localizer.GetStringFromResources("CafeDeletionMethodName");
            }
        }
        public static string CafeSessionOutdated
        {
            get
            {
                return Localizer.GetStringFromResources("CafeSessionOutdated");
            }
        }
        public static string CancelOrderPrinting
        {
            get
            {
                return Localizer.GetStringFromResources("CancelOrderPrinting");
            }
        }
        public static string CannotCloseCafeSessionItIsClosed
        {
            get
            {
                return Localizer.GetStringFromResources("CannotCloseCafeSessionItIsClosed");
            }
        }
        public static string CannotCloseFiscalizedOrderNotFoundChequeBeforePayment
        {
            get
            {
                return Localizer.GetStringFromResources("CannotCloseFiscalizedOrderNotFoundChequeBeforePayment");
            }
        }
        public static string CannotCloseOrderOparationMustBeAuth
        {
            get
            {
                return Localizer.GetStringFromResources("CannotCloseOrderOparationMustBeAuth");
            }
        }
        public static string CannotCloseOrderSessionIsClosed
        {
            get
            {
                return Localizer.GetStringFromResources("CannotCloseOrderSessionIsClosed");
            }
        }
        public static string CannotCloseOrderWrongOrderStatus
        {
            get
            {
                return Localizer.GetStringFromResources("CannotCloseOrderWrongOrderStatus");
            }
        }
        public static string CannotGetBillNumber
        {
            get
            {
                return Localizer.GetStringFromResources("CannotGetBillNumber");
            }
        }
        public static string CannotLoadPluginDueToInsufficientLicense
        {
            get
            {
                return Localizer.GetStringFromResources("CannotLoadPluginDueToInsufficientLicense");
            }
        }
        public static string CannotLoadPluginDueToUntrustedSecurityZone
        {
            get
            {
                return Localizer.GetStringFromResources("CannotLoadPluginDueToUntrustedSecurityZone");
            }
        }
        public static string CannotLoadPluginsDueToInsufficientLicense
        {
            get
            {
                return Localizer.GetStringFromResources("CannotLoadPluginsDueToInsufficientLicense");
            }
        }
        public static string CannotLoadPluginsDueToUntrustedSecurityZone
        {
            get
            {
                return Localizer.GetStringFromResources("CannotLoadPluginsDueToUntrustedSecurityZone");
            }
        }
        public static string CannotLoadUnsupportedPlugin
        {
            get
            {
                return Localizer.GetStringFromResources("CannotLoadUnsupportedPlugin");
            }
        }
        public static string CannotLoadUnsupportedPlugins
        {
            get
            {
                return Localizer.GetStringFromResources("CannotLoadUnsupportedPlugins");
            }
        }
        public static string CannotObtainEInvoiceNumber
        {
            get
            {
                return Localizer.GetStringFromResources("CannotObtainEInvoiceNumber");
            }
        }
        public static string CannotOpenCafeSessionNoPermissions
        {
            get
            {
                return Localizer.GetStringFromResources("CannotOpenCafeSessionNoPermissions");
            }
        }
        public static string CannotPrintFiscalChequeBeforePaymentOrderIsFiscalized
        {
            get
            {
                return Localizer.GetStringFromResources("CannotPrintFiscalChequeBeforePaymentOrderIsFiscalized");
            }
        }
        public static string CannotPrintZeroFiscalChequeBeforePaymentOrder
        {
            get
            {
                return Localizer.GetStringFromResources("CannotPrintZeroFiscalChequeBeforePaymentOrder");
            }
        }
        public static string CannotStornoOrderBadStatus
        {
            get
            {
                return Localizer.GetStringFromResources("CannotStornoOrderBadStatus");
            }
        }
        public static string CannotStornoOrderSessionIsNotOpened
        {
            get
            {
                return Localizer.GetStringFromResources("CannotStornoOrderSessionIsNotOpened");
            }
        }
        public static string CashRegisterError
        {
            get
            {
                return Localizer.GetStringFromResources("CashRegisterError");
            }
        }
        public static string CashRegisterErrorInfo
        {
            get
            {
                return Localizer.GetStringFromResources("CashRegisterErrorInfo");
            }
        }
        public static string CashRegisterErrorInfoWithDetails
        {
            get
            {
                return Localizer.GetStringFromResources("CashRegisterErrorInfoWithDetails");
            }
        }
        public static string CashRegisterIsBusy
        {
            get
            {
                return Localizer.GetStringFromResources("CashRegisterIsBusy");
            }
        }
        public static string CashRegisterStatusError
        {
            get
            {
                return Localizer.GetStringFromResources("CashRegisterStatusError");
            }
        }
        public static string CashSumDeviationFormat
        {
            get
            {
                return Localizer.GetStringFromResources("CashSumDeviationFormat");
            }
        }
        public static string CheckPaymentOnTerminalConnectionError
        {
            get
            {
                return Localizer.GetStringFromResources("CheckPaymentOnTerminalConnectionError");
            }
        }
        public static string ContinueOrderPrinting
        {
            get
            {
                return Localizer.GetStringFromResources("ContinueOrderPrinting");
            }
        }
        public static string CorrectionChequeMarkAmountMismatch
        {
            get
            {
                return Localizer.GetStringFromResources("CorrectionChequeMarkAmountMismatch");
            }
        }
        public static string CorrectionChequeMarkRequired
        {
            get
            {
                return Localizer.GetStringFromResources("CorrectionChequeMarkRequired");
            }
        }
        public static string CreditPaymentTypeNotExistsError
        {
            get
            {
                return Localizer.GetStringFromResources("CreditPaymentTypeNotExistsError");
            }
        }
        public static string CustomerDisplayPayIn
        {
            get
            {
                return Localizer.GetStringFromResources("CustomerDisplayPayIn");
            }
        }
        public static string CustomerDisplayStorno
        {
            get
            {
                return Localizer.GetStringFromResources("CustomerDisplayStorno");
            }
        }
        public static string DiscountWord
        {
            get
            {
                return Localizer.GetStringFromResources("DiscountWord");
            }
        }
        public static string EntitiesUpgradeError
        {
            get
            {
                return Localizer.GetStringFromResources("EntitiesUpgradeError");
            }
        }
        public static string ErrorPluginNotLoadedFormat
        {
            get
            {
                return Localizer.GetStringFromResources("ErrorPluginNotLoadedFormat");
            }
        }
        public static string ErrorSerialNumber
        {
            get
            {
                return Localizer.GetStringFromResources("ErrorSerialNumber");
            }
        }
        public static string ErrorUnknownSerialNumber
        {
            get
            {
                return Localizer.GetStringFromResources("ErrorUnknownSerialNumber");
            }
        }
        public static string FailedToExtractCommodityCode
        {
            get
            {
                return Localizer.GetStringFromResources("FailedToExtractCommodityCode");
            }
        }
        public static string FnDocumentNumberNotChanged
        {
            get
            {
                return Localizer.GetStringFromResources("FnDocumentNumberNotChanged");
            }
        }
        public static string FnResponseErrorFormat
        {
            get
            {
                return Localizer.GetStringFromResources("FnResponseErrorFormat");
            }
        }
        public static string FrFastFoodMode
        {
            get
            {
                return Localizer.GetStringFromResources("FrFastFoodMode");
            }
        }
        public static string FrModeWrong
        {
            get
            {
                return Localizer.GetStringFromResources("FrModeWrong");
            }
        }
        public static string FrRestaurantMode
        {
            get
            {
                return Localizer.GetStringFromResources("FrRestaurantMode");
            }
        }
        public static string GetSettingsError
        {
            get
            {
                return Localizer.GetStringFromResources("GetSettingsError");
            }
        }
        public static string IncreaseDiscountNotConfiguredErrorTemplate
        {
            get
            {
                return Localizer.GetStringFromResources("IncreaseDiscountNotConfiguredErrorTemplate");
            }
        }
        public static string IncreaseWord
        {
            get
            {
                return Localizer.GetStringFromResources("IncreaseWord");
            }
        }
        public static string ItemsForPurchaseError
        {
            get
            {
                return Localizer.GetStringFromResources("ItemsForPurchaseError");
            }
        }
        public static string NoCashRegisterForCorrectionChequeFormat
        {
            get
            {
                return Localizer.GetStringFromResources("NoCashRegisterForCorrectionChequeFormat");
            }
        }
        public static string NoCashRegisterForReturnFiscalChequeBeforePayment
        {
            get
            {
                return Localizer.GetStringFromResources("NoCashRegisterForReturnFiscalChequeBeforePayment");
            }
        }
        public static string NoCashRegisterInfoBeforeCashOperation
        {
            get
            {
                return Localizer.GetStringFromResources("NoCashRegisterInfoBeforeCashOperation");
            }
        }
        public static string NotEnoughMoneyForChangeError
        {
            get
            {
                return Localizer.GetStringFromResources("NotEnoughMoneyForChangeError");
            }
        }
        public static string NotEnoughPaymentErrorFormat
        {
            get
            {
                return Localizer.GetStringFromResources("NotEnoughPaymentErrorFormat");
            }
        }
        public static string NotFoundCashRegisterForReturnFiscalChequeBeforePayment
        {
            get
            {
                return Localizer.GetStringFromResources("NotFoundCashRegisterForReturnFiscalChequeBeforePayment");
            }
        }
        public static string NotFoundFiscalChequeForReturnBeforePayment
        {
            get
            {
                return Localizer.GetStringFromResources("NotFoundFiscalChequeForReturnBeforePayment");
            }
        }
        public static string OfdEmailBodyFormat
        {
            get
            {
                return Localizer.GetStringFromResources("OfdEmailBodyFormat");
            }
        }
        public static string OfdEmailSubjFormat
        {
            get
            {
                return Localizer.GetStringFromResources("OfdEmailSubjFormat");
            }
        }
        public static string OfdOffline
        {
            get
            {
                return Localizer.GetStringFromResources("OfdOffline");
            }
        }
        public static string OfdQueueCountFormat
        {
            get
            {
                return Localizer.GetStringFromResources("OfdQueueCountFormat");
            }
        }
        public static string OfdResponseErrorFormat
        {
            get
            {
                return Localizer.GetStringFromResources("OfdResponseErrorFormat");
            }
        }
        public static string OrderHasEmployeesExpensePayment
        {
            get
            {
                return Localizer.GetStringFromResources("OrderHasEmployeesExpensePayment");
            }
        }
        public static string OrderPaymentError
        {
            get
            {
                return Localizer.GetStringFromResources("OrderPaymentError");
            }
        }
        public static string PayInOutTransactionReasonAttributeValue
        {
            get
            {
                return Localizer.GetStringFromResources("PayInOutTransactionReasonAttributeValue");
            }
        }
        public static string PayOutCommentFormat
        {
            get
            {
                return Localizer.GetStringFromResources("PayOutCommentFormat");
            }
        }
        public static string PayOutForCourierChangeError
        {
            get
            {
                return Localizer.GetStringFromResources("PayOutForCourierChangeError");
            }
        }
        public static string PaymentItemUncombinableTypesErrorTemplate
        {
            get
            {
                return Localizer.GetStringFromResources("PaymentItemUncombinableTypesErrorTemplate");
            }
        }
        public static string PrintFiscalChequeBeforePaymentOrderFailed
        {
            get
            {
                return Localizer.GetStringFromResources("PrintFiscalChequeBeforePaymentOrderFailed");
            }
        }
        public static string ProcessEmailError
        {
            get
            {
                return Localizer.GetStringFromResources("ProcessEmailError");
            }
        }
        public static string RepaymentUnavailableRepaymentSumGreaterThanCashDrawerSum
        {
            get
            {
                return Localizer.GetStringFromResources("RepaymentUnavailableRepaymentSumGreaterThanCashDrawerSum");
            }
        }
        public static string RepaymentUnavailableRepaymentSumGreaterThanCashSum
        {
            get
            {
                return Localizer.GetStringFromResources("RepaymentUnavailableRepaymentSumGreaterThanCashSum");
            }
        }
        public static string SaleTextTemplate
        {
            get
            {
                return Localizer.GetStringFromResources("SaleTextTemplate");
            }
        }
        public static string SessionStatusClosed
        {
            get
            {
                return Localizer.GetStringFromResources("SessionStatusClosed");
            }
        }
        public static string SessionStatusExceed
        {
            get
            {
                return Localizer.GetStringFromResources("SessionStatusExceed");
            }
        }
        public static string SessionStatusOpen
        {
            get
            {
                return Localizer.GetStringFromResources("SessionStatusOpen");
            }
        }
        public static string SplitBeforePayment
        {
            get
            {
                return Localizer.GetStringFromResources("SplitBeforePayment");
            }
        }
        public static string StatusBarWarnSign
        {
            get
            {
                return Localizer.GetStringFromResources("StatusBarWarnSign");
            }
        }
        public static string StornoCommentForEvent
        {
            get
            {
                return Localizer.GetStringFromResources("StornoCommentForEvent");
            }
        }
        public static string StornoOnCloseSessionCommentForEventFormat
        {
            get
            {
                return Localizer.GetStringFromResources("StornoOnCloseSessionCommentForEventFormat");
            }
        }
        public static string StornoTransactionCommentTemplate
        {
            get
            {
                return Localizer.GetStringFromResources("StornoTransactionCommentTemplate");
            }
        }
        public static string StornoTransactionInCloseCessionCommentFormat
        {
            get
            {
                return Localizer.GetStringFromResources("StornoTransactionInCloseCessionCommentFormat");
            }
        }
        public static string TotalIncomeDeviationFormat
        {
            get
            {
                return Localizer.GetStringFromResources("TotalIncomeDeviationFormat");
            }
        }
        public static string UnknownUserName
        {
            get
            {
                return Localizer.GetStringFromResources("UnknownUserName");
            }
        }
        public static string UsageOfOperationalDayNotConfiguredError
        {
            get
            {
                return Localizer.GetStringFromResources("UsageOfOperationalDayNotConfiguredError");
            }
        }
        public static string UserDeletionMethodNameTemplate
        {
            get
            {
                return Localizer.GetStringFromResources("UserDeletionMethodNameTemplate");
            }
        }
        public static string VirtualCashRegisterEmailSubjFormat
        {
            get
            {
                return Localizer.GetStringFromResources("VirtualCashRegisterEmailSubjFormat");
            }
        }
        public static string VirtualFRFriendlyName
        {
            get
            {
                return Localizer.GetStringFromResources("VirtualFRFriendlyName");
            }
        }
        public static string VirtualFRState
        {
            get
            {
                return Localizer.GetStringFromResources("VirtualFRState");
            }
        }
        public static string VirtualFRStatus
        {
            get
            {
                return Localizer.GetStringFromResources("VirtualFRStatus");
            }
        }
        public static string WaiterPayOutError
        {
            get
            {
                return Localizer.GetStringFromResources("WaiterPayOutError");
            }
        }
    }
}
