extern alias IxteMexApiV10Preview1;
using System;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Orders;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Screens;

namespace IxteMex.Api.V10Preview1.Data.Screens
{
    /// <summary>Экран закрытого заказа with its order.</summary>
    [Serializable]
    internal sealed class ClosedOrderScreen : IScreenWithOrder
    {
        public IOrder Order { get; set; }
    }
}
