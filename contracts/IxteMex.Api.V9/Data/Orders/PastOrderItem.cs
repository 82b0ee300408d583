using System;
using IxteMex.Api.Data.Assortment;

namespace IxteMex.Api.Data.Orders
{
    public class PastOrderItem
    {
        public Guid Id { get; set; }

        public Guid? SourceEventId { get; set; }

        public decimal Amount { get; set; }

        public decimal PayableAmount { get; set; }

        public bool IsMainDish { get; set; }

        public decimal Price { get; set; }

        public decimal SumWithDiscounts { get; set; }

        public decimal SumWithoutDiscounts { get; set; }

        public IProduct Product { get; set; }

        public IProductSize ProductSize { get; set; }

        public FoodValue FoodValue { get; set; }

        public bool VatInPrice { get; set; }

        public decimal VatRate { get; set; }

        public decimal VatSum { get; set; }
    }
}
