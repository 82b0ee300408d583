extern alias IxteMexApiV8;
using System;
using IxteMexApiV8::IxteMex.Api.Data.Orders;
using IxteMexApiV8::IxteMex.Api.Data.Screens;

namespace IxteMex.Api.V8.Data.Screens
{
    /// <summary>Экран редактирования заказа with its order.</summary>
    [Serializable]
    internal sealed class OrderEditScreen : IScreenWithOrder
    {
        public IOrder Order { get; set; }
    }
}
