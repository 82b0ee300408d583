using System;
using IxteMex.Api.V5.Data.Orders;

namespace IxteMex.Api.V5.Data.Screens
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
