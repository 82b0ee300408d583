using System;

namespace IxteMex.Api.OperationContexts
{
    [Serializable]
    public class PaymentScreenGuestInfo
    {
        public PaymentScreenGuestInfo(Guid? guestId, decimal resultSum, bool isEInvoice, bool isProcessed)
        {
            GuestId = guestId;
            ResultSum = resultSum;
            IsEInvoice = isEInvoice;
            IsProcessed = isProcessed;
        }

        public Guid? GuestId { get; }
        public decimal ResultSum { get; }
        public bool IsEInvoice { get; }
        public bool IsProcessed { get; }
    }
}
