extern alias IxteMexApiV10;
using System;
using IxteMexApiV10::IxteMex.Api.Data.Orders;
using IxteMexApiV10::IxteMex.Api.Data.Screens;

namespace IxteMex.Api.V10Preview2.Data.Screens
{
    /// <summary>Экран закрытого заказа with its order.</summary>
    [Serializable]
    internal sealed class ClosedOrderScreen : IScreenWithOrder
    {
        public IOrder Order { get; set; }
    }
}
