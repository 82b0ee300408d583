using System;

namespace IxteMex.Api.UI
{
    [Serializable]
    public class VatInvoiceOrderItem
    {
        public Guid GuestId { get; set; }
        public decimal Amount { get; set; }
        public decimal PriceWithoutVat { get; set; }
        public decimal PriceWithVat { get; set; }
        public decimal SumWithoutVat { get; set; }
        public decimal SumWithVat { get; set; }
        public decimal FullSumWithVat { get; set; }
        public decimal DiscountSum { get; set; }
        public decimal IncreaseSum { get; set; }
        public string MeasuringUnitName { get; set; }
        public string Name { get; set; }
        public string Number { get; set; }
        public Guid? TaxCategoryId { get; set; }
    }
}
