namespace IxteMex.Localization.Resources
{
    public class TableViewsLocalResources
    {
        private static readonly Brarovo.Framework.Localization.Localizer Localizer = Brarovo.Framework.Localization.Localizer.Create("TableViewsLocalResources.resx", "IxteMex.Localization.Resources.TableViewsLocalResources", System.Reflection.Assembly.GetExecutingAssembly());
        public static string AutomaticDiscountAndMarkupAdditionWarning
        {
            get
            {
                return Localizer.GetStringFromResources("AutomaticDiscountAndMarkupAdditionWarning");
            }
        }
        public static string BanquetAt
        {
            get
            {
                return Localizer.GetStringFromResources("BanquetAt");
            }
        }
        public static string BanquetTomorrowAt
        {
            get
            {
                return Localizer.GetStringFromResources("BanquetTomorrowAt");
            }
        }
        public static string BanquetYesterdayAt
        {
            get
            {
                return Localizer.GetStringFromResources("BanquetYesterdayAt");
            }
        }
        public static string BothOrdersAreBanquetsError
        {
            get
            {
                return Localizer.GetStringFromResources("BothOrdersAreBanquetsError");
            }
        }
        public static string BothOrdersDiscountAndMarkupInfoLostWarning
        {
            get
            {
                return Localizer.GetStringFromResources("BothOrdersDiscountAndMarkupInfoLostWarning");
            }
        }
        public static string BothOrdersOnSameTableDiscountAndMarkupInfoLostWarning
        {
            get
            {
                return Localizer.GetStringFromResources("BothOrdersOnSameTableDiscountAndMarkupInfoLostWarning");
            }
        }
        public static string CancelCause
        {
            get
            {
                return Localizer.GetStringFromResources("CancelCause");
            }
        }
        public static string CannotMergeOrdersMaxGuestCountExceedFormat
        {
            get
            {
                return Localizer.GetStringFromResources("CannotMergeOrdersMaxGuestCountExceedFormat");
            }
        }
        public static string CantCreateOrderForWaiterWithClosedPersonalSessionMessageTemplate
        {
            get
            {
                return Localizer.GetStringFromResources("CantCreateOrderForWaiterWithClosedPersonalSessionMessageTemplate");
            }
        }
        public static string CantMergeFiscalizedBeforePaymentOrdersWarningPattern
        {
            get
            {
                return Localizer.GetStringFromResources("CantMergeFiscalizedBeforePaymentOrdersWarningPattern");
            }
        }
        public static string CantMergeOrdersInBillStateWarningPattern
        {
            get
            {
                return Localizer.GetStringFromResources("CantMergeOrdersInBillStateWarningPattern");
            }
        }
        public static string CantMoveOrderToWaiterWithClosedPersonalSessionMessageTemplate
        {
            get
            {
                return Localizer.GetStringFromResources("CantMoveOrderToWaiterWithClosedPersonalSessionMessageTemplate");
            }
        }
        public static string CarryOverTableMessageBoxTitle
        {
            get
            {
                return Localizer.GetStringFromResources("CarryOverTableMessageBoxTitle");
            }
        }
        public static string ChangeReserveOrderToMergeFormat
        {
            get
            {
                return Localizer.GetStringFromResources("ChangeReserveOrderToMergeFormat");
            }
        }
        public static string ConfirmDeleteOrderMessage
        {
            get
            {
                return Localizer.GetStringFromResources("ConfirmDeleteOrderMessage");
            }
        }
        public static string ConfirmDeleteOrderMessagePattern
        {
            get
            {
                return Localizer.GetStringFromResources("ConfirmDeleteOrderMessagePattern");
            }
        }
        public static string ConfirmDeleteOrderTitle
        {
            get
            {
                return Localizer.GetStringFromResources("ConfirmDeleteOrderTitle");
            }
        }
        public static string ConfirmMergeOrderTitle
        {
            get
            {
                return Localizer.GetStringFromResources("ConfirmMergeOrderTitle");
            }
        }
        public static string CookingLateForDish
        {
            get
            {
                return Localizer.GetStringFromResources("CookingLateForDish");
            }
        }
        public static string DeleteOrderWithNewPayments
        {
            get
            {
                return Localizer.GetStringFromResources("DeleteOrderWithNewPayments");
            }
        }
        public static string DeleteOrderWithPrepayConfirm
        {
            get
            {
                return Localizer.GetStringFromResources("DeleteOrderWithPrepayConfirm");
            }
        }
        public static string DiscountAndMarkupInfoLostWarning
        {
            get
            {
                return Localizer.GetStringFromResources("DiscountAndMarkupInfoLostWarning");
            }
        }
        public static string ElapsedDaysAndHoursTemplate
        {
            get
            {
                return Localizer.GetStringFromResources("ElapsedDaysAndHoursTemplate");
            }
        }
        public static string ElapsedDaysAndHoursWithWhitespaceTemplate
        {
            get
            {
                return Localizer.GetStringFromResources("ElapsedDaysAndHoursWithWhitespaceTemplate");
            }
        }
        public static string ElapsedHoursAndMinutesTemplate
        {
            get
            {
                return Localizer.GetStringFromResources("ElapsedHoursAndMinutesTemplate");
            }
        }
        public static string ElapsedHoursAndMinutesWithWhitespaceTemplate
        {
            get
            {
                return Localizer.GetStringFromResources("ElapsedHoursAndMinutesWithWhitespaceTemplate");
            }
        }
        public static string ElapsedMinutesTemplate
        {
            get
            {
                return Localizer.GetStringFromResources("ElapsedMinutesTemplate");
            }
        }
        public static string ElapsedMinutesWithWhitespaceTemplate
        {
            get
            {
                return Localizer.GetStringFromResources("ElapsedMinutesWithWhitespaceTemplate");
            }
        }
        public static string FlyersAmountViewTitle
        {
            get
            {
                return Localizer.GetStringFromResources("FlyersAmountViewTitle");
            }
        }
        public static string MaxFlyersAmountViolationMessageTemplate
        {
            get
            {
                return Localizer.GetStringFromResources("MaxFlyersAmountViolationMessageTemplate");
            }
        }
        public static string NotAllowedToAccessOwersTables
        {
            get
            {
                return Localizer.GetStringFromResources("NotAllowedToAccessOwersTables");
            }
        }
        public static string OrderIsPayingOnWaiterProgress
        {
            get
            {
                return Localizer.GetStringFromResources("OrderIsPayingOnWaiterProgress");
            }
        }
        public static string OrderPayOnWaiterEnoughProcessedSum
        {
            get
            {
                return Localizer.GetStringFromResources("OrderPayOnWaiterEnoughProcessedSum");
            }
        }
        public static string OrderPayOnWaiterProcessedSumOverflow
        {
            get
            {
                return Localizer.GetStringFromResources("OrderPayOnWaiterProcessedSumOverflow");
            }
        }
        public static string OrderPayOnWaiterProductsForPurchase
        {
            get
            {
                return Localizer.GetStringFromResources("OrderPayOnWaiterProductsForPurchase");
            }
        }
        public static string PayOnWaiterOrder
        {
            get
            {
                return Localizer.GetStringFromResources("PayOnWaiterOrder");
            }
        }
        public static string PayToCustomerFormat
        {
            get
            {
                return Localizer.GetStringFromResources("PayToCustomerFormat");
            }
        }
        public static string RemovalType
        {
            get
            {
                return Localizer.GetStringFromResources("RemovalType");
            }
        }
        public static string RemovalTypePleaseSpecifyComment
        {
            get
            {
                return Localizer.GetStringFromResources("RemovalTypePleaseSpecifyComment");
            }
        }
        public static string ReserveAt
        {
            get
            {
                return Localizer.GetStringFromResources("ReserveAt");
            }
        }
        public static string ReserveTomorrowAt
        {
            get
            {
                return Localizer.GetStringFromResources("ReserveTomorrowAt");
            }
        }
        public static string ReserveYesterdayAt
        {
            get
            {
                return Localizer.GetStringFromResources("ReserveYesterdayAt");
            }
        }
        public static string ServingLateForDish
        {
            get
            {
                return Localizer.GetStringFromResources("ServingLateForDish");
            }
        }
        public static string SumPerGuestAlreadyIs
        {
            get
            {
                return Localizer.GetStringFromResources("SumPerGuestAlreadyIs");
            }
        }
        public static string TimeOrderInPrechequeAlreadyIs
        {
            get
            {
                return Localizer.GetStringFromResources("TimeOrderInPrechequeAlreadyIs");
            }
        }
        public static string TimeOrderIsOpenAlreadyIs
        {
            get
            {
                return Localizer.GetStringFromResources("TimeOrderIsOpenAlreadyIs");
            }
        }
        public static string TimeWaiterNotAttendedTableAlreadyIs
        {
            get
            {
                return Localizer.GetStringFromResources("TimeWaiterNotAttendedTableAlreadyIs");
            }
        }
        public static string UnableToCreateOrderOnDeletedSection
        {
            get
            {
                return Localizer.GetStringFromResources("UnableToCreateOrderOnDeletedSection");
            }
        }
        public static string UnableToCreateOrderOnDeletedTable
        {
            get
            {
                return Localizer.GetStringFromResources("UnableToCreateOrderOnDeletedTable");
            }
        }
        public static string UnableToDeleteOrderWithPrepay
        {
            get
            {
                return Localizer.GetStringFromResources("UnableToDeleteOrderWithPrepay");
            }
        }
        public static string UnableToDeleteOrderWithProcessedPayment
        {
            get
            {
                return Localizer.GetStringFromResources("UnableToDeleteOrderWithProcessedPayment");
            }
        }
        public static string UnableToMergeOrderWithDonation
        {
            get
            {
                return Localizer.GetStringFromResources("UnableToMergeOrderWithDonation");
            }
        }
        public static string UnableToMergeOrderWithPrepay
        {
            get
            {
                return Localizer.GetStringFromResources("UnableToMergeOrderWithPrepay");
            }
        }
        public static string UnableToMergeOrderWithSplitCombo
        {
            get
            {
                return Localizer.GetStringFromResources("UnableToMergeOrderWithSplitCombo");
            }
        }
        public static string UnableToMergeOrdersWithStartedTimePayServices
        {
            get
            {
                return Localizer.GetStringFromResources("UnableToMergeOrdersWithStartedTimePayServices");
            }
        }
        public static string UnableToMergeReserveOrders
        {
            get
            {
                return Localizer.GetStringFromResources("UnableToMergeReserveOrders");
            }
        }
    }
}
