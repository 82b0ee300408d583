using System;
using IxteMex.Api.Data.Common;

namespace IxteMex.Api.Data.Orders
{
    public interface IFrontDeliverySettings : IEntity
    {
        TimeSpan? CourierDeliveryDuration { get; }
        TimeSpan? SelfServiceDeliveryDuration { get; }
    }
}
