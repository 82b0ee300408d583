extern alias IxteMexApiV9;
using System;
using IxteMexApiV9::IxteMex.Api.Data.Orders;
using IxteMexApiV9::IxteMex.Api.Data.Screens;

namespace IxteMex.Api.V9.Data.Screens
{
    /// <summary>Экран закрытого заказа with its order.</summary>
    [Serializable]
    internal sealed class ClosedOrderScreen : IScreenWithOrder
    {
        public IOrder Order { get; set; }
    }
}
