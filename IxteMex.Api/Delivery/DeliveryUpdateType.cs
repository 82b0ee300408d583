using System;

namespace IxteMex.Api.Delivery
{
    /// <summary>
    /// What an update from the server did to one delivery; the flags decide which notifications
    /// the front shows.
    /// </summary>
    [Flags]
    internal enum DeliveryUpdateType
    {
        None = 0,
        DeliveryCreated = 1,
        DeliveryUpdated = 2,
        OrderUpdated = 4,
        DeliveryCancelled = 8,
        DeliveryAlreadyInUse = 16,
        DeliveryBecameWithProblem = 32,
        CustomerOpinionUpdated = 64
    }
}
