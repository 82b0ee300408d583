using System;

namespace IxteMex.Api.OperationContexts
{
    /// <summary>
    /// One guest's share on a split payment screen: the sum, whether it goes on an e-invoice and whether it is paid.
    /// </summary>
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

        public Guid? GuestId { get; set; }

        public decimal ResultSum { get; set; }

        public bool IsEInvoice { get; set; }

        public bool IsProcessed { get; set; }
    }
}
