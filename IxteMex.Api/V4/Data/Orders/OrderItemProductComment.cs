extern alias IxteMexApiV4;
using IxteMexApiV4::IxteMex.Api.V4;
using IxteMexApiV4::IxteMex.Api.V4.Data.Orders;
namespace IxteMex.Api.V4.Data.Orders
{
    using System;

    /// <summary>
    ///     Комментарий к продукту заказа.
    /// </summary>
    [Serializable]
    internal sealed class OrderItemProductComment : IOrderItemProductComment
    {

        public string Comment { get; set; }

        public bool Deleted { get; set; }
    }
}
