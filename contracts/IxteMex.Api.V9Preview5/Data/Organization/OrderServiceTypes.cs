using System;

namespace IxteMex.Api.Data.Organization
{
    /// <summary>
    /// The services an order type is for, as bits; V9Preview5 names them ForHere, ToGo and Delivery
    /// where IxteMex.Api.V9 has Regular, PreOrder and DeliveryOrder.
    /// </summary>
    [Flags]
    public enum OrderServiceTypes
    {
        None = 0,
        ForHere = 1,
        ToGo = 2,
        Delivery = 4
    }
}
