namespace IxteMex.Localization.Resources
{
    public class BrarovoCard5LocalResources
    {
        private static readonly Brarovo.Framework.Localization.Localizer Localizer = Brarovo.Framework.Localization.Localizer.Create("BrarovoCard5LocalResources.resx", "IxteMex.Localization.Resources.BrarovoCard5LocalResources", System.Reflection.Assembly.GetExecutingAssembly());
        public static string AbortOperationFailed
        {
            get
            {
                return Localizer.GetStringFromResources("AbortOperationFailed");
            }
        }
        public static string AddProductAndCollectComboGroupName
        {
            get
            {
                return Localizer.GetStringFromResources("AddProductAndCollectComboGroupName");
            }
        }
        public static string AdditionalOperationsNotAvailable
        {
            get
            {
                return Localizer.GetStringFromResources("AdditionalOperationsNotAvailable");
            }
        }
        public static string AmountShortFormat
        {
            get
            {
                return Localizer.GetStringFromResources("AmountShortFormat");
            }
        }
        public static string BindCardCompletedSuccessfully
        {
            get
            {
                return Localizer.GetStringFromResources("BindCardCompletedSuccessfully");
            }
        }
        public static string BindCardEnterPhone
        {
            get
            {
                return Localizer.GetStringFromResources("BindCardEnterPhone");
            }
        }
        public static string BindCardEnterPhoneHint
        {
            get
            {
                return Localizer.GetStringFromResources("BindCardEnterPhoneHint");
            }
        }
        public static string BindCardError
        {
            get
            {
                return Localizer.GetStringFromResources("BindCardError");
            }
        }
        public static string BindCardToPhoneButtonTitle
        {
            get
            {
                return Localizer.GetStringFromResources("BindCardToPhoneButtonTitle");
            }
        }
        public static string BindCardToPhoneInProgress
        {
            get
            {
                return Localizer.GetStringFromResources("BindCardToPhoneInProgress");
            }
        }
        public static string BindCertificateInProgress
        {
            get
            {
                return Localizer.GetStringFromResources("BindCertificateInProgress");
            }
        }
        public static string BraratroCard51IsNotActiveForOrderBecauseOfLicense
        {
            get
            {
                return Localizer.GetStringFromResources("BraratroCard51IsNotActiveForOrderBecauseOfLicense");
            }
        }
        public static string BraratroCard51SettingsNotExists
        {
            get
            {
                return Localizer.GetStringFromResources("BraratroCard51SettingsNotExists");
            }
        }
        public static string BraratroCard51SettingsNotSpecifiedForCurrentDepartment
        {
            get
            {
                return Localizer.GetStringFromResources("BraratroCard51SettingsNotSpecifiedForCurrentDepartment");
            }
        }
        public static string BraratroCard5Module
        {
            get
            {
                return Localizer.GetStringFromResources("BraratroCard5Module");
            }
        }
        public static string BraratroCard5PosServerIsNotAvailable
        {
            get
            {
                return Localizer.GetStringFromResources("BraratroCard5PosServerIsNotAvailable");
            }
        }
        public static string BraratroCard5PosServerIsNotAvailableWithComment
        {
            get
            {
                return Localizer.GetStringFromResources("BraratroCard5PosServerIsNotAvailableWithComment");
            }
        }
        public static string BraratroCard5PosServerIsOfflineFormat
        {
            get
            {
                return Localizer.GetStringFromResources("BraratroCard5PosServerIsOfflineFormat");
            }
        }
        public static string BraratroCard5PosServerIsOfflineNotSupportedFormat
        {
            get
            {
                return Localizer.GetStringFromResources("BraratroCard5PosServerIsOfflineNotSupportedFormat");
            }
        }
        public static string BraratroCard5PosServerIsOnline
        {
            get
            {
                return Localizer.GetStringFromResources("BraratroCard5PosServerIsOnline");
            }
        }
        public static string CanNotCollectComboFormat
        {
            get
            {
                return Localizer.GetStringFromResources("CanNotCollectComboFormat");
            }
        }
        public static string CanNotSendGuestVerificationSmsBecauseOfRmsError
        {
            get
            {
                return Localizer.GetStringFromResources("CanNotSendGuestVerificationSmsBecauseOfRmsError");
            }
        }
        public static string CanNotSendGuestVerificationSmsBecauseOfZeroSmsBalance
        {
            get
            {
                return Localizer.GetStringFromResources("CanNotSendGuestVerificationSmsBecauseOfZeroSmsBalance");
            }
        }
        public static string CanNotSendGuestVerificationSmsBecauseRmsIsNotAvailable
        {
            get
            {
                return Localizer.GetStringFromResources("CanNotSendGuestVerificationSmsBecauseRmsIsNotAvailable");
            }
        }
        public static string Certificate
        {
            get
            {
                return Localizer.GetStringFromResources("Certificate");
            }
        }
        public static string CertificateActivatedAndBindedToGuestSuccessfully
        {
            get
            {
                return Localizer.GetStringFromResources("CertificateActivatedAndBindedToGuestSuccessfully");
            }
        }
        public static string CertificateActivatedSuccessfully
        {
            get
            {
                return Localizer.GetStringFromResources("CertificateActivatedSuccessfully");
            }
        }
        public static string CertificateActivationProgress
        {
            get
            {
                return Localizer.GetStringFromResources("CertificateActivationProgress");
            }
        }
        public static string CertificateActivationTitle
        {
            get
            {
                return Localizer.GetStringFromResources("CertificateActivationTitle");
            }
        }
        public static string CertificateIsBlocked
        {
            get
            {
                return Localizer.GetStringFromResources("CertificateIsBlocked");
            }
        }
        public static string CertificateIsDeleted
        {
            get
            {
                return Localizer.GetStringFromResources("CertificateIsDeleted");
            }
        }
        public static string CertificateIsExpired
        {
            get
            {
                return Localizer.GetStringFromResources("CertificateIsExpired");
            }
        }
        public static string CertificateNotFoundWarning
        {
            get
            {
                return Localizer.GetStringFromResources("CertificateNotFoundWarning");
            }
        }
        public static string CertificateWillBeBindedToGuestFormat
        {
            get
            {
                return Localizer.GetStringFromResources("CertificateWillBeBindedToGuestFormat");
            }
        }
        public static string ChooseWalletType
        {
            get
            {
                return Localizer.GetStringFromResources("ChooseWalletType");
            }
        }
        public static string CloseOperationFailed
        {
            get
            {
                return Localizer.GetStringFromResources("CloseOperationFailed");
            }
        }
        public static string ComboDisplayPriceFromFormat
        {
            get
            {
                return Localizer.GetStringFromResources("ComboDisplayPriceFromFormat");
            }
        }
        public static string ComboDisplayPriceSizeFormat
        {
            get
            {
                return Localizer.GetStringFromResources("ComboDisplayPriceSizeFormat");
            }
        }
        public static string ComboGroupName
        {
            get
            {
                return Localizer.GetStringFromResources("ComboGroupName");
            }
        }
        public static string ComboIsMissingInLoyalityApp
        {
            get
            {
                return Localizer.GetStringFromResources("ComboIsMissingInLoyalityApp");
            }
        }
        public static string ComboNotExistsOnBraratroCardFormat
        {
            get
            {
                return Localizer.GetStringFromResources("ComboNotExistsOnBraratroCardFormat");
            }
        }
        public static string ComboSpecificationNotValidFormat
        {
            get
            {
                return Localizer.GetStringFromResources("ComboSpecificationNotValidFormat");
            }
        }
        public static string ConnectionFailedError
        {
            get
            {
                return Localizer.GetStringFromResources("ConnectionFailedError");
            }
        }
        public static string CouponApplyingError
        {
            get
            {
                return Localizer.GetStringFromResources("CouponApplyingError");
            }
        }
        public static string CouponInvalidFormat
        {
            get
            {
                return Localizer.GetStringFromResources("CouponInvalidFormat");
            }
        }
        public static string CouponInvalidOrUnappliedFormat
        {
            get
            {
                return Localizer.GetStringFromResources("CouponInvalidOrUnappliedFormat");
            }
        }
        public static string CouponUnappliedFormat
        {
            get
            {
                return Localizer.GetStringFromResources("CouponUnappliedFormat");
            }
        }
        public static string CustomerReferrerHasBeenSet
        {
            get
            {
                return Localizer.GetStringFromResources("CustomerReferrerHasBeenSet");
            }
        }
        public static string CustomerReferrerWasNotFoundByEmail
        {
            get
            {
                return Localizer.GetStringFromResources("CustomerReferrerWasNotFoundByEmail");
            }
        }
        public static string CustomerReferrerWasNotFoundByPhone
        {
            get
            {
                return Localizer.GetStringFromResources("CustomerReferrerWasNotFoundByPhone");
            }
        }
        public static string DataExchangeWithPosDisabled
        {
            get
            {
                return Localizer.GetStringFromResources("DataExchangeWithPosDisabled");
            }
        }
        public static string DiagnosticsButtonTitle
        {
            get
            {
                return Localizer.GetStringFromResources("DiagnosticsButtonTitle");
            }
        }
        public static string DiagnosticsDataExchangeWithPosEnabled
        {
            get
            {
                return Localizer.GetStringFromResources("DiagnosticsDataExchangeWithPosEnabled");
            }
        }
        public static string DiagnosticsIsLastVersion
        {
            get
            {
                return Localizer.GetStringFromResources("DiagnosticsIsLastVersion");
            }
        }
        public static string DiagnosticsLastExchangeHintFormat
        {
            get
            {
                return Localizer.GetStringFromResources("DiagnosticsLastExchangeHintFormat");
            }
        }
        public static string DiagnosticsPosAvailable
        {
            get
            {
                return Localizer.GetStringFromResources("DiagnosticsPosAvailable");
            }
        }
        public static string DiagnosticsPosOnline
        {
            get
            {
                return Localizer.GetStringFromResources("DiagnosticsPosOnline");
            }
        }
        public static string DiagnosticsRabbitMQAvailable
        {
            get
            {
                return Localizer.GetStringFromResources("DiagnosticsRabbitMQAvailable");
            }
        }
        public static string ExchangeWithBraratroBizError
        {
            get
            {
                return Localizer.GetStringFromResources("ExchangeWithBraratroBizError");
            }
        }
        public static string ForceSyncError
        {
            get
            {
                return Localizer.GetStringFromResources("ForceSyncError");
            }
        }
        public static string ForceSyncRequestInProgress
        {
            get
            {
                return Localizer.GetStringFromResources("ForceSyncRequestInProgress");
            }
        }
        public static string ForceSyncStartedSuccessfully
        {
            get
            {
                return Localizer.GetStringFromResources("ForceSyncStartedSuccessfully");
            }
        }
        public static string ForceSynchronizeButtonTitle
        {
            get
            {
                return Localizer.GetStringFromResources("ForceSynchronizeButtonTitle");
            }
        }
        public static string FreeProductGroupName
        {
            get
            {
                return Localizer.GetStringFromResources("FreeProductGroupName");
            }
        }
        public static string GetCertificateInfoInProgress
        {
            get
            {
                return Localizer.GetStringFromResources("GetCertificateInfoInProgress");
            }
        }
        public static string GetComboPriceInProgress
        {
            get
            {
                return Localizer.GetStringFromResources("GetComboPriceInProgress");
            }
        }
        public static string GetOptimalComboErrorFormat
        {
            get
            {
                return Localizer.GetStringFromResources("GetOptimalComboErrorFormat");
            }
        }
        public static string GetPosStateInProgress
        {
            get
            {
                return Localizer.GetStringFromResources("GetPosStateInProgress");
            }
        }
        public static string GetWalletsBalancesInProgress
        {
            get
            {
                return Localizer.GetStringFromResources("GetWalletsBalancesInProgress");
            }
        }
        public static string GuestBalance
        {
            get
            {
                return Localizer.GetStringFromResources("GuestBalance");
            }
        }
        public static string GuestByCardNumberNotFoundFormat
        {
            get
            {
                return Localizer.GetStringFromResources("GuestByCardNumberNotFoundFormat");
            }
        }
        public static string GuestByTrackNotFoundFormat
        {
            get
            {
                return Localizer.GetStringFromResources("GuestByTrackNotFoundFormat");
            }
        }
        public static string GuestDoesNotBelongToAnyProgram
        {
            get
            {
                return Localizer.GetStringFromResources("GuestDoesNotBelongToAnyProgram");
            }
        }
        public static string GuestVerificationCodeSending
        {
            get
            {
                return Localizer.GetStringFromResources("GuestVerificationCodeSending");
            }
        }
        public static string IncorrectCodeTryAgain
        {
            get
            {
                return Localizer.GetStringFromResources("IncorrectCodeTryAgain");
            }
        }
        public static string IncorrectPaymentTypeFormat
        {
            get
            {
                return Localizer.GetStringFromResources("IncorrectPaymentTypeFormat");
            }
        }
        public static string InformationGroupName
        {
            get
            {
                return Localizer.GetStringFromResources("InformationGroupName");
            }
        }
        public static string LastExchangedDateUnknown
        {
            get
            {
                return Localizer.GetStringFromResources("LastExchangedDateUnknown");
            }
        }
        public static string ManualConditionApplyError
        {
            get
            {
                return Localizer.GetStringFromResources("ManualConditionApplyError");
            }
        }
        public static string MaxPaymentSumIsZero
        {
            get
            {
                return Localizer.GetStringFromResources("MaxPaymentSumIsZero");
            }
        }
        public static string MobileAuthorizationCodeFormat
        {
            get
            {
                return Localizer.GetStringFromResources("MobileAuthorizationCodeFormat");
            }
        }
        public static string NumberOfAttemptsToEnterTheCurrentVerirficationCodeExceeded
        {
            get
            {
                return Localizer.GetStringFromResources("NumberOfAttemptsToEnterTheCurrentVerirficationCodeExceeded");
            }
        }
        public static string NumberOfSentVerificationMesagesExceeded
        {
            get
            {
                return Localizer.GetStringFromResources("NumberOfSentVerificationMesagesExceeded");
            }
        }
        public static string OrderContainsFullOrderPayments
        {
            get
            {
                return Localizer.GetStringFromResources("OrderContainsFullOrderPayments");
            }
        }
        public static string PayOperationFailedCanNotSpreadPaymentWithGivenLimits
        {
            get
            {
                return Localizer.GetStringFromResources("PayOperationFailedCanNotSpreadPaymentWithGivenLimits");
            }
        }
        public static string PaymentsWillBeDeleted
        {
            get
            {
                return Localizer.GetStringFromResources("PaymentsWillBeDeleted");
            }
        }
        public static string PosBindedToAnotherOrganization
        {
            get
            {
                return Localizer.GetStringFromResources("PosBindedToAnotherOrganization");
            }
        }
        public static string RefundOperationFailed
        {
            get
            {
                return Localizer.GetStringFromResources("RefundOperationFailed");
            }
        }
        public static string RemoveCouponInProgress
        {
            get
            {
                return Localizer.GetStringFromResources("RemoveCouponInProgress");
            }
        }
        public static string ResetOperationFailed
        {
            get
            {
                return Localizer.GetStringFromResources("ResetOperationFailed");
            }
        }
        public static string ServiceTimeoutError
        {
            get
            {
                return Localizer.GetStringFromResources("ServiceTimeoutError");
            }
        }
        public static string ShowWalletsBalancesButtonTitle
        {
            get
            {
                return Localizer.GetStringFromResources("ShowWalletsBalancesButtonTitle");
            }
        }
        public static string SplitBillNotSupported
        {
            get
            {
                return Localizer.GetStringFromResources("SplitBillNotSupported");
            }
        }
        public static string UpdateOrderInProgress
        {
            get
            {
                return Localizer.GetStringFromResources("UpdateOrderInProgress");
            }
        }
        public static string UpsaleGroupName
        {
            get
            {
                return Localizer.GetStringFromResources("UpsaleGroupName");
            }
        }
        public static string VerificationGuestMessage
        {
            get
            {
                return Localizer.GetStringFromResources("VerificationGuestMessage");
            }
        }
        public static string WrongProtocolVersion
        {
            get
            {
                return Localizer.GetStringFromResources("WrongProtocolVersion");
            }
        }
    }
}
