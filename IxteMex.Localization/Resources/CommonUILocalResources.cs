namespace IxteMex.Localization.Resources
{
    public class CommonUILocalResources
    {
        private static readonly Brarovo.Framework.Localization.Localizer Localizer = Brarovo.Framework.Localization.Localizer.Create("CommonUILocalResources.resx", "IxteMex.Localization.Resources.CommonUILocalResources", System.Reflection.Assembly.GetExecutingAssembly());
        public static string ActivePriceListDocuments
        {
            get
            {
                return Localizer.GetStringFromResources("ActivePriceListDocuments");
            }
        }
        public static string AllOrders
        {
            get
            {
                return Localizer.GetStringFromResources("AllOrders");
            }
        }
        public static string AmountFormatWithMeasure
        {
            get
            {
                return Localizer.GetStringFromResources("AmountFormatWithMeasure");
            }
        }
        public static string Attention
        {
            get
            {
                return Localizer.GetStringFromResources("Attention");
            }
        }
        public static string AttentionWithExclamation
        {
            get
            {
                return Localizer.GetStringFromResources("AttentionWithExclamation");
            }
        }
        public static string AuthByPINPleaseRollUpWindowText
        {
            get
            {
                return Localizer.GetStringFromResources("AuthByPINPleaseRollUpWindowText");
            }
        }
        public static string BanquetCreationDenied
        {
            get
            {
                return Localizer.GetStringFromResources("BanquetCreationDenied");
            }
        }
        public static string BanquetEditDenied
        {
            get
            {
                return Localizer.GetStringFromResources("BanquetEditDenied");
            }
        }
        public static string BasePriceListDocument
        {
            get
            {
                return Localizer.GetStringFromResources("BasePriceListDocument");
            }
        }
        public static string BuyOnPaymentScreen
        {
            get
            {
                return Localizer.GetStringFromResources("BuyOnPaymentScreen");
            }
        }
        public static string ByDefault
        {
            get
            {
                return Localizer.GetStringFromResources("ByDefault");
            }
        }
        public static string CANCEL
        {
            get
            {
                return Localizer.GetStringFromResources("CANCEL");
            }
        }
        public static string CannotDeleteOrderWithWriteoffSingleCashRegisterCafeSessionClosed
        {
            get
            {
                return Localizer.GetStringFromResources("CannotDeleteOrderWithWriteoffSingleCashRegisterCafeSessionClosed");
            }
        }
        public static string CannotDeleteWithWriteoffCafeSessionClosed
        {
            get
            {
                return Localizer.GetStringFromResources("CannotDeleteWithWriteoffCafeSessionClosed");
            }
        }
        public static string CannotSetMinOpenPriceFormat
        {
            get
            {
                return Localizer.GetStringFromResources("CannotSetMinOpenPriceFormat");
            }
        }
        public static string CannotStartDeviceProcess
        {
            get
            {
                return Localizer.GetStringFromResources("CannotStartDeviceProcess");
            }
        }
        public static string CantAddProductsToOrder
        {
            get
            {
                return Localizer.GetStringFromResources("CantAddProductsToOrder");
            }
        }
        public static string CantSplitProdurt
        {
            get
            {
                return Localizer.GetStringFromResources("CantSplitProdurt");
            }
        }
        public static string CashRegister
        {
            get
            {
                return Localizer.GetStringFromResources("CashRegister");
            }
        }
        public static string ChangeColon
        {
            get
            {
                return Localizer.GetStringFromResources("ChangeColon");
            }
        }
        public static string CheckinCustomer
        {
            get
            {
                return Localizer.GetStringFromResources("CheckinCustomer");
            }
        }
        public static string ChequeNotAvailable
        {
            get
            {
                return Localizer.GetStringFromResources("ChequeNotAvailable");
            }
        }
        public static string ChooseCashDrawer
        {
            get
            {
                return Localizer.GetStringFromResources("ChooseCashDrawer");
            }
        }
        public static string ChooseTime
        {
            get
            {
                return Localizer.GetStringFromResources("ChooseTime");
            }
        }
        public static string Close
        {
            get
            {
                return Localizer.GetStringFromResources("Close");
            }
        }
        public static string CloseOrders
        {
            get
            {
                return Localizer.GetStringFromResources("CloseOrders");
            }
        }
        public static string CodeNotFound
        {
            get
            {
                return Localizer.GetStringFromResources("CodeNotFound");
            }
        }
        public static string CodeWasUsed
        {
            get
            {
                return Localizer.GetStringFromResources("CodeWasUsed");
            }
        }
        public static string ComboNotEditable
        {
            get
            {
                return Localizer.GetStringFromResources("ComboNotEditable");
            }
        }
        public static string CommodityMarkWithAmountFormat
        {
            get
            {
                return Localizer.GetStringFromResources("CommodityMarkWithAmountFormat");
            }
        }
        public static string CommodityMarkWithFractionalAmountFormat
        {
            get
            {
                return Localizer.GetStringFromResources("CommodityMarkWithFractionalAmountFormat");
            }
        }
        public static string Confirm
        {
            get
            {
                return Localizer.GetStringFromResources("Confirm");
            }
        }
        public static string ConfirmDeleteBanquetAndLinkedOrder
        {
            get
            {
                return Localizer.GetStringFromResources("ConfirmDeleteBanquetAndLinkedOrder");
            }
        }
        public static string ConfirmDeleteDelivery
        {
            get
            {
                return Localizer.GetStringFromResources("ConfirmDeleteDelivery");
            }
        }
        public static string ConnectionCodeServiceUnavailableErrorFormat
        {
            get
            {
                return Localizer.GetStringFromResources("ConnectionCodeServiceUnavailableErrorFormat");
            }
        }
        public static string ConnectionCodeServiceUnexpectedError
        {
            get
            {
                return Localizer.GetStringFromResources("ConnectionCodeServiceUnexpectedError");
            }
        }
        public static string ConnectionServerError
        {
            get
            {
                return Localizer.GetStringFromResources("ConnectionServerError");
            }
        }
        public static string CookingPlaceErrorFormat
        {
            get
            {
                return Localizer.GetStringFromResources("CookingPlaceErrorFormat");
            }
        }
        public static string CookingPlaceTypeErrorFormat
        {
            get
            {
                return Localizer.GetStringFromResources("CookingPlaceTypeErrorFormat");
            }
        }
        public static string DatabaseSizeWarning
        {
            get
            {
                return Localizer.GetStringFromResources("DatabaseSizeWarning");
            }
        }
        public static string DatabaseStorageMayBeCorrupted
        {
            get
            {
                return Localizer.GetStringFromResources("DatabaseStorageMayBeCorrupted");
            }
        }
        public static string DbZipError
        {
            get
            {
                return Localizer.GetStringFromResources("DbZipError");
            }
        }
        public static string DeleteCloseOrder
        {
            get
            {
                return Localizer.GetStringFromResources("DeleteCloseOrder");
            }
        }
        public static string DeleteCloseOrderWithPrepay
        {
            get
            {
                return Localizer.GetStringFromResources("DeleteCloseOrderWithPrepay");
            }
        }
        public static string DeleteOpenOrderWithPrepay
        {
            get
            {
                return Localizer.GetStringFromResources("DeleteOpenOrderWithPrepay");
            }
        }
        public static string Discounts
        {
            get
            {
                return Localizer.GetStringFromResources("Discounts");
            }
        }
        public static string Error
        {
            get
            {
                return Localizer.GetStringFromResources("Error");
            }
        }
        public static string FoundWordPluralForms
        {
            get
            {
                return Localizer.GetStringFromResources("FoundWordPluralForms");
            }
        }
        public static string FreeSpaceError
        {
            get
            {
                return Localizer.GetStringFromResources("FreeSpaceError");
            }
        }
        public static string FreeSpaceWarning
        {
            get
            {
                return Localizer.GetStringFromResources("FreeSpaceWarning");
            }
        }
        public static string GoToOrder
        {
            get
            {
                return Localizer.GetStringFromResources("GoToOrder");
            }
        }
        public static string Ignore
        {
            get
            {
                return Localizer.GetStringFromResources("Ignore");
            }
        }
        public static string IgnoreOrders
        {
            get
            {
                return Localizer.GetStringFromResources("IgnoreOrders");
            }
        }
        public static string Information
        {
            get
            {
                return Localizer.GetStringFromResources("Information");
            }
        }
        public static string InformationNotFound
        {
            get
            {
                return Localizer.GetStringFromResources("InformationNotFound");
            }
        }
        public static string InternalConnectionCodeServiceErrorFormat
        {
            get
            {
                return Localizer.GetStringFromResources("InternalConnectionCodeServiceErrorFormat");
            }
        }
        public static string MainCashUnavialiable
        {
            get
            {
                return Localizer.GetStringFromResources("MainCashUnavialiable");
            }
        }
        public static string ManyWaitersWarning
        {
            get
            {
                return Localizer.GetStringFromResources("ManyWaitersWarning");
            }
        }
        public static string MarkCheckInProgress
        {
            get
            {
                return Localizer.GetStringFromResources("MarkCheckInProgress");
            }
        }
        public static string MaximumCommonCountMessageTemplate
        {
            get
            {
                return Localizer.GetStringFromResources("MaximumCommonCountMessageTemplate");
            }
        }
        public static string MinimumCommonCountMessageTemplate
        {
            get
            {
                return Localizer.GetStringFromResources("MinimumCommonCountMessageTemplate");
            }
        }
        public static string MinimumDenominationViolation
        {
            get
            {
                return Localizer.GetStringFromResources("MinimumDenominationViolation");
            }
        }
        public static string NO
        {
            get
            {
                return Localizer.GetStringFromResources("NO");
            }
        }
        public static string NeedEncashmentWarning
        {
            get
            {
                return Localizer.GetStringFromResources("NeedEncashmentWarning");
            }
        }
        public static string NetworkPortAlreadyInUseErrorMessage
        {
            get
            {
                return Localizer.GetStringFromResources("NetworkPortAlreadyInUseErrorMessage");
            }
        }
        public static string NoLicense
        {
            get
            {
                return Localizer.GetStringFromResources("NoLicense");
            }
        }
        public static string NoSuchPIN
        {
            get
            {
                return Localizer.GetStringFromResources("NoSuchPIN");
            }
        }
        public static string OK
        {
            get
            {
                return Localizer.GetStringFromResources("OK");
            }
        }
        public static string OpenTechCard
        {
            get
            {
                return Localizer.GetStringFromResources("OpenTechCard");
            }
        }
        public static string Order
        {
            get
            {
                return Localizer.GetStringFromResources("Order");
            }
        }
        public static string OrderItemHasCommodityMark
        {
            get
            {
                return Localizer.GetStringFromResources("OrderItemHasCommodityMark");
            }
        }
        public static string OrderNumberFormat
        {
            get
            {
                return Localizer.GetStringFromResources("OrderNumberFormat");
            }
        }
        public static string OrderWordPluralForms
        {
            get
            {
                return Localizer.GetStringFromResources("OrderWordPluralForms");
            }
        }
        public static string Payment
        {
            get
            {
                return Localizer.GetStringFromResources("Payment");
            }
        }
        public static string PaymentTypeAndDiscountAreIncompatible
        {
            get
            {
                return Localizer.GetStringFromResources("PaymentTypeAndDiscountAreIncompatible");
            }
        }
        public static string PaymentTypeCanProcessOnlyExternalFormat
        {
            get
            {
                return Localizer.GetStringFromResources("PaymentTypeCanProcessOnlyExternalFormat");
            }
        }
        public static string PbxAudioDevicesDefaultMicrophoneNotFoundError
        {
            get
            {
                return Localizer.GetStringFromResources("PbxAudioDevicesDefaultMicrophoneNotFoundError");
            }
        }
        public static string PbxAudioDevicesDefaultSpeakerNotFoundError
        {
            get
            {
                return Localizer.GetStringFromResources("PbxAudioDevicesDefaultSpeakerNotFoundError");
            }
        }
        public static string PbxCallError
        {
            get
            {
                return Localizer.GetStringFromResources("PbxCallError");
            }
        }
        public static string PbxConnectionTimedOutError
        {
            get
            {
                return Localizer.GetStringFromResources("PbxConnectionTimedOutError");
            }
        }
        public static string PbxInitializationError
        {
            get
            {
                return Localizer.GetStringFromResources("PbxInitializationError");
            }
        }
        public static string PbxInvalidLicenseError
        {
            get
            {
                return Localizer.GetStringFromResources("PbxInvalidLicenseError");
            }
        }
        public static string PbxProcessInternalError
        {
            get
            {
                return Localizer.GetStringFromResources("PbxProcessInternalError");
            }
        }
        public static string PbxRegistrationError
        {
            get
            {
                return Localizer.GetStringFromResources("PbxRegistrationError");
            }
        }
        public static string PbxSettingsChangeWarning
        {
            get
            {
                return Localizer.GetStringFromResources("PbxSettingsChangeWarning");
            }
        }
        public static string PermissionNameSeparatorCheckAll
        {
            get
            {
                return Localizer.GetStringFromResources("PermissionNameSeparatorCheckAll");
            }
        }
        public static string PermissionNameSeparatorCheckAny
        {
            get
            {
                return Localizer.GetStringFromResources("PermissionNameSeparatorCheckAny");
            }
        }
        public static string PermissionNameSeparatorForEventLogCheckAll
        {
            get
            {
                return Localizer.GetStringFromResources("PermissionNameSeparatorForEventLogCheckAll");
            }
        }
        public static string PermissionNameSeparatorForEventLogCheckAny
        {
            get
            {
                return Localizer.GetStringFromResources("PermissionNameSeparatorForEventLogCheckAny");
            }
        }
        public static string PersonalSessionCloseConfirmation
        {
            get
            {
                return Localizer.GetStringFromResources("PersonalSessionCloseConfirmation");
            }
        }
        public static string PersonalSessionCloseRollUpWindowTitle
        {
            get
            {
                return Localizer.GetStringFromResources("PersonalSessionCloseRollUpWindowTitle");
            }
        }
        public static string PersonalSessionOpenRollUpWindowTitle
        {
            get
            {
                return Localizer.GetStringFromResources("PersonalSessionOpenRollUpWindowTitle");
            }
        }
        public static string PleaseWait
        {
            get
            {
                return Localizer.GetStringFromResources("PleaseWait");
            }
        }
        public static string PrepayRollingBackOrderWarningMessageFormat
        {
            get
            {
                return Localizer.GetStringFromResources("PrepayRollingBackOrderWarningMessageFormat");
            }
        }
        public static string PriceCategories
        {
            get
            {
                return Localizer.GetStringFromResources("PriceCategories");
            }
        }
        public static string PriceCategory
        {
            get
            {
                return Localizer.GetStringFromResources("PriceCategory");
            }
        }
        public static string Print
        {
            get
            {
                return Localizer.GetStringFromResources("Print");
            }
        }
        public static string PrintPreliminaryCheque
        {
            get
            {
                return Localizer.GetStringFromResources("PrintPreliminaryCheque");
            }
        }
        public static string PrintServiceChequeForNewProducts
        {
            get
            {
                return Localizer.GetStringFromResources("PrintServiceChequeForNewProducts");
            }
        }
        public static string QuotesFormat
        {
            get
            {
                return Localizer.GetStringFromResources("QuotesFormat");
            }
        }
        public static string RecordLimitReached
        {
            get
            {
                return Localizer.GetStringFromResources("RecordLimitReached");
            }
        }
        public static string Repeat
        {
            get
            {
                return Localizer.GetStringFromResources("Repeat");
            }
        }
        public static string ReportPrintingErrorPattern
        {
            get
            {
                return Localizer.GetStringFromResources("ReportPrintingErrorPattern");
            }
        }
        public static string ReserveCreationDenied
        {
            get
            {
                return Localizer.GetStringFromResources("ReserveCreationDenied");
            }
        }
        public static string ReserveEditDenied
        {
            get
            {
                return Localizer.GetStringFromResources("ReserveEditDenied");
            }
        }
        public static string Reserves
        {
            get
            {
                return Localizer.GetStringFromResources("Reserves");
            }
        }
        public static string ReturnCompleted
        {
            get
            {
                return Localizer.GetStringFromResources("ReturnCompleted");
            }
        }
        public static string RollUpForAllowedCounteragent
        {
            get
            {
                return Localizer.GetStringFromResources("RollUpForAllowedCounteragent");
            }
        }
        public static string RollUpForPermissionCheckOrAllowedCounteragent
        {
            get
            {
                return Localizer.GetStringFromResources("RollUpForPermissionCheckOrAllowedCounteragent");
            }
        }
        public static string RollingBackClosedOrderWarningMessageFormat
        {
            get
            {
                return Localizer.GetStringFromResources("RollingBackClosedOrderWarningMessageFormat");
            }
        }
        public static string RollingBackOrderWarningMessageFormat
        {
            get
            {
                return Localizer.GetStringFromResources("RollingBackOrderWarningMessageFormat");
            }
        }
        public static string RunFrontFailed
        {
            get
            {
                return Localizer.GetStringFromResources("RunFrontFailed");
            }
        }
        public static string SaveChangesBeforeExitQuestion
        {
            get
            {
                return Localizer.GetStringFromResources("SaveChangesBeforeExitQuestion");
            }
        }
        public static string SaveProcessing
        {
            get
            {
                return Localizer.GetStringFromResources("SaveProcessing");
            }
        }
        public static string SearchProcessing
        {
            get
            {
                return Localizer.GetStringFromResources("SearchProcessing");
            }
        }
        public static string SelectActionTitle
        {
            get
            {
                return Localizer.GetStringFromResources("SelectActionTitle");
            }
        }
        public static string SelectPrintTypeQuery
        {
            get
            {
                return Localizer.GetStringFromResources("SelectPrintTypeQuery");
            }
        }
        public static string ServerLoginPasswordIncorrect
        {
            get
            {
                return Localizer.GetStringFromResources("ServerLoginPasswordIncorrect");
            }
        }
        public static string ServerUrlIncorrect
        {
            get
            {
                return Localizer.GetStringFromResources("ServerUrlIncorrect");
            }
        }
        public static string SessionNumber
        {
            get
            {
                return Localizer.GetStringFromResources("SessionNumber");
            }
        }
        public static string SessionOpened
        {
            get
            {
                return Localizer.GetStringFromResources("SessionOpened");
            }
        }
        public static string SessionOpenedLabel
        {
            get
            {
                return Localizer.GetStringFromResources("SessionOpenedLabel");
            }
        }
        public static string SessionOpenedWithRole
        {
            get
            {
                return Localizer.GetStringFromResources("SessionOpenedWithRole");
            }
        }
        public static string ShutdownWaitMessage
        {
            get
            {
                return Localizer.GetStringFromResources("ShutdownWaitMessage");
            }
        }
        public static string Skip
        {
            get
            {
                return Localizer.GetStringFromResources("Skip");
            }
        }
        public static string SpecifyQuantityTemplate
        {
            get
            {
                return Localizer.GetStringFromResources("SpecifyQuantityTemplate");
            }
        }
        public static string StopList
        {
            get
            {
                return Localizer.GetStringFromResources("StopList");
            }
        }
        public static string SystemPendingRestartMessage
        {
            get
            {
                return Localizer.GetStringFromResources("SystemPendingRestartMessage");
            }
        }
        public static string TerminalLocked
        {
            get
            {
                return Localizer.GetStringFromResources("TerminalLocked");
            }
        }
        public static string TimeIntervalFormatString
        {
            get
            {
                return Localizer.GetStringFromResources("TimeIntervalFormatString");
            }
        }
        public static string TimeIntervalShortFormatString
        {
            get
            {
                return Localizer.GetStringFromResources("TimeIntervalShortFormatString");
            }
        }
        public static string Today
        {
            get
            {
                return Localizer.GetStringFromResources("Today");
            }
        }
        public static string TodayParen
        {
            get
            {
                return Localizer.GetStringFromResources("TodayParen");
            }
        }
        public static string Tomorrow
        {
            get
            {
                return Localizer.GetStringFromResources("Tomorrow");
            }
        }
        public static string TomorrowParen
        {
            get
            {
                return Localizer.GetStringFromResources("TomorrowParen");
            }
        }
        public static string TryFindCustomer
        {
            get
            {
                return Localizer.GetStringFromResources("TryFindCustomer");
            }
        }
        public static string UnbindCustomer
        {
            get
            {
                return Localizer.GetStringFromResources("UnbindCustomer");
            }
        }
        public static string UnknownBarcode
        {
            get
            {
                return Localizer.GetStringFromResources("UnknownBarcode");
            }
        }
        public static string UnsetM
        {
            get
            {
                return Localizer.GetStringFromResources("UnsetM");
            }
        }
        public static string UpdateServiceIsStoppedMessageFormat
        {
            get
            {
                return Localizer.GetStringFromResources("UpdateServiceIsStoppedMessageFormat");
            }
        }
        public static string ValueExceedsAllowedLimits
        {
            get
            {
                return Localizer.GetStringFromResources("ValueExceedsAllowedLimits");
            }
        }
        public static string WaiterNotFoundWarning
        {
            get
            {
                return Localizer.GetStringFromResources("WaiterNotFoundWarning");
            }
        }
        public static string WaiterStationNotSupportDeletionOrdersWithItems
        {
            get
            {
                return Localizer.GetStringFromResources("WaiterStationNotSupportDeletionOrdersWithItems");
            }
        }
        public static string WaiterStationNotSupportDeletionOrdersWithPrepays
        {
            get
            {
                return Localizer.GetStringFromResources("WaiterStationNotSupportDeletionOrdersWithPrepays");
            }
        }
        public static string Warning
        {
            get
            {
                return Localizer.GetStringFromResources("Warning");
            }
        }
        public static string WrongVersion
        {
            get
            {
                return Localizer.GetStringFromResources("WrongVersion");
            }
        }
        public static string WrongWindowsDateStartupMessageLongFormat
        {
            get
            {
                return Localizer.GetStringFromResources("WrongWindowsDateStartupMessageLongFormat");
            }
        }
        public static string WrongWindowsDateStartupMessageShortFormat
        {
            get
            {
                return Localizer.GetStringFromResources("WrongWindowsDateStartupMessageShortFormat");
            }
        }
        public static string YES
        {
            get
            {
                return Localizer.GetStringFromResources("YES");
            }
        }
        public static string Yesterday
        {
            get
            {
                return Localizer.GetStringFromResources("Yesterday");
            }
        }
        public static string YesterdayParen
        {
            get
            {
                return Localizer.GetStringFromResources("YesterdayParen");
            }
        }
    }
}
