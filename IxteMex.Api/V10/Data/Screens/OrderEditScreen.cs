using System;
using IxteMex.Api.Data.Orders;
using IxteMex.Api.Data.Screens;

namespace IxteMex.Api.V10.Data.Screens
{
    /// <summary>Экран редактирования заказа with its order.</summary>
    [Serializable]
    internal sealed class OrderEditScreen : IScreenWithOrder
    {
        public IOrder Order { get; set; }
    }
}
