/*
 * Immutable pair of a barcode string and a decimal amount; a null barcode is rejected, but any
 * amount is accepted, including zero or negative.
 */
using System;

namespace Brarovo.CashServer.Services.Data
{
    public sealed class BarcodeWithProductAmount
    {
        public BarcodeWithProductAmount(string barcode, decimal amount)
        {
            if (barcode == null)
                throw new ArgumentNullException("barcode");
            Barcode = barcode;
            Amount = amount;
        }

        public string Barcode { get; }

        public decimal Amount { get; }        
    }
}
