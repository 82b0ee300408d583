using System;
using System.Collections.Generic;
using IxteMex.Api.Data.Payments;

namespace IxteMex.Api.OperationContexts
{
    /// <summary>
    /// The payment screen as it stands after a change: the order, its payments and how the bill is
    /// split between guests.
    /// </summary>
    public interface IPaymentScreenUpdatedContext
    {
        Guid OrderId { get; }

        IReadOnlyList<IPaymentItem> Payments { get; }

        PaymentSplitMode PaymentSplitMode { get; }

        IReadOnlyCollection<PaymentScreenGuestInfo> PaymentSplitGuestInfos { get; }

        Guid? PaymentSplitSelectedGuestId { get; }
    }
}
