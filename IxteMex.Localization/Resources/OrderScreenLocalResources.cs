namespace IxteMex.Localization.Resources
{
    public class OrderScreenLocalResources
    {
        private static readonly Brarovo.Framework.Localization.Localizer Localizer = Brarovo.Framework.Localization.Localizer.Create("OrderScreenLocalResources.resx", "IxteMex.Localization.Resources.OrderScreenLocalResources", System.Reflection.Assembly.GetExecutingAssembly());
        public static string AddPrepayForOrderWithDetailedVatInvoice
        {
            get
            {
                return Localizer.GetStringFromResources("AddPrepayForOrderWithDetailedVatInvoice");
            }
        }
        public static string AddProductWithoutBarcode
        {
            get
            {
                return Localizer.GetStringFromResources("AddProductWithoutBarcode");
            }
        }
        public static string AmbiguousCard
        {
            get
            {
                return Localizer.GetStringFromResources("AmbiguousCard");
            }
        }
        public static string AmountWithPriceFormat
        {
            get
            {
                return Localizer.GetStringFromResources("AmountWithPriceFormat");
            }
        }
        public static string BarcodeDishNumberWarning
        {
            get
            {
                return Localizer.GetStringFromResources("BarcodeDishNumberWarning");
            }
        }
        public static string BarcodeExceededMessageFormat
        {
            get
            {
                return Localizer.GetStringFromResources("BarcodeExceededMessageFormat");
            }
        }
        public static string BillPrintConfirmQuestion
        {
            get
            {
                return Localizer.GetStringFromResources("BillPrintConfirmQuestion");
            }
        }
        public static string CafeDeletionMethod
        {
            get
            {
                return Localizer.GetStringFromResources("CafeDeletionMethod");
            }
        }
        public static string CafeDeletionMethodWindowText
        {
            get
            {
                return Localizer.GetStringFromResources("CafeDeletionMethodWindowText");
            }
        }
        public static string CafeSessionClosedNeedOpenSessionQuestion
        {
            get
            {
                return Localizer.GetStringFromResources("CafeSessionClosedNeedOpenSessionQuestion");
            }
        }
        public static string CafeSessionClosedTitle
        {
            get
            {
                return Localizer.GetStringFromResources("CafeSessionClosedTitle");
            }
        }
        public static string CafeSessionClosedWarning
        {
            get
            {
                return Localizer.GetStringFromResources("CafeSessionClosedWarning");
            }
        }
        public static string CancelCauseChooseWindowTitle
        {
            get
            {
                return Localizer.GetStringFromResources("CancelCauseChooseWindowTitle");
            }
        }
        public static string CannotAddDiscountOrIncreaseBecauseItContainsInServiceFeeWhichIsAlreadyExistsInOrder
        {
            get
            {
                return Localizer.GetStringFromResources("CannotAddDiscountOrIncreaseBecauseItContainsInServiceFeeWhichIsAlreadyExistsInOrder");
            }
        }
        public static string CannotAddDiscountOrIncreaseBecauseItIsAlreadyExistsInOrder
        {
            get
            {
                return Localizer.GetStringFromResources("CannotAddDiscountOrIncreaseBecauseItIsAlreadyExistsInOrder");
            }
        }
        public static string CannotAddOrderItem
        {
            get
            {
                return Localizer.GetStringFromResources("CannotAddOrderItem");
            }
        }
        public static string CannotAddScaledProductWithoutCompatibleSizesMessageFormat
        {
            get
            {
                return Localizer.GetStringFromResources("CannotAddScaledProductWithoutCompatibleSizesMessageFormat");
            }
        }
        public static string CannotChangeAmoutPackaging
        {
            get
            {
                return Localizer.GetStringFromResources("CannotChangeAmoutPackaging");
            }
        }
        public static string CannotChangeProductSizeMessageFormat
        {
            get
            {
                return Localizer.GetStringFromResources("CannotChangeProductSizeMessageFormat");
            }
        }
        public static string CannotDeleteGuestWhenItHasDeletedOrderItem
        {
            get
            {
                return Localizer.GetStringFromResources("CannotDeleteGuestWhenItHasDeletedOrderItem");
            }
        }
        public static string CannotDeleteOrderWithWriteoffMultipleCashRegistersCafeSessionClosed
        {
            get
            {
                return Localizer.GetStringFromResources("CannotDeleteOrderWithWriteoffMultipleCashRegistersCafeSessionClosed");
            }
        }
        public static string CannotPayForAnEmptyOrder
        {
            get
            {
                return Localizer.GetStringFromResources("CannotPayForAnEmptyOrder");
            }
        }
        public static string CannotPrintPrechequeForEmptyOrder
        {
            get
            {
                return Localizer.GetStringFromResources("CannotPrintPrechequeForEmptyOrder");
            }
        }
        public static string CannotServeOrderItemWhileEditingThatOrder
        {
            get
            {
                return Localizer.GetStringFromResources("CannotServeOrderItemWhileEditingThatOrder");
            }
        }
        public static string CantAddProductWithRequiredInvalidModifierMessageTemplate
        {
            get
            {
                return Localizer.GetStringFromResources("CantAddProductWithRequiredInvalidModifierMessageTemplate");
            }
        }
        public static string CantDeleteItemsForPurchase
        {
            get
            {
                return Localizer.GetStringFromResources("CantDeleteItemsForPurchase");
            }
        }
        public static string CantMoveDishToCourse1
        {
            get
            {
                return Localizer.GetStringFromResources("CantMoveDishToCourse1");
            }
        }
        public static string CardRollToServeProductFormat
        {
            get
            {
                return Localizer.GetStringFromResources("CardRollToServeProductFormat");
            }
        }
        public static string CashPaymentInfoFormat
        {
            get
            {
                return Localizer.GetStringFromResources("CashPaymentInfoFormat");
            }
        }
        public static string CashWithCurrencyPaymentInfoFormat
        {
            get
            {
                return Localizer.GetStringFromResources("CashWithCurrencyPaymentInfoFormat");
            }
        }
        public static string ChangeProductAmount
        {
            get
            {
                return Localizer.GetStringFromResources("ChangeProductAmount");
            }
        }
        public static string ChooseContainerTitle
        {
            get
            {
                return Localizer.GetStringFromResources("ChooseContainerTitle");
            }
        }
        public static string ClearOrderCustomersOnEmpty
        {
            get
            {
                return Localizer.GetStringFromResources("ClearOrderCustomersOnEmpty");
            }
        }
        public static string ClearOrderCustomersOnExit
        {
            get
            {
                return Localizer.GetStringFromResources("ClearOrderCustomersOnExit");
            }
        }
        public static string ClearOrderCustomersOnLock
        {
            get
            {
                return Localizer.GetStringFromResources("ClearOrderCustomersOnLock");
            }
        }
        public static string ClearOrderCustomersOnPayment
        {
            get
            {
                return Localizer.GetStringFromResources("ClearOrderCustomersOnPayment");
            }
        }
        public static string ComponentsNamesFormat
        {
            get
            {
                return Localizer.GetStringFromResources("ComponentsNamesFormat");
            }
        }
        public static string ContainerGrossIsLessThanCurrentAmount
        {
            get
            {
                return Localizer.GetStringFromResources("ContainerGrossIsLessThanCurrentAmount");
            }
        }
        public static string ContainerWeightIsGreaterThanCurrentAmount
        {
            get
            {
                return Localizer.GetStringFromResources("ContainerWeightIsGreaterThanCurrentAmount");
            }
        }
        public static string CookingServeTimeFormat
        {
            get
            {
                return Localizer.GetStringFromResources("CookingServeTimeFormat");
            }
        }
        public static string CookingStartTimeFormat
        {
            get
            {
                return Localizer.GetStringFromResources("CookingStartTimeFormat");
            }
        }
        public static string CourseFormat
        {
            get
            {
                return Localizer.GetStringFromResources("CourseFormat");
            }
        }
        public static string CourseVip
        {
            get
            {
                return Localizer.GetStringFromResources("CourseVip");
            }
        }
        public static string DecreasePercentsLabel
        {
            get
            {
                return Localizer.GetStringFromResources("DecreasePercentsLabel");
            }
        }
        public static string DecreaseProductAmount
        {
            get
            {
                return Localizer.GetStringFromResources("DecreaseProductAmount");
            }
        }
        public static string DeleteOrderItem
        {
            get
            {
                return Localizer.GetStringFromResources("DeleteOrderItem");
            }
        }
        public static string DeleteOrderItems
        {
            get
            {
                return Localizer.GetStringFromResources("DeleteOrderItems");
            }
        }
        public static string DeleteProduct
        {
            get
            {
                return Localizer.GetStringFromResources("DeleteProduct");
            }
        }
        public static string DeleteProductWithoutBarcode
        {
            get
            {
                return Localizer.GetStringFromResources("DeleteProductWithoutBarcode");
            }
        }
        public static string DiscountFormatString
        {
            get
            {
                return Localizer.GetStringFromResources("DiscountFormatString");
            }
        }
        public static string DiscountName
        {
            get
            {
                return Localizer.GetStringFromResources("DiscountName");
            }
        }
        public static string DishInCookingStartedState
        {
            get
            {
                return Localizer.GetStringFromResources("DishInCookingStartedState");
            }
        }
        public static string DivideOrderItem
        {
            get
            {
                return Localizer.GetStringFromResources("DivideOrderItem");
            }
        }
        public static string DoMoveFliers
        {
            get
            {
                return Localizer.GetStringFromResources("DoMoveFliers");
            }
        }
        public static string DoNotWriteOffManyServicesCountFormatString
        {
            get
            {
                return Localizer.GetStringFromResources("DoNotWriteOffManyServicesCountFormatString");
            }
        }
        public static string DoNotWriteOffPluralServicesCountFormatString
        {
            get
            {
                return Localizer.GetStringFromResources("DoNotWriteOffPluralServicesCountFormatString");
            }
        }
        public static string DoNotWriteOffSingleServicesCountFormatString
        {
            get
            {
                return Localizer.GetStringFromResources("DoNotWriteOffSingleServicesCountFormatString");
            }
        }
        public static string ErrorKeyLockDevice
        {
            get
            {
                return Localizer.GetStringFromResources("ErrorKeyLockDevice");
            }
        }
        public static string ExecutingDeleteOperation
        {
            get
            {
                return Localizer.GetStringFromResources("ExecutingDeleteOperation");
            }
        }
        public static string ExitNoPrintRejected
        {
            get
            {
                return Localizer.GetStringFromResources("ExitNoPrintRejected");
            }
        }
        public static string ExternalNumber
        {
            get
            {
                return Localizer.GetStringFromResources("ExternalNumber");
            }
        }
        public static string FiscalizedBeforePaymentOrderContinueOperationSuggestion
        {
            get
            {
                return Localizer.GetStringFromResources("FiscalizedBeforePaymentOrderContinueOperationSuggestion");
            }
        }
        public static string Fliers
        {
            get
            {
                return Localizer.GetStringFromResources("Fliers");
            }
        }
        public static string FliersCountNotSelected
        {
            get
            {
                return Localizer.GetStringFromResources("FliersCountNotSelected");
            }
        }
        public static string GuestDeletionDialogueCaption
        {
            get
            {
                return Localizer.GetStringFromResources("GuestDeletionDialogueCaption");
            }
        }
        public static string GuestDeletionDialogueDelete
        {
            get
            {
                return Localizer.GetStringFromResources("GuestDeletionDialogueDelete");
            }
        }
        public static string GuestDeletionDialogueMove
        {
            get
            {
                return Localizer.GetStringFromResources("GuestDeletionDialogueMove");
            }
        }
        public static string GuestDeletionDialogueMoveOrDeleteText
        {
            get
            {
                return Localizer.GetStringFromResources("GuestDeletionDialogueMoveOrDeleteText");
            }
        }
        public static string GuestDeletionDialogueMoveText
        {
            get
            {
                return Localizer.GetStringFromResources("GuestDeletionDialogueMoveText");
            }
        }
        public static string GuestName
        {
            get
            {
                return Localizer.GetStringFromResources("GuestName");
            }
        }
        public static string GuestNumFormat
        {
            get
            {
                return Localizer.GetStringFromResources("GuestNumFormat");
            }
        }
        public static string GuestNumFormatRegex
        {
            get
            {
                return Localizer.GetStringFromResources("GuestNumFormatRegex");
            }
        }
        public static string IncompatiblePaymentType
        {
            get
            {
                return Localizer.GetStringFromResources("IncompatiblePaymentType");
            }
        }
        public static string IncreasePercentsLabel
        {
            get
            {
                return Localizer.GetStringFromResources("IncreasePercentsLabel");
            }
        }
        public static string IncreaseProductAmount
        {
            get
            {
                return Localizer.GetStringFromResources("IncreaseProductAmount");
            }
        }
        public static string InsufficientRights
        {
            get
            {
                return Localizer.GetStringFromResources("InsufficientRights");
            }
        }
        public static string InvalidContainerSelectedMessageCaption
        {
            get
            {
                return Localizer.GetStringFromResources("InvalidContainerSelectedMessageCaption");
            }
        }
        public static string InvalidProductWeight
        {
            get
            {
                return Localizer.GetStringFromResources("InvalidProductWeight");
            }
        }
        public static string IrrelevantClientCardErrorMessage
        {
            get
            {
                return Localizer.GetStringFromResources("IrrelevantClientCardErrorMessage");
            }
        }
        public static string ItemDeletionErrorPattern
        {
            get
            {
                return Localizer.GetStringFromResources("ItemDeletionErrorPattern");
            }
        }
        public static string ItemDeletionErrorServiceIsNotStopped
        {
            get
            {
                return Localizer.GetStringFromResources("ItemDeletionErrorServiceIsNotStopped");
            }
        }
        public static string ItemDeletionErrorServiceIsNotStoppedTitle
        {
            get
            {
                return Localizer.GetStringFromResources("ItemDeletionErrorServiceIsNotStoppedTitle");
            }
        }
        public static string KitchenChequeDeletionReasonFormat
        {
            get
            {
                return Localizer.GetStringFromResources("KitchenChequeDeletionReasonFormat");
            }
        }
        public static string KitchenProductSelected
        {
            get
            {
                return Localizer.GetStringFromResources("KitchenProductSelected");
            }
        }
        public static string MainCafeSessionClosedWarning
        {
            get
            {
                return Localizer.GetStringFromResources("MainCafeSessionClosedWarning");
            }
        }
        public static string MarkAlreadyRead
        {
            get
            {
                return Localizer.GetStringFromResources("MarkAlreadyRead");
            }
        }
        public static string MaxTimePayServiceTimeLimitMessage
        {
            get
            {
                return Localizer.GetStringFromResources("MaxTimePayServiceTimeLimitMessage");
            }
        }
        public static string MaximumQuantityExceededMessageFormat
        {
            get
            {
                return Localizer.GetStringFromResources("MaximumQuantityExceededMessageFormat");
            }
        }
        public static string MaximumQuantityExceededTitle
        {
            get
            {
                return Localizer.GetStringFromResources("MaximumQuantityExceededTitle");
            }
        }
        public static string MinimumQuantityExceededMessageFormat
        {
            get
            {
                return Localizer.GetStringFromResources("MinimumQuantityExceededMessageFormat");
            }
        }
        public static string MinimumQuantityExceededTitle
        {
            get
            {
                return Localizer.GetStringFromResources("MinimumQuantityExceededTitle");
            }
        }
        public static string ModifierAmountLimitViolatedErrorMessage
        {
            get
            {
                return Localizer.GetStringFromResources("ModifierAmountLimitViolatedErrorMessage");
            }
        }
        public static string ModifierForbiddenInComboErrorMessgae
        {
            get
            {
                return Localizer.GetStringFromResources("ModifierForbiddenInComboErrorMessgae");
            }
        }
        public static string ModifierTitle
        {
            get
            {
                return Localizer.GetStringFromResources("ModifierTitle");
            }
        }
        public static string ModifiersGroupAmountLimitViolatedErrorMessage
        {
            get
            {
                return Localizer.GetStringFromResources("ModifiersGroupAmountLimitViolatedErrorMessage");
            }
        }
        public static string NoAvailableProductsForComboGroupFormat
        {
            get
            {
                return Localizer.GetStringFromResources("NoAvailableProductsForComboGroupFormat");
            }
        }
        public static string NoProductWithBarcodeFormat
        {
            get
            {
                return Localizer.GetStringFromResources("NoProductWithBarcodeFormat");
            }
        }
        public static string NonCashPaymentInfoFormat
        {
            get
            {
                return Localizer.GetStringFromResources("NonCashPaymentInfoFormat");
            }
        }
        public static string NonDeletableModifier
        {
            get
            {
                return Localizer.GetStringFromResources("NonDeletableModifier");
            }
        }
        public static string OperationCanceledDueToConflictingChanges
        {
            get
            {
                return Localizer.GetStringFromResources("OperationCanceledDueToConflictingChanges");
            }
        }
        public static string OrderClosed
        {
            get
            {
                return Localizer.GetStringFromResources("OrderClosed");
            }
        }
        public static string OrderDeleteSuggestion
        {
            get
            {
                return Localizer.GetStringFromResources("OrderDeleteSuggestion");
            }
        }
        public static string OrderDeleteSuggestionTitle
        {
            get
            {
                return Localizer.GetStringFromResources("OrderDeleteSuggestionTitle");
            }
        }
        public static string OrderItemOpenPricePurchaseConflict
        {
            get
            {
                return Localizer.GetStringFromResources("OrderItemOpenPricePurchaseConflict");
            }
        }
        public static string OrderItemsOpenPricePurchaseConflict
        {
            get
            {
                return Localizer.GetStringFromResources("OrderItemsOpenPricePurchaseConflict");
            }
        }
        public static string OrderNumber
        {
            get
            {
                return Localizer.GetStringFromResources("OrderNumber");
            }
        }
        public static string OrderOpened
        {
            get
            {
                return Localizer.GetStringFromResources("OrderOpened");
            }
        }
        public static string OrderTypesNotDefinedMessage
        {
            get
            {
                return Localizer.GetStringFromResources("OrderTypesNotDefinedMessage");
            }
        }
        public static string PaymentSum
        {
            get
            {
                return Localizer.GetStringFromResources("PaymentSum");
            }
        }
        public static string Precheque
        {
            get
            {
                return Localizer.GetStringFromResources("Precheque");
            }
        }
        public static string Prepay
        {
            get
            {
                return Localizer.GetStringFromResources("Prepay");
            }
        }
        public static string PriceFormat
        {
            get
            {
                return Localizer.GetStringFromResources("PriceFormat");
            }
        }
        public static string PriceWithModifiersFormat
        {
            get
            {
                return Localizer.GetStringFromResources("PriceWithModifiersFormat");
            }
        }
        public static string PrintAllCourse
        {
            get
            {
                return Localizer.GetStringFromResources("PrintAllCourse");
            }
        }
        public static string PrintAllCourseOrSingleItemQuestion
        {
            get
            {
                return Localizer.GetStringFromResources("PrintAllCourseOrSingleItemQuestion");
            }
        }
        public static string PrintCurrentProduct
        {
            get
            {
                return Localizer.GetStringFromResources("PrintCurrentProduct");
            }
        }
        public static string PrintedProductSelected
        {
            get
            {
                return Localizer.GetStringFromResources("PrintedProductSelected");
            }
        }
        public static string ProductCourseChooserTitle
        {
            get
            {
                return Localizer.GetStringFromResources("ProductCourseChooserTitle");
            }
        }
        public static string ProductGuestChooserTitle
        {
            get
            {
                return Localizer.GetStringFromResources("ProductGuestChooserTitle");
            }
        }
        public static string ProductNameWithSizeFormat
        {
            get
            {
                return Localizer.GetStringFromResources("ProductNameWithSizeFormat");
            }
        }
        public static string ProductNotSelectedForComboGroupFormat
        {
            get
            {
                return Localizer.GetStringFromResources("ProductNotSelectedForComboGroupFormat");
            }
        }
        public static string ProductServed
        {
            get
            {
                return Localizer.GetStringFromResources("ProductServed");
            }
        }
        public static string ProductSizeChooserTitle
        {
            get
            {
                return Localizer.GetStringFromResources("ProductSizeChooserTitle");
            }
        }
        public static string ProductSizeMustBeSelected
        {
            get
            {
                return Localizer.GetStringFromResources("ProductSizeMustBeSelected");
            }
        }
        public static string ProductsIsNotIncludedInMenuErrorFormat
        {
            get
            {
                return Localizer.GetStringFromResources("ProductsIsNotIncludedInMenuErrorFormat");
            }
        }
        public static string ProductsIsNotIncludedInMenuWarningFormat
        {
            get
            {
                return Localizer.GetStringFromResources("ProductsIsNotIncludedInMenuWarningFormat");
            }
        }
        public static string QuantityViewTitle
        {
            get
            {
                return Localizer.GetStringFromResources("QuantityViewTitle");
            }
        }
        public static string QuickPayNotSufficientFunds
        {
            get
            {
                return Localizer.GetStringFromResources("QuickPayNotSufficientFunds");
            }
        }
        public static string QuickPaymentFailure
        {
            get
            {
                return Localizer.GetStringFromResources("QuickPaymentFailure");
            }
        }
        public static string RemotePrepayWarningFormat
        {
            get
            {
                return Localizer.GetStringFromResources("RemotePrepayWarningFormat");
            }
        }
        public static string RemovalTypeChooseInFastCancelWindowTitle
        {
            get
            {
                return Localizer.GetStringFromResources("RemovalTypeChooseInFastCancelWindowTitle");
            }
        }
        public static string RemovalTypeChooseWindowTitle
        {
            get
            {
                return Localizer.GetStringFromResources("RemovalTypeChooseWindowTitle");
            }
        }
        public static string ScanBarcode
        {
            get
            {
                return Localizer.GetStringFromResources("ScanBarcode");
            }
        }
        public static string ScanBarcodeToChangeAmountWithBarcode
        {
            get
            {
                return Localizer.GetStringFromResources("ScanBarcodeToChangeAmountWithBarcode");
            }
        }
        public static string ScanBarcodeToChangeAmountWithOrWithoutBarcode
        {
            get
            {
                return Localizer.GetStringFromResources("ScanBarcodeToChangeAmountWithOrWithoutBarcode");
            }
        }
        public static string SelectCompoundOrderItemComponentQuestion
        {
            get
            {
                return Localizer.GetStringFromResources("SelectCompoundOrderItemComponentQuestion");
            }
        }
        public static string SelectDeletionMethodWindowText
        {
            get
            {
                return Localizer.GetStringFromResources("SelectDeletionMethodWindowText");
            }
        }
        public static string SelectLeftCompoundOrderItemComponentAnswer
        {
            get
            {
                return Localizer.GetStringFromResources("SelectLeftCompoundOrderItemComponentAnswer");
            }
        }
        public static string SelectRightCompoundOrderItemComponentAnswer
        {
            get
            {
                return Localizer.GetStringFromResources("SelectRightCompoundOrderItemComponentAnswer");
            }
        }
        public static string SelectedPriceListDocumentName
        {
            get
            {
                return Localizer.GetStringFromResources("SelectedPriceListDocumentName");
            }
        }
        public static string SelectivelyAppliedDiscountTooltipFormat
        {
            get
            {
                return Localizer.GetStringFromResources("SelectivelyAppliedDiscountTooltipFormat");
            }
        }
        public static string ServicePrintAbortedProductsExcludedFromMenuFormat
        {
            get
            {
                return Localizer.GetStringFromResources("ServicePrintAbortedProductsExcludedFromMenuFormat");
            }
        }
        public static string ServicePrintAbortedProductsInStopList
        {
            get
            {
                return Localizer.GetStringFromResources("ServicePrintAbortedProductsInStopList");
            }
        }
        public static string ServicePrintAbortedRepeatedPrintIsNotPermitted
        {
            get
            {
                return Localizer.GetStringFromResources("ServicePrintAbortedRepeatedPrintIsNotPermitted");
            }
        }
        public static string ShouldSplitProductOnCourseChangeQuestionFormat
        {
            get
            {
                return Localizer.GetStringFromResources("ShouldSplitProductOnCourseChangeQuestionFormat");
            }
        }
        public static string ShouldSplitProductOnGuestChangeQuestionFormat
        {
            get
            {
                return Localizer.GetStringFromResources("ShouldSplitProductOnGuestChangeQuestionFormat");
            }
        }
        public static string ShouldSplitProductOnSizeChangeQuestionFormat
        {
            get
            {
                return Localizer.GetStringFromResources("ShouldSplitProductOnSizeChangeQuestionFormat");
            }
        }
        public static string SizeNotSelectedForComboGroupFormat
        {
            get
            {
                return Localizer.GetStringFromResources("SizeNotSelectedForComboGroupFormat");
            }
        }
        public static string Skip
        {
            get
            {
                return Localizer.GetStringFromResources("Skip");
            }
        }
        public static string StopTimePayProductForPaymentTitle
        {
            get
            {
                return Localizer.GetStringFromResources("StopTimePayProductForPaymentTitle");
            }
        }
        public static string StopTimePayProductFormat
        {
            get
            {
                return Localizer.GetStringFromResources("StopTimePayProductFormat");
            }
        }
        public static string TabName
        {
            get
            {
                return Localizer.GetStringFromResources("TabName");
            }
        }
        public static string TaxationSystem
        {
            get
            {
                return Localizer.GetStringFromResources("TaxationSystem");
            }
        }
        public static string TheMarkedProductLimitIsOverReached
        {
            get
            {
                return Localizer.GetStringFromResources("TheMarkedProductLimitIsOverReached");
            }
        }
        public static string TimeLimitFormat
        {
            get
            {
                return Localizer.GetStringFromResources("TimeLimitFormat");
            }
        }
        public static string TimePayServiceTimeLimitLessThanActualTimeMessageTemplate
        {
            get
            {
                return Localizer.GetStringFromResources("TimePayServiceTimeLimitLessThanActualTimeMessageTemplate");
            }
        }
        public static string TimePayServiceTimeLimitViewTitle
        {
            get
            {
                return Localizer.GetStringFromResources("TimePayServiceTimeLimitViewTitle");
            }
        }
        public static string TotalDiscount
        {
            get
            {
                return Localizer.GetStringFromResources("TotalDiscount");
            }
        }
        public static string TotalNds
        {
            get
            {
                return Localizer.GetStringFromResources("TotalNds");
            }
        }
        public static string TotalTaxes
        {
            get
            {
                return Localizer.GetStringFromResources("TotalTaxes");
            }
        }
        public static string UnitNameKilogramShort
        {
            get
            {
                return Localizer.GetStringFromResources("UnitNameKilogramShort");
            }
        }
        public static string UnknownCard
        {
            get
            {
                return Localizer.GetStringFromResources("UnknownCard");
            }
        }
        public static string UnspecifiedOrderTypeLabel
        {
            get
            {
                return Localizer.GetStringFromResources("UnspecifiedOrderTypeLabel");
            }
        }
        public static string UserDeletionMethod
        {
            get
            {
                return Localizer.GetStringFromResources("UserDeletionMethod");
            }
        }
        public static string UserDeletionMethodWindowText
        {
            get
            {
                return Localizer.GetStringFromResources("UserDeletionMethodWindowText");
            }
        }
        public static string VatInvoiceNumber
        {
            get
            {
                return Localizer.GetStringFromResources("VatInvoiceNumber");
            }
        }
        public static string Waiter
        {
            get
            {
                return Localizer.GetStringFromResources("Waiter");
            }
        }
        public static string WaiterDeletionMethod
        {
            get
            {
                return Localizer.GetStringFromResources("WaiterDeletionMethod");
            }
        }
        public static string WantToReturnCheque
        {
            get
            {
                return Localizer.GetStringFromResources("WantToReturnCheque");
            }
        }
        public static string WantToStornoInvoice
        {
            get
            {
                return Localizer.GetStringFromResources("WantToStornoInvoice");
            }
        }
        public static string WantToStornoInvoices
        {
            get
            {
                return Localizer.GetStringFromResources("WantToStornoInvoices");
            }
        }
        public static string WeightUpdateMessage
        {
            get
            {
                return Localizer.GetStringFromResources("WeightUpdateMessage");
            }
        }
        public static string WriteOffManyDishFormatString
        {
            get
            {
                return Localizer.GetStringFromResources("WriteOffManyDishFormatString");
            }
        }
        public static string WriteOffPluralDishFormatString
        {
            get
            {
                return Localizer.GetStringFromResources("WriteOffPluralDishFormatString");
            }
        }
        public static string WriteOffSingleDishFormatString
        {
            get
            {
                return Localizer.GetStringFromResources("WriteOffSingleDishFormatString");
            }
        }
        public static string WrongUserType
        {
            get
            {
                return Localizer.GetStringFromResources("WrongUserType");
            }
        }
    }
}
