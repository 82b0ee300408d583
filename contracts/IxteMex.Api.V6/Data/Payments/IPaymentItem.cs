using System;
using IxteMex.Api.Data.Common;
using IxteMex.Api.Data.Organization;

namespace IxteMex.Api.Data.Payments
{
    /// <summary>
    /// IPaymentItem of plug-in API V6 (implemented by PaymentItem).
    /// </summary>
    public interface IPaymentItem : IEntity
    {
        decimal Sum { get; }
        decimal? MinSum { get; }
        decimal? MaxSum { get; }
        PaymentStatus Status { get; }
        object AdditionalData { get; }
        IPaymentType Type { get; }
        bool IsPreliminary { get; }
        bool IsExternal { get; }
        bool IsProcessedExternally { get; }
        bool IsPrepay { get; }
        IPointOfSale PointOfSale { get; }
    }
}
