namespace IxteMex.Api.Data.Organization
{
    public enum OrderServiceTypes
    {
        COURIER_SERVICE,
        Common,
        CommonOrder,
        DeliveryOrder,
        PreOrder,
        SELF_SERVICE,
        SelfService,
        DeliveryByCourier,
        NotSet,
        Delivery,
        DeliveryPickup,
        RoomService,
        COMMON,
        DELIVERY,
        ForHere,
        Takeout,
        WithCar,
    }
}
