namespace Brarovo.CashServer.Services
{
    /// <summary>
    /// Numeric values are fixed; the four Cooking stages are consecutive, 2 to 5, between
    /// ReadyForCooking and CookingCompleted.
    /// </summary>
    public enum KitchenProductCookingStatus
    {
        Queued     = 0,
        ReadyForCooking  = 1,
        
        Cooking1   = 2,
        Cooking2   = 3,
        Cooking3   = 4,
        Cooking4   = 5,
        
        CookingCompleted = 6,
        Served     = 7,
        
        /// <summary>
        /// Cancelled has the highest value, so it cannot be treated as a step after Served.
        /// </summary>
        Cancelled  = 8,
        // Members the V10 plug-in API maps (015 V10); numbered after the existing ones (from 20, a choice).
        FREE = 20,
        PRINTED,
        COOKING,
        PACKED,
        BATCHED,
        BATCH,
        COOKED,
        Registered,
        InProcessing,
        Cooking,
        Ready,
        Paused,
        NotAvailable,
        Completed,
        // The states that API V8's cooking scenario converter names and no member above stands for.
        AwaitingGuestConfirmation = 9,
        OnTheWay = 10,
        // The states that API V9's cooking scenario converter names and no member above stands for.
        WAITING_COOKING = 34,
        COOKING_STARTED = 35,
        PACKAGING = 36,
        PACKAGING_COMPLETED = 37,
        READY_TO_SERVE = 38,
        // The states that API V7's cooking scenario converter names and no member above stands for.
        FINISHED = 39,
        FINISH_COMPLETED = 40,
        NEW = 41,
        UNKNOWN = 42,
        BLOCKED = 43,
        // The statuses API V10Preview2's cooking converter names that no member above means.
        PreServed = 44,
        Delivered = 45,
        Closed = 46,
        // The states that API V9's kitchen status list names and no member above stands for.
        Confirmed = 47,
        InProgress = 48,
        Returned = 49,
        // The states that API V10Preview1 names (its cooking status converter, OperationServiceInternal.KitchenOrders) and no member above stands for.
        ReadyAndCalled = 50,
        NoDelivered = 51,
        Printing = 52,
        // The states that API V8's kitchen status list names and no member above stands for.
        AmountCooking = 53,
        AmountCooked = 54,
        // The state API V10Preview2's kitchen status list names (OperationServiceInternal.KitchenOrders) and no member above stands for.
        WaitingForWaiter = 55
    }
}
