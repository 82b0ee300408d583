using System;
using IxteMex.Api.V4.Data.Orders;

namespace IxteMex.Api.V4.Data.Screens
{
    /// <summary>
    /// The payment screen, with the order being paid.
    /// </summary>
    [Serializable]
    public sealed class OrderPayScreen : IScreen
    {
        public IOrder Order { get; set; }
    }
}
