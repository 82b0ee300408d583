using System;

namespace IxteMex.Api.Data.Orders
{
    public interface IFrontDeliverySettings
    {
        TimeSpan? CourierDeliveryDuration { get; }
        TimeSpan? SelfServiceDeliveryDuration { get; }
    }
}
