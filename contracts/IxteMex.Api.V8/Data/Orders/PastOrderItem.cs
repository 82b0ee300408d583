using System;
using IxteMex.Api.Data.Assortment;

namespace IxteMex.Api.Data.Orders
{
    /// <summary>
    /// An item of a past order a plug-in creates: a main dish or a modifier of the one before it.
    /// </summary>
    [Serializable]
    public sealed class PastOrderItem
    {
        public IProduct Product { get; set; }

        public IProductSize ProductSize { get; set; }

        public bool IsMainDish { get; set; }

        public decimal Amount { get; set; }

        public decimal Price { get; set; }

        public decimal SumWithoutDiscounts { get; set; }

        public decimal SumWithDiscounts { get; set; }
    }
}
