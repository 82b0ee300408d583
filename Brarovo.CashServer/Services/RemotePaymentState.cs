namespace Brarovo.CashServer.Services
{
    /// <summary>
    /// Статус проведения дистанционного платежа
    /// </summary>
    public enum RemotePaymentState
    {
        /// <summary>
        /// Нет ошибок
        /// </summary>
        Ok = 0,
        /// <summary>
        /// Искомый заказ не найден.
        /// </summary>
        OrderNotFound,
        /// <summary>
        /// Не удалось заблокировать искомый заказ (открыт на другом кассовом месте и т. п.).
        /// </summary>
        CannotLockOrder,
        /// <summary>
        /// Искомый заказ не находится в статусе "Открыт".
        /// </summary>
        OrderStatusIsNotOpened,
        /// <summary>
        /// Банкетный заказ не поддерживается.
        /// </summary>
        BanquetOrderNotSupported,
        /// <summary>
        /// Искомый заказ на доставку не находится в статусе "Подтвержден".
        /// </summary>
        DeliveryOrderStatusIsUnconfirmed,
        /// <summary>
        /// В заказ на доставку добавлены позиции, платеж невозможен.
        /// </summary>
        DeliveryOrderHasPurchases,
        /// <summary>
        /// Заказ на доставку с авансом не может быть закрыт на другом кассовом месте.
        /// </summary>
        DeliveryOrderPrepayAndCloseOnDifferentTerminalNotSupported,
        /// <summary>
        /// Неверный тип платежа(в типе платежа отсутствуют данные для внесения наличных).
        /// </summary>
        PayInTypeIsIncorrect,
        /// <summary>
        /// Неверный тип платежа(в типе платежа отсутствуют данные для выдачи наличных).
        /// </summary>
        PayOutTypeIsIncorrect,
        /// <summary>
        /// Выдача денег по счету на пользователю завершилась неудачей.
        /// </summary>
        PayOutOnUserFailed,
        /// <summary>
        /// Не найдено торговое предприятие.
        /// </summary>
        CafeSessionNotFound,
        /// <summary>
        /// Не найдена касса.
        /// </summary>
        CashRegisterNotFound,
        /// <summary>
        /// Для покупок поддерживается только виртуальная касса.
        /// </summary>
        OnlyVirtualCashRegisterForPurchasesSupported,
        /// <summary>
        /// Сотрудник не найден.
        /// </summary>
        UserNotFound,
        /// <summary>
        /// Не открыта персональная смена сотрудника.
        /// </summary>
        UserPersonalSessionNotOpened,
        /// <summary>
        /// Для сотрудника отсутствуют права для проведения оплат.
        /// </summary>
        NoUserPermissionsToAcceptingPayments,
        /// <summary>
        /// Для сотрудника отсутствуют права для оплаты чека официантом.
        /// </summary>
        NoUserPermissionsToPayAsWaiter,
        /// <summary>
        /// Для сотрудника отсутствуют права для оплаты чужого чека.
        /// </summary>
        NoUserPermissionsToPayOthersOrder,
        /// <summary>
        /// Для сотрудника отсутствуют права для подтверждения начислений баллов.
        /// </summary>
        NoUserPermissionsToApprovePointsAccural,
        /// <summary>
        /// Для сотрудника отсутствуют права для печати предварительного фискального чека.
        /// </summary>
        NoUserPermissionsToPrintFiscalChequeBeforePayment,
        /// <summary>
        /// Денежный ящик сотрудника не найден.
        /// </summary>
        UserCashDrawerNotFound,
        /// <summary>
        /// Тип платежа не определен.
        /// </summary>
        PaymentTypeNotSpecified,
        /// <summary>
        /// Тип платежа не найден в конфигурации.
        /// </summary>
        PaymentTypeNotConfigured,
        /// <summary>
        /// Типы платежей не сочетаются.
        /// </summary>
        UncombinablePaymentTypes,
        /// <summary>
        /// Фискальные и нефискальные типы платежей не сочетаются.
        /// </summary>
        UncombinablePaymentTypesFiscalNonFiscal,
        /// <summary>
        /// Не найден автоматический тип платежа.
        /// </summary>
        AutomaticPaymentTypeNotFound,
        /// <summary>
        /// Проведение непроведенных непроводимых платежей дистанционно не поддерживается.
        /// </summary>
        NotProcessedNotSilentPaymentsNotSupported,
        /// <summary>
        /// Применение платежей к чеку завершилось неудачей.
        /// </summary>
        PayOrderFailed,
        /// <summary>
        /// Применение предварительной печати фискального чека к чеку завершилось неудачей.
        /// </summary>
        PrintFiscalChequeBeforePaymentOrderFailed,
        /// <summary>
        /// Печать чека завершилась неудачей.
        /// </summary>
        CannotPrintOrder,
        /// <summary>
        /// Не удалось отредактировать стоп-лист.
        /// </summary>
        CannotEditStopList,
        /// <summary>
        /// Операция с чеком завершилась неудачей.
        /// </summary>
        OrderBillOperationFailed,
        /// <summary>
        /// Оплата отменена, а также все проведенные в рамках оплаты транзакции отменены.
        /// </summary>
        PaymentsProcessingCanceled,
        /// <summary>
        /// Во время оплаты произошла ошибка, а также все проведенные в рамках оплаты транзакции отменены.
        /// </summary>
        PaymentsProcessingFailed,
        /// <summary>
        /// Операция с начислениями/списаниями завершилась неудачей.
        /// </summary>
        BeforeDoChequeOperationFailed,
        /// <summary>
        /// Операция с чеком завершилась неудачей.
        /// </summary>
        ChequeTaskProcessorFailed,
        /// <summary>
        /// Операция с денежным ящиком завершилась неудачей.
        /// </summary>
        CashRegisterOperationFailed,
        /// <summary>
        /// Более одного платежа с внесением/выдачей наличных.
        /// </summary>
        MoreThanOnePaymentsWithChange,
        /// <summary>
        /// Сумма внесения/выдачи наличных равна сумме платежей с внесением/выдачей наличных.
        /// </summary>
        ChangeSumEqualToPaymentsWithChangeSum,
        /// <summary>
        /// Сумма внесения/выдачи наличных больше суммы платежей с внесением/выдачей наличных.
        /// </summary>
        ChangeSumGreaterThanPaymentsWithChangeSum,
        /// <summary>
        /// В чеке недостаточно денег.
        /// </summary>
        PaymentSumNotEnough,
        /// <summary>
        /// В чеке недостаточно денег для использования накоплений.
        /// </summary>
        PaymentSumNotIntegral,
        /// <summary>
        /// В чеке слишком много денег.
        /// </summary>
        PaymentSumTooLarge,
        /// <summary>
        /// Недостаточно денег в денежном ящике.
        /// </summary>
        CashNotEnough,
        /// <summary>
        /// Закройте и распечатайте чек перед проведением платежа.
        /// </summary>
        BillOrderBeforePayment,
        /// <summary>
        /// Не произведено разделение заказа перед проведением платежа.
        /// </summary>
        SplitOrderBeforePayment,
        /// <summary>
        /// Есть места приготовления без складов.
        /// </summary>
        CookingPlacesWithEmptyStores,
        /// <summary>
        /// В заказе есть товары с повременной оплатой.
        /// </summary>
        TimePayProductsInOrder,
        /// <summary>
        /// Нет интеграции с сервисом отправки смс с фискальными документами.
        /// </summary>
        ChequeSmsSendingNotSupported,
        /// <summary>
        /// Нет интеграции с сервисом отправки эл. почты с фискальными документами.
        /// </summary>
        ChequeEmailSendingNotSupported,
        /// <summary>
        /// Место расчетов в чеке не поддерживается.
        /// </summary>
        ChequeSettlementPlaceNotSupported,
        /// <summary>
        /// Одно или несколько торговых предприятий закрыты.
        /// </summary>
        SomeOfCafeSessionsIsClosed,
        /// <summary>
        /// Одна или несколько позиций в заказе уже сторнированы.
        /// </summary>
        SomeOrderItemsAlreadyReturned,
        /// <summary>
        /// Сторнирование заказа завершилась неудачей.
        /// </summary>
        StornoOrderFailed,
        /// <summary>
        /// Нет интеграции с сервисом сторнирования.
        /// </summary>
        StornoNotSupported,
        /// <summary>
        /// Закрытие/сторнирование доступно только для заказов в закрытых торговых предприятиях.
        /// </summary>
        OrderStatusIsNotClosed,
        /// <summary>
        /// Не поддерживается закрытие и сторнирование заказа на разных кассовых местах
        /// </summary>
        OrderCloseAndStornoOnDifferentTerminalNotSupported,
        /// <summary>
        /// Искомый заказ на доставку находится в статусе "Отменен".
        /// </summary>
        DeliveryOrderStatusIsCanceled,
        NotConfigured,
        // More than one cash register fits the order and none was to be taken by default (the
        // order service's payment); appended, its number after the existing ones.
        CashRegistersAmbiguity,
        // States the V10 plug-in API's storno reports (015 V10) that no member above means; numbered after the existing ones.
        DeliveryIsClosed,
        SubsidiaryOrderOnDistributedHall,
        SubsidiaryDeliveryOnDistributedHall,
        PaymentTypeNotFound,
        UnsupportedPaymentProcessor,
        NextOrderNumberNotReceived,
        // States the V9 plug-in API's payment failure reasons name (015 V9) that no member above means; numbered after the existing ones.
        Error,
        NotFound,
        CantWrite,
        IncorrectRequest,
        NotImpementedYet,
        CanceledByUser,
        CanceledByCashier,
        EmployeeNotFound,
        EmployeeNotFoundByCardNumber,
        IncorrectPinCode,
        NotEnoughRights,
        NotEnoughMoney,
        CreditCardReadingError,
        PinVerificatedSuccessfully,
        ReaderNotAvaliable,
        PrintCheckFailed,
        CheckAlreadyPrinted,
        EmployeeAlreadyExists,
        LicenseOver,
        OrderCanceledByDriver,
        OrderCommitedByDriver,
        ExportingFiles,
        PersonNotFoundByRFID,
        IncorrectPinCodeReCharge,
        UnkonwnError,
        EmployeeNotActive,
        NothingToPrint,
        Pending,
        PluginNotCompatibleServer,
        PluginNotCompatible,
        PaymentDeviceNotAvailable,
        IncorrectPinCodeSneaky,
        PaymentFailed,
        ActivationRequired,
        PaymentNotFound,
        PaymentFailedWithoutRollback,
        RegisteredNotByCurrentUser,
        RefundRequired,
        AccessDenied,
        Canceled,
        Failed,
        CardBlocked,
        CardExpired,
        CardNotFound,
        InvalidAmount,
        LimitExceeded,
        Timeout,
        ConnectionError,
        ServiceUnavailable,
        TransactionNotFound,
        DuplicateTransaction,
        PaymentRejected,
        OperationNotSupported,
        AuthorizationFailed,
        InvalidCurrency,
        PartialPaymentNotAllowed,
        // The fiscal register's failure states the V8 plug-in API's payment failure reasons name (015 V8) that no member above means; numbered after the existing ones.
        ClientImpossible = 123,
        PrintingX = 124,
        PrintingZ = 125,
        ShiftIsClosed = 126,
        ShiftNotOpened = 127,
        ShiftIsAlreadyOpened = 128,
        ChequeNotAvailable = 129,
        NotEnoughReceipts = 130,
        TooLongFrame = 131,
        NegativeResult = 132,
        NotEnoughCurrency = 133,
        RegisterOverflow = 134,
        InputInHistory = 135,
        AddrOutOfRange = 136,
        UnspecifiedError = 137,
        InvalidIpAddress = 138,
        InvalidPort = 139,
        TooLongFiscalProps = 140,
        DateTimeIsNotSet = 141,
        BatchIsOutdated = 142,
        IntegrationNotConfigured = 143,
        OfdErrorSyncRequired = 144,
        OfdErrorBreakSync = 145,
        FiscalizationOutOfStorageMemory = 146,
        NotCustom = 147,
        PaymentReceiptMissing = 148,
        PaymentNegativeResult = 149,
        OfdErrorEntireReceipt = 150,
        OfdErrorInvalidated = 151,
        InvalidSignature = 152,
        InvalidKkm = 153,
        InvalidTerminalSerial = 154,
        BatchExpiredOn24Hours = 155,
        KkmNotAvailable = 156,
        KkmNotAvailableOnline = 157,
        FiscalNumberExpired = 158,
        TooManyDiscounts = 159,
        ShiftExpired = 160,
        TerminalNotContacted = 161,
        MerchantChequeLost = 162,
        ShiftHasExpiredStatement = 163,
        KkmFatalError = 164,
        RnmNotSynchronized = 165,
        FpRegNotRemovedOnSend = 166,
        FpRegNotRemovedOnRecv = 167,
        SendBlockRequiresRestart = 168,
        KkmFiscalModuleFailed = 169,
        WrongSystemTime = 170,
        ExceedMemoryCapacity = 171,
        NoResponse = 172,
        SendNotReady = 173,
        EmptyResponse = 174,
        // The payment system's failure states API V10Preview2's payment failure reasons name (015 V10Preview2 Extensions/RemotePaymentStateExtensions) that no member above means.
        ActIsOpened = 175,
        ActIsClosed = 176,
        ServerError = 177,
        MappingNotFound = 178,
        PaySystemOffline = 179,
        DriverError = 180,
        PrintPhotoLoop = 181,
        PrintReceiptLoop = 182,
        BadTransData = 183,
        TerminalUnreachable = 184,
        UserSessionIsNull = 185,
        TerminalLockError = 186,
        NullReceiptInVpos = 187,
        NullCheckInVpos = 188,
        ReceiptNumberMismatch = 189,
        InvalidPaymentForOrderSum = 190,
        InvalidPaymentForOrderClosed = 191,
        InvalidPaymentForOrderDeleted = 192,
        InvalidPaymentForOrderPrepayment = 193,
        UnsupportedModeDynamicQrCodeUnsupported = 194,
        UnsupportedModeRefundNotSupported = 195,
        UnsupportedModeSubscriptionsNotSupported = 196,
        InvalidPaymentForOrderRefusedOrderReturn = 197,
        InvalidPaymentForOrderPreregistered = 198,
        InvalidPaymentForOrderUnvalid = 199,
        NotCalculatedOrder = 200,
        NotEnoughOrderData = 201,
        InvalidFiscalServiceResponse = 202,
        UnexpectedErrorFromTerminal = 203,
        InvalidTransactionId = 204,
        AnotherOrder = 205,
        NullRequestResponse = 206,
        ErrorResponseToRequest = 207,
        UnexpectedStateUnanticipatedError = 208,
        InvalidReceiptNumber = 209,
        NotOpen = 210,
        InvalidOrderType = 211
    }
}
