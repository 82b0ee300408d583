using System;

namespace IxteMex.Api.Data.Organization
{
    /// <summary>
    /// An order type's services, as flags: the converter (Extensions/OrderTypesExtensions) sets one
    /// bit per service on None. The bit values are a choice.
    /// </summary>
    [Flags]
    public enum OrderServiceTypes
    {
        None = 0,
        Common = 1,
        DeliveryService = 2,
        DistributedService = 4,
        ShowInTables = 8,
    }
}
