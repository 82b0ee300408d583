using System;
using IxteMex.Api.Data.Assortment;
using IxteMex.Api.Data.DataTransferObjects;

namespace IxteMex.Api.Data.Orders
{
    [Serializable]
    public class PastOrderItem
    {
        public bool IsMainDish { get; set; }
        public Guid Id { get; set; }
        public IProduct Product { get; set; }
        public decimal SumWithDiscounts { get; set; }
        public decimal Amount { get; set; }
        public IProductSize ProductSize { get; set; }
        public decimal PayableAmount { get; set; }
        public decimal VatSum { get; set; }
        public bool VatInPrice { get; set; }
        public decimal SumWithoutDiscounts { get; set; }
        public Guid? SourceEventId { get; set; }
        public decimal Price { get; set; }
        public FoodValue FoodValue { get; set; }
        public decimal VatRate { get; set; }
    }
}
