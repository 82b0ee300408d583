namespace IxteMex.Api.Data.Brd
{
    public enum DeliveryStatus
    {
        New,
        Courier,
        COURIER_DELIVERED,
        Delivered,
        Closed,
        Cancelled,
        Cooking,
        Cooked,
        Packed,
        // The delivery plug-in's statuses (011 DeliveryStatusConverter).
        Unconfirmed,
        Confirmed,
        Printed,
        Waiting,
        OnWay,
        ClosedWithProblem,
    }
}
