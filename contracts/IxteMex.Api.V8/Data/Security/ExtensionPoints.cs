namespace IxteMex.Api.Data.Security
{
    public enum ExtensionPoints
    {
        CreatingData,
        Default,
        None,
        NotificationEventHandler,
        OnOrderItemsMergingBeforeCommit,
        OperationCalls,
        OperatorsShiftManagementHandler,
        OrderCalculated,
        OrderClosing,
        OrderEditor,
        OrderMenuOperationsEventHandler,
        OrderServicingOperationsEventHandler,
        PopupRequestHandler,
        ProcessPayment,
        Timers,
        TransactionActionEventHandler,
        UIEvents,
        Undefined,
        Unknown,
    }
}
