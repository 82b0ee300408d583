/*
 * Collapses the server's detailed payment item statuses into four API payment statuses through one
 * switch: several in-flight states become InProgress, and Voiding and Voided both become Voided.
 */
extern alias IxteMexApiV8;
namespace IxteMex.Api.V8.Extensions
{
    internal static class PaymentItemStatusExtensions
    {
        public static IxteMexApiV8::IxteMex.Api.Data.Orders.PaymentStatus ToApiPaymentStatus(this Brarovo.Data.PaymentItemStatus status)
        {
            switch (status)
            {
                case Brarovo.Data.PaymentItemStatus.Initial:
                case Brarovo.Data.PaymentItemStatus.Processed:
                case Brarovo.Data.PaymentItemStatus.Commiting:
                case Brarovo.Data.PaymentItemStatus.DoubtfulCommitWaiting:
                    return IxteMexApiV8::IxteMex.Api.Data.Orders.PaymentStatus.InProgress;
                case Brarovo.Data.PaymentItemStatus.Committed:
                // CommitingStage1 is reported as Committed, not as InProgress.
                case Brarovo.Data.PaymentItemStatus.CommitingStage1:
                    return IxteMexApiV8::IxteMex.Api.Data.Orders.PaymentStatus.Committed;
                case Brarovo.Data.PaymentItemStatus.Voiding:
                case Brarovo.Data.PaymentItemStatus.Voided:
                    return IxteMexApiV8::IxteMex.Api.Data.Orders.PaymentStatus.Voided;
                case Brarovo.Data.PaymentItemStatus.VoidingWaitingCardOperation:
                    return IxteMexApiV8::IxteMex.Api.Data.Orders.PaymentStatus.VoidingWaitingCardOperation;
                default:
                    // Any other status value throws ArgumentOutOfRangeException, with the value's
                    // name as the message.
                    throw new System.ArgumentOutOfRangeException(nameof(status), status.ToString());
            }
        }
    }
}
