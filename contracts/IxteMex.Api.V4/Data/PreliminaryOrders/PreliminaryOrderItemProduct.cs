using System;
using System.Collections.Generic;
using IxteMex.Api.V4.Data.Assortment;

namespace IxteMex.Api.V4.Data.PreliminaryOrders
{
    /// <summary>
    /// A pre-order line a plug-in builds for CreatePreliminaryOrder/ChangePreliminaryOrder: one dish,
    /// a decimal quantity and its modifiers.
    /// </summary>
    [Serializable]
    public sealed class PreliminaryOrderItemProduct : IPreliminaryOrderItemProduct
    {
        public PreliminaryOrderItemProduct()
        {
            Modifiers = new List<IPreliminaryOrderItemModifier>();
        }

        public IProduct Dish { get; set; }

        public decimal Amount { get; set; }

        public List<IPreliminaryOrderItemModifier> Modifiers { get; private set; }
    }
}
