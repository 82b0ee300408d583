using System;

namespace IxteMex.Api.Data.Organization
{
    [Flags]
    public enum OrderServiceTypes
    {
        None = 0,
        Regular = 1,
        PreOrder = 2,
        DeliveryOrder = 4,
        Common = 8
    }
}
