extern alias IxteMexApiV8;
using System.Collections.Generic;

using Brarovo.CashServer.Services;
using IxteMex.Api.Exceptions;
using IxteMexApiV8::IxteMex.Api.Exceptions;


namespace IxteMex.Api.V8.Extensions
{
    /// <exclude />
    internal static class RemotePaymentStateExtensions
    {
        /// <summary>
        /// The dictionary indexer throws KeyNotFoundException for any state that has no entry, so
        /// adding a value to RemotePaymentState without adding it to the table below makes this
        /// conversion fail at run time for that state.
        /// </summary>
        public static PaymentActionFailedExceptionReason ToPaymentActionFailedExceptionReason(this RemotePaymentState state)
        {
            return RemotePaymentStateToPaymentActionFailedExceptionReason[state];
        }

        /// <summary>
        /// Each server state maps to the reason of the same name, so the conversion keeps the
        /// meaning of the failure one for one. The trailing numbers mark each entry in sequence;
        /// the sequence skips 20, 29 and 53, and no entry exists for those positions, so a state
        /// there would fail the lookup above. Keys must stay unique, since a duplicate key makes
        /// the static initializer throw and the whole class becomes unusable. When a new remote
        /// payment failure is added on the server side, add a matching reason to the API enum and a
        /// line here in the same style, keeping the table complete for every state that can reach
        /// this method.
        /// </summary>
        private static readonly Dictionary<RemotePaymentState, Api.Exceptions.PaymentActionFailedExceptionReason> RemotePaymentStateToPaymentActionFailedExceptionReason = new Dictionary<RemotePaymentState, Api.Exceptions.PaymentActionFailedExceptionReason>
            {
                { RemotePaymentState.ClientImpossible, Api.Exceptions.PaymentActionFailedExceptionReason.ClientImpossible },//1
                { RemotePaymentState.PrintingX, Api.Exceptions.PaymentActionFailedExceptionReason.PrintingX },//2
                { RemotePaymentState.PrintingZ, Api.Exceptions.PaymentActionFailedExceptionReason.PrintingZ },//3
                { RemotePaymentState.ShiftIsClosed, Api.Exceptions.PaymentActionFailedExceptionReason.ShiftIsClosed },//4
                { RemotePaymentState.ShiftNotOpened, Api.Exceptions.PaymentActionFailedExceptionReason.ShiftNotOpened },//5
                { RemotePaymentState.ShiftIsAlreadyOpened, Api.Exceptions.PaymentActionFailedExceptionReason.ShiftIsAlreadyOpened },//6
                { RemotePaymentState.ChequeNotAvailable, Api.Exceptions.PaymentActionFailedExceptionReason.ChequeNotAvailable },//7
                { RemotePaymentState.NotEnoughReceipts, Api.Exceptions.PaymentActionFailedExceptionReason.NotEnoughReceipts },//8
                { RemotePaymentState.TooLongFrame, Api.Exceptions.PaymentActionFailedExceptionReason.TooLongFrame },//9
                { RemotePaymentState.NegativeResult, Api.Exceptions.PaymentActionFailedExceptionReason.NegativeResult },//10
                { RemotePaymentState.NotEnoughCurrency, Api.Exceptions.PaymentActionFailedExceptionReason.NotEnoughCurrency },//11
                { RemotePaymentState.RegisterOverflow, Api.Exceptions.PaymentActionFailedExceptionReason.RegisterOverflow },//12
                { RemotePaymentState.InputInHistory, Api.Exceptions.PaymentActionFailedExceptionReason.InputInHistory },//13
                { RemotePaymentState.AddrOutOfRange, Api.Exceptions.PaymentActionFailedExceptionReason.AddrOutOfRange },//14
                { RemotePaymentState.UnspecifiedError, Api.Exceptions.PaymentActionFailedExceptionReason.UnspecifiedError },//15
                { RemotePaymentState.InvalidIpAddress, Api.Exceptions.PaymentActionFailedExceptionReason.InvalidIpAddress },//16
                { RemotePaymentState.InvalidPort, Api.Exceptions.PaymentActionFailedExceptionReason.InvalidPort },//17
                { RemotePaymentState.TooLongFiscalProps, Api.Exceptions.PaymentActionFailedExceptionReason.TooLongFiscalProps },//18
                { RemotePaymentState.DateTimeIsNotSet, Api.Exceptions.PaymentActionFailedExceptionReason.DateTimeIsNotSet },//19
                { RemotePaymentState.BatchIsOutdated, Api.Exceptions.PaymentActionFailedExceptionReason.BatchIsOutdated },//21
                { RemotePaymentState.IntegrationNotConfigured, Api.Exceptions.PaymentActionFailedExceptionReason.IntegrationNotConfigured },//22
                { RemotePaymentState.OfdErrorSyncRequired, Api.Exceptions.PaymentActionFailedExceptionReason.OfdErrorSyncRequired },//23
                { RemotePaymentState.OfdErrorBreakSync, Api.Exceptions.PaymentActionFailedExceptionReason.OfdErrorBreakSync },//24
                { RemotePaymentState.FiscalizationOutOfStorageMemory, Api.Exceptions.PaymentActionFailedExceptionReason.FiscalizationOutOfStorageMemory },//25
                { RemotePaymentState.NotCustom, Api.Exceptions.PaymentActionFailedExceptionReason.NotCustom },//26
                { RemotePaymentState.PaymentReceiptMissing, Api.Exceptions.PaymentActionFailedExceptionReason.PaymentReceiptMissing },//27
                { RemotePaymentState.PaymentNegativeResult, Api.Exceptions.PaymentActionFailedExceptionReason.PaymentNegativeResult },//28
                { RemotePaymentState.OfdErrorEntireReceipt, Api.Exceptions.PaymentActionFailedExceptionReason.OfdErrorEntireReceipt },//30
                { RemotePaymentState.OfdErrorInvalidated, Api.Exceptions.PaymentActionFailedExceptionReason.OfdErrorInvalidated },//31
                { RemotePaymentState.NotConfigured, Api.Exceptions.PaymentActionFailedExceptionReason.NotConfigured },//32
                { RemotePaymentState.Failed, Api.Exceptions.PaymentActionFailedExceptionReason.Failed },//33
                { RemotePaymentState.NoConnection, Api.Exceptions.PaymentActionFailedExceptionReason.NoConnection },//34
                { RemotePaymentState.InvalidSignature, Api.Exceptions.PaymentActionFailedExceptionReason.InvalidSignature },//35
                { RemotePaymentState.InvalidKkm, Api.Exceptions.PaymentActionFailedExceptionReason.InvalidKkm },//36
                { RemotePaymentState.InvalidTerminalSerial, Api.Exceptions.PaymentActionFailedExceptionReason.InvalidTerminalSerial },//37
                { RemotePaymentState.BatchExpiredOn24Hours, Api.Exceptions.PaymentActionFailedExceptionReason.BatchExpiredOn24Hours },//38
                { RemotePaymentState.KkmNotAvailable, Api.Exceptions.PaymentActionFailedExceptionReason.KkmNotAvailable },//39
                { RemotePaymentState.KkmNotAvailableOnline, Api.Exceptions.PaymentActionFailedExceptionReason.KkmNotAvailableOnline },//40
                { RemotePaymentState.FiscalNumberExpired, Api.Exceptions.PaymentActionFailedExceptionReason.FiscalNumberExpired },//41
                { RemotePaymentState.TooManyDiscounts, Api.Exceptions.PaymentActionFailedExceptionReason.TooManyDiscounts },//42
                { RemotePaymentState.ShiftExpired, Api.Exceptions.PaymentActionFailedExceptionReason.ShiftExpired },//43
                { RemotePaymentState.TerminalNotContacted, Api.Exceptions.PaymentActionFailedExceptionReason.TerminalNotContacted },//44
                { RemotePaymentState.MerchantChequeLost, Api.Exceptions.PaymentActionFailedExceptionReason.MerchantChequeLost },//45
                { RemotePaymentState.ShiftHasExpiredStatement, Api.Exceptions.PaymentActionFailedExceptionReason.ShiftHasExpiredStatement },//46
                { RemotePaymentState.KkmFatalError, Api.Exceptions.PaymentActionFailedExceptionReason.KkmFatalError },//47
                { RemotePaymentState.RnmNotSynchronized, Api.Exceptions.PaymentActionFailedExceptionReason.RnmNotSynchronized },//48
                { RemotePaymentState.FpRegNotRemovedOnSend, Api.Exceptions.PaymentActionFailedExceptionReason.FpRegNotRemovedOnSend },//49
                { RemotePaymentState.FpRegNotRemovedOnRecv, Api.Exceptions.PaymentActionFailedExceptionReason.FpRegNotRemovedOnRecv },//50
                { RemotePaymentState.SendBlockRequiresRestart, Api.Exceptions.PaymentActionFailedExceptionReason.SendBlockRequiresRestart },//51
                { RemotePaymentState.KkmFiscalModuleFailed, Api.Exceptions.PaymentActionFailedExceptionReason.KkmFiscalModuleFailed },//52
                { RemotePaymentState.WrongSystemTime, Api.Exceptions.PaymentActionFailedExceptionReason.WrongSystemTime },//54
                { RemotePaymentState.ExceedMemoryCapacity, Api.Exceptions.PaymentActionFailedExceptionReason.ExceedMemoryCapacity },//55
                { RemotePaymentState.NoResponse, Api.Exceptions.PaymentActionFailedExceptionReason.NoResponse },//56
                { RemotePaymentState.SendNotReady, Api.Exceptions.PaymentActionFailedExceptionReason.SendNotReady },//57
                { RemotePaymentState.EmptyResponse, Api.Exceptions.PaymentActionFailedExceptionReason.EmptyResponse },//58
            };
    }
}
