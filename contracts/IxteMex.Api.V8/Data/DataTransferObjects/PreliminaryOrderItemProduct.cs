using System;
using System.Collections.Generic;
using IxteMex.Api.Data.Assortment;

namespace IxteMex.Api.Data.DataTransferObjects
{
    /// <summary>
    /// A product of a preliminary order a plug-in gives.
    /// </summary>
    [Serializable]
    public sealed class PreliminaryOrderItemProduct
    {
        public IProduct Dish { get; set; }

        public IProductSize ProductSize { get; set; }

        public decimal Amount { get; set; }

        public IReadOnlyList<PreliminaryOrderItemModifier> Modifiers { get; set; }
    }
}
