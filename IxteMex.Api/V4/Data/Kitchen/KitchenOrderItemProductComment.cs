extern alias IxteMexApiV4;
using IxteMexApiV4::IxteMex.Api.V4;
using IxteMexApiV4::IxteMex.Api.V4.Data.Kitchen;
namespace IxteMex.Api.V4.Data.Kitchen
{
    using System;

    /// <summary>
    ///     Комментарий к продукту кухонного заказа.
    /// </summary>
    [Serializable]
    internal sealed class KitchenOrderItemProductComment : IKitchenOrderItemProductComment
    {

        public string Comment { get; set; }

        public bool Deleted { get; set; }
    }
}
