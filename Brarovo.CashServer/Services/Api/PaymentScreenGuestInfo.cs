/*
 * Immutable per-guest entry for the payment screen: an optional guest id, the guest's result sum,
 * and e-invoice and processed flags, all stored as passed.
 */
using System;

namespace Brarovo.CashServer.Services.Api
{
    public sealed class PaymentScreenGuestInfo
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
