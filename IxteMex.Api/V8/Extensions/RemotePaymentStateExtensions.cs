/*
 * Turns a server remote payment failure state into the V8 API exception reason by looking it up in
 * a fixed static table. The table is filled once, while the type is initialized, and every call
 * only reads it. C# runs static field initializers before a static method of the type first runs,
 * so the lookup finds the table already filled even though it is declared below the method. The
 * IxteMexApiV8 alias makes the reason types resolve to the V8 API assembly.
 */
extern alias IxteMexApiV8;
using System.Collections.Generic;

using Brarovo.CashServer.Services;
using IxteMexApiV8::IxteMex.Api.Exceptions;


namespace IxteMex.Api.V8.Extensions
{
    /// <exclude />
    internal static class RemotePaymentStateExtensions
    {
        /// <summary>
        /// There is no fallback reason. Any state missing from the table fails here instead of
        /// being reported as a general reason such as UnspecifiedError or Failed.
        /// </summary>
        public static PaymentActionFailedExceptionReason ToPaymentActionFailedExceptionReason(this RemotePaymentState state)
        {
            // The Dictionary indexer throws KeyNotFoundException for a missing key, so an unmapped
            // state reaches the caller as that exception, not as a default enum value.
            return RemotePaymentStateToPaymentActionFailedExceptionReason[state];
        }

