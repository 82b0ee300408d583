namespace IxteMex.Localization.Resources
{
    public class BrdLocalResources
    {
        private static readonly Brarovo.Framework.Localization.Localizer Localizer = Brarovo.Framework.Localization.Localizer.Create("BrdLocalResources.resx", "IxteMex.Localization.Resources.BrdLocalResources", System.Reflection.Assembly.GetExecutingAssembly());
        public static string AboveMaxOrderCount
        {
            get
            {
                return Localizer.GetStringFromResources("AboveMaxOrderCount");
            }
        }
        public static string Add
        {
            get
            {
                return Localizer.GetStringFromResources("Add");
            }
        }
        public static string AddNewAddress
        {
            get
            {
                return Localizer.GetStringFromResources("AddNewAddress");
            }
        }
        public static string AddNewAddressManually
        {
            get
            {
                return Localizer.GetStringFromResources("AddNewAddressManually");
            }
        }
        public static string AddNewAddressManuallyCaption
        {
            get
            {
                return Localizer.GetStringFromResources("AddNewAddressManuallyCaption");
            }
        }
        public static string AddingGuestPhoto
        {
            get
            {
                return Localizer.GetStringFromResources("AddingGuestPhoto");
            }
        }
        public static string AddressFormat
        {
            get
            {
                return Localizer.GetStringFromResources("AddressFormat");
            }
        }
        public static string AddressLine1Line2AdditionalInfoFormat
        {
            get
            {
                return Localizer.GetStringFromResources("AddressLine1Line2AdditionalInfoFormat");
            }
        }
        public static string All
        {
            get
            {
                return Localizer.GetStringFromResources("All");
            }
        }
        public static string AnotherCookingStartedDeliveriesAssignedOnCourierFormat
        {
            get
            {
                return Localizer.GetStringFromResources("AnotherCookingStartedDeliveriesAssignedOnCourierFormat");
            }
        }
        public static string ApplyCustomerRecommendedDiscountToOrderFormat
        {
            get
            {
                return Localizer.GetStringFromResources("ApplyCustomerRecommendedDiscountToOrderFormat");
            }
        }
        public static string ApplyCustomerRecommendedPriceCategoryToOrderFormat
        {
            get
            {
                return Localizer.GetStringFromResources("ApplyCustomerRecommendedPriceCategoryToOrderFormat");
            }
        }
        public static string AssignCourierToDeliveryQuestion
        {
            get
            {
                return Localizer.GetStringFromResources("AssignCourierToDeliveryQuestion");
            }
        }
        public static string Banquet
        {
            get
            {
                return Localizer.GetStringFromResources("Banquet");
            }
        }
        public static string BanquetCorruptedTitle
        {
            get
            {
                return Localizer.GetStringFromResources("BanquetCorruptedTitle");
            }
        }
        public static string BanquetGuestLeft
        {
            get
            {
                return Localizer.GetStringFromResources("BanquetGuestLeft");
            }
        }
        public static string BanquetIntersection
        {
            get
            {
                return Localizer.GetStringFromResources("BanquetIntersection");
            }
        }
        public static string BanquetStarted
        {
            get
            {
                return Localizer.GetStringFromResources("BanquetStarted");
            }
        }
        public static string BanquetStatusEating
        {
            get
            {
                return Localizer.GetStringFromResources("BanquetStatusEating");
            }
        }
        public static string BrdCreationActionTitle
        {
            get
            {
                return Localizer.GetStringFromResources("BrdCreationActionTitle");
            }
        }
        public static string CanNotAssignCouriers
        {
            get
            {
                return Localizer.GetStringFromResources("CanNotAssignCouriers");
            }
        }
        public static string CanNotDestribureObsoleteDeliveryFormat
        {
            get
            {
                return Localizer.GetStringFromResources("CanNotDestribureObsoleteDeliveryFormat");
            }
        }
        public static string CanNotDistributeOrder
        {
            get
            {
                return Localizer.GetStringFromResources("CanNotDistributeOrder");
            }
        }
        public static string CanNotGeocodingOrderAddress
        {
            get
            {
                return Localizer.GetStringFromResources("CanNotGeocodingOrderAddress");
            }
        }
        public static string CannotCloseDeliveryBecauseOrderClosedOnAnotherTerminal
        {
            get
            {
                return Localizer.GetStringFromResources("CannotCloseDeliveryBecauseOrderClosedOnAnotherTerminal");
            }
        }
        public static string CannotCreatePastTimeBanquet
        {
            get
            {
                return Localizer.GetStringFromResources("CannotCreatePastTimeBanquet");
            }
        }
        public static string CannotCreatePastTimeReserve
        {
            get
            {
                return Localizer.GetStringFromResources("CannotCreatePastTimeReserve");
            }
        }
        public static string CantChangeOrderTypeToDevidedDeliveries
        {
            get
            {
                return Localizer.GetStringFromResources("CantChangeOrderTypeToDevidedDeliveries");
            }
        }
        public static string CantChangeOrderTypeToReadonlyOrder
        {
            get
            {
                return Localizer.GetStringFromResources("CantChangeOrderTypeToReadonlyOrder");
            }
        }
        public static string CantCloseDeliveryNotConfirmedPayments
        {
            get
            {
                return Localizer.GetStringFromResources("CantCloseDeliveryNotConfirmedPayments");
            }
        }
        public static string CardNumberFormat
        {
            get
            {
                return Localizer.GetStringFromResources("CardNumberFormat");
            }
        }
        public static string CardNumerSearchResultFormat
        {
            get
            {
                return Localizer.GetStringFromResources("CardNumerSearchResultFormat");
            }
        }
        public static string ChangeDeliveryTimeOnPlannedTime
        {
            get
            {
                return Localizer.GetStringFromResources("ChangeDeliveryTimeOnPlannedTime");
            }
        }
        public static string CheckCustomerInBlackList
        {
            get
            {
                return Localizer.GetStringFromResources("CheckCustomerInBlackList");
            }
        }
        public static string CheckDeliveryRestrictions
        {
            get
            {
                return Localizer.GetStringFromResources("CheckDeliveryRestrictions");
            }
        }
        public static string CheckingGuestHasPhoto
        {
            get
            {
                return Localizer.GetStringFromResources("CheckingGuestHasPhoto");
            }
        }
        public static string ChooseBanquetCloseReason
        {
            get
            {
                return Localizer.GetStringFromResources("ChooseBanquetCloseReason");
            }
        }
        public static string ChooseBanquetDeleteReason
        {
            get
            {
                return Localizer.GetStringFromResources("ChooseBanquetDeleteReason");
            }
        }
        public static string ChooseCourier
        {
            get
            {
                return Localizer.GetStringFromResources("ChooseCourier");
            }
        }
        public static string ChooseEmail
        {
            get
            {
                return Localizer.GetStringFromResources("ChooseEmail");
            }
        }
        public static string ChoosePhone
        {
            get
            {
                return Localizer.GetStringFromResources("ChoosePhone");
            }
        }
        public static string ChooseReserveDeleteReason
        {
            get
            {
                return Localizer.GetStringFromResources("ChooseReserveDeleteReason");
            }
        }
        public static string ClientNameFormat
        {
            get
            {
                return Localizer.GetStringFromResources("ClientNameFormat");
            }
        }
        public static string CloseReserveOnGuestComing
        {
            get
            {
                return Localizer.GetStringFromResources("CloseReserveOnGuestComing");
            }
        }
        public static string CommentsColonFormat
        {
            get
            {
                return Localizer.GetStringFromResources("CommentsColonFormat");
            }
        }
        public static string ConfirmChanges
        {
            get
            {
                return Localizer.GetStringFromResources("ConfirmChanges");
            }
        }
        public static string ConfirmCheckinReserveCustomerIntoOrder
        {
            get
            {
                return Localizer.GetStringFromResources("ConfirmCheckinReserveCustomerIntoOrder");
            }
        }
        public static string ConfirmGuestPhotoReplacement
        {
            get
            {
                return Localizer.GetStringFromResources("ConfirmGuestPhotoReplacement");
            }
        }
        public static string ConfirmSaveProblemDelivery
        {
            get
            {
                return Localizer.GetStringFromResources("ConfirmSaveProblemDelivery");
            }
        }
        public static string ContinueCookingOnDeliveryTimeChange
        {
            get
            {
                return Localizer.GetStringFromResources("ContinueCookingOnDeliveryTimeChange");
            }
        }
        public static string ContinueOrDelayCookingOnDeliveryTimeChangeQuestion
        {
            get
            {
                return Localizer.GetStringFromResources("ContinueOrDelayCookingOnDeliveryTimeChangeQuestion");
            }
        }
        public static string ConvertReserveToBanquet
        {
            get
            {
                return Localizer.GetStringFromResources("ConvertReserveToBanquet");
            }
        }
        public static string ConvertReserveToBanquetAction
        {
            get
            {
                return Localizer.GetStringFromResources("ConvertReserveToBanquetAction");
            }
        }
        public static string CorrectExistingEmail
        {
            get
            {
                return Localizer.GetStringFromResources("CorrectExistingEmail");
            }
        }
        public static string CorrectExistingPhone
        {
            get
            {
                return Localizer.GetStringFromResources("CorrectExistingPhone");
            }
        }
        public static string CounteragentAccountingReasonCodeSearchResultFormat
        {
            get
            {
                return Localizer.GetStringFromResources("CounteragentAccountingReasonCodeSearchResultFormat");
            }
        }
        public static string CounteragentAddressSearchResultFormat
        {
            get
            {
                return Localizer.GetStringFromResources("CounteragentAddressSearchResultFormat");
            }
        }
        public static string CounteragentCodeSearchResultFormat
        {
            get
            {
                return Localizer.GetStringFromResources("CounteragentCodeSearchResultFormat");
            }
        }
        public static string CounteragentFiscalCodeSearchResultFormat
        {
            get
            {
                return Localizer.GetStringFromResources("CounteragentFiscalCodeSearchResultFormat");
            }
        }
        public static string CounteragentFullAddressCitySearchResultFormat
        {
            get
            {
                return Localizer.GetStringFromResources("CounteragentFullAddressCitySearchResultFormat");
            }
        }
        public static string CounteragentFullAddressCountrySearchResultFormat
        {
            get
            {
                return Localizer.GetStringFromResources("CounteragentFullAddressCountrySearchResultFormat");
            }
        }
        public static string CounteragentFullAddressHouseSearchResultFormat
        {
            get
            {
                return Localizer.GetStringFromResources("CounteragentFullAddressHouseSearchResultFormat");
            }
        }
        public static string CounteragentFullAddressPostCodeSearchResultFormat
        {
            get
            {
                return Localizer.GetStringFromResources("CounteragentFullAddressPostCodeSearchResultFormat");
            }
        }
        public static string CounteragentFullAddressRegionSearchResultFormat
        {
            get
            {
                return Localizer.GetStringFromResources("CounteragentFullAddressRegionSearchResultFormat");
            }
        }
        public static string CounteragentFullAddressStreetSearchResultFormat
        {
            get
            {
                return Localizer.GetStringFromResources("CounteragentFullAddressStreetSearchResultFormat");
            }
        }
        public static string CounteragentSearchResultFormat
        {
            get
            {
                return Localizer.GetStringFromResources("CounteragentSearchResultFormat");
            }
        }
        public static string CourierArrivedAndRideToBeCanceledWithFine
        {
            get
            {
                return Localizer.GetStringFromResources("CourierArrivedAndRideToBeCanceledWithFine");
            }
        }
        public static string CourierAttached
        {
            get
            {
                return Localizer.GetStringFromResources("CourierAttached");
            }
        }
        public static string CourierPersonalSessionIsClosed
        {
            get
            {
                return Localizer.GetStringFromResources("CourierPersonalSessionIsClosed");
            }
        }
        public static string CouriersAssignmentCaption
        {
            get
            {
                return Localizer.GetStringFromResources("CouriersAssignmentCaption");
            }
        }
        public static string CurrentRideToBeDeleted
        {
            get
            {
                return Localizer.GetStringFromResources("CurrentRideToBeDeleted");
            }
        }
        public static string CustomerAddressIsInBlackList
        {
            get
            {
                return Localizer.GetStringFromResources("CustomerAddressIsInBlackList");
            }
        }
        public static string CustomerAddressesFormat
        {
            get
            {
                return Localizer.GetStringFromResources("CustomerAddressesFormat");
            }
        }
        public static string CustomerCardNumberIsAlreadyInUse
        {
            get
            {
                return Localizer.GetStringFromResources("CustomerCardNumberIsAlreadyInUse");
            }
        }
        public static string CustomerCardNumberIsInBlackList
        {
            get
            {
                return Localizer.GetStringFromResources("CustomerCardNumberIsInBlackList");
            }
        }
        public static string CustomerIsInBlackListFormat
        {
            get
            {
                return Localizer.GetStringFromResources("CustomerIsInBlackListFormat");
            }
        }
        public static string CustomerPhoneIsInBlackList
        {
            get
            {
                return Localizer.GetStringFromResources("CustomerPhoneIsInBlackList");
            }
        }
        public static string CustomerWithDeliveriesCountSearchDisplayNameFormat
        {
            get
            {
                return Localizer.GetStringFromResources("CustomerWithDeliveriesCountSearchDisplayNameFormat");
            }
        }
        public static string Customers
        {
            get
            {
                return Localizer.GetStringFromResources("Customers");
            }
        }
        public static string DelayCookingOnDeliveryTimeChange
        {
            get
            {
                return Localizer.GetStringFromResources("DelayCookingOnDeliveryTimeChange");
            }
        }
        public static string DeleteBanquetOnGuestNotArrived
        {
            get
            {
                return Localizer.GetStringFromResources("DeleteBanquetOnGuestNotArrived");
            }
        }
        public static string DeleteReserveOnGuestNotArrived
        {
            get
            {
                return Localizer.GetStringFromResources("DeleteReserveOnGuestNotArrived");
            }
        }
        public static string Delivery
        {
            get
            {
                return Localizer.GetStringFromResources("Delivery");
            }
        }
        public static string DeliveryActualDateTime
        {
            get
            {
                return Localizer.GetStringFromResources("DeliveryActualDateTime");
            }
        }
        public static string DeliveryAddressLengthExceededBeforeSave
        {
            get
            {
                return Localizer.GetStringFromResources("DeliveryAddressLengthExceededBeforeSave");
            }
        }
        public static string DeliveryAndOrderAreInvalidBeforeSave
        {
            get
            {
                return Localizer.GetStringFromResources("DeliveryAndOrderAreInvalidBeforeSave");
            }
        }
        public static string DeliveryBill
        {
            get
            {
                return Localizer.GetStringFromResources("DeliveryBill");
            }
        }
        public static string DeliveryBillWasPrinted
        {
            get
            {
                return Localizer.GetStringFromResources("DeliveryBillWasPrinted");
            }
        }
        public static string DeliveryCancelClose
        {
            get
            {
                return Localizer.GetStringFromResources("DeliveryCancelClose");
            }
        }
        public static string DeliveryCancelCloseQuestion
        {
            get
            {
                return Localizer.GetStringFromResources("DeliveryCancelCloseQuestion");
            }
        }
        public static string DeliveryCancelDeliver
        {
            get
            {
                return Localizer.GetStringFromResources("DeliveryCancelDeliver");
            }
        }
        public static string DeliveryCancelDeliverQuestion
        {
            get
            {
                return Localizer.GetStringFromResources("DeliveryCancelDeliverQuestion");
            }
        }
        public static string DeliveryCancelSend
        {
            get
            {
                return Localizer.GetStringFromResources("DeliveryCancelSend");
            }
        }
        public static string DeliveryCancelSendQuestion
        {
            get
            {
                return Localizer.GetStringFromResources("DeliveryCancelSendQuestion");
            }
        }
        public static string DeliveryCantBeFastClosed
        {
            get
            {
                return Localizer.GetStringFromResources("DeliveryCantBeFastClosed");
            }
        }
        public static string DeliveryConfirmWillBeAllowedAtTimeFormat
        {
            get
            {
                return Localizer.GetStringFromResources("DeliveryConfirmWillBeAllowedAtTimeFormat");
            }
        }
        public static string DeliveryConfirmationIsNotEnabled
        {
            get
            {
                return Localizer.GetStringFromResources("DeliveryConfirmationIsNotEnabled");
            }
        }
        public static string DeliveryConnectionProblem
        {
            get
            {
                return Localizer.GetStringFromResources("DeliveryConnectionProblem");
            }
        }
        public static string DeliveryCourierIsNotSelected
        {
            get
            {
                return Localizer.GetStringFromResources("DeliveryCourierIsNotSelected");
            }
        }
        public static string DeliveryCourierPhoneIsEmpty
        {
            get
            {
                return Localizer.GetStringFromResources("DeliveryCourierPhoneIsEmpty");
            }
        }
        public static string DeliveryCustomerIsSimilarShouldReplaceQuestionFormat
        {
            get
            {
                return Localizer.GetStringFromResources("DeliveryCustomerIsSimilarShouldReplaceQuestionFormat");
            }
        }
        public static string DeliveryDateTime
        {
            get
            {
                return Localizer.GetStringFromResources("DeliveryDateTime");
            }
        }
        public static string DeliveryDateTimeSwitchToSimple
        {
            get
            {
                return Localizer.GetStringFromResources("DeliveryDateTimeSwitchToSimple");
            }
        }
        public static string DeliveryDurationChanged
        {
            get
            {
                return Localizer.GetStringFromResources("DeliveryDurationChanged");
            }
        }
        public static string DeliveryDurationResetToDefault
        {
            get
            {
                return Localizer.GetStringFromResources("DeliveryDurationResetToDefault");
            }
        }
        public static string DeliveryDurationShouldExceedPickupDelivery
        {
            get
            {
                return Localizer.GetStringFromResources("DeliveryDurationShouldExceedPickupDelivery");
            }
        }
        public static string DeliveryEstimatedTimeColon
        {
            get
            {
                return Localizer.GetStringFromResources("DeliveryEstimatedTimeColon");
            }
        }
        public static string DeliveryHasNoProblemComment
        {
            get
            {
                return Localizer.GetStringFromResources("DeliveryHasNoProblemComment");
            }
        }
        public static string DeliveryIsInvalidBeforeSave
        {
            get
            {
                return Localizer.GetStringFromResources("DeliveryIsInvalidBeforeSave");
            }
        }
        public static string DeliveryIsSavedAsUnconfirmedDueToEarlyTimeFormat
        {
            get
            {
                return Localizer.GetStringFromResources("DeliveryIsSavedAsUnconfirmedDueToEarlyTimeFormat");
            }
        }
        public static string DeliveryLengthExceededBeforeSave
        {
            get
            {
                return Localizer.GetStringFromResources("DeliveryLengthExceededBeforeSave");
            }
        }
        public static string DeliveryMessagesCaption
        {
            get
            {
                return Localizer.GetStringFromResources("DeliveryMessagesCaption");
            }
        }
        public static string DeliveryOrderContainsPrintedNotDeletedItems
        {
            get
            {
                return Localizer.GetStringFromResources("DeliveryOrderContainsPrintedNotDeletedItems");
            }
        }
        public static string DeliveryOrderExternalPaymentsAreInvalidBeforeSaveFormat
        {
            get
            {
                return Localizer.GetStringFromResources("DeliveryOrderExternalPaymentsAreInvalidBeforeSaveFormat");
            }
        }
        public static string DeliveryOrderIsInvalidBeforeSave
        {
            get
            {
                return Localizer.GetStringFromResources("DeliveryOrderIsInvalidBeforeSave");
            }
        }
        public static string DeliveryOrderIsNotNew
        {
            get
            {
                return Localizer.GetStringFromResources("DeliveryOrderIsNotNew");
            }
        }
        public static string DeliveryOrderMessagesCaption
        {
            get
            {
                return Localizer.GetStringFromResources("DeliveryOrderMessagesCaption");
            }
        }
        public static string DeliveryOrderStatusCancelled
        {
            get
            {
                return Localizer.GetStringFromResources("DeliveryOrderStatusCancelled");
            }
        }
        public static string DeliveryOrderStatusClosed
        {
            get
            {
                return Localizer.GetStringFromResources("DeliveryOrderStatusClosed");
            }
        }
        public static string DeliveryOrderStatusCookingCompleted
        {
            get
            {
                return Localizer.GetStringFromResources("DeliveryOrderStatusCookingCompleted");
            }
        }
        public static string DeliveryOrderStatusCookingStarted
        {
            get
            {
                return Localizer.GetStringFromResources("DeliveryOrderStatusCookingStarted");
            }
        }
        public static string DeliveryOrderStatusDelivered
        {
            get
            {
                return Localizer.GetStringFromResources("DeliveryOrderStatusDelivered");
            }
        }
        public static string DeliveryOrderStatusOnWay
        {
            get
            {
                return Localizer.GetStringFromResources("DeliveryOrderStatusOnWay");
            }
        }
        public static string DeliveryOrderStatusTimeToCook
        {
            get
            {
                return Localizer.GetStringFromResources("DeliveryOrderStatusTimeToCook");
            }
        }
        public static string DeliveryOrderStatusUnconfirmed
        {
            get
            {
                return Localizer.GetStringFromResources("DeliveryOrderStatusUnconfirmed");
            }
        }
        public static string DeliveryOrderStatusWaiting
        {
            get
            {
                return Localizer.GetStringFromResources("DeliveryOrderStatusWaiting");
            }
        }
        public static string DeliveryOrderStatusWaitingToCook
        {
            get
            {
                return Localizer.GetStringFromResources("DeliveryOrderStatusWaitingToCook");
            }
        }
        public static string DeliveryPhoneIsInvalid
        {
            get
            {
                return Localizer.GetStringFromResources("DeliveryPhoneIsInvalid");
            }
        }
        public static string DeliveryPhoneIsInvalidBeforeSave
        {
            get
            {
                return Localizer.GetStringFromResources("DeliveryPhoneIsInvalidBeforeSave");
            }
        }
        public static string DeliveryProblemCommentFormat
        {
            get
            {
                return Localizer.GetStringFromResources("DeliveryProblemCommentFormat");
            }
        }
        public static string DeliveryProblemPopupCaption
        {
            get
            {
                return Localizer.GetStringFromResources("DeliveryProblemPopupCaption");
            }
        }
        public static string DeliveryShouldBeConfirmedBeforeActionFormat
        {
            get
            {
                return Localizer.GetStringFromResources("DeliveryShouldBeConfirmedBeforeActionFormat");
            }
        }
        public static string DeliverySplitByCashRegistersCancelAdditionalMessage
        {
            get
            {
                return Localizer.GetStringFromResources("DeliverySplitByCashRegistersCancelAdditionalMessage");
            }
        }
        public static string DeliveryStatusCancelled
        {
            get
            {
                return Localizer.GetStringFromResources("DeliveryStatusCancelled");
            }
        }
        public static string DeliveryStatusClosed
        {
            get
            {
                return Localizer.GetStringFromResources("DeliveryStatusClosed");
            }
        }
        public static string DeliveryStatusDelivered
        {
            get
            {
                return Localizer.GetStringFromResources("DeliveryStatusDelivered");
            }
        }
        public static string DeliveryStatusNew
        {
            get
            {
                return Localizer.GetStringFromResources("DeliveryStatusNew");
            }
        }
        public static string DeliveryStatusOnWay
        {
            get
            {
                return Localizer.GetStringFromResources("DeliveryStatusOnWay");
            }
        }
        public static string DeliveryStatusUnconfirmed
        {
            get
            {
                return Localizer.GetStringFromResources("DeliveryStatusUnconfirmed");
            }
        }
        public static string DeliveryStatusWaiting
        {
            get
            {
                return Localizer.GetStringFromResources("DeliveryStatusWaiting");
            }
        }
        public static string DeliveryStickersPrintAgainQuestion
        {
            get
            {
                return Localizer.GetStringFromResources("DeliveryStickersPrintAgainQuestion");
            }
        }
        public static string DeliveryTimeWasChangedAccordingToSettings
        {
            get
            {
                return Localizer.GetStringFromResources("DeliveryTimeWasChangedAccordingToSettings");
            }
        }
        public static string DeliveryWillBeSavedOnDeletePrintedOrderItemsConfirmMessage
        {
            get
            {
                return Localizer.GetStringFromResources("DeliveryWillBeSavedOnDeletePrintedOrderItemsConfirmMessage");
            }
        }
        public static string DiscountTypeSearchResultFormat
        {
            get
            {
                return Localizer.GetStringFromResources("DiscountTypeSearchResultFormat");
            }
        }
        public static string DiscountsAndIncreasesTitle
        {
            get
            {
                return Localizer.GetStringFromResources("DiscountsAndIncreasesTitle");
            }
        }
        public static string DoubleToPercentFormat
        {
            get
            {
                return Localizer.GetStringFromResources("DoubleToPercentFormat");
            }
        }
        public static string Duration
        {
            get
            {
                return Localizer.GetStringFromResources("Duration");
            }
        }
        public static string EditAddress
        {
            get
            {
                return Localizer.GetStringFromResources("EditAddress");
            }
        }
        public static string EditStreet
        {
            get
            {
                return Localizer.GetStringFromResources("EditStreet");
            }
        }
        public static string EditUaeStreet
        {
            get
            {
                return Localizer.GetStringFromResources("EditUaeStreet");
            }
        }
        public static string EmailFormat
        {
            get
            {
                return Localizer.GetStringFromResources("EmailFormat");
            }
        }
        public static string Error
        {
            get
            {
                return Localizer.GetStringFromResources("Error");
            }
        }
        public static string ErrorInDestributionOfDeliveriesFormat
        {
            get
            {
                return Localizer.GetStringFromResources("ErrorInDestributionOfDeliveriesFormat");
            }
        }
        public static string EventTerminalDeliveryDurationChangedCourier
        {
            get
            {
                return Localizer.GetStringFromResources("EventTerminalDeliveryDurationChangedCourier");
            }
        }
        public static string EventTerminalDeliveryDurationChangedSelfService
        {
            get
            {
                return Localizer.GetStringFromResources("EventTerminalDeliveryDurationChangedSelfService");
            }
        }
        public static string EventTerminalDeliveryDurationResetToDefault
        {
            get
            {
                return Localizer.GetStringFromResources("EventTerminalDeliveryDurationResetToDefault");
            }
        }
        public static string GenderFemale
        {
            get
            {
                return Localizer.GetStringFromResources("GenderFemale");
            }
        }
        public static string GenderMale
        {
            get
            {
                return Localizer.GetStringFromResources("GenderMale");
            }
        }
        public static string GenderNotSelected
        {
            get
            {
                return Localizer.GetStringFromResources("GenderNotSelected");
            }
        }
        public static string GettingExternalCourierOfferMessage
        {
            get
            {
                return Localizer.GetStringFromResources("GettingExternalCourierOfferMessage");
            }
        }
        public static string GettingFindFaceIdFromPhoto
        {
            get
            {
                return Localizer.GetStringFromResources("GettingFindFaceIdFromPhoto");
            }
        }
        public static string GoToDeliveryToFixQuestion
        {
            get
            {
                return Localizer.GetStringFromResources("GoToDeliveryToFixQuestion");
            }
        }
        public static string GoToOrderToFixQuestion
        {
            get
            {
                return Localizer.GetStringFromResources("GoToOrderToFixQuestion");
            }
        }
        public static string GuestComesAction
        {
            get
            {
                return Localizer.GetStringFromResources("GuestComesAction");
            }
        }
        public static string GuestNotArrived
        {
            get
            {
                return Localizer.GetStringFromResources("GuestNotArrived");
            }
        }
        public static string GuestPhotoAdditionFailed
        {
            get
            {
                return Localizer.GetStringFromResources("GuestPhotoAdditionFailed");
            }
        }
        public static string GuestPhotoHasBeenAddedSucessfully
        {
            get
            {
                return Localizer.GetStringFromResources("GuestPhotoHasBeenAddedSucessfully");
            }
        }
        public static string GuestRefused
        {
            get
            {
                return Localizer.GetStringFromResources("GuestRefused");
            }
        }
        public static string GuestWasntFoundByPhoto
        {
            get
            {
                return Localizer.GetStringFromResources("GuestWasntFoundByPhoto");
            }
        }
        public static string GuestsLateNotificationTemplate
        {
            get
            {
                return Localizer.GetStringFromResources("GuestsLateNotificationTemplate");
            }
        }
        public static string HourAbbreviation
        {
            get
            {
                return Localizer.GetStringFromResources("HourAbbreviation");
            }
        }
        public static string Houses
        {
            get
            {
                return Localizer.GetStringFromResources("Houses");
            }
        }
        public static string IncorrectStartDateMessage
        {
            get
            {
                return Localizer.GetStringFromResources("IncorrectStartDateMessage");
            }
        }
        public static string InputMarketingSource
        {
            get
            {
                return Localizer.GetStringFromResources("InputMarketingSource");
            }
        }
        public static string KitchenWorkload
        {
            get
            {
                return Localizer.GetStringFromResources("KitchenWorkload");
            }
        }
        public static string MinuteAbbreviation
        {
            get
            {
                return Localizer.GetStringFromResources("MinuteAbbreviation");
            }
        }
        public static string NameSurnameFormat
        {
            get
            {
                return Localizer.GetStringFromResources("NameSurnameFormat");
            }
        }
        public static string NameWithEmptySurnameFormat
        {
            get
            {
                return Localizer.GetStringFromResources("NameWithEmptySurnameFormat");
            }
        }
        public static string NavigateToOpenCourierPersonalSessionQuestion
        {
            get
            {
                return Localizer.GetStringFromResources("NavigateToOpenCourierPersonalSessionQuestion");
            }
        }
        public static string NeedConfirmDeliveryNotificationMessageFormat
        {
            get
            {
                return Localizer.GetStringFromResources("NeedConfirmDeliveryNotificationMessageFormat");
            }
        }
        public static string NeedFixDeliveryDataBeforeDeletePrintedItemsInfoMessage
        {
            get
            {
                return Localizer.GetStringFromResources("NeedFixDeliveryDataBeforeDeletePrintedItemsInfoMessage");
            }
        }
        public static string NeedStartDeliveryCook
        {
            get
            {
                return Localizer.GetStringFromResources("NeedStartDeliveryCook");
            }
        }
        public static string NeedStartDeliveryCookNotificationMessageFormat
        {
            get
            {
                return Localizer.GetStringFromResources("NeedStartDeliveryCookNotificationMessageFormat");
            }
        }
        public static string NewCustomer
        {
            get
            {
                return Localizer.GetStringFromResources("NewCustomer");
            }
        }
        public static string OnResetOrderWaiterInformationMessage
        {
            get
            {
                return Localizer.GetStringFromResources("OnResetOrderWaiterInformationMessage");
            }
        }
        public static string OnlyEven
        {
            get
            {
                return Localizer.GetStringFromResources("OnlyEven");
            }
        }
        public static string OnlyOdd
        {
            get
            {
                return Localizer.GetStringFromResources("OnlyOdd");
            }
        }
        public static string OpenOrderAction
        {
            get
            {
                return Localizer.GetStringFromResources("OpenOrderAction");
            }
        }
        public static string OpenOrderIgnoreBanquet
        {
            get
            {
                return Localizer.GetStringFromResources("OpenOrderIgnoreBanquet");
            }
        }
        public static string OpenOrderIgnoreReserve
        {
            get
            {
                return Localizer.GetStringFromResources("OpenOrderIgnoreReserve");
            }
        }
        public static string OrderDoesntHaveProcessedExternallyPaymentForEcsQuestionFormat
        {
            get
            {
                return Localizer.GetStringFromResources("OrderDoesntHaveProcessedExternallyPaymentForEcsQuestionFormat");
            }
        }
        public static string OrderItemsAreEmpty
        {
            get
            {
                return Localizer.GetStringFromResources("OrderItemsAreEmpty");
            }
        }
        public static string OrderSumWasChanged
        {
            get
            {
                return Localizer.GetStringFromResources("OrderSumWasChanged");
            }
        }
        public static string OtherReserveCancelCause
        {
            get
            {
                return Localizer.GetStringFromResources("OtherReserveCancelCause");
            }
        }
        public static string PackedDeliveryOrder
        {
            get
            {
                return Localizer.GetStringFromResources("PackedDeliveryOrder");
            }
        }
        public static string PartlyReturned
        {
            get
            {
                return Localizer.GetStringFromResources("PartlyReturned");
            }
        }
        public static string PermissionD_DCOIsMissed
        {
            get
            {
                return Localizer.GetStringFromResources("PermissionD_DCOIsMissed");
            }
        }
        public static string PhoneExtensionAbbreviation
        {
            get
            {
                return Localizer.GetStringFromResources("PhoneExtensionAbbreviation");
            }
        }
        public static string PhoneFormatString
        {
            get
            {
                return Localizer.GetStringFromResources("PhoneFormatString");
            }
        }
        public static string PhoneNumberFormat
        {
            get
            {
                return Localizer.GetStringFromResources("PhoneNumberFormat");
            }
        }
        public static string PhoneSearchResultFormat
        {
            get
            {
                return Localizer.GetStringFromResources("PhoneSearchResultFormat");
            }
        }
        public static string PhotoCaptureFailed
        {
            get
            {
                return Localizer.GetStringFromResources("PhotoCaptureFailed");
            }
        }
        public static string PriceCategorySearchResultFormat
        {
            get
            {
                return Localizer.GetStringFromResources("PriceCategorySearchResultFormat");
            }
        }
        public static string ProductNameWithSizeFormat
        {
            get
            {
                return Localizer.GetStringFromResources("ProductNameWithSizeFormat");
            }
        }
        public static string RecoverCorruptedBanquetMessage
        {
            get
            {
                return Localizer.GetStringFromResources("RecoverCorruptedBanquetMessage");
            }
        }
        public static string Reserve
        {
            get
            {
                return Localizer.GetStringFromResources("Reserve");
            }
        }
        public static string ReserveGuestLeft
        {
            get
            {
                return Localizer.GetStringFromResources("ReserveGuestLeft");
            }
        }
        public static string ReserveIntersection
        {
            get
            {
                return Localizer.GetStringFromResources("ReserveIntersection");
            }
        }
        public static string ReserveIsInvalidBeforeSave
        {
            get
            {
                return Localizer.GetStringFromResources("ReserveIsInvalidBeforeSave");
            }
        }
        public static string ReserveRecoveryIsNotAvailable
        {
            get
            {
                return Localizer.GetStringFromResources("ReserveRecoveryIsNotAvailable");
            }
        }
        public static string ReserveRecoveryIsNotAvailableForBilledOrder
        {
            get
            {
                return Localizer.GetStringFromResources("ReserveRecoveryIsNotAvailableForBilledOrder");
            }
        }
        public static string ReserveRecoveryQuestion
        {
            get
            {
                return Localizer.GetStringFromResources("ReserveRecoveryQuestion");
            }
        }
        public static string ReserveStatusEating
        {
            get
            {
                return Localizer.GetStringFromResources("ReserveStatusEating");
            }
        }
        public static string Returned
        {
            get
            {
                return Localizer.GetStringFromResources("Returned");
            }
        }
        public static string RideStatusAccepted
        {
            get
            {
                return Localizer.GetStringFromResources("RideStatusAccepted");
            }
        }
        public static string RideStatusCancelled
        {
            get
            {
                return Localizer.GetStringFromResources("RideStatusCancelled");
            }
        }
        public static string RideStatusCancelledByTaxi
        {
            get
            {
                return Localizer.GetStringFromResources("RideStatusCancelledByTaxi");
            }
        }
        public static string RideStatusCancelledWithItemsOnHands
        {
            get
            {
                return Localizer.GetStringFromResources("RideStatusCancelledWithItemsOnHands");
            }
        }
        public static string RideStatusCancelledWithPayment
        {
            get
            {
                return Localizer.GetStringFromResources("RideStatusCancelledWithPayment");
            }
        }
        public static string RideStatusClaimCreated
        {
            get
            {
                return Localizer.GetStringFromResources("RideStatusClaimCreated");
            }
        }
        public static string RideStatusClaimDraft
        {
            get
            {
                return Localizer.GetStringFromResources("RideStatusClaimDraft");
            }
        }
        public static string RideStatusClaimWaiting
        {
            get
            {
                return Localizer.GetStringFromResources("RideStatusClaimWaiting");
            }
        }
        public static string RideStatusDelivered
        {
            get
            {
                return Localizer.GetStringFromResources("RideStatusDelivered");
            }
        }
        public static string RideStatusError
        {
            get
            {
                return Localizer.GetStringFromResources("RideStatusError");
            }
        }
        public static string RideStatusEstimating
        {
            get
            {
                return Localizer.GetStringFromResources("RideStatusEstimating");
            }
        }
        public static string RideStatusEstimatingFailed
        {
            get
            {
                return Localizer.GetStringFromResources("RideStatusEstimatingFailed");
            }
        }
        public static string RideStatusFailed
        {
            get
            {
                return Localizer.GetStringFromResources("RideStatusFailed");
            }
        }
        public static string RideStatusPayWaiting
        {
            get
            {
                return Localizer.GetStringFromResources("RideStatusPayWaiting");
            }
        }
        public static string RideStatusPerformerFound
        {
            get
            {
                return Localizer.GetStringFromResources("RideStatusPerformerFound");
            }
        }
        public static string RideStatusPerformerLookup
        {
            get
            {
                return Localizer.GetStringFromResources("RideStatusPerformerLookup");
            }
        }
        public static string RideStatusPerformerNotFound
        {
            get
            {
                return Localizer.GetStringFromResources("RideStatusPerformerNotFound");
            }
        }
        public static string RideStatusPickupArrived
        {
            get
            {
                return Localizer.GetStringFromResources("RideStatusPickupArrived");
            }
        }
        public static string RideStatusPickuped
        {
            get
            {
                return Localizer.GetStringFromResources("RideStatusPickuped");
            }
        }
        public static string RideStatusProblemCommentFormat
        {
            get
            {
                return Localizer.GetStringFromResources("RideStatusProblemCommentFormat");
            }
        }
        public static string RideStatusReadyForApproval
        {
            get
            {
                return Localizer.GetStringFromResources("RideStatusReadyForApproval");
            }
        }
        public static string RideStatusReturned
        {
            get
            {
                return Localizer.GetStringFromResources("RideStatusReturned");
            }
        }
        public static string RideStatusReturning
        {
            get
            {
                return Localizer.GetStringFromResources("RideStatusReturning");
            }
        }
        public static string RideToBeCanceledAndRecreated
        {
            get
            {
                return Localizer.GetStringFromResources("RideToBeCanceledAndRecreated");
            }
        }
        public static string SaveDeliveryConfirmation
        {
            get
            {
                return Localizer.GetStringFromResources("SaveDeliveryConfirmation");
            }
        }
        public static string SaveDeliveryConfirmationWithPermission
        {
            get
            {
                return Localizer.GetStringFromResources("SaveDeliveryConfirmationWithPermission");
            }
        }
        public static string SaveOrFixInvalidDeliveryDataOnDeletePrintedOrderItemsPopupCaption
        {
            get
            {
                return Localizer.GetStringFromResources("SaveOrFixInvalidDeliveryDataOnDeletePrintedOrderItemsPopupCaption");
            }
        }
        public static string SendButtonCaption
        {
            get
            {
                return Localizer.GetStringFromResources("SendButtonCaption");
            }
        }
        public static string ShortAddressBuildingFormat
        {
            get
            {
                return Localizer.GetStringFromResources("ShortAddressBuildingFormat");
            }
        }
        public static string ShortAddressCityFormat
        {
            get
            {
                return Localizer.GetStringFromResources("ShortAddressCityFormat");
            }
        }
        public static string ShortAddressEntranceFormat
        {
            get
            {
                return Localizer.GetStringFromResources("ShortAddressEntranceFormat");
            }
        }
        public static string ShortAddressFlatFormat
        {
            get
            {
                return Localizer.GetStringFromResources("ShortAddressFlatFormat");
            }
        }
        public static string ShortAddressHouseFormat
        {
            get
            {
                return Localizer.GetStringFromResources("ShortAddressHouseFormat");
            }
        }
        public static string ShortAddressLine1Format
        {
            get
            {
                return Localizer.GetStringFromResources("ShortAddressLine1Format");
            }
        }
        public static string ShortAddressLine2Format
        {
            get
            {
                return Localizer.GetStringFromResources("ShortAddressLine2Format");
            }
        }
        public static string ShortAddressStreetFormat
        {
            get
            {
                return Localizer.GetStringFromResources("ShortAddressStreetFormat");
            }
        }
        public static string ShortAddressUaeStreetFormat
        {
            get
            {
                return Localizer.GetStringFromResources("ShortAddressUaeStreetFormat");
            }
        }
        public static string ShortUaeAddressDetailsFormat
        {
            get
            {
                return Localizer.GetStringFromResources("ShortUaeAddressDetailsFormat");
            }
        }
        public static string StartBanquet
        {
            get
            {
                return Localizer.GetStringFromResources("StartBanquet");
            }
        }
        public static string StatusClosed
        {
            get
            {
                return Localizer.GetStringFromResources("StatusClosed");
            }
        }
        public static string StatusNew
        {
            get
            {
                return Localizer.GetStringFromResources("StatusNew");
            }
        }
        public static string StringIsNotACorrectEmail
        {
            get
            {
                return Localizer.GetStringFromResources("StringIsNotACorrectEmail");
            }
        }
        public static string TableBanquetInfoFormat
        {
            get
            {
                return Localizer.GetStringFromResources("TableBanquetInfoFormat");
            }
        }
        public static string TableReserveInfoFormat
        {
            get
            {
                return Localizer.GetStringFromResources("TableReserveInfoFormat");
            }
        }
        public static string Time
        {
            get
            {
                return Localizer.GetStringFromResources("Time");
            }
        }
        public static string TimeIsComing
        {
            get
            {
                return Localizer.GetStringFromResources("TimeIsComing");
            }
        }
        public static string TimeToPrepareTable
        {
            get
            {
                return Localizer.GetStringFromResources("TimeToPrepareTable");
            }
        }
        public static string TooLongBanquetDurationTemplate
        {
            get
            {
                return Localizer.GetStringFromResources("TooLongBanquetDurationTemplate");
            }
        }
        public static string TooLongReserveDurationTemplate
        {
            get
            {
                return Localizer.GetStringFromResources("TooLongReserveDurationTemplate");
            }
        }
        public static string TooSmallBanquetDurationTemplate
        {
            get
            {
                return Localizer.GetStringFromResources("TooSmallBanquetDurationTemplate");
            }
        }
        public static string TooSmallReserveDurationTemplate
        {
            get
            {
                return Localizer.GetStringFromResources("TooSmallReserveDurationTemplate");
            }
        }
        public static string UnableToCancelBanquetStartMessage
        {
            get
            {
                return Localizer.GetStringFromResources("UnableToCancelBanquetStartMessage");
            }
        }
        public static string WaitButtonCaption
        {
            get
            {
                return Localizer.GetStringFromResources("WaitButtonCaption");
            }
        }
        public static string WarningMessageFormat
        {
            get
            {
                return Localizer.GetStringFromResources("WarningMessageFormat");
            }
        }
    }
}
