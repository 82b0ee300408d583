using System;
using System.Collections.Generic;
using IxteMex.Api.Data.Assortment;

namespace IxteMex.Api.Data.DataTransferObjects
{
    [Serializable]
    public class PreliminaryOrderItemProduct
    {
        public decimal Amount { get; set; }
        public IProduct Dish { get; set; }
        public IProductSize ProductSize { get; set; }
        public List<PreliminaryOrderItemModifier> Modifiers { get; set; }
    }
}
