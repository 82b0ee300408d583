/*
 * Bit flags naming the host points a plugin can hook; each member takes its own bit from 0 to 32,
 * so values combine with bitwise OR.
 */
using System;

namespace IxteMex.Api
{
    [Flags]
    internal enum ExtensionPoints : ulong
    {
        /// <summary>
        /// HasFlag(None) is true for any value, so test for "no points" by comparing with None.
        /// </summary>
        None = 0,
        NavigatingToPaymentScreen = 1ul << 0,
        AddedPaymentItem = 1ul << 1,
        EditPreliminaryPaymentItem = 1ul << 2,
        ServiceChequePrinted = 1ul << 3,
        ProcessPayment = 1ul << 4,
        OrderEditor = 1ul << 5,
        BeforeOrderBill = 1ul << 6,
        BeforeDoCheque = 1ul << 7,
        PaymentScreen = 1ul << 8,
        BeforeServiceCheque = 1ul << 9,
        DeletingPaymentItem = 1ul << 10,
        DoCheque = 1ul << 11,
        BeforeProceedOrderPayment = 1ul << 12,
        AfterDoCheque = 1ul << 13,
        DeliveryOrderEditScreen = 1ul << 14,
        AfterDoFfd11CorrectionOnPaymentOrder = 1ul << 15,
        BeforeOrderBillWithOrderId = 1ul << 16,
        ChildOrderCreated = 1ul << 17,
        OnOrderClosing = 1ul << 18,
        OnOrderDeleting = 1ul << 19,
        Background = 1ul << 20,
        ConstructorInvoke = 1ul << 21,
        CookReadyItemsEventHandler = 1ul << 22,
        UserInteractionAllowed = 1ul << 23,
        // Points V8 (015 V8) names; appended at the next free bits.
        TransactionActionEventHandler = 1ul << 24,
        OrderMenuOperationsEventHandler = 1ul << 25,
        OrderServicingOperationsEventHandler = 1ul << 26,
        OperatorsShiftManagementHandler = 1ul << 27,
        PopupRequestHandler = 1ul << 28,
        NotificationEventHandler = 1ul << 29,
        OnOrderItemsMergingBeforeCommit = 1ul << 30,
        ContinuousOperation = 1ul << 31,
        /// <summary>
        /// Bit 32 lies beyond a 32-bit range, which is why the enum is backed by ulong; the next
        /// point would take bit 33.
        /// </summary>
        TransactionDependent = 1ul << 32
    }
}
