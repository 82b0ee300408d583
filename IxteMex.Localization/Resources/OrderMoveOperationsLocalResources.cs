namespace IxteMex.Localization.Resources
{
    public class OrderMoveOperationsLocalResources
    {
        private static readonly Brarovo.Framework.Localization.Localizer Localizer = Brarovo.Framework.Localization.Localizer.Create("OrderMoveOperationsLocalResources.resx", "IxteMex.Localization.Resources.OrderMoveOperationsLocalResources", System.Reflection.Assembly.GetExecutingAssembly());
        public static string AllPositionsAreAtCurrentWaiterOrder
        {
            get
            {
                return Localizer.GetStringFromResources("AllPositionsAreAtCurrentWaiterOrder");
            }
        }
        public static string CannotMoveAllPositionsOfNotStartedBanquet
        {
            get
            {
                return Localizer.GetStringFromResources("CannotMoveAllPositionsOfNotStartedBanquet");
            }
        }
        public static string CannotMoveDishesToOrderMaxGuestCountExceedFormat
        {
            get
            {
                return Localizer.GetStringFromResources("CannotMoveDishesToOrderMaxGuestCountExceedFormat");
            }
        }
        public static string CannotMoveDishesToOrderWithNullWaiter
        {
            get
            {
                return Localizer.GetStringFromResources("CannotMoveDishesToOrderWithNullWaiter");
            }
        }
        public static string CannotMovePositionsToFullSumPrepaidOrder
        {
            get
            {
                return Localizer.GetStringFromResources("CannotMovePositionsToFullSumPrepaidOrder");
            }
        }
        public static string CannotMovePositionsToPrechequeOrder
        {
            get
            {
                return Localizer.GetStringFromResources("CannotMovePositionsToPrechequeOrder");
            }
        }
        public static string CannotMoveSplitCombo
        {
            get
            {
                return Localizer.GetStringFromResources("CannotMoveSplitCombo");
            }
        }
        public static string CannotMoveStartedTimePayServiceToOrderWithStartedTimePayService
        {
            get
            {
                return Localizer.GetStringFromResources("CannotMoveStartedTimePayServiceToOrderWithStartedTimePayService");
            }
        }
        public static string CannotMoveTimePayProductToTab
        {
            get
            {
                return Localizer.GetStringFromResources("CannotMoveTimePayProductToTab");
            }
        }
        public static string ChangeGuestCountInvalidGuestCountMessage
        {
            get
            {
                return Localizer.GetStringFromResources("ChangeGuestCountInvalidGuestCountMessage");
            }
        }
        public static string ChangeGuestCountTitle
        {
            get
            {
                return Localizer.GetStringFromResources("ChangeGuestCountTitle");
            }
        }
        public static string ChangeTableForOrderTitle
        {
            get
            {
                return Localizer.GetStringFromResources("ChangeTableForOrderTitle");
            }
        }
        public static string ClientCardBindingConflictMessageFormat
        {
            get
            {
                return Localizer.GetStringFromResources("ClientCardBindingConflictMessageFormat");
            }
        }
        public static string ClientCardBindingConflictMessageTitle
        {
            get
            {
                return Localizer.GetStringFromResources("ClientCardBindingConflictMessageTitle");
            }
        }
        public static string DiscountAndMarkupInfoLostConfirmationFormat
        {
            get
            {
                return Localizer.GetStringFromResources("DiscountAndMarkupInfoLostConfirmationFormat");
            }
        }
        public static string InvalidTableNumberMessage
        {
            get
            {
                return Localizer.GetStringFromResources("InvalidTableNumberMessage");
            }
        }
        public static string MoveOrderCancelBanquet
        {
            get
            {
                return Localizer.GetStringFromResources("MoveOrderCancelBanquet");
            }
        }
        public static string MoveOrderCancelReserve
        {
            get
            {
                return Localizer.GetStringFromResources("MoveOrderCancelReserve");
            }
        }
        public static string MoveOrderGuestCameReserve
        {
            get
            {
                return Localizer.GetStringFromResources("MoveOrderGuestCameReserve");
            }
        }
        public static string MoveOrderIgnoreBanquet
        {
            get
            {
                return Localizer.GetStringFromResources("MoveOrderIgnoreBanquet");
            }
        }
        public static string MoveOrderIgnoreReserve
        {
            get
            {
                return Localizer.GetStringFromResources("MoveOrderIgnoreReserve");
            }
        }
        public static string MoveOrderWithTimePayProductToTab
        {
            get
            {
                return Localizer.GetStringFromResources("MoveOrderWithTimePayProductToTab");
            }
        }
        public static string MoveToAnotherRestoranSectionFormat
        {
            get
            {
                return Localizer.GetStringFromResources("MoveToAnotherRestoranSectionFormat");
            }
        }
        public static string MoveToTheSameTableMessage
        {
            get
            {
                return Localizer.GetStringFromResources("MoveToTheSameTableMessage");
            }
        }
        public static string MovedOrderItemGuestNameFormat
        {
            get
            {
                return Localizer.GetStringFromResources("MovedOrderItemGuestNameFormat");
            }
        }
        public static string NoPositionSelectedPleaseSelectPositions
        {
            get
            {
                return Localizer.GetStringFromResources("NoPositionSelectedPleaseSelectPositions");
            }
        }
        public static string NotSingleTableNumberMessage
        {
            get
            {
                return Localizer.GetStringFromResources("NotSingleTableNumberMessage");
            }
        }
        public static string OrderItemsMoveOperationTitle
        {
            get
            {
                return Localizer.GetStringFromResources("OrderItemsMoveOperationTitle");
            }
        }
        public static string PositionsAreAtThisOrder
        {
            get
            {
                return Localizer.GetStringFromResources("PositionsAreAtThisOrder");
            }
        }
        public static string PositionsForPrintingStickersAreNotSelected
        {
            get
            {
                return Localizer.GetStringFromResources("PositionsForPrintingStickersAreNotSelected");
            }
        }
        public static string SplitOrderTitle
        {
            get
            {
                return Localizer.GetStringFromResources("SplitOrderTitle");
            }
        }
        public static string SplitOrderWithoutTableNumberAndWaiterChangeQuestion
        {
            get
            {
                return Localizer.GetStringFromResources("SplitOrderWithoutTableNumberAndWaiterChangeQuestion");
            }
        }
        public static string StickersForServicesNotPossibleToPrint
        {
            get
            {
                return Localizer.GetStringFromResources("StickersForServicesNotPossibleToPrint");
            }
        }
        public static string StickersForServicesWillNotBePrinted
        {
            get
            {
                return Localizer.GetStringFromResources("StickersForServicesWillNotBePrinted");
            }
        }
        public static string StopList
        {
            get
            {
                return Localizer.GetStringFromResources("StopList");
            }
        }
        public static string StopListEditNotAllowedMessage
        {
            get
            {
                return Localizer.GetStringFromResources("StopListEditNotAllowedMessage");
            }
        }
        public static string StopListMultipleSelectionContainsNoProductsMessage
        {
            get
            {
                return Localizer.GetStringFromResources("StopListMultipleSelectionContainsNoProductsMessage");
            }
        }
    }
}
