using System;
using IxteMex.Api.Data.Orders;

namespace IxteMex.Api.Data.Screens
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
