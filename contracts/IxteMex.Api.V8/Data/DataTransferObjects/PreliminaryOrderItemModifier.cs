using System;
using IxteMex.Api.Data.Assortment;

namespace IxteMex.Api.Data.DataTransferObjects
{
    /// <summary>
    /// A modifier of a preliminary order product a plug-in gives.
    /// </summary>
    [Serializable]
    public sealed class PreliminaryOrderItemModifier
    {
        public IProduct Dish { get; set; }

        public int Amount { get; set; }

        public bool IsChildModifier { get; set; }
    }
}
