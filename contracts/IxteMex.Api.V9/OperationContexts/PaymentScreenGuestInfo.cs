using System;

namespace IxteMex.Api.OperationContexts
{
    public class PaymentScreenGuestInfo
    {
        public PaymentScreenGuestInfo(Guid? guestId, decimal resultSum, bool isEInvoice, bool isProcessed)
        {
            GuestId = guestId;
            ResultSum = resultSum;
            IsEInvoice = isEInvoice;
            IsProcessed = isProcessed;
        }

        public Guid? GuestId { get; set; }

        public decimal ResultSum { get; set; }

        public bool IsEInvoice { get; set; }

        public bool IsProcessed { get; set; }
    }
}
