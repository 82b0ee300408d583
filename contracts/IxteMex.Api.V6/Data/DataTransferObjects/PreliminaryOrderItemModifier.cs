using System;
using IxteMex.Api.Data.Assortment;

namespace IxteMex.Api.Data.DataTransferObjects
{
    /// <summary>
    /// A modifier of a pre-order line.
    /// </summary>
    [Serializable]
    public sealed class PreliminaryOrderItemModifier
    {
        public IProduct Dish { get; set; }

        public int Amount { get; set; }

        public bool IsChildModifier { get; set; }
    }
}
