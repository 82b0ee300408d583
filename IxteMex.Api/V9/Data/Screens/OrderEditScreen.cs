extern alias IxteMexApiV9;
using System;
using IxteMexApiV9::IxteMex.Api.Data.Orders;
using IxteMexApiV9::IxteMex.Api.Data.Screens;

namespace IxteMex.Api.V9.Data.Screens
{
    /// <summary>Экран редактирования заказа with its order.</summary>
    [Serializable]
    internal sealed class OrderEditScreen : IScreenWithOrder
    {
        public IOrder Order { get; set; }
    }
}