        /// <summary>
        /// Each server state maps to the reason of the same name (NoConnection's is the server's
        /// ConnectionError), so the conversion keeps the
        /// meaning of the failure one for one. The trailing numbers mark each entry in sequence;
        /// the sequence skips 20, 29 and 53, and no entry exists for those positions, so a state
        /// there would fail the lookup above. Keys must stay unique, since a duplicate key makes
        /// the static initializer throw and the whole class becomes unusable. When a new remote
        /// payment failure is added on the server side, add a matching reason to the API enum and a
        /// line here in the same style, keeping the table complete for every state that can reach
        /// this method.
        /// </summary>
        private static readonly Dictionary<RemotePaymentState, IxteMexApiV8::IxteMex.Api.Exceptions.PaymentActionFailedExceptionReason> RemotePaymentStateToPaymentActionFailedExceptionReason = new Dictionary<RemotePaymentState, IxteMexApiV8::IxteMex.Api.Exceptions.PaymentActionFailedExceptionReason>
            {
                { RemotePaymentState.ClientImpossible, IxteMexApiV8::IxteMex.Api.Exceptions.PaymentActionFailedExceptionReason.ClientImpossible },//1
                { RemotePaymentState.PrintingX, IxteMexApiV8::IxteMex.Api.Exceptions.PaymentActionFailedExceptionReason.PrintingX },//2
                { RemotePaymentState.PrintingZ, IxteMexApiV8::IxteMex.Api.Exceptions.PaymentActionFailedExceptionReason.PrintingZ },//3
                { RemotePaymentState.ShiftIsClosed, IxteMexApiV8::IxteMex.Api.Exceptions.PaymentActionFailedExceptionReason.ShiftIsClosed },//4
                { RemotePaymentState.ShiftNotOpened, IxteMexApiV8::IxteMex.Api.Exceptions.PaymentActionFailedExceptionReason.ShiftNotOpened },//5
                { RemotePaymentState.ShiftIsAlreadyOpened, IxteMexApiV8::IxteMex.Api.Exceptions.PaymentActionFailedExceptionReason.ShiftIsAlreadyOpened },//6
                { RemotePaymentState.ChequeNotAvailable, IxteMexApiV8::IxteMex.Api.Exceptions.PaymentActionFailedExceptionReason.ChequeNotAvailable },//7
                { RemotePaymentState.NotEnoughReceipts, IxteMexApiV8::IxteMex.Api.Exceptions.PaymentActionFailedExceptionReason.NotEnoughReceipts },//8
                { RemotePaymentState.TooLongFrame, IxteMexApiV8::IxteMex.Api.Exceptions.PaymentActionFailedExceptionReason.TooLongFrame },//9
                { RemotePaymentState.NegativeResult, IxteMexApiV8::IxteMex.Api.Exceptions.PaymentActionFailedExceptionReason.NegativeResult },//10
                { RemotePaymentState.NotEnoughCurrency, IxteMexApiV8::IxteMex.Api.Exceptions.PaymentActionFailedExceptionReason.NotEnoughCurrency },//11
                { RemotePaymentState.RegisterOverflow, IxteMexApiV8::IxteMex.Api.Exceptions.PaymentActionFailedExceptionReason.RegisterOverflow },//12
                { RemotePaymentState.InputInHistory, IxteMexApiV8::IxteMex.Api.Exceptions.PaymentActionFailedExceptionReason.InputInHistory },//13
                { RemotePaymentState.AddrOutOfRange, IxteMexApiV8::IxteMex.Api.Exceptions.PaymentActionFailedExceptionReason.AddrOutOfRange },//14
                { RemotePaymentState.UnspecifiedError, IxteMexApiV8::IxteMex.Api.Exceptions.PaymentActionFailedExceptionReason.UnspecifiedError },//15
                { RemotePaymentState.InvalidIpAddress, IxteMexApiV8::IxteMex.Api.Exceptions.PaymentActionFailedExceptionReason.InvalidIpAddress },//16
                { RemotePaymentState.InvalidPort, IxteMexApiV8::IxteMex.Api.Exceptions.PaymentActionFailedExceptionReason.InvalidPort },//17
                { RemotePaymentState.TooLongFiscalProps, IxteMexApiV8::IxteMex.Api.Exceptions.PaymentActionFailedExceptionReason.TooLongFiscalProps },//18
                { RemotePaymentState.DateTimeIsNotSet, IxteMexApiV8::IxteMex.Api.Exceptions.PaymentActionFailedExceptionReason.DateTimeIsNotSet },//19
                { RemotePaymentState.BatchIsOutdated, IxteMexApiV8::IxteMex.Api.Exceptions.PaymentActionFailedExceptionReason.BatchIsOutdated },//21
                { RemotePaymentState.IntegrationNotConfigured, IxteMexApiV8::IxteMex.Api.Exceptions.PaymentActionFailedExceptionReason.IntegrationNotConfigured },//22
                { RemotePaymentState.OfdErrorSyncRequired, IxteMexApiV8::IxteMex.Api.Exceptions.PaymentActionFailedExceptionReason.OfdErrorSyncRequired },//23
                { RemotePaymentState.OfdErrorBreakSync, IxteMexApiV8::IxteMex.Api.Exceptions.PaymentActionFailedExceptionReason.OfdErrorBreakSync },//24
                { RemotePaymentState.FiscalizationOutOfStorageMemory, IxteMexApiV8::IxteMex.Api.Exceptions.PaymentActionFailedExceptionReason.FiscalizationOutOfStorageMemory },//25
                { RemotePaymentState.NotCustom, IxteMexApiV8::IxteMex.Api.Exceptions.PaymentActionFailedExceptionReason.NotCustom },//26
                { RemotePaymentState.PaymentReceiptMissing, IxteMexApiV8::IxteMex.Api.Exceptions.PaymentActionFailedExceptionReason.PaymentReceiptMissing },//27
                { RemotePaymentState.PaymentNegativeResult, IxteMexApiV8::IxteMex.Api.Exceptions.PaymentActionFailedExceptionReason.PaymentNegativeResult },//28
                { RemotePaymentState.OfdErrorEntireReceipt, IxteMexApiV8::IxteMex.Api.Exceptions.PaymentActionFailedExceptionReason.OfdErrorEntireReceipt },//30
                { RemotePaymentState.OfdErrorInvalidated, IxteMexApiV8::IxteMex.Api.Exceptions.PaymentActionFailedExceptionReason.OfdErrorInvalidated },//31
                { RemotePaymentState.NotConfigured, IxteMexApiV8::IxteMex.Api.Exceptions.PaymentActionFailedExceptionReason.NotConfigured },//32
                { RemotePaymentState.Failed, IxteMexApiV8::IxteMex.Api.Exceptions.PaymentActionFailedExceptionReason.Failed },//33
                { RemotePaymentState.ConnectionError, IxteMexApiV8::IxteMex.Api.Exceptions.PaymentActionFailedExceptionReason.NoConnection },//34
                { RemotePaymentState.InvalidSignature, IxteMexApiV8::IxteMex.Api.Exceptions.PaymentActionFailedExceptionReason.InvalidSignature },//35
                { RemotePaymentState.InvalidKkm, IxteMexApiV8::IxteMex.Api.Exceptions.PaymentActionFailedExceptionReason.InvalidKkm },//36
                { RemotePaymentState.InvalidTerminalSerial, IxteMexApiV8::IxteMex.Api.Exceptions.PaymentActionFailedExceptionReason.InvalidTerminalSerial },//37
                { RemotePaymentState.BatchExpiredOn24Hours, IxteMexApiV8::IxteMex.Api.Exceptions.PaymentActionFailedExceptionReason.BatchExpiredOn24Hours },//38
                { RemotePaymentState.KkmNotAvailable, IxteMexApiV8::IxteMex.Api.Exceptions.PaymentActionFailedExceptionReason.KkmNotAvailable },//39
                { RemotePaymentState.KkmNotAvailableOnline, IxteMexApiV8::IxteMex.Api.Exceptions.PaymentActionFailedExceptionReason.KkmNotAvailableOnline },//40
                { RemotePaymentState.FiscalNumberExpired, IxteMexApiV8::IxteMex.Api.Exceptions.PaymentActionFailedExceptionReason.FiscalNumberExpired },//41
                { RemotePaymentState.TooManyDiscounts, IxteMexApiV8::IxteMex.Api.Exceptions.PaymentActionFailedExceptionReason.TooManyDiscounts },//42
                { RemotePaymentState.ShiftExpired, IxteMexApiV8::IxteMex.Api.Exceptions.PaymentActionFailedExceptionReason.ShiftExpired },//43
                { RemotePaymentState.TerminalNotContacted, IxteMexApiV8::IxteMex.Api.Exceptions.PaymentActionFailedExceptionReason.TerminalNotContacted },//44
                { RemotePaymentState.MerchantChequeLost, IxteMexApiV8::IxteMex.Api.Exceptions.PaymentActionFailedExceptionReason.MerchantChequeLost },//45
                { RemotePaymentState.ShiftHasExpiredStatement, IxteMexApiV8::IxteMex.Api.Exceptions.PaymentActionFailedExceptionReason.ShiftHasExpiredStatement },//46
                { RemotePaymentState.KkmFatalError, IxteMexApiV8::IxteMex.Api.Exceptions.PaymentActionFailedExceptionReason.KkmFatalError },//47
                { RemotePaymentState.RnmNotSynchronized, IxteMexApiV8::IxteMex.Api.Exceptions.PaymentActionFailedExceptionReason.RnmNotSynchronized },//48
                { RemotePaymentState.FpRegNotRemovedOnSend, IxteMexApiV8::IxteMex.Api.Exceptions.PaymentActionFailedExceptionReason.FpRegNotRemovedOnSend },//49
                { RemotePaymentState.FpRegNotRemovedOnRecv, IxteMexApiV8::IxteMex.Api.Exceptions.PaymentActionFailedExceptionReason.FpRegNotRemovedOnRecv },//50
                { RemotePaymentState.SendBlockRequiresRestart, IxteMexApiV8::IxteMex.Api.Exceptions.PaymentActionFailedExceptionReason.SendBlockRequiresRestart },//51
                { RemotePaymentState.KkmFiscalModuleFailed, IxteMexApiV8::IxteMex.Api.Exceptions.PaymentActionFailedExceptionReason.KkmFiscalModuleFailed },//52
                { RemotePaymentState.WrongSystemTime, IxteMexApiV8::IxteMex.Api.Exceptions.PaymentActionFailedExceptionReason.WrongSystemTime },//54
                { RemotePaymentState.ExceedMemoryCapacity, IxteMexApiV8::IxteMex.Api.Exceptions.PaymentActionFailedExceptionReason.ExceedMemoryCapacity },//55
                { RemotePaymentState.NoResponse, IxteMexApiV8::IxteMex.Api.Exceptions.PaymentActionFailedExceptionReason.NoResponse },//56
                { RemotePaymentState.SendNotReady, IxteMexApiV8::IxteMex.Api.Exceptions.PaymentActionFailedExceptionReason.SendNotReady },//57
                { RemotePaymentState.EmptyResponse, IxteMexApiV8::IxteMex.Api.Exceptions.PaymentActionFailedExceptionReason.EmptyResponse },//58
            };
    }
}
