using System;
using System.Collections.Generic;
using IxteMex.Api.Data.Assortment;

namespace IxteMex.Api.Data.DataTransferObjects
{
    /// <summary>
    /// A pre-order line a plug-in builds for CreatePreliminaryOrder/ChangePreliminaryOrder: a dish, a
    /// quantity with up to three decimals, the size when the dish has a scale, and its modifiers.
    /// </summary>
    [Serializable]
    public sealed class PreliminaryOrderItemProduct
    {
        public IProduct Dish { get; set; }

        public decimal Amount { get; set; }

        public IProductSize ProductSize { get; set; }

        public List<PreliminaryOrderItemModifier> Modifiers { get; set; }
    }
}
