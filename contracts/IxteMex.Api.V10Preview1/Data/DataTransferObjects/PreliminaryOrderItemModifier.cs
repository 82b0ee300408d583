using System;
using IxteMex.Api.Data.Assortment;

namespace IxteMex.Api.Data.DataTransferObjects
{
    [Serializable]
    public class PreliminaryOrderItemModifier
    {
        public int Amount { get; set; }
        public bool IsChildModifier { get; set; }
        public IProduct Dish { get; set; }
    }
}
