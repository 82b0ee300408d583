extern alias IxteMexApiV7;
using System;
using IxteMexApiV7::IxteMex.Api.Data.Orders;
using IxteMexApiV7::IxteMex.Api.Data.Screens;

namespace IxteMex.Api.V7.Data.Screens
{
    /// <summary>Экран редактирования заказа with its order.</summary>
    [Serializable]
    internal sealed class OrderEditScreen : IScreenWithOrder
    {
        public IOrder Order { get; set; }
    }
}
