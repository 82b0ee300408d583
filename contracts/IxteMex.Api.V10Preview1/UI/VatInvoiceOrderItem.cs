using System;

namespace IxteMex.Api.UI
{
    [Serializable]
    public class VatInvoiceOrderItem
    {
        public Guid GuestId { get; set; }
        public decimal Amount { get; set; }
        public int PriceWithoutVat { get; set; }
        public int PriceWithVat { get; set; }
        public int SumWithoutVat { get; set; }
        public int SumWithVat { get; set; }
        public decimal FullSumWithVat { get; set; }
        public int DiscountSum { get; set; }
        public int IncreaseSum { get; set; }
        public string MeasuringUnitName { get; set; }
        public string Name { get; set; }
        public string Number { get; set; }
        public Guid TaxCategoryId { get; set; }
    }
}
