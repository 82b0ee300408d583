extern alias IxteMexApiV8;
using System;
using IxteMexApiV8::IxteMex.Api.Data.Orders;
using IxteMexApiV8::IxteMex.Api.Data.Screens;

namespace IxteMex.Api.V8.Data.Screens
{
    /// <summary>Экран закрытого заказа with its order.</summary>
    [Serializable]
    internal sealed class ClosedOrderScreen : IScreenWithOrder
    {
        public IOrder Order { get; set; }
    }
}
