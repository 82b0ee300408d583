using System;
using IxteMex.Api.Data.Orders;

namespace IxteMex.Api.Data.Screens
{
    /// <summary>
    /// The order edit screen, with the order being edited.
    /// </summary>
    [Serializable]
    public sealed class OrderEditScreen : IScreen
    {
        public IOrder Order { get; set; }
    }
}
