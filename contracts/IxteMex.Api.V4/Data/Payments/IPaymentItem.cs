using System;
using IxteMex.Api.V4.Data.Common;
using IxteMex.Api.V4.Data.Orders;

namespace IxteMex.Api.V4.Data.Payments
{
    /// <summary>
    /// IPaymentItem of plug-in API V4 (implemented by PaymentItem).
    /// </summary>
    public interface IPaymentItem : IEntity
    {
        Decimal Sum { get; }
        Nullable<Decimal> MinSum { get; }
        Nullable<Decimal> MaxSum { get; }
        PaymentStatus Status { get; }
        Object AdditionalData { get; }
        IPaymentType Type { get; }
        Boolean IsPreliminary { get; }
        Boolean IsExternal { get; }
        Boolean IsProcessedExternally { get; }
        Boolean IsPrepay { get; }
        IOrder Order { get; }
    }
}
