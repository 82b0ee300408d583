using System;
using IxteMex.Api.Data.Assortment;

namespace IxteMex.Api.Data.Orders
{
    public class PastOrderItem
    {
        public bool IsMainDish { get; set; }

        public Guid Id { get; set; }

        public Guid SourceEventId { get; set; }

        public decimal Amount { get; set; }

        public decimal PayableAmount { get; set; }

        public decimal Price { get; set; }

        public object SumWithDiscounts { get; set; }

        public object SumWithoutDiscounts { get; set; }

        public IProduct Product { get; set; }

        public IProductSize ProductSize { get; set; }

        public FoodValue FoodValue { get; set; }

        public decimal VatInPrice { get; set; }

        public decimal VatRate { get; set; }

        public decimal VatSum { get; set; }
    }
}
