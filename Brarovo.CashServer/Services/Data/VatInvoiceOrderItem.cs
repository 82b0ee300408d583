/*
 * Immutable line of a VAT invoice holding name, guest, number, amount, unit name, prices and sums
 * with and without VAT, discount and increase sums, and tax category. Every value is set once by
 * the constructor and exposed through get-only properties. Nothing is computed here, and the code
 * does not check that the supplied figures agree with each other.
 */
using System;

namespace Brarovo.CashServer.Services.Data
{
    public sealed class VatInvoiceOrderItem
    {
        public string Name { get; }

        public Guid GuestId { get; }

        public string Number { get; }

        public decimal Amount { get; }

        public string MeasuringUnitName { get; }

        public decimal PriceWithoutVat { get; }

        public decimal PriceWithVat { get; }

        public decimal DiscountSum { get; }

        public decimal IncreaseSum { get; }

        public decimal SumWithoutVat { get; }

        public decimal SumWithVat { get; }

        public decimal FullSumWithVat { get; }

        public ITaxCategory TaxCategory { get; }

        /// <summary>
        /// The parameter order differs from the property order: discountSum and increaseSum come
        /// after fullSumWithVat, so callers must pass them in that position.
        /// </summary>
        public VatInvoiceOrderItem(string name, Guid guestId, string number, decimal amount, string measuringUnitName,
                                   decimal priceWithoutVat, decimal priceWithVat, decimal sumWithoutVat, decimal sumWithVat, decimal fullSumWithVat,
                                   decimal discountSum, decimal increaseSum, ITaxCategory taxCategory)
        {
            // Only name and measuringUnitName are checked for null. Number and taxCategory are
            // stored as passed, null included.
            if (name == null)
                throw new ArgumentNullException("name");
            if (measuringUnitName == null)
                throw new ArgumentNullException("measuringUnitName");

            Name = name;
            GuestId = guestId;
            Number = number;
            Amount = amount;
            MeasuringUnitName = measuringUnitName;
            PriceWithoutVat = priceWithoutVat;
            PriceWithVat = priceWithVat;
            SumWithoutVat = sumWithoutVat;
            SumWithVat = sumWithVat;
            FullSumWithVat = fullSumWithVat;
            DiscountSum = discountSum;
            IncreaseSum = increaseSum;
            TaxCategory = taxCategory;
        }
    }
}
