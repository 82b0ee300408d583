using System;
using IxteMex.Api.Data.Common;
using IxteMex.Api.Data.Orders;
using IxteMex.Api.Data.Organization;
using IxteMex.Api.Editors.Stubs;

namespace IxteMex.Api.Data.Payments
{
    public interface IPaymentItem : IEntity, IPaymentItemStub
    {
        decimal Sum { get; }
        decimal? MinSum { get; }
        decimal? MaxSum { get; }
        PaymentStatus Status { get; }
        object AdditionalData { get; }
        CurrencyInfo CurrencyInfo { get; }
        IPaymentType Type { get; }
        IDonationType DonationType { get; }
        bool IsPreliminary { get; }
        bool IsExternal { get; }
        bool IsFiscalizedExternally { get; }
        bool IsFiscalizedLocally { get; }
        bool IsProcessedExternally { get; }
        bool IsProcessedAsDiscount { get; }
        bool IsFiscalizedAsDiscount { get; }
        bool IsPrepay { get; }
        IPointOfSale PointOfSale { get; }
        OrganizationDetailsInfo OrganizationDetailsInfo { get; }
        Guid? GuestId { get; }
    }
}
